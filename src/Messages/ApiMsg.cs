/*
 * Region mapping, replication vendor and client-to-array association messages for the CommServe.
 * Each class derives from ProcessingInfoBase, so it can pass through CommServeTransport, and its
 * list properties start as empty lists.
 */
using System.Collections.Generic;
using CVWebServiceCore;
using CvEntitiesMsg;

namespace ApiMsg
{
    public class RegionMap : ProcessingInfoBase
    {
        public int srcRegionId { get; set; }
        public int dstRegionId { get; set; }
        public int appId { get; set; }
    }

    public class ListRegionMappingReq : ProcessingInfoBase
    {
        public int copyId { get; set; }
        public int appId { get; set; }
        public int srcRegionId { get; set; }
    }

    public class ListRegionMappingResp : ProcessingInfoBase
    {
        public List<RegionMap> regionMaps { get; set; } = new();
    }

    /// <summary>
    /// Has the same fields as ListRegionMappingResp but its own full type name, which is what Send
    /// compares with the root element of the reply.
    /// </summary>
    public class AddRegionMappingResp : ListRegionMappingResp
    {
    }

    public class GetReplicationVendorsResp : ProcessingInfoBase
    {
        public List<IdName> vendors { get; set; } = new();
    }

    public class UpdateClientAssociationToSnapPlan : ProcessingInfoBase
    {
        public int clientId { get; set; }
        public List<ulong> arrayIds { get; set; } = new();
    }
}
