/*
 * Reads and writes rows of the task table through Dapper. Each method opens and disposes its own
 * connection from DBHelper.CreateConnection. Task reads left-join environment and project, so the
 * returned Model.Task also carries EnvironmentName and ProjectName, and a task with no matching
 * environment or project row is still returned. QueryTask gets one page of rows and a total count
 * in a single round trip. GetTaskCase builds on GetTask and pairs the task with the cases CasesDAL
 * finds for it.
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
    public class TaskDAL
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TaskDAL));
        public int InsertTask(Model.Task model)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                var sql = $"insert into task(taskukid,name,version,operation,userid,projectukid,environmentukid,offsettime,status) values(@taskukid,@name,@version,@operation,@userid,@projectukid,@environmentukid,@offsettime,@status)";
                log.Debug(sql);
                return conn.Execute(sql, model);
            }
        }


        /// <summary>
        /// Returns null when no row has this taskukid; when the referenced environment or project
        /// row is absent, the left joins leave EnvironmentName or ProjectName empty.
        /// </summary>
        public Model.Task GetTask(long taskukid)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                var sql = $"select  taskukid,task.name,version,operation,task.userid,task.projectukid,task.environmentukid,offsettime,task.status,environment.Name EnvironmentName,project.Name ProjectName from task left join environment on task.EnvironmentUkid=environment.EnvironmentUkid left join project on task.ProjectUkid = project.ProjectUkid " +
                    $" where taskukid=@TaskUkid";
                log.Debug(sql);
                var data = conn.Query<Model.Task>(sql, new { TaskUkid = taskukid });
                return data.FirstOrDefault();
            }
        }
        /// <summary>
        /// Matches userid exactly, so the default of 0 returns the tasks stored with userid 0
        /// rather than all tasks; an empty list is returned when nothing matches.
        /// </summary>
        public List<Model.Task> GetTaskByUserId(long userid =0)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                var sql = $"select  taskukid,task.name,version,operation,task.userid,task.projectukid,task.environmentukid,offsettime,task.status,environment.Name EnvironmentName,project.Name ProjectName from task left join environment on task.EnvironmentUkid=environment.EnvironmentUkid left join project on task.ProjectUkid = project.ProjectUkid " +
                    $" where task.userid=@userid";
                log.Debug(sql);
                var data = conn.Query<Model.Task>(sql, new { userid = userid });
                return data.ToList(); 
            }
        }
        /// <summary>
        /// Overwrites every listed column of the row whose TaskUkid matches model.TaskUkid, so any
        /// field left unset on model is written as its default; returns the affected row count, 0
        /// when no row matches.
        /// </summary>
        public int UpdateTask(Model.Task model)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                var sql = $"update  task set Name = @Name,Version = @Version,Operation = @Operation,UserId = @UserId,ProjectUkid = @ProjectUkid,EnvironmentUkid = @EnvironmentUkid,OffsetTime = @OffsetTime,Status = @Status where TaskUkid=@TaskUkid";
                log.Debug(sql);
                return conn.Execute(sql, model);
            }
        }

        /// <summary>
        /// indexpage is zero-based: indexpage 2 with pagesize 10 gives offset 20, i.e. rows 21 to
        /// 30 in TaskUkid order. A filter equal to 0 is left out entirely, and a nonzero userid
        /// also keeps tasks whose userid is 0. pagecount receives the total number of matching
        /// rows, not a number of pages.
        /// </summary>
        public List<Model.Task> QueryTask(int indexpage, int pagesize, out int pagecount,long userid = 0, long projectukid = 0, long environmentukid = 0)
        {
            using (IDbConnection conn = DBHelper.CreateConnection())
            {
                // Starting from 1=1 lets each optional condition be appended with a leading "and";
                // only fixed text is concatenated, while the values travel as parameters.
                string where = " where  1=1 ";
                where += projectukid == 0 ? "" : $" and  task.projectukid=@projectukid  ";
                where += environmentukid == 0 ? "" : $" and  task.environmentukid=@environmentukid  ";
                where += userid == 0 ? "" : $"  and (task.userid=@userid or task.userid=0)";
                // The same where text feeds both statements, so the count uses the page's filter
                // but covers all matching rows, not just the page.
                var sql = $"select  taskukid,task.name,version,operation,task.userid,task.projectukid,task.environmentukid,offsettime,task.status,environment.Name EnvironmentName,project.Name ProjectName from task left join environment on task.EnvironmentUkid=environment.EnvironmentUkid left join project on task.ProjectUkid = project.ProjectUkid {where} " +
                    $" order by TaskUkid limit @offset , @pagesize  ;" +
                    $"select count(*) pagecount from task {where}";
                var multi = conn.QueryMultiple(sql, new { projectukid, environmentukid, userid, offset = indexpage * pagesize, pagesize });
                // Results must be read in statement order: the page rows first, then the single
                // count row.
                var data = multi.Read<Model.Task>().ToList();
                // The count arrives as a dynamic value whose numeric type depends on the provider;
                // going through a string converts it to int whatever that type is.
                pagecount = Convert.ToInt32(Convert.ToString(multi.ReadFirstOrDefault().pagecount));
                log.Debug(sql);
                return data;
            }
        }

        /// <summary>
        /// Returns null when the task does not exist or its TaskUkid is "0"; otherwise wraps the
        /// task and its cases in a TaskCaseDto.
        /// </summary>
        public TaskCaseDto GetTaskCase(long taskukid)
        {
            var data = GetTask(taskukid);
            if (data!=null && data.TaskUkid !="0")
            {
                var cs = new CasesDAL().QueryCasesesByTaskUkid(taskukid);
                return new TaskCaseDto {CurrentTask = data,Cases=cs};
            }
            return null;
        }

    }
}
