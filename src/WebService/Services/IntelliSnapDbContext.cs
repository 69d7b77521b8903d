/*
 * Serves the IntelliSnap queries from PostgreSQL tables through the inherited Query helper. Query
 * takes the SQL, a reader for one row, and the values bound in order to $1, $2 and so on. Row
 * readers such as ReadLun and ReadHost map columns by position, so each SELECT or RETURNING list
 * must keep their column order. A null list from Query becomes a null reply, either through
 * WithLuns or an explicit check. Several methods treat a parameter of 0 as no filter.
 */
using System.Collections.Generic;
using System.Linq;
using ApiMsg;
using CvEntitiesMsg;
using DM2ContentIndexingMsg;
using GALLANIX.WebServer.Services;
using IdaMsg;
using Npgsql;
using StorageProvisioningMsg;

namespace GALLANIX.WebService.Services
{
    public class IntelliSnapDbContext : PostgresContext, IIntelliSnapDbContext
    {
        /// <summary>
        /// The column order is the contract with ReadLun, which reads positions 0 to 6. expiry_date
        /// is cast to text so it arrives as a string. GetVendorReport rewrites this list with an l.
        /// prefix and depends on the ", " separators.
        /// </summary>
        private const string LunColumns = "lun_id, lun_name, size_mb, array_id, host_name, user_id, expiry_date::text";

