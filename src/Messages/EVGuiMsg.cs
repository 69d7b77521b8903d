/*
 * Messages for cloud VM management on hosts and client groups, power operations on those VMs,
 * storage array configuration and snap engine lookup. Array add, set, delete, list and detail
 * requests carry ulong array ids. Configuration values travel as an MMSMConfigList of name, type
 * and text value, and vendors are listed as IdName. The GenericResp here is one of the two reply
 * types Send reads whatever the caller accepts, and CloudVMManagementInfo is also embedded in
 * XmlManagedMsg.MediaAgentInfo.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CVWebServiceCore;
using CvEntitiesMsg;

namespace EVGuiMsg
{
    /// <summary>
    /// Uses the same numbers 1 to 3 as MMSMConfigValueType, with names that lack the MMSM_ prefix.
    /// </summary>
    public enum eValueType { STRING = 1, NUMBER = 2, PASSWORD = 3 }

    /// <summary>
    /// Starts at 1, so an MMSMConfigValue whose type was never set carries 0, which no member
    /// names.
    /// </summary>
    public enum MMSMConfigValueType { MMSM_STRING = 1, MMSM_NUMBER = 2, MMSM_PASSWORD = 3 }

    public enum PowerOperationType { Start = 1, Stop = 2 }

    /// <summary>
    /// Has the same members as CVGuiMsg.GenericResp yet is a separate type. Send tells the two
    /// apart by full type name, so a reply rooted at one is never read as the other.
    /// </summary>
    public class GenericResp : ProcessingInfoBase
    {
        public int errorCode { get; set; }
        public string errorMessage { get; set; }
    }

    public class CloudVMManagementInfo : ProcessingInfoBase
    {
        public string vmName { get; set; }
        public bool enabled { get; set; }
        public string powerState { get; set; }
    }

    public class SetCloudVMManagementInfoReq : ProcessingInfoBase
    {
        public int hostId { get; set; }
        public CloudVMManagementInfo cloudVM { get; set; }
    }

    public class GetCloudVMManagementInfoReq : ProcessingInfoBase
    {
        public int hostId { get; set; }
    }

    public class GetCloudVMManagementInfoResp : ProcessingInfoBase
    {
        public int hostId { get; set; }
        public CloudVMManagementInfo cloudVM { get; set; }
    }

    public class CloudVMPowerManagementOperationReq : ProcessingInfoBase
    {
        public int hostId { get; set; }
        // Written as its number, so that a value outside the enum still reaches the CommServe.
        [XmlIgnore]
        public PowerOperationType operation { get; set; }
        /// <summary>
        /// The getter and setter cast both ways. Reading 7 stores (PowerOperationType)7 in
        /// operation and writing gives 7 back, and the element keeps the name operation even though
        /// the enum property itself is ignored.
        /// </summary>
        [XmlElement("operation")]
        public int operationNumber { get => (int)operation; set => operation = (PowerOperationType)value; }
    }

    public class SetClientGroupCloudVMManagementInfoReq : ProcessingInfoBase
    {
        public int clientGroupId { get; set; }
        public CloudVMManagementInfo cloudVM { get; set; }
    }

    public class GetClientGroupCloudVMManagementInfoReq : ProcessingInfoBase
    {
        public int clientGroupId { get; set; }
    }

    public class MMSMConfigValue : ProcessingInfoBase
    {
        public string name { get; set; }
        public MMSMConfigValueType type { get; set; }
        /// <summary>
        /// value is kept as a string whatever type says, so a number such as 30 travels as the text
        /// 30.
        /// </summary>
        public string value { get; set; }
    }

    public class MMSMConfigList : ProcessingInfoBase
    {
        public List<MMSMConfigValue> configList { get; set; } = new();
    }

    public class StorageArray : ProcessingInfoBase
    {
        public ulong arrayId { get; set; }
        public string arrayName { get; set; }
        public uint vendorId { get; set; }
        public List<int> clientIds { get; set; } = new();
        public MMSMConfigList configs { get; set; }
    }

    public class MMSMSetArrayDetailsReq : ProcessingInfoBase
    {
        /// <summary>
        /// CVWebHandlerStorage overwrites this before sending: AddStorageArray sets 1 and
        /// SetStorageArray sets 2, so any value the caller puts here is lost.
        /// </summary>
        public int operation { get; set; }
        public ulong arrayId { get; set; }
        public string arrayName { get; set; }
        public uint vendorId { get; set; }
        public MMSMConfigList configs { get; set; }
    }

    public class MMSMSetArrayDetailsResp : ProcessingInfoBase
    {
        public int errorCode { get; set; }
        public string errorMessage { get; set; }
        /// <summary>
        /// CommServeTransport.Call does not look at errorCode on this type, so a nonzero code
        /// reaches the caller as data rather than as an exception.
        /// </summary>
        public ulong arrayId { get; set; }
    }

    public class MMSMDelArrayDetailsReq : ProcessingInfoBase
    {
        public ulong arrayId { get; set; }
    }

    public class MMSMDelArrayDetailsResp : ProcessingInfoBase
    {
        public int errorCode { get; set; }
        public string errorMessage { get; set; }
    }

    public class MMSMGetArrayListReq : ProcessingInfoBase
    {
        public ulong copyId { get; set; }
        public ulong appId { get; set; }
        public ulong clientId { get; set; }
        public ulong flags { get; set; }
    }

    public class MMSMGetArrayListResp : ProcessingInfoBase
    {
        public List<StorageArray> arrays { get; set; } = new();
    }

    public class MMSMGetArrayDetReq : ProcessingInfoBase
    {
        public ulong arrayId { get; set; }
        public ulong copyId { get; set; }
        public ulong appId { get; set; }
        public ulong assocType { get; set; }
        public ulong clientId { get; set; }
        public ulong flags { get; set; }
    }

    public class MMSMGetArrayDetResp : ProcessingInfoBase
    {
        public StorageArray array { get; set; }
    }

    public class MMSMGetArrayVendorListReq : ProcessingInfoBase
    {
    }

    public class MMSMGetArrayVendorListResp : ProcessingInfoBase
    {
        public List<IdName> vendors { get; set; } = new();
    }

    public class MMSMGetVenConReq : ProcessingInfoBase
    {
        public uint vendorId { get; set; }
        public int assocType { get; set; }
    }

    public class MMSMGetVenConResp : ProcessingInfoBase
    {
        public uint vendorId { get; set; }
        public MMSMConfigList configs { get; set; }
    }

    public class SnapEngine : ProcessingInfoBase
    {
        public uint engineId { get; set; }
        public string engineName { get; set; }
        public uint vendorId { get; set; }
    }

    public class GetSnapShotEngineReq : ProcessingInfoBase
    {
        public IdName vendor { get; set; }
        public SubClientEntity subClientInfo { get; set; }
    }

    public class GetSnapShotEngineResp : ProcessingInfoBase
    {
        public List<SnapEngine> engines { get; set; } = new();
    }
}
