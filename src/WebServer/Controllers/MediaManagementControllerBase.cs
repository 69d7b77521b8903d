/*
 * Controller base that sends a message to the CommServe and returns the exeCode and reply without
 * throwing. It logs any nonzero exeCode with the caller's function and line. The two shorter
 * overloads build a Type array and pass it to the third.
 */
using System;
using CVWebServiceCore;
using GALLANIX.WebServer.Handlers;
using GALLANIX.WebServer.Services;

namespace GALLANIX.WebServer.Controllers
{
    /// <summary>
    /// Sends request messages to the CommServe without throwing; see CommServeTransport.Send for
    /// the exeCode.
    /// </summary>
    public class MediaManagementControllerBase : CVControllerBase
    {
        public MediaManagementControllerBase(IServiceProvider provider) : base(provider)
        {
        }

        protected (int exeCode, ProcessingInfoBase retGenericResp) ProcessMessageNoThrow(ProcessingInfoBase request, Type replyType, int userId, int localeId, string func, int line)
            => ProcessMessageNoThrow(request, new[] { replyType }, userId, localeId, func, line);

        /// <summary>
        /// Passing CVGuiMsg.GenericResp as errorType makes a GenericResp with errorCode 0 count as
        /// accepted, giving exeCode 0 instead of -1.
        /// </summary>
        protected (int exeCode, ProcessingInfoBase retGenericResp) ProcessMessageNoThrow(ProcessingInfoBase request, Type replyType, Type errorType, int userId, int localeId, string func, int line)
            => ProcessMessageNoThrow(request, new[] { replyType, errorType }, userId, localeId, func, line);

        protected (int exeCode, ProcessingInfoBase retGenericResp) ProcessMessageNoThrow(ProcessingInfoBase request, Type[] replyTypes, int userId, int localeId, string func, int line)
        {
            var ret = CommServeTransport.Send(request, replyTypes, userId, localeId);
            // For example, a GenericResp with errorCode 12 is logged and returned with exeCode 12
            // and that reply.
            if (ret.exeCode != 0)
                Logger.Write(Severity.Error, request.GetType().Name + " to the CommServe gave " + ret.exeCode, func, line);
            return ret;
        }
    }
}
