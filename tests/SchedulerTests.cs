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
        /// Waits past a few intervals and asserts that the count didn't move.
        /// </summary>
        private static void AssertStopped(Func<int> count)
        {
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
            scheduler.Clear();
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
