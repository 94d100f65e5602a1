// Stand-in for the input events of the platform's UI toolkit (Tizen.UI), as the host loop raises them.
using System;
using Tizen.Stubs;

namespace Tizen.UI
{
    public enum KeyState { Down, Up }

    public class WindowFocusChangedEventArgs : EventArgs
    {
        internal WindowFocusChangedEventArgs(bool hasFocus) => HasFocus = hasFocus;

        public bool HasFocus { get; }
    }

    public enum TouchState { Down, Up, Motion, Leave, Interrupted }

    public class KeyEvent
    {
        internal KeyEvent(string name, KeyState state)
        {
            KeyPressedName = name;
            State = state;
        }

        public string KeyPressedName { get; }
        public KeyState State { get; }
    }

    public class KeyEventArgs : EventArgs
    {
        internal KeyEventArgs(KeyEvent keyEvent) => KeyEvent = keyEvent;

        public KeyEvent KeyEvent { get; }
    }

    public class TouchPoint
    {
        internal TouchPoint(TouchState state, Point position)
        {
            State = state;
            Position = position;
        }

        public TouchState State { get; }

        /// <summary>Where the touch is, in the window.</summary>
        internal Point Position { get; }
    }

    /// <summary>The touch points of one touch event; the host loop makes one point a touch.</summary>
    public class Touch
    {
        readonly TouchPoint[] points;

        internal Touch(params TouchPoint[] points) => this.points = points;

        public TouchPoint this[int index] => points[index];
    }

    public class TouchEventArgs : EventArgs
    {
        internal TouchEventArgs(TouchKind kind, float x, float y) => Touch = new Touch(new TouchPoint(
            kind switch { TouchKind.Down => TouchState.Down, TouchKind.Motion => TouchState.Motion, _ => TouchState.Up }, new Point(x, y)));

        public Touch Touch { get; }
        public bool Handled { get; set; }
    }
}
