// Stand-in for the platform's main loop: posted work, await continuations and timers run on the program's one
// thread. Timers follow a clock that only moves while the host waits (the `wait` command), so a script sees the
// same result however fast it is typed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Tizen.Stubs
{
    internal sealed class MainLoop : SynchronizationContext
    {
        internal static readonly MainLoop Instance = new();

        readonly Queue<(SendOrPostCallback Callback, object State)> posted = new();
        readonly List<(long Due, long Order, object Owner, Action Tick)> timers = new();
        long clock, order;

        public override void Post(SendOrPostCallback callback, object state)
        {
            lock (posted)
            {
                posted.Enqueue((callback, state));
                Monitor.Pulse(posted);
            }
        }

        internal void Post(Action action) => Post(_ => action(), null);

        /// <summary>Runs <paramref name="tick"/> once, <paramref name="ms"/> from now; replaces the owner's earlier one.</summary>
        internal void Schedule(object owner, int ms, Action tick)
        {
            Cancel(owner);
            timers.Add((clock + ms, order++, owner, tick));
        }

        internal void Cancel(object owner) => timers.RemoveAll(t => t.Owner == owner);

        /// <summary>Runs the work posted so far, and the work that it posts in turn.</summary>
        internal void RunPosted()
        {
            while (true)
            {
                (SendOrPostCallback Callback, object State) item;
                lock (posted)
                {
                    if (posted.Count == 0)
                        return;
                    item = posted.Dequeue();
                }
                item.Callback(item.State);
            }
        }

        /// <summary>Lets timers and posted work run for <paramref name="ms"/> milliseconds.</summary>
        internal void Wait(int ms)
        {
            var watch = Stopwatch.StartNew();
            long start = clock;
            while (true)
            {
                RunPosted();
                long elapsed = Math.Min(watch.ElapsedMilliseconds, ms);
                var next = timers.OrderBy(t => t.Due).ThenBy(t => t.Order).FirstOrDefault();
                if (next.Tick != null && next.Due <= start + elapsed)
                {
                    clock = Math.Max(clock, next.Due);
                    timers.Remove(next);
                    next.Tick();
                    continue;
                }
                if (elapsed >= ms)
                    break;
                long sleep = (next.Tick != null ? Math.Min(next.Due - start, ms) : ms) - watch.ElapsedMilliseconds;
                lock (posted)
                {
                    if (posted.Count == 0 && sleep > 0)
                        Monitor.Wait(posted, (int)sleep);
                }
            }
            clock = start + ms;
        }
    }
}

namespace Tizen.Stubs
{
    /// <summary>A timer on the main loop, behind each toolkit's Timer: it ticks again while its tick returns true and
    /// it was not stopped; Start while it runs starts the countdown again.</summary>
    internal sealed class LoopTimer
    {
        readonly int interval;
        readonly Func<bool> tick;
        bool running;

        internal LoopTimer(int interval, Func<bool> tick)
        {
            this.interval = interval;
            this.tick = tick;
        }

        internal void Start()
        {
            running = true;
            MainLoop.Instance.Schedule(this, interval, Tick);
        }

        internal void Stop()
        {
            running = false;
            MainLoop.Instance.Cancel(this);
        }

        void Tick()
        {
            if (tick() && running)
                Start();
            else
                running = false;
        }
    }
}
