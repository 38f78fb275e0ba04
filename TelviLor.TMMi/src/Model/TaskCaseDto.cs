/*
 * Bundles a task with the list of cases HttpAction runs for it.
 */
using System.Collections.Generic;

namespace TelviLor.TMMi.Model
{
    /// <summary>
    /// 模型
    /// </summary>
    public class TaskCaseDto
    {
        public Task CurrentTask { get; set; }
        public List<Cases> Cases { get; set; }
    }
}
