/*
 * Stores and looks up test cases in the cases table through Dapper, with each method opening and
 * disposing its own connection from DBHelper.CreateConnection. Reads join task, so each Cases
 * object also gets the owning task's name through the taskName alias. Cases can be looked up by
 * id, by URL, by task or by page, and writes either insert or overwrite a whole row. Only the
 * insert traps errors; the other methods let database exceptions reach the caller.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelviLor.TMMi.Model;

namespace TelviLor.TMMi.Dal
{
    public class CasesDAL
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(CasesDAL));


        /// <summary>
        /// Any exception is written to the console and the log and turned into a return value of 0.
        /// Callers therefore see the same result for a failure as for nothing inserted. Otherwise
        /// the method returns the affected row count.
        /// </summary>
        public int InsertCases(Cases model)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                try
                {
                    string sql = "insert into cases(caseukid,name,taskukid,indext,url,content,requestmethod,assertion,createtime,returnvalue,isserver) values(@caseukid,@name,@taskukid,@indext,@url,@content,@requestmethod,@assertion,@createtime,@returnvalue,@isserver)";
                    log.Debug(sql);
                    return conn.Execute(sql, model);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    log.Error(ex);
                    return 0;
                }
                
            }
        }

        public Cases GetCases(long caseukid)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                string sql = "select  caseukid,cases.name,cases.taskukid,indext,url,content,requestmethod,assertion,createtime,returnvalue,task.name taskName,isserver from cases inner join  task on cases.TaskUkid=task.TaskUkid  where caseukid=@CaseUkid";
                log.Debug(sql);
                return conn.Query<Cases>(sql, new { CaseUkid = caseukid }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the first row the query yields for this URL, or null when none matches. If
        /// several cases share a URL, the query has no order by, so which one comes first is not
        /// fixed.
        /// </summary>
        public Cases GetCases(string url)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                string sql = "select  caseukid,cases.name,cases.taskukid,indext,url,content,requestmethod,assertion,createtime,returnvalue,task.name taskName,isserver from cases inner join  task on cases.TaskUkid=task.TaskUkid  where url=@Url";
                log.Debug(sql);
                return conn.Query<Cases>(sql, new { URL = url }).FirstOrDefault();
            }
        }

        public int UpdateCases(Cases model)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                // Writes all editable columns, including taskukid, so a case can be moved to
                // another task. Returns 0 when no row has the given CaseUkid.
                string sql = "update  cases set name=@name,IndexT = @IndexT,URL = @URL,Content = @Content,RequestMethod = @RequestMethod,Assertion = @Assertion,CreateTime = @CreateTime,ReturnValue = @ReturnValue,isserver=@isserver,taskukid=@taskukid where CaseUkid=@CaseUkid";
                log.Debug(sql);
                return conn.Execute(sql, model);
            }
        }

        public List<Cases> QueryCases(int indexpage, int pagesize, out int pagecount, long taskUkid = 0)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                // With taskUkid 0 the where clause stays empty, so both the page and the count
                // cover all cases; any other value limits both to that task.
                string where = string.Empty;
                if (taskUkid != 0)
                {
                    where = " where cases.taskukid=@TaskUkid";
                }
                string sql = "select  caseukid,cases.name,cases.taskukid,indext,url,content,requestmethod,assertion,createtime,returnvalue,task.name taskName,isserver from cases inner join  task on cases.TaskUkid=task.TaskUkid " + where
                    + " order by CaseUkid limit @Offset , @PageSize  ;select count(*) pagecount from cases " + where + "  ";
                var result = conn.QueryMultiple(sql, new { TaskUkid = taskUkid, Offset = indexpage * pagesize, PageSize = pagesize });
                var caseList = result.Read<Cases>().ToList();
                // pagecount holds the count(*) from the second result set, which is the number of
                // matching cases, not a number of pages. It must be read after the first set.
                pagecount = Convert.ToInt32(result.ReadFirstOrDefault().pagecount.ToString());
                log.Debug(sql);
                return caseList;
            }
        }

        /// <summary>
        /// Returns every case of the task without paging. Unlike the other reads, it does not
        /// select cases.name.
        /// </summary>
        public List<Cases> QueryCasesesByTaskUkid(long taskUkid)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                string sql = "select  caseukid,cases.taskukid,indext,url,content,requestmethod,assertion,createtime,returnvalue,task.name taskName,isserver from cases inner join  task on cases.TaskUkid=task.TaskUkid where cases.taskukid=@taskukid";
                log.Debug(sql);
                return conn.Query<Cases>(sql, new { taskukid = taskUkid }).ToList();
            }
        }
    }
}
