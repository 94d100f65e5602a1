// Stand-in for the window of the platform's UI toolkit (Tizen.UI) and for the window system behind it: each call
// that reaches the window system (show, hide, raise, lower, move, resize, transparency, key grabs) is printed.
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.Stubs;

namespace Tizen.UI
{
    public class Window
    {
        static Window defaultWindow;

        /// <summary>Every window, bottom first.</summary>
        internal static readonly List<Window> Stack = new();

        Size size = new(1920, 1080);

        public Window(string title)
        {
            Title = title;
            DefaultLayer = new Layer(this);
            Stack.Add(this);
        }

        /// <summary>The program's own window, titled after the program, shown from the start.</summary>
        public static Window Default => defaultWindow ??= new Window(Assembly.GetEntryAssembly()?.GetName().Name) { IsShown = true };

        public Layer DefaultLayer { get; }

        public event EventHandler<KeyEventArgs> KeyEvent;
        public event EventHandler<TouchEventArgs> TouchEvent;

        internal string Title { get; }
        internal bool IsShown { get; private set; }
        internal bool IsLowered { get; private set; }

        public Size GetSize() => size;

        public void SetSize(int width, int height)
        {
            size = new Size(width, height);
            Report($"resized to {width}x{height}");
        }

        public void SetPosition(Point position) => Report($"moved to {Host.Number(position.X)},{Host.Number(position.Y)}");

        public void SetTransparency(bool transparent) => Report(transparent ? "transparent" : "opaque");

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
            Stack.Remove(this);
            Stack.Add(this);
            IsLowered = false;
            Report("raised");
        }

        public void Lower()
        {
            Stack.Remove(this);
            Stack.Insert(0, this);
            IsLowered = true;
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

        internal void RaiseKey(KeyEventArgs e) => KeyEvent?.Invoke(this, e);

        internal void RaiseTouch(TouchEventArgs e) => TouchEvent?.Invoke(this, e);

        void Report(string what) => Host.Report("window", $"{Title}: {what}");
    }
}
