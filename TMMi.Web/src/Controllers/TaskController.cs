/*
 * MVC controller for scheduled tasks. Index lists tasks and fills in each one's next run time from
 * the shared in-memory list TestStarup.runTasks, which the other actions do not read. The Task
 * action returns the same page as JSON. TaskStatus flips a task's status. GetTask returns a task
 * together with its cases. AddTask inserts or updates from a posted form.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using TelviLor.TMMi.Bll;
using TelviLor.TMMi.Comm;
using TelviLor.TMMi.Model;

namespace TMMi.Web.Controllers
{
    public class TaskController : Controller
    {
        public IActionResult Index(long userid=0,long proukid=0,long envirukid=0)
        {
            var bll = new TaskBLL();
            int count = 0;
            var list = bll.QueryTask(0,1000,out count, userid,proukid,envirukid);
            // Each listed task is matched by TaskUkid against the running schedule entries. If
            // there are duplicates, the first match wins. A task with no running entry keeps the
            // NextTimeOffset it was loaded with.
            foreach (var t in list)
            {
                var runTask = TestStarup.runTasks.FirstOrDefault(o => o.TaskCase.CurrentTask.TaskUkid == t.TaskUkid);
                if (runTask != null)
                {
                    t.NextTimeOffset = runTask.Action.NexTimeOffset;
                }
            }
            return View(list);
        }

        public IActionResult Task(long userid = 0, long proukid = 0, long envirukid = 0)
        {
            var bll = new TaskBLL();
            int count = 0;
            var list = bll.QueryTask(0, 1000, out count, userid, proukid, envirukid);
            return Json(list);
        }

        public IActionResult TaskStatus(long ukid)
        {
            var bll = new TaskBLL();
            // GetTaskCase returns a wrapper, and only its CurrentTask is flipped and saved. Status
            // 1 becomes 0, and every other value becomes 1.
            var task = bll.GetTaskCase( ukid);
            if (task.CurrentTask.Status == 1)
                task.CurrentTask.Status = 0;
            else
                task.CurrentTask.Status = 1;
            bll.UpdateTask(task.CurrentTask);
            return Json(new
            {
                Result = true,
            });
        }

        public IActionResult GetTask(long taskukid)
        {
            var bll = new TaskBLL();
            var task = bll.GetTaskCase( taskukid);
            return Json(task);
        }


        [HttpPost]
        public IActionResult AddTask()
        {
            var bll = new TaskBLL();
            var taskUkid = Request.Form["TaskUkid"];
            var proUkid = Request.Form["ProjctUkid"];
            var envirUkid = Request.Form["EnvironmentUkid"];
            // bool.Parse and, further down, Convert.ToDateTime both throw on text they cannot
            // parse. OffsetTime is read as a date and time string.
            var status = bool.Parse(Request.Form["Status"].ToString());
            var version = Request.Form["Version"].ToString();
            var taskName = Request.Form["TaskName"].ToString();
            var offsetTime = Request.Form["OffsetTime"].ToString();
            var operation = Request.Form["Operation"].ToString();
            // A TaskUkid of "0" creates the task with a Snowflake key. The project and environment
            // ids are stored as the raw form strings.
            if (taskUkid == "0")
            {
                var snow = Snowflake.Instance(0, -1);
                bll.InsertTask(new Task()
                {
                    TaskUkid = snow.GetId().ToString(),
                    ProjectUkid = proUkid,
                    EnvironmentUkid = envirUkid,
                    Name = taskName,
                    OffsetTime = Convert.ToDateTime(offsetTime),
                    Status = status ? 1 : 0,
                    UserId = 0,
                    Operation = operation,
                    Version = version,
                });
            }
            else
            {
                // The update replaces every field from the form and resets UserId to 0.
                bll.UpdateTask(new Task()
                {
                    TaskUkid = taskUkid,
                    EnvironmentUkid = envirUkid,
                    ProjectUkid = proUkid,
                    Name = taskName,
                    OffsetTime = Convert.ToDateTime(offsetTime),
                    Status = status ? 1 : 0,
                    UserId = 0,
                    Operation = operation,
                    Version = version,
                });
            }
            return Json(new
            {
                Result = true,
            });
        }
    }
}
