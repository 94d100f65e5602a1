// Stand-in for the timer of the platform's UI toolkit (Tizen.UI): it ticks on the main loop (Host/MainLoop.cs).
using System;
using Tizen.Stubs;

namespace Tizen.UI
{
    public class Timer
    {
        readonly int interval;
        bool running;

        public Timer(int interval) => this.interval = interval;

        /// <summary>Runs at each tick; the timer goes on while it returns true and is not stopped.</summary>
        public event Func<bool> TickHandler;

        /// <summary>Starts the countdown, or starts it again from now.</summary>
        public void Start()
        {
            running = true;
            MainLoop.Instance.Schedule(this, interval, Tick);
        }

        public void Stop()
        {
            running = false;
            MainLoop.Instance.Cancel(this);
        }

        void Tick()
        {
            bool again = TickHandler?.Invoke() ?? false;
            if (again && running)
                Start();
            else
                running = false;
        }
    }
}
