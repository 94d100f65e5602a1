using System;

namespace ISEDefaultNUI
{
    /// <summary>
    /// Custom class to pass arguments to a custom event handler.
    /// Visible property indicates that the window should be shown or hidden.
    /// </summary>
    public class VisibleChangedEventArgs : EventArgs
    {
        private bool _visible;

        /// <summary>
        /// Only this assembly can create these args, and the value is fixed here because Visible
        /// has no setter.
        /// </summary>
        internal VisibleChangedEventArgs(bool visible)
        {
            _visible = visible;
        }

        /// <summary>
        /// It indicates whether user's requierment for showing or hiding the window.
        /// </summary>
        public bool Visible
        {
            // True asks for the window to be shown, false for it to be hidden.
            get
            {
                return _visible;
            }
        }
    }
}
