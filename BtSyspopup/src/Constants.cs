/*
 * Holds compile-time values shared by the popup: its package name and install prefix, timeout
 * limits, the D-Bus object path, interface and method names used for responses, and a vconf key
 * for the notification sound.
 */
namespace BtSyspopup
{
    internal static class Constants
    {
        public const string BtPackageName = "org.tizen.bt-syspopup";
        public const string BtPrefix = "/usr/apps/org.tizen.bt-syspopup";
        
        // Timeout constants
        public const int BtAuthenticationTimeout = 35;
        public const int BtAuthorizationTimeout = 25;
        public const int BtNotificationTimeout = 2;
        public const int BtErrorTimeout = 1;
        /// <summary>
        /// The default of 120 lies inside the range set by the minimum of 1 and the maximum of 600.
        /// </summary>
        public const int BtVisibilityTimeoutDefault = 120;
        public const int BtVisibilityTimeoutMin = 1;
        public const int BtVisibilityTimeoutMax = 600;
        
        // Timeout constants (as strings)
        public const string BtVisibilityTimeoutDefaultStr = "120";
        /// <summary>
        /// These strings repeat the integer visibility values and must change together with them.
        /// </summary>
        public const string BtVisibilityTimeoutMinStr = "1";
        public const string BtVisibilityTimeoutMaxStr = "600";
        
        public const string BtSysPopupIpcResponseObject = "/org/projectx/bt_syspopup_res";
        public const string BtSysPopupInterface = "User.Bluetooth.syspopup";
        public const string BtSysPopupMethodResponse = "Response";
        public const string BtSysPopupMethodResetResponse = "ResetResponse";
        
        public const string VconfNotiSound = "db/setting/sound/noti/msg_ringtone_path";
    }
}