        public IntelliSnapDbContext(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// Only lun_id is read with GetInt32. user_id, which is NULL for LUNs not yet imported (see
        /// ListLunsToImportResp), is read through Int instead.
        /// </summary>
        private static MMSProvLUNInfo ReadLun(NpgsqlDataReader r) => new MMSProvLUNInfo
        {
            lunId = r.GetInt32(0), lunName = Text(r, 1), sizeMB = Int(r, 2), arrayId = Int(r, 3), hostName = Text(r, 4),
            user = new UserEntity { userId = Int(r, 5) }, expiryDate = Text(r, 6)
        };

        /// <summary>
        /// Expects host id, name and capabilities in that order. GetClientsResp reuses this reader
        /// for client rows.
        /// </summary>
        private static MMSProvHostInfo ReadHost(NpgsqlDataReader r) => new MMSProvHostInfo { hostId = r.GetInt32(0), hostName = r.GetString(1), capabilities = Text(r, 2) };

        private static IdName ReadIdName(NpgsqlDataReader r) => new IdName { id = (uint)r.GetInt32(0), name = r.GetString(1) };

        /// <summary>
        /// Returns the logged-on user's id. A null anywhere along sprovParam.sprovCommon.logonUser
        /// throws NullReferenceException.
        /// </summary>
        private static int LogonUser(MMSProvInfo req) => req.sprovParam.sprovCommon.logonUser.userId;

        /// <summary>
        /// A null lunList gives an empty array, so lun_id = ANY($n) then matches no row.
        /// </summary>
        private static int[] LunIds(MMSProvInfo req) => (req.lunList ?? new List<MMSProvLUNInfo>()).Select(l => l.lunId).ToArray();

        /// <summary>
        /// Passes Query's null on as a null reply rather than an empty MMSProvInfo.
        /// </summary>
        private static MMSProvInfo WithLuns(List<MMSProvLUNInfo> luns) => luns == null ? null : new MMSProvInfo { lunList = luns };

        public MMSProvGUIResponseLunsTable GetLunsResp(MMSProvInfo req)
        {
            // Requires lunList to hold at least one entry; an empty list throws. Only the first
            // entry's user selects the LUNs.
            var luns = Query("SELECT " + LunColumns + " FROM sprov_luns WHERE user_id = $1 ORDER BY lun_id", ReadLun, req.lunList[0].user.userId);
            return luns == null ? null : new MMSProvGUIResponseLunsTable { lunList = luns };
        }

        public MMSProvGUIResponseHostsTable GetHostsResp(MMSProvInfo req)
        {
            var hosts = Query("SELECT host_id, host_name, capabilities FROM sprov_hosts WHERE user_id = $1 ORDER BY host_id", ReadHost, req.lunList[0].user.userId);
            return hosts == null ? null : new MMSProvGUIResponseHostsTable { hostList = hosts };
        }

        public MMSProvGUIResponseHostsTable GetClientsResp(MMSProvInfo req)
        {
            // Selects NULL in place of a capabilities column so the rows fit ReadHost. The clients
            // come back in hostList.
            var clients = Query("SELECT client_id, client_name, NULL FROM sprov_clients WHERE user_id = $1 ORDER BY client_id", ReadHost, req.lunList[0].user.userId);
            return clients == null ? null : new MMSProvGUIResponseHostsTable { hostList = clients };
        }

        public MMSProvArrayFamilyInfo GetStoragePoolsResp(MMSProvArrayFamilyInfo req)
        {
            var pools = Query("SELECT pool_id, pool_name FROM sprov_storage_pools WHERE array_id = $1 ORDER BY pool_id", ReadIdName, req.arrayId);
            // Echoes familyId and arrayId from the request alongside the pool list.
            return pools == null ? null : new MMSProvArrayFamilyInfo { familyId = req.familyId, arrayId = req.arrayId, pools = pools };
        }

        public MMSProvArrayFamilyInfo GetArraysResp(MMSProvArrayFamilyInfo req)
        {
            var arrays = Query("SELECT array_id, array_name FROM sprov_arrays WHERE family_id = $1 ORDER BY array_id", ReadIdName, req.familyId);
            return arrays == null ? null : new MMSProvArrayFamilyInfo { familyId = req.familyId, arrays = arrays };
        }

        public MMSProvAllocationPolicy GetDeletePolicyResp(MMSProvAllocationPolicy req)
        {
            // Deletes and reads back in one statement. The reply is the first returned row, which
            // is the deleted policy.
            return Query("DELETE FROM sprov_policies WHERE policy_id = $1 RETURNING policy_id, policy_name, policy_type_id",
                r => new MMSProvAllocationPolicy { policyId = r.GetInt32(0), policyName = r.GetString(1), policyTypeId = Int(r, 2) }, req.policyId)?.First();
        }

        public MMSProvInfo GetPolicyStorageInfoResp(int policyId, MMSProvAllocationPolicy req)
        {
            return WithLuns(Query("SELECT " + LunColumns + " FROM sprov_luns WHERE policy_id = $1 ORDER BY lun_id", ReadLun, policyId));
        }

        public MMSProvPolicyInfo GetSProvListPolicyResp(MMSProvPolicyInfo req)
        {
            // A policyTypeId of 0 lists every policy; any other value, such as 3, lists only
            // policies of type 3. GetSProvListPolicyTypeResp filters the same way.
            var policies = Query("SELECT policy_id, policy_name, policy_type_id FROM sprov_policies WHERE ($1 = 0 OR policy_type_id = $1) ORDER BY policy_id",
                r => new MMSProvAllocationPolicy { policyId = r.GetInt32(0), policyName = r.GetString(1), policyTypeId = Int(r, 2) }, req.policyTypeId);
            return policies == null ? null : new MMSProvPolicyInfo { policyTypeId = req.policyTypeId, policies = policies };
        }

        public MMSProvAllocationPolicyTypeList GetSProvListPolicyTypeResp(MMSProvAllocationPolicyType req)
        {
            var types = Query("SELECT policy_type_id, policy_type_name FROM sprov_policy_types WHERE ($1 = 0 OR policy_type_id = $1) ORDER BY policy_type_id",
                r => new MMSProvAllocationPolicyType { policyTypeId = r.GetInt32(0), policyTypeName = r.GetString(1) }, req.policyTypeId);
            return types == null ? null : new MMSProvAllocationPolicyTypeList { types = types };
        }

        /// <summary>
        /// LUNs that no user owns yet.
        /// </summary>
        public MMSProvLUNImport ListLunsToImportResp(MMSProvInfo req)
        {
            var luns = Query("SELECT " + LunColumns + " FROM sprov_luns WHERE user_id IS NULL ORDER BY lun_id", ReadLun);
            return luns == null ? null : new MMSProvLUNImport { lunList = luns };
        }

        public MMSProvInfo ImportStorageResp(MMSProvInfo req, int flags, string reserved)
        {
            // The user_id IS NULL guard leaves an already-owned LUN untouched and out of the
            // reply. For example, with lunList ids 4 and 9 where 9 is owned, only LUN 4 is
            // assigned to the logged-on user and returned.
            return WithLuns(Query("UPDATE sprov_luns SET user_id = $1 WHERE lun_id = ANY($2) AND user_id IS NULL RETURNING " + LunColumns, ReadLun, LogonUser(req), LunIds(req)));
        }

        public MMSProvInfo RenewLuns(int userId, int localeId, MMSProvInfo req)
        {
            // Runs one UPDATE per requested LUN, matched by id and by owner userId. PostgreSQL
            // casts each expiryDate string to a date. A null result counts as no rows, and all
            // returned rows are joined into one list.
            var luns = (req.lunList ?? new List<MMSProvLUNInfo>())
                .SelectMany(l => Query("UPDATE sprov_luns SET expiry_date = $1::date WHERE lun_id = $2 AND user_id = $3 RETURNING " + LunColumns, ReadLun, l.expiryDate, l.lunId, userId) ?? new List<MMSProvLUNInfo>())
                .ToList();
            // Returns null rather than an empty list when no LUN was renewed, for example when
            // every id belongs to another user.
            return luns.Count == 0 ? null : WithLuns(luns);
        }

        public MMSProvInfo GetListLunsToMountResp(MMSProvInfo req)
        {
            // Returns the logged-on user's LUNs that have a host_name.
            return WithLuns(Query("SELECT " + LunColumns + " FROM sprov_luns WHERE user_id = $1 AND host_name IS NOT NULL ORDER BY lun_id", ReadLun, LogonUser(req)));
        }

        public MMSProvInfo GetUnMapParamsResp(MMSProvInfo req)
        {
            // Uses the same filter as GetLunDetailsResp plus host_name IS NOT NULL. Only the
            // requested LUNs that the user owns and that have a host come back.
            return WithLuns(Query("SELECT " + LunColumns + " FROM sprov_luns WHERE lun_id = ANY($1) AND user_id = $2 AND host_name IS NOT NULL ORDER BY lun_id", ReadLun, LunIds(req), LogonUser(req)));
        }

        public MMSProvInfo GetLunDetailsResp(MMSProvInfo req)
        {
            return WithLuns(Query("SELECT " + LunColumns + " FROM sprov_luns WHERE lun_id = ANY($1) AND user_id = $2 ORDER BY lun_id", ReadLun, LunIds(req), LogonUser(req)));
        }

        public MMSProvInfo GetVendorReport(MMSProvArrayFamilyInfo req)
        {
            // Replace turns "lun_id, lun_name, …" into "lun_id, l.lun_name, …", and the leading
            // "l." prefixes the first column, ending with l.expiry_date::text. LUNs are chosen by
            // their array's family_id.
            return WithLuns(Query("SELECT l." + LunColumns.Replace(", ", ", l.") + " FROM sprov_luns l JOIN sprov_arrays a USING (array_id) WHERE a.family_id = $1 ORDER BY l.lun_id", ReadLun, req.familyId));
        }

        public MMSProvInfo GetAddCapabilitiesResp(MMSProvInfo req)
        {
            // Overwrites capabilities on the logged-on user's host named in sprovParam and returns
            // the updated rows. A host belonging to another user is not touched.
            var hosts = Query("UPDATE sprov_hosts SET capabilities = $1 WHERE host_name = $2 AND user_id = $3 RETURNING host_id, host_name, capabilities",
                ReadHost, req.sprovParam.capabilities, req.sprovParam.hostName, LogonUser(req));
            return hosts == null ? null : new MMSProvInfo { hostList = hosts };
        }

        public MMSProvInfo GetHostDetailsResp(MMSProvInfo req)
        {
            var hosts = Query("SELECT host_id, host_name, capabilities FROM sprov_hosts WHERE host_name = $1 AND user_id = $2", ReadHost, req.sprovParam.hostName, LogonUser(req));
            return hosts == null ? null : new MMSProvInfo { hostList = hosts };
        }

        public MMSProvInfo GetIdentifiersResp(MMSProvInfo req)
        {
            // A null sprovParam binds a null host name, and host_name = NULL matches no row in
            // SQL.
            var identifiers = Query("SELECT identifier FROM sprov_identifiers WHERE host_name = $1 ORDER BY identifier", r => r.GetString(0), req.sprovParam?.hostName);
            return identifiers == null ? null : new MMSProvInfo { identifiers = identifiers };
        }

        public MMSProvRegHostReportsInfo GetHostReports(MMSProvArrayFamilyInfo req)
        {
            var reports = Query("SELECT host_name, report FROM sprov_host_reports WHERE family_id = $1 ORDER BY host_name",
                r => new MMSProvHostReport { hostName = r.GetString(0), report = Text(r, 1) }, req.familyId);
            return reports == null ? null : new MMSProvRegHostReportsInfo { reports = reports };
        }

        public MMSProvFeatureList GetFeatureIdsResp(int userId, int featureId, string permission)
        {
            // permission is bound as text and cast to int by PostgreSQL, so a non-numeric string
            // fails the query. A featureId of 0 returns every feature the user has at that
            // permission.
            var features = Query("SELECT feature_id FROM sprov_features WHERE user_id = $1 AND permission_id = $2::int AND ($3 = 0 OR feature_id = $3) ORDER BY feature_id",
                r => r.GetInt32(0), userId, permission, featureId);
            return features == null ? null : new MMSProvFeatureList { user = new UserEntity { userId = userId }, featureIds = features };
        }

        public GetVMSnapshotResp GetSnapShots(int userId, int localeId, GetVMSnapshotReq req)
        {
            var snapshots = Query("SELECT snapshot_id, snapshot_name, vm_name FROM vm_snapshots WHERE client_id = $1 ORDER BY snapshot_id",
                r => new VMSnapshot { snapshotId = r.GetInt32(0), snapshotName = Text(r, 1), vmName = Text(r, 2) }, req.clientId);
            return snapshots == null ? null : new GetVMSnapshotResp { snapshots = snapshots };
        }

        /// <summary>
        /// A request without cloneId creates a clone of smSnapId for instanceId; with cloneId and
        /// reservationDays it extends that clone's reservation; with cloneId alone it deletes it.
        /// </summary>
        public SnapCloneOperationResponse SnapCloneOperation(int userId, int localeId, SnapCloneOperationRequest req)
        {
            // All five values go to every branch so each $n keeps one meaning: $1 smSnapId, $2
            // instanceId, $3 userId, $4 reservationDays, $5 cloneId. For example, cloneId 7 with
            // reservationDays 3 adds 3 days to clone 7, while cloneId 7 with 0 deletes it.
            string sql = req.cloneId == 0
                ? "INSERT INTO snap_clones (sm_snap_id, instance_id, user_id, reservation_days) VALUES ($1, $2, $3, $4) RETURNING clone_id, reservation_days"
                : req.reservationDays > 0
                    ? "UPDATE snap_clones SET reservation_days = reservation_days + $4 WHERE clone_id = $5 RETURNING clone_id, reservation_days"
                    : "DELETE FROM snap_clones WHERE clone_id = $5 RETURNING clone_id, reservation_days";
            // Each statement returns the affected clone, and the first row becomes the reply.
            return Query(sql, r => new SnapCloneOperationResponse { cloneId = r.GetInt32(0), reservationDays = r.GetInt32(1) },
                req.smSnapId, req.instanceId, userId, req.reservationDays, req.cloneId)?.First();
        }

        public GetVolumesOfSnapCloneResponse GetVolumesOfSnapClone(int userId, int localeId, GetVolumesOfSnapCloneRequest req)
        {
            // A flags value of 0 returns the volumes of every clone job of the instance. Any other
            // value limits them to cloneJobId.
            var volumes = Query("SELECT v.clone_id, c.job_id, v.volume_name FROM snap_clone_volumes v JOIN snap_clones c USING (clone_id) WHERE c.instance_id = $1 AND ($2 = 0 OR c.job_id = $3) ORDER BY v.clone_id, v.volume_name",
                r => new SnapCloneVolume { cloneId = r.GetInt32(0), jobId = r.GetInt32(1), volumeName = r.GetString(2) }, req.subclient.instanceId, req.flags, req.cloneJobId);
            return volumes == null ? null : new GetVolumesOfSnapCloneResponse { volumes = volumes };
        }

        public NASClientSnapsResp GetNASClientSnaps(int userId, int localeId, NASGenericReq req)
        {
            var snaps = Query("SELECT snap_id, snap_name, volume_name FROM nas_snaps WHERE client_id = $1 ORDER BY snap_id",
                r => new NASSnap { snapId = r.GetInt32(0), snapName = Text(r, 1), volumeName = Text(r, 2) }, req.clientId);
            return snaps == null ? null : new NASClientSnapsResp { snaps = snaps };
        }

        public AddRegionMappingResp AddRegionMapping(int copyId, RegionMap regionMap)
        {
            // The returned id is discarded; the insert is run only for its effect.
            Query("INSERT INTO region_mappings (copy_id, app_id, src_region_id, dst_region_id) VALUES ($1, $2, $3, $4) RETURNING copy_id",
                r => r.GetInt32(0), copyId, regionMap.appId, regionMap.srcRegionId, regionMap.dstRegionId);
            // Re-reads with appId and srcRegionId left unset, so the reply lists every mapping of
            // copyId, including the new one.
            var maps = ListRegionMapping(new ListRegionMappingReq { copyId = copyId });
            return maps == null ? null : new AddRegionMappingResp { regionMaps = maps.regionMaps };
        }

        public ListRegionMappingResp ListRegionMapping(ListRegionMappingReq req)
        {
            // An appId or srcRegionId of 0 switches that filter off.
            var maps = Query("SELECT src_region_id, dst_region_id, app_id FROM region_mappings WHERE copy_id = $1 AND ($2 = 0 OR app_id = $2) AND ($3 = 0 OR src_region_id = $3) ORDER BY src_region_id, dst_region_id",
                r => new RegionMap { srcRegionId = r.GetInt32(0), dstRegionId = r.GetInt32(1), appId = r.GetInt32(2) }, req.copyId, req.appId, req.srcRegionId);
            return maps == null ? null : new ListRegionMappingResp { regionMaps = maps };
        }

        public GetReplicationVendorsResp GetReplicationVendorEntities(int userId, int localeId)
        {
            var vendors = Query("SELECT vendor_id, vendor_name FROM replication_vendors ORDER BY vendor_id", ReadIdName);
            return vendors == null ? null : new GetReplicationVendorsResp { vendors = vendors };
        }
    }
}
