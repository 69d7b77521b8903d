/*
 * Declares the MediaAgent lookups. Each returns the base type ProcessingInfoBase, so an
 * implementation can hand back either a list reply or an error reply such as GenericResp.
 */
using AppMsg;
using CVWebServiceCore;

namespace GALLANIX.WebServer.Services
{
    /// <summary>
    /// MediaAgent queries on the CommServe database.
    /// </summary>
    public interface ICVMediaManagementDbContext
    {
        ProcessingInfoBase GetMediaAgents(int userId, int localeId, int flagExtendedInfo, int flagExcludeDeconfiguredMAs, int includeOnlyMAWithWebserver, ref int exeCode, ref string exeMessage);

        ProcessingInfoBase GetMediaAgents(int csGUID);

        ProcessingInfoBase GetFBRMAList(OSType osType, int userId, int localeId);
    }
}
