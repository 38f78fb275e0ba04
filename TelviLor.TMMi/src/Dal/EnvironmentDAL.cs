/*
 * Reads and writes rows of the environment table through Dapper, with each method opening and
 * disposing its own connection. Environment is aliased to the model type because "using System"
 * also brings System.Environment into scope, which would make the bare name ambiguous. Reads use a
 * left join on project, so environments whose ProjectUkid matches no project are still returned,
 * with no project name.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelviLor.TMMi.Model;
using Environment = TelviLor.TMMi.Model.Environment;

namespace TelviLor.TMMi.Dal
{
    public class EnvironmentDAL
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(EnvironmentDAL));

        public int InsertEnvironment(Environment model)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                string sql = "insert into environment(EnvironmentUkid,projectukid,httpurl,name,status,userid) values(@EnvironmentUkid,@projectukid,@httpurl,@name,@status,@userid)";
                log.Debug(sql);
                return conn.Execute(sql, model);
            }
        }

        public Environment GetEnvironment(long environmentukid)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                string sql = "select environment.*,project.Name ProjectName from environment left join project on environment.ProjectUkid=project.ProjectUkid where environmentukid=@EnvironmentUkid";
                log.Debug(sql);
                return conn.Query<Environment>( sql, new { EnvironmentUkid = environmentukid }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns all environments of one project, or an empty list when there are none.
        /// </summary>
        public List<Environment> GetEnvironments(long projectukid )
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                string sql = "select environment.*,project.Name ProjectName from environment left join project on environment.ProjectUkid=project.ProjectUkid where environment.projectukid=@projectukid";
                log.Debug(sql);
                return conn.Query<Environment>(sql, new { projectukid = projectukid }).ToList();
            }
        }

        /// <summary>
        /// Overwrites all columns, matching on EnvironmentUkid, and returns the affected row count,
        /// which is 0 when the id is unknown.
        /// </summary>
        public int UpdateEnvironment(Environment model)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                string sql = "update  environment set ProjectUkid = @ProjectUkid,HttpUrl = @HttpUrl,Name = @Name,Status = @Status,UserId = @UserId where EnvironmentUkid=@EnvironmentUkid";
                log.Debug(sql);
                return conn.Execute(sql, model);
            }
        }

        /// <summary>
        /// projectukid 0 selects every environment and any other value selects one project, with a
        /// fixed SQL string for each case. Offset is indexpage times pagesize, so indexpage 0 with
        /// pagesize 20 returns the first 20 rows ordered by EnvironmentUkid.
        /// </summary>
        public List<Environment> QueryEnvironment(int indexpage, int pagesize, out int pagecount,long projectukid=0)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                string sql = string.Empty;
                if (projectukid == 0)
                {
                    sql = "select environment.*,project.Name ProjectName from environment left join project on environment.ProjectUkid=project.ProjectUkid order by EnvironmentUkid limit @Offset , @PageSize  ;select count(*) pagecount from environment";
                }
                else
                {
                    sql = "select environment.*,project.Name ProjectName from environment left join project on environment.ProjectUkid=project.ProjectUkid where environment.ProjectUkid=@ProjectUkid"
                        + "  order by EnvironmentUkid limit @Offset , @PageSize"
                        + "  ;select count(*) pagecount from environment where ProjectUkid=@ProjectUkid ";
                }
                var result = conn.QueryMultiple(sql, new { ProjectUkid = projectukid, Offset = indexpage * pagesize, PageSize = pagesize });
                var environmentList = result.Read<Environment>().ToList();
                // The second result set holds count(*) under the same filter, so pagecount is a
                // row total. It can only be read after the page rows have been read.
                pagecount = Convert.ToInt32(result.ReadFirstOrDefault().pagecount.ToString());
                log.Debug(sql);
                return environmentList;
            }
        }

    }
}
