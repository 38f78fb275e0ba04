/*
 * Reads and writes rows of the caseresult table through Dapper. Each method opens its own
 * connection from DBHelper.CreateConnection and disposes it when the call ends. Reads join cases,
 * and task for most queries, so each CaseResult also carries the case name, URL and task name,
 * which Dapper maps from column aliases such as casesName and TaskName. The methods are
 * independent and share no state except the static logger. Each logs its SQL text but not its
 * parameter values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using TelviLor.TMMi.Model;

namespace TelviLor.TMMi.Dal
{
    public class CaseResultDAL
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(CaseResultDAL));

        public int InsertCaseresult(CaseResult model)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                string sql = "insert into caseresult(caseresultukid,caseukid,result,consuming,offsettime,content,assertion,returnvalue) values(@caseresultukid,@caseukid,@result,@consuming,@offsettime,@content,@assertion,@returnvalue)";
                log.Debug(sql);
                return conn.Execute(sql, model);
            }
        }

        /// <summary>
        /// Returns null when no row has this id, or when the inner joins find no matching case or
        /// task for it.
        /// </summary>
        public CaseResult GetCaseresult(long caseresultukid)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                string sql = "select  caseresultukid,caseresult.caseukid,result,consuming,caseresult.offsettime,caseresult.content,caseresult.assertion,caseresult.returnvalue,cases.Name casesName,task.Name TaskName,cases.URL  from caseresult inner join cases on caseresult.caseukid=cases.CaseUkid inner join task on cases.TaskUkid=task.TaskUkid   where caseresultukid=@CaseResultUkid";
                log.Debug(sql);
                return conn.Query<CaseResult>( sql, new { CaseResultUkid = caseresultukid }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the latest result of each case in the task. The subquery takes MAX(OffsetTime)
        /// per case, and the outer query keeps that task's rows whose OffsetTime is in that set.
        /// Example: case A with results at times 5 and 9 and case B with one at 7 give the set {9,
        /// 7}, so A's row at 9 and B's row at 7 come back.
        /// </summary>
        public List<CaseResult> GetCaseLastResult(long taskukid)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                string sql = "SELECT caseresultukid,r.caseukid,result,consuming,r.offsettime,c.TaskUkid,c.IndexT,r.content,r.assertion,r.returnvalue,c.Name casesName,c.URL from  caseresult r,cases c where  r.CaseUkid=c.CaseUkid and c.TaskUkid=@TaskUkid and r.OffsetTime in(SELECT MAX(r.OffsetTime) from caseresult r,cases c where r.CaseUkid = c.CaseUkid and c.TaskUkid = @TaskUkid GROUP BY c.CaseUkid,c.IndexT)";
                log.Debug(sql);
                return conn.Query<CaseResult>(sql, new { TaskUkid = taskukid }).ToList();
            }
        }

        /// <summary>
        /// Overwrites every column, matching on CaseResultUkid, and returns 0 when no row has that
        /// id.
        /// </summary>
        public int UpdateCaseresult(CaseResult model)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                string sql = "update  caseresult set CaseUkid = @CaseUkid,Result = @Result,Consuming = @Consuming,OffsetTime = @OffsetTime,Content = @Content,Assertion = @Assertion,ReturnValue=@returnvalue where CaseResultUkid=@CaseResultUkid";
                log.Debug(sql);
                return conn.Execute(sql, model);
            }
        }

        /// <summary>
        /// A zero taskukid or casesukid leaves that filter out. indexpage is zero-based: indexpage
        /// 2 with pagesize 10 gives Offset 20, so rows 21 to 30 come back in descending id order.
        /// </summary>
        public List<CaseResult> QueryCaseresult(int indexpage, int pagesize, out int pagecount, long taskukid = 0, long casesukid = 0)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                // Starting with 1=1 lets each optional filter be appended with "and". The same
                // clause feeds both the page query and the count query, so both see the same rows.
                string where = "where 1=1 ";
                if (taskukid != 0)
                {
                    where += " and task.TaskUkid=@TaskUkid";
                }
                if (casesukid != 0)
                {
                    where += " and cases.CaseUkid=@CaseUkid";
                }


                string sql = "select  caseresultukid,caseresult.caseukid,result,consuming,caseresult.offsettime,caseresult.content,caseresult.assertion,caseresult.returnvalue,cases.Name casesName,task.Name TaskName,cases.URL  from caseresult inner join cases on caseresult.caseukid=cases.CaseUkid inner join task on cases.TaskUkid=task.TaskUkid "
                    + where
                    + " order by CaseResultUkid desc limit @Offset , @PageSize  ;select count(*) pagecount from caseresult inner join cases on caseresult.caseukid=cases.CaseUkid inner join task on cases.TaskUkid=task.TaskUkid "
                    + where + ";";
                var result = conn.QueryMultiple(sql, new { TaskUkid = taskukid, CaseUkid = casesukid, Offset = indexpage * pagesize, PageSize = pagesize });
                var caseresultList = result.Read<CaseResult>().ToList();
                // The second result set must be read after the first, because QueryMultiple
                // returns them in order; pagecount is the number of results that match the filters.
                pagecount = Convert.ToInt32(result.ReadFirstOrDefault().pagecount.ToString());
                log.Debug(sql);
                return caseresultList;
            }
        }

    }


}
