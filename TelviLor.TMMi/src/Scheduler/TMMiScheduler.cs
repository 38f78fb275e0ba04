/*
 * Runs scheduled actions from one background timer that ticks every 50 ms while anything is
 * pending and stops once the list empties. Schedule adds a TimeoutObject and wakes the timer. Each
 * tick drops cancelled items, snapshots the due ones under the list lock, then runs them outside
 * it. A repeating item's next time is set after its action returns, and a failing action is logged
 * and still rescheduled. The items list is the shared state, and every access to it locks on the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;

namespace TelviLor.TMMi.Scheduler
{
    /// <summary>
    /// Runs each scheduled TimeoutObject on its own background timer, one action at a time, and
    /// again every NexTimeSpan after the end of the run until it is disposed or cleared.
    /// </summary>
    public class TMMiScheduler : IScheduler
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TMMiScheduler));
        /// <summary>
        /// Schedulers with pending items, kept here so that their timers are not collected.
        /// </summary>
        private static readonly HashSet<TMMiScheduler> running = new HashSet<TMMiScheduler>();
        /// <summary>
        /// 计时器检查间隔
        /// </summary>
        private static readonly TimeSpan resolution = TimeSpan.FromMilliseconds(50);
        private readonly List<TimeoutObject> items = new List<TimeoutObject>();
        /// <summary>
        /// The timer is created stopped, and it is also the monitor that keeps ticks from
        /// overlapping.
        /// </summary>
        private readonly Timer timer;

        public TMMiScheduler()
        {
            timer = new Timer(Tick, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        }

        public DateTimeOffset Now
        {
            get
            {
                return DateTimeOffset.Now;
            }
        }

        public DateTimeOffset NextTime
        {
            get
            {
                lock (items)
                {
                    // With nothing pending, DefaultIfEmpty yields default(DateTimeOffset), so the
                    // result is DateTimeOffset.MinValue.
                    return items.Where(o => !o.IsCancelled).Select(o => o.NextTick).DefaultIfEmpty().Min();
                }
            }
        }

        public IDisposable Schedule(TimeSpan delay, Action<IScheduler> action)
        {
            var item = new TimeoutObject(action, delay);
            lock (items)
            {
                items.Add(item);
                lock (running)
                {
                    running.Add(this);
                }
                // The timer is restarted here under the items lock, which pairs with the empty
                // check in Tick. A Schedule racing the last tick either adds its item before the
                // count is read or re-arms the timer after it was stopped.
                timer.Change(resolution, resolution);
            }
            return item;
        }

        public void Clear()
        {
            lock (items)
            {
                // Cleared items are dropped at once. The timer keeps running until the next tick
                // finds the list empty and stops it.
                items.ForEach(o => o.Dispose());
                items.Clear();
            }
        }

        private void Tick(object state)
        {
            // A tick that comes while the last one is still running is skipped.
            if (!Monitor.TryEnter(timer))
            {
                return;
            }
            try
            {
                List<TimeoutObject> due;
                lock (items)
                {
                    items.RemoveAll(o => o.IsCancelled);
                    // The snapshot lets actions run without holding the lock, so other threads can
                    // schedule or clear in the meantime.
                    due = items.Where(o => o.NextTick <= Now).ToList();
                }
                foreach (var item in due)
                {
                    // An item disposed after the snapshot was taken is skipped here.
                    if (item.IsCancelled)
                    {
                        continue;
                    }
                    try
                    {
                        item.Action(this);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        log.Error(ex);
                    }
                    lock (items)
                    {
                        // A zero span runs once.
                        if (item.NexTimeSpan > TimeSpan.Zero)
                        {
                            // The next start is measured from the end of the run. With a 100 ms
                            // span and a 30 ms action, the item is due about 130 ms after it
                            // started, then runs on the next 50 ms tick.
                            item.NextTick = Now.Add(item.NexTimeSpan);
                        }
                        else
                        {
                            items.Remove(item);
                        }
                    }
                }
                lock (items)
                {
                    items.RemoveAll(o => o.IsCancelled);
                    if (items.Count == 0)
                    {
                        timer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                        lock (running)
                        {
                            running.Remove(this);
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(timer);
            }
        }
    }
}
