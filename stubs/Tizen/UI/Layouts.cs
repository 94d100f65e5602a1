// Stand-in for the layouts of the platform's UI toolkit (Tizen.UI.Layouts): containers that keep their children
// and layout settings. Only AbsoluteLayout places its children, and only from their proportional LayoutBounds.
using System;
using System.Collections.Generic;

namespace Tizen.UI.Layouts
{
    /// <summary>How a child reads its LayoutBounds: its position is always a share of the room the layout leaves it;
    /// with All its size is a share of the layout's too, otherwise the child's own desired size.</summary>
    [Flags]
    public enum AbsoluteLayoutFlags
    {
        None = 0,
        WidthContent = 1,
        HeightContent = 2,
        All = 4,
    }

    public class AbsoluteLayout : ViewGroup
    {
        internal override void OnChildAdded(View child) => LayoutChildren();

        internal override void OnSizeChanged() => LayoutChildren();

        internal void LayoutChildren()
        {
            foreach (var child in Children)
            {
                if (child.LayoutBounds is not Rect bounds)
                    continue;
                bool proportional = child.LayoutFlags.HasFlag(AbsoluteLayoutFlags.All);
                child.Width = proportional ? bounds.Width * Width : child.DesiredWidth;
                child.Height = proportional ? bounds.Height * Height : child.DesiredHeight;
                child.X = bounds.X * (Width - child.Width);
                child.Y = bounds.Y * (Height - child.Height);
            }
        }
    }

    public readonly struct GridLength
    {
        readonly string kind;

        GridLength(string kind) => this.kind = kind;

        public static GridLength Star => new("*");
        public static GridLength Auto => new("auto");

        public override string ToString() => kind;
    }

    public class Grid : ViewGroup
    {
        public IList<GridLength> RowDefinitions { get; } = new List<GridLength>();
    }

    public class VStack : ViewGroup
    {
    }

    public class HStack : ViewGroup
    {
        public float Spacing { get; set; }
        public LayoutAlignment ItemAlignment { get; set; }
    }
}
