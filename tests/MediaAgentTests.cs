using System.Linq;
using System.Net.Http;
using GALLANIX.WebServer.Services;
using Xunit;
using static Backend.Tests.Server;

namespace Backend.Tests
{
    /// <summary>
    /// MediaAgentController through the CommServe stand-in (data.xml) and the database.
    /// </summary>
    public class MediaAgentTests
    {
        [Fact]
        public void DeduplicationEnginesFilterByStoragePolicyAndCopy()
        {
            var engines = Get("DeduplicationEngines?StoragePolicyId=2").GetProperty("engines");
            Assert.Equal(new[] { 31 }, Ints(engines, "storeId"));
            Assert.Equal(new[] { 31 }, Ints(Get("DeduplicationEngines?StoragePolicyCopyId=21").GetProperty("engines"), "storeId"));
        }

        [Fact]
        public void MediaAgentByName()
        {
            Assert.Equal(3, Get("MediaAgent/ma-lnx-01").GetProperty("mediaAgent").GetProperty("mediaAgentId").GetInt32());
        }

        [Fact]
        public void EditedPropertiesShowInTheNextRead()
        {
            Ok(Call(HttpMethod.Put, "V2/MediaAgents/3", new { mediaAgentId = 3, description = "rack 7" }));
            Assert.Equal("rack 7", Get("V2/MediaAgents/3").GetProperty("mediaAgent").GetProperty("description").GetString());
        }

        [Fact]
        public void MediaAgentsFilteredByOSType()
        {
            var agents = Get("V2/MediaAgents?filterType=Windows").GetProperty("mediaAgents");
            Assert.Contains(2, Ints(agents, "mediaAgentId"));
            Assert.All(agents.EnumerateArray(), a => Assert.Equal("Windows", a.GetProperty("osType").GetString()));
        }

        [Fact]
        public void CloudVMPowerOperationsChangeThePowerState()
        {
            // The VM is first set to Stopped so that the Start that follows shows up as a change
            // to Running.
            Ok(Call(HttpMethod.Put, "MediaAgent/CloudVMPowerManagement", new { hostId = 3, cloudVM = new { vmName = "vm-3", enabled = true, powerState = "Stopped" } }));
            Get("MediaAgent/3/CloudVMPowerManagement/1");
            Assert.Equal("Running", Get("MediaAgent/3/CloudVMPowerManagement").GetProperty("cloudVM").GetProperty("powerState").GetString());
            Get("MediaAgent/3/CloudVMPowerManagement/2");
            Assert.Equal("Stopped", Get("MediaAgent/3/CloudVMPowerManagement").GetProperty("cloudVM").GetProperty("powerState").GetString());
            // A number outside PowerOperationType reaches the CommServe and its refusal is the error body.
            Assert.Equal(2, Error(Call(HttpMethod.Get, "MediaAgent/3/CloudVMPowerManagement/7")));
        }

        [Fact]
        public void ClientGroupCloudVMSettingsShowInTheNextRead()
        {
            Ok(Call(HttpMethod.Put, "ClientGroup/CloudVMPowerManagement", new { clientGroupId = 40, cloudVM = new { vmName = "group-vm-2", enabled = true } }));
            Assert.Equal("group-vm-2", Get("ClientGroup/40/CloudVMPowerManagement").GetProperty("cloudVM").GetProperty("vmName").GetString());
        }

        [Fact]
        public void MediaAgentsOfLibraryAndForSharingMountPath()
        {
            // Exactly the agents 2 and 3 of library 10, in store order.
            Assert.Equal(new[] { 2, 3 }, Ints(Get("MediaAgentForLibrary?LibraryId=10").GetProperty("mediaAgents"), "mediaAgentId"));
            Assert.DoesNotContain(2, Ints(Get("MediaAgentForSharingMountPath?MountPathId=20").GetProperty("mediaAgents"), "mediaAgentId"));
        }

