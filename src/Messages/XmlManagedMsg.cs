/*
 * MediaAgent messages: lookup by id or name, property edit, delete, and listing by mount path or
 * library. All of them are built around MediaAgentInfo, which also carries a CloudVMManagementInfo
 * and is reused by the MediaAgent lists in DM2CommonMsg and CVWebServiceCore.
 */
using System.Collections.Generic;
using CVWebServiceCore;
using CvEntitiesMsg;

namespace XmlManagedMsg
{
    public class MediaAgentInfo : ProcessingInfoBase
    {
        public int mediaAgentId { get; set; }
        public string mediaAgentName { get; set; }
        /// <summary>
        /// osType is a string rather than one of the OS enums in AppMsg or CVWebServiceCore.
        /// </summary>
        public string osType { get; set; }
        public string description { get; set; }
        public EVGuiMsg.CloudVMManagementInfo cloudVM { get; set; }
    }

    public class GetMediaAgentInfoWCReq : ProcessingInfoBase
    {
        /// <summary>
        /// GetMediaAgentInfoXML fills only mediaAgentId, so mediaAgentName stays null.
        /// </summary>
        public int mediaAgentId { get; set; }
        public string mediaAgentName { get; set; }
    }

    public class GetMediaAgentInfoWCResp : ProcessingInfoBase
    {
        public MediaAgentInfo mediaAgent { get; set; }
    }

    public class SetMediaAgentPropertiesReq : ProcessingInfoBase
    {
        public int mediaAgentId { get; set; }
        public string description { get; set; }
    }

    public class DeleteMediaAgentReq : ProcessingInfoBase
    {
        public int mediaAgentId { get; set; }
        public bool forceDelete { get; set; }
    }

    public class GetMediaAgentListWCReq : ProcessingInfoBase
    {
        public int mountPathId { get; set; }
    }

    public class GetMediaAgentListForLibraryReq : ProcessingInfoBase
    {
        public LibraryEntity library { get; set; }
    }

    public class GetMediaAgentListWCResp : ProcessingInfoBase
    {
        public List<MediaAgentInfo> mediaAgents { get; set; } = new();
    }
}
