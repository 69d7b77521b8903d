using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using CVWebServiceCore;
using GALLANIX.WebServer.Services;

namespace GALLANIX.WebServer.Handlers
{
    /// <summary>
    /// Posts a request message as XML to the CommServe URL of the settings, with the user id and
    /// locale, and reads the reply into the type its root element names.
    /// </summary>
    public static class CommServeTransport
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// exeCode is 0 for an accepted reply that is no GenericResp error. A GenericResp reply is
        /// returned whether accepted or not, with its errorCode (-1 when it is 0 but not accepted).
        /// A transport failure or any other reply gives -1 and no reply.
        /// </summary>
        public static (int exeCode, ProcessingInfoBase retGenericResp) Send(ProcessingInfoBase request, Type[] acceptedTypes, int userId, int localeId)
        {
            ProcessingInfoBase reply;
            try
            {
                var message = new HttpRequestMessage(HttpMethod.Post, WebServerSettings.Configuration["CommServe:Url"]);
                message.Headers.Add("userId", userId.ToString());
                message.Headers.Add("localeId", localeId.ToString());
                message.Content = new StringContent(MessageXml.Write(request), Encoding.UTF8, "application/xml");
                using var response = client.Send(message);
                string xml = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                string root = MessageXml.RootName(xml);
                Type replyType = acceptedTypes.Concat(new[] { typeof(CVGuiMsg.GenericResp), typeof(EVGuiMsg.GenericResp) })
                    .FirstOrDefault(t => t.FullName == root);
                if (replyType == null)
                    return (-1, null);
                reply = (ProcessingInfoBase)MessageXml.Read(xml, replyType);
            }
            catch (Exception)
            {
                return (-1, null);
            }
            int errorCode = reply is CVGuiMsg.GenericResp cv ? cv.errorCode : reply is EVGuiMsg.GenericResp ev ? ev.errorCode : 0;
            if (errorCode == 0 && !acceptedTypes.Contains(reply.GetType()))
                errorCode = -1;
            return (errorCode, reply);
        }

        /// <summary>
        /// The handlers' form: returns the typed reply; a GenericResp error reply, a transport failure
        /// or a reply of another type ends in a HandlerException.
        /// </summary>
        public static T Call<T>(ProcessingInfoBase request, int userId, int localeId) where T : ProcessingInfoBase
        {
            var ret = Send(request, new[] { typeof(T) }, userId, localeId);
            string func = "CommServe." + request.GetType().Name;
            if (ret.retGenericResp is CVGuiMsg.GenericResp cv && cv.errorCode != 0)
                throw new HandlerException(HandlerError.Unknown, cv.errorCode, cv.errorMessage, null, func, 0);
            if (ret.retGenericResp is EVGuiMsg.GenericResp ev && ev.errorCode != 0)
                throw new HandlerException(HandlerError.Unknown, ev.errorCode, ev.errorMessage, null, func, 0);
            if (ret.exeCode != 0 || ret.retGenericResp is not T reply)
                throw new HandlerException(HandlerError.Unknown, -1, "The CommServe did not answer " + request.GetType().Name, null, func, 0);
            return reply;
        }
    }
}
