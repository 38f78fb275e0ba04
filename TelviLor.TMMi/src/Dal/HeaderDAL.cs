/*
 * Reads and writes rows of the MySQL header table through Dapper, and each method opens its own
 * connection from DBHelper and disposes it before returning. Model properties or anonymous objects
 * supply the named @ parameters, and result columns are mapped onto Header by name. The paging
 * method returns one page of rows and the table's total row count in a single round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelviLor.TMMi.Model;
using Dapper;
using System.Data;
using log4net;

namespace TelviLor.TMMi.Dal
{
	    public   class HeaderDAL
    		{
    					private static readonly ILog log = LogManager.GetLogger(typeof(HeaderDAL));
	        public int InsertHeader(Header model)
	        {
	            using (IDbConnection conn = DBHelper.CreateConnection())
	            {
	                // The insert column list has no headerukid, so any value the model holds for
	                // it is not written; the backticks quote key as a MySQL identifier.
	                string sql = "insert into header(caseukid,`key`,value) values(@caseukid,@key,@value)";
				log.Debug(sql);
	                return conn.Execute(sql, model);
	            }
	        }
	        public Header GetHeader(long headerukid)
	        {
	            using (IDbConnection conn = DBHelper.CreateConnection())
	            {
	                string sql = "select  caseukid,`key`,value,headerukid,caseukid,`key`,value from header  where headerukid=@HeaderUkid";
				log.Debug(sql);
	                // FirstOrDefault yields null when no row has that headerukid.
	                return conn.Query<Header>(sql, new { HeaderUkid=headerukid }).FirstOrDefault();
	            }
	        }
	        public int UpdateHeader(Header model)
	        {
	            using (IDbConnection conn = DBHelper.CreateConnection())
	            {
	                string sql = "update  header set CaseUkid = @CaseUkid,`Key` = @Key,Value = @Value where HeaderUkid=@HeaderUkid";
				log.Debug(sql);
	                // Returns the number of rows the update affected, so 0 means no row matched
	                // HeaderUkid.
	                return conn.Execute(sql, model);
	            }
	        }
	        public List<Header> QueryHeader(int indexpage,int pagesize,out int pagecount)
	        {
	            using (IDbConnection conn = DBHelper.CreateConnection())
	            {
	                // indexpage is zero-based, so indexpage 2 with pagesize 10 becomes limit 20 ,
	                // 10, which selects rows 21 to 30 in HeaderUkid order.
	                string sql = "select  headerukid,caseukid,`key`,value from header order by HeaderUkid limit " + indexpage * pagesize + " , " + pagesize + "  ;select count(*) pagecount from header";
	                SqlMapper.GridReader reader = conn.QueryMultiple(sql, null);
	                List<Header> data = reader.Read<Header>().ToList();
	                // pagecount receives the total row count, not a number of pages; it is read
	                // after the rows because GridReader hands back result sets in statement order.
	                pagecount = Convert.ToInt32(reader.ReadFirstOrDefault().pagecount.ToString());
	                 log.Debug(sql);
	                return data;
	            }
	        }
		}
}
