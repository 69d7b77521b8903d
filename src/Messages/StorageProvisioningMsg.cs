/*
 * Messages for storage provisioning: managing LUNs, reporting on hosts, array families and
 * allocation policies. MMSProvManageLUNReq wraps an MMSProvInfo, which carries LUN and host lists,
 * a parameter block with the logon user, and an error code and string. The handler's
 * SProvManageResp sends such a request and returns an MMSProvInfo. Several classes carry an
 * MMSProvReserve with a spare number and string.
 */
using System.Collections.Generic;
using CVWebServiceCore;
using CvEntitiesMsg;

namespace StorageProvisioningMsg
{
    /// <summary>
    /// SOP_LUNS_TO_IMPORT is 8, not 1, and the values between 0 and 8 have no name here. A cast
    /// such as (eSProvOperationID)3 is still legal and prints as 3.
    /// </summary>
    public enum eSProvOperationID { SOP_NONE = 0, SOP_LUNS_TO_IMPORT = 8 }

    public class MMSProvReserve : ProcessingInfoBase
    {
        public int reserveInt { get; set; }
        public string reserveString { get; set; }
    }

    public class MMSProvCommonInfo : ProcessingInfoBase
    {
        public UserEntity logonUser { get; set; }
    }

    public class MMSProvParamInfo : ProcessingInfoBase
    {
        public int operation { get; set; }
        /// <summary>
        /// Starts as a new MMSProvCommonInfo, so sprovCommon.logonUser can be set without creating
        /// the holder first; logonUser itself starts null.
        /// </summary>
        public MMSProvCommonInfo sprovCommon { get; set; } = new();
        public string hostName { get; set; }
        public string capabilities { get; set; }
    }

    public class MMSProvLUNInfo : ProcessingInfoBase
    {
        public int lunId { get; set; }
        public string lunName { get; set; }
        public int sizeMB { get; set; }
        public int arrayId { get; set; }
        public string hostName { get; set; }
        public string expiryDate { get; set; }
        public UserEntity user { get; set; }
    }

    public class MMSProvHostInfo : ProcessingInfoBase
    {
        public int hostId { get; set; }
        public string hostName { get; set; }
        public string capabilities { get; set; }
    }

    public class MMSProvInfo : ProcessingInfoBase
    {
        /// <summary>
        /// lunList, hostList and identifiers have no initializer and start null, unlike most lists
        /// in these files, so code reading a new MMSProvInfo must check them before use.
        /// </summary>
        public List<MMSProvLUNInfo> lunList { get; set; }
        public List<MMSProvHostInfo> hostList { get; set; }
        public List<string> identifiers { get; set; }
        public MMSProvParamInfo sprovParam { get; set; }
        /// <summary>
        /// reserve starts as an empty MMSProvReserve, while sprovParam starts null.
        /// </summary>
        public MMSProvReserve reserve { get; set; } = new();
        /// <summary>
        /// errorCode and errorString travel inside the reply body. CommServeTransport.Call does not
        /// check them, so SProvManageResp returns an MMSProvInfo with a nonzero errorCode instead
        /// of throwing.
        /// </summary>
        public int errorCode { get; set; }
        public string errorString { get; set; }
    }

    public class MMSProvManageLUNReq : ProcessingInfoBase
    {
        public MMSProvInfo sprovInfo { get; set; }
        /// <summary>
        /// The request has its own operation and luns in addition to those inside sprovInfo, which
        /// is null until set.
        /// </summary>
        public int operation { get; set; }
        public List<MMSProvLUNInfo> luns { get; set; } = new();
    }

    public class MMSProvFeatureList : ProcessingInfoBase
    {
        public UserEntity user { get; set; }
        public List<int> featureIds { get; set; } = new();
    }

    public class MMSProvHostReport : ProcessingInfoBase
    {
        public string hostName { get; set; }
        public string report { get; set; }
    }

    public class MMSProvRegHostReportsInfo : ProcessingInfoBase
    {
        public int errorCode { get; set; }
        public string errorString { get; set; }
        public List<MMSProvHostReport> reports { get; set; } = new();
    }

    public class MMSProvArrayFamilyInfo : ProcessingInfoBase
    {
        public int familyId { get; set; }
        public int arrayId { get; set; }
        public List<IdName> arrays { get; set; } = new();
        public List<IdName> pools { get; set; } = new();
    }

    public class MMSProvAllocationPolicy : ProcessingInfoBase
    {
        public int policyId { get; set; }
        public string policyName { get; set; }
        public int policyTypeId { get; set; }
        public MMSProvReserve reserve { get; set; } = new();
    }

    public class MMSProvPolicyInfo : ProcessingInfoBase
    {
        public int policyTypeId { get; set; }
        public List<MMSProvAllocationPolicy> policies { get; set; } = new();
        public MMSProvReserve reserve { get; set; } = new();
    }

    public class MMSProvAllocationPolicyType : ProcessingInfoBase
    {
        public int policyTypeId { get; set; }
        public string policyTypeName { get; set; }
    }

    public class MMSProvAllocationPolicyTypeList : ProcessingInfoBase
    {
        public List<MMSProvAllocationPolicyType> types { get; set; } = new();
        public MMSProvReserve reserve { get; set; } = new();
    }

    public class MMSProvLUNImport : ProcessingInfoBase
    {
        public List<MMSProvLUNInfo> lunList { get; set; } = new();
    }

    public class MMSProvGUIResponseLunsTable : ProcessingInfoBase
    {
        public List<MMSProvLUNInfo> lunList { get; set; } = new();
    }

    public class MMSProvGUIResponseHostsTable : ProcessingInfoBase
    {
        public List<MMSProvHostInfo> hostList { get; set; } = new();
    }
}
