/*
 * Checks TMMiScheduler against real time with a 100 ms interval. Repeats go on until the handle is
 * disposed or the scheduler is cleared, a throwing action keeps being called, and the periodic
 * form hands exceptions to its handler. ImmediateScheduler runs actions inline, so an exception
 * there reaches the caller unchanged.
 */
using System;
using System.Threading;
using TelviLor.TMMi.Scheduler;
using Xunit;

namespace TMMi.Tests
{
    public class SchedulerTests
    {
        private static readonly TimeSpan interval = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Runs each action once, at once, on the caller's thread.
        /// </summary>
        private class ImmediateScheduler : IScheduler
        {
            public DateTimeOffset Now => DateTimeOffset.Now;
            public DateTimeOffset NextTime => Now;
            public IDisposable Schedule(TimeSpan delay, Action<IScheduler> action)
            {
                // The action runs inline, so its exception escapes Schedule itself.
                action(this);
                // There is no handle, because there is nothing to cancel.
                return null;
            }
            public void Clear()
            {
            }
        }

        /// <summary>
        /// Waits past a few intervals and asserts that the count didn't move.
        /// </summary>
        private static void AssertStopped(Func<int> count)
        {
            // The first pause lets a run already under way finish. The 500 ms after it spans five
            // intervals in which the count must not move.
            Thread.Sleep(100);
            var before = count();
            Thread.Sleep(500);
            Assert.Equal(before, count());
        }

        [Fact]
        public void ScheduledActionRepeatsUntilItsHandleIsDisposed()
        {
            var count = 0;
            IScheduler scheduler = new TMMiScheduler();
            var handle = scheduler.Schedule(interval, () => count++);
            // Right after scheduling, the pending item's next time is still ahead.
            Assert.True(scheduler.NextTime > scheduler.Now);
            App.WaitFor(() => count >= 3, 5);
            handle.Dispose();
            AssertStopped(() => count);
        }

        [Fact]
        public void ClearStopsEveryItem()
        {
            var first = 0;
            var second = 0;
            IScheduler scheduler = new TMMiScheduler();
            scheduler.Schedule(interval, () => first++);
            scheduler.Schedule(interval, () => second++);
            App.WaitFor(() => first >= 2 && second >= 2, 5);
            // Both items stop together, so their sum stays flat.
            scheduler.Clear();
            AssertStopped(() => first + second);
        }

        [Fact]
        public void ThrowingActionKeepsBeingCalled()
        {
            var count = 0;
            IScheduler scheduler = new TMMiScheduler();
            scheduler.Schedule(interval, () =>
            {
                count++;
                throw new InvalidOperationException("test");
            });
            App.WaitFor(() => count >= 3, 5);
            // Clearing stops the timer, so the throwing action does not keep running into later
            // tests.
            scheduler.Clear();
        }

        [Fact]
        public void ExceptionsGoToTheHandlerOrReachTheSchedulerUnchanged()
        {
            Assert.Throws<InvalidOperationException>(() => new ImmediateScheduler().Schedule(interval, () => throw new InvalidOperationException("once")));

            var caught = 0;
            string message = null;
            var handle = new TMMiScheduler().SchedulePeriodic(interval, () => throw new InvalidOperationException("periodic"), ex =>
            {
                message = ex.Message;
                caught++;
            });
            // Two calls to the handler show that the periodic run continues after an exception.
            App.WaitFor(() => caught >= 2, 5);
            handle.Dispose();
            // The handler receives the exception the action threw, with its message intact.
            Assert.Equal("periodic", message);
        }

        [Fact]
        public void SchedulePeriodicRepeatsUntilDisposed()
        {
            var count = 0;
            IScheduler scheduler = new TMMiScheduler();
            var handle = scheduler.SchedulePeriodic(interval, () => count++);
            App.WaitFor(() => count >= 3, 5);
            handle.Dispose();
            AssertStopped(() => count);
        }
    }
}
