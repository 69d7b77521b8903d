/*
 * Messages for listing the snaps and volumes of a snap backup, running operations on a snap, and
 * creating, listing and operating on test clones. A snap request names its application through
 * AppId, plus ids for the snap, volume, job, copy and client. Clone requests work by clone id, and
 * GetClientInfoReq chooses what it asks for through ClientInfoType.
 */
using System.Collections.Generic;
using CVWebServiceCore;
using CvEntitiesMsg;

namespace AppTypeWrapperMsg
{
    /// <summary>
    /// Starts at 1, so a GetClientInfoReq whose infoType is never set carries 0, which matches no
    /// member.
    /// </summary>
    public enum ClientInfoType { SourceTarget = 1, DatabaseDetails = 2, DatabaseClients = 3 }

    public class AppId : ProcessingInfoBase
    {
        public int instanceId { get; set; }
        public int clientId { get; set; }
        public int subclientId { get; set; }
        public int apptypeId { get; set; }
        public int backupsetId { get; set; }
    }

    public class Snap : ProcessingInfoBase
    {
        /// <summary>
        /// SnapVolume carries the same smSnapId field, so volumes can be grouped under their snap
        /// by that id.
        /// </summary>
        public int smSnapId { get; set; }
        public string snapName { get; set; }
        public int jobId { get; set; }
        public int copyId { get; set; }
        public int clientId { get; set; }
        public string status { get; set; }
    }

    public class SnapVolume : ProcessingInfoBase
    {
        public int smVolumeId { get; set; }
        public int smSnapId { get; set; }
        public string volumeName { get; set; }
    }

    public class SnapBackupOperationRequest : ProcessingInfoBase
    {
        /// <summary>
        /// operation is a bare int with no enum in these messages, so any value is sent as written.
        /// </summary>
        public int operation { get; set; }
        public int smSnapId { get; set; }
    }

    public class GetSnapsOfSnapBackupReq : ProcessingInfoBase
    {
        public AppId appId { get; set; }
        public int smSnapId { get; set; }
        public int smVolumeId { get; set; }
        public int jobId { get; set; }
        public int commCellId { get; set; }
        public int copyId { get; set; }
        public int clientId { get; set; }
        public int controlHostId { get; set; }
    }

    /// <summary>
    /// Adds no fields: a volumes request carries exactly the same ids as a snaps request and
    /// differs only in its full type name.
    /// </summary>
    public class GetVolumesOfSnapBackupReq : GetSnapsOfSnapBackupReq
    {
    }

    public class GetSnapsOfSnapBackupResponse : ProcessingInfoBase
    {
        public List<Snap> snaps { get; set; } = new();
    }

    public class GetVolumesOfSnapBackupResponse : ProcessingInfoBase
    {
        public List<SnapVolume> volumes { get; set; } = new();
    }

    public class TestClone : ProcessingInfoBase
    {
        public int cloneId { get; set; }
        public string cloneName { get; set; }
        public int sourceClientId { get; set; }
        public int targetClientId { get; set; }
        public string databaseName { get; set; }
        public string status { get; set; }
    }

    public class GetAvailableClonesReq : ProcessingInfoBase
    {
        /// <summary>
        /// clientId is the only filter this request carries.
        /// </summary>
        public int clientId { get; set; }
    }

    public class GetAvailableClonesResp : ProcessingInfoBase
    {
        public List<TestClone> clones { get; set; } = new();
    }

    public class GetClientInfoReq : ProcessingInfoBase
    {
        public int clientId { get; set; }
        public ClientInfoType infoType { get; set; }
    }

    public class GetClientInfoResp : ProcessingInfoBase
    {
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public List<IdName> clients { get; set; } = new();
        public List<string> databases { get; set; } = new();
    }

    public class CreateNewCloneReq : ProcessingInfoBase
    {
        public string cloneName { get; set; }
        public int sourceClientId { get; set; }
        public int targetClientId { get; set; }
        public string databaseName { get; set; }
    }

    public class CreateNewCloneResp : ProcessingInfoBase
    {
        public int cloneId { get; set; }
    }

    public class CloneOperationReq : ProcessingInfoBase
    {
        public int cloneId { get; set; }
        public int operation { get; set; }
    }
}
