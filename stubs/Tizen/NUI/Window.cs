// Stand-in for the application and window of the platform's older UI toolkit (Tizen.NUI) and for the window system
// behind them: each call that reaches the window system (move, resize, transparency) is printed.
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.Stubs;

namespace Tizen.NUI
{
    public class NUIApplication : CoreApplication
    {
        static Window defaultWindow;

        public static bool IsUsingXaml { get; set; }

        /// <summary>The program's own window, titled after the program, shown from the start.</summary>
        public static Window GetDefaultWindow()
        {
            if (defaultWindow == null)
            {
                defaultWindow = new Window(Assembly.GetEntryAssembly()?.GetName().Name);
                Screen.UpdateFocus();
            }
            return defaultWindow;
        }
    }

    /// <summary>A key event's key: the host loop gives its name as both KeyPressedName and KeyString.</summary>
    public class Key
    {
        public enum StateType { Down, Up }

        internal Key(string name, StateType state)
        {
            KeyPressedName = KeyString = name;
            State = state;
        }

        public string KeyPressedName { get; }
        public string KeyString { get; }
        public int KeyCode => 0;
        public StateType State { get; }
    }

    public class WindowOrientationChangedEventArgs : EventArgs
    {
        internal WindowOrientationChangedEventArgs(Window.WindowOrientation orientation) => WindowOrientation = orientation;

        public Window.WindowOrientation WindowOrientation { get; }
    }

    public class Window : IScreenWindow
    {
        public enum BorderResizePolicyType { Fixed, Free }

        /// <summary>The window's rotation, in degrees.</summary>
        public enum WindowOrientation
        {
            Portrait = 0,
            Landscape = 90,
            PortraitInverse = 180,
            LandscapeInverse = 270,
        }

        readonly List<View> views = new();
        Size2D size = new(Screen.DefaultSize.Width, Screen.DefaultSize.Height);
        Navigator navigator;

        internal Window(string title)
        {
            Title = title;
            Screen.Add(this);
        }

        public event EventHandler<KeyEventArgs> KeyEvent;

        /// <summary>Raised by the display when the device turns (the host command "window rotate ANGLE").</summary>
        public event EventHandler<WindowOrientationChangedEventArgs> OrientationChanged;

        /// <summary>The program's own window.</summary>
        public static Window Instance => NUIApplication.GetDefaultWindow();

        public string Title { get; }
        public bool IsShown => true;

        public Size2D WindowSize
        {
            get => size;
            set
            {
                size = value;
                Report($"resized to {value.Width}x{value.Height}");
            }
        }

        public Size2D Size => WindowSize;

        public Position2D WindowPosition
        {
            set => Report($"moved to {value.X},{value.Y}");
        }

        /// <summary>Nothing is drawn here, so the colour is kept and not shown.</summary>
        public Color BackgroundColor { get; set; }

        public void SetTransparency(bool transparent) => Report(transparent ? "transparent" : "opaque");

        /// <summary>How far above other windows a notification window stays.</summary>
        public bool SetNotificationLevel(NotificationLevel level)
        {
            Report($"notification level {level.ToString().ToLowerInvariant()}");
            return true;
        }

        public void SetAcceptFocus(bool accept) => Report(accept ? "accepts focus" : "refuses focus");

        public void Show() => Report("shown");

        /// <summary>Gives the window a border: the border makes its frame view, and the window system is told.</summary>
        public bool EnableBorder(DefaultBorder border)
        {
            var frame = new View();
            border.CreateBorderView(frame);
            border.OnCreated(frame);
            Report($"border enabled, {border.BorderLineThickness} px line, {border.ResizePolicy.ToString().ToLowerInvariant()} resize");
            return true;
        }

        public void Add(View view) => views.Add(view);

        public void Remove(View view) => views.Remove(view);

        /// <summary>The window's page stack, made on first use.</summary>
        public Navigator GetDefaultNavigator()
        {
            if (navigator == null)
                Add(navigator = new Navigator());
            return navigator;
        }

        void Report(string what) => Host.Report("window", $"{Title}: {what}");

        IEnumerable<IScreenView> IScreenWindow.ScreenChildren => views;

        void IScreenWindow.Key(string name, bool down) =>
            KeyEvent?.Invoke(this, new KeyEventArgs(new Key(name, down ? Key.StateType.Down : Key.StateType.Up)));

        void IScreenWindow.Touch(TouchKind kind, float x, float y)
        {
        }

        void IScreenWindow.Focus(bool hasFocus)
        {
        }

        void IScreenWindow.Rotate(int degrees) =>
            OrientationChanged?.Invoke(this, new WindowOrientationChangedEventArgs((WindowOrientation)degrees));

        public class KeyEventArgs : EventArgs
        {
            internal KeyEventArgs(Key key) => Key = key;

            public Key Key { get; }
        }
    }
}
