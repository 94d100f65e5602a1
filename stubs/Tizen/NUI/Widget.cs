// Stand-in for the widget application of the platform's older UI toolkit (Tizen.NUI): the host creates each
// registered widget class once, with the program's window, after the application's OnCreate, and ends it before
// the application's OnTerminate. What a widget hands its viewer (SetContentInfo) is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.Stubs;

namespace Tizen.NUI
{
    public class NUIWidgetApplication : CoreApplication
    {
        readonly Dictionary<Type, string> widgetSet;
        readonly List<Widget> widgets = new();

        public NUIWidgetApplication(Dictionary<Type, string> widgetSet) => this.widgetSet = widgetSet;

        internal override void AfterCreate()
        {
            foreach (var type in widgetSet.Keys)
            {
                var widget = (Widget)Activator.CreateInstance(type, true);
                widgets.Add(widget);
                widget.Create(NUIApplication.GetDefaultWindow());
            }
        }

        internal override void BeforeTerminate()
        {
            foreach (var widget in widgets)
                widget.Terminate();
        }
    }

    public class Widget
    {
        public enum TerminationType { Permanent, Temporary }

        protected virtual void OnCreate(string contentInfo, Window window) { }
        protected virtual void OnPause() { }
        protected virtual void OnResume() { }
        protected virtual void OnResize(Window window) { }
        protected virtual void OnTerminate(string contentInfo, TerminationType type) { }
        protected virtual void OnUpdate(string contentInfo, int force) { }

        /// <summary>Hands the widget's viewer its content info, a bundle's encoded text.</summary>
        public void SetContentInfo(string contentInfo)
        {
            using var bundle = Bundle.Decode(contentInfo);
            Host.Report("widget", "content info " + string.Join(" ", bundle.Strings.Select(item => $"{item.Key}={item.Value}")));
        }

        internal void Create(Window window) => OnCreate(null, window);

        internal void Terminate() => OnTerminate(null, TerminationType.Permanent);
    }
}
