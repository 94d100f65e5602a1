/*
 * Collects the string keys, file paths, result codes and integer flags that the rest of net-popup
 * passes to the native calls declared in NativeMethods, so both sides of each call use the same
 * literal values.
 */
using System;

namespace NetPopup
{
    /// <summary>
    /// Constants used throughout the net-popup application
    /// </summary>
    internal static class Constants
    {
        // App IDs
        public const string NetPopupAppId = "org.tizen.net-popup";
        public const string NetWifiQsAppId = "net.wifi-qs";
        public const string DataUsageAppId = "org.tizen.setting";

        // Language/Internationalization
        public const string WifiEflUg = "wifi-efl-ug";
        /// <summary>
        /// LocaleDir and DomainName fit the dirname and domainname parameters of bindtextdomain and
        /// dgettext, and the localedir argument of notification_set_text_domain.
        /// </summary>
        public const string LocaleDir = "/usr/share/locale";
        public const string DomainName = "net-popup";

        // Buffer sizes
        public const int AlertStrLenMax = 1024;

        // Paths
        public const string QpPreloadNotiIconPath = "/usr/share/settings/noti_icon";
        /// <summary>
        /// The directory ends with a slash, so plain concatenation with StcNotiDataUsageIconName
        /// gives a full path: "/usr/share/icons/" + "stc_noti_datausage.png" becomes
        /// "/usr/share/icons/stc_noti_datausage.png".
        /// </summary>
        public const string StcNotiDataUsageIconPath = "/usr/share/icons/";
        public const string StcNotiDataUsageIconName = "stc_noti_datausage.png";

        // Response codes
        public const string RespRemainConnected = "RESP_REMAIN_CONNECTED";
        public const string RespWifiTetheringOff = "RESP_TETHERING_TYPE_WIFI_OFF";
        public const string RespWifiApTetheringOff = "RESP_TETHERING_TYPE_WIFI_AP_OFF";
        public const string RespTetheringOn = "RESP_TETHERING_ON";

        // Portal messages
        public const string CaptivePortalLogin = "Login required to access Internet";
        public const string CaptivePortalLoginError = "Login not completed. Disconnected active Wifi";

        // STC data
        public const string StcTotalDatacall = "TOTAL_DATACALL";
        public const string StcTotalWifi = "TOTAL_WIFI";
        public const string StcTotalBluetooth = "TOTAL_BLUETOOTH";

        // App Control Data Keys
        public const string SyspopupType = "_SYSPOPUP_TYPE_";
        public const string SyspopupContent = "_SYSPOPUP_CONTENT_";
        public const string SyspopupResp = "_SYSPOPUP_RESP_";
        public const string SyspopupCheckboxResp = "_SYSPOPUP_CHECKBOX_RESP_";
        public const string ApNameKey = "_AP_NAME_";
        public const string AppIdKey = "_APP_ID_";
        public const string IfTypeKey = "_IF_TYPE_";
        public const string RestrictionLimit = "_RESTRICTION_LIMIT_";
        public const string WarnLimit = "_WARN_LIMIT_";
        public const string RestrictedType = "_RESTRICTED_TYPE_";
        public const string MacAddress = "_MAC_ADDRESS_";
        /// <summary>
        /// Unlike the underscore-wrapped extra-data keys above, these two are vconf key paths, the
        /// form taken by vconf_get_int and vconf_set_bool.
        /// </summary>
        public const string Vconfkey3gEnable = "db/menu/data_3g_enable";
        public const string VconfkeyDataRoaming = "db/menu/data_roaming";

        // App Control Results
        public const int AppControlResultSucceeded = 0;
        /// <summary>
        /// These are ints of the kind passed as the result argument of
        /// app_control_reply_to_launch_request.
        /// </summary>
        public const int AppControlResultCanceled = -2;
        public const int AppControlResultFailed = -1;

        // VPN Errors
        public const int VpnsvcErrorNone = 0;

        // Notification Constants
        public const int NotificationTypeNoti = 0;
        /// <summary>
        /// These type values match the int parameter of notification_create and
        /// notification_delete_all.
        /// </summary>
        public const int NotificationTypeOngoing = 1;
        
        public const int NotificationTextTypeTitle = 0;
        public const int NotificationTextTypeContent = 1;
        
        public const int NotificationImageTypeIcon = 0;
        
        public const int NotificationLyNotiEventSingle = 1;
        public const int NotificationLyNotiEventMultiple = 2;
        public const int NotificationLyOngoingEvent = 4;
        
        /// <summary>
        /// The display targets are distinct bits and can be combined with OR for
        /// notification_set_display_applist: tray plus ticker is 1 | 2 = 3, and adding the
        /// indicator gives 11.
        /// </summary>
        public const int NotificationDisplayAppTray = 1;
        public const int NotificationDisplayAppTicker = 2;
        public const int NotificationDisplayAppIndicator = 8;
        
        public const int NotificationLaunchOptionAppControl = 1;
        
        /// <summary>
        /// These fill the variable_type, var_type1 and var_type2 slots of the notification_set_text
        /// overloads.
        /// </summary>
        public const int NotificationVariableTypeNone = -1;
        public const int NotificationVariableTypeString = 2;
    }
}
