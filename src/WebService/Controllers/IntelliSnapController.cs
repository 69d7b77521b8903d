/*
 * Serves the HTTP endpoints for snapshot and storage-provisioning work: storage arrays and
 * vendors, snapshot engines, LUN provisioning and allocation policies, snapshot clones, snapshot
 * and volume lists, test clones and replication region mappings. The constructor reads the
 * logged-in user id and locale from the web session once, and most actions write that user id into
 * their request object before forwarding it. Each action sends its work to one of two places: a
 * handler object it creates itself (CVWebHandlerStorage, CVWebHandlerStorageArray,
 * CVWebHandlerTestClone or CVClient), or an IIntelliSnapDbContext resolved from the stored service
 * provider on each call. Every action wraps what comes back in Ok, so backend results, including
 * their error fields, reach the caller with a success status. Several provisioning actions replace
 * a null result with a new object that is flagged as an empty result set.
 */
using System.Collections.Generic;
using System;
using GALLANIX.WebServer.Controllers;
using GALLANIX.WebServer.Services;
using GALLANIX.WebServer.Handlers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using CvEntitiesMsg;
using IdaMsg;
using ApiMsg;
using EVGuiMsg;
using AppMsg;
using AppTypeWrapperMsg;
using DM2ContentIndexingMsg;
 
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using StorageProvisioningMsg;
using CvCommonCsLib.Convertor;
using GALLANIX.WebServer.Services.Session;



namespace GALLANIX.WebService.Controllers
{
    /// <summary>
    /// WebSessionInfo comes from CVControllerBase. The three fields below are set only in the
    /// constructor, so every action of one instance reads the same identity and locale.
    /// </summary>
    public class IntelliSnapController : CVControllerBase
    {
        /// <summary>
        /// Id of the session's user. Where an action overwrites a user, logonUser or userId field,
        /// any value sent in the body is replaced by this one. Most handler and context calls also
        /// receive it as a separate argument.
        /// </summary>
        int LoggedInUserId;
        string LoggedInUsername;
        /// <summary>
        /// Session locale, passed next to the user id to each handler or context call that takes a
        /// locale.
        /// </summary>
        int CurrentLocaleId;

        /// <summary>
        /// Kept so that actions can resolve IIntelliSnapDbContext per call. GetService returns null
        /// when the service is not registered, so that registration is a precondition for every
        /// context-based action.
        /// </summary>
        protected IServiceProvider serviceProvider { get; }
        
        /// <summary>
        /// The provider goes both to the base class and to the property above. The session lookup
        /// below needs the base class to be constructed first, which the base(provider) call
        /// guarantees.
        /// </summary>
        public IntelliSnapController(
            IServiceProvider provider
        ) : base(provider)
        {
           // Needed only as an out target; the session id is discarded after the call.
           Guid sessionId;

           // Reads the identity once at construction. ASP.NET Core creates a controller instance
           // per request by default, so the values reflect the session of the request being
           // served.
           base.WebSessionInfo.GetLoggedInUserInfo(out sessionId, out LoggedInUserId, out LoggedInUsername);
           CurrentLocaleId = base.WebSessionInfo.LocaleId;
           this.serviceProvider = provider;
        }

        private const int m_iNoOp = 0;
        private const int m_iOpCreateLun = 1;
        private const int m_iOpDeleteLun = 2;
        private const int m_iOpMapLun = 3;
        private const int m_iOpUnmapLun = 4;
        private const int m_iOpEditLun = 5;
        private const int m_iOpExtendLun = 6;
        private const int m_iOpResolveStorage = 7;
        /// <summary>
        /// Used only as text: GetFeatureIds turns it into the string "206" for the feature lookup.
        /// </summary>
        private const int m_iAdminPermission = 206;
        private const int m_iUserPermission = 207;

        [HttpPost("StorageArrays")]
        public IActionResult AddStorageArray([FromBody] MMSMSetArrayDetailsReq req)
        {
            // A new handler is created for each request. It receives the body unchanged, together
            // with the caller's id and locale.
            CVWebHandlerStorage mms = new CVWebHandlerStorage();
            MMSMSetArrayDetailsResp resp = mms.AddStorageArray(req, LoggedInUserId, CurrentLocaleId);
            return Ok(resp);
        }

        [HttpPut("StorageArrays")]
        public IActionResult SetStorageArray([FromBody] MMSMSetArrayDetailsReq req)
        {
            // look for passwords in the config values
            foreach (var config in req.configs.configList)
            {
                // The enum member is cast, so this matches on the underlying number.
                // It holds only while PASSWORD in EVGuiMsg.eValueType and the password member of
                // MMSMConfigValueType share the same value.
                if ((MMSMConfigValueType)EVGuiMsg.eValueType.PASSWORD == config.type)
                {
                    // The literal "\\n" is the two characters backslash and n. Each such pair
                    // becomes a real newline before encryption, so the four-character text a\nb
                    // becomes three characters: a, a line break, b.
                    var newLineEncoded = config.value.Replace("\\n", "\n");
                    // Must start as null because EncryptV3 fills it through the ref parameter.
                    string encrypted = null;
                    // EncryptV3 reports success through its bool return and the ciphertext through
                    // the ref argument. Only on true is the value replaced. Otherwise config.value
                    // stays exactly as it arrived, without the newline conversion.
                    if (EncryptionUtil.EncryptV3(newLineEncoded, ref encrypted) == true)
                    {
                        config.value = encrypted;
                    }
                }
            }

            // This runs after the loop, so the handler receives each password entry whose
            // encryption succeeded in encrypted form. Entries of other types pass through
            // untouched.
            CVWebHandlerStorage mms = new CVWebHandlerStorage();
            MMSMSetArrayDetailsResp resp = mms.SetStorageArray(req, LoggedInUserId, CurrentLocaleId);
            return Ok(resp);
        }

        [HttpDelete("StorageArrays/{arrayId}")]
        public IActionResult DeleteStorageArray(ulong arrayId)
        {
            // The array id comes from the route. The handler receives it together with the
            // caller's id and locale.
            CVWebHandlerStorage mms = new CVWebHandlerStorage();
            MMSMDelArrayDetailsResp resp = mms.DeleteStorageArray(arrayId, LoggedInUserId, CurrentLocaleId);
            return Ok(resp);
        }

