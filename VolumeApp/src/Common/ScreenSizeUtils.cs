/*
 * Exposes the default window's size, read again on every access, as integer height and width plus
 * a portrait check.
 */
using Tizen.UI;

namespace VolumeApp.Common;

public static class ScreenSizeUtils
{
    public static bool IsPortrait => Window.Default.GetSize().Height > Window.Default.GetSize().Width;
    public static int Height => (int)(Window.Default.GetSize().Height);
    public static int Width => (int)(Window.Default.GetSize().Width);
}
