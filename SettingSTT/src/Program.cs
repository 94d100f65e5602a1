/*
 * Starts the widget application from Main with a map of widget types to ids, and defines
 * ClickEventArgs, whose name is fixed at construction and read back through Name.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;

namespace SettingSTT
{
    public class ClickEventArgs : EventArgs
    {
        readonly string _name;
        public ClickEventArgs(string name)
        {
            _name = name;
        }
        public string Name { get => _name; }
    }
    /// <summary>
    /// Widget application that hosts SttSettingView under the widget id registered in Main.
    /// </summary>
    public class Program : NUIWidgetApplication
    {
        public Program(Dictionary<System.Type, string> widgetSet) : base(widgetSet)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        static void Main(string[] args)
        {
            // Each key is a view type and its value the id under which that view is offered as a
            // widget.
            Dictionary<Type, string> widgetSet = new Dictionary<Type, string>
            {
                {typeof(SttSettingView), "stt@org.tizen.cssetting-stt"}
            };

            var app = new Program(widgetSet);
            // Run passes the arguments on and starts the application's lifecycle, in which
            // OnCreate only defers to the base.
            app.Run(args);
        }
    }
}
