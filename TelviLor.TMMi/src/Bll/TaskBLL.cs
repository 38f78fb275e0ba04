using System.Collections.Generic;
using TelviLor.TMMi.Dal;
using TelviLor.TMMi.Model;
using log4net;

namespace TelviLor.TMMi.Bll
{
    public class TaskBLL
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TaskBLL));
        /// <summary>
        /// One static TaskDAL is shared by all TaskBLL instances and by the scheduler pass.
        /// </summary>
        private static readonly TaskDAL task = new TaskDAL();
        /// <summary>
        /// 添加任务
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int InsertTask(Model.Task model)
        {
            return task.InsertTask(model);
        }

        /// <summary>
        /// 更新任务
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int UpdateTask(Model.Task model)
        {
            return task.UpdateTask(model);
        }

        /// <summary>
        /// 查询任务
        /// </summary>
        /// <param name="indexpage"></param>
        /// <param name="pagesize"></param>
        /// <param name="pagecount"></param>
        /// <param name="userid"></param>
        /// <param name="projectukid"></param>
        /// <param name="environmentukid"></param>
        /// <returns></returns>
        public List<Model.Task> QueryTask(int indexpage, int pagesize, out int pagecount, long userid = 0, long projectukid = 0, long environmentukid = 0)
        {
            // Callers page from 1, storage pages from 0: page 3 becomes 2, and 1 becomes 0.
            if (indexpage >= 1)
            {
                indexpage--;
            }
            else
            {
                // Zero or negative pages fall back to the first page instead of reaching storage
                // as a negative offset.
                indexpage = 0;
            }
            return task.QueryTask(indexpage, pagesize, out pagecount, userid, projectukid, environmentukid);
        }

        /// <summary>
        /// 获取任务
        /// </summary>
        /// <param name="taskukid"></param>
        /// <returns></returns>
        public TaskCaseDto GetTaskCase(long taskukid)
        {
            // The key is the numeric task ukid; TestStarup parses it from the string TaskUkid.
            return task.GetTaskCase(taskukid);
        }
    }
}
