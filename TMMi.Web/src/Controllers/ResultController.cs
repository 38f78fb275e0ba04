/*
 * Shows case results one page at a time, with up to 100 per page, filtered by task and case ids.
 * The view gets the page count, the current index and a query-string suffix for building paging
 * links.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using TelviLor.TMMi.Bll;
using TelviLor.TMMi.Model;

namespace TMMi.Web.Controllers
{
    public class ResultController : Controller
    {
        public IActionResult Index(long taskukid = 0, long casesukid = 0)
        {
            var bll = new CaseResultBLL();
            int count = 0;
            int pagesize = 100;
            int index = 0;
            if (!string.IsNullOrEmpty(Request.Query["p"]))
                index = int.Parse(Request.Query["p"]);
            var list = bll.QueryCaseresult(index, pagesize, out count, taskukid,casesukid);
            // Integer division gives the page count: 250 results give 3, and 0 results give 1.
            ViewData["pagesize"] = count / pagesize + 1;
            ViewData["index"] = index;
            ViewData["classukid"] = "";
            // The suffix adds only the filters that are present in the raw query string, in the
            // form "&casesukid=…&taskukid=…".
            if (!string.IsNullOrEmpty(Request.Query["casesukid"]))
            {
                ViewData["classukid"] = "&casesukid="+Request.Query["casesukid"];
            }
            if (!string.IsNullOrEmpty(Request.Query["taskukid"]))
            {
                ViewData["classukid"] += "&taskukid="+Request.Query["taskukid"];
            }

            return View(list);
        }
    }
}
