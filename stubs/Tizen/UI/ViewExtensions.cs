// Stand-in for the fluent view helpers of the platform's UI toolkit (Tizen.UI). An AbsoluteLayout reads a child's
// LayoutBounds and LayoutFlags; the other hints are for a layout engine, and there is none here: they hand the
// view back unchanged.
using Tizen.UI.Layouts;

namespace Tizen.UI
{
    public static class ViewExtensions
    {
        /// <summary>Hands the view out through <paramref name="self"/> too, so a tree can be built in one expression.</summary>
        public static T Self<T>(this T view, out T self)
        {
            self = view;
            return view;
        }

        public static T LayoutFlags<T>(this T view, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None) where T : View
        {
            view.LayoutFlags = flags;
            return view;
        }

        public static T LayoutBounds<T>(this T view, float x, float y, float width, float height) where T : View
        {
            view.LayoutBounds = new Rect(x, y, width, height);
            return view;
        }

        public static T LayoutBounds<T>(this T view, float x, float y) where T : View => view.LayoutBounds(x, y, 0, 0);

        /// <summary>The view's bounds in its window.</summary>
        public static Rect ScreenScaledBounds(this View view) => view.WindowBounds;

        public static T Margin<T>(this T view, float left, float top, float right, float bottom) where T : View => view;
        public static T Margin<T>(this T view, float horizontal, float vertical) where T : View => view;
        public static T ImagePadding<T>(this T view, Thickness padding) where T : View => view;
        public static T HorizontalLayoutAlignment<T>(this T view, LayoutAlignment alignment) where T : View => view;
        public static T VerticalLayoutAlignment<T>(this T view, LayoutAlignment alignment) where T : View => view;
        public static T Row<T>(this T view, int row) where T : View => view;
        public static T Center<T>(this T view) where T : View => view;
        public static T Expand<T>(this T view) where T : View => view;
        public static T Fill<T>(this T view) where T : View => view;
        public static T FillHorizontal<T>(this T view) where T : View => view;
        public static T StartVertical<T>(this T view) where T : View => view;
        public static T TextCenter<T>(this T view) where T : View => view;
    }
}
