using System;

namespace TelviLor.TMMi.Scheduler
{
    public interface IScheduler
    {
        /// <summary>
        /// 获取现在时间，由于可能存在当操作任务时间耗费较长
        /// 此属性以属性方式返回现在时间
        /// </summary>
        DateTimeOffset Now { get; }

        /// <summary>
        /// 获取下次操作时间
        /// </summary>
        DateTimeOffset NextTime { get; }

        /// <summary>
        /// 计划任务
        /// </summary>
        /// <param name="delay">调度时间间隔</param>
        /// <param name="action">计划操作</param>
        /// <returns>任务信息</returns>
        IDisposable Schedule(TimeSpan delay, Action<IScheduler> action);

        /// <summary>
        /// 清除所有任务信息，清除之后将停止任务
        /// </summary>
        void Clear();
    }
}
