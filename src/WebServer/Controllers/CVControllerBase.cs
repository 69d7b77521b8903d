using System;
using System.Globalization;
using GALLANIX.WebServer.Services;
using GALLANIX.WebServer.Services.Session;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GALLANIX.WebServer.Controllers
{
    /// <summary>
    /// Gives a controller the session of the request, the logger and the query string values.
    /// </summary>
    public class CVControllerBase : ControllerBase
    {
        public CVControllerBase(IServiceProvider provider)
        {
            string token = provider.GetService<IHttpContextAccessor>()?.HttpContext?.Request.Headers["Authtoken"];
            WebSessionInfo = new WebSessionInfo(token, provider.GetService<IConfiguration>());
            Logger = new Logger(provider.GetService<ILoggerFactory>());
        }

        protected WebSessionInfo WebSessionInfo { get; }

        protected Logger Logger { get; }

        /// <summary>
        /// The query value of name as T (numbers, bool, enums by name or number); the default when
        /// it is absent or cannot be read as T.
        /// </summary>
        protected T GetConvertParameter<T>(string name, T defaultValue = default, string func = null)
        {
            string text = Request.Query[name];
            if (string.IsNullOrEmpty(text))
                return defaultValue;
            try
            {
                if (typeof(T).IsEnum)
                    return Enum.TryParse(typeof(T), text, true, out object value) ? (T)value : defaultValue;
                return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                Logger.Write(Severity.Error, "Query value " + name + " [" + text + "] is not a " + typeof(T).Name, func ?? "GetConvertParameter", 0);
                return defaultValue;
            }
        }
    }
}
