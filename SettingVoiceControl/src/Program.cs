/*
 * Starts a NUI widget application. Main builds a table that pairs the VoiceSettingView widget
 * class with its widget id and hands it to the base constructor. Run then starts the application
 * loop, which creates widget instances from that table. The two EventArgs classes hold read-only
 * data set once in their constructors: a clicked item's name, or a switch's new value and name.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.Components;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Accessibility;

namespace SettingVoiceControl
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
    public class SwitchEventArgs : EventArgs
    {
        readonly bool _value;
        readonly string _name;
        public SwitchEventArgs(bool value, string name)
        {
            _value = value;
            _name = name;
        }
        public bool Value { get => _value; }
        public string Name { get => _name; }
    }
    public class Program : NUIWidgetApplication
    {
        public Program(Dictionary<System.Type, string> widgetSet) : base(widgetSet)
        {
        }
        public static readonly string ItemContentNameIcon = "ItemIcon";
        public static readonly string ItemContentNameTitle = "ItemTitle";
        public static readonly string ItemContentNameDescription = "ItemDescription";

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        static void Main(string[] args)
        {
            // Each key is a widget class and each value is the id the platform uses to ask for it,
            // so adding a widget type means adding an entry here.
            Dictionary<Type, string> widgetSet = new Dictionary<Type, string>
            {
                {typeof(VoiceSettingView), "voicecontrol@org.tizen.cssetting-voicecontrol"}
            };

            var app = new Program(widgetSet);
            app.Run(args);
        }
    }
}
