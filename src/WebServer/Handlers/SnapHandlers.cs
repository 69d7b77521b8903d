/*
 * Thin adaptors that forward each controller request to CommServeTransport.Call, naming the
 * expected response type as the generic argument. CVWebHandlerStorageArray always passes 0 for the
 * user and locale ids. CVWebHandlerTestClone and CVClient pass on the userId and localeId their
 * caller supplies. The three client-info methods share one private helper and differ only in the
 * ClientInfoType they set on the request.
 */
using AppTypeWrapperMsg;

namespace GALLANIX.WebServer.Handlers
{
    /// <summary>
    /// Snap backup requests to the CommServe; the controller hands on no user or locale, so 0 is sent.
    /// </summary>
    public class CVWebHandlerStorageArray
    {
        /// <summary>
        /// The reply type is the generic CVGuiMsg.GenericResp, as it is for CloneOperation and
        /// UpdateSnapArrayAssociation.
        /// </summary>
        public CVGuiMsg.GenericResp SnapBackupOperation(SnapBackupOperationRequest req)
            => CommServeTransport.Call<CVGuiMsg.GenericResp>(req, 0, 0);

        public GetSnapsOfSnapBackupResponse GetSnapList(GetSnapsOfSnapBackupReq req)
            => CommServeTransport.Call<GetSnapsOfSnapBackupResponse>(req, 0, 0);

        public GetVolumesOfSnapBackupResponse GetSnapVolumeList(GetVolumesOfSnapBackupReq req)
            => CommServeTransport.Call<GetVolumesOfSnapBackupResponse>(req, 0, 0);
    }

    /// <summary>
    /// Test clone requests to the CommServe.
    /// </summary>
    public class CVWebHandlerTestClone
    {
        public GetAvailableClonesResp GetAvailableClones(int userId, int localeId, GetAvailableClonesReq req)
            => CommServeTransport.Call<GetAvailableClonesResp>(req, userId, localeId);

        public GetClientInfoResp GetCloneSourceTarget(int userId, int localeId, GetClientInfoReq req)
            => GetClientInfo(userId, localeId, req, ClientInfoType.SourceTarget);

        public GetVolumesOfSnapBackupResponse GetVolumesOfSnapBackup(int userId, int localeId, GetVolumesOfSnapBackupReq req)
            => CommServeTransport.Call<GetVolumesOfSnapBackupResponse>(req, userId, localeId);

        public CreateNewCloneResp CreateNewClone(int userId, int localeId, CreateNewCloneReq req)
            => CommServeTransport.Call<CreateNewCloneResp>(req, userId, localeId);

        public CVGuiMsg.GenericResp CloneOperation(int userId, int localeId, CloneOperationReq req)
            => CommServeTransport.Call<CVGuiMsg.GenericResp>(req, userId, localeId);

        public GetClientInfoResp GetDatabaseDetails(int userId, int localeId, GetClientInfoReq req)
            => GetClientInfo(userId, localeId, req, ClientInfoType.DatabaseDetails);

        public GetClientInfoResp GetDatabaseClients(int userId, int localeId, GetClientInfoReq req)
            => GetClientInfo(userId, localeId, req, ClientInfoType.DatabaseClients);

        /// <summary>
        /// Sets infoType before the call, which is why the three public wrappers need no code of
        /// their own. Any infoType the caller already put on the request is overwritten.
        /// </summary>
        private GetClientInfoResp GetClientInfo(int userId, int localeId, GetClientInfoReq req, ClientInfoType infoType)
        {
            req.infoType = infoType;
            return CommServeTransport.Call<GetClientInfoResp>(req, userId, localeId);
        }
    }

    /// <summary>
    /// Client requests to the CommServe.
    /// </summary>
    public class CVClient
    {
        public CVGuiMsg.GenericResp UpdateSnapArrayAssociation(int userId, int localeId, ApiMsg.UpdateClientAssociationToSnapPlan req)
            => CommServeTransport.Call<CVGuiMsg.GenericResp>(req, userId, localeId);
    }
}
