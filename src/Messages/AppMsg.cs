/*
 * Messages for listing DDB stores by storage policy and copy, fetching one store by id, and
 * listing generic entities. DDBEnginesReq names its storage policy and copy through the shared
 * entity types. GetDedupDatabaseInfoReq is answered with DDBEnginesResp, whose engines list starts
 * empty.
 */
using System.Collections.Generic;
using CVWebServiceCore;
using CvEntitiesMsg;

namespace AppMsg
{
    /// <summary>
    /// Default is 0, so a ListOptions whose propertyLevel is never set asks for Default.
    /// </summary>
    public enum ListPropertyLevels { Default = 0, Basic = 1, Extended = 2 }

    public enum OSType { Unknown = 0, Windows = 1, Unix = 2 }

    public class ListOptions : ProcessingInfoBase
    {
        public ListPropertyLevels propertyLevel { get; set; }
    }

    public class DDBStore : ProcessingInfoBase
    {
        public int storeId { get; set; }
        public string storeName { get; set; }
        public int storagePolicyId { get; set; }
        public int copyId { get; set; }
        public int mediaAgentId { get; set; }
        public string path { get; set; }
    }

    public class DDBEnginesReq : ProcessingInfoBase
    {
        public StoragePolicyEntity storagepolicy { get; set; }
        public StoragePolicyCopyEntity spCopy { get; set; }
        public ListOptions filterOptions { get; set; }
    }

    public class DDBEnginesResp : ProcessingInfoBase
    {
        public List<DDBStore> engines { get; set; } = new();
    }

    public class GetDDBInformationReq : ProcessingInfoBase
    {
        public int storeId { get; set; }
    }

    public class GetDDBInformationResp : ProcessingInfoBase
    {
        public DDBStore store { get; set; }
    }

    public class GetDedupDatabaseInfoReq : ProcessingInfoBase
    {
        public int copyId { get; set; }
    }

    public class GenericEntity : ProcessingInfoBase
    {
        public int id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// osType is kept as text, not as the OSType enum declared above.
        /// </summary>
        public string osType { get; set; }
    }

    public class GenericEntityResp : ProcessingInfoBase
    {
        public List<GenericEntity> entities { get; set; } = new();
    }
}
