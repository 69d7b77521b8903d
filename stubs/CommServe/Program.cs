// Plain stand-in of the CommServe: receives the request messages that the web server posts as XML,
// answers each from the request's fields and the store loaded from data.xml, and changes the store
// on set, add, edit, delete and operation requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppMsg;
using AppTypeWrapperMsg;
using CommServe;
using CvEntitiesMsg;
using CVWebServiceCore;
using DM2CommonMsg;
using EVGuiMsg;
using GALLANIX.WebServer.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using StorageProvisioningMsg;
using XmlManagedMsg;

var app = WebApplication.CreateBuilder(args).Build();
// The store is read from data.xml once at start and lives only in memory: nothing writes it back,
// so every change a request makes lasts until the process stops.
var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "data.xml"));

app.MapPost("/", async (HttpRequest http) =>
{
    string xml = await new StreamReader(http.Body).ReadToEndAsync();
    Type type = typeof(ProcessingInfoBase).Assembly.GetType(MessageXml.RootName(xml));
    ProcessingInfoBase reply;
    lock (store)
        reply = type == null ? Error("Unknown request " + MessageXml.RootName(xml)) : Answer(MessageXml.Read(xml, type));
    return Results.Text(MessageXml.Write(reply), "application/xml");
});
app.Run();

CVGuiMsg.GenericResp Error(string text) => new CVGuiMsg.GenericResp { errorCode = 2, errorMessage = text };

CVGuiMsg.GenericResp NotFound(string what, object id) => Error(what + " " + id + " does not exist");

// The cloud VM management requests are answered with the EVGui form of the error reply.
EVGuiMsg.GenericResp EvNotFound(string what, object id) => new EVGuiMsg.GenericResp { errorCode = 2, errorMessage = what + " " + id + " does not exist" };

List<MediaAgentInfo> OnOS(string osType) => store.mediaAgents.Where(m => m.osType == osType).ToList();

