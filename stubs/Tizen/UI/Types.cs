// Stand-in for the value types of the platform's UI toolkit (Tizen.UI): colours, geometry and the enums that views take.
using System;
using System.Globalization;

namespace Tizen.UI
{
    public readonly struct Color
    {
        public Color(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public float R { get; }
        public float G { get; }
        public float B { get; }
        public float A { get; }

        public static Color Transparent => new(0, 0, 0, 0);
        public static Color White => new(1, 1, 1, 1);
        public static Color Black => new(0, 0, 0, 1);

        public Color WithAlpha(float alpha) => new(R, G, B, alpha);

        /// <summary>A colour written "#RRGGBB".</summary>
        public static Color FromHex(string hex)
        {
            float Channel(int at) => int.Parse(hex.AsSpan(at, 2), NumberStyles.HexNumber) / 255f;
            return new Color(Channel(1), Channel(3), Channel(5), 1);
        }
    }

    public readonly struct Point
    {
        public Point(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; }
        public float Y { get; }
    }

    public readonly struct Size
    {
        public Size(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; }
        public float Height { get; }
    }

    public readonly struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public float X { get; }
        public float Y { get; }
        public float Width { get; }
        public float Height { get; }
        public float Left => X;
        public float Right => X + Width;
        public Point Center => new(X + Width / 2, Y + Height / 2);
    }

    public readonly struct Thickness
    {
        public Thickness(float uniform)
        {
            Left = Top = Right = Bottom = uniform;
        }

        public Thickness(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }
    }

    /// <summary>Corner radii; a single number rounds every corner alike.</summary>
    public readonly struct CornerRadius
    {
        public CornerRadius(float uniform)
        {
            TopLeft = TopRight = BottomRight = BottomLeft = uniform;
        }

        public CornerRadius(float topLeft, float topRight, float bottomRight, float bottomLeft)
        {
            TopLeft = topLeft;
            TopRight = topRight;
            BottomRight = bottomRight;
            BottomLeft = bottomLeft;
        }

        public float TopLeft { get; }
        public float TopRight { get; }
        public float BottomRight { get; }
        public float BottomLeft { get; }

        public static implicit operator CornerRadius(float uniform) => new(uniform);
    }

    public class Shadow
    {
        public float BlurRadius { get; set; }
        public Color Color { get; set; }
        public Point Offset { get; set; }
        public Size Extends { get; set; }
    }

    /// <summary>Anchor points, as fractions of a view's size.</summary>
    public static class OriginPoint
    {
        public static Point CenterLeft => new(0, 0.5f);
    }

    public enum LayoutAlignment { Start, Center, End }

    public enum ResizePolicy { Fixed, Fill, FillToParent, Fit }

    public enum TextAlignment { Start, Center, End }

    public enum ScrollDirection { Vertical, Horizontal }

    public enum ClippingMode { Disabled, ClipToBoundingBox }

    public enum KeyGrabMode { Shared }

    /// <summary>An accessibility action sent to a view; the parts here only pass it on.</summary>
    public enum AccessibilityAction { }
}
