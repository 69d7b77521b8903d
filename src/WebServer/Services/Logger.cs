using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace GALLANIX.WebServer.Services
{
    public enum Severity { Info, Error }

    /// <summary>
    /// Writes the controllers' log lines, with the function and line they name, to the host's logging.
    /// </summary>
    public class Logger
    {
        private readonly ILogger logger;

        public Logger(ILoggerFactory factory)
        {
            logger = factory?.CreateLogger("GALLANIX.WebServer") ?? NullLogger.Instance;
        }

        public void Write(Severity severity, string message, string func, int line)
        {
            logger.Log(severity == Severity.Error ? LogLevel.Error : LogLevel.Information, "{Func}({Line}): {Message}", func, line, message);
        }

        public void Write(Severity severity, Exception exception, string func, int line)
        {
            Write(severity, exception.ToString(), func, line);
        }
    }
}
