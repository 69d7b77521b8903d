/*
 * Thin wrappers that build or take a request message and pass it, with the user and locale ids, to
 * CommServeTransport.Call, returning the typed reply. Call turns a nonzero GenericResp error, a
 * failed send or a reply of another type into a HandlerException, so no method here returns null
 * from a failed call. Error codes inside other reply types, such as MMSMSetArrayDetailsResp or
 * MMSProvInfo, are returned unchecked.
 */
using AppMsg;
using EVGuiMsg;
using StorageProvisioningMsg;
using XmlManagedMsg;
using CvEntitiesMsg;

namespace GALLANIX.WebServer.Handlers
{
    /// <summary>
    /// MediaAgent, DDB, cloud VM, storage array and LUN requests to the CommServe.
    /// </summary>
    public class CVWebHandlerStorage
    {
        /// <summary>
        /// Operation codes written into MMSMSetArrayDetailsReq.operation: 1 for add, 2 for set.
        /// </summary>
        private const int m_iArrayAdd = 1;
        private const int m_iArraySet = 2;

        /// <summary>
        /// T is EVGuiMsg.GenericResp, so a reply of that type with errorCode 0 returns normally. A
        /// CVGuiMsg.GenericResp with errorCode 0 instead gives exeCode -1 in Send, and Call throws.
        /// </summary>
        public EVGuiMsg.GenericResp SetCloudVMManagementInfoForMA(SetCloudVMManagementInfoReq req, int userId, int localeId)
            => CommServeTransport.Call<EVGuiMsg.GenericResp>(req, userId, localeId);

        public GetMediaAgentInfoWCResp GetMediaAgentInfoXML(int mediaAgentId, int userId, int localeId)
            => CommServeTransport.Call<GetMediaAgentInfoWCResp>(new GetMediaAgentInfoWCReq { mediaAgentId = mediaAgentId }, userId, localeId);

        public CVGuiMsg.GenericResp EditMediaAgentProperties(SetMediaAgentPropertiesReq req, int userId, int localeId)
            => CommServeTransport.Call<CVGuiMsg.GenericResp>(req, userId, localeId);

        public GetDDBInformationResp GetDDBInformation(int storeId, int userId, int localeId)
            => CommServeTransport.Call<GetDDBInformationResp>(new GetDDBInformationReq { storeId = storeId }, userId, localeId);

        public GetCloudVMManagementInfoResp GetCloudVMManagementInfoForClientGroup(int clientGroupId, int userId, int localeId)
            => CommServeTransport.Call<GetCloudVMManagementInfoResp>(new GetClientGroupCloudVMManagementInfoReq { clientGroupId = clientGroupId }, userId, localeId);

        public EVGuiMsg.GenericResp SetCloudVMManagementInfoForClientGroup(SetClientGroupCloudVMManagementInfoReq req, int userId, int localeId)
            => CommServeTransport.Call<EVGuiMsg.GenericResp>(req, userId, localeId);

        public CVGuiMsg.GenericResp DeleteMediaAgent(int mediaAgentId, bool forceDelete, int userId, int localeId)
            => CommServeTransport.Call<CVGuiMsg.GenericResp>(new DeleteMediaAgentReq { mediaAgentId = mediaAgentId, forceDelete = forceDelete }, userId, localeId);

        public DDBEnginesResp GetDedupDatabaseInfo(int copyId, int userId, int localeId)
            => CommServeTransport.Call<DDBEnginesResp>(new GetDedupDatabaseInfoReq { copyId = copyId }, userId, localeId);

        public MMSMSetArrayDetailsResp AddStorageArray(MMSMSetArrayDetailsReq req, int userId, int localeId)
        {
            // Overwrites the caller's value in place, so the caller's req object still has
            // operation 1 after the call.
            req.operation = m_iArrayAdd;
            return CommServeTransport.Call<MMSMSetArrayDetailsResp>(req, userId, localeId);
        }

        public MMSMSetArrayDetailsResp SetStorageArray(MMSMSetArrayDetailsReq req, int userId, int localeId)
        {
            // Works like AddStorageArray but with operation 2; both use MMSMSetArrayDetailsResp as
            // the reply.
            req.operation = m_iArraySet;
            return CommServeTransport.Call<MMSMSetArrayDetailsResp>(req, userId, localeId);
        }

        public MMSMDelArrayDetailsResp DeleteStorageArray(ulong arrayId, int userId, int localeId)
            => CommServeTransport.Call<MMSMDelArrayDetailsResp>(new MMSMDelArrayDetailsReq { arrayId = arrayId }, userId, localeId);

        public MMSMGetArrayListResp GetStorageArrayList(int userId, int localeId, ulong copyId, ulong appId, ulong clientId, ulong flags)
            => CommServeTransport.Call<MMSMGetArrayListResp>(new MMSMGetArrayListReq { copyId = copyId, appId = appId, clientId = clientId, flags = flags }, userId, localeId);

        public MMSMGetArrayDetResp GetStorageArrayDetails(int userId, int localeId, ulong arrayId, ulong copyId, ulong appId, ulong assocType, ulong clientId, ulong flags)
            => CommServeTransport.Call<MMSMGetArrayDetResp>(new MMSMGetArrayDetReq { arrayId = arrayId, copyId = copyId, appId = appId, assocType = assocType, clientId = clientId, flags = flags }, userId, localeId);

        public MMSMGetArrayVendorListResp GetArrayVendorList(int userId, int localeId)
            => CommServeTransport.Call<MMSMGetArrayVendorListResp>(new MMSMGetArrayVendorListReq(), userId, localeId);

        public MMSMGetVenConResp GetVendorConfigList(uint vendorId, int assocType, int userId, int localeId)
            => CommServeTransport.Call<MMSMGetVenConResp>(new MMSMGetVenConReq { vendorId = vendorId, assocType = assocType }, userId, localeId);

        public GetSnapShotEngineResp GetSnapEngineList(GetSnapShotEngineReq req, int userId, int localeId)
            => CommServeTransport.Call<GetSnapShotEngineResp>(req, userId, localeId);

        /// <summary>
        /// Builds a request with only the vendor id and client id. The subclient, application and
        /// instance ids stay 0, and the vendor name stays null.
        /// </summary>
        public GetSnapShotEngineResp GetSnapEngineList(uint vendorId, int userId, int localeId, int clientId)
            => GetSnapEngineList(new GetSnapShotEngineReq { vendor = new IdName { id = vendorId }, subClientInfo = new SubClientEntity { clientId = clientId } }, userId, localeId);

        public MMSProvInfo SProvManageResp(MMSProvManageLUNReq req, int userId, int localeId)
            => CommServeTransport.Call<MMSProvInfo>(req, userId, localeId);
    }
}
