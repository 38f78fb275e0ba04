/*
 * JSON helpers for test cases: reading one value by JSON path, turning an h/m/s object into a
 * TimeSpan, and filling €-delimited placeholders in case text from earlier case results or from
 * random numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TelviLor.TMMi.Comm
{
    public class ValueUtil
    {
        public static string GetValue(string content, string jsonPath)
        {
            // The content must be a JSON object, and a path that matches nothing yields null, so
            // the ToString call then throws.
            JObject jo = JObject.Parse(content);            
            return ((string)jo.SelectToken(jsonPath)).ToString();
        }
        /// <summary>
        /// 根据时时分秒的字符串 获取TimeSpan
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static TimeSpan GetTimeSpan(string content)
        {
            // Missing h, m or s count as 0, so {"h":1,"s":30} gives 01:00:30, and any parse or
            // conversion error returns 10 minutes instead.
            try
            {
                dynamic time = JsonConvert.DeserializeObject(content);
                var hour = time.h == null ? 0 : Convert.ToInt32(time.h);
                var minute= time.m == null ? 0 : Convert.ToInt32(time.m);
                var second= time.s == null ? 0 : Convert.ToInt32(time.s);
                return new TimeSpan(hour, minute, second);
            }
            catch (Exception)
            {
                return new TimeSpan(0, 10, 0);
            }
            
        }
        public static string RegexResut(string casecontent,Dictionary<int,string> caseresult)
        {
            Regex r = new Regex("€.*?€");
            MatchCollection mc = r.Matches(casecontent);
            foreach (Match mh in mc)
            {
                string content = mh.Value;
                string[] texts = content.Replace("€", "").Split('.');                
                if (texts[0]!="$") {
                    // For €2.data.id€ the case number is 2 and the path is data.id, read from the
                    // JSON in caseresult[2]; a missing key or a non-numeric first part throws.
                    int casenum = int.Parse(texts[0]);
                    string valuepath = content.Replace("€", "").Substring(texts[0].Length + 1);
                    string value = (string)JObject.Parse(caseresult[casenum]).SelectToken(valuepath);
                   // Replace swaps every copy of the placeholder at once.
                   casecontent = casecontent.Replace(content,value .ToString());
                }
                else {
                    //获取随机数
                    if (texts[1] == "random") {
                        // The placeholder $.random.int becomes a non-negative random integer, and
                        // every other $ placeholder gets a fixed text.
                        Random r2 = new Random();
                        if (texts[2] == "int") {
                            casecontent=casecontent.Replace(content,r2.Next().ToString());
                        }
                    }
                    casecontent = casecontent.Replace(content,"code9990");
                }
            }          
            return casecontent;
        }
    }
}
