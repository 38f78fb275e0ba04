/*
 * Builds the default ASP.NET Core web host with Startup and listens for HTTP on port 5006 on all
 * interfaces. Run blocks until the host shuts down.
 */
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
namespace TMMi.Web
{
    public class Program
    {
        public static void Main(string[] args)
        {
            BuildWebHost(args).Run();
        }
        public static IWebHost BuildWebHost(string[] args) =>
            WebHost.CreateDefaultBuilder(args).UseStartup<Startup>().UseUrls("http://*:5006").Build();
    }
}
