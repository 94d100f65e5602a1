/*
 * Supplies the popup's fixed dark background color and reuses the main view shadow from AppCommon.
 */
using Tizen.UI;

namespace VolumeApp.Common;

public static class ThemeColor
{
    public static Shadow PopupBoxShadow => AppCommon.mainViewLightBoxShadow;
    public static Color AppBackgroundColor => Color.FromHex("#1D1B20");
}
