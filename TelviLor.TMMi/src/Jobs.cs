/*
 * Fills the user table with ids from five Snowflake instances. The constructor schedules Insert on
 * a new TMMiScheduler two seconds out. Each Insert call bumps a shared counter and starts a
 * background task that builds 5000 users, each from five fresh ids. That task inserts the users
 * one by one through UserBLL and prints any id that comes out negative. Insert returns as soon as
 * the task has started.
 */
using System;
using Dapper;
using TelviLor.TMMi.Bll;
using TelviLor.TMMi.Comm;
using TelviLor.TMMi.Dal;
using TelviLor.TMMi.Model;
using TelviLor.TMMi.Scheduler;
using System.Threading.Tasks;
using TelviLor.TMMi;


namespace TelviLor.TMMi
{
    public class Jobs
    {
        /// <summary>
        /// Counts Insert calls. The background task reads this field when it prints, not when it
        /// starts, so a later Insert can change the second printed value.
        /// </summary>
        int i = 0;
        public Jobs()
        {
            var clockJob = new TMMiScheduler();
            clockJob.Schedule(TimeSpan.FromSeconds(2), Insert);
        }
        public void Insert()
        {
            UserBLL userbll = new UserBLL();
            i++;
            System.Threading.Tasks.Task t1 = new System.Threading.Tasks.Task(new Action(() =>
            {
                Console.WriteLine(i);
                for (int j = 0; j < 5000; j++)
                {
                    Task<long> t1_1 = new Task<long>(() =>
                    {
                        return Snowflake.Instance(0, -1).GetId();
                    });

                    t1_1.Start();
                    // Each of the first four ids is made in its own task, but .Result blocks right
                    // away, so the four ids are generated one after another.
                    var uid1 = t1_1.Result;
                    Task<long> t1_2 = new Task<long>(() =>
                    {
                        return Snowflake.Instance(1, -1).GetId();
                    });
                    t1_2.Start();
                    var uid2 = t1_2.Result;

                    Task<long> t1_3 = new Task<long>(() =>
                    {
                        return Snowflake.Instance(2, -1).GetId();
                    });
                    t1_3.Start();
                    var uid3 = t1_3.Result;

                    Task<long> t1_4 = new Task<long>(() =>
                    {
                       return Snowflake.Instance(3, -1).GetId();
                    });
                    t1_4.Start();
                    var uid4 = t1_4.Result;

                    var uid5 = Snowflake.Instance(4, -1).GetId();
                    userbll.InsertUser(new User()
                    {
                        UserId = uid1.ToString(),
                        Name = uid2.ToString(),
                        Department = uid3.ToString(),
                        Password = uid4.ToString(),
                        UserName = uid5.ToString(),
                        Status = 2
                    });
                    // Each call inserts 5000 users, so three calls add 15000 rows. The checks
                    // below only print negative ids and never stop the loop.
                    if (uid1 < 0)
                    {
                        Console.WriteLine(uid1);
                    }
                    if (uid2 < 0)
                    {
                        Console.WriteLine(uid2);
                    }
                    if (uid3 < 0)
                    {
                        Console.WriteLine(uid3);
                    }
                    if (uid4 < 0)
                    {
                        Console.WriteLine(uid4);
                    }
                    if (uid5 < 0)
                    {
                        Console.WriteLine(uid5);
                    }
                }
                Console.WriteLine(i);
            }));
            t1.Start();
            return;
        }
    }
}
