// Stand-in for the platform's application framework (Tizen.Applications): the application base classes whose
// lifecycle the host loop (Host/Host.cs) drives.
using System;
using System.Threading.Tasks;
using Tizen.Stubs;

namespace Tizen.Applications
{
    public abstract class Application
    {
        protected Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        /// <summary>The program's own folders; Resource is the res/ folder copied beside its binary.</summary>
        public DirectoryInfo DirectoryInfo { get; } = new DirectoryInfo();

        internal bool IsExiting { get; private set; }

        /// <summary>Asks the loop to end once the current event is handled.</summary>
        public void Exit() => IsExiting = true;
    }

    public class DirectoryInfo
    {
        public string Resource => AppContext.BaseDirectory + "res/";
    }

    /// <summary>The lifecycle the platform drives: create, app controls, resume, terminate.</summary>
    public abstract class CoreApplication : Application
    {
        /// <summary>Runs the work on the main loop, and completes with its result.</summary>
        public static Task<T> Post<T>(Func<T> work)
        {
            var done = new TaskCompletionSource<T>();
            MainLoop.Instance.Post(() => done.SetResult(work()));
            return done.Task;
        }

        public virtual void Run(string[] args) => Host.Run(this, args);

        protected virtual void OnCreate() { }
        protected virtual void OnAppControlReceived(AppControlReceivedEventArgs e) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnTerminate() { }

        /// <summary>What the application type itself does once the program's OnCreate has run, and before its
        /// OnTerminate runs.</summary>
        internal virtual void AfterCreate() { }
        internal virtual void BeforeTerminate() { }

        internal void Create()
        {
            OnCreate();
            AfterCreate();
        }

        internal void ReceiveAppControl(ReceivedAppControl appControl) => OnAppControlReceived(new AppControlReceivedEventArgs(appControl));
        internal void Resume() => OnResume();

        internal void Terminate()
        {
            BeforeTerminate();
            OnTerminate();
        }
    }

    public class AppControlReceivedEventArgs : EventArgs
    {
        internal AppControlReceivedEventArgs(ReceivedAppControl appControl) => ReceivedAppControl = appControl;

        public ReceivedAppControl ReceivedAppControl { get; }
    }
}
