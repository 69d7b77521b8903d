using System;
using System.Linq;
using Microsoft.Extensions.Configuration;

namespace GALLANIX.WebServer.Services.Session
{
    /// <summary>
    /// Stand-in of the sign-in service: the Authtoken header is looked up in the sessions of the
    /// settings. No token or an unknown one leaves the ids 0.
    /// </summary>
    public class WebSessionInfo
    {
        private readonly Guid sessionId;
        private readonly int userId;
        private readonly string userName;

        public WebSessionInfo(string token, IConfiguration configuration)
        {
            var session = configuration?.GetSection("Sessions").GetChildren().FirstOrDefault(s => !string.IsNullOrEmpty(token) && s["token"] == token);
            if (session == null)
                return;
            Guid.TryParse(session["token"], out sessionId);
            userId = session.GetValue<int>("userId");
            userName = session["userName"];
            LocaleId = session.GetValue<int>("localeId");
        }

        public int LocaleId { get; }

        public void GetLoggedInUserInfo(out Guid sessionId, out int userId, out string userName)
        {
            sessionId = this.sessionId;
            userId = this.userId;
            userName = this.userName;
        }
    }
}

namespace GALLANIX.WebServer.Services
{
    using GALLANIX.WebServer.Services.Session;

    public static class WebSessionInfoExtensions
    {
        /// <summary>
        /// The ref form that MediaAgentController calls; C# cannot overload ref against out.
        /// </summary>
        public static void GetLoggedInUserInfo(this WebSessionInfo session, ref Guid sessionId, ref int userId, ref string userName)
        {
            session.GetLoggedInUserInfo(out sessionId, out userId, out userName);
        }
    }
}
