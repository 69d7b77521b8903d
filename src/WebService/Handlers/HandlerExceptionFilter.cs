using GALLANIX.WebServer.Handlers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace GALLANIX.WebService.Handlers
{
    /// <summary>
    /// Turns a HandlerException into an error reply whose JSON body holds errorCode and errorMessage.
    /// </summary>
    public class HandlerExceptionFilter : IExceptionFilter
    {
        public void OnException(ExceptionContext context)
        {
            if (context.Exception is not HandlerException exception)
                return;
            context.Result = new ObjectResult(new { errorCode = exception.ErrorCode, errorMessage = exception.Message }) { StatusCode = 500 };
            context.ExceptionHandled = true;
        }
    }
}
