// Plain stand-in of the CommServe: the entities it holds, loaded from data.xml beside it.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using AppMsg;
using AppTypeWrapperMsg;
using CvEntitiesMsg;
using EVGuiMsg;
using StorageProvisioningMsg;
using XmlManagedMsg;

namespace CommServe
{
    public class Library
    {
        public int libraryId { get; set; }
        public List<int> mediaAgentIds { get; set; } = new();
    }

    public class MountPath
    {
        public int mountPathId { get; set; }
        public List<int> mediaAgentIds { get; set; } = new();
    }

    public class ClientGroup
    {
        public int clientGroupId { get; set; }
        public CloudVMManagementInfo cloudVM { get; set; }
    }

    public class Vendor
    {
        public uint vendorId { get; set; }
        public string vendorName { get; set; }
        public MMSMConfigList configs { get; set; }
    }

    public class Store
    {
        public List<MediaAgentInfo> mediaAgents { get; set; } = new();
        public List<Library> libraries { get; set; } = new();
        public List<MountPath> mountPaths { get; set; } = new();
        public List<DDBStore> ddbStores { get; set; } = new();
        public List<ClientGroup> clientGroups { get; set; } = new();
        public List<StorageArray> arrays { get; set; } = new();
        public List<Vendor> vendors { get; set; } = new();
        public List<SnapEngine> snapEngines { get; set; } = new();
        public List<Snap> snaps { get; set; } = new();
        public List<SnapVolume> volumes { get; set; } = new();
        public List<IdName> clients { get; set; } = new();
        public List<TestClone> testClones { get; set; } = new();
        public List<MMSProvLUNInfo> luns { get; set; } = new();

        public static Store Load(string path)
        {
            using var reader = File.OpenRead(path);
            return (Store)new XmlSerializer(typeof(Store)).Deserialize(reader);
        }
    }
}
