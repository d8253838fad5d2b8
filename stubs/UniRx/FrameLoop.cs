// Stand-in for UniRx: its main-thread side, the scheduler and per-frame polling that UniRx runs on
// Unity's frame loop. Own code; the work runs in the engine stand-in's per-frame work stage, on
// game time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using Host = UnityEngine.Host;

namespace UniRx
{
    internal static class FrameLoop
    {
        // Game time is a float summed frame by frame, so it can land a hair short of a due time.
        const double Tolerance = 1e-5;

        static readonly List<WorkItem> work = new List<WorkItem>();
        static readonly List<Poller> pollers = new List<Poller>();
        static long sequence;

        static FrameLoop()
        {
            Host.FrameWork += Tick;
            Host.Resetting += Reset;
        }

        internal static double Now => Host.time;

        internal static bool IsDue(double due)
        {
            return due <= Now + Tolerance;
        }

        /// <summary>Runs the work in the first frame work stage at or after the due game time.</summary>
        internal static IDisposable Schedule(double due, Func<IDisposable> run)
        {
            var item = new WorkItem(due, sequence++, run);
            work.Add(item);
            return item;
        }

        /// <summary>Calls the tick in every frame work stage until disposed.</summary>
        internal static IDisposable Poll(Action tick)
        {
            var poller = new Poller(tick);
            pollers.Add(poller);
            return poller;
        }

        static void Tick()
        {
            // Work scheduled while this runs waits for the next frame, even when already due.
            List<WorkItem> due = work.Where(w => IsDue(w.due)).OrderBy(w => w.due).ThenBy(w => w.order).ToList();
            foreach (WorkItem item in due)
            {
                if (work.Remove(item))
                {
                    Host.Guard(item.Run);
                }
            }
            foreach (Poller poller in pollers.ToList())
            {
                if (!pollers.Contains(poller))
                {
                    continue;
                }
                bool done = false;
                Host.Guard(() =>
                {
                    poller.tick();
                    done = true;
                });
                // As in UniRx's frame coroutines, a poll whose subscriber throws is logged and ends.
                if (!done)
                {
                    poller.Dispose();
                }
            }
        }

        static void Reset()
        {
            work.Clear();
            pollers.Clear();
        }

        sealed class WorkItem : IDisposable
        {
            internal readonly double due;
            internal readonly long order;
            readonly Func<IDisposable> run;
            IDisposable result;
            bool disposed;

            internal WorkItem(double due, long order, Func<IDisposable> run)
            {
                this.due = due;
                this.order = order;
                this.run = run;
            }

            internal void Run()
            {
                result = run();
                if (disposed)
                {
                    result?.Dispose();
                }
            }

            public void Dispose()
            {
                disposed = true;
                work.Remove(this);
                result?.Dispose();
            }
        }

        sealed class Poller : IDisposable
        {
            internal readonly Action tick;

            internal Poller(Action tick)
            {
                this.tick = tick;
            }

            public void Dispose()
            {
                pollers.Remove(this);
            }
        }
    }

    /// <summary>
    /// UniRx's main-thread scheduler for System.Reactive's timed operators: Now is game time, and
    /// work runs on the frame loop when due.
    /// </summary>
    internal sealed class FrameScheduler : IScheduler
    {
        internal static readonly FrameScheduler Instance = new FrameScheduler();
        static readonly DateTimeOffset Origin = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

        public DateTimeOffset Now => Origin.AddSeconds(FrameLoop.Now);

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            return At(FrameLoop.Now, state, action);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return At(FrameLoop.Now + Math.Max(0, dueTime.TotalSeconds), state, action);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return At((dueTime - Origin).TotalSeconds, state, action);
        }

        IDisposable At<TState>(double due, TState state, Func<IScheduler, TState, IDisposable> action)
        {
            return FrameLoop.Schedule(due, () => action(this, state));
        }
    }
}
