/*
 * Computes aggregate counts over projects, cases and case results with MySQL queries run through
 * Dapper, and each method opens and disposes its own connection. One method returns four totals in
 * a dictionary. The other two return per-day and per-task pass/fail tallies, mapped by column name
 * onto CaseAnalyze and TaskAnalyze.
 */
using log4net;
using TelviLor.TMMi.Model;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TelviLor.TMMi.Dal
{
	public class StatisticsDAL
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(CasesDAL));

		

		public Dictionary<string,int> GetStatistics()
		{
			Dictionary<string, int> dic = new Dictionary<string, int>();
			using (IDbConnection conn = DBHelper.CreateConnection())
			{
				// The four statements return one row each, and the four Read calls consume them in
				// this order; reordering the statements would shift which count lands under which
				// key.
				string sql = "SELECT count(*) project FROM `project`;select count(*) cases from cases;SELECT count(*) caseresult from caseresult;SELECT count(*) caseresult from caseresult where Result = 0; ";
				log.Debug(sql);
				var data = conn.QueryMultiple(sql, null);
				dynamic v1 =data.Read().Single();
				dynamic v2 = data.Read().Single();
				dynamic v3 = data.Read().Single();
				dynamic v4 = data.Read().Single();
				
				dic.Add("project", (int)v1.project);
				dic.Add("cases", (int)v2.cases);
				dic.Add("caseresult", (int)v3.caseresult);
				// The fourth statement reuses the alias caseresult, which is why v4.caseresult
				// holds the count of results whose Result is 0.
				dic.Add("errresult", (int)v4.caseresult);
			}

			return dic;
		}

		public List<CaseAnalyze> GetCaseAnalyzes()
		{
			using (IDbConnection conn = DBHelper.CreateConnection())
			{
				// The inner query counts results per day and label, with Result 0 labelled fail
				// and any other value labelled succes. LIMIT 20 caps rows, not days, and each day
				// can use two rows, so as few as 10 days may appear. The outer query pivots these
				// rows into one row per date with fail and succes columns.
				string sql = @"select date,sum(case when Result='fail' THEN count else 0 END) AS fail,SUM(case when Result='succes' THEN count else 0 END) succes from (SELECT count(*) count,date_format(OffsetTime, '%Y-%m-%d') date,if(Result=0,'fail','succes') Result  from caseresult group by date_format(OffsetTime, '%Y-%m-%d'),Result order by date desc  LIMIT 20) as tp group by date;";
				log.Debug(sql);
				return conn.Query<CaseAnalyze>(sql).ToList();
			}
		}

		public List<TaskAnalyze> GetTaskAnalyzes()
		{
			using (IDbConnection conn = DBHelper.CreateConnection())
			{
				// Counts results from the last 10 days per task and Result, then right joins task
				// so that tasks without recent results still appear with 0 in both sums; grouping
				// by name merges tasks that share a name.
				string sql = "select `name`,sum(case when Result='1' THEN count else 0 END) succes,sum(case when Result='0' THEN count else 0 END) fail from (select t.Count,t.Result,task.`Name` from (select count(*) Count,TaskUkid,Result from (select date_add(SYSDATE(),interval -100 day), c.TaskUkid,r.Result,r.OffsetTime from cases c ,caseresult r where c.CaseUkid=r.CaseUkid and r.OffsetTime>date_add(SYSDATE(),interval -10 day) ) tmp GROUP BY TaskUkid,Result) t right JOIN task on t.TaskUkid=task.TaskUkid) ov  group by `name`";
				log.Debug(sql);
				return conn.Query<TaskAnalyze>(sql).ToList();
			}
		}



	}
}
