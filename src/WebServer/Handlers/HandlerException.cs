using System;

namespace GALLANIX.WebServer.Handlers
{
    public enum HandlerError { Unknown }

    /// <summary>
    /// A failure that Program turns into an error reply holding errorCode and errorMessage.
    /// </summary>
    public class HandlerException : Exception
    {
        public HandlerException(HandlerError error, int errorCode, string message, Exception inner, string func, int line)
            : base(message, inner)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }
}
