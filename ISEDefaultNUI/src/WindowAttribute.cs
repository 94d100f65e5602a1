namespace ISEDefaultNUI
{
    /// <summary>
    /// It represents a set of attributes for the window.
    /// By using this, different attibutes can be set for different types of windows.
    /// </summary>
    public class WindowAttribute
    {
        /// <summary>
        /// For holding the window position.
        /// </summary>
        public class Position
        {
            /// <summary>
            /// X position
            /// </summary>
            public int X;

            /// <summary>
            /// Y position
            /// </summary>
            public int Y;

            /// <summary>
            /// Rotated X position
            /// </summary>
            public int rotationX;

            /// <summary>
            /// Rotated Y position
            /// </summary>
            public int rotationY;

            /// <summary>
            /// Constructor of a position class.
            /// </summary>
            public Position(int X, int Y, int rotationX, int rotationY)
            {
                // The parameters share the field names, so "this." is required here. Without it
                // each parameter would be assigned to itself and the fields would stay zero.
                this.X = X;
                // No range or sign check is made, so negative or off-screen values are kept as
                // they are.
                this.Y = Y;
                // The rotated coordinates are stored as given and are never derived from X and Y.
                // Callers must supply both pairs.
                this.rotationX = rotationX;
                this.rotationY = rotationY;
            }
        }

        /// <summary>
        /// It represents the backgound colour for IME window.
        /// </summary>
        public class BackgroundColor
        {
            /// <summary>
            /// Red
            /// </summary>
            public int Red;

            /// <summary>
            /// Green
            /// </summary>
            public int Green;

            /// <summary>
            /// Blue
            /// </summary>
            public int Blue;

            /// <summary>
            /// Alpha
            /// </summary>
            public int Alpha;

            /// <summary>
            /// Constructor of a BackgroundColor class.
            /// </summary>
            public BackgroundColor(int r, int g, int b, int a)
            {
                // The arguments run in the order red, green, blue, alpha, with alpha last.
                // Swapping them at a call site compiles without error because all four are int.
                Red = r;
                Green = g;
                Blue = b;
                // Channels are not clamped or validated. Any int, including negatives, is stored
                // unchanged and the fields stay publicly writable afterwards.
                Alpha = a;
            }
        }

        /// <summary>
        /// Display Orientation enums
        /// </summary>
        public enum DisplayMode {
            /// <summary>
            /// Portrait
            /// </summary>
            Portrait = 0,

            /// <summary>
            /// Landscape
            /// </summary>
            Landscape = 1
        };

        /// <summary>
        /// Ime window types
        /// </summary>
        public enum WindowType {
            /// <summary>
            /// Normal ime window
            /// </summary>
            Keypad = 0,

            /// <summary>
            /// Magnifier ime window
            /// </summary>
            Magnifier = 1,

            /// <summary>
            /// Dim ime window
            /// </summary>
            Dim = 2,

            /// <summary>
            /// Popup ime window
            /// </summary>
            Popup = 3,

            /// <summary>
            /// Auto popup ime window
            /// </summary>
            AutoPopup = 4,
        };

        /// <summary>
        /// Constructor of a WindowAttribute class.
        /// </summary>
        public WindowAttribute()
        {
        }
    }
}
