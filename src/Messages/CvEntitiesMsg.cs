/*
 * Small id holders that other messages embed to name a user, library, storage policy, copy or
 * subclient.
 */
using CVWebServiceCore;

namespace CvEntitiesMsg
{
    public class IdName : ProcessingInfoBase
    {
        /// <summary>
        /// id is unsigned, so it takes uint vendor ids directly, as GetSnapEngineList does, while
        /// the other entities here use int.
        /// </summary>
        public uint id { get; set; }
        public string name { get; set; }
    }

    public class UserEntity : ProcessingInfoBase
    {
        public int userId { get; set; }
    }

    public class LibraryEntity : ProcessingInfoBase
    {
        public int libraryId { get; set; }
    }

    public class StoragePolicyEntity : ProcessingInfoBase
    {
        public int storagePolicyId { get; set; }
    }

    public class StoragePolicyCopyEntity : ProcessingInfoBase
    {
        public int storagePolicyId { get; set; }
        public int copyId { get; set; }
    }

    public class SubClientEntity : ProcessingInfoBase
    {
        public int clientId { get; set; }
        public int subclientId { get; set; }
        public int applicationId { get; set; }
        public int instanceId { get; set; }
    }
}
