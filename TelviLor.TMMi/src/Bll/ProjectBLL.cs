/*
 * Project business layer that forwards inserts, updates and lookups by ukid to a single shared
 * ProjectDAL. QueryProject converts the one-based page number that callers pass into the
 * zero-based index the DAL expects, then returns that page along with the out page count the DAL
 * fills.
 */
using System.Collections.Generic;
using log4net;
using TelviLor.TMMi.Dal;
using TelviLor.TMMi.Model;
using TelviLor.TMMi.Comm;

namespace TelviLor.TMMi.Bll
{
    public  class ProjectBLL
    {
        /// <summary>
        /// 测试项目
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ProjectBLL));
        /// <summary>
        /// 操作Project的方法
        /// </summary>
        private static readonly ProjectDAL project = new ProjectDAL();
        public int InsertProject(Project model)
        {
            return project.InsertProject(model);
        }
        public Project GetProject(long projectukid)
        {
            return project.GetProject(projectukid);
        }
        public int UpdateProject(Project model)
        {
            return project.UpdateProject(model);
        }
        /// <summary>
        /// 分面显示，简单查询分页，索引页基为0，pagecount是即将返回的总页数的引用型变量
        /// </summary>
        /// <param name="indexPage">查询页面[从1开始]</param>
        /// <param name="pagesize">每页多少个数据</param>
        /// <param name="pagecount">超出多少个数据，存在着当前查询关键词</param>
        /// <returns></returns>
        public List<Project> QueryProject(int indexpage, int pagesize, out int pagecount)
        {
            // Page 1 maps to index 0, and 0 or a negative page is clamped to 0 rather than passed
            // on.
            if (indexpage >= 1)
            {
                indexpage--;
            }
            else
            {
                indexpage = 0;
            }
            return project.QueryProject(indexpage, pagesize, out pagecount);
        }

    }
}
