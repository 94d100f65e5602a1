// Stand-in for the window of the platform's UI toolkit (Tizen.UI) and for the window system behind it: each call
// that reaches the window system (show, hide, raise, lower, move, resize, transparency, key grabs, input region,
// destroy) is printed.
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.Stubs;

namespace Tizen.UI
{
    public class Window : IScreenWindow, IDisposable
    {
        static Window defaultWindow;

        /// <summary>A window of its own, hidden until shown.</summary>
        public Window(string title)
        {
            Title = title;
            DefaultLayer.Width = Screen.DefaultSize.Width;
            DefaultLayer.Height = Screen.DefaultSize.Height;
            Screen.Add(this);
        }

        /// <summary>The program's own window, titled after the program, shown from the start.</summary>
        public static Window Default
        {
            get
            {
                if (defaultWindow == null)
                {
                    defaultWindow = new Window(Assembly.GetEntryAssembly()?.GetName().Name) { IsShown = true };
                    Screen.UpdateFocus();
                }
                return defaultWindow;
            }
        }

        /// <summary>The window's views; it has the window's size.</summary>
        public Layer DefaultLayer { get; } = new();

        public event EventHandler<KeyEventArgs> KeyEvent;
        public event EventHandler<TouchEventArgs> TouchEvent;
        public event EventHandler<WindowFocusChangedEventArgs> FocusChanged;

        public string Title { get; }
        public bool IsShown { get; private set; }

        public Size GetSize() => new(DefaultLayer.Width, DefaultLayer.Height);

        public void SetSize(int width, int height)
        {
            DefaultLayer.Width = width;
            DefaultLayer.Height = height;
            Report($"resized to {width}x{height}");
        }

        /// <summary>The part of the window that takes touches.</summary>
        public void SetInputRegion(Rect region) =>
            Report($"input region {Host.Number(region.X)},{Host.Number(region.Y)} {Host.Number(region.Width)}x{Host.Number(region.Height)}");

        public void Dispose()
        {
            IsShown = false;
            Screen.Remove(this);
            Report("destroyed");
        }

        public void SetPosition(Point position) => Report($"moved to {Host.Number(position.X)},{Host.Number(position.Y)}");

        public void SetTransparency(bool transparent) => Report(transparent ? "transparent" : "opaque");

        /// <summary>Nothing is drawn here, so the colour is not kept.</summary>
        public void SetBackgroundColor(Color color)
        {
        }

        public void Show()
        {
            IsShown = true;
            Report("shown");
            Screen.UpdateFocus();
        }

        public void Hide()
        {
            IsShown = false;
            Report("hidden");
            Screen.UpdateFocus();
        }

        public void Raise()
        {
            Screen.Raise(this);
            Report("raised");
        }

        public void Lower()
        {
            Screen.Lower(this);
            Report("lowered");
        }

        public bool GrabKey(int keyCode, KeyGrabMode mode)
        {
            Report($"key {keyCode} grabbed {mode.ToString().ToLowerInvariant()}");
            return true;
        }

        public bool UngrabKey(int keyCode)
        {
            Report($"key {keyCode} ungrabbed");
            return true;
        }

        void Report(string what) => Host.Report("window", $"{Title}: {what}");

        IEnumerable<IScreenView> IScreenWindow.ScreenChildren => DefaultLayer.Children;

        void IScreenWindow.Key(string name, bool down) =>
            KeyEvent?.Invoke(this, new KeyEventArgs(new KeyEvent(name, down ? KeyState.Down : KeyState.Up)));

        void IScreenWindow.Touch(TouchKind kind, float x, float y) => TouchEvent?.Invoke(this, new TouchEventArgs(kind, x, y));

        void IScreenWindow.Focus(bool hasFocus) => FocusChanged?.Invoke(this, new WindowFocusChangedEventArgs(hasFocus));
    }
}
