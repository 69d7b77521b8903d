/*
 * A generic reply with an error code and message; CommServeTransport.Send reads a reply of this
 * type whatever types its caller accepts, and takes errorCode from it.
 */
using CVWebServiceCore;

namespace CVGuiMsg
{
    public class GenericResp : ProcessingInfoBase
    {
        public int errorCode { get; set; }
        public string errorMessage { get; set; }
    }
}
