/*
 * Declares the native entry points net-popup calls for VPN interface control, app launch requests,
 * gettext lookup, notifications, vconf settings and data-usage restriction rules. Native objects
 * arrive as IntPtr handles from create, initialize, clone or get-list calls and must go back to
 * the matching destroy, free, deinitialize or free_list call, since the runtime does not track
 * them. Every function except notification_create and the two gettext calls returns an int status,
 * such as zero for vpnsvc success.
 */
using System;
using System.Runtime.InteropServices;

namespace NetPopup.Interop
{
    /// <summary>
    /// P/Invoke declarations for native libraries used by net-popup
    /// </summary>
    internal static class NativeMethods
    {
        // vpnsvc library - VPN service
        [DllImport("libvpn-svc.so.0")]
        internal static extern int vpnsvc_create(out IntPtr vpnsvc);
        
        [DllImport("libvpn-svc.so.0", CharSet = CharSet.Ansi)]
        internal static extern int vpnsvc_set_iface_name(IntPtr vpnsvc, string iface_name);
        
        [DllImport("libvpn-svc.so.0")]
        internal static extern int vpnsvc_up(IntPtr vpnsvc);
        
        [DllImport("libvpn-svc.so.0")]
        internal static extern int vpnsvc_down(IntPtr vpnsvc);
        
        /// <summary>
        /// Releases a handle from vpnsvc_create; VpnService calls this in a finally block so each
        /// handle is freed on every return path.
        /// </summary>
        [DllImport("libvpn-svc.so.0")]
        internal static extern int vpnsvc_destroy(IntPtr vpnsvc);
        
        // app_control library - Application control
        [DllImport("libcapi-appfw-application.so.0", CharSet = CharSet.Ansi)]
        internal static extern int app_control_create(out IntPtr app_control);

        [DllImport("libcapi-appfw-application.so.0")]
        internal static extern int app_control_destroy(IntPtr app_control);

        [DllImport("libcapi-appfw-application.so.0", CharSet = CharSet.Ansi)]
        internal static extern int app_control_set_app_id(IntPtr app_control, string app_id);

        /// <summary>
        /// The callback is a raw IntPtr, so a caller wanting a reply must pass a function pointer
        /// it keeps alive itself; IntPtr.Zero passes no callback.
        /// </summary>
        [DllImport("libcapi-appfw-application.so.0", CharSet = CharSet.Ansi)]
        internal static extern int app_control_send_launch_request(IntPtr app_control, IntPtr callback, IntPtr userdata);
        
        [DllImport("libcapi-appfw-application.so.0", CharSet = CharSet.Ansi)]
        internal static extern int app_control_add_extra_data(IntPtr app_control, string key, string value);
        
        [DllImport("libcapi-appfw-application.so.0")]
        internal static extern int app_control_clone(out IntPtr dest, IntPtr src);
        
        /// <summary>
        /// The marshaler copies an out string into a managed string and then releases the native
        /// buffer, so no separate free is needed here.
        /// </summary>
        [DllImport("libcapi-appfw-application.so.0", CharSet = CharSet.Ansi)]
        internal static extern int app_control_get_extra_data(IntPtr app_control, string key, out string value);
        
        [DllImport("libcapi-appfw-application.so.0", CharSet = CharSet.Ansi)]
        internal static extern int app_control_get_operation(IntPtr app_control, out string operation);
        
        [DllImport("libcapi-appfw-application.so.0")]
        internal static extern int app_control_reply_to_launch_request(IntPtr reply, IntPtr request, int result);
        
        [DllImport("libcapi-appfw-application.so.0", CharSet = CharSet.Ansi)]
        internal static extern int app_control_set_operation(IntPtr app_control, string operation);
        
        [DllImport("libcapi-appfw-application.so.0", CharSet = CharSet.Ansi)]
        internal static extern int app_control_set_uri(IntPtr app_control, string uri);

        // gettext - localization
        [DllImport("libc.so.6", CharSet = CharSet.Ansi)]
        internal static extern IntPtr dgettext(string domainname, IntPtr msgid);
        
        /// <summary>
        /// bindtextdomain ties a text domain to a locale directory, for example
        /// Constants.DomainName with Constants.LocaleDir; dgettext above then looks up message ids
        /// in that domain and returns a pointer the caller reads but must not free, which is why
        /// both return IntPtr rather than string.
        /// </summary>
        [DllImport("libc.so.6", CharSet = CharSet.Ansi)]
        internal static extern IntPtr bindtextdomain(string domainname, string dirname);
        
