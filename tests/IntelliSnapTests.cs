using System.Linq;
using System.Net.Http;
using System.Text.Json;
using Xunit;
using static Backend.Tests.Server;

namespace Backend.Tests
{
    /// <summary>
    /// IntelliSnapController through the CommServe stand-in (data.xml) and the database.
    /// </summary>
    public class IntelliSnapTests
    {
        /// <summary>
        /// GetProperty throws when the member is absent, so a missing field fails the fact instead
        /// of reading as null; a JSON null gives null.
        /// </summary>
        private static string Text(JsonElement e, string name) => e.GetProperty(name).GetString();

        [Fact]
        public void StorageArrayAddSetListDelete()
        {
            ulong arrayId = Post("StorageArrays", new { arrayName = "array-t", vendorId = 1, configs = new { configList = new object[0] } }).GetProperty("arrayId").GetUInt64();
            // The C# literal "pass\\nword" holds a backslash and the letter n, not a line break,
            // so the value reaches the server as typed.
            Ok(Call(HttpMethod.Put, "StorageArrays", new { arrayId, arrayName = "array-t2", configs = new { configList = new[] { new { name = "Password", type = 3, value = "pass\\nword" } } } }));
            var array = Get("StorageArrays/" + arrayId).GetProperty("array");
            Assert.Equal("array-t2", Text(array, "arrayName"));
            string stored = Text(array.GetProperty("configs").GetProperty("configList")[0], "value");
            // The value read back must not show the typed text and must decode from Base64 to
            // exactly 32 bytes, so the password is kept in a transformed form.
            Assert.DoesNotContain("word", stored);
            Assert.Equal(32, System.Convert.FromBase64String(stored).Length);
            Assert.Contains(50, Ints(Get("StorageArrays?clientId=70").GetProperty("arrays"), "arrayId"));
            Ok(Call(HttpMethod.Delete, "StorageArrays/" + arrayId));
            Assert.Equal(2, Error(Call(HttpMethod.Get, "StorageArrays/" + arrayId)));
        }

        [Fact]
        public void VendorsAndTheirConfigs()
        {
            Assert.Contains(1, Ints(Get("StorageArrays/Vendors").GetProperty("vendors"), "id"));
            var configs = Get("StorageArrays/Vendors/1").GetProperty("configs").GetProperty("configList");
            Assert.Contains("Password", configs.EnumerateArray().Select(c => Text(c, "name")));
        }

        [Fact]
        public void SnapEnginesByVendor()
        {
            Assert.Equal(new[] { 2 }, Ints(Get("StorageArrays/Vendors/SnapEngines?vendorId=2").GetProperty("engines"), "engineId"));
            Assert.Equal(new[] { 1 }, Ints(Get("StorageArrays/Vendors/1/SnapEngines").GetProperty("engines"), "engineId"));
        }

        private static JsonElement Lun(string route, int operation, object lun) => Post(route, new { operation, luns = new[] { lun } }).GetProperty("lunList");

        [Fact]
        public void LunCreateMapUnmapEditResolveDelete()
        {
            int lunId = Lun("CreateLun", 1, new { lunName = "lun-t", sizeMB = 64, arrayId = 50 })[0].GetProperty("lunId").GetInt32();
            Assert.Equal("host-t", Text(Lun("Map", 3, new { lunId, hostName = "host-t" })[0], "hostName"));
            // Unmap clears the host, and the reply must carry hostName as JSON null; a reply
            // without the member would make GetProperty throw.
            Assert.Equal(JsonValueKind.Null, Lun("Unmap", 4, new { lunId })[0].GetProperty("hostName").ValueKind);
            Assert.Equal("lun-t2", Text(Lun("LunEdit", 5, new { lunId, lunName = "lun-t2" })[0], "lunName"));
            Assert.Equal(7, Lun("ResolveStorage", 7, new { lunId })[0].GetProperty("user").GetProperty("userId").GetInt32());
            Lun("DeleteLuns", 2, new { lunId });
            Assert.Equal(2, Post("DeleteLuns", new { operation = 2, luns = new[] { new { lunId } } }).GetProperty("errorCode").GetInt32());
        }

