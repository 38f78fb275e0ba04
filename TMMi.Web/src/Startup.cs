/*
 * Sets up the web app. It binds the "AppSettings" section to the Config options, lets Kestrel
 * accept synchronous body reads, and registers MVC controllers with views. At startup it builds a
 * DBHelper from those options, then starts a TestStarup held in a static field, and only after
 * that sets up routing.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TelviLor.TMMi;
using TelviLor.TMMi.Bll;

namespace TMMi.Web
{
    public class Startup
    {
        /// <summary>
        /// The case runner, kept for the app's life.
        /// </summary>
        private static TestStarup testStarup;

        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        public void ConfigureServices(IServiceCollection services)
        {
            services.Configure<Config>(Configuration.GetSection("AppSettings"));
            // TestController reads the request body byte by byte.
            services.Configure<KestrelServerOptions>(o => o.AllowSynchronousIO = true);
            services.AddControllersWithViews();
        }

        public void Configure(IApplicationBuilder app, IOptions<Config> config)
        {
            // The DBHelper is built before the runner starts, and the instance itself is not kept.
            new DBHelper(config);
            testStarup = new TestStarup(TimeSpan.FromSeconds(10));
            app.UseRouting();
            // A bare path goes to ProjectController.Index. "Task/Task?proukid=1" selects
            // controller Task and action Task, with no id.
            app.UseEndpoints(endpoints => endpoints.MapControllerRoute("default", "{controller=Project}/{action=Index}/{id?}"));
        }
    }
}
