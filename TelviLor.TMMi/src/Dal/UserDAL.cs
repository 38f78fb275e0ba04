/*
 * Reads and writes rows of the user table through Dapper, opening and disposing a connection from
 * DBHelper.CreateConnection in every method and binding @names to parameter objects. Reads map
 * rows onto Model.User, and QueryUser pages through all users alongside a total count. InsertUser
 * is the only method that catches errors, turning them into a return of 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelviLor.TMMi.Model;
using log4net;
using Dapper;

namespace TelviLor.TMMi.Dal
{
    public class UserDAL
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(UserDAL));
        /// <summary>
        /// Returns the inserted row count, or 0 when the insert throws, so a caller sees that
        /// failure only as 0 and the exception itself only in the console and the log.
        /// </summary>
        public int InsertUser(Model.User model)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                try
                {
                    var sql = $"insert into user(userid,name,username,password,department,status) values(@userid,@name,@username,@password,@department,@status)";
                    log.Debug(sql);
                    return conn.Execute(sql, model);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    log.Error(e);
                    return 0;
                }
            }
        }


        /// <summary>
        /// Returns null when no row has this userid.
        /// </summary>
        public Model.User GetUser(long userid)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                var sql = $"select  name,username,password,department,status,userid,name,username,password,department,status from user " +
                    $" where userid=@UserId";
                log.Debug(sql);
                var data = conn.Query<Model.User>(sql, new { UserId = userid });
                return data.FirstOrDefault();
            }
        }

        /// <summary>
        /// Overwrites every listed column of the row matching model.UserId, Password included, and
        /// returns the affected row count, 0 when none match.
        /// </summary>
        public int UpdateUser(Model.User model)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                var sql =
                    $"update  user set Name = @Name,UserName = @UserName,Password = @Password,Department = @Department,Status = @Status where UserId=@UserId";
                log.Debug(sql);
                return conn.Execute(sql, model);
            }
        }

        /// <summary>
        /// Paging works as in the task query: indexpage is zero-based and offset = indexpage *
        /// pagesize, so indexpage 1 with pagesize 20 reads rows 21 to 40 in UserId order. pagecount
        /// gets the total user count, not a number of pages.
        /// </summary>
        public List<Model.User> QueryUser(int indexpage,int pagesize,out int pagecount)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                var sql =
                    $"select  userid,name,username,password,department,status from user " +
                    $" order by UserId limit @offset , @pagesize  ;"+
                    $"select count(*) pagecount from user";
                var multi = conn.QueryMultiple(sql, new { offset = indexpage * pagesize, pagesize });
                var data = multi.Read<Model.User>().ToList();
                pagecount = Convert.ToInt32(Convert.ToString(multi.ReadFirstOrDefault().pagecount));
                log.Debug(sql);
                return data;
            }
        }

        /// <summary>
        /// Removes every user except the one with userid 0 and returns whatever ExecuteScalar
        /// yields for the delete statement, not an affected row count.
        /// </summary>
        public object DeleteUser()
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                var sql =
                    $"delete FROM user where userid<>0;";
                log.Debug(sql);
                return conn.ExecuteScalar(sql);
            }
        }
    }
}
