/*
 * Reads MediaAgent lists from PostgreSQL through the inherited Query helper and wraps each result
 * in GenericEntityResp or WARegisteredSitesResp. A null result from Query is returned as null.
 * Only the flag-driven GetMediaAgents catches an NpgsqlException, returning it as a GenericResp
 * with code -1 and the message.
 */
using System;
using AppMsg;
using CVWebServiceCore;
using DM2ContentIndexingMsg;
using GALLANIX.WebServer.Services;
using Npgsql;

namespace GALLANIX.WebService.Services
{
    public class CVMediaManagementDbContext : PostgresContext, ICVMediaManagementDbContext
    {
        public CVMediaManagementDbContext(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// The MediaAgents, without the deconfigured ones or with only those that run a web server
        /// when those flags are 1; the OS type only with extended info. A failed query sets
        /// exeCode -1 and exeMessage and returns them as a GenericResp.
        /// </summary>
        public ProcessingInfoBase GetMediaAgents(int userId, int localeId, int flagExtendedInfo, int flagExcludeDeconfiguredMAs, int includeOnlyMAWithWebserver, ref int exeCode, ref string exeMessage)
        {
            try
            {
                // A flag of 0 switches its condition off. For example, flagExcludeDeconfiguredMAs
                // 1 with includeOnlyMAWithWebserver 0 drops deconfigured agents but keeps those
                // without a web server. Any flagExtendedInfo other than 1 leaves osType null.
                var entities = Query("SELECT media_agent_id, name, os_type FROM media_agents WHERE ($1 = 0 OR NOT deconfigured) AND ($2 = 0 OR has_webserver) ORDER BY media_agent_id",
                    r => new GenericEntity { id = r.GetInt32(0), name = r.GetString(1), osType = flagExtendedInfo == 1 ? Text(r, 2) : null },
                    flagExcludeDeconfiguredMAs, includeOnlyMAWithWebserver);
                return entities == null ? null : new GenericEntityResp { entities = entities };
            }
            catch (NpgsqlException e)
            {
                // exeCode and exeMessage change only on failure, so after success the caller still
                // holds its own values.
                exeCode = -1;
                exeMessage = e.Message;
                return new CVGuiMsg.GenericResp { errorCode = exeCode, errorMessage = exeMessage };
            }
        }

        public ProcessingInfoBase GetMediaAgents(int csGUID)
        {
            // The inner join drops any registered site whose media_agent_id has no media_agents
            // row.
            var sites = Query("SELECT s.media_agent_id, m.name, s.site_name FROM registered_sites s JOIN media_agents m USING (media_agent_id) WHERE s.cs_guid = $1 ORDER BY s.media_agent_id",
                r => new WARegisteredSite { mediaAgentId = r.GetInt32(0), mediaAgentName = r.GetString(1), siteName = r.GetString(2) }, csGUID);
            return sites == null ? null : new WARegisteredSitesResp { sites = sites };
        }

        public ProcessingInfoBase GetFBRMAList(OSType osType, int userId, int localeId)
        {
            // osType is matched as its integer value, while each entity gets the enum's name from
            // ToString.
            var entities = Query("SELECT f.media_agent_id, m.name FROM fbr_media_agents f JOIN media_agents m USING (media_agent_id) WHERE f.os_type = $1 ORDER BY f.media_agent_id",
                r => new GenericEntity { id = r.GetInt32(0), name = r.GetString(1), osType = osType.ToString() }, (int)osType);
            return entities == null ? null : new GenericEntityResp { entities = entities };
        }
    }
}
