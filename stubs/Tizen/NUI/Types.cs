// Stand-in for the value types of the platform's older UI toolkit (Tizen.NUI): colours, sizes, alignments and the
// layouts that views take. There is no layout engine: a layout keeps its settings.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.NUI
{
    public delegate TResult EventHandlerWithReturnType<T, TEventArgs, TResult>(T source, TEventArgs e);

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

        /// <summary>A colour written "#RRGGBB".</summary>
        public Color(string hex) : this(Channel(hex, 1), Channel(hex, 3), Channel(hex, 5), 1)
        {
        }

        public Color(Color other) : this(other.R, other.G, other.B, other.A)
        {
        }

        static float Channel(string hex, int at) => int.Parse(hex.AsSpan(at, 2), System.Globalization.NumberStyles.HexNumber) / 255f;

        public static Color Transparent => new(0, 0, 0, 0);
        public static Color White => new(1, 1, 1, 1);
        public static Color Black => new(0, 0, 0, 1);
        public static Color Blue => new(0, 0, 1, 1);
        public static Color Grey => new(0.5f, 0.5f, 0.5f, 1);
        public static Color Silver => new(0.75f, 0.75f, 0.75f, 1);
        public static Color LightGrey => new(0.83f, 0.83f, 0.83f, 1);
    }

    public readonly struct Size
    {
        public Size(float width, float height, float depth = 0)
        {
            Width = width;
            Height = height;
            Depth = depth;
        }

        public float Width { get; }
        public float Height { get; }
        public float Depth { get; }
    }

    public readonly struct Size2D
    {
        public Size2D(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
    }

    public readonly struct Position2D
    {
        public Position2D(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; }
        public int Y { get; }
    }

    /// <summary>Four numbers, such as the radii of a view's corners; one number stands for all four.</summary>
    public readonly struct Vector4
    {
        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public float X { get; }
        public float Y { get; }
        public float Z { get; }
        public float W { get; }

        public static implicit operator Vector4(float all) => new(all, all, all, all);
    }

    public readonly struct Extents
    {
        public Extents(ushort start, ushort end, ushort top, ushort bottom)
        {
            Start = start;
            End = end;
            Top = top;
            Bottom = bottom;
        }

        public ushort Start { get; }
        public ushort End { get; }
        public ushort Top { get; }
        public ushort Bottom { get; }
    }

    /// <summary>A value for each state of a control; one value stands for every state.</summary>
    public class Selector<T>
    {
        public T Normal { get; set; }
        public T Selected { get; set; }
        public T Focused { get; set; }
        public T Pressed { get; set; }
        public T Disabled { get; set; }
        public T DisabledSelected { get; set; }

        public static implicit operator Selector<T>(T all) => new()
        {
            Normal = all, Selected = all, Focused = all, Pressed = all, Disabled = all, DisabledSelected = all,
        };
    }

    /// <summary>A point as fractions of a view's size, for anchors.</summary>
    public class Position
    {
        public Position(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; }
        public float Y { get; }
        public float Z { get; }
    }

    public static class ParentOrigin
    {
        public static Position Center => new(0.5f, 0.5f, 0.5f);
    }

    public static class PivotPoint
    {
        public static Position Center => new(0.5f, 0.5f, 0.5f);
    }

    public enum ResizePolicyType { Fixed, FillToParent }

    public enum NotificationLevel { High, Top }

    public enum VisualTransformPolicyType { Absolute, Relative }

    /// <summary>Scaled pixels to pixels; the display here is at scale 1.</summary>
    public static class GraphicsTypeExtensions
    {
        public static float SpToPx(this int sp) => sp;

        public static float SpToPx(this float sp) => sp;

        public static Size SpToPx(this Size sp) => sp;

        public static Size2D SpToPx(this Size2D sp) => sp;

        public static Extents SpToPx(this Extents sp) => sp;
    }

    public class ThemeChangedEventArgs : EventArgs
    {
        ThemeChangedEventArgs()
        {
        }
    }

    /// <summary>The theme's style of each kind of view, by the view type's full name. ThemeChanged is never raised here.</summary>
    public static class ThemeManager
    {
        public static event EventHandler<ThemeChangedEventArgs> ThemeChanged;

        /// <summary>The device's theme: the settings key db/setting/theme (stub-data/vconf.tsv), else the light one.</summary>
        public static string PlatformThemeId => vconf_get_str("db/setting/theme") ?? "org.tizen.default-light-theme";

        [DllImport("libvconf.so.0")]
        static extern string vconf_get_str(string key);

        public static BaseComponents.ViewStyle GetStyle(string styleName) => styleName == typeof(Components.AppBar).FullName
            ? new Components.AppBarStyle { BackButton = new Components.ButtonStyle { IconUrl = Components.AppBarStyle.BackIcon } }
            : null;
    }

    /// <summary>A window's border: a frame view the window makes for it when the border is enabled.</summary>
    public class DefaultBorder
    {
        public uint BorderLineThickness { get; set; }
        public Window.BorderResizePolicyType ResizePolicy { get; set; }

        public virtual void CreateBorderView(BaseComponents.View borderView) { }

        public virtual void OnCreated(BaseComponents.View borderView) { }
    }

    /// <summary>Settings by key, such as a text field's hidden-input settings.</summary>
    public class PropertyMap
    {
        internal Dictionary<int, PropertyValue> Values { get; } = new();

        public void Add(int key, PropertyValue value) => Values[key] = value;
    }

    public class PropertyValue
    {
        public PropertyValue(int value) => Value = value;

        internal int Value { get; }
    }

    /// <summary>The keys of a text field's hidden-input settings; Mode 1 hides every character, 0 none.</summary>
    public static class HiddenInputProperty
    {
        public const int Mode = 0;
    }

    public enum HiddenInputModeType { HideNone, HideAll, HideCount, ShowCount, ShowLastCharacter }

    /// <summary>The keyboard a text field asks for, as the settings map it gives the field.</summary>
    public class InputMethod
    {
        public enum PanelLayoutType { Normal, IP, Password }

        public PanelLayoutType PanelLayout { get; set; }

        public PropertyMap OutputMap
        {
            get
            {
                var map = new PropertyMap();
                map.Add(0, new PropertyValue((int)PanelLayout));
                return map;
            }
        }
    }

    public enum FittingModeType { ShrinkToFit }

    /// <summary>How an image is drawn; nothing is drawn here, so its map is empty.</summary>
    public class ImageVisual
    {
        public Color MixColor { get; set; }
        public string URL { get; set; }
        public FittingModeType FittingMode { get; set; }
        public PropertyMap OutputVisualMap => new();
    }

    /// <summary>A class of animations; the parts only import its static members, which they do not use.</summary>
    public class Animation
    {
    }

    public enum LineWrapMode { Word, Character, Mixed }

    public enum HorizontalAlignment { Begin, Center, End }

    public enum VerticalAlignment { Top, Center, Bottom }

    public enum HorizontalAlignmentType { Left, Center, Right }

    /// <summary>Width and height specifications that are not a number of pixels.</summary>
    public static class LayoutParamPolicies
    {
        public const int MatchParent = -1;
        public const int WrapContent = -2;
    }

    public class LayoutItem
    {
    }

    public class LinearLayout : LayoutItem
    {
        public enum Orientation { Horizontal, Vertical }

        public Orientation LinearOrientation { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public Size2D CellPadding { get; set; }
    }

    public class GridLayout : LayoutItem
    {
        public enum Orientation { Horizontal, Vertical }

        public Orientation GridOrientation { get; set; }
        public int Columns { get; set; }
        public int Rows { get; set; }
        public float ColumnSpacing { get; set; }
    }

    public class FlexLayout : LayoutItem
    {
        public enum FlexDirection { Column, Row }

        public enum FlexJustification { SpaceBetween, SpaceAround }

        public FlexDirection Direction { get; set; }
        public FlexJustification Justification { get; set; }
    }
}

namespace Tizen.NUI.Text
{
    /// <summary>How a text field hides what is typed in it.</summary>
    public class HiddenInput
    {
        public HiddenInputModeType Mode { get; set; }
        public char SubstituteCharacter { get; set; }
        public int SubstituteCount { get; set; }
        public int ShowLastCharacterDuration { get; set; }
    }
}

namespace Tizen.NUI.Accessibility
{
    /// <summary>The parts import this namespace and use nothing from it; a type must be in it for it to exist.</summary>
    internal static class AccessibilityNamespace
    {
    }
}
