// The host program: the phone's part and no more.
// PendingTimers: a look at the runtime's timer queues, so that a command waits for an await
// Task.Delay(…) (or another one-shot timer) that is about to fire and come back to the main thread,
// as a UI test harness waits for the app's idling resources. It reads System.Threading's private
// TimerQueue/TimerQueueTimer fields; if they are not there (another runtime), it sees no timers.
using System;
using System.Reflection;
using System.Threading;

namespace NORROVIO.Host
{
    internal static class PendingTimers
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        private static readonly Type QueueType = typeof(Timer).Assembly.GetType("System.Threading.TimerQueue");
        private static readonly Type TimerType = typeof(Timer).Assembly.GetType("System.Threading.TimerQueueTimer");
        private static readonly PropertyInfo Instances = QueueType?.GetProperty("Instances", Any);
        private static readonly PropertyInfo TickCount = QueueType?.GetProperty("TickCount64", Any);
        private static readonly FieldInfo ShortTimers = QueueType?.GetField("_shortTimers", Any);
        private static readonly FieldInfo LongTimers = QueueType?.GetField("_longTimers", Any);
        private static readonly FieldInfo Next = TimerType?.GetField("_next", Any);
        private static readonly FieldInfo StartTicks = TimerType?.GetField("_startTicks", Any);
        private static readonly FieldInfo DueTime = TimerType?.GetField("_dueTime", Any);
        private static readonly FieldInfo Period = TimerType?.GetField("_period", Any);
        private static readonly FieldInfo Canceled = TimerType?.GetField("_canceled", Any);

        /// <summary>How soon the next one-shot timer fires, if one fires within the horizon; else null.</summary>
        public static TimeSpan? SoonestOneShot(TimeSpan horizon)
        {
            try
            {
                if (Instances == null || TickCount == null || Next == null || StartTicks == null || DueTime == null || Period == null || Canceled == null)
                    return null;
                var now = (long)TickCount.GetValue(null);
                long? soonest = null;
                foreach (var queue in (Array)Instances.GetValue(null))
                {
                    foreach (var list in new[] { ShortTimers, LongTimers })
                    {
                        var timer = list?.GetValue(queue);
                        for (var n = 0; timer != null && n < 100000; n++, timer = Next.GetValue(timer))
                        {
                            if ((bool)Canceled.GetValue(timer) || (uint)Period.GetValue(timer) != uint.MaxValue)
                                continue;
                            var due = (uint)DueTime.GetValue(timer);
                            if (due == uint.MaxValue)
                                continue;
                            var left = (long)StartTicks.GetValue(timer) + due - now;
                            if (left < 0)
                                left = 0;
                            if (left <= horizon.TotalMilliseconds && (soonest == null || left < soonest))
                                soonest = left;
                        }
                    }
                }
                return soonest == null ? (TimeSpan?)null : TimeSpan.FromMilliseconds(soonest.Value);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
