/*
 * Builds the web host. It stores the configuration for code that reads it statically, registers
 * controllers with a handler exception filter, and registers two database contexts on one
 * connection string. It then maps the routes and runs.
 */
using GALLANIX.WebServer.Services;
using GALLANIX.WebService.Handlers;
using GALLANIX.WebService.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

var builder = WebApplication.CreateBuilder(args);
// Set first, since CommServeTransport reads the CommServe:Url key from it on each send.
WebServerSettings.Configuration = builder.Configuration;
builder.Services.AddHttpContextAccessor();
builder.Services.AddControllers(options => options.Filters.Add(new HandlerExceptionFilter()));
string connectionString = builder.Configuration.GetConnectionString("CommServeDb");
builder.Services.AddSingleton<ICVMediaManagementDbContext>(new CVMediaManagementDbContext(connectionString));
builder.Services.AddSingleton<IIntelliSnapDbContext>(new IntelliSnapDbContext(connectionString));

var app = builder.Build();
app.MapControllers();
// GetPoliciesList has no route attribute; this route reaches IntelliSnapController alone.
app.MapControllerRoute("IntelliSnap", "IntelliSnap/{action}", new { controller = "IntelliSnap" });
app.Run();

public partial class Program
{
}