ProcessingInfoBase Answer(object request)
{
    switch (request)
    {
        case DDBEnginesReq r:
            return new DDBEnginesResp
            {
                engines = store.ddbStores.Where(s => (r.storagepolicy.storagePolicyId == 0 || s.storagePolicyId == r.storagepolicy.storagePolicyId)
                    && (r.spCopy.copyId == 0 || s.copyId == r.spCopy.copyId)).ToList()
            };
        case GetDDBInformationReq r:
            var ddb = store.ddbStores.FirstOrDefault(s => s.storeId == r.storeId);
            return ddb == null ? NotFound("DDB store", r.storeId) : new GetDDBInformationResp { store = ddb };
        case GetDedupDatabaseInfoReq r:
            return new DDBEnginesResp { engines = store.ddbStores.Where(s => s.copyId == r.copyId).ToList() };
        case GetMediaAgentInfoWCReq r:
            var ma = store.mediaAgents.FirstOrDefault(m => r.mediaAgentName != null ? m.mediaAgentName == r.mediaAgentName : m.mediaAgentId == r.mediaAgentId);
            return ma == null ? NotFound("MediaAgent", r.mediaAgentName ?? r.mediaAgentId.ToString()) : new GetMediaAgentInfoWCResp { mediaAgent = ma };
        case SetMediaAgentPropertiesReq r:
            ma = store.mediaAgents.FirstOrDefault(m => m.mediaAgentId == r.mediaAgentId);
            if (ma == null)
                return NotFound("MediaAgent", r.mediaAgentId);
            ma.description = r.description;
            return new CVGuiMsg.GenericResp();
        case DeleteMediaAgentReq r:
            ma = store.mediaAgents.FirstOrDefault(m => m.mediaAgentId == r.mediaAgentId);
            if (ma == null)
                return NotFound("MediaAgent", r.mediaAgentId);
            if (!r.forceDelete && store.ddbStores.Any(s => s.mediaAgentId == r.mediaAgentId))
                return Error("MediaAgent " + r.mediaAgentId + " hosts a DDB store");
            store.mediaAgents.Remove(ma);
            return new CVGuiMsg.GenericResp();
        case GetMediaAgentsRequest r:
            return new GetMediaAgentsResponse
            {
                error = new ErrorInfo(),
                mediaAgents = r.filterType == MediaAgentFilterType.Unknown ? store.mediaAgents : OnOS(r.filterType.ToString())
            };
        case GetMAListOfWinAndUnixReq:
            return new GetMAListOfWinAndUnixResp { error = new DM2Error(), winMAList = OnOS("Windows"), unixMAList = OnOS("Unix") };
        case GetMediaAgentListForLibraryReq r:
            var library = store.libraries.FirstOrDefault(l => l.libraryId == r.library.libraryId);
            return library == null ? NotFound("Library", r.library.libraryId)
                : new GetMediaAgentListWCResp { mediaAgents = store.mediaAgents.Where(m => library.mediaAgentIds.Contains(m.mediaAgentId)).ToList() };
        case GetMediaAgentListWCReq r:
            // The MediaAgents that can share the mount path: those not yet on it.
            var mountPath = store.mountPaths.FirstOrDefault(p => p.mountPathId == r.mountPathId);
            return mountPath == null ? NotFound("Mount path", r.mountPathId)
                : new GetMediaAgentListWCResp { mediaAgents = store.mediaAgents.Where(m => !mountPath.mediaAgentIds.Contains(m.mediaAgentId)).ToList() };
        case SetCloudVMManagementInfoReq r:
            ma = store.mediaAgents.FirstOrDefault(m => m.mediaAgentId == r.hostId);
            if (ma == null)
                return EvNotFound("MediaAgent", r.hostId);
            ma.cloudVM = r.cloudVM;
            return new EVGuiMsg.GenericResp();
        case GetCloudVMManagementInfoReq r:
            ma = store.mediaAgents.FirstOrDefault(m => m.mediaAgentId == r.hostId);
            return ma == null ? EvNotFound("MediaAgent", r.hostId) : new GetCloudVMManagementInfoResp { hostId = r.hostId, cloudVM = ma.cloudVM };
        case CloudVMPowerManagementOperationReq r:
            ma = store.mediaAgents.FirstOrDefault(m => m.mediaAgentId == r.hostId);
            if (ma?.cloudVM == null || !Enum.IsDefined(r.operation))
                return new EVGuiMsg.GenericResp { errorCode = 2, errorMessage = "No power operation " + (int)r.operation + " for MediaAgent " + r.hostId };
            ma.cloudVM.powerState = r.operation == PowerOperationType.Start ? "Running" : "Stopped";
            return new EVGuiMsg.GenericResp();
        case GetClientGroupCloudVMManagementInfoReq r:
            var group = store.clientGroups.FirstOrDefault(g => g.clientGroupId == r.clientGroupId);
            return group == null ? NotFound("Client group", r.clientGroupId) : new GetCloudVMManagementInfoResp { hostId = r.clientGroupId, cloudVM = group.cloudVM };
        case SetClientGroupCloudVMManagementInfoReq r:
            group = store.clientGroups.FirstOrDefault(g => g.clientGroupId == r.clientGroupId);
            if (group == null)
                return EvNotFound("Client group", r.clientGroupId);
            group.cloudVM = r.cloudVM;
            return new EVGuiMsg.GenericResp();
        case MMSMSetArrayDetailsReq r:
            var array = r.operation == 1 ? new StorageArray { arrayId = store.arrays.Select(a => a.arrayId).DefaultIfEmpty().Max() + 1 }
                : store.arrays.FirstOrDefault(a => a.arrayId == r.arrayId);
            if (array == null)
                return NotFound("Storage array", r.arrayId);
            if (r.operation == 1)
                store.arrays.Add(array);
            array.arrayName = r.arrayName ?? array.arrayName;
            array.vendorId = r.vendorId == 0 ? array.vendorId : r.vendorId;
            array.configs = r.configs ?? array.configs;
            return new MMSMSetArrayDetailsResp { arrayId = array.arrayId };
        case MMSMDelArrayDetailsReq r:
            return store.arrays.RemoveAll(a => a.arrayId == r.arrayId) == 0 ? NotFound("Storage array", r.arrayId) : new MMSMDelArrayDetailsResp();
        case MMSMGetArrayListReq r:
            return new MMSMGetArrayListResp { arrays = store.arrays.Where(a => r.clientId == 0 || a.clientIds.Contains((int)r.clientId)).ToList() };
        case MMSMGetArrayDetReq r:
            array = store.arrays.FirstOrDefault(a => a.arrayId == r.arrayId);
            return array == null ? NotFound("Storage array", r.arrayId) : new MMSMGetArrayDetResp { array = array };
        case MMSMGetArrayVendorListReq:
            return new MMSMGetArrayVendorListResp { vendors = store.vendors.Select(v => new IdName { id = v.vendorId, name = v.vendorName }).ToList() };
        case MMSMGetVenConReq r:
            var vendor = store.vendors.FirstOrDefault(v => v.vendorId == r.vendorId);
            return vendor == null ? NotFound("Vendor", r.vendorId) : new MMSMGetVenConResp { vendorId = r.vendorId, configs = vendor.configs };
        case GetSnapShotEngineReq r:
            uint vendorId = r.vendor?.id ?? 0;
            return new GetSnapShotEngineResp { engines = store.snapEngines.Where(e => vendorId == 0 || e.vendorId == vendorId).ToList() };
        case MMSProvManageLUNReq r:
            return ManageLuns(r);
        case SnapBackupOperationRequest r:
            // Operations: 1 mount, 2 unmount, 3 delete.
            var snap = store.snaps.FirstOrDefault(s => s.smSnapId == r.smSnapId);
            if (snap == null || r.operation < 1 || r.operation > 3)
                return NotFound("Snap operation " + r.operation + " on snap", r.smSnapId);
            if (r.operation == 3)
            {
                store.snaps.Remove(snap);
                store.volumes.RemoveAll(v => v.smSnapId == snap.smSnapId);
            }
            else
                snap.status = r.operation == 1 ? "Mounted" : "Unmounted";
            return new CVGuiMsg.GenericResp();
        case GetVolumesOfSnapBackupReq r:
            return new GetVolumesOfSnapBackupResponse
            {
                volumes = store.volumes.Where(v => (r.smSnapId == 0 || v.smSnapId == r.smSnapId) && (r.smVolumeId == 0 || v.smVolumeId == r.smVolumeId)
                    && store.snaps.Any(s => s.smSnapId == v.smSnapId && Matches(s, r))).ToList()
            };
        case GetSnapsOfSnapBackupReq r:
            return new GetSnapsOfSnapBackupResponse { snaps = store.snaps.Where(s => (r.smSnapId == 0 || s.smSnapId == r.smSnapId) && Matches(s, r)).ToList() };
        case GetAvailableClonesReq r:
            return new GetAvailableClonesResp { clones = store.testClones.Where(c => r.clientId == 0 || c.sourceClientId == r.clientId).ToList() };
        case CreateNewCloneReq r:
            if (!store.clients.Any(c => c.id == r.sourceClientId) || !store.clients.Any(c => c.id == r.targetClientId))
                return NotFound("Client", r.sourceClientId + " or " + r.targetClientId);
            var clone = new TestClone
            {
                cloneId = store.testClones.Select(c => c.cloneId).DefaultIfEmpty().Max() + 1, cloneName = r.cloneName,
                sourceClientId = r.sourceClientId, targetClientId = r.targetClientId, databaseName = r.databaseName, status = "Offline"
            };
            store.testClones.Add(clone);
            return new CreateNewCloneResp { cloneId = clone.cloneId };
        case CloneOperationReq r:
            // Operations: 1 start, 2 stop, 3 delete.
            clone = store.testClones.FirstOrDefault(c => c.cloneId == r.cloneId);
            if (clone == null || r.operation < 1 || r.operation > 3)
                return NotFound("Clone operation " + r.operation + " on clone", r.cloneId);
            if (r.operation == 3)
                store.testClones.Remove(clone);
            else
                clone.status = r.operation == 1 ? "Online" : "Offline";
            return new CVGuiMsg.GenericResp();
        case GetClientInfoReq r:
            return ClientInfo(r);
        case ApiMsg.UpdateClientAssociationToSnapPlan r:
            if (!store.clients.Any(c => c.id == r.clientId) || r.arrayIds.Any(id => !store.arrays.Any(a => a.arrayId == id)))
                return NotFound("Client or array of client", r.clientId);
            foreach (var a in store.arrays)
            {
                a.clientIds.Remove(r.clientId);
                if (r.arrayIds.Contains(a.arrayId))
                    a.clientIds.Add(r.clientId);
            }
            return new CVGuiMsg.GenericResp();
        default:
            return Error("Unhandled request " + request.GetType().FullName);
    }
}

