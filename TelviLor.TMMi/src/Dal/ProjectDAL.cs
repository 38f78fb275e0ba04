/*
 * Reads and writes rows of the MySQL project table through Dapper, with every method opening and
 * disposing its own DBHelper connection. Named @ parameters are filled from the Project model or
 * an anonymous object, and result columns are mapped back onto Project by name. The paging method
 * fetches one page of rows and the total row count together.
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
	    public   class ProjectDAL
    		{
    					private static readonly ILog log = LogManager.GetLogger(typeof(ProjectDAL));
	        public int InsertProject(Project model)
	        {
	            using (IDbConnection conn = DBHelper.CreateConnection())
	            {
	                // projectukid is inserted from the model, so the caller supplies the id.
	                string sql = "insert into project(projectukid,name,userid,status) values(@projectukid,@name,@userid,@status)";
				log.Debug(sql);
	                return conn.Execute(sql, model);
	            }
	        }
	        public Project GetProject(long projectukid)
	        {
	            using (IDbConnection conn = DBHelper.CreateConnection())
	            {
	                string sql = "select  name,userid,status,projectukid,name,userid,status from project  where projectukid=@ProjectUkid";
				log.Debug(sql);
	                // Returns null when no project has that projectukid.
	                return conn.Query<Project>(sql, new { ProjectUkid=projectukid }).FirstOrDefault();
	            }
	        }
	        public int UpdateProject(Project model)
	        {
	            using (IDbConnection conn = DBHelper.CreateConnection())
	            {
	                string sql = "update  project set Name = @Name,UserId = @UserId,Status = @Status where ProjectUkid=@ProjectUkid";
				log.Debug(sql);
	                // The return value is the affected row count, where 0 means no row matched
	                // ProjectUkid.
	                return conn.Execute(sql, model);
	            }
	        }
	        public List<Project> QueryProject(int indexpage,int pagesize,out int pagecount)
	        {
	            using (IDbConnection conn = DBHelper.CreateConnection())
	            {
	                // The offset is indexpage times pagesize, so indexpage 0 with pagesize 15
	                // gives limit 0 , 15, the first 15 projects by ProjectUkid.
	                string sql = "select  projectukid,name,userid,status from project order by ProjectUkid limit " + indexpage * pagesize + " , " + pagesize + "  ;select count(*) pagecount from project";
	                SqlMapper.GridReader reader = conn.QueryMultiple(sql, null);
	                List<Project> data = reader.Read<Project>().ToList();
	                // Reads the second result set, the total number of projects, into pagecount;
	                // the rows must be read before it.
	                pagecount = Convert.ToInt32(reader.ReadFirstOrDefault().pagecount.ToString());
	                 log.Debug(sql);
	                return data;
	            }
	        }
		}
}
