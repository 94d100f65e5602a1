// Stand-in for the platform's input and display: delivers the host loop's key, tap, drag and slide commands to the
// shown windows of the UI toolkit (Tizen.UI), and prints those windows as trees.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.UI.Components;

namespace Tizen.UI
{
    internal static class WindowDriver
    {
        static IEnumerable<Window> ShownTopFirst => Window.Stack.AsEnumerable().Reverse().Where(w => w.IsShown);

        /// <summary>Key down then up on the focused window: the top shown one, else the program's own.</summary>
        internal static void Key(string name)
        {
            var window = ShownTopFirst.FirstOrDefault() ?? Window.Default;
            window.RaiseKey(new KeyEventArgs(new KeyEvent(name, KeyState.Down)));
            window.RaiseKey(new KeyEventArgs(new KeyEvent(name, KeyState.Up)));
        }

        /// <summary>The first shown view that the target names by its text, its image's file name or its type; a
        /// window's title names the window itself, where a touch reaches no view.</summary>
        internal static View Find(string target)
        {
            foreach (var window in ShownTopFirst)
            {
                if (window.Title == target)
                    return window.DefaultLayer;
                var found = Descendants(window.DefaultLayer).FirstOrDefault(v => v.Caption == target || v.GetType().Name == target);
                if (found != null)
                    return found;
            }
            return null;
        }

        static IEnumerable<View> Descendants(View view) => view.Shown.SelectMany(child => Descendants(child).Prepend(child));

        internal static void Tap(View view)
        {
            Touch(view, TouchState.Down);
            Touch(view, TouchState.Up);
        }

        internal static void Drag(View view, float dx, float dy)
        {
            Touch(view, TouchState.Down);
            for (int step = 1; step <= 4; step++)
                Touch(view, TouchState.Motion);
            Touch(view, TouchState.Up);
        }

        /// <summary>Moves a slider to a value as a drag would: down, a motion to the value, up.</summary>
        internal static void Slide(InteractiveProgress slider, float value)
        {
            Touch(slider, TouchState.Down);
            slider.SlideTarget = value;
            Touch(slider, TouchState.Motion);
            slider.SlideTarget = null;
            Touch(slider, TouchState.Up);
        }

        /// <summary>A touch goes to the view, then up through its parents until one handles it, then to the window.</summary>
        static void Touch(View view, TouchState state)
        {
            var e = new TouchEventArgs(state);
            for (var v = view; v != null && !e.Handled; v = v.Parent)
                v.RaiseTouch(e);
            var root = view;
            while (root.Parent != null)
                root = root.Parent;
            if (!e.Handled && root is Layer layer)
                layer.Window.RaiseTouch(e);
        }

        internal static void Print()
        {
            foreach (var window in ShownTopFirst)
            {
                Console.WriteLine($"Window \"{window.Title}\"" + (window.IsLowered ? " [lowered]" : ""));
                foreach (var view in window.DefaultLayer.Shown)
                    Print(view, 1);
            }
        }

        static void Print(View view, int depth)
        {
            var line = new List<string> { new string(' ', depth * 2) + view.GetType().Name };
            if (view.Caption != null)
                line.Add($"\"{view.Caption}\"");
            if (view.State != null)
                line.Add(view.State);
            Console.WriteLine(string.Join(" ", line));
            foreach (var child in view.Shown)
                Print(child, depth + 1);
        }
    }
}
