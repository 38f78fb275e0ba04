/*
 * Pairs a project and environment with a task's cases and their HttpAction.
 */
using System;

namespace TelviLor.TMMi.Model
{
    public class RunTask
    {
        public string ProjectUkid { get; set; }
        public string EnvironmentUkid { get; set; }
        public TaskCaseDto TaskCase { get; set; }
        public HttpAction Action { get; set; }
    }
}
