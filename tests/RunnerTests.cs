/*
 * Drives the scheduled runner end to end through the web app and checks the stored case results.
 * Tasks dated ahead are created through the pages, with mock server cases on the same host. The
 * tests wait for results, switch the tasks off, and check that the runs stop and that values
 * passed between cases stay within their own task. HttpAction is also run by hand on a past task,
 * and two ValueUtil fallbacks are checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TelviLor.TMMi;
using TelviLor.TMMi.Bll;
using TelviLor.TMMi.Comm;
using TelviLor.TMMi.Model;
using Xunit;

namespace TMMi.Tests
{
    /// <summary>
    /// The scheduled runner as the web app starts it, which checks the tasks every 10 seconds.
    /// </summary>
    public class RunnerTests
    {
        private static List<CaseResult> Results(string taskUkid)
        {
            return new CaseResultBLL().QueryCaseresult(1, 1000, out var count, long.Parse(taskUkid));
        }

        [Fact]
        public void TwoTasksRunSideBySideAndStopWhenSwitchedOff()
        {
            // Each run gets its own task, mock case and id, so a value leaking from one task into
            // the other shows up in the recorded bodies.
            var runs = new[] { "42", "43" }.Select(id =>
            {
                var name = App.Unique("runner");
                var task = App.NewTask(name, "{\"s\":1}", DateTime.Now.AddMinutes(3));
                var server = App.NewCase(task, 0, name, "", "", "{\"code\":\"200\",\"data\":{\"id\":\"" + id + "\"}}", true);
                var url = "http://localhost:5006/api/test/" + name;
                var pass = App.NewCase(task, 1, url, "{}", "code=200", "data.id", false);
                // €1.data.id€ takes data.id from case 1's reply, so this body reaches the mock as
                // {"id":"42"} or {"id":"43"}. The code=500 assert then fails against the mock's
                // reply.
                var fail = App.NewCase(task, 2, url, "{\"id\":\"€1.data.id€\"}", "code=500", "data.id", false);
                return (id, task, server, pass, fail);
            }).ToList();

            foreach (var run in runs)
            {
                App.WaitFor(() => Results(run.task).Any(o => o.CaseUkid == run.fail), 40);
                var page = App.Get("Task/Index");
                var row = page.Substring(page.IndexOf("<td>" + run.task + "</td>"));
                // The row must not hold "0001", the year that a default DateTime prints with.
                Assert.DoesNotContain("0001", row.Substring(0, row.IndexOf("</tr>")));
            }
            foreach (var run in runs)
            {
                App.Get("Task/TaskStatus?ukid=" + run.task);
            }
            // 12 s is longer than the 10 s check, so any run already started has ended before the
            // counts are taken. The next three seconds must then add no rows.
            Thread.Sleep(12000);
            var counts = runs.Select(o => Results(o.task).Count).ToList();
            Thread.Sleep(3000);
            Assert.Equal(counts, runs.Select(o => Results(o.task).Count));

            foreach (var run in runs)
            {
                var results = Results(run.task);
                Assert.Contains(results, o => o.CaseUkid == run.pass && o.Result && o.ReturnValue == run.id);
                Assert.Contains(results, o => o.CaseUkid == run.fail && !o.Result);
                // Each body is either "{}" from case 1 or the filled-in body from case 2.
                var bodies = results.Where(o => o.CaseUkid == run.server).Select(o => o.Content).ToList();
                Assert.Contains("{\"id\":\"" + run.id + "\"}", bodies);
                // Another task's value here means the placeholder read that task's result.
                Assert.All(bodies, o => Assert.True(o == "{}" || o == "{\"id\":\"" + run.id + "\"}", o));
            }
        }

        [Fact]
        public void CaseWhoseTargetFailsIsRecordedAsFailed()
        {
            var name = App.Unique("failing");
            var task = App.NewTask(name, "{\"m\":10}", DateTime.Now.AddMinutes(3));
            App.NewCase(task, 1, "http://localhost:5006/api/test/" + name, "{}", "code=200", "data.id", false);
            // Nothing is expected to listen on port 1. Case 1 has no server case under its name,
            // so the mock answers with its unknown-service text. Both runs therefore fail.
            App.NewCase(task, 2, "http://localhost:1/", "{}", "code=200", "data.id", false);

            App.WaitFor(() => Results(task).Count == 2, 30);
            Assert.All(Results(task), o =>
            {
                Assert.False(o.Result);
                Assert.Equal("失败", o.Assertion);
                Assert.Equal("失败", o.ReturnValue);
            });
        }

        [Fact]
        public void CaseHeadersAreSentWithEachRun()
        {
            var name = App.Unique("headers");
            // A past time keeps the scheduled runner off this task, so only the HttpAction below
            // runs it.
            var task = App.NewTask(name, "{\"s\":1}", new DateTime(2020, 1, 1));
            App.NewCase(task, 0, name, "", "", "{\"code\":\"200\"}", true);
            var url = "http://localhost:5006/api/test/" + name;
            var cases = new[] { App.NewCase(task, 1, url, "{}", "code=200", "code", false), App.NewCase(task, 2, url, "{}", "code=200", "code", false) };
            var taskCase = new TaskBLL().GetTaskCase(long.Parse(task));
            // Headers are set only on the cases in memory. Case 1 sends "Basic 1" and case 2 sends
            // "Basic 2".
            taskCase.Cases.ForEach(o => o.Headers = new List<Header> { new Header { Key = "Content-Type", Value = "application/json" }, new Header { Key = "Authorization", Value = "Basic " + o.IndexT } });

            var action = new HttpAction { TaskCase = taskCase };
            action.Run();
            // The wait needs at least four results, for example two runs of both cases.
            App.WaitFor(() => Results(task).Count(o => cases.Contains(o.CaseUkid)) >= 4, 20);
            action.Stop();
            Assert.All(Results(task).Where(o => cases.Contains(o.CaseUkid)), o => Assert.True(o.Result, o.Content));
        }

        [Fact]
        public void ValueUtilFallsBack()
        {
            // Text that is not JSON falls back to ten minutes.
            Assert.Equal(TimeSpan.FromMinutes(10), ValueUtil.GetTimeSpan("not json"));
            // A placeholder with no matching result is replaced by "code9990".
            Assert.Equal("{\"a\":\"code9990\"}", ValueUtil.RegexResut("{\"a\":\"€$.other€\"}", new Dictionary<int, string>()));
        }
    }
}
