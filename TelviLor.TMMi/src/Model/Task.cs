using System;
namespace TelviLor.TMMi.Model
{
    /// <summary>
    /// 任务
    /// </summary>
    public class Task
    {
        /// <summary>
        /// 任务UKID
        /// </summary>
        public string TaskUkid { get; set; }
        /// <summary>
        /// 命名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// 运行操作
        /// </summary>
        public string Operation { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// 项目UKID
        /// </summary>
        public string ProjectUkid { get; set; }
        /// <summary>
        /// 环境UKID
        /// </summary>
        public string EnvironmentUkid { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime OffsetTime { get; set; }
        /// <summary>
        /// Operation, above, is turned into the run interval by ValueUtil.GetTimeSpan in
        /// HttpAction.Run.
        /// </summary>
        public string ProjectName { get; set; }
        public string EnvironmentName { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Same type as HttpAction.NexTimeOffset. Unlike OffsetTime, it keeps a UTC offset.
        /// </summary>
        public DateTimeOffset NextTimeOffset { get; set; }
    }
}
