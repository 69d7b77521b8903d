/*
 * A request keyed by store, archive group and CommCell ids, and a reply that returns
 * MediaAgentInfo in separate Windows and Unix lists beside a DM2Error.
 */
using System.Collections.Generic;
using CVWebServiceCore;
using XmlManagedMsg;

namespace DM2CommonMsg
{
    public class DM2Error : ProcessingInfoBase
    {
        /// <summary>
        /// errorCode is unsigned here, unlike the int error codes of the GenericResp classes.
        /// </summary>
        public uint errorCode { get; set; }
        public string errorString { get; set; }
    }

    public class GetMAListOfWinAndUnixReq : ProcessingInfoBase
    {
        public int SIDBStoreId { get; set; }
        public int archGroupId { get; set; }
        public int commCellId { get; set; }
    }

    public class GetMAListOfWinAndUnixResp : ProcessingInfoBase
    {
        public DM2Error error { get; set; }
        public List<MediaAgentInfo> winMAList { get; set; } = new();
        public List<MediaAgentInfo> unixMAList { get; set; } = new();
    }
}
