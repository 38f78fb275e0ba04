/*
 * MVC controller for project environments. It lists them as a view or as JSON, flips an
 * environment's status, fetches one as JSON, and saves a posted form as an insert or an update.
 * The alias on the last using makes Environment mean the model type, because importing System
 * would otherwise also bring in System.Environment. Each action uses a fresh EnvironmentBLL. An
 * EnvironmentUkid of "0" in the form selects insert.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using TelviLor.TMMi.Bll;
using TelviLor.TMMi.Comm;
using TelviLor.TMMi.Model;
using Environment = TelviLor.TMMi.Model.Environment;

namespace TMMi.Web.Controllers
{
    public class EnvironmentController : Controller
    {
        public IActionResult Index(long? ukid)
        {
            var bll = new EnvironmentBLL();
            int count = 0;
            // Convert.ToInt64 turns a null ukid into 0, so a request without ukid passes 0 as the
            // filter. The Environment action below repeats this page-0, size-1000 query but
            // returns JSON.
            var list = bll.QueryEnvironment(0, 1000, out count,  Convert.ToInt64(ukid));
            return View(list);
        }

        public IActionResult Environment(long? ukid)
        {
            var bll = new EnvironmentBLL();
            int count = 0;
            var list = bll.QueryEnvironment(0, 1000, out count, Convert.ToInt64(ukid));
            return Json(list);
        }

        public IActionResult EnvironmentStatus(long ukid)
        {
            var bll = new EnvironmentBLL();
            var environment = bll.GetEnvironment(ukid);
            // The toggle maps status 1 to 0 and every other value to 1, so both 0 and 2 become 1.
            // The whole loaded record is then written back.
            if (environment.Status == 1)
                environment.Status = 0;
            else
                environment.Status = 1;
            bll.UpdateEnvironment(environment);
            return Json(new
            {
                Result = true,
            });
        }

        public IActionResult GetEnvironment(long environmentukid)
        {
            var bll = new EnvironmentBLL();
            var environment = bll.GetEnvironment(environmentukid);
            return Json(environment);
        }


        [HttpPost]
        public IActionResult AddEnvironment()
        {
            var bll = new EnvironmentBLL();
            var environmentUkid = Request.Form["EnvironmentUkid"];
            // long.Parse and bool.Parse throw if these fields are missing or malformed. Status
            // must parse as a boolean such as "true" or "False", and it is stored as 1 or 0.
            var projectUkid= long.Parse(Request.Form["ProjctUkid"]);
            var environmentName = Request.Form["EnvironmentName"].ToString();
            var status = bool.Parse(Request.Form["Status"].ToString());
            var httpUrl = Request.Form["HttpUrl"].ToString();
            // A value of "0" creates a new environment keyed by a Snowflake id. Both paths store
            // UserId 0 and keep the project id as the text of the parsed long.
            if (environmentUkid== "0")
            {
                var snow = Snowflake.Instance(0, -1);
                bll.InsertEnvironment(new Environment()
                {
                    Name = environmentName,
                    ProjectUkid = projectUkid.ToString(),
                    EnvironmentUkid = snow.GetId().ToString(),
                    Status = status ? 1 : 0,
                    UserId = 0,
                    HttpUrl= httpUrl
                });
            }
            else
            {
                bll.UpdateEnvironment(new Environment()
                {
                    Name = environmentName,
                    ProjectUkid = projectUkid.ToString(),
                    EnvironmentUkid = environmentUkid,
                    Status = status ? 1 : 0,
                    UserId = 0,
                    HttpUrl = httpUrl
                });
            }
            return Json(new
            {
                Result = true,
            });
        }
    }
}
