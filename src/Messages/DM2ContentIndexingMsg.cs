/*
 * A reply listing registered sites with their MediaAgent id and name, and a request by client id
 * with a reply that lists NAS snaps by snap and volume name. Both lists start empty.
 */
using System.Collections.Generic;
using CVWebServiceCore;

namespace DM2ContentIndexingMsg
{
    public class WARegisteredSite : ProcessingInfoBase
    {
        public int mediaAgentId { get; set; }
        public string mediaAgentName { get; set; }
        public string siteName { get; set; }
    }

    public class WARegisteredSitesResp : ProcessingInfoBase
    {
        public List<WARegisteredSite> sites { get; set; } = new();
    }

    public class NASSnap : ProcessingInfoBase
    {
        public int snapId { get; set; }
        public string snapName { get; set; }
        public string volumeName { get; set; }
    }

    public class NASGenericReq : ProcessingInfoBase
    {
        public int clientId { get; set; }
    }

    public class NASClientSnapsResp : ProcessingInfoBase
    {
        public List<NASSnap> snaps { get; set; } = new();
    }
}
