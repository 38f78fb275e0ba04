using System;

namespace TelviLor.TMMi.Scheduler
{
    /// <summary>
    /// 时间差单元
    /// </summary>
    class TimeoutObject : IDisposable
    {
        /// <summary>
        /// 时间倒数计时器
        /// </summary>
        /// <param name="action">回调方法</param>
        /// <param name="nextTick">下次执行本方法的时间</param>
        public TimeoutObject(Action<IScheduler> action, DateTimeOffset nextTick)
        {
            // With an absolute time, NexTimeSpan keeps its default of zero.
            Action = action;
            NextTick = nextTick;
        }
        /// <summary>
        /// 时间倒数计时器
        /// </summary>
        /// <param name="action">回调方法</param>
        /// <param name="timeSpan">下次执行本方法的时间</param>
        public TimeoutObject(Action<IScheduler> action, TimeSpan timeSpan)
        {
            Action = action;
            NexTimeSpan = timeSpan;
            // Taken from the local clock at construction. A span of 30 s gives a NextTick 30 s
            // after this object is created.
            NextTick = DateTimeOffset.Now.Add(timeSpan);
        }
        /// <summary>
        /// 下次执行的时间
        /// </summary>
        public TimeSpan NexTimeSpan { get; set; }
        /// <summary>
        /// Only sets the flag. The callback stays in place, so whatever fires it has to check
        /// IsCancelled.
        /// </summary>
        public void Dispose()
        {
            IsCancelled = true;
        }
        /// <summary>
        /// 是否已撤回
        /// </summary>
        public bool IsCancelled { get; private set; }
        /// <summary>
        /// 回调
        /// </summary>
        public Action<IScheduler> Action { get; private set; }
        /// <summary>
        /// 下次回调时间
        /// </summary>
        public DateTimeOffset NextTick { get; set; }
    }
}
