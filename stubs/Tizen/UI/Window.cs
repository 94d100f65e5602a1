// Stand-in for the window of the platform's UI toolkit (Tizen.UI) and for the window system behind it: each call
// that reaches the window system (show, hide, raise, lower, move, resize, transparency, key grabs) is printed.
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.Stubs;

namespace Tizen.UI
{
    public class Window : IScreenWindow
    {
        static Window defaultWindow;

        Size size = new(Screen.DefaultSize.Width, Screen.DefaultSize.Height);

        public Window(string title)
        {
            Title = title;
            Screen.Add(this);
        }

        /// <summary>The program's own window, titled after the program, shown from the start.</summary>
        public static Window Default => defaultWindow ??= new Window(Assembly.GetEntryAssembly()?.GetName().Name) { IsShown = true };

        public Layer DefaultLayer { get; } = new();

        public event EventHandler<KeyEventArgs> KeyEvent;
        public event EventHandler<TouchEventArgs> TouchEvent;

        public string Title { get; }
        public bool IsShown { get; private set; }

        public Size GetSize() => size;

        public void SetSize(int width, int height)
        {
            size = new Size(width, height);
            Report($"resized to {width}x{height}");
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
        }

        public void Hide()
        {
            IsShown = false;
            Report("hidden");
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

        void IScreenWindow.Touch(TouchKind kind) =>
            TouchEvent?.Invoke(this, new TouchEventArgs(kind));
    }
}
