// Stand-in for the layouts of the platform's UI toolkit (Tizen.UI.Layouts): containers that keep their children
// and layout settings. There is no layout engine here.
using System;
using System.Collections.Generic;

namespace Tizen.UI.Layouts
{
    [Flags]
    public enum AbsoluteLayoutFlags
    {
        None = 0,
        All = ~0,
    }

    public class AbsoluteLayout : ViewGroup
    {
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
        public Thickness Padding { get; set; }
    }
}
