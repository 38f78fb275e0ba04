/*
 * Helpers for the integration tests. The first Get or Post starts the web host in-process, and
 * every call then goes over HTTP to localhost:5006 and blocks until the answer arrives. The New
 * methods chain form posts that create a project, its environment, a task and its cases, and read
 * each new ukid back by listing and matching on the unique name. WaitFor polls a condition until
 * it holds or a deadline fails the test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Microsoft.AspNetCore.Hosting;
using Newtonsoft.Json;
using TelviLor.TMMi.Model;
using Environment = TelviLor.TMMi.Model.Environment;
using TMMi.Web;
using Xunit;

// The statistics test counts rows, so nothing may insert beside it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TMMi.Tests
{
    /// <summary>
    /// Starts the web app once, as Program.BuildWebHost joins it, and calls it on port 5006.
    /// </summary>
    public static class App
    {
        /// <summary>
        /// Lazy starts the host only once, on first use. Start returns after starting the server,
        /// unlike Run, which would block.
        /// </summary>
        private static readonly Lazy<IWebHost> host = new Lazy<IWebHost>(() =>
        {
            var webHost = Program.BuildWebHost(new string[0]);
            webHost.Start();
            return webHost;
        });
        private static readonly HttpClient client = new HttpClient { BaseAddress = new Uri("http://localhost:5006/") };

        public static string Get(string url)
        {
            _ = host.Value;
            // GetStringAsync throws on a non-success status, so a failed page fails the test
            // through the blocking Result.
            return client.GetStringAsync(url).Result;
        }

        public static T Get<T>(string url)
        {
            return JsonConvert.DeserializeObject<T>(Get(url));
        }

        public static string Post(string url, params (string Key, string Value)[] form)
        {
            return Post(url, new FormUrlEncodedContent(form.Select(o => new KeyValuePair<string, string>(o.Key, o.Value))));
        }

        /// <summary>
        /// Posts a plain body, as the runner does: the mock reads a form body as form fields.
        /// </summary>
        public static string Post(string url, HttpContent content)
        {
            _ = host.Value;
            var response = client.PostAsync(url, content).Result;
            // This throws HttpRequestException on any non-2xx reply, which ends the test at this
            // point.
            response.EnsureSuccessStatusCode();
            return response.Content.ReadAsStringAsync().Result;
        }

        public static string Unique(string prefix)
        {
            // The "N" format gives 32 hex digits with no hyphens, so "project" becomes "project"
            // followed by 32 characters.
            return prefix + Guid.NewGuid().ToString("N");
        }

        public static string NewProject(string name)
        {
            // A ukid of "0" adds a new project; WebTests posts an existing ukid to rename one.
            Post("Project/AddProject", ("ProjctUkid", "0"), ("ProjectName", name), ("Status", "true"));
            // Single throws unless exactly one project has this name, which is why callers pass
            // names made by Unique.
            return Get<List<Project>>("Project/Project").Single(o => o.Name == name).ProjectUkid;
        }

        public static string NewEnvironment(string projectUkid, string name)
        {
            Post("Environment/AddEnvironment", ("EnvironmentUkid", "0"), ("ProjctUkid", projectUkid), ("EnvironmentName", name), ("HttpUrl", "http://localhost:5006"), ("Status", "true"));
            return Get<List<Environment>>("Environment/Environment?ukid=" + projectUkid).Single(o => o.Name == name).EnvironmentUkid;
        }

        /// <summary>
        /// A task in a new project and environment. The runner starts it only while offsetTime is
        /// ahead.
        /// </summary>
        public static string NewTask(string name, string operation, DateTime offsetTime)
        {
            var project = NewProject(name);
            var environment = NewEnvironment(project, name);
            // A time of 3 p.m. on 1 Jan 2020 is sent as "2020-01-01 15:00:00".
            Post("Task/AddTask", ("TaskUkid", "0"), ("ProjctUkid", project), ("EnvironmentUkid", environment), ("TaskName", name), ("Version", "1"),
                ("Operation", operation), ("OffsetTime", offsetTime.ToString("yyyy-MM-dd HH:mm:ss")), ("Status", "true"));
            // The project is new, so its only task is the one just added.
            return Get<List<Task>>("Task/Task?proukid=" + project).Single().TaskUkid;
        }

        public static string NewCase(string taskUkid, int indexT, string url, string content, string assert, string returnValue, bool isServer)
        {
            Post("Case/AddCase", ("TaskUkid", taskUkid), ("CaseUkid", "0"), ("CaseName", "case" + indexT), ("IndexT", indexT.ToString()), ("URL", url),
                ("Content", content), ("Method", ((int)Method.POST).ToString()), ("Assert", assert), ("Return", returnValue), ("IsServer", isServer ? "1" : "0"));
            // Cases are found by IndexT, so the cases of one task need distinct indexes.
            return Get<TaskCaseDto>("Task/GetTask?taskukid=" + taskUkid).Cases.Single(o => o.IndexT == indexT).CaseUkid;
        }

        public static void WaitFor(Func<bool> condition, int seconds)
        {
            var watch = Stopwatch.StartNew();
            // The condition is checked first, with a 200 ms sleep between tries. With seconds = 5,
            // that makes about 25 tries before the assert fails with "timed out".
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(200);
            }
        }
    }
}
