/*
 * Case business layer that passes inserts, updates and lookups by URL or by ukid straight to one
 * CasesDAL and returns its results unchanged. Its own logic is in QueryCases, which turns the
 * caller's one-based page number into the zero-based index the DAL pages by, then forwards the
 * page size, the task filter and the out page count.
 */
using System;
using System.Collections.Generic;
using log4net;
using TelviLor.TMMi.Dal;
using TelviLor.TMMi.Model;
using TelviLor.TMMi.Comm;

namespace TelviLor.TMMi.Bll
{
    public  class CasesBLL
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CasesBLL));
        /// <summary>
        /// 操作Cases的方法
        /// </summary>
        private static readonly CasesDAL cases = new CasesDAL();
        public int InsertCases(Cases model)
        {
            return cases.InsertCases(model);
        }
        public int UpdateCases(Cases model)
        {
            return cases.UpdateCases(model);
        }
        /// <summary>
        /// 根据URL获取测试用例
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public Cases GetCases(String url)
        {
            return cases.GetCases(url);
        }
        /// <summary>
        /// 根据Ukid获取Cases
        /// </summary>
        /// <param name="caseukid"></param>
        /// <returns></returns>
        public Model.Cases GetCases(long caseukid)
        {
            return cases.GetCases(caseukid);
        }
        /// <summary>
        /// 分面显示，简单查询分页，索引页基为0，pagecount是即将返回的总页数的引用型变量
        /// </summary>
        /// <param name="indexPage">查询页面[从1开始]</param>
        /// <param name="pagesize">每页多少个数据</param>
        /// <param name="pagecount">超出多少个数据，存在着当前查询关键词</param>
        /// <returns></returns>
        public List<Cases> QueryCases(int indexpage, int pagesize, out int pagecount, long taskUkid = 0)
        {
            // Page 3 becomes index 2, while a page of 0 or a negative number is clamped to index
            // 0, which gives the first page.
            if (indexpage >= 1)
            {
                indexpage--;
            }
            else
            {
                indexpage = 0;
            }
            // The DAL sets pagecount, and taskUkid is 0 when the caller gives none.
            return cases.QueryCases(indexpage, pagesize, out pagecount, taskUkid);
        }
        /// <summary>
        /// 根据TaskUkid查询所有用例
        /// </summary>
        /// <param name="taskUkid"></param>
        /// <returns></returns>
        public List<Cases> QueryCasesesByTaskUkid(long taskUkid)
        {
            return cases.QueryCasesesByTaskUkid(taskUkid);
        }
    }
}
