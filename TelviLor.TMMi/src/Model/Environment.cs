/*
 * Holds one environment: its ids, base HTTP address, name, status, owning user and the name of its
 * project.
 */
using System;
namespace TelviLor.TMMi.Model
{
    /// <summary>
    /// 环境
    /// </summary>
    public class Environment
    {
        public string EnvironmentUkid { get; set; }
        public string ProjectUkid { get; set; }
        public string HttpUrl { get; set; }
        public string Name { get; set; }
        public int Status { get; set; }
        public long UserId { get; set; }
        public string ProjectName { get; set; }
    }
}
