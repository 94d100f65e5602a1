// Stand-in for the input events of the platform's UI toolkit (Tizen.UI), as the host loop raises them.
using System;
using Tizen.Stubs;

namespace Tizen.UI
{
    public enum KeyState { Down, Up }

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
        internal TouchPoint(TouchState state) => State = state;

        public TouchState State { get; }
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
        internal TouchEventArgs(TouchKind kind) =>
            Touch = new Touch(new TouchPoint(kind switch { TouchKind.Down => TouchState.Down, TouchKind.Motion => TouchState.Motion, _ => TouchState.Up }));

        public Touch Touch { get; }
        public bool Handled { get; set; }
    }
}