        [HttpGet("StorageArrays")]
        public IActionResult GetStorageArrayList()
        {
            // Each query value is read as int with 0 passed as the default, then cast to ulong.
            // The cast is unchecked by default, so a negative input such as -1 would become
            // 18446744073709551615 instead of raising an error.
            ulong copyId = (ulong)GetConvertParameter<int>("copyId", 0, "GetStorageArrayList");
            ulong appId = (ulong)GetConvertParameter<int>("appId", 0, "GetStorageArrayList");
            ulong clientId = (ulong)GetConvertParameter<int>("clientId", 0, "GetStorageArrayList");
            ulong flags = (ulong)GetConvertParameter<int>("flags", 0, "GetStorageArrayList");

            // All four filters are forwarded even when they are 0; this action gives no meaning to
            // 0 itself.
            CVWebHandlerStorage mms = new CVWebHandlerStorage();
            MMSMGetArrayListResp resp =
                mms.GetStorageArrayList(LoggedInUserId, CurrentLocaleId,
                                     copyId, appId, clientId, flags);
            return Ok(resp);
        }

        /// <summary>
        /// GET StorageArrays/Vendors also fits this template, but ASP.NET Core ranks literal
        /// segments above parameters, so that path is routed to GetArrayVendorList instead of
        /// arriving here as an array id.
        /// </summary>
        [HttpGet("StorageArrays/{arrayId}")]
        public IActionResult GetStorageArrayDetails(ulong arrayId)
        {
            ulong copyId = (ulong)GetConvertParameter<int>("copyId", 0, "GetStorageArrayDetails");
            ulong appId = (ulong)GetConvertParameter<int>("appId", 0, "GetStorageArrayDetails");
            ulong clientId = (ulong)GetConvertParameter<int>("clientId", 0, "GetStorageArrayDetails");
            ulong flags = (ulong)GetConvertParameter<int>("flags", 0, "GetStorageArrayDetails");
            // Read in a different order from the handler's parameters. The call below passes
            // arrayId, copyId, appId, assocType, clientId, flags, so keep the positions in step
            // with the handler signature when editing.
            ulong assocType = (ulong)GetConvertParameter<int>("assocType", 0, "GetStorageArrayDetails");

            CVWebHandlerStorage mms = new CVWebHandlerStorage();
            MMSMGetArrayDetResp resp =
                mms.GetStorageArrayDetails(LoggedInUserId, CurrentLocaleId,
                                     arrayId, copyId, appId, assocType, clientId, flags);
            return Ok(resp);
        }

        [HttpGet("StorageArrays/Vendors")]
        public IActionResult GetArrayVendorList()
        {
            // Takes no filters at all; only the caller's id and locale shape the vendor list.
            CVWebHandlerStorage mms = new CVWebHandlerStorage();
            MMSMGetArrayVendorListResp resp =
                mms.GetArrayVendorList(LoggedInUserId, CurrentLocaleId);

            return Ok(resp);
        }

        [HttpGet("StorageArrays/Vendors/{vendorId}")]
        public IActionResult GetVendorConfigList(uint vendorId)
        {
            // Unlike the array queries, assocType stays an int here, and the vendor id arrives
            // from the route as uint.
            int assocType = GetConvertParameter<int>("assocType", 0, "GetVendorConfigList");

            CVWebHandlerStorage mms = new CVWebHandlerStorage();
            MMSMGetVenConResp resp =
                mms.GetVendorConfigList(vendorId, assocType, LoggedInUserId, CurrentLocaleId);
            return Ok(resp);
        }

        /// <summary>
        /// The literal SnapEngines segment outranks the {vendorId} parameter in the route above, so
        /// this path reaches this action and not GetVendorConfigList.
        /// </summary>
        [HttpGet("StorageArrays/Vendors/SnapEngines")]
        public IActionResult GetSnapEngineList()
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetSnapEngineList.", "GetSnapEngineList", 118);

            // Builds the engine query entirely from query-string values, each read with 0 as the
            // default. The vendor name is sent empty, which leaves the id as the only vendor value
            // supplied.
            GetSnapShotEngineReq req = new GetSnapShotEngineReq();
            req.vendor = new IdName();
            req.vendor.id = GetConvertParameter<uint>("vendorId", 0, "GetSnapEngineList");
            req.vendor.name = string.Empty;

            // Client, subclient and application ids go into a SubClientEntity. A caller that
            // leaves any of them out sends 0 for it.
            req.subClientInfo = new SubClientEntity();
            req.subClientInfo.clientId = GetConvertParameter<int>("clientId", 0, "GetSnapEngineList");
            req.subClientInfo.subclientId = GetConvertParameter<int>("subclientId", 0, "GetSnapEngineList");
            req.subClientInfo.applicationId = GetConvertParameter<int>("applicationId", 0, "GetSnapEngineList");

            CVWebHandlerStorage mmsGui = new CVWebHandlerStorage();
            GetSnapShotEngineResp resp = mmsGui.GetSnapEngineList(req, LoggedInUserId, CurrentLocaleId);
            return Ok(resp);
        }

        [HttpGet("StorageArrays/Vendors/{vendorId}/SnapEngines")]
        public IActionResult GetSnapEngineListForVendor(uint vendorId)
        {
            CVWebHandlerStorage mmsGui = new CVWebHandlerStorage();
            // Uses the overload that takes the vendor id directly. The trailing 0 is passed as is,
            // and no client, subclient or application filter is built, unlike in
            // GetSnapEngineList.
            GetSnapShotEngineResp resp = mmsGui.GetSnapEngineList(vendorId, LoggedInUserId, CurrentLocaleId, 0);
            return Ok(resp);
        }

        [HttpGet("Luns")]
        public IActionResult GetLuns()
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to Get Luns.", "GetLuns", 141);
   
            MMSProvGUIResponseLunsTable resp = null;
            // The context takes an MMSProvInfo. Only one LUN entry is filled, and it carries just
            // the caller's user id, so the request conveys who is asking rather than any LUN data.
            MMSProvInfo provInfo = new MMSProvInfo();

