/*
 * Extension overloads on IScheduler that turn plain Actions into Action<IScheduler> callbacks,
 * send exceptions to an optional handler and build repeating schedules. Every Schedule overload
 * ends in the four-argument one, which wraps the action in a try/catch and hands it to the
 * scheduler's own Schedule(delay, Action<IScheduler>). Every SchedulePeriodic overload ends in the
 * delay, interval and handler one. Its local ScheduleOnce runs the action and then schedules
 * itself again after interval. The IDisposable it returns holds the item currently waiting to run,
 * so disposing it disposes that item.
 */
using System;

namespace TelviLor.TMMi.Scheduler
{
    public static class SchedulerExtensions
    {
        #region Schedule

        public static IDisposable Schedule(this IScheduler @this, TimeSpan delay, Action<IScheduler> action)
        {
            return @this.Schedule(delay, action, null);
        }

        public static IDisposable Schedule(this IScheduler @this, TimeSpan delay, Action action)
        {
            return @this.Schedule(delay, scheduler => action(), null);
        }

        public static IDisposable Schedule(this IScheduler @this, TimeSpan delay, Action action, Action<Exception> exceptionHandler)
        {
            // The adapter lambda drops the scheduler argument. It is never null, so the catch
            // filter in the wrapper always passes for this overload.
            return @this.Schedule(delay, scheduler => action(), (scheduler, exception) => exceptionHandler(exception));
        }

        /// <summary>
        /// Exceptions thrown by action go to exceptionHandler instead of reaching the scheduler.
        /// Without a handler they reach the scheduler unchanged.
        /// </summary>
        public static IDisposable Schedule(this IScheduler @this, TimeSpan delay, Action<IScheduler> action, Action<IScheduler, Exception> exceptionHandler)
        {
            return @this.Schedule(delay, scheduler =>
            {
                try
                {
                    action(scheduler);
                }
                catch (Exception ex) when (exceptionHandler != null)
                {
                    exceptionHandler(scheduler, ex);
                }
            });
        }

        #endregion

        #region Schedule Once

        public static IDisposable SchedulePeriodic(this IScheduler @this, TimeSpan interval, Action<IScheduler> action, Action<IScheduler, Exception> exceptionHandler)
        {
            // Interval-only overloads use zero delay. The first run is requested at once, and each
            // later run is requested interval after the previous run ends.
            return @this.SchedulePeriodic(TimeSpan.Zero, interval, action, exceptionHandler);
        }

        public static IDisposable SchedulePeriodic(this IScheduler @this, TimeSpan interval, Action action)
        {
            return @this.SchedulePeriodic(TimeSpan.Zero, interval, scheduler => action());
        }

        public static IDisposable SchedulePeriodic(this IScheduler @this, TimeSpan interval, Action action, Action<Exception> exceptionHandler)
        {
            return @this.SchedulePeriodic(TimeSpan.Zero, interval, scheduler => action(), (scheduler, exception) => exceptionHandler(exception));
        }

        public static IDisposable SchedulePeriodic(this IScheduler @this, TimeSpan interval, Action<IScheduler> action)
        {
            return @this.SchedulePeriodic(TimeSpan.Zero, interval, action);
        }

        public static IDisposable SchedulePeriodic(this IScheduler @this, TimeSpan delay, TimeSpan interval, Action<IScheduler> action, Action<IScheduler, Exception> exceptionHandler)
        {
            // Created before the first Schedule call, so ScheduleOnce, which captures it, always
            // has a holder for the next item.
            var disposable = new SingleAssignmentDisposable();

            disposable.Disposable = @this.Schedule(
                delay,
                ScheduleOnce
            );

            return disposable;

            // Rescheduling happens only after action returns, so start times drift by the action's
            // duration. With delay 0, interval 5 s and an action taking 2 s, runs start near 0, 7
            // and 14 s if the scheduler fires on time.
            void ScheduleOnce(IScheduler scheduler)
            {
                try
                {
                    action(scheduler);
                }
                catch (Exception ex) when (exceptionHandler != null)
                {
                    exceptionHandler(scheduler, ex);
                }
                finally
                {
                    // Sits in finally, so the chain continues even when action throws. Without an
                    // exceptionHandler, the exception goes to the scheduler.
                    disposable.Disposable = scheduler.Schedule(
                        interval,
                        ScheduleOnce
                    );
                }
            }
        }

        #endregion

        #region Schedule Periodic

        public static IDisposable SchedulePeriodic(this IScheduler @this, TimeSpan delay, TimeSpan interval, Action action)
        {
            return @this.SchedulePeriodic(delay, interval, scheduler => action());
        }

        public static IDisposable SchedulePeriodic(this IScheduler @this, TimeSpan delay, TimeSpan interval, Action action, Action<Exception> exceptionHandler)
        {
            return @this.SchedulePeriodic(delay, interval, scheduler => action(), (scheduler, exception) => exceptionHandler(exception));
        }

        

        public static IDisposable SchedulePeriodic(this IScheduler @this, TimeSpan delay, TimeSpan interval, Action<IScheduler> action)
        {
            return @this.SchedulePeriodic(delay, interval, action, null);
        }

        #endregion

        #region Helper Classes

        /// <summary>
        /// Holds the single pending item of a periodic chain. Each new value disposes the one
        /// before, which for the chain is the item that has just run.
        /// </summary>
        private class SingleAssignmentDisposable : IDisposable
        {
            private IDisposable _disposable;

            public bool IsDisposed { get; private set; }

            public IDisposable Disposable
            {
                set
                {
                    _disposable?.Dispose();
                    _disposable = value;

                    // If Dispose ran while an action was executing, the item scheduled in its
                    // finally block arrives after IsDisposed is set and is disposed at once, so
                    // nothing stays pending.
                    if (IsDisposed)
                    {
                        DisposeDisposable();
                    }
                }
            }

            public void Dispose()
            {
                DisposeDisposable();

                IsDisposed = true;
            }

            private void DisposeDisposable()
            {
                if (_disposable == null)
                {
                    return;
                }

                _disposable.Dispose();
                // Cleared so that a second Dispose or a later set does not dispose the same item
                // again.
                _disposable = null;
            }
        }

        #endregion
    }
}
