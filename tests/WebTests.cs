/*
 * Exercises the controllers over HTTP. Each test works on rows with a unique name, so no test sees
 * another's data. Projects, environments, tasks and cases are created, edited and switched off
 * through form posts, then read back as JSON or page HTML. The mock service under api/test is
 * called directly, and the bodies it records are looked up on the result pages. Filtering is
 * checked by adding a second, similarly named row that must not appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using TelviLor.TMMi.Bll;
using TelviLor.TMMi.Model;
using Environment = TelviLor.TMMi.Model.Environment;
using Xunit;

namespace TMMi.Tests
{
    /// <summary>
    /// The pages and endpoints, each on rows it creates. Tasks here lie in the past, so the runner
    /// leaves them alone.
    /// </summary>
    public class WebTests
    {
        private static readonly DateTime past = new DateTime(2020, 1, 1);

        [Fact]
        public void ProjectIsAddedRenamedAndSwitchedOff()
        {
            var name = App.Unique("project");
            var ukid = App.NewProject(name);
            Assert.Equal(name, App.Get<Project>("Project/GetProject?ukid=" + ukid).Name);

            // Posting an existing ukid updates that project instead of adding a new one.
            App.Post("Project/AddProject", ("ProjctUkid", ukid), ("ProjectName", name + "b"), ("Status", "true"));
            // After this call, Status reads 0.
            App.Get("Project/ProjectStatus?ukid=" + ukid);
            var project = App.Get<Project>("Project/GetProject?ukid=" + ukid);
            Assert.Equal(name + "b", project.Name);
            Assert.Equal(0, project.Status);
            Assert.Contains(name + "b", App.Get("Project/Index"));
        }

        [Fact]
        public void EnvironmentsAreListedByProjectAndSwitchedOff()
        {
            var name = App.Unique("environment");
            var project = App.NewProject(name);
            // This is a second project with its own environment, which the filtered list and page
            // must leave out.
            App.NewEnvironment(App.NewProject(name + "other"), name + "other");
            var ukid = App.NewEnvironment(project, name);

            // Assert.Single also fails if the other project's environment leaks into the list.
            Assert.Equal(ukid, Assert.Single(App.Get<List<Environment>>("Environment/Environment?ukid=" + project)).EnvironmentUkid);
            App.Get("Environment/EnvironmentStatus?ukid=" + ukid);
            var environment = App.Get<Environment>("Environment/GetEnvironment?environmentukid=" + ukid);
            Assert.Equal(name, environment.ProjectName);
            Assert.Equal(0, environment.Status);
            var page = App.Get("Environment/Index?ukid=" + project);
            Assert.Contains(ukid, page);
            Assert.DoesNotContain(name + "other", page);
        }

        [Fact]
        public void TaskIsFilteredByProjectShownWithItsCasesAndSwitchedOff()
        {
            var name = App.Unique("task");
            var ukid = App.NewTask(name, "{\"m\":1}", past);
            App.NewTask(name + "other", "{\"m\":1}", past);
            var caseUkid = App.NewCase(ukid, 1, "http://localhost:5006/api/test/" + name, "{}", "code=200", "data.id", false);

            App.Get("Task/TaskStatus?ukid=" + ukid);
            var task = App.Get<TaskCaseDto>("Task/GetTask?taskukid=" + ukid);
            Assert.Equal(name, task.CurrentTask.Name);
            Assert.Equal(0, task.CurrentTask.Status);
            Assert.Equal(caseUkid, Assert.Single(task.Cases).CaseUkid);
            // Tasks are listed by project ukid, so the other task, which sits in its own project,
            // must not show.
            var page = App.Get("Task/Index?proukid=" + task.CurrentTask.ProjectUkid);
            Assert.Contains(ukid, page);
            Assert.DoesNotContain(name + "other", page);
        }

        [Fact]
        public void CaseIsAddedAndUpdated()
        {
            var name = App.Unique("case");
            var task = App.NewTask(name, "{\"m\":1}", past);
            var ukid = App.NewCase(task, 1, "http://localhost:5006/api/test/" + name, "{}", "code=200", "data.id", false);

            // Method "0" comes back as Method.GET, and IsServer "1" comes back as true.
            App.Post("Case/AddCase", ("TaskUkid", task), ("CaseUkid", ukid), ("CaseName", name), ("IndexT", "2"), ("URL", name),
                ("Content", "body"), ("Method", "0"), ("Assert", "code=500"), ("Return", "data"), ("IsServer", "1"));
            var cases = App.Get<Cases>("Case/GetCase?ukid=" + ukid);
            Assert.Equal(name, cases.Name);
            Assert.Equal(2, cases.IndexT);
            Assert.Equal(Method.GET, cases.RequestMethod);
            Assert.True(cases.IsServer);
            Assert.Contains(name, App.Get("Case/Index?taskukid=" + task));
        }

        [Fact]
        public void MockServiceAnswersAndRecordsTheBody()
        {
            var name = App.Unique("mock");
            var task = App.NewTask(name, "{\"m\":1}", past);
            // This is a server case: the mock at api/test/ plus its URL answers with its Return
            // text.
            App.NewCase(task, 0, name, "", "", "{\"code\":\"200\"}", true);
            var before = new StatisticsBLL().GetStatistics()["caseresult"];

            // The body that is sent gets stored, not echoed; the reply is the server case's Return
            // value.
            Assert.Equal("{\"code\":\"200\"}", App.Post("api/test/" + name, new StringContent("body" + name)));
            // An unknown name gets the not-found text and, as the count below shows, adds no
            // result row.
            Assert.Equal("测试服务不存在", App.Post("api/test/" + name + "unknown", new StringContent("body" + name)));
            Assert.Equal(before + 1, new StatisticsBLL().GetStatistics()["caseresult"]);
            Assert.Contains("body" + name, App.Get("Result/Index?taskukid=" + task));
        }

        [Fact]
        public void ResultPageListsOnlyTheChosenCaseAndItsLinksKeepIt()
        {
            var name = App.Unique("result");
            var task = App.NewTask(name, "{\"m\":1}", past);
            var first = App.NewCase(task, 0, name + "a", "", "", "a", true);
            App.NewCase(task, 1, name + "b", "", "", "b", true);
            // Each mock call stores its body as a result of the matching case.
            App.Post("api/test/" + name + "a", new StringContent("first" + name));
            App.Post("api/test/" + name + "b", new StringContent("second" + name));

            var page = App.Get("Result/Index?p=1&casesukid=" + first);
            Assert.Contains("first" + name, page);
            Assert.DoesNotContain("second" + name, page);
            // Pager links carry the case filter, and the ampersand appears HTML-encoded as &amp;.
            Assert.Contains("?p=1&amp;casesukid=" + first, page);
            Assert.Contains("?p=1&amp;taskukid=" + task, App.Get("Result/Index?taskukid=" + task));
            new CaseResultBLL().QueryCaseresult(1, 100, out var taskCount, long.Parse(task));
            // A 0 in the task slot, together with the case ukid, counts only that case's result.
            new CaseResultBLL().QueryCaseresult(1, 100, out var caseCount, 0, long.Parse(first));
            // There are two results for the task and one for the first case.
            Assert.Equal((2, 1), (taskCount, caseCount));
        }
    }
}