        [Fact]
        public void MediaAgentsForDDBSplitByOSType()
        {
            var lists = Get("mediaAgentsForDDB");
            Assert.Contains(2, Ints(lists.GetProperty("winMAList"), "mediaAgentId"));
            Assert.Contains(3, Ints(lists.GetProperty("unixMAList"), "mediaAgentId"));
        }

        [Fact]
        public void DDBInformationAndDedupDBOfCopy()
        {
            Assert.Equal("DDB-SP1-Primary", Get("DDBInformation/30").GetProperty("store").GetProperty("storeName").GetString());
            Assert.Equal(new[] { 31 }, Ints(Get("DataCopy/21/DedupDB").GetProperty("engines"), "storeId"));
        }

        [Fact]
        public void DeleteMediaAgent()
        {
            Ok(Call(HttpMethod.Delete, "MediaAgent/4"));
            Assert.Equal(2, Error(Call(HttpMethod.Get, "V2/MediaAgents/4")));
        }

        [Fact]
        public void CommServeErrorRepliesBecomeTheErrorBody()
        {
            // Through ProcessMessageNoThrow and the controller's helper, and through a handler.
            Assert.Equal(2, Error(Call(HttpMethod.Get, "MediaAgentForLibrary?LibraryId=99")));
            Assert.Equal(2, Error(Call(HttpMethod.Delete, "MediaAgent/2")));
            // The EVGui form of the reply, through the cloud VM info read.
            Assert.Equal(2, Error(Call(HttpMethod.Get, "MediaAgent/99/CloudVMPowerManagement")));
        }

        [Fact]
        public void UnreachableCommServeGivesMinusOne()
        {
            string url = WebServerSettings.Configuration["CommServe:Url"];
            // The setting is changed in the shared static configuration, so the finally block must
            // put the old URL back or every later fact would also fail to reach the CommServe.
            WebServerSettings.Configuration["CommServe:Url"] = "http://127.0.0.1:9/";
            try
            {
                Assert.Equal(-1, Error(Call(HttpMethod.Get, "mediaAgentsForDDB")));
                Assert.Equal(-1, Error(Call(HttpMethod.Get, "V2/MediaAgents")));
            }
            finally
            {
                WebServerSettings.Configuration["CommServe:Url"] = url;
            }
        }

        [Fact]
        public void MediaAgentsFromDatabaseByFlags()
        {
            Sql("INSERT INTO media_agents VALUES (1001, 'db-ma-1', 'Windows', false, true), (1002, 'db-ma-2', 'Unix', true, false)");
            var entities = Get("MediaAgent?extendedInfo=true&excludeDeconfigured=true").GetProperty("entities");
            // With excludeDeconfigured, agent 1002 must be dropped; without flags it is listed,
            // which shows the filter comes from the flag and not from the data.
            Assert.DoesNotContain(1002, Ints(entities, "id"));
            Assert.Equal("Windows", entities.EnumerateArray().Single(e => e.GetProperty("id").GetInt32() == 1001).GetProperty("osType").GetString());
            Assert.Equal(new[] { 1001 }, Ints(Get("MediaAgent?includeMAWithWebserverOnly=true").GetProperty("entities"), "id"));
            Assert.Contains(1002, Ints(Get("MediaAgent").GetProperty("entities"), "id"));
        }

        [Fact]
        public void RegisteredSitesAndRecoveryEnablers()
        {
            Sql("INSERT INTO media_agents VALUES (1003, 'db-ma-3', 'Unix', false, false); INSERT INTO registered_sites VALUES (55, 1003, 'site-55'); INSERT INTO fbr_media_agents VALUES (1003, 2)");
            Assert.Equal("site-55", Get("getMediaAgents?id=55").GetProperty("sites")[0].GetProperty("siteName").GetString());
            // Only agent 1003 has a recovery row with osType 2.
            Assert.Equal(new[] { 1003 }, Ints(Get("MediaAgent/RecoveryEnabler?osType=2").GetProperty("entities"), "id"));
        }
    }
}
