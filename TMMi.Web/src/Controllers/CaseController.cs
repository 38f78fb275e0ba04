/*
 * MVC controller for test cases. It lists the cases of a task as a view, returns one case as JSON,
 * and saves a posted form as a new case or as an update to an existing one. Each action creates
 * its own CasesBLL, so no state is shared between requests here. The form field CaseUkid decides
 * between insert and update.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using TelviLor.TMMi.Bll;
using TelviLor.TMMi.Comm;
using TelviLor.TMMi.Model;

namespace TMMi.Web.Controllers
{
    public class CaseController : Controller
    {
        public IActionResult Index(long taskukid = 0)
        {
            var bll = new CasesBLL();
            int count = 0;
            // The query asks for page 0 with a size of 1000. The out count is filled but not used,
            // so the view gets only that one page. A missing taskukid binds to 0.
            var list = bll.QueryCases(0, 1000, out count, taskukid);
            return View(list);
        }

        public IActionResult GetCase(long ukid)
        {
            var bll = new CasesBLL();
            var cases = bll.GetCases(ukid);
            return Json(cases);
        }


        [HttpPost]
        public IActionResult AddCase()
        {
            var bll = new CasesBLL();
            var taskukid = Request.Form["TaskUkid"];
            var name = Request.Form["CaseName"];
            var caseukid = Request.Form["CaseUkid"];
            var indexT = Request.Form["IndexT"];
            var content = Request.Form["Content"];
            var url = Request.Form["URL"];
            var assert = Request.Form["Assert"];
            var retur = Request.Form["Return"];
            var method = Request.Form["Method"];
            var server = Request.Form["IsServer"];
            // Only a CaseUkid of exactly "0" means a new case. Any other value, including an empty
            // field, takes the update path and is used as the key.
            if (caseukid == "0")
            {
                // A new case gets a string key from the Snowflake generator. IndexT and Method go
                // through int.Parse, so a missing or non-numeric field throws before anything is
                // stored. IsServer is true only when the field is exactly "1".
                var snow = Snowflake.Instance(0, -1);
                bll.InsertCases(new Cases()
                {
                    CaseUkid = snow.GetId().ToString(),
                    Assertion = assert,
                    Content = content,
                    CreateTime = SystemDateTime.GeDateTime,
                    IndexT = int.Parse(indexT),
                    Name = name,
                    ReturnValue = retur,
                    TaskUkid = taskukid,
                    RequestMethod=(Method)int.Parse(method),
                    IsServer=server=="1"?true:false,
                    URL=url
                });
            }
            else
            {
                // The update builds a complete Cases object from the form, so every field is
                // overwritten. CreateTime is set from DateTime.Now here, while the insert path
                // uses SystemDateTime.GeDateTime.
                bll.UpdateCases(new Cases()
                {
                    CaseUkid = caseukid,
                    Assertion = assert,
                    Content = content,
                    CreateTime = DateTime.Now.ToLocalTime(),
                    IndexT = int.Parse(indexT),
                    Name = name,
                    ReturnValue = retur,
                    TaskUkid = taskukid,
                    RequestMethod = (Method)int.Parse(method),
                    URL = url,
                    IsServer = server == "1" ? true : false
                });
            }
            // The return values of InsertCases and UpdateCases are not checked, so any call that
            // completes without throwing answers Result true.
            return Json(new
            {
                Result = true,
            });
        }
    }
}
