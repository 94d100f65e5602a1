// Stand-in for the timer of the platform's older UI toolkit (Tizen.NUI): it ticks on the main loop
// (Host/MainLoop.cs).
using System;
using Tizen.Stubs;

namespace Tizen.NUI
{
    public class Timer : IDisposable
    {
        readonly LoopTimer timer;

        public Timer(uint milliSecond) => timer = new LoopTimer((int)milliSecond, () => Tick?.Invoke(this, new TickEventArgs()) ?? false);

        /// <summary>Runs at each tick; the timer goes on while it returns true and is not stopped.</summary>
        public event EventHandlerWithReturnType<object, TickEventArgs, bool> Tick;

        public void Start() => timer.Start();

        public void Stop() => timer.Stop();

        public void Dispose() => timer.Stop();

        public class TickEventArgs : EventArgs
        {
            internal TickEventArgs()
            {
            }
        }
    }
}
