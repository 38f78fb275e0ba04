/*
 * Periodically matches stored tasks to in-memory HTTP actions. The constructor registers GetTasks
 * with a TMMiScheduler at the given interval. Each run reads up to 10000 tasks and loads each
 * task's case data. It then either adds the task to the static runTasks list or updates the
 * existing entry, starting or stopping its HttpAction according to the task's Status and
 * OffsetTime.
 */
using TelviLor.TMMi.Scheduler;
using System;
using System.Collections.Generic;
using System.Linq;
using TelviLor.TMMi.Dal;
using TelviLor.TMMi.Model;
using log4net;
namespace TelviLor.TMMi.Bll
{
    public class TestStarup
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TestStarup));
        /// <summary>
        /// Shared by every TestStarup instance and matched by TaskUkid; this class adds entries but
        /// never removes them, so a task stays tracked after it stops.
        /// </summary>
        public static List<RunTask> runTasks = new List<RunTask>();
        IScheduler scheduler = new TMMiScheduler();
        public TestStarup(TimeSpan timeSpan)
        {          
            scheduler.Schedule(timeSpan, GetTasks);
        }

        void GetTasks()
        {
            var taskBll = new TaskBLL();
            var pagecount = 0;
            // TaskBLL.QueryTask maps page 0 to the first page, so tasks beyond the first 10000 are
            // never seen.
            var taskList = taskBll.QueryTask(0, 10000, out pagecount);
            foreach (var item in taskList)
            {
                // TaskUkid must parse as a long; otherwise long.Parse throws and the remaining
                // tasks in this run are skipped.
                var task = taskBll.GetTaskCase(long.Parse(item.TaskUkid));
                HttpAction httpAction = new HttpAction();
                httpAction.TaskCase = task;
                RunTask runTask = runTasks.FirstOrDefault(o => o.TaskCase.CurrentTask.TaskUkid == item.TaskUkid);
                RunTask newTask = new RunTask
                {
                    Action = httpAction,
                    EnvironmentUkid = item.EnvironmentUkid,
                    ProjectUkid = item.ProjectUkid,
                    TaskCase = task
                };
                // A task seen for the first time is tracked even when it is not started, so later
                // runs reach the else branch and can start it.
                if (runTask == null)
                {
                    //启动未开始的任务
                    if (newTask.TaskCase.CurrentTask.Status == 1 && task.CurrentTask.OffsetTime > DateTime.Now)
                    {
                        Console.WriteLine($"{task.CurrentTask.TaskUkid}.启动任务");
                        log.Debug($"{task.CurrentTask.TaskUkid}.启动任务");
                        newTask.Action.Run();
                    }
                  
                    Console.WriteLine($"{task.CurrentTask.TaskUkid}.加入任务");
                    log.Debug($"{task.CurrentTask.TaskUkid}.加入任务");
                    runTasks.Add(newTask);
                }
                else
                {
                    //任务已经被管理
                    runTask.Action.TaskCase = task;
                    //任务启动
                    if (task.CurrentTask.OffsetTime > DateTime.Now && !runTask.Action.RunStatus && task.CurrentTask.Status == 1)
                    {
                        Console.WriteLine($"{task.CurrentTask.TaskUkid}.任务被启动");
                        log.Debug($"{task.CurrentTask.TaskUkid}.任务被启动");
                        runTask.Action.Run();
                    }
                    //任务到期停止
                    if (task.CurrentTask.OffsetTime < DateTime.Now && runTask.Action.RunStatus)
                    {
                        log.Debug($"{task.CurrentTask.TaskUkid}.任务到期停止");
                        runTask.Action.Stop();
                    }
                    //任务停止
                    if (task.CurrentTask.Status == 0 && runTask.Action.RunStatus)
                    {
                        log.Debug($"{task.CurrentTask.TaskUkid}.任务被停止");
                        runTask.Action.Stop();
                    }
                }
            }
        }
    }
}
