/*
 * Environment business layer that forwards inserts, updates, a single lookup by ukid and a lookup
 * of all environments of a project to one shared EnvironmentDAL, returning its results as they
 * come. QueryEnvironment adds a page-number conversion: callers count pages from 1, the DAL gets a
 * zero-based index along with the page size and project filter, and the DAL fills the out page
 * count.
 */
using System;
using System.Collections.Generic;
using log4net;
using TelviLor.TMMi.Dal;
using TelviLor.TMMi.Model;
using TelviLor.TMMi.Comm;

namespace TelviLor.TMMi.Bll
{
    public  class EnvironmentBLL
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(EnvironmentBLL));
        /// <summary>
        /// 操作Environment的方法
        /// </summary>
        private static readonly EnvironmentDAL environment = new EnvironmentDAL();
        public int InsertEnvironment(Model.Environment model)
        {
            return environment.InsertEnvironment(model);
        }
        /// <summary>
        /// 获取Environment
        /// </summary>
        /// <returns></returns>
        public Model.Environment GetEnvironment(Int64 environmentukid)
        {
            return environment.GetEnvironment(environmentukid);
        }
        /// <summary>
        /// 批量获取Environment
        /// </summary>
        /// <param name="projectukid"></param>
        /// <returns></returns>
        public List<Model.Environment> GetEnvironments(Int64 projectukid)
        {
            return environment.GetEnvironments(projectukid);
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int UpdateEnvironment(Model.Environment model)
        {
            return environment.UpdateEnvironment(model);
        }
        /// <summary>
        /// 分面显示，简单查询分页，索引页基为0，pagecount是即将返回的总页数的引用型变量
        /// </summary>
        /// <param name="indexPage">查询页面[从1开始]</param>
        /// <param name="pagesize">每页多少个数据</param>
        /// <param name="pagecount">超出多少个数据，存在着当前查询关键词</param>
        /// <returns></returns>
        public List<Model.Environment> QueryEnvironment(int indexpage, int pagesize, out int pagecount, long projectukid = 0)
        {
            // Shift the one-based page to zero-based, so page 1 becomes 0 and page 5 becomes 4,
            // and any value of 0 or below is treated as the first page.
            if (indexpage >= 1)
            {
                indexpage--;
            }
            else
            {
                indexpage = 0;
            }
            return environment.QueryEnvironment(indexpage, pagesize, out pagecount, projectukid);
        }

    }
}
