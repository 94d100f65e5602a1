// Stand-in for the platform's display and input: the shown windows of every UI toolkit, stacked, receiving the host
// loop's key, tap, drag and slide commands, and printed as trees after each command.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Stubs
{
    internal enum TouchKind { Down, Motion, Up }

    /// <summary>A view as the screen sees it, in either toolkit.</summary>
    internal interface IScreenView
    {
        IScreenView ScreenParent { get; }

        /// <summary>The views printed under this one; a control's own parts are drawn as the control.</summary>
        IEnumerable<IScreenView> ScreenChildren { get; }

        /// <summary>What the printed line shows after the type, and what a command's target may name.</summary>
        string Caption { get; }

        /// <summary>The view's state as printed, such as [on] or [disabled]; null for none.</summary>
        string State { get; }

        /// <summary>Where the view's centre is in its window, for the touches a command aims at it.</summary>
        (float X, float Y) Centre { get; }

        /// <summary>Offers a touch meant for a view inside this one; true when this one takes it.</summary>
        bool Intercept(TouchKind kind, float x, float y);

        /// <summary>Raises the view's touch event at window position (x, y); true when a handler consumed it.</summary>
        bool Touch(TouchKind kind, float x, float y);

        /// <summary>Clicks the view; false when it is not something that clicks.</summary>
        bool Click();
    }

    internal interface IScreenSlider
    {
        /// <summary>The value the slider's next motion moves it to, as a finger's position would give it.</summary>
        float? SlideTarget { set; }
    }

    internal interface IScreenTextField
    {
        /// <summary>Sets the text as typing it would, raising the field's text-changed event.</summary>
        void Type(string text);
    }

    internal interface IScreenWindow
    {
        string Title { get; }
        bool IsShown { get; }
        IEnumerable<IScreenView> ScreenChildren { get; }
        void Key(string name, bool down);
        void Touch(TouchKind kind, float x, float y);
        void Focus(bool hasFocus);

        /// <summary>The window turns to that angle, in degrees.</summary>
        void Rotate(int degrees)
        {
        }
    }

    internal static class Screen
    {
        /// <summary>Every window, bottom first.</summary>
        static readonly List<IScreenWindow> stack = new();
        static readonly HashSet<IScreenWindow> lowered = new();
        static IScreenWindow focused;

        /// <summary>The size of a program's default window; the launch option --window WxH sets another.</summary>
        internal static (int Width, int Height) DefaultSize { get; set; } = (1920, 1080);

        static IEnumerable<IScreenWindow> ShownTopFirst => stack.AsEnumerable().Reverse().Where(w => w.IsShown);

        internal static void Add(IScreenWindow window) => stack.Add(window);

        internal static void Remove(IScreenWindow window)
        {
            stack.Remove(window);
            lowered.Remove(window);
            UpdateFocus();
        }

        internal static void Raise(IScreenWindow window)
        {
            stack.Remove(window);
            stack.Add(window);
            lowered.Remove(window);
            UpdateFocus();
        }

        internal static void Lower(IScreenWindow window)
        {
            stack.Remove(window);
            stack.Insert(0, window);
            lowered.Add(window);
            UpdateFocus();
        }

        /// <summary>The focus follows the top shown window: the one that loses it and the one that gets it are told.</summary>
        internal static void UpdateFocus()
        {
            var top = ShownTopFirst.FirstOrDefault();
            if (top == focused)
                return;
            var old = focused;
            focused = top;
            old?.Focus(false);
            top?.Focus(true);
        }

        /// <summary>Another application comes to the front: the focused window loses the focus.</summary>
        internal static void OtherApplicationInFront()
        {
            var old = focused;
            focused = null;
            old?.Focus(false);
        }

        /// <summary>Key down then up on the focused window: the top shown one, else the top one.</summary>
        internal static void Key(string name)
        {
            SendKey(name, true);
            SendKey(name, false);
        }

        internal static void SendKey(string name, bool down) => Focused?.Key(name, down);

        /// <summary>The device turns: the focused window turns with it.</summary>
        internal static void Rotate(int degrees) => Focused?.Rotate(degrees);

        /// <summary>The window that keys and turns reach: the top shown one, else the top one.</summary>
        static IScreenWindow Focused => ShownTopFirst.FirstOrDefault() ?? stack.LastOrDefault();

        /// <summary>The first shown view that the target names by its caption or its type; a window's title names
        /// the window itself, where a touch reaches no view (View is then null).</summary>
        internal static (IScreenWindow Window, IScreenView View)? Find(string target)
        {
            foreach (var window in ShownTopFirst)
            {
                if (window.Title == target)
                    return (window, null);
                var found = Named(window.ScreenChildren.SelectMany(Descendants), target);
                if (found != null)
                    return (window, found);
            }
            return null;
        }

        /// <summary>The first shown view inside <paramref name="view"/> that the target names.</summary>
        internal static IScreenView FindIn(IScreenView view, string target) =>
            view == null ? null : Named(view.ScreenChildren.SelectMany(Descendants), target);

        /// <summary>The first of the views that the target names, or, for "NAME#N" when no view is named so, the Nth
        /// that NAME names.</summary>
        static IScreenView Named(IEnumerable<IScreenView> views, string target)
        {
            var shown = views.ToList();
            var found = shown.FirstOrDefault(v => Names(v, target));
            int hash = target.LastIndexOf('#');
            if (found == null && hash > 0 && int.TryParse(target[(hash + 1)..], out int n) && n > 0)
                found = shown.Where(v => Names(v, target[..hash])).Skip(n - 1).FirstOrDefault();
            return found;
        }

        static bool Names(IScreenView view, string target) => view.Caption == target || view.GetType().Name == target;

        static IEnumerable<IScreenView> Descendants(IScreenView view) => view.ScreenChildren.SelectMany(Descendants).Prepend(view);

        /// <summary>Touch down and up at the view's centre, then a click on the view or the nearest parent that clicks.</summary>
        internal static void Tap(IScreenWindow window, IScreenView view)
        {
            var (x, y) = view?.Centre ?? (0, 0);
            Touch(window, view, TouchKind.Down, x, y);
            Touch(window, view, TouchKind.Up, x, y);
            var clicked = view;
            while (clicked != null && !clicked.Click())
                clicked = clicked.ScreenParent;
        }

        /// <summary>Touch down at the view's centre, five motions that add up to (dx, dy), then up.</summary>
        internal static void Drag(IScreenWindow window, IScreenView view, float dx, float dy)
        {
            var (x, y) = view?.Centre ?? (0, 0);
            Touch(window, view, TouchKind.Down, x, y);
            for (int step = 1; step <= 5; step++)
                Touch(window, view, TouchKind.Motion, x + dx * step / 5, y + dy * step / 5);
            Touch(window, view, TouchKind.Up, x + dx, y + dy);
        }

        /// <summary>Moves a slider to a value as a drag would: down, a motion to the value, up.</summary>
        internal static void Slide(IScreenWindow window, IScreenView view, float value)
        {
            var slider = (IScreenSlider)view;
            var (x, y) = view.Centre;
            Touch(window, view, TouchKind.Down, x, y);
            slider.SlideTarget = value;
            Touch(window, view, TouchKind.Motion, x, y);
            slider.SlideTarget = null;
            Touch(window, view, TouchKind.Up, x, y);
        }

        /// <summary>A touch is first offered to the view and its parents, outermost first, and goes to the first that
        /// takes it, else to the view; from there up through the parents until one consumes it, then to the window.</summary>
        internal static void Touch(IScreenWindow window, IScreenView view, TouchKind kind, float x, float y)
        {
            var path = new List<IScreenView>();
            for (var v = view; v != null; v = v.ScreenParent)
                path.Insert(0, v);
            view = path.FirstOrDefault(p => p.Intercept(kind, x, y)) ?? view;
            for (var v = view; v != null; v = v.ScreenParent)
            {
                if (v.Touch(kind, x, y))
                    return;
            }
            window.Touch(kind, x, y);
        }

        internal static void Print()
        {
            foreach (var window in ShownTopFirst)
            {
                Console.WriteLine($"Window \"{window.Title}\"" + (lowered.Contains(window) ? " [lowered]" : ""));
                foreach (var view in window.ScreenChildren)
                    Print(view, 1);
            }
        }

        static void Print(IScreenView view, int depth)
        {
            var line = new List<string> { new string(' ', depth * 2) + view.GetType().Name };
            if (view.Caption != null)
                line.Add($"\"{view.Caption.Replace("\r", "").Replace("\n", "\\n")}\"");
            if (view.State != null)
                line.Add(view.State);
            Console.WriteLine(string.Join(" ", line));
            foreach (var child in view.ScreenChildren)
                Print(child, depth + 1);
        }
    }
}
