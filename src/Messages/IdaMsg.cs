/*
 * Messages for listing a client's VM snapshots, operating on snap clones and listing the volumes
 * of a clone job. Clone requests name the acting user through a UserEntity and the target through
 * clone, snap and instance ids. SnapCloneOperationResponse returns an error code and message
 * together with the clone id and reservation days.
 */
using System.Collections.Generic;
using CVWebServiceCore;
using CvEntitiesMsg;

namespace IdaMsg
{
    public class VMSnapshot : ProcessingInfoBase
    {
        public int snapshotId { get; set; }
        public string snapshotName { get; set; }
        public string vmName { get; set; }
    }

    public class GetVMSnapshotReq : ProcessingInfoBase
    {
        public int clientId { get; set; }
    }

    public class GetVMSnapshotResp : ProcessingInfoBase
    {
        public List<VMSnapshot> snapshots { get; set; } = new();
    }

    public class SnapCloneOperationRequest : ProcessingInfoBase
    {
        /// <summary>
        /// userId holds a UserEntity object, not a number.
        /// </summary>
        public UserEntity userId { get; set; }
        public int cloneId { get; set; }
        public int smSnapId { get; set; }
        public int instanceId { get; set; }
        public int reservationDays { get; set; }
    }

    public class SnapCloneOperationResponse : ProcessingInfoBase
    {
        public int errorCode { get; set; }
        public string errorMessage { get; set; }
        /// <summary>
        /// errorCode here is an ordinary field; CommServeTransport checks error codes only on the
        /// two GenericResp types.
        /// </summary>
        public int cloneId { get; set; }
        public int reservationDays { get; set; }
    }

    public class SnapCloneVolume : ProcessingInfoBase
    {
        public int cloneId { get; set; }
        public int jobId { get; set; }
        public string volumeName { get; set; }
    }

    public class GetVolumesOfSnapCloneRequest : ProcessingInfoBase
    {
        public UserEntity userId { get; set; }
        public SubClientEntity subclient { get; set; }
        public int cloneJobId { get; set; }
        public int flags { get; set; }
    }

    public class GetVolumesOfSnapCloneResponse : ProcessingInfoBase
    {
        public List<SnapCloneVolume> volumes { get; set; } = new();
    }
}
