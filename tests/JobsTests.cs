/*
 * Clears the users, starts Jobs with the console captured, and waits six seconds. It then checks
 * that each new user row holds positive, distinct numeric values in all five fields, and that
 * nothing printed "Exception".
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using TelviLor.TMMi;
using TelviLor.TMMi.Bll;
using TelviLor.TMMi.Dal;
using Xunit;

namespace TMMi.Tests
{
    /// <summary>
    /// Jobs never stops inside its process, so the README runs this class alone, after the rest.
    /// </summary>
    public class JobsTests
    {
        [Fact]
        public void JobsInsertsUsersWithDistinctPositiveIds()
        {
            new UserDAL().DeleteUser();
            var output = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(output));
            new Jobs();
            Thread.Sleep(6000);

            // The user with id "0" is the row that DeleteUser keeps, as LibraryTests shows, so it
            // is left out here.
            var users = new UserBLL().QueryUser(1, 1000000, out var count).Where(o => o.UserId != "0").ToList();
            Assert.NotEmpty(users);
            var ids = users.SelectMany(o => new[] { o.UserId, o.Name, o.Department, o.Password, o.UserName }).Select(long.Parse).ToList();
            Assert.All(ids, id => Assert.True(id > 0));
            Assert.Equal(ids.Count, ids.Distinct().Count());
            Assert.DoesNotContain("Exception", output.ToString());
        }
    }
}
