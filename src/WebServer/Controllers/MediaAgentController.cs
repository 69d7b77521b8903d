/*
 * An ASP.NET Core controller that serves HTTP endpoints for MediaAgents, deduplication engines and
 * databases, cloud VM power management for MediaAgents and client groups, and MediaAgents
 * registered for file system based recovery. Each action reads route, query or body values and
 * passes them on with the user and locale captured when the controller was built. It reaches the
 * backend in one of three ways: it builds a request message and sends it through the base class's
 * ProcessMessageNoThrow, it hands the call to a new CVWebHandlerStorage, or it calls an
 * ICVMediaManagementDbContext taken from the service provider. The two private helpers turn error
 * replies into HandlerException, and each helper acts only on its own GenericResp type. Most
 * actions wrap the reply in Ok; GetFBRMAList instead returns a failure as a GenericResp body.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using CVWebServiceCore;
using GALLANIX.WebService.Controllers;
using GALLANIX.WebService.Services;
using GALLANIX.WebServer.Services;
using GALLANIX.WebServer.Handlers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using GALLANIX.WebService.Handlers;
using System.Runtime.Serialization.Json;

using XmlManagedMsg;
using CvEntitiesMsg;
using AppMsg;
using EVGuiMsg;
using System.Security.Cryptography;

using System.Security.Cryptography.X509Certificates;

using DM2CommonMsg;
using DM2ContentIndexingMsg;
using System.Net.NetworkInformation;
using System.Security.Authentication;

namespace GALLANIX.WebServer.Controllers
{
    /// <summary>
    /// Provide the restful api's for query MediaAgent information
    /// </summary>
    public class MediaAgentController : MediaManagementControllerBase
    {
        /// <summary>
        /// Filled once, from the web session, in the constructor; every action passes it, together
        /// with CurrentLocaleId, to the backend call it makes.
        /// </summary>
        private int LoggedInUserId = 0;
        private int CurrentLocaleId = 0;
        /// <summary>
        /// Kept so that GetMediaAgents, getMediaAgents and GetFBRMAList can resolve
        /// ICVMediaManagementDbContext on each request.
        /// </summary>
        private IServiceProvider serviceProvider;

        public MediaAgentController(IServiceProvider provider) : base(provider)
        {
            serviceProvider = provider;
            Guid processToken = Guid.Empty;
            string userAlias = null;
            // Only the user id is kept from this call; the process token and the alias are local
            // and are dropped. Both fields must be set here, because every action reads them and
            // none reads the session again.
            WebSessionInfo.GetLoggedInUserInfo(ref processToken, ref LoggedInUserId, ref userAlias);
            CurrentLocaleId = WebSessionInfo.LocaleId;
        }
        #region API Implementations

        #region GetDeduplicationEngines
        /// <summary>
        /// Provides the deduplication engines for a storage policy and its copy
        /// </summary>
        /// <returns>
        /// </returns>
        [HttpGet]
        [Route("DeduplicationEngines")]
        public IActionResult GetDeduplicationEngines()
        {
            string func = "GetDeduplicationEngines", desc = "Input request processing failed";
            // Each query value falls back to its default when it is absent: 0 for both ids, and
            // the enum's default for propertyLevel.
            int storagePolicyId = GetConvertParameter<int>("StoragePolicyId", 0);
            int storagePolicyCopyId = GetConvertParameter<int>("StoragePolicyCopyId", 0);
            AppMsg.ListPropertyLevels propertyLevel = GetConvertParameter<AppMsg.ListPropertyLevels>("propertyLevel", default(AppMsg.ListPropertyLevels));
            DDBEnginesReq req = new DDBEnginesReq
            {
                storagepolicy = new StoragePolicyEntity { storagePolicyId = storagePolicyId },
                spCopy = new StoragePolicyCopyEntity { copyId = storagePolicyCopyId },
                filterOptions = new AppMsg.ListOptions { propertyLevel = propertyLevel }
            };
            (int exeCode, ProcessingInfoBase retGenericResp) ret = ProcessMessageNoThrow(req, typeof(DDBEnginesResp),
                LoggedInUserId, CurrentLocaleId, "GetDeduplicationEngines", 58);
            // The cast gives null when the reply is of any other type, such as an error reply.
            DDBEnginesResp respEngines = ret.retGenericResp as DDBEnginesResp;
            // The helper throws for any CVGuiMsg.GenericResp reply, whatever its code. The exeCode
            // in ret is not read here, so the type of the reply alone decides whether the call
            // throws.
            HandleCVGuiGenericErrorMessage(func, ret.retGenericResp, desc);
            // When the reply was neither a DDBEnginesResp nor a CVGuiMsg.GenericResp, respEngines
            // is null and Ok carries null.
            return Ok(respEngines);
        }
        #endregion

        #region MediaAgent SetCloudVMManagementInfoForMA
        /// <summary>  
        /// Provides MediaAgent information for cloud vm management authentication
        /// </summary>  
        /// <returns>
        /// </returns>  
        [HttpPut]
        [Route("MediaAgent/CloudVMPowerManagement")]
        public IActionResult SetCloudVMManagementInfoForMA([FromBody] SetCloudVMManagementInfoReq req)
        {
            // A new handler is created per request, so nothing is shared between calls through it.
            var processor = new CVWebHandlerStorage();
            return Ok(processor.SetCloudVMManagementInfoForMA(req, LoggedInUserId, CurrentLocaleId));
        }



        #endregion

        #region GetMediaAgentInfo

        /// <summary>  
        /// Provides MediaAgent  paths for the client
        /// </summary>  
        /// <returns>
        /// </returns>  
        [HttpGet]
        [Route("MediaAgent/{mediaAgentName}")]
        public IActionResult GetMediaAgentInfo(string mediaAgentName)
        {
            // Calls the three-argument overload below, which throws HandlerException when the
            // backend answers with a CVGuiMsg.GenericResp.
            return Ok(GetMediaAgentInfo(LoggedInUserId, CurrentLocaleId,  mediaAgentName));
        }


        #endregion

        #region V2 MediaAgents APIs

        /// <summary>
        /// Provides MediaAgent information
        /// </summary> 
        /// 
        [HttpGet]
        [Route("V2/MediaAgents/{mediaAgentId}")]
        public IActionResult GetMediaAgentInfoXML(int mediaAgentId)
        {
            // Delegates to a fresh CVWebHandlerStorage and returns its result unchanged.
            var ret = new CVWebHandlerStorage().GetMediaAgentInfoXML(mediaAgentId, LoggedInUserId, CurrentLocaleId);
            return Ok(ret);
        }

        /// <summary>
        /// Updates the properties of MediaAgent
        /// </summary> 
        [HttpPut]
        [Route("V2/MediaAgents/{mediaAgentId}")]
        public IActionResult EditMediaAgentProperties(int mediaAgentId, [FromBody] SetMediaAgentPropertiesReq req)
        {
            // Only req and the session's user and locale are passed to the handler; the route's
            // mediaAgentId is not passed along.
            var ret = new CVWebHandlerStorage().EditMediaAgentProperties(req, LoggedInUserId, CurrentLocaleId);
            return Ok(ret);
        }

        #endregion
        #region GetMediaAgentsXML

        /// <summary>  
        /// Provides MediaAgent list for the client
        /// </summary>  
        /// <returns>
        /// </returns>  
        /// 
        [HttpGet]
        [Route("V2/MediaAgents")]
        public IActionResult GetMediaAgentsXML()
        {
            // A request without filterType sends MediaAgentFilterType.Unknown to the backend.
            MediaAgentFilterType eMediaAgentFilterType = GetConvertParameter<MediaAgentFilterType>("filterType", MediaAgentFilterType.Unknown);
            return Ok(GetMediaAgentsXML(LoggedInUserId, CurrentLocaleId, eMediaAgentFilterType));

        }

        #endregion

        #region GetCloudVMManagementInfoForMA

        /// <summary>  
        /// Provides the Cloud VM management information of the MediaAgent
        /// </summary>  
        /// <returns>
        /// </returns>  
        [HttpGet]
        [Route("MediaAgent/{mediaAgentId}/CloudVMPowerManagement")]
        public IActionResult GetCloudVMManagementInfoForMA(int mediaAgentId)
        {
            // Delegates to the overload below, which passes the reply through both error helpers.
            return Ok(GetCloudVMManagementInfoForMA(LoggedInUserId, CurrentLocaleId, mediaAgentId));
        }

        #endregion
        #region  CloudVMPowerManagementOperation
        /// <summary>  
        /// Sends a power operation request for the cloud vm of the MediaAgent
        /// </summary>  
        /// 
        /// <returns>
        /// return the result of the power operation request
        /// </returns>  
        [HttpGet]
        [Route("MediaAgent/{mediaAgentId}/CloudVMPowerManagement/{OperationType}")]
        public IActionResult CloudVMManagementOperationForMA(int mediaAgentId, int OperationType)
        {
            // The operation arrives as a plain int from the route and is cast to
            // PowerOperationType only in the overload.
            return Ok(CloudVMManagementOperationForMA(LoggedInUserId, CurrentLocaleId, mediaAgentId, OperationType));
        }
        #endregion

        #region GetMediaAgentListForLibrary

        /// <summary>  
        /// Provides the list of MediaAgents who are associated with this library
        /// </summary>  
        /// 
        /// <returns>
        /// return of MediaAgent List for a library
        /// </returns>  
        [HttpGet]
        [Route("MediaAgentForLibrary")]
        public IActionResult GetMediaAgentListForLibrary()
        {
            // A request without LibraryId sends library id 0.
            int libraryId = GetConvertParameter<int>("LibraryId", 0);
            return Ok(GetMediaAgentListForLibrary(LoggedInUserId, CurrentLocaleId, libraryId));
        }

        #endregion
        #region GetMediaAgentList

        /// <summary>  
        /// Provides the list of MediaAgents for sharing a mount path
        /// </summary>  
        /// 
        /// <returns>
        /// return of MediaAgent List for a mount path
        /// </returns>  
        [HttpGet]
        [Route("MediaAgentForSharingMountPath")]
        public IActionResult GetMediaAgentList()
        {
            // A request without MountPathId sends mount path id 0.
            var mountPathId = GetConvertParameter<int>("MountPathId", 0);
            return Ok(GetMediaAgentList(LoggedInUserId, CurrentLocaleId, mountPathId));
        }

        #endregion

        #region GetMediaAgentsForDDB

        /// <summary>  
        /// Provides list of MA who are not scalable Mas
        /// </summary>  
        /// 
        /// <returns>
        /// return of MediaAgent List
        /// </returns>  
        /// 
        [HttpGet]
        [Route("mediaAgentsForDDB")]
        public IActionResult GetMediaAgentsForDDB()
        {
            // Takes no query values; the request the overload builds has fixed ids.
            return Ok(GetMediaAgentsForDDB(LoggedInUserId, CurrentLocaleId));
        }

        #endregion

        #region GetMediaAgents
        /// <summary>
        /// Queries the media management database context directly instead of sending a request
        /// message.
        /// </summary>
        [HttpGet]
        [Route("MediaAgent")]
        public IActionResult GetMediaAgents()
        {
            bool extendedInfo = GetConvertParameter<bool>("extendedInfo", false);
            bool excludeDeconfigured = GetConvertParameter<bool>("excludeDeconfigured", false);
            bool includeMAWithWebserverOnly = GetConvertParameter<bool>("includeMAWithWebserverOnly", false);
            // Each boolean query value becomes 1 or 0 for the database call. For example,
            // extendedInfo=true, excludeDeconfigured=false and includeMAWithWebserverOnly=true
            // give 1, 0 and 1.
            int flagExtendedInfo = 0;
            if (extendedInfo)
                flagExtendedInfo = 1;
            int flagExcludeDeconfiguredMAs = 0;
            if (excludeDeconfigured)
                flagExcludeDeconfiguredMAs = 1;
            int includeOnlyMAWithWebserver = 0;
            if (includeMAWithWebserverOnly)
                includeOnlyMAWithWebserver = 1;
            int exeCode = 0;
            var exeMessage = string.Empty;
            ProcessingInfoBase retGenericResp = null;
            // GetService returns null when no ICVMediaManagementDbContext is registered. The call
            // below would then fail inside the try and be wrapped like any other exception.
            var storageDbContext = serviceProvider.GetService<ICVMediaManagementDbContext>();
            try
            {
                // exeCode and exeMessage are filled by ref; only exeCode is checked afterwards.
                retGenericResp = storageDbContext.GetMediaAgents(LoggedInUserId, CurrentLocaleId,
                    flagExtendedInfo, flagExcludeDeconfiguredMAs, includeOnlyMAWithWebserver, ref exeCode, ref exeMessage);
            }
            catch (Exception excp)
            {
                this.Logger.Write(Severity.Error, excp, "CVWebHandler.Storage.GetMediaAgentList", 151);
                // Any exception is logged and rethrown as HandlerException with code -1, keeping
                // the original as the inner exception.
                throw new HandlerException(HandlerError.Unknown, -1, excp.Message, excp, "CVWebHandler.Storage.GetMediaAgentList", 152);
            }
            // A nonzero exeCode throws only when the reply is a CVGuiMsg.GenericResp; a reply of
            // another type falls through to the return.
            if (exeCode != 0)
            {
                this.HandleCVGuiGenericErrorMessage("CVWebHandler.Storage.GetMediaAgentList", retGenericResp, "GetMediaAgentList error");
            }
            // The cast yields null when the reply is not a GenericEntityResp, so Ok may carry
            // null.
            return Ok(retGenericResp as AppMsg.GenericEntityResp);
        }
        #endregion 

        #region GetMediaAgents
        [HttpGet]
        [Route("getMediaAgents")]
        public IActionResult getMediaAgents()
        {
            // The "id" query value defaults to 0 and is passed to the single-argument
            // GetMediaAgents overload.
            int csGUID = GetConvertParameter<int>("id", 0);
            
            ProcessingInfoBase retGenericResp = null;

            var storageDbContext = serviceProvider.GetService<ICVMediaManagementDbContext>();
            try
            {
                retGenericResp = storageDbContext.GetMediaAgents(csGUID);
            }
            catch (Exception excp)
            {
                this.Logger.Write(Severity.Error, excp, "CVWebHandler.Storage.getMediaAgents", 177);
                throw new HandlerException(HandlerError.Unknown, -1, excp.Message, excp, "CVWebHandler.Storage.getMediaAgents", 178);
            }

            // No error code is checked on this path; a reply that is not WARegisteredSitesResp
            // becomes null.
            return Ok(retGenericResp as DM2ContentIndexingMsg.WARegisteredSitesResp);
        }
        #endregion

        #region GetDDBInformation

        /// <summary>
        /// Retrieves the DDB information
        /// </summary> 
        /// 
        [HttpGet]
        [Route("DDBInformation/{ddbStoreId}")]
        public IActionResult GetDDBInformation(int ddbStoreId)
        {
            // Delegates to a fresh CVWebHandlerStorage, passing the route's store id.
            var processor = new CVWebHandlerStorage();
            return Ok(processor.GetDDBInformation(ddbStoreId, LoggedInUserId, CurrentLocaleId));
        }

        #endregion // GetDDBInformation

        #endregion  // API Implementations
        #region GetCloudVMManagementInfoForClientGroup

        /// <summary>
        /// Retrieves the Power Management Info for backup Client Group
        /// </summary> 
        [HttpGet]
        [Route("ClientGroup/{ClientGroupId}/CloudVMPowerManagement")]
        public IActionResult GetCloudVMManagementInfoForClientGroup(int ClientGroupId)
        {
            // Delegates to a fresh CVWebHandlerStorage, passing the route's client group id.
            return Ok(new CVWebHandlerStorage().GetCloudVMManagementInfoForClientGroup(ClientGroupId, LoggedInUserId, CurrentLocaleId));
        }

        /// <summary>
        /// Sets the Power Management Info for backup Client Group
        /// </summary> 
        [HttpPut]
        [Route("ClientGroup/CloudVMPowerManagement")]
        public IActionResult SetCloudVMManagementInfoForClientGroup([FromBody] SetClientGroupCloudVMManagementInfoReq req)
        {
            // The request body goes to the handler unchanged.
            var processor = new CVWebHandlerStorage();
            return Ok(processor.SetCloudVMManagementInfoForClientGroup(req, LoggedInUserId, CurrentLocaleId));
        }

        #endregion // GetCloudVMManagementInfoForClientGroup
        #region GetFBRMAList
        /// <summary>
        /// Retrieves list of file system MediaAgents registered for file system based recovery
        /// </summary>
        /// 
        /// <returns>
        /// Returns the list of file system MediaAgents registered for file system based recovery
        /// </returns>
        [HttpGet]
        [Route("MediaAgent/RecoveryEnabler")]
        public IActionResult GetFBRMAList()
        {
            ProcessingInfoBase retGenericResp = null;
            // No default is given here, so what an absent osType yields depends on
            // GetConvertParameter.
            var osType = GetConvertParameter<OSType>("osType");
            Logger.Write(Severity.Info, "Request for FBRMA list request os type [" + osType.ToString() + "]. Processing...", "GetFBRMAList", 213);
            try
            {
                // Resolution happens inside the try, so a failure to resolve or call the context
                // is caught as well.
                var storageDbContext = serviceProvider.GetService<ICVMediaManagementDbContext>();
                retGenericResp = storageDbContext.GetFBRMAList(osType, this.LoggedInUserId, this.CurrentLocaleId);
            }
            catch (Exception excp)
            {
                this.Logger.Write(Severity.Error, excp, "GetFBRMAList", 224);
                // Unlike the other actions, a failure is not thrown. It becomes a GenericResp with
                // errorCode 1 and the exception's message, and it goes back in an Ok response.
                retGenericResp = new CVGuiMsg.GenericResp() { errorCode = 1, errorMessage = excp.Message };
            }
            return Ok(retGenericResp);
        }
        #endregion
        #region DeleteMediaAgent

        /// <summary>  
        /// Deletes the MediaAgent
        /// </summary>  
        /// <returns>
        /// </returns>  
        [HttpDelete]
        [Route("MediaAgent/{mediaAgentId}")]
        public IActionResult DeleteMediaAgent(int mediaAgentId)
        {
            // forceDelete defaults to false when the query value is absent.
            bool forceDelete = GetConvertParameter<bool>("forceDelete", false);
            return Ok(new CVWebHandlerStorage().DeleteMediaAgent(mediaAgentId, forceDelete, LoggedInUserId, CurrentLocaleId));
        }
        #endregion // DeleteMediaAgent

        #region GetDedupDatabaseConfig

        /// <summary>
        /// Retrieves the deduplication database information of a data copy
        /// </summary>
        [HttpGet]
        [Route("DataCopy/{copyId}/DedupDB")]
        public IActionResult GetDedupDatabaseConfig(int copyId)
        {
            // The copy id from the route goes to GetDedupDatabaseInfo on a fresh handler.
            return Ok(new CVWebHandlerStorage().GetDedupDatabaseInfo(copyId, LoggedInUserId, CurrentLocaleId));
        }

        #endregion // GetDedupDatabaseConfig

        #region GetMediaAgentsForDDB

        /// <summary>
        /// This method will process the request to get the list of MAs to be used for DDB
        /// </summary>
        /// <param name="LoggedInUserId"></param>
        /// <param name="CurrentLocaleId"></param>
        /// <returns></returns>
        public GetMAListOfWinAndUnixResp GetMediaAgentsForDDB(int LoggedInUserId, int CurrentLocaleId)
        {
            // desc is the message used whenever the decoded reply carries no error text of its
            // own.
            string szError = string.Empty, desc = "Failed to process request to get MediaAgents for DDB";
            // Store and group ids are fixed at 0 and commCellId at 2, so no caller input shapes
            // this request.
            GetMAListOfWinAndUnixReq req = new GetMAListOfWinAndUnixReq
            {
                SIDBStoreId = 0,
                archGroupId = 0,
                commCellId = 2
            };
            (int exeCode, ProcessingInfoBase retGenericResp) ret = ProcessMessageNoThrow(req, typeof(GetMAListOfWinAndUnixResp),
                LoggedInUserId, CurrentLocaleId, "GetMediaAgentsForDDB", 261);
            // The cast gives null for any other reply type; it is only returned when exeCode is 0.
            GetMAListOfWinAndUnixResp respMediaAgentInfo = ret.retGenericResp as GetMAListOfWinAndUnixResp;
            // Here only exeCode chooses the error path; the reply's type is not consulted.
            if (ret.exeCode != 0)
            {
                int errorCode = 0;
                GetMAListOfWinAndUnixResp retMessage = new GetMAListOfWinAndUnixResp();
                // retMessage was just constructed, so it is never null at the check below; only
                // its error member decides the branch.
                XMLDecoder.ReadXml(szError, retMessage);
                // A decoded nonzero code is thrown with its own text, or with desc when the text
                // is empty. For example, errorCode 7 with an empty errorString throws code 7 with
                // desc.
                if (retMessage != null && retMessage.error != null && retMessage.error.errorCode != 0)
                {
                    if (string.IsNullOrEmpty(retMessage.error.errorString))
                        szError = desc;
                    else
                        szError = retMessage.error.errorString;
                    errorCode = (int)retMessage.error.errorCode;
                    Logger.Write(Severity.Error, szError, "GetMediaAgentsForDDB", 277);
                    throw new HandlerException(HandlerError.Unknown, errorCode, szError, null, "GetMediaAgentsForDDB", 278);
                }
                // Without a decoded error code, the method throws code -1 with desc.
                szError = desc;
                Logger.Write(Severity.Error, szError, "GetMediaAgentsForDDB", 283);
                throw new HandlerException(HandlerError.Unknown, -1, szError, null, "GetMediaAgentsForDDB", 284);
            }
            return respMediaAgentInfo;
        }
        #endregion

        #region GetMediaAgentList

        /// <summary>
        /// This method will return the list of MediaAgents for a given MountPath
        /// </summary>
        /// <param name="LoggedInUserId"></param>
        /// <param name="CurrentLocaleId"></param>
        /// <param name="mountPathId"></param>
        /// <returns></returns>
        public GetMediaAgentListWCResp GetMediaAgentList(int LoggedInUserId, int CurrentLocaleId, int mountPathId)
        {
            // desc is used by the helper when a GenericResp reply has an empty message.
            string desc = "Failed to process request to get the list of MediaAgents";
            GetMediaAgentListWCReq req = new GetMediaAgentListWCReq
            {
                mountPathId = mountPathId
            };
            // Both reply types are accepted for decoding; a GenericResp reply then makes the
            // helper below throw.
            var ret = ProcessMessageNoThrow(req, new Type[] { typeof(GetMediaAgentListWCResp), typeof(CVGuiMsg.GenericResp) },
                LoggedInUserId, CurrentLocaleId, "GetMediaAgentList", 302);
            // The cast is taken before the helper runs, and it is returned only when the helper
            // did not throw.
            GetMediaAgentListWCResp respMediaAgentInfo = ret.retGenericResp as GetMediaAgentListWCResp;
            // Handle any errors returned
            HandleCVGuiGenericErrorMessage("GetMediaAgentList", ret.retGenericResp, desc);
            return respMediaAgentInfo;
        }

        #endregion

        #region GetMediaAgentListForLibrary

        /// <summary>
        /// This method will process request to get list of MediaAgents for a given library
        /// </summary>
        /// <param name="LoggedInUserId"></param>
        /// <param name="CurrentLocaleId"></param>
        /// <param name="libraryId"></param>
        /// <returns></returns>
        public GetMediaAgentListWCResp GetMediaAgentListForLibrary(int LoggedInUserId, int CurrentLocaleId, int libraryId)
        {
            string desc = "Failed to process request to get the list of MediaAgents for a given library";
            // Only the library id is set on the entity; other members keep their defaults.
            GetMediaAgentListForLibraryReq req = new GetMediaAgentListForLibraryReq
            {
                library = new LibraryEntity { libraryId = libraryId },
            };
            // As in GetMediaAgentList, GenericResp is accepted as a possible reply so that the
            // helper can raise it.
            var ret = ProcessMessageNoThrow(req, new Type[] { typeof(GetMediaAgentListWCResp), typeof(CVGuiMsg.GenericResp) },
                LoggedInUserId, CurrentLocaleId, "GetMediaAgentListForLibrary", 320);
            // Handle any errors returned
            HandleCVGuiGenericErrorMessage("GetMediaAgentListForLibrary", ret.retGenericResp, desc);
            // Null when the reply was of a third type that the helper ignores.
            return ret.retGenericResp as GetMediaAgentListWCResp;
        }
        #endregion


        #region CloudVMManagementOperationForMA
        /// <summary>
        /// This method will process request to execute power operation of cloud vm 
        /// </summary>
        /// <param name="LoggedInUserId"></param>
        /// <param name="CurrentLocaleId"></param>
        /// <param name="mediaAgentId"></param>
        /// <param name="OperationType"></param>
        /// <returns></returns>
        public EVGuiMsg.GenericResp CloudVMManagementOperationForMA(int LoggedInUserId, int CurrentLocaleId, int mediaAgentId, int OperationType)
        {
            string desc = "Failed to send power operation request for the MediaAgent.";
            // A C# enum cast does not check the value, so any int from the route is sent as the
            // operation.
            CloudVMPowerManagementOperationReq req = new CloudVMPowerManagementOperationReq
            {
                hostId = mediaAgentId,
                operation = (PowerOperationType)OperationType
            };
            // Only EVGuiMsg.GenericResp is expected; success and failure share that type and
            // differ by errorCode.
            var ret = ProcessMessageNoThrow(req, typeof(EVGuiMsg.GenericResp), LoggedInUserId, CurrentLocaleId, "CloudVMManagementOperationForMA", 337);
            EVGuiMsg.GenericResp respGenericInfo = ret.retGenericResp as EVGuiMsg.GenericResp;
            // The helper is reached only for a nonzero code, so a zero-code reply is returned as
            // success and never hits the helper's "Unexpected Error" branch.
            if (respGenericInfo.errorCode != 0)
            {
                HandleEvGuiGenericErrorMessage("CloudVMManagementOperationForMA", respGenericInfo, desc);
            }
            return respGenericInfo;
        }

        #endregion
        #region GetCloudVMManagementInfoForMA

        /// <summary>
        /// This method will process request to get the Cloud VM management information of the MediaAgent
        /// </summary>
        /// <param name="LoggedInUserId"></param>
        /// <param name="CurrentLocaleId"></param>
        /// <param name="mediaAgentId"></param>
        /// <returns></returns>
        public GetCloudVMManagementInfoResp GetCloudVMManagementInfoForMA(int LoggedInUserId, int CurrentLocaleId, int mediaAgentId)
        {
            string desc = "Failed to get Cloud VM Management information for the MediaAgent.";
            GetCloudVMManagementInfoReq req = new GetCloudVMManagementInfoReq
            {
                hostId = mediaAgentId
            };
            // The helpers below throw for a CVGuiMsg or EVGuiMsg GenericResp reply. Any other reply
            // gives null from the cast on return.
            var ret = ProcessMessageNoThrow(req, typeof(GetCloudVMManagementInfoResp), typeof(EVGuiMsg.GenericResp), LoggedInUserId, CurrentLocaleId, "GetCloudVMManagementInfoResp", 356);
            // The two helpers test for different types, so at most one of them throws, and their
            // order has no effect.
            HandleCVGuiGenericErrorMessage("GetCloudVMManagementInfoForMA", ret.retGenericResp, desc);
            HandleEvGuiGenericErrorMessage("GetCloudVMManagementInfoForMA", ret.retGenericResp, desc);

            // Reached only when neither helper threw.
            return ret.retGenericResp as GetCloudVMManagementInfoResp;
        }

        #endregion

        #region GetMediaAgentInfoXML
        /// <summary>
        /// This method will get the list of MediaAgents
        /// </summary>
        /// <param name="LoggedInUserId"></param>
        /// <param name="CurrentLocaleId"></param>
        /// <param name="eMediaAgentFilterType"></param>
        /// <returns>return ProcessingInfoBase represents the http response</returns>
        public GetMediaAgentsResponse GetMediaAgentsXML(int LoggedInUserId, int CurrentLocaleId, MediaAgentFilterType eMediaAgentFilterType)
        {
            // desc replaces an empty decoded error message in the branch below.
            string szError = string.Empty, desc = "Get GetMediaAgents request processing failed";
            GetMediaAgentsRequest req = new GetMediaAgentsRequest
            {
                filterType = eMediaAgentFilterType
            };

            // Only GetMediaAgentsResponse is expected; exeCode alone marks failure.
            var ret = ProcessMessageNoThrow(req, typeof(GetMediaAgentsResponse), LoggedInUserId, CurrentLocaleId, "GetMediaAgentsXML", 372);
            GetMediaAgentsResponse respMediaAgentInfo = ret.retGenericResp as GetMediaAgentsResponse;
            // Same error scheme as GetMediaAgentsForDDB, except that this reply's error uses
            // errorMessage and needs no cast for its code.
            if (ret.exeCode != 0)
            {
                int errorCode = 0;
                GetMediaAgentsResponse retMessage = new GetMediaAgentsResponse();
                // retMessage is a new object and cannot be null; its error member decides the
                // branch.
                XMLDecoder.ReadXml(szError, retMessage);
                if (retMessage != null && retMessage.error != null && retMessage.error.errorCode != 0)
                {
                    if (string.IsNullOrEmpty(retMessage.error.errorMessage))
                        szError = desc;
                    else
                        szError = retMessage.error.errorMessage;
                    // For example, a decoded code 12 with text "x" throws HandlerException
                    // carrying 12 and "x".
                    errorCode = retMessage.error.errorCode;
                    Logger.Write(Severity.Error, szError, "GetMediaAgentsXML", 388);
                    throw new HandlerException(HandlerError.Unknown, errorCode, szError, null, "GetMediaAgentsXML", 389);
                }
                // With no decoded nonzero code, the method throws -1 with desc.
                szError = desc;
                Logger.Write(Severity.Error, szError, "GetMediaAgentsXML", 394);
                throw new HandlerException(HandlerError.Unknown, -1, szError, null, "GetMediaAgentsXML", 395);
            }

            // Returned only on exeCode 0; it is null if the reply was another type.
            return respMediaAgentInfo;
        }
        #endregion // GetMediaAgentInfoXML

        #region GetMediaAgentInfo
        /// <summary>
        /// This method will get MediaAgent  properties
        /// </summary>
        /// <param name="LoggedInUserId"></param>
        /// <param name="CurrentLocaleId"></param>
        /// <param name="mediaAgentName"></param>
        /// <returns>return ProcessingInfoBase represents the http response</returns>
        public GetMediaAgentInfoWCResp GetMediaAgentInfo(int LoggedInUserId, int CurrentLocaleId, string mediaAgentName)
        {
            // desc stands in when a GenericResp reply has an empty message.
            string desc = "Failed to process request to get MediaAgent  properties";
            GetMediaAgentInfoWCReq req = new GetMediaAgentInfoWCReq
            {
                mediaAgentName = mediaAgentName
            };
            // Either reply type can be decoded; a GenericResp makes the next call throw.
            var ret = ProcessMessageNoThrow(req, typeof(GetMediaAgentInfoWCResp), typeof(CVGuiMsg.GenericResp), LoggedInUserId, CurrentLocaleId, "GetMediaAgentInfo", 412);
            // The name passed here is used only as the log source for the error.
            HandleCVGuiGenericErrorMessage("CVWebApi.CVGetMediaAgentPropertiers", ret.retGenericResp, desc);
            return ret.retGenericResp as GetMediaAgentInfoWCResp;
        }
        #endregion // GetMediaAgentInfoXML

        #region PRIVATE
        /// <summary>
        /// Helper function to return handler exceptions for newly defined apis
        /// </summary>
        /// <param name="message"></param>
        /// <param name="func"></param>
        /// 
        private void HandleCVGuiGenericErrorMessage(string func, ProcessingInfoBase message, string defaultErrorMessage)
        {
            // A null message, or one of any other type, fails the pattern test and passes through
            // with no effect; inside the block, genericResp is non-null.
            if (message is CVGuiMsg.GenericResp genericResp)
            {
                int errorCode = 0;
                string szError = string.Empty;
                // Every CVGuiMsg.GenericResp reply throws. A nonzero code is thrown with its
                // message, or defaultErrorMessage when the message is empty, while code 0 is
                // thrown as -1 "Unexpected Error" without logging. For example, code 5 with an
                // empty message throws 5 with the default text.
                if (genericResp != null && genericResp.errorCode != 0)
                {
                    szError = genericResp.errorMessage;
                    if (string.IsNullOrEmpty(szError))
                        szError = defaultErrorMessage;
                    errorCode = genericResp.errorCode;
                    // The log entry is written under the caller's func, while the exception names
                    // this helper as its source.
                    Logger.Write(Severity.Error, szError, func, 434);
                    throw new HandlerException(HandlerError.Unknown, errorCode, szError, null, "HandleCVGuiGenericErrorMessage", 435);
                }
                else
                    throw new HandlerException(HandlerError.Unknown, -1, "Unexpected Error", null, "HandleCVGuiGenericErrorMessage", 439);
            }
        }
        /// <summary>
        /// Helper function to return handler exceptions for newly defined apis
        /// </summary>
        /// <param name="message"></param>
        /// <param name="func"></param>
        /// 
        private void HandleEvGuiGenericErrorMessage(string func, ProcessingInfoBase message, string defaultErrorMessage)
        {
            // Same rules as the CVGuiMsg helper above, applied to EVGuiMsg.GenericResp; null or
            // other types pass through untouched.
            if (message is EVGuiMsg.GenericResp genericResp)
            {
                int errorCode = 0;
                string szError = string.Empty;
                // A nonzero code throws that code with its message or defaultErrorMessage; code 0
                // throws -1 "Unexpected Error" without a log entry.
                if (genericResp != null && genericResp.errorCode != 0)
                {
                    szError = genericResp.errorMessage;
                    if (string.IsNullOrEmpty(szError))
                        szError = defaultErrorMessage;
                    errorCode = genericResp.errorCode;
                    // The log entry uses the caller's func, so the failing action can be found
                    // from the log.
                    Logger.Write(Severity.Error, szError, func, 460);
                    throw new HandlerException(HandlerError.Unknown, errorCode, szError, null, "HandleEvGuiGenericErrorMessage", 461);
                }
                else
                    throw new HandlerException(HandlerError.Unknown, -1, "Unexpected Error", null, "HandleEvGuiGenericErrorMessage", 465);
            }
        }
        #endregion
    }
}
