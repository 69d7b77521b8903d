/*
 * Shared base type and MediaAgent listing messages. ProcessingInfoBase has no members and is the
 * common type that CommServeTransport sends and returns. GetMediaAgentsResponse carries an
 * ErrorInfo beside its list of XmlManagedMsg.MediaAgentInfo.
 */
using System.Collections.Generic;

namespace CVWebServiceCore
{
    public class ProcessingInfoBase
    {
    }

    public enum MediaAgentFilterType { Unknown = 0, Windows = 1, Unix = 2 }

    public class ErrorInfo : ProcessingInfoBase
    {
        public int errorCode { get; set; }
        public string errorMessage { get; set; }
    }

    public class GetMediaAgentsRequest : ProcessingInfoBase
    {
        public MediaAgentFilterType filterType { get; set; }
    }

    public class GetMediaAgentsResponse : ProcessingInfoBase
    {
        public ErrorInfo error { get; set; }
        public List<XmlManagedMsg.MediaAgentInfo> mediaAgents { get; set; } = new();
    }
}
