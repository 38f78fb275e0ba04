/*
 * Reads the database server's current time with SELECT NOW() on a fresh connection; if the query
 * throws, the error goes to the console and the log, and the local machine's DateTime.Now is
 * returned instead.
 */
using System;
using System.Data;
using TelviLor.TMMi.Model;
using log4net;
using Dapper;

namespace TelviLor.TMMi.Dal
{
    public class Unit
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(UserDAL));
        public static DateTime GetNow()
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                DateTime dt = DateTime.Now;
                try
                {
                    string sql ="SELECT NOW() now_time";
                    log.Debug(sql);
                    dt = conn.ExecuteScalar<DateTime>(sql);
                    Console.WriteLine(dt);
                }
                catch (Exception exp)
                {
                    Console.WriteLine(exp);
                    log.Error(exp);
                }
                return dt;
            }
        }
    }
}
