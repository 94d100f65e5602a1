/*
 * Holds shared layout constants for the volume popup: the main view's padding, width, height and
 * drop shadow, and the size, margin and inner padding of its round icons.
 */
using Tizen.UI;
namespace VolumeApp.Common
{
    static class AppCommon
    {
        public static float mainViewPadding = 15f;
        public static Shadow mainViewLightBoxShadow = new Shadow { BlurRadius = 8f, Color = new Tizen.UI.Color(0f, 0f, 0f, 0.16f), Offset = new Point(0f, 2f) };
        public static float mainViewWidth = 80;
        public static float mainViewHeight = 440;
        public static float iconSize = 55f;
        public static float iconMargin = 15;
        public static float iconPadding = 8f;
    }
}