        [Fact]
        public void SnapOperationsSnapsAndVolumes()
        {
            Post("Snaps/Operations", new { operation = 1, smSnapId = 60 });
            Assert.Equal("Mounted", Text(Get("Snaps?smSnapId=60&clientId=70").GetProperty("snaps")[0], "status"));
            // Only volume 65 belongs to snap 60.
            Assert.Equal(new[] { 65 }, Ints(Get("Snaps/Volumes?smSnapId=60").GetProperty("volumes"), "smVolumeId"));
        }

        [Fact]
        public void TestClones()
        {
            int cloneId = Post("TCCreateNewClone", new { cloneName = "hr-test", sourceClientId = 71, targetClientId = 70, databaseName = "hr" }).GetProperty("cloneId").GetInt32();
            Post("TCCloneOperation", new { cloneId, operation = 1 });
            // Operation 1 turns the clone Online; the fact takes clones[0], so this clone must be
            // the first one listed for source client 71.
            Assert.Equal("Online", Text(Post("TCGetAvailableClones", new { clientId = 71 }).GetProperty("clones")[0], "status"));
            // The database names of client 71's clones, each name listed once.
            Assert.Equal("hr", Post("TCGetDatabaseDetails", new { clientId = 71 }).GetProperty("databases")[0].GetString());
            Assert.Contains(71, Ints(Post("TCGetDatabaseClients", new { }).GetProperty("clients"), "id"));
            Assert.Equal(new[] { 70, 71 }, Ints(Post("TCGetCloneSourceTarget", new { }).GetProperty("clients"), "id"));
            Assert.Equal(new[] { 65 }, Ints(Post("TCGetVolumesOfSnapBackup", new { smSnapId = 60 }).GetProperty("volumes"), "smVolumeId"));
            Post("TCCloneOperation", new { cloneId, operation = 3 });
            // The clone was deleted one step earlier, so the second delete finds no clone and
            // fails with errorCode 2.
            Assert.Equal(2, Error(Call(HttpMethod.Post, "TCCloneOperation", new { cloneId, operation = 3 })));
        }

        [Fact]
        public void SnapArrayAssociation()
        {
            Post("SnapArray", new { clientId = 71, arrayIds = new[] { 50 } });
            Assert.Contains(50, Ints(Get("StorageArrays?clientId=71").GetProperty("arrays"), "arrayId"));
        }

