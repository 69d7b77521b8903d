using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    /// <summary>
    /// The real Program, the CommServe stand-in and the database that .ci/run starts; the tables
    /// are emptied once and each test inserts its own rows.
    /// </summary>
    public static class Server
    {
        public static readonly WebApplicationFactory<Program> Factory = new WebApplicationFactory<Program>();
        private static readonly HttpClient client = Create();

        // Explicit, so that the tables are emptied before the first Sql call of any test.
        static Server()
        {
        }

        private static HttpClient Create()
        {
            var c = Factory.CreateClient();
            c.DefaultRequestHeaders.Add("Authtoken", "6f1c2a9e-3b7d-4e58-9a41-2c0d8f7b5e13");
            Sql("TRUNCATE media_agents, registered_sites, fbr_media_agents, sprov_luns, sprov_hosts, sprov_clients, sprov_arrays, sprov_storage_pools, sprov_policy_types, sprov_policies, sprov_features, sprov_host_reports, sprov_identifiers, vm_snapshots, snap_clones, snap_clone_volumes, nas_snaps, region_mappings, replication_vendors RESTART IDENTITY CASCADE");
            return c;
        }

        public static void Sql(string sql)
        {
            using var source = NpgsqlDataSource.Create("Host=127.0.0.1;Port=5432;Database=commserv;Username=commserv;Password=commserv");
            using var command = source.CreateCommand(sql);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Sends the request and returns the status and the JSON body (undefined when empty).
        /// </summary>
        public static (HttpStatusCode status, JsonElement body) Call(HttpMethod method, string url, object body = null)
        {
            var message = new HttpRequestMessage(method, url);
            if (body != null)
                message.Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
            using var response = client.SendAsync(message).Result;
            string text = response.Content.ReadAsStringAsync().Result;
            return (response.StatusCode, text.Length == 0 ? default : JsonDocument.Parse(text).RootElement.Clone());
        }

        public static JsonElement Get(string url) => Ok(Call(HttpMethod.Get, url));

        public static JsonElement Post(string url, object body) => Ok(Call(HttpMethod.Post, url, body));

        public static JsonElement Ok((HttpStatusCode status, JsonElement body) reply)
        {
            Assert.Equal(HttpStatusCode.OK, reply.status);
            return reply.body;
        }

        /// <summary>
        /// Asserts the error reply of a HandlerException and returns its errorCode.
        /// </summary>
        public static int Error((HttpStatusCode status, JsonElement body) reply)
        {
            Assert.Equal(HttpStatusCode.InternalServerError, reply.status);
            Assert.False(string.IsNullOrEmpty(reply.body.GetProperty("errorMessage").GetString()));
            return reply.body.GetProperty("errorCode").GetInt32();
        }

        public static int[] Ints(JsonElement list, string name) => list.EnumerateArray().Select(e => e.GetProperty(name).GetInt32()).ToArray();
    }
}