            provInfo.lunList = new List<MMSProvLUNInfo>();
            MMSProvLUNInfo lunInfo = new MMSProvLUNInfo();
            lunInfo.user = new UserEntity();
            lunInfo.user.userId = LoggedInUserId;
            provInfo.lunList.Add(lunInfo);

            IIntelliSnapDbContext context;

            // Resolved per request from the stored provider. GetHosts and GetClients below build
            // the identical request.
            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            resp = context.GetLunsResp(provInfo);

            return Ok(resp);
        }

        [HttpGet("Hosts")]
        public IActionResult GetHosts()
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to Get Hosts.", "GetHosts", 163);

            MMSProvGUIResponseHostsTable resp = null;
            MMSProvInfo provInfo = new MMSProvInfo();

            provInfo.lunList = new List<MMSProvLUNInfo>();
            // Same single-entry request as GetLuns; only the context method and the response type
            // differ.
            MMSProvLUNInfo lunInfo = new MMSProvLUNInfo();
            lunInfo.user = new UserEntity();
            lunInfo.user.userId = LoggedInUserId;
            provInfo.lunList.Add(lunInfo);

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            resp = context.GetHostsResp(provInfo);

            return Ok(resp);
        }

        [HttpGet("StorageProvisioningClients")]
        public IActionResult GetClients()
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to Get StorageProvisioningClients.", "GetClients", 183);
  
            // Clients use the same hosts-table response type as GetHosts; the two actions differ
            // only in the context method they call.
            MMSProvGUIResponseHostsTable resp = null;
            MMSProvInfo provInfo = new MMSProvInfo();

            provInfo.lunList = new List<MMSProvLUNInfo>();
            MMSProvLUNInfo lunInfo = new MMSProvLUNInfo();
            lunInfo.user = new UserEntity();
            lunInfo.user.userId = LoggedInUserId;
            provInfo.lunList.Add(lunInfo);

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            resp = context.GetClientsResp(provInfo);
           
            return Ok(resp);
        }

        [HttpPost("StoragePools")]
        public IActionResult GetStoragePools([FromBody] MMSProvArrayFamilyInfo req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to POST GetStoragePools.","GetStoragePools", 204);

            MMSProvArrayFamilyInfo resp = null;
            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            // The body is passed through unchanged, with no user id added, unlike the LUN and host
            // lookups above.
            resp = context.GetStoragePoolsResp(req);
            return Ok(resp);
        }

        [HttpPost("DeletePolicy")]
        public IActionResult DeletePolicyReq([FromBody] MMSProvAllocationPolicy req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to DeletePolicyReq.", "DeletePolicyReq",216);

            MMSProvAllocationPolicy resp = null;

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();

            // The policy to delete is described entirely by the body; no user id is written into
            // it here.
            resp = context.GetDeletePolicyResp(req);

            // A null result is replaced by a new object rather than returned as a null body.
            // reserve.reserveInt = 1 and the reserve message mark the empty case, and the HTTP
            // status from Ok is still 200.
            if(resp == null)
            {
                resp = new MMSProvAllocationPolicy();
                Logger.Write(WebServer.Services.Severity.Error, "Empty result set!", "DeletePolicyReq", 223);
                // Writing through reserve relies on a new MMSProvAllocationPolicy already holding
                // a reserve object.
                resp.reserve.reserveInt = 1;
                resp.reserve.reserveString = "SP returned an empty result set";
            }

            return Ok(resp);
        }

        [HttpPost("PolicyStorageInfo")]
        public IActionResult GetPolicyStorageInfoReq([FromBody] MMSProvAllocationPolicy req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetPolicyStorageInfoReq.", "GetPolicyStorageInfoReq", 234);

            MMSProvInfo resp = null;
            int iPolicyId = 0;

            // Only a positive policy id is used; 0 or a negative id is sent as 0. For example,
            // policyId 12 gives 12 and -3 gives 0. The whole request is passed as well, and its
            // own policyId field is left unchanged.
            if(req.policyId>0)
            {
                iPolicyId = req.policyId;
            }

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();

            resp = context.GetPolicyStorageInfoResp(iPolicyId, req);

            if (resp == null)
            {
                // Same fallback convention as DeletePolicyReq: the empty case is flagged through
                // reserve, not errorCode.
                resp = new MMSProvInfo();
                Logger.Write(WebServer.Services.Severity.Error, "Empty result set!", "GetPolicyStorageInfoReq", 251);
                resp.reserve.reserveInt = 1;
                resp.reserve.reserveString = "SP returned an empty result set";
            }

            return Ok(resp);
        }

        [HttpGet("LunsToImport")]
        public IActionResult ListLunsToImport()
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to get List LUNs to Import.", "ListLunsToImport", 264);

            // The request is built entirely on the server and carries only the import operation
            // code and the caller's id, so this GET reads nothing from the query string or body.
            MMSProvInfo req = new MMSProvInfo();
            MMSProvParamInfo provParam = new MMSProvParamInfo();
            MMSProvCommonInfo provCommon = new MMSProvCommonInfo();

            MMSProvLUNImport resp = null;

            // The operation field is numeric, so the enum value is cast to int before it is
            // stored.
            provParam.operation = (int)StorageProvisioningMsg.eSProvOperationID.SOP_LUNS_TO_IMPORT;
            provCommon.logonUser = new UserEntity();
            provCommon.logonUser.userId = LoggedInUserId;
            provParam.sprovCommon = provCommon; 
            req.sprovParam = provParam;

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            resp = context.ListLunsToImportResp(req);

            return Ok(resp);
        }

        //add capabilities
        [HttpPost("AddCapabilities")]
        public IActionResult AddCapabilities([FromBody] MMSProvInfo req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to AddCapabilities.", "AddCapabilities", 289);

            MMSProvInfo resp = null;

            // A missing body returns Ok with a null value instead of an error, and the context is
            // never called.
            if(req == null)
            {
                return Ok(resp);
            }

            // Keeps the client's sprovParam but replaces its sprovCommon with one holding only the
            // caller's id, so any other common fields sent are dropped. The body must therefore
            // include sprovParam, because its sprovCommon is assigned directly.
            MMSProvParamInfo provParam = req.sprovParam;
            MMSProvCommonInfo provCommon = new MMSProvCommonInfo();
            provCommon.logonUser = new UserEntity();
            provCommon.logonUser.userId = LoggedInUserId;

            provParam.sprovCommon = provCommon;
            req.sprovParam = provParam;

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            resp = context.GetAddCapabilitiesResp(req);

            // This action and several below flag the empty case through errorCode and errorString,
            // while the policy actions use reserve.reserveInt and reserve.reserveString. Callers
            // must check the field that matches each endpoint.
            if(resp == null)
            {
                resp = new MMSProvInfo();
                resp.errorCode = 1;
                resp.errorString = "SP returned an empty result set";
            }

            return Ok(resp);
        }

        [HttpPost("Arrays")]
        public IActionResult GetArrays([FromBody] MMSProvArrayFamilyInfo req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetArrays.","GetArrays",323);

            MMSProvArrayFamilyInfo resp = null;
            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            // Forwarded unchanged, like GetStoragePools, with no user id written into the body.
            resp = context.GetArraysResp(req);

            return Ok(resp);
        }

        [HttpPost("CreateLun")]
        public IActionResult CreateLun([FromBody] MMSProvManageLUNReq req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to CreateLun.","CreateLun",335);

            // Any sprovInfo sent in the body is replaced by a new one holding only the caller's
            // id. The next line assigns through sprovCommon on a freshly built MMSProvParamInfo,
            // so it depends on that constructor already allocating sprovCommon.
            req.sprovInfo = new MMSProvInfo();
            req.sprovInfo.sprovParam = new MMSProvParamInfo();
            req.sprovInfo.sprovParam.sprovCommon.logonUser = new UserEntity();
            req.sprovInfo.sprovParam.sprovCommon.logonUser.userId = LoggedInUserId;

            // Create, delete, map, unmap, edit and resolve all make this identical call after
            // identical preparation. The route adds nothing to the request, so only the rest of
            // the body's content tells the handler which operation is meant.
            CVWebHandlerStorage op = new CVWebHandlerStorage();
            
            MMSProvInfo resp = op.SProvManageResp(req,LoggedInUserId,CurrentLocaleId) ;
            return Ok(resp);
        }

        [HttpPost("DeleteLuns")]
        public IActionResult DeleteLuns([FromBody] MMSProvManageLUNReq req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to DeleteLuns.","DeleteLuns",352);

            // Same preparation as CreateLun: the body's sprovInfo is discarded and only the
            // caller's id is set.
            req.sprovInfo = new MMSProvInfo();
            req.sprovInfo.sprovParam = new MMSProvParamInfo();
            req.sprovInfo.sprovParam.sprovCommon.logonUser = new UserEntity();
            req.sprovInfo.sprovParam.sprovCommon.logonUser.userId = LoggedInUserId;

            CVWebHandlerStorage op = new CVWebHandlerStorage();
            
            MMSProvInfo resp = op.SProvManageResp(req,LoggedInUserId,CurrentLocaleId) ;
            return Ok(resp);
        }

        [HttpPost("Map")]
        public IActionResult MapLuns([FromBody] MMSProvManageLUNReq req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to MapLuns.","MapLuns",368);

            // Same preparation as CreateLun; mapping details must travel in the other fields of
            // the request.
            req.sprovInfo = new MMSProvInfo();
            req.sprovInfo.sprovParam = new MMSProvParamInfo();
            req.sprovInfo.sprovParam.sprovCommon.logonUser = new UserEntity();
            req.sprovInfo.sprovParam.sprovCommon.logonUser.userId = LoggedInUserId;

            CVWebHandlerStorage op = new CVWebHandlerStorage();
            
            MMSProvInfo resp = op.SProvManageResp(req,LoggedInUserId,CurrentLocaleId) ;
            return Ok(resp);
        }

        [HttpPost("Unmap")]
        public IActionResult UnMapLuns([FromBody] MMSProvManageLUNReq req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to UnMapLuns.","UnMapLuns",384);

            // Same preparation as CreateLun; unmap details must travel in the other fields of the
            // request.
            req.sprovInfo = new MMSProvInfo();
            req.sprovInfo.sprovParam = new MMSProvParamInfo();
            req.sprovInfo.sprovParam.sprovCommon.logonUser = new UserEntity();
            req.sprovInfo.sprovParam.sprovCommon.logonUser.userId = LoggedInUserId;

            CVWebHandlerStorage op = new CVWebHandlerStorage();
            
            MMSProvInfo resp = op.SProvManageResp(req,LoggedInUserId,CurrentLocaleId) ;
            return Ok(resp);
        }

        [HttpPost("LunEdit")]
        public IActionResult EditLuns([FromBody] MMSProvManageLUNReq req)
        {   
            Logger.Write(WebServer.Services.Severity.Info, "Request to EditLuns.","EditLuns",400);

            // Same preparation as CreateLun; the edited values must travel in the other fields of
            // the request.
            req.sprovInfo = new MMSProvInfo();
            req.sprovInfo.sprovParam = new MMSProvParamInfo();
            req.sprovInfo.sprovParam.sprovCommon.logonUser = new UserEntity();
            req.sprovInfo.sprovParam.sprovCommon.logonUser.userId = LoggedInUserId;


            
            CVWebHandlerStorage op = new CVWebHandlerStorage();
           
            MMSProvInfo resp = op.SProvManageResp(req,LoggedInUserId,CurrentLocaleId) ;
            return Ok(resp);
        }

        [HttpPost("ResolveStorage")]
        public IActionResult ResolveStorageToUsers([FromBody] MMSProvManageLUNReq req)
        {   
            Logger.Write(WebServer.Services.Severity.Info, "Request to ResolveStorageToUsers.","ResolveStorageToUsers",416);

            // Same preparation as CreateLun, followed by the same SProvManageResp call.
            req.sprovInfo = new MMSProvInfo();
            req.sprovInfo.sprovParam = new MMSProvParamInfo();
            req.sprovInfo.sprovParam.sprovCommon.logonUser = new UserEntity();
            req.sprovInfo.sprovParam.sprovCommon.logonUser.userId = LoggedInUserId;


            CVWebHandlerStorage op = new CVWebHandlerStorage();
           
            MMSProvInfo resp = op.SProvManageResp(req,LoggedInUserId,CurrentLocaleId) ;
            return Ok(resp);
        }

        [HttpPost("FeatureIds")]
        public IActionResult GetFeatureIds([FromBody] MMSProvFeatureList req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to get FeatureIds.", "GetFeatureIds", 432);

            MMSProvFeatureList resp = null;
            // The body's user is overwritten with the caller's id before the lookup.
            req.user = new UserEntity();
            req.user.userId = LoggedInUserId;

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            // The lookup is keyed by the caller's id, 0 and the admin permission id converted to
            // the string "206".
            resp = context.GetFeatureIdsResp(LoggedInUserId, 0, Convert.ToString(m_iAdminPermission));
            return Ok(resp);
        }

        [HttpPost("HostDetails")]
        public IActionResult GetHostDetails([FromBody] MMSProvInfo req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to get GetHostDetails.", "GetHostDetails", 449);

            MMSProvInfo resp = null;
            MMSProvCommonInfo provCommon = new MMSProvCommonInfo();
            // As in AddCapabilities, the client's sprovParam is kept and only its sprovCommon is
            // replaced, so the body must include sprovParam.
            MMSProvParamInfo provParam = req.sprovParam;
            provCommon.logonUser = new UserEntity();
            provCommon.logonUser.userId = LoggedInUserId;
            provParam.sprovCommon = provCommon;
            req.sprovParam = provParam;

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            // A null result becomes a new MMSProvInfo with errorCode 1 and the empty-set message.
            resp = context.GetHostDetailsResp(req);
            if(resp == null)
            {
                resp = new MMSProvInfo();
                resp.errorCode = 1;
                resp.errorString = "SP returned an empty result set";
            }
            return Ok(resp);
        }

        [HttpPost("HostReports")]
        public IActionResult GetHostReport([FromBody] MMSProvArrayFamilyInfo req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetHostReport.", "GetHostReport", 484);

            MMSProvRegHostReportsInfo resp = null;

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            // The body goes to the report query unchanged. A null result becomes an
            // MMSProvRegHostReportsInfo flagged with errorCode 1.
            resp = context.GetHostReports(req);

            if(resp == null)
            {
                resp = new MMSProvRegHostReportsInfo();
                resp.errorCode = 1;
                resp.errorString = "SP returned an empty result set";
            }
            return Ok(resp);
        }


        [HttpPost("Identifiers")]
        public IActionResult GetIdentifiers([FromBody] MMSProvInfo req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetIdentifiers.", "GetIdentifiers", 501);

            MMSProvInfo resp = null;

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            // Passed through and returned as is, with no user id added and no fallback, so a null
            // result reaches the caller as null.
            resp = context.GetIdentifiersResp(req);
            return Ok(resp);
        }

        [HttpPost("ImportStorage")]
        public IActionResult ImportStorage([FromBody] MMSProvInfo req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to ImportStorage.", "ImportStorage", 513);

            MMSProvInfo resp = null;
            // Unlike AddCapabilities, a brand-new sprovParam replaces the client's, so any
            // operation or other parameter fields sent in the body are discarded and only the
            // caller's id remains.
            MMSProvParamInfo provParam = new MMSProvParamInfo();
            MMSProvCommonInfo provCommon = new MMSProvCommonInfo();

            provCommon.logonUser = new UserEntity();
            provCommon.logonUser.userId = LoggedInUserId;
            provParam.sprovCommon = provCommon;
            req.sprovParam = provParam;

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            // The extra arguments 0 and an empty string are passed as is. A null result gets the
            // errorCode fallback below.
            resp = context.ImportStorageResp(req, 0, "");

            if(resp == null)
            {
                resp = new MMSProvInfo();
                resp.errorCode = 1;
                resp.errorString = "SP returned an empty result set";
            }

            return Ok(resp);
        }

        [HttpPost("ListLunsToMount")]
        public IActionResult GetListLunsToMount([FromBody] MMSProvInfo req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to ListLunsToMount.", "GetListLunsToMount", 540);

            MMSProvInfo resp = null;
            // Same replacement as ImportStorage: the client's sprovParam is discarded and rebuilt
            // around the caller's id. No fallback follows, so a null result is returned as null.
            MMSProvParamInfo provParam = new MMSProvParamInfo();
            MMSProvCommonInfo provCommon = new MMSProvCommonInfo();

            provCommon.logonUser = new UserEntity();
            provCommon.logonUser.userId = LoggedInUserId;
            provParam.sprovCommon = provCommon;
            req.sprovParam = provParam;

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            resp = context.GetListLunsToMountResp(req);

            return Ok(resp);
        }    

        public IActionResult GetPoliciesList([FromBody] MMSProvPolicyInfo req)
        {
            // Forwards the body unchanged to the policy list lookup and applies the reserve-based
            // empty-result fallback.
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetPoliciesList.", "GetPoliciesList", 560);

            MMSProvPolicyInfo resp = null;

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();

            resp = context.GetSProvListPolicyResp(req);

            if (resp == null)
            {
                resp = new MMSProvPolicyInfo();
                Logger.Write(WebServer.Services.Severity.Error, "Empty result set!", "GetPoliciesList", 566);
                resp.reserve.reserveInt = 1;
                resp.reserve.reserveString = "SP returned an empty result set";
            }

            return Ok(resp);
        }

        [HttpPost("ListPolicyType")]
        public IActionResult GetListPolicyTypeReq([FromBody] MMSProvAllocationPolicyType req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetListPolicyTypeReq.", "GetListPolicyTypeReq", 578);

            MMSProvAllocationPolicyTypeList resp = null;

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();

            // The policy-type filter comes from the body unchanged. A null result becomes an empty
            // list object flagged through reserve.
            resp = context.GetSProvListPolicyTypeResp(req);

            if (resp == null)
            {
                resp = new MMSProvAllocationPolicyTypeList();
                Logger.Write(WebServer.Services.Severity.Error, "Empty result set!", "GetListPolicyTypeReq", 584);
                resp.reserve.reserveInt = 1;
                resp.reserve.reserveString = "SP returned an empty result set";
            }

            return Ok(resp);
        }

        [HttpPost("ListUnMapParams")]
        public IActionResult GetUnMapParams([FromBody] MMSProvInfo req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetUnMapParams.", "GetUnMapParams", 596);

            MMSProvInfo resp = null;
            // The client's sprovParam is replaced wholesale, as in ImportStorage, so only the rest
            // of the body describes which LUNs to unmap.
            MMSProvParamInfo provParam = new MMSProvParamInfo();
            MMSProvCommonInfo provCommon = new MMSProvCommonInfo();

            provCommon.logonUser = new UserEntity();
            provCommon.logonUser.userId = LoggedInUserId;
            provParam.sprovCommon = provCommon;
            req.sprovParam = provParam;

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            resp = context.GetUnMapParamsResp(req);

            if (resp == null)
            {
                resp = new MMSProvInfo();
                Logger.Write(WebServer.Services.Severity.Error, "Empty result set!", "GetUnMapParams", 612);
                resp.errorCode = 1;
                resp.errorString = "SP returned an empty result set";
            }

            return Ok(resp);
        }

        [HttpPost("LunDetails")]
        public IActionResult GetLunDetails([FromBody] MMSProvInfo req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetLunDetails.", "GetLunDetails", 624);

            MMSProvInfo resp = null;
            // Same wholesale sprovParam replacement. The LUN to describe must be identified by
            // fields outside sprovParam.
            MMSProvParamInfo provParam = new MMSProvParamInfo();
            MMSProvCommonInfo provCommon = new MMSProvCommonInfo();

            provCommon.logonUser = new UserEntity();
            provCommon.logonUser.userId = LoggedInUserId;
            provParam.sprovCommon = provCommon;
            req.sprovParam = provParam;

            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            resp = context.GetLunDetailsResp(req);

            if (resp == null)
            {
                resp = new MMSProvInfo();
                Logger.Write(WebServer.Services.Severity.Error, "Empty result set!", "GetLunDetails", 640);
                resp.errorCode = 1;
                resp.errorString = "SP returned an empty result set";
            }
       
            return Ok(resp);
        }

        [HttpPost("GetStorageFamilyReport")]
        public IActionResult GetStorageFamilyReport([FromBody] MMSProvArrayFamilyInfo req)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetStorageFamilyReport.", "GetStorageFamilyReport", 652);

            MMSProvInfo resp = null;
            
            IIntelliSnapDbContext context;

            context = serviceProvider.GetService<IIntelliSnapDbContext>();
            // Returns MMSProvInfo from GetVendorReport. Like GetPolicyStorageInfoReq, and unlike
            // GetLunDetails, its empty case is flagged through reserve rather than errorCode.
            resp = context.GetVendorReport(req);

            if (resp == null)
            {
                resp = new MMSProvInfo();
                Logger.Write(WebServer.Services.Severity.Error, "Empty result set!", "GetStorageFamilyReport", 659);
                resp.reserve.reserveInt = 1;
                resp.reserve.reserveString = "SP returned an empty result set";
            }

            return Ok(resp);
        }

        [HttpPost("getSnapShots")]
        public IActionResult GetSnapShots([FromBody]GetVMSnapshotReq request)
        {
            IIntelliSnapDbContext context = serviceProvider.GetService<IIntelliSnapDbContext>();
            
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetSnapShots.", "GetSnapShots", 672);

            // The caller's id and locale go as separate arguments, and the body is forwarded
            // unchanged.
            GetVMSnapshotResp response = context.GetSnapShots(LoggedInUserId, CurrentLocaleId, request);

            return Ok(response);
        }

        [HttpPost("Snaps/Clones")]
        public IActionResult CreateSnapClone([FromBody]SnapCloneOperationRequest request)
        {
            IIntelliSnapDbContext context = serviceProvider.GetService<IIntelliSnapDbContext>();

            Logger.Write(WebServer.Services.Severity.Info, "Request to CreateSnapClone.", "CreateSnapClone", 683);

            // The body's userId is overwritten with the caller's id. Create, delete and extend all
            // call SnapCloneOperation identically, so the HTTP verb itself is not passed on; only
            // the body differs between them.
            request.userId = new UserEntity();
            request.userId.userId = LoggedInUserId;

            SnapCloneOperationResponse response = context.SnapCloneOperation(LoggedInUserId, CurrentLocaleId, request);

            return Ok(response);
        }

        [HttpDelete("Snaps/Clones")]
        public IActionResult DeleteSnapClone([FromBody]SnapCloneOperationRequest request)
        {
            IIntelliSnapDbContext context = serviceProvider.GetService<IIntelliSnapDbContext>();

            Logger.Write(WebServer.Services.Severity.Info, "Request to get DeleteSnapClone.", "DeleteSnapClone", 696);

            // Same stamping and call as CreateSnapClone. This DELETE reads its request from the
            // body rather than from the route.
            request.userId = new UserEntity();
            request.userId.userId = LoggedInUserId;

            SnapCloneOperationResponse response = context.SnapCloneOperation(LoggedInUserId, CurrentLocaleId, request);

            return Ok(response);
        }

        [HttpPut("Snaps/Clones")]
        public IActionResult ExtendCloneReservation([FromBody]SnapCloneOperationRequest request)
        {
            IIntelliSnapDbContext context = serviceProvider.GetService<IIntelliSnapDbContext>();

            Logger.Write(WebServer.Services.Severity.Info, "Request to ExtendCloneReservation.", "ExtendCloneReservation", 709);

            // Same stamping and call as the other two clone verbs.
            request.userId = new UserEntity();
            request.userId.userId = LoggedInUserId;

            SnapCloneOperationResponse response = context.SnapCloneOperation(LoggedInUserId, CurrentLocaleId, request);

            return Ok(response);
        }

        [HttpGet("Snaps/Clones/{InstanceId}")]
        public IActionResult GetVolumesOfSnapClone(int instanceId)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetVolumesOfSnapClone.", "GetVolumesOfSnapClone", 721);

           
            // The route value InstanceId binds to instanceId because ASP.NET Core matches route
            // values to parameters without regard to case. The job id comes from the query, with 0
            // as the default.
            int cloneJobId = GetConvertParameter<int>("jobId", 0, "GetVolumesOfSnapClone");
            GetVolumesOfSnapCloneRequest request = new GetVolumesOfSnapCloneRequest();
            request.userId = new UserEntity();
            request.userId.userId = LoggedInUserId;
            request.subclient = new SubClientEntity();
            request.subclient.instanceId = instanceId;

            // A jobId other than 0 adds that clone job and sets flags to 1. For example, ?jobId=42
            // gives cloneJobId 42 and flags 1, while a jobId of 0 leaves both unset.
            if(cloneJobId!=0)
            {
                request.cloneJobId = cloneJobId;
                request.flags = 1;
            }
            IIntelliSnapDbContext context = serviceProvider.GetService<IIntelliSnapDbContext>();
            GetVolumesOfSnapCloneResponse response = context.GetVolumesOfSnapClone(LoggedInUserId, CurrentLocaleId, request);

            return Ok(response);
        }
        [HttpPost("Snaps/Operations")]
        public IActionResult SnapBackupOperation([FromBody] SnapBackupOperationRequest request)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to SnapBackupOperation.", "SnapBackupOperation", 743);

            // The body goes straight to a new CVWebHandlerStorageArray; no user id or locale is
            // added here.
            return Ok(new CVWebHandlerStorageArray().SnapBackupOperation(request));

        }
        [HttpGet("Snaps")]
        public IActionResult GetSnapList()
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetSnapList.", "GetSnapList", 752);

            GetSnapsOfSnapBackupReq req = new GetSnapsOfSnapBackupReq();
            req.appId = new AppId();
            // Every id is read from the query with 0 as the default. clientId is read twice, so
            // appId.clientId and req.clientId receive the same query value.
            req.appId.instanceId = GetConvertParameter<int>("instanceId", 0, "GetSnapList");
            req.appId.clientId = GetConvertParameter<int>("clientId", 0, "GetSnapList");
            req.appId.subclientId = GetConvertParameter<int>("subclientId", 0, "GetSnapList");
            req.appId.apptypeId = GetConvertParameter<int>("apptypeId", 0, "GetSnapList");
            req.appId.backupsetId = GetConvertParameter<int>("backupsetId", 0, "GetSnapList");
            req.smSnapId = GetConvertParameter<int>("smSnapId", 0, "GetSnapList");
            req.smVolumeId = GetConvertParameter<int>("smVolumeId", 0, "GetSnapList");
            req.jobId = GetConvertParameter<int>("jobId", 0, "GetSnapList");
            req.commCellId = GetConvertParameter<int>("commCellId", 0, "GetSnapList");
            req.copyId = GetConvertParameter<int>("copyId", 0, "GetSnapList");
            req.clientId = GetConvertParameter<int>("clientId", 0, "GetSnapList");
            req.controlHostId = GetConvertParameter<int>("controlHostId", 0, "GetSnapList");

            // Answered by CVWebHandlerStorageArray, which is given only the request and not the
            // caller's id or locale.
            GetSnapsOfSnapBackupResponse response = new CVWebHandlerStorageArray().GetSnapList(req);

            return Ok(response);
        }
        [HttpGet("Snaps/Volumes")]
        public IActionResult GetSnapVolumeList()
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetSnapVolumeList.", "GetSnapVolumeList", 776);

            GetVolumesOfSnapBackupReq req = new GetVolumesOfSnapBackupReq();
            req.appId = new AppId();
            // Reads the same query fields as GetSnapList into a volume request; clientId again
            // fills both appId.clientId and req.clientId.
            req.appId.instanceId = GetConvertParameter<int>("instanceId", 0, "GetSnapVolumeList");
            req.appId.clientId = GetConvertParameter<int>("clientId", 0, "GetSnapVolumeList");
            req.appId.subclientId = GetConvertParameter<int>("subclientId", 0, "GetSnapVolumeList");
            req.appId.apptypeId = GetConvertParameter<int>("apptypeId", 0, "GetSnapVolumeList");
            req.appId.backupsetId = GetConvertParameter<int>("backupsetId", 0, "GetSnapVolumeList");
            req.smSnapId = GetConvertParameter<int>("smSnapId", 0, "GetSnapVolumeList");
            req.smVolumeId = GetConvertParameter<int>("smVolumeId", 0, "GetSnapVolumeList");
            req.jobId = GetConvertParameter<int>("jobId", 0, "GetSnapVolumeList");
            req.commCellId = GetConvertParameter<int>("commCellId", 0, "GetSnapVolumeList");
            req.copyId = GetConvertParameter<int>("copyId", 0, "GetSnapVolumeList");
            req.clientId = GetConvertParameter<int>("clientId", 0, "GetSnapVolumeList");
            req.controlHostId = GetConvertParameter<int>("controlHostId", 0, "GetSnapVolumeList");

            GetVolumesOfSnapBackupResponse response = new CVWebHandlerStorageArray().GetSnapVolumeList(req);

            return Ok(response);
        }

        #region TestClones
        /// <summary>
        /// Each test-clone action creates a new CVWebHandlerTestClone and passes the caller's id,
        /// locale and the body unchanged.
        /// </summary>
        [HttpPost("TCGetAvailableClones")]
        public IActionResult GetAvailableClones([FromBody]GetAvailableClonesReq request)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetAvailableClones.", "GetAvailableClones", 800);

            return Ok(new CVWebHandlerTestClone().GetAvailableClones(LoggedInUserId, CurrentLocaleId, request));

        }

        [HttpPost("TCGetCloneSourceTarget")]
        public IActionResult GetCloneSourceTarget([FromBody]GetClientInfoReq request)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetCloneSourceTarget.", "GetCloneSourceTarget", 809);
            // Takes the same GetClientInfoReq type as GetDatabaseDetails and GetDatabaseClients,
            // so the route alone decides which handler method runs.
            return Ok(new CVWebHandlerTestClone().GetCloneSourceTarget(LoggedInUserId, CurrentLocaleId, request));

        }
        [HttpPost("TCGetVolumesOfSnapBackup")]
        public IActionResult GetVolumesOfSnapBackup([FromBody]GetVolumesOfSnapBackupReq request)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to GetVolumesOfSnapBackup.", "GetVolumesOfSnapBackup", 818);

            return Ok(new CVWebHandlerTestClone().GetVolumesOfSnapBackup(LoggedInUserId, CurrentLocaleId, request));

        }

        [HttpPost("TCCreateNewClone")]
        public IActionResult CreateNewClone([FromBody]CreateNewCloneReq request)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to CreateNewClone.", "CreateNewClone", 827);

            // No user id is written into the body here; the caller's identity travels only as the
            // separate argument.
            return Ok(new CVWebHandlerTestClone().CreateNewClone(LoggedInUserId, CurrentLocaleId, request));

        }

        [HttpPost("TCCloneOperation")]
        public IActionResult CloneOperation([FromBody]CloneOperationReq request)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to CloneOperation.", "CloneOperation", 836);

            return Ok(new CVWebHandlerTestClone().CloneOperation(LoggedInUserId, CurrentLocaleId, request));

        }

        [HttpPost("TCGetDatabaseDetails")]
        public IActionResult GetDatabaseDetails([FromBody]GetClientInfoReq request)
        {
           Logger.Write(WebServer.Services.Severity.Info, "Request to GetDatabaseDetails.", "GetDatabaseDetails", 845);

            return Ok(new CVWebHandlerTestClone().GetDatabaseDetails(LoggedInUserId, CurrentLocaleId, request));

        }

        [HttpPost("TCGetDatabaseClients")]
        public IActionResult GetDatabaseClients([FromBody]GetClientInfoReq request)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to TCGetDatabaseClients.", "GetDatabaseClients", 854);

            return Ok(new CVWebHandlerTestClone().GetDatabaseClients(LoggedInUserId, CurrentLocaleId, request));

        }
        #endregion TestClones
        [HttpPost("getNASClientSnaps")]
        public IActionResult GetNASClientSnaps([FromBody]NASGenericReq request)
        {
                // Forwards the caller's id, locale and the unchanged body to the NAS snapshot
                // query.
                IIntelliSnapDbContext context = serviceProvider.GetService<IIntelliSnapDbContext>();
                
                Logger.Write(WebServer.Services.Severity.Info, "Request to ExtendCloneReservation.", "GetNASClientSnaps", 864);

                NASClientSnapsResp response = context.GetNASClientSnaps(LoggedInUserId, CurrentLocaleId, request);

                return Ok(response);
        }

        [HttpPost("SnapArray")]
        public IActionResult UpdateSnapArrayAssociation([FromBody] UpdateClientAssociationToSnapPlan request)
        {
            Logger.Write(WebServer.Services.Severity.Info, "Request to UpdateSnapArrayAssociation.", "UpdateSnapArrayAssociation", 874);

            // Handled by a new CVClient rather than by the storage handlers, again with the
            // caller's id and locale.
            return Ok(new CVClient().UpdateSnapArrayAssociation(LoggedInUserId, CurrentLocaleId, request));
        }
        [HttpPost("Renew")]
        public IActionResult RenewLuns([FromBody]StorageProvisioningMsg.MMSProvInfo request)
        {
            IIntelliSnapDbContext context = serviceProvider.GetService<IIntelliSnapDbContext>();

            Logger.Write(WebServer.Services.Severity.Info, "Request to ExtendCloneReservation.", "RenewLuns", 884);

            // The MMSProvInfo body is passed unchanged. Unlike most provisioning actions, no
            // sprovParam is rebuilt here, and the user id goes only as a separate argument.
            StorageProvisioningMsg.MMSProvInfo response = context.RenewLuns(LoggedInUserId, CurrentLocaleId, request);

            return Ok(response);
        }

        /// <summary>
        /// Adding a new region mapping for a replication pair.
        /// </summary>
        /// <param name="copyId">CopyId</param>
        /// <param name="regionMap">Source region and destination region.</param>
        /// <returns>Returns all region mapping</returns>
        [HttpPost("/Replication/{copyId}/RegionMapping")]
        public IActionResult AddRegionMapping(int copyId, [FromBody] RegionMap regionMap)
        {
            // The leading slash makes this route absolute, so it ignores any route prefix on the
            // controller. The context receives only the copy id and the mapping.
            AddRegionMappingResp response = serviceProvider.GetService<IIntelliSnapDbContext>().
                AddRegionMapping(copyId, regionMap);

            return Ok(response);
        }

        /// <summary>
        /// Get list of existing mappings
        /// </summary>
        /// <param name="copyId">Copy id</param>
        /// <returns>Returns list of mappings.</returns>
        [HttpGet("/Replication/{copyId}/RegionMapping")]
        public IActionResult ListRegionMapping(int copyId)
        {
            // appId is filled from the subclientId query value, since no parameter named appId is
            // read. Both filters default to 0.
            int appId = GetConvertParameter<int>("subclientId", 0, "ListRegionMapping");
            int srcRegionId = GetConvertParameter<int>("srcRegionId", 0, "ListRegionMapping");
            ListRegionMappingReq request = new ListRegionMappingReq()
            {
                copyId = copyId,
                appId = appId,
                srcRegionId = srcRegionId
            };
            // Resolved and called in one expression; the request holds only the copy id and the
            // two filters.
            ListRegionMappingResp response = serviceProvider.GetService<IIntelliSnapDbContext>()
                .ListRegionMapping(request);

            return Ok(response);
        }

        [HttpGet("/Replication/VendorEntities")]
        public IActionResult GetReplicationVendorEntities()
        {
            // Also an absolute route under /Replication. It has one segment fewer than the
            // {copyId}/RegionMapping templates, so it never competes with them.
            GetReplicationVendorsResp response = serviceProvider.GetService<IIntelliSnapDbContext>()
                .GetReplicationVendorEntities(LoggedInUserId, CurrentLocaleId);

            return Ok(response);
        }
    }
}
