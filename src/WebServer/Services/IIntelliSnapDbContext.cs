/*
 * Declares the storage-provisioning, snapshot, clone, region-mapping and replication-vendor
 * lookups that IntelliSnapDbContext serves from PostgreSQL. Most of them take and return the
 * shared MMSProv message types, with filters carried in fields such as lunList, sprovParam or
 * familyId. Several of the later ones take userId and localeId as separate arguments.
 */
using ApiMsg;
using DM2ContentIndexingMsg;
using IdaMsg;
using StorageProvisioningMsg;

namespace GALLANIX.WebServer.Services
{
    /// <summary>
    /// Storage provisioning, snapshot, clone and replication queries on the CommServe database.
    /// Each returns null when its query finds no row.
    /// </summary>
    public interface IIntelliSnapDbContext
    {
        MMSProvGUIResponseLunsTable GetLunsResp(MMSProvInfo req);
        MMSProvGUIResponseHostsTable GetHostsResp(MMSProvInfo req);
        MMSProvGUIResponseHostsTable GetClientsResp(MMSProvInfo req);
        MMSProvArrayFamilyInfo GetStoragePoolsResp(MMSProvArrayFamilyInfo req);
        MMSProvAllocationPolicy GetDeletePolicyResp(MMSProvAllocationPolicy req);
        MMSProvInfo GetPolicyStorageInfoResp(int policyId, MMSProvAllocationPolicy req);
        MMSProvLUNImport ListLunsToImportResp(MMSProvInfo req);
        MMSProvInfo GetAddCapabilitiesResp(MMSProvInfo req);
        MMSProvArrayFamilyInfo GetArraysResp(MMSProvArrayFamilyInfo req);
        /// <summary>
        /// The implementation casts permission from text to int in its query. A featureId of 0
        /// there means every feature of the user.
        /// </summary>
        MMSProvFeatureList GetFeatureIdsResp(int userId, int featureId, string permission);
        MMSProvInfo GetHostDetailsResp(MMSProvInfo req);
        MMSProvRegHostReportsInfo GetHostReports(MMSProvArrayFamilyInfo req);
        MMSProvInfo GetIdentifiersResp(MMSProvInfo req);
        MMSProvInfo ImportStorageResp(MMSProvInfo req, int flags, string reserved);
        MMSProvInfo GetListLunsToMountResp(MMSProvInfo req);
        MMSProvPolicyInfo GetSProvListPolicyResp(MMSProvPolicyInfo req);
        MMSProvAllocationPolicyTypeList GetSProvListPolicyTypeResp(MMSProvAllocationPolicyType req);
        MMSProvInfo GetUnMapParamsResp(MMSProvInfo req);
        MMSProvInfo GetLunDetailsResp(MMSProvInfo req);
        MMSProvInfo GetVendorReport(MMSProvArrayFamilyInfo req);
        GetVMSnapshotResp GetSnapShots(int userId, int localeId, GetVMSnapshotReq req);
        /// <summary>
        /// One call creates, extends or deletes a clone, depending on cloneId and reservationDays.
        /// </summary>
        SnapCloneOperationResponse SnapCloneOperation(int userId, int localeId, SnapCloneOperationRequest req);
        GetVolumesOfSnapCloneResponse GetVolumesOfSnapClone(int userId, int localeId, GetVolumesOfSnapCloneRequest req);
        NASClientSnapsResp GetNASClientSnaps(int userId, int localeId, NASGenericReq req);
        /// <summary>
        /// The implementation renews only LUNs that userId owns, running one update per entry of
        /// lunList.
        /// </summary>
        MMSProvInfo RenewLuns(int userId, int localeId, MMSProvInfo req);
        /// <summary>
        /// The implementation returns every mapping of copyId after the insert, not just the one it
        /// added.
        /// </summary>
        AddRegionMappingResp AddRegionMapping(int copyId, RegionMap regionMap);
        ListRegionMappingResp ListRegionMapping(ListRegionMappingReq req);
        GetReplicationVendorsResp GetReplicationVendorEntities(int userId, int localeId);
    }
}