bool Matches(Snap s, GetSnapsOfSnapBackupReq r)
    => (r.jobId == 0 || s.jobId == r.jobId) && (r.copyId == 0 || s.copyId == r.copyId) && (r.clientId == 0 || s.clientId == r.clientId);

ProcessingInfoBase ClientInfo(GetClientInfoReq r)
{
    // SourceTarget: every client; DatabaseClients: the clients that are a clone source; DatabaseDetails: the
    // databases of the client's clones.
    var clones = store.testClones.Where(c => c.sourceClientId == r.clientId).ToList();
    switch (r.infoType)
    {
        case ClientInfoType.SourceTarget:
            return new GetClientInfoResp { clients = store.clients };
        case ClientInfoType.DatabaseClients:
            return new GetClientInfoResp { clients = store.clients.Where(c => store.testClones.Any(t => t.sourceClientId == c.id)).ToList() };
        default:
            return !store.clients.Any(c => c.id == r.clientId) ? NotFound("Client", r.clientId)
                : new GetClientInfoResp { databases = clones.Select(c => c.databaseName).Distinct().ToList() };
    }
}

ProcessingInfoBase ManageLuns(MMSProvManageLUNReq r)
{
    // Operations, as numbered in IntelliSnapController: 1 create, 2 delete, 3 map to hostName, 4 unmap,
    // 5 edit name and size, 6 extend by sizeMB, 7 resolve to the logon user.
    var done = new List<MMSProvLUNInfo>();
    foreach (var l in r.luns)
    {
        var lun = store.luns.FirstOrDefault(x => x.lunId == l.lunId);
        if (r.operation == 1)
        {
            lun = new MMSProvLUNInfo { lunId = store.luns.Select(x => x.lunId).DefaultIfEmpty().Max() + 1, lunName = l.lunName, sizeMB = l.sizeMB, arrayId = l.arrayId };
            store.luns.Add(lun);
        }
        else if (lun == null || r.operation < 2 || r.operation > 7)
            return new MMSProvInfo { errorCode = 2, errorString = "No LUN operation " + r.operation + " on LUN " + l.lunId };
        else if (r.operation == 2)
            store.luns.Remove(lun);
        else if (r.operation == 3 || r.operation == 4)
            lun.hostName = r.operation == 3 ? l.hostName : null;
        else if (r.operation == 5)
        {
            lun.lunName = l.lunName ?? lun.lunName;
            lun.sizeMB = l.sizeMB == 0 ? lun.sizeMB : l.sizeMB;
        }
        else if (r.operation == 6)
            lun.sizeMB += l.sizeMB;
        else
            lun.user = r.sprovInfo.sprovParam.sprovCommon.logonUser;
        done.Add(lun);
    }
    return new MMSProvInfo { lunList = done };
}
