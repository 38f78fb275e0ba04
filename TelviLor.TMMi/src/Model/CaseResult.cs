using System;

namespace TelviLor.TMMi.Model
{
    /// <summary>
    /// One row per case execution. Consuming is in milliseconds. Assertion and ReturnValue hold
    /// lower-cased extracted values, or "失败" after an exception.
    /// </summary>
    public class CaseResult
    {
        /// <summary>
        /// 结果UKID
        /// </summary>
        public string CaseResultUkid { get; set; }
        /// <summary>
        /// 用例UKID
        /// </summary>
        public string CaseUkid { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public bool Result { get; set; }
        /// <summary>
        /// 响应时间
        /// </summary>
        public long Consuming { get; set; }
        /// <summary>
        /// 接口响应时间
        /// </summary>
        public DateTime OffsetTime { get; set; }
        /// <summary>
        /// 响应内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 断言
        /// </summary>
        public string Assertion { get; set; }
        /// <summary>
        /// 返回值
        /// </summary>
        public string ReturnValue { get; set; }
        /// <summary>
        /// HttpAction does not set these four when it records a result.
        /// </summary>
        public string CasesName { get; set; }
        public string TaskName { get; set; }
        public string URL { get; set; }
        public int IndexT { get; set; }
    }
}
