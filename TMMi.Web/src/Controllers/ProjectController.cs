/*
 * MVC controller for projects that follows the same pattern as the other controllers. It lists
 * projects as a view or as JSON, flips a project's status, returns one project, and inserts or
 * updates from a posted form. An id of "0" selects insert. Every action creates its own
 * ProjectBLL.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using TelviLor.TMMi.Bll;
using TelviLor.TMMi.Comm;
using TelviLor.TMMi.Model;

namespace TMMi.Web.Controllers
{
    public class ProjectController : Controller
    {
        public IActionResult Index()
        {
            var bll = new ProjectBLL();
            int count = 0;
            var list = bll.QueryProject(0, 1000, out count);
            return View(list);
        }

        public JsonResult Project()
        {
            var bll = new ProjectBLL();
            int count = 0;
            var list = bll.QueryProject(0, 1000, out count);
            return Json(list);
        }

        public IActionResult ProjectStatus(long ukid)
        {
            var bll = new ProjectBLL();
            var project=bll.GetProject(ukid);
            // Status 1 becomes 0 and any other value becomes 1. The loaded project is then saved
            // whole.
            if (project.Status == 1)
                project.Status = 0;
            else
                project.Status = 1;
            bll.UpdateProject(project);
            return Json(new
            {
                Result = true,
            });
        }

        [HttpGet]
        public IActionResult GetProject(long ukid)
        {
            var bll = new ProjectBLL();
            var project = bll.GetProject(ukid);
            return Json(project);
        }

        [HttpPost]
        public IActionResult AddProject()
        {
            var bll = new ProjectBLL();
            // The id stays a raw form value for the "0" check. On update it passes through
            // long.Parse, so a non-numeric id throws and leading zeros are dropped: "007" is
            // stored as "7".
            var projectUkid=Request.Form["ProjctUkid"];
            var projectName = Request.Form["ProjectName"].ToString();
            var status =bool.Parse( Request.Form["Status"].ToString());
            // An insert gets a fresh Snowflake key, and both paths store UserId "0".
            if (projectUkid== "0")
            {
                var snow = Snowflake.Instance(0, -1);
                bll.InsertProject(new Project()
                {
                    Name = projectName,
                    ProjectUkid = snow.GetId().ToString(),
                    Status = status ? 1 : 0,
                    UserId = "0"
                });
            }
            else
            {
                bll.UpdateProject(new Project()
                {
                    Name = projectName,
                    ProjectUkid = long.Parse(projectUkid).ToString(),
                    Status = status ? 1 : 0,
                    UserId = "0"
                });
            }
            return Json(new {
                Result = true,
            });
        }
    }
}
