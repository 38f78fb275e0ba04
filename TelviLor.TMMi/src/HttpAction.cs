/*
 * Runs the HTTP test cases of one task and stores a CaseResult for each. Run executes the cases
 * once straight away, then hands RunTask to a TMMiScheduler with a span taken from the task's
 * Operation. Stop clears that scheduler, and NexTimeOffset reports its next time. RunTask sends
 * the non-server cases in IndexT order, one after another, through a single HttpClient. It checks
 * each response against the case's assertion and inserts a result whether the call succeeded or
 * threw.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using log4net;
using TelviLor.TMMi.Bll;
using TelviLor.TMMi.Comm;
using TelviLor.TMMi.Model;
using TelviLor.TMMi.Scheduler;

namespace TelviLor.TMMi
{
    public class HttpAction
    {
        private HttpClient client = new HttpClient();
        public TaskCaseDto TaskCase { get; set; }
        private IScheduler scheduler = new TMMiScheduler();

        public bool RunStatus { get; set; }
        public DateTimeOffset NexTimeOffset
        {
            get
            {
                return scheduler.NextTime;
            }
        }

        public HttpAction()
        {
            // Bodies larger than 256000 bytes cannot be buffered, so a case with such a response
            // ends in the catch block and is stored as failed.
            client.MaxResponseContentBufferSize = 256000;
            client.DefaultRequestHeaders.Add("User-Agent", "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/36.0.1985.143 Safari/537.36 TelviLor/001");
        }
        public void Run()
        {
            RunTask();
            // TaskCase must be set before Run, since both this line and RunTask read it. The first
            // run is not awaited, so it may still be sending when the schedule is made.
            scheduler.Schedule(ValueUtil.GetTimeSpan(TaskCase.CurrentTask.Operation), RunTask);
            RunStatus = true;
        }
        public void Stop()
        {
            scheduler.Clear();
            RunStatus = false;
        }
        private async void RunTask()
        {
            // Cases flagged IsServer are skipped, and sorting by IndexT fixes the order: cases
            // with IndexT 3, 1 and 2 are sent as 1, 2, 3. Each case is awaited before the next one
            // starts.
            var cases = TaskCase.Cases.Where(o => !o.IsServer).OrderBy(o => o.IndexT).ToList();
            if (cases != null)
            {
                foreach (var item in cases)
                {
                    var caseresult = new CaseResult();
                    caseresult.CaseUkid = item.CaseUkid;
                    caseresult.CaseResultUkid = Snowflake.Instance(0, -1).GetId().ToString();
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    string data = string.Empty;
                    // Each case sends its own request, so its headers are not left on the shared
                    // client for later cases and runs.
                    var request = new HttpRequestMessage();
                    try
                    {
                        string content = item.Content;
                        // The body passes through ValueUtil.RegexResut together with the stored
                        // result content for this case's task. TaskUkid must parse as a long,
                        // otherwise the case fails in the catch block.
                        content = ValueUtil.RegexResut(content, new CaseResultBLL().GetResultContent(long.Parse(item.TaskUkid)));
                        if (item.RequestMethod == Method.POST)
                        {
                            request.Content = new StringContent(content);
                        }
                        if (item.Headers != null)
                        {
                            foreach (var header in item.Headers)
                            {
                                // A content header such as Content-Type replaces the body's own.
                                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                                {
                                    request.Content.Headers.Remove(header.Key);
                                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                                }
                            }
                        }
                        if (item.RequestMethod == Method.POST)
                        {
                            request.Method = HttpMethod.Post;
                            request.RequestUri = new Uri(item.URL);
                            // Only the GET branch below calls EnsureSuccessStatusCode. Here a
                            // non-success reply is still read and judged by its assertion.
                            var result = await client.SendAsync(request);
                            var datares = await result.Content.ReadAsByteArrayAsync();
                            // A body with Content-Encoding gzip is inflated here and read as
                            // UTF-8; any other body is decoded from its bytes as UTF-8 directly.
                            if (result.Content.Headers.ContentEncoding.Contains("gzip"))
                            {
                                using (var ms1 = new MemoryStream(datares))
                                {
                                    using (var zip = new StreamReader(new GZipStream(ms1, CompressionMode.Decompress), Encoding.UTF8))
                                    {
                                        data = zip.ReadToEnd();
                                    }
                                }
                            }
                            else
                            {
                                data = Encoding.UTF8.GetString(datares);
                            }
                        }
                        else
                        {
                            // Every method other than POST goes out as GET, the default method of
                            // HttpRequestMessage, with the case's Content appended after '&'. URL
                            // is therefore expected to carry a query already: a URL ending in ?a=1
                            // with Content b=2 becomes ...?a=1&b=2.
                            request.RequestUri = new Uri(item.URL + "&" + item.Content);
                            data = await (await client.SendAsync(request)).EnsureSuccessStatusCode().Content.ReadAsStringAsync();
                        }
                        //获取断言值
                        var assertion = item.Assertion.Split('=');
                        // An assertion has the form key=value, so code=200 splits into code and
                        // 200. Without '=', both halves become false, and any parts after the
                        // second are ignored.
                        if (assertion.Length < 2)
                        {
                            assertion = new string[2] { "false", "false" };
                        }
                        Console.WriteLine($"{item.TaskName}.{item.Name}执行完成");
                        var assertionvalue = assertion[1];

                        // The value ValueUtil.GetValue finds under the key in the response is
                        // compared with the expected value after lowering both, so OK matches ok.
                        caseresult.Result = ValueUtil.GetValue(data, assertion[0]).ToLower() == assertionvalue.ToLower();
                        caseresult.Content = data;
                        // Consuming is read before the stopwatch stops, so it covers sending,
                        // decoding and the first assertion lookup.
                        caseresult.Consuming = stopwatch.ElapsedMilliseconds;
                        caseresult.Assertion = ValueUtil.GetValue(data, assertion[0]).ToLower();
                        caseresult.ReturnValue = ValueUtil.GetValue(data, item.ReturnValue).ToLower();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        log.Error(ex);
                        // Any failure, including a null Assertion or a URL that Uri cannot parse,
                        // is stored as a failed result. Its content is the exception message, and
                        // Assertion and ReturnValue get the same failure marker.
                        caseresult.Result = false;
                        caseresult.Content = ex.Message;

                        caseresult.Consuming = stopwatch.ElapsedMilliseconds;
                        caseresult.ReturnValue = caseresult.Assertion = "失败";
                    }
                    stopwatch.Stop();
                    caseresult.OffsetTime = SystemDateTime.GeDateTime;
                    log.Debug($"{item.CaseUkid},运行完成,{caseresult.CaseResultUkid},结果,{caseresult.Result}");
                    // Each case that gets this far adds one row, whether it passed or failed.
                    new CaseResultBLL().InsertCaseresult(caseresult);
                }
            }
        }
        private static readonly ILog log = LogManager.GetLogger(typeof(TestStarup));
    }
}
