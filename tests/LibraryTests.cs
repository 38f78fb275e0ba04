/*
 * Calls the BLL and DAL classes directly, with no page in between. Users are wiped, inserted,
 * renamed, paged and wiped again. A header is inserted under a random key and then updated. The
 * statistics counters are read before and after inserting one linked project, task, case and
 * failed result.
 */
using System;
using System.Linq;
using TelviLor.TMMi.Bll;
using TelviLor.TMMi.Comm;
using TelviLor.TMMi.Dal;
using TelviLor.TMMi.Model;
using Xunit;

namespace TMMi.Tests
{
    /// <summary>
    /// Library calls that no page makes, against the database that appsettings.json names.
    /// </summary>
    public class LibraryTests
    {
        [Fact]
        public void UsersAreInsertedUpdatedListedAndDeleted()
        {
            var bll = new UserBLL();
            var dal = new UserDAL();
            dal.DeleteUser();
            bll.InsertUser(new User { UserId = "0", Name = "admin" });
            // Snowflake masks datacenter -1 to 31, so these ids come from the generator for worker
            // 0 and datacenter 31.
            var user = new User { UserId = Snowflake.Instance(0, -1).GetId().ToString(), Name = "user", UserName = "name", Password = "password", Department = "department", Status = 1 };
            Assert.Equal(1, bll.InsertUser(user));
            user.Name = "renamed";
            bll.UpdateUser(user);

            Assert.Equal("renamed", dal.GetUser(long.Parse(user.UserId)).Name);
            var list = bll.QueryUser(1, 10, out var count);
            // There are two rows: the admin row "0" and the user just added.
            Assert.Equal(2, count);
            Assert.Contains(list, o => o.UserId == user.UserId && o.Name == "renamed");
            dal.DeleteUser();
            Assert.Null(dal.GetUser(long.Parse(user.UserId)));
            // DeleteUser removes the user but leaves the row with id 0.
            Assert.NotNull(dal.GetUser(0));
        }

        [Fact]
        public void HeadersAreInsertedListedAndUpdated()
        {
            var bll = new HeaderBLL();
            var key = Guid.NewGuid().ToString("N");
            Assert.Equal(1, bll.InsertHeader(new Header { CaseUkid = 7, Key = key, Value = "first" }));
            // A page of 100000 rows takes in every header, and the random key picks out the new
            // one.
            var header = bll.QueryHeader(1, 100000, out var count).Single(o => o.Key == key);
            Assert.Equal("first", header.Value);

            header.Value = "second";
            bll.UpdateHeader(header);
            Assert.Equal("second", new HeaderDAL().GetHeader(header.HeaderUkid).Value);
        }

        [Fact]
        public void StatisticsCountAndAnalyseNewRows()
        {
            var bll = new StatisticsBLL();
            var before = bll.GetStatistics();
            var name = Guid.NewGuid().ToString("N");
            // One id serves as the ukid of all four rows, so the task, the case and the result
            // point at each other and at the project.
            var ukid = Snowflake.Instance(0, -1).GetId().ToString();
            new ProjectBLL().InsertProject(new Project { ProjectUkid = ukid, Name = name, UserId = "0", Status = 1 });
            new TaskBLL().InsertTask(new Task { TaskUkid = ukid, Name = name, ProjectUkid = ukid, EnvironmentUkid = ukid, OffsetTime = new DateTime(2020, 1, 1) });
            new CasesBLL().InsertCases(new Cases { CaseUkid = ukid, Name = name, TaskUkid = ukid, URL = name, CreateTime = DateTime.Now });
            // A false Result is expected to raise "errresult" as well as "caseresult".
            new CaseResultBLL().InsertCaseresult(new CaseResult { CaseResultUkid = ukid, CaseUkid = ukid, Result = false, OffsetTime = SystemDateTime.GeDateTime });

            var after = bll.GetStatistics();
            foreach (var key in new[] { "project", "cases", "caseresult", "errresult" })
            {
                Assert.Equal(before[key] + 1, after[key]);
            }
            // The case analysis is keyed by the day as a "yyyy-MM-dd" string, and it must show a
            // failure for today.
            Assert.Contains(bll.GetCaseAnalyzes(), o => o.Date == SystemDateTime.GeDateTime.ToString("yyyy-MM-dd") && o.Fail > 0);
            Assert.Contains(bll.GetTaskAnalyzes(), o => o.Name == name && o.Fail == 1);
        }
    }
}