        [Fact]
        public void StorageProvisioningReads()
        {
            // The values are inserted by column position, so they must follow each table's column
            // order; every expectation below is read from these rows.
            Sql(@"INSERT INTO sprov_arrays VALUES (1010, 'arr', 1013); INSERT INTO sprov_storage_pools VALUES (1020, 'pool', 1010);
                INSERT INTO sprov_luns VALUES (1100, 'lun-a', 256, 1010, 'host-a', 7, NULL, NULL), (1101, 'lun-b', 128, 1010, NULL, NULL, NULL, NULL);
                INSERT INTO sprov_hosts VALUES (1030, 'host-a', 7, 'iscsi'); INSERT INTO sprov_clients VALUES (1040, 'client-a', 7);
                INSERT INTO sprov_features VALUES (7, 206, 11), (7, 207, 12); INSERT INTO sprov_host_reports VALUES (1013, 'host-a', 'ok');
                INSERT INTO sprov_identifiers VALUES ('host-a', 'iqn.host-a')");
            Assert.Contains(1100, Ints(Get("Luns").GetProperty("lunList"), "lunId"));
            Assert.Contains(1030, Ints(Get("Hosts").GetProperty("hostList"), "hostId"));
            Assert.Contains(1040, Ints(Get("StorageProvisioningClients").GetProperty("hostList"), "hostId"));
            Assert.Contains(1101, Ints(Get("LunsToImport").GetProperty("lunList"), "lunId"));
            Assert.Equal(new[] { 1020 }, Ints(Post("StoragePools", new { arrayId = 1010 }).GetProperty("pools"), "id"));
            Assert.Equal(new[] { 1010 }, Ints(Post("Arrays", new { familyId = 1013 }).GetProperty("arrays"), "id"));
            var host = new { sprovParam = new { hostName = "host-a" } };
            Assert.Equal("iqn.host-a", Post("Identifiers", host).GetProperty("identifiers")[0].GetString());
            Assert.Equal(new[] { 1030 }, Ints(Post("HostDetails", host).GetProperty("hostList"), "hostId"));
            var luns = new { lunList = new[] { new { lunId = 1100 } } };
            Assert.Equal(new[] { 1100 }, Ints(Post("LunDetails", luns).GetProperty("lunList"), "lunId"));
            Assert.Equal(new[] { 1100 }, Ints(Post("ListUnMapParams", luns).GetProperty("lunList"), "lunId"));
            Assert.Contains(1100, Ints(Post("ListLunsToMount", new { }).GetProperty("lunList"), "lunId"));
            Assert.Equal("ok", Text(Post("HostReports", new { familyId = 1013 }).GetProperty("reports")[0], "report"));
            // Both LUNs sit on array 1010, whose family is 1013, so the family report lists 1100
            // and 1101.
            Assert.Equal(new[] { 1100, 1101 }, Ints(Post("GetStorageFamilyReport", new { familyId = 1013 }).GetProperty("lunList"), "lunId"));
            Assert.Equal(new[] { 11 }, Post("FeatureIds", new { }).GetProperty("featureIds").EnumerateArray().Select(f => f.GetInt32()));
        }

        [Fact]
        public void Policies()
        {
            Sql("INSERT INTO sprov_policy_types VALUES (1201, 'thin'); INSERT INTO sprov_policies VALUES (1210, 'gold', 1201), (1211, 'silver', 1201); INSERT INTO sprov_luns VALUES (1220, 'lun-p', 1, NULL, NULL, 7, 1210, NULL)");
            Assert.Equal("thin", Text(Post("ListPolicyType", new { policyTypeId = 1201 }).GetProperty("types")[0], "policyTypeName"));
            Assert.Equal(new[] { 1210, 1211 }, Ints(Post("IntelliSnap/GetPoliciesList", new { policyTypeId = 1201 }).GetProperty("policies"), "policyId"));
            Assert.Equal(new[] { 1220 }, Ints(Post("PolicyStorageInfo", new { policyId = 1210 }).GetProperty("lunList"), "lunId"));
            // DeletePolicy answers with the deleted policy, and the next list shows 1210 only.
            Assert.Equal("silver", Text(Post("DeletePolicy", new { policyId = 1211 }), "policyName"));
            Assert.Equal(new[] { 1210 }, Ints(Post("IntelliSnap/GetPoliciesList", new { policyTypeId = 1201 }).GetProperty("policies"), "policyId"));
        }

        [Fact]
        public void PolicyWithoutRowsGivesTheEmptyResultReply()
        {
            // No fact inserts a row for policy 1299; PostgresContext.Query gives null, not an
            // empty list, when nothing matches, and the reply must then carry this reserve block.
            var reserve = Post("PolicyStorageInfo", new { policyId = 1299 }).GetProperty("reserve");
            Assert.Equal(1, reserve.GetProperty("reserveInt").GetInt32());
            Assert.Equal("SP returned an empty result set", Text(reserve, "reserveString"));
        }

        [Fact]
        public void CapabilitiesImportAndRenew()
        {
            Sql("INSERT INTO sprov_hosts VALUES (1301, 'host-c', 7, NULL); INSERT INTO sprov_luns VALUES (1310, 'lun-i', 1, NULL, NULL, NULL, NULL, NULL)");
            // Host 1301 was inserted with NULL capabilities, so fc in the reply comes from this
            // call.
            Assert.Equal("fc", Text(Post("AddCapabilities", new { sprovParam = new { hostName = "host-c", capabilities = "fc" } }).GetProperty("hostList")[0], "capabilities"));
            var luns = new { lunList = new[] { new { lunId = 1310, expiryDate = "2027-06-30" } } };
            Assert.Equal(7, Post("ImportStorage", luns).GetProperty("lunList")[0].GetProperty("user").GetProperty("userId").GetInt32());
            // Renew must echo the expiryDate that was sent.
            Assert.Equal("2027-06-30", Text(Post("Renew", luns).GetProperty("lunList")[0], "expiryDate"));
        }

        [Fact]
        public void CapabilitiesOfUnknownHostGiveErrorCodeOne()
        {
            Assert.Equal(1, Post("AddCapabilities", new { sprovParam = new { hostName = "no-host", capabilities = "fc" } }).GetProperty("errorCode").GetInt32());
        }

        [Fact]
        public void SnapshotsClonesAndNASSnaps()
        {
            Sql("INSERT INTO vm_snapshots VALUES (1401, 1470, 'vm', 'snap'); INSERT INTO nas_snaps VALUES (1402, 1470, 'nas', 'vol')");
            Assert.Equal(new[] { 1401 }, Ints(Post("getSnapShots", new { clientId = 1470 }).GetProperty("snapshots"), "snapshotId"));
            Assert.Equal(new[] { 1402 }, Ints(Post("getNASClientSnaps", new { clientId = 1470 }).GetProperty("snaps"), "snapId"));
            // The returned cloneId keys the volume row inserted next, so the clone must exist
            // before that Sql runs.
            int cloneId = Post("Snaps/Clones", new { smSnapId = 60, instanceId = 1490, reservationDays = 3 }).GetProperty("cloneId").GetInt32();
            Sql("INSERT INTO snap_clone_volumes VALUES (" + cloneId + ", 'clone-vol')");
            Assert.Equal("clone-vol", Text(Get("Snaps/Clones/1490").GetProperty("volumes")[0], "volumeName"));
            // The clone was made with 3 reservation days and the Put sends 2; the expected 5 shows
            // the days are added, 3 + 2.
            Assert.Equal(5, Ok(Call(HttpMethod.Put, "Snaps/Clones", new { cloneId, reservationDays = 2 })).GetProperty("reservationDays").GetInt32());
            Ok(Call(HttpMethod.Delete, "Snaps/Clones", new { cloneId }));
            // Once the clone is deleted, the read for instance 1490 answers 204 No Content instead
            // of an error code.
            Assert.Equal(System.Net.HttpStatusCode.NoContent, Call(HttpMethod.Get, "Snaps/Clones/1490").status);
        }

        [Fact]
        public void RegionMappingsAndReplicationVendors()
        {
            Sql("INSERT INTO replication_vendors VALUES (1501, 'replicator')");
            Post("/Replication/1511/RegionMapping", new { srcRegionId = 1, dstRegionId = 2, appId = 4 });
            // The second mapping differs in source region and app, and the reply holds both, so a
            // new mapping is added and the first one kept.
            Assert.Equal(2, Post("/Replication/1511/RegionMapping", new { srcRegionId = 3, dstRegionId = 2, appId = 5 }).GetProperty("regionMaps").GetArrayLength());
            // The subclientId 5 filter returns only the mapping posted with appId 5, source region
            // 3.
            Assert.Equal(new[] { 3 }, Ints(Get("/Replication/1511/RegionMapping?subclientId=5").GetProperty("regionMaps"), "srcRegionId"));
            Assert.Contains(1501, Ints(Get("/Replication/VendorEntities").GetProperty("vendors"), "id"));
        }
    }
}
