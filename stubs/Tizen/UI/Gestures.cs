// Stand-in for the pan gesture of the platform's UI toolkit (Tizen.UI), fed by the touches the host loop's `drag`
// command makes: the first motion along the detector's direction starts a pan where the touch went down, later
// motions continue it, and the touch's release finishes it.
using System;

namespace Tizen.UI
{
    public enum PanGestureDirection { Horizontal }

    public enum GestureState { Started, Continuing, Finished }

    public class PanGesture
    {
        internal PanGesture(GestureState state, Point position, Point displacement)
        {
            State = state;
            Position = position;
            ScreenDisplacement = displacement;
        }

        public GestureState State { get; }

        /// <summary>Where the touch is, in the view that the detector was handed; where it went down, for Started.</summary>
        public Point Position { get; }

        /// <summary>How far the touch moved since the last event.</summary>
        public Point ScreenDisplacement { get; }
    }

    public class PanGestureDetectedEventArgs : EventArgs
    {
        internal PanGestureDetectedEventArgs(PanGesture gesture) => Gesture = gesture;

        public PanGesture Gesture { get; }
    }

    public class PanGestureDetector
    {
        (TouchState State, Point Position)? last;
        Point previous, start;
        bool panning;

        public PanGestureDirection Direction { get; set; }

        public event EventHandler<PanGestureDetectedEventArgs> Detected;

        /// <summary>Reads one touch; true while it belongs to a pan. A touch handed in again (the same state at the
        /// same place, as when a view takes a touch it was offered) counts once.</summary>
        public bool HandleEvent(View view, Touch touch)
        {
            var point = touch[0];
            if (last.Equals((point.State, point.Position)))
                return panning;
            last = (point.State, point.Position);
            var displacement = new Point(point.Position.X - previous.X, point.Position.Y - previous.Y);
            previous = point.Position;
            var origin = view.WindowBounds;
            var position = new Point(point.Position.X - origin.X, point.Position.Y - origin.Y);
            switch (point.State)
            {
                case TouchState.Down:
                    panning = false;
                    start = position;
                    return false;
                case TouchState.Motion when panning:
                    Raise(GestureState.Continuing, position, displacement);
                    return true;
                case TouchState.Motion when displacement.X != 0:
                    panning = true;
                    Raise(GestureState.Started, start, displacement);
                    return true;
                case TouchState.Motion:
                    return false;
                default:
                    if (!panning)
                        return false;
                    panning = false;
                    Raise(GestureState.Finished, position, displacement);
                    return true;
            }
        }

        /// <summary>There is one detector at a time here, so there are no others to cancel.</summary>
        public void CancelOtherGestureDetectors()
        {
        }

        void Raise(GestureState state, Point position, Point displacement) =>
            Detected?.Invoke(this, new PanGestureDetectedEventArgs(new PanGesture(state, position, displacement)));
    }
}
