// Stand-in for the timer of the platform's UI toolkit (Tizen.UI): it ticks on the main loop (Host/MainLoop.cs).
using System;
using Tizen.Stubs;

namespace Tizen.UI
{
    public class Timer
    {
        readonly LoopTimer timer;

        public Timer(int interval) => timer = new LoopTimer(interval, () => TickHandler?.Invoke() ?? false);

        /// <summary>Runs at each tick; the timer goes on while it returns true and is not stopped.</summary>
        public event Func<bool> TickHandler;

        /// <summary>Starts the countdown, or starts it again from now.</summary>
        public void Start() => timer.Start();

        public void Stop() => timer.Stop();
    }
}