        // notification library - notification service
        [DllImport("libnotification.so.0")]
        internal static extern IntPtr notification_create(int type);

        /// <summary>
        /// Frees a handle returned by notification_create, which hands back the handle as its
        /// return value instead of an int status.
        /// </summary>
        [DllImport("libnotification.so.0")]
        internal static extern int notification_free(IntPtr noti);

        [DllImport("libnotification.so.0")]
        internal static extern int notification_post(IntPtr noti);

        [DllImport("libnotification.so.0")]
        internal static extern int notification_delete_all(int type);

        /// <summary>
        /// Two overloads map one native text setter: this one passes a raw args pointer, while the
        /// next fixes the argument list to a type, a string value and a closing type.
        /// </summary>
        [DllImport("libnotification.so.0", CharSet = CharSet.Ansi)]
        internal static extern int notification_set_text(IntPtr noti, int text_type, string text, string key, int variable_type, IntPtr args);
        
        [DllImport("libnotification.so.0", CharSet = CharSet.Ansi)]
        internal static extern int notification_set_text(IntPtr noti, int text_type, string text, string key, int var_type1, string var1, int var_type2);

        [DllImport("libnotification.so.0", CharSet = CharSet.Ansi)]
        internal static extern int notification_set_image(IntPtr noti, int image_type, string image_path);

        /// <summary>
        /// Takes an app control handle such as one from app_control_create or app_control_clone,
        /// with option_type set to Constants.NotificationLaunchOptionAppControl.
        /// </summary>
        [DllImport("libnotification.so.0")]
        internal static extern int notification_set_launch_option(IntPtr noti, int option_type, IntPtr app_control);

        [DllImport("libnotification.so.0")]
        internal static extern int notification_set_display_applist(IntPtr noti, int flags);

        [DllImport("libnotification.so.0")]
        internal static extern int notification_set_layout(IntPtr noti, int layout);

        [DllImport("libnotification.so.0")]
        internal static extern int notification_set_time(IntPtr noti, IntPtr time);

        [DllImport("libnotification.so.0", CharSet = CharSet.Ansi)]
        internal static extern int notification_set_text_domain(IntPtr noti, string pkgname, string localedir);

        [DllImport("libnotification.so.0", CharSet = CharSet.Ansi)]
        internal static extern int notification_get_detail_list(string pkgname, int group_id, int priv_id, int type, out IntPtr list);

        [DllImport("libnotification.so.0")]
        internal static extern int notification_free_list(IntPtr list);

        [DllImport("libnotification.so.0", CharSet = CharSet.Ansi)]
        internal static extern int notification_status_message_post(string message);

        // vconf library - configuration/preferences
        [DllImport("libvconf.so.0", CharSet = CharSet.Ansi)]
        internal static extern int vconf_get_int(string key, out int value);
        
        /// <summary>
        /// vconf_set_bool takes the boolean as an int, so callers pass 0 or 1 rather than a C#
        /// bool.
        /// </summary>
        [DllImport("libvconf.so.0", CharSet = CharSet.Ansi)]
        internal static extern int vconf_set_bool(string key, int value);

        // stc library - data usage management
        [DllImport("libstc.so.0")]
        internal static extern int stc_initialize(out IntPtr stc);

        /// <summary>
        /// Releases the handle from stc_initialize; rule handles from stc_restriction_rule_create
        /// are released separately with stc_restriction_rule_destroy.
        /// </summary>
        [DllImport("libstc.so.0")]
        internal static extern int stc_deinitialize(IntPtr stc);

        [DllImport("libstc.so.0")]
        internal static extern int stc_restriction_rule_create(IntPtr stc, out IntPtr rule);

        [DllImport("libstc.so.0")]
        internal static extern int stc_restriction_rule_destroy(IntPtr rule);

        [DllImport("libstc.so.0", CharSet = CharSet.Ansi)]
        internal static extern int stc_restriction_rule_set_app_id(IntPtr rule, string app_id);

        [DllImport("libstc.so.0")]
        internal static extern int stc_restriction_rule_set_iface_type(IntPtr rule, int iface_type);

        /// <summary>
        /// Removes the restriction described by a rule built with the set_app_id and set_iface_type
        /// calls above, using the handle from stc_initialize.
        /// </summary>
        [DllImport("libstc.so.0")]
        internal static extern int stc_unset_restriction(IntPtr stc, IntPtr rule);
    }
}
