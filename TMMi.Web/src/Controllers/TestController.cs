/*
 * Endpoint that answers POST api/test/{path}. It reads the whole request body as UTF-8, looks up a
 * case by the path, logs the body as a CaseResult marked true, and returns that case's ReturnValue
 * as the response text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using TelviLor.TMMi.Bll;
using TelviLor.TMMi.Comm;
using TelviLor.TMMi.Model;

namespace TMMi.Web.Controllers
{
    public class TestController : Controller
    {
        [HttpPost]
        [Route("api/test/{path?}")]
        public string Index(string path)
        {
            // The body is read one byte at a time until ReadByte returns -1 at the end of the
            // stream. Decoding the whole buffer once keeps multi-byte UTF-8 characters intact.
            List<byte> list = new List<byte>();
            while (true)
            {
                var i = Request.Body.ReadByte();
                if (i < 0)
                    break;
                list.Add((byte)i);
            }
            var str = Encoding.UTF8.GetString(list.ToArray());
            // Here the path is used as the case key through the string overload of GetCases. If no
            // case is found, a fixed message comes back and no result is recorded.
            var cases = new CasesBLL().GetCases(path);
            if (cases == null)
                return "测试服务不存在";
            // The logged result has Consuming 0 and an empty assertion, so it records the incoming
            // request rather than checking it.
            new CaseResultBLL().InsertCaseresult(new CaseResult()
            {
                CaseResultUkid = Snowflake.Instance(0, -1).GetId().ToString(),
                Assertion = "",
                CaseUkid = cases.CaseUkid,
                Consuming = 0,
                Content = str,
                OffsetTime = SystemDateTime.GeDateTime,
                Result = true,
                ReturnValue = ""
            });
            return cases.ReturnValue;
        }
    }

}
