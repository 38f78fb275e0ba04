/*
 * Header business layer that hands inserts and updates to a shared HeaderDAL and pages through
 * headers, turning the caller's one-based page number into the zero-based index the DAL uses.
 */
using System.Collections.Generic;
using log4net;
using TelviLor.TMMi.Dal;
using TelviLor.TMMi.Model;
using TelviLor.TMMi.Comm;

namespace TelviLor.TMMi.Bll
{
    public  class HeaderBLL
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(HeaderBLL));
        /// <summary>
        /// 操作Header的方法
        /// </summary>
        private static readonly HeaderDAL header = new HeaderDAL();

        public int InsertHeader(Header model)
        {
            return header.InsertHeader(model);
        }
        public int UpdateHeader(Header model)
        {
            return header.UpdateHeader(model);
        }
        /// <summary>
        /// 分面显示，简单查询分页，索引页基为0，pagecount是即将返回的总页数的引用型变量
        /// </summary>
        /// <param name="indexPage">查询页面[从1开始]</param>
        /// <param name="pagesize">每页多少个数据</param>
        /// <param name="pagecount">超出多少个数据，存在着当前查询关键词</param>
        /// <returns></returns>
        public List<Header> QueryHeader(int indexpage, int pagesize, out int pagecount)
        {
            // Page 2 becomes index 1, any value under 1 falls back to index 0 (the first page),
            // and the DAL sets pagecount.
            if (indexpage >= 1)
            {
                indexpage--;
            }
            else
            {
                indexpage = 0;
            }
            return header.QueryHeader(indexpage, pagesize, out pagecount);
        }

    }
}
