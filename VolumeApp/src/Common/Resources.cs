/*
 * Provides the platform theme ids, the log tag and paths under the app's resource directory for
 * the theme folder and for the mute icon and three volume-range icons.
 */
using Tizen.Applications;

namespace VolumeApp.Common;

public static class Resources
{
    public const string LightPlatformThemeId = "org.tizen.default-light-theme";
    public const string DarkPlatformThemeId = "org.tizen.default-dark-theme";
    public const string LogTag = "VOLUME_APP";

    public static string GetThemePath()
    {
        return Application.Current.DirectoryInfo.Resource + "themes/";
    }

    /// <summary>
    /// These static paths are built once, when the class is first used, so Application.Current must
    /// already exist by then.
    /// </summary>
    public static string ImageDir = Application.Current.DirectoryInfo.Resource + "Images/";
    public static string MuteIconPath = $"{ImageDir}Mute_icon.png";
    public static string Volume1_33IconPath = $"{ImageDir}Volume_1-33.png";
    public static string Volume34_66IconPath = $"{ImageDir}Volume_34-66.png";
    public static string Volume67_100IconPath = $"{ImageDir}Volume_67-100.png";
}
