/*
 * Passes case-result inserts, single reads, updates and paged queries to one shared static
 * data-access object. GetResultContent builds on GetCaseLastResult and turns a task's latest
 * results into a map from each result's IndexT to its Content. QueryCaseresult changes a one-based
 * page number into a zero-based one before passing it on.
 */
using System;
using System.Collections.Generic;
using log4net;
using TelviLor.TMMi.Dal;
using TelviLor.TMMi.Model;
using TelviLor.TMMi.Comm;

namespace TelviLor.TMMi.Bll
{
    /// <summary>
    /// Passes case-result reads and writes to CaseResultDAL.
    /// </summary>
    public  class CaseResultBLL
    {
        /// <summary>
        /// 测试结果
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(CaseResultBLL));
        /// <summary>
        /// 操作CaseResult的方法
        /// </summary>
        private static readonly CaseResultDAL caseresult = new CaseResultDAL();
        public int InsertCaseresult(CaseResult model)
        {
            return caseresult.InsertCaseresult(model);
        }
        public CaseResult GetCaseresult(Int64 caseresultukid)
        {
            return caseresult.GetCaseresult(caseresultukid);
        }
        /// <summary>
        /// 2019年1月29日 获取指定taskukid下最新用例执行结果
        /// </summary>
        /// <param name="taskukid"></param>
        /// <returns></returns>
        public List<CaseResult> GetCaseLastResult(long taskukid)
        {
            return caseresult.GetCaseLastResult(taskukid);
        }
        /// <summary>
        /// 2019年2月15日获取每个用例的返回结果
        /// </summary>
        /// <param name="taskukid">任务Ukid</param>
        /// <returns></returns>
        public Dictionary<int,string> GetResultContent(long taskukid)
        {
            Dictionary<int, string> resultContent = new Dictionary<int, string>();
            //获取用例的执行结果
            foreach (var cresult in GetCaseLastResult(taskukid))
            {
                // Results that share an IndexT are resolved in list order: the later one replaces
                // the earlier, so Add never throws on a duplicate key. For example, two results
                // with IndexT 3 leave only the second one's Content under key 3.
                if (resultContent.ContainsKey(cresult.IndexT))
                {
                    resultContent.Remove(cresult.IndexT);
                }
                resultContent.Add(cresult.IndexT, cresult.Content);
            }
            return resultContent;
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int UpdateCaseresult(CaseResult model)
        {
            return caseresult.UpdateCaseresult(model);
        }
        /// <summary>
        /// 分页显示
        /// </summary>
        /// <returns></returns>
        public List<CaseResult> QueryCaseresult(int indexpage, int pagesize, out int pagecount,long taskukid=0,long casesukid=0)
        {
            // Changes the one-based page number to zero-based and clamps anything below 1 to the
            // first page. For example, 1 becomes 0, 4 becomes 3, and 0 or -2 become 0.
            if (indexpage >= 1)
            {
                indexpage--;
            }
            else
            {
                indexpage = 0;
            }
            return caseresult.QueryCaseresult(indexpage, pagesize, out pagecount,taskukid,casesukid);
        }

    }
}
