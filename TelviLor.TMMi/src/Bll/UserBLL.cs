/*
 * Passes user insert, update and paged query calls through to a single static UserDAL shared by
 * all instances. Only the query adds logic, converting the page number.
 */
using System.Collections.Generic;
using TelviLor.TMMi.Dal;
using TelviLor.TMMi.Model;
using log4net;

namespace TelviLor.TMMi.Bll
{
    public class UserBLL
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(UserBLL));

        private static readonly UserDAL user = new UserDAL();

        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int InsertUser(Model.User model)
        {
            return user.InsertUser(model);
        }

        /// <summary>
        /// 更新用户
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int UpdateUser(Model.User model)
        {
            return user.UpdateUser(model);
        }

        /// <summary>
        /// 查询用户
        /// </summary>
        /// <param name="indexpage"></param>
        /// <param name="pagesize"></param>
        /// <param name="pagecount"></param>
        /// <returns></returns>
        public List<Model.User> QueryUser(int indexpage, int pagesize, out int pagecount)
        {
            // Converts a 1-based page number to the 0-based index the DAL takes: page 3 becomes 2,
            // while 1, 0 and negatives all become 0 and return the first page.
            if (indexpage >= 1)
            {
                indexpage--;
            }
            else
            {
                indexpage = 0;
            }
            return user.QueryUser(indexpage, pagesize, out pagecount);
        }
    }
}
