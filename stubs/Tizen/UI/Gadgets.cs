// Stand-in for the gadget model of the platform's UI toolkit (Tizen.UI): a program hosts gadgets, classes that it
// names and that the stand-in finds in the assemblies beside the program, and drives their lifecycle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.Applications;
using Tizen.Stubs;

namespace Tizen.UI
{
    public enum UIGadgetType { Normal }

    public enum UIGadgetLifecycleState { Initialized, Created, Resumed, Paused, Destroyed }

    /// <summary>Handed to a gadget by hosts that make its loader; nothing here does.</summary>
    public interface ILoaderFactory
    {
    }

    public interface IUIGadget
    {
        UIGadgetLifecycleState State { get; }
    }

    public abstract class UIGadget : IUIGadget
    {
        protected UIGadget(UIGadgetType type)
        {
        }

        protected UIGadget(UIGadgetType type, ILoaderFactory loaderFactory, bool autoClose = true) : this(type)
        {
        }

        public UIGadgetLifecycleState State { get; private set; }

        protected virtual void OnPreCreate() { }
        protected virtual object OnCreate() => null;
        protected virtual void OnAppControlReceived(AppControlReceivedEventArgs e) { }
        protected virtual void OnPause() { }
        protected virtual void OnResume() { }
        protected virtual void OnDestroy() { }

        /// <summary>Ends the gadget once the current event is handled.</summary>
        public void Finish() => MainLoop.Instance.Post(() => UIGadgetManager.Destroy(this));

        internal void Create()
        {
            OnPreCreate();
            OnCreate();
            Change(UIGadgetLifecycleState.Created);
        }

        internal void Resume()
        {
            OnResume();
            Change(UIGadgetLifecycleState.Resumed);
        }

        internal void ReceiveAppControl(ReceivedAppControl appControl) => OnAppControlReceived(new AppControlReceivedEventArgs(appControl));

        internal void Destroy()
        {
            if (State == UIGadgetLifecycleState.Resumed)
            {
                OnPause();
                Change(UIGadgetLifecycleState.Paused);
            }
            OnDestroy();
            Change(UIGadgetLifecycleState.Destroyed);
        }

        void Change(UIGadgetLifecycleState state)
        {
            State = state;
            UIGadgetManager.RaiseLifecycleChanged(this);
        }
    }

    public class UIGadgetLifecycleChangedEventArgs : EventArgs
    {
        internal UIGadgetLifecycleChangedEventArgs(IUIGadget gadget) => UIGadget = gadget;

        public IUIGadget UIGadget { get; }
    }

    public static class UIGadgetManager
    {
        static readonly List<UIGadget> gadgets = new();

        public static event EventHandler<UIGadgetLifecycleChangedEventArgs> UIGadgetLifecycleChanged;

        /// <summary>Makes and creates the gadget class of that name, from an assembly beside the program.</summary>
        public static IUIGadget Add(string resourceType, string className)
        {
            // resourceType only names the gadget in the error message. The toolkit uses it to find
            // the gadget's installed resource package, while this stub takes the first assembly
            // beside the program that defines className.
            var type = Directory.GetFiles(AppContext.BaseDirectory, "*.dll")
                .Select(Load).Select(assembly => assembly?.GetType(className)).FirstOrDefault(t => t != null)
                ?? throw new InvalidOperationException($"no gadget {className} of {resourceType} is installed");
            var gadget = (UIGadget)Activator.CreateInstance(type);
            gadgets.Add(gadget);
            gadget.Create();
            return gadget;
        }

        public static void Resume(IUIGadget gadget, bool resumeAll)
        {
            if (gadget is UIGadget own && own.State != UIGadgetLifecycleState.Destroyed)
                own.Resume();
        }

        public static void SendAppControl(IUIGadget gadget, ReceivedAppControl appControl) => ((UIGadget)gadget).ReceiveAppControl(appControl);

        /// <summary>Destroys the gadget, if it is not yet, and forgets it.</summary>
        public static void Remove(IUIGadget gadget, bool destroy)
        {
            Destroy((UIGadget)gadget);
            gadgets.Remove((UIGadget)gadget);
        }

        public static void RemoveAll(bool destroy)
        {
            foreach (var gadget in gadgets.ToList())
                Remove(gadget, destroy);
        }

        internal static void Destroy(UIGadget gadget)
        {
            if (gadget.State != UIGadgetLifecycleState.Destroyed)
                gadget.Destroy();
        }

        internal static void RaiseLifecycleChanged(UIGadget gadget) =>
            UIGadgetLifecycleChanged?.Invoke(null, new UIGadgetLifecycleChangedEventArgs(gadget));

        static Assembly Load(string path)
        {
            try
            {
                var name = AssemblyName.GetAssemblyName(path);
                return AssemblyLoadContext.Default.Assemblies.FirstOrDefault(a => a.GetName().Name == name.Name)
                    ?? AssemblyLoadContext.Default.LoadFromAssemblyPath(path);
            }
            catch (BadImageFormatException)
            {
                return null;
            }
        }
    }
}
