using System;
using System.Collections.Generic;

namespace TelviLor.TMMi.Model
{
    /// <summary>
    /// One HTTP test case. POST sends Content as the body. Any other method sends a GET with
    /// Content appended after '&amp;'. Assertion is "path=expected". IsServer cases are not run by
    /// HttpAction, and the rest run by ascending IndexT.
    /// </summary>
    public class Cases
    {
        /// <summary>
        /// 用例UKID
        /// </summary>
        public string CaseUkid { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 任务UKID
        /// </summary>
        public string TaskUkid { get; set; }
        /// <summary>
        /// 索引
        /// </summary>
        public int IndexT { get; set; }
        /// <summary>
        /// URL
        /// </summary>
        public string URL { get; set; }
        /// <summary>
        /// Header
        /// </summary>
        public List<Header> Headers { get; set; }
        /// <summary>
        /// 请求提
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 请求方式
        /// </summary>
        public Method RequestMethod { get; set; }
        /// <summary>
        /// 断言
        /// </summary>
        public string Assertion { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName { get; set; }
        /// <summary>
        /// 返回值
        /// </summary>
        public string ReturnValue { get; set; }
        /// <summary>
        /// 是否主机
        /// </summary>
        public bool IsServer { get; set; }
    }
}
