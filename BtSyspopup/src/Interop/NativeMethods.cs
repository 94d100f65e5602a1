/*
 * Binds, through P/Invoke, the native Tizen, libc and GLib/GIO functions the popup uses: gettext
 * translation, app-control and bundle access, syspopup and system info queries, status
 * notifications, vconf settings, Bluetooth adapter control, D-Bus calls and signals, haptic
 * feedback and display state. Most members are raw extern declarations whose return codes and
 * native handles callers must check and release. A few managed wrappers sit on top: one copies a
 * bundle string, two build a GVariant and make a D-Bus proxy call without waiting for a reply, and
 * two build a GVariant and broadcast it as a D-Bus signal, logging failures instead of throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace BtSyspopup.Interop
{
    /// <summary>
    /// P/Invoke declarations for native Tizen APIs
    /// </summary>
    internal static class NativeMethods
    {
        internal const string APP_CONTROL_OPERATION_SETTING_BT_VISIBILITY = "http://tizen.org/appcontrol/operation/setting/bt_visibility";
        internal const string APP_CONTROL_OPERATION_SETTING_BT_ENABLE = "http://tizen.org/appcontrol/operation/setting/bt_enable";
        /// <summary>
        /// Value passed to device_display_change_state to request the normal display state.
        /// </summary>
        internal const int DEVICE_DISPLAY_STATE_NORMAL = 0;
        /// <summary>
        /// Zero flags for g_dbus_proxy_new_sync, so the proxy keeps GIO's default behaviour.
        /// </summary>
        internal const int G_DBUS_PROXY_FLAGS_NONE = 0;
        
        // Use libc gettext for proper translation support
        [DllImport("libc.so.6", CharSet = CharSet.Ansi)]
        internal static extern IntPtr dgettext(string domainname, IntPtr msgid);
        
        /// <summary>
        /// bindtextdomain must run for a domain before dgettext can find that domain's catalogs
        /// under dirname; dgettext returns a pointer owned by gettext that is only read, never
        /// freed, and it returns msgid itself when no translation exists.
        /// </summary>
        [DllImport("libc.so.6", CharSet = CharSet.Ansi)]
        internal static extern IntPtr bindtextdomain(string domainname, string dirname);
        
        // App Control APIs
        [DllImport("libcapi-appfw-app-control.so.0", CharSet = CharSet.Ansi)]
        internal static extern int app_control_create(out IntPtr app_control);
        
        /// <summary>
        /// Releases a handle obtained from app_control_create; each created handle needs exactly
        /// one destroy.
        /// </summary>
        [DllImport("libcapi-appfw-app-control.so.0")]
        internal static extern int app_control_destroy(IntPtr app_control);
        
        /// <summary>
        /// For an out string the .NET marshaller copies the native char* into a managed string and
        /// then frees the native buffer; the same holds for app_control_get_extra_data and
        /// system_info_get_platform_string below.
        /// </summary>
        [DllImport("libcapi-appfw-app-control.so.0", CharSet = CharSet.Ansi)]
        internal static extern int app_control_get_operation(IntPtr app_control, out string operation);
        
        [DllImport("libcapi-appfw-app-control.so.0", CharSet = CharSet.Ansi)]
        internal static extern int app_control_get_extra_data(IntPtr app_control, string key, out string value);
        
        /// <summary>
        /// The exported bundle is a new allocation that the caller reads, for example with
        /// BundleGetStr, and then releases with bundle_free.
        /// </summary>
        [DllImport("libcapi-appfw-app-control.so.0")]
        internal static extern int app_control_export_as_bundle(IntPtr app_control, out IntPtr bundle);
        
        // Bundle APIs
        [DllImport("libbundle.so.0", CharSet = CharSet.Ansi)]
        internal static extern int bundle_get_str(IntPtr bundle, string key, out IntPtr value);
        
        [DllImport("libbundle.so.0")]
        internal static extern int bundle_free(IntPtr bundle);
        
        // Syspopup API
        [DllImport("libsyspopup.so.0")]
        internal static extern bool syspopup_has_popup(IntPtr bundle);
        
        // System info
        [DllImport("libcapi-system-info.so.0", CharSet = CharSet.Ansi)]
        internal static extern int system_info_get_platform_string(string key, out string value);
        
        // Notification API
        [DllImport("libnotification.so.0", CharSet = CharSet.Ansi)]
        internal static extern int notification_status_message_post(string message);
        
        // Vconf API
        [DllImport("libvconf.so.0", CharSet = CharSet.Ansi)]
        internal static extern IntPtr vconf_get_str(string key);

        // The string vconf_get_str returns is the caller's to free.
        [DllImport("libc.so.6")]
        internal static extern void free(IntPtr ptr);
        
        /// <summary>
        /// vconf_get_bool returns 0 on success, and value is meaningful only then.
        /// </summary>
        [DllImport("libvconf.so.0", CharSet = CharSet.Ansi)]
        internal static extern int vconf_get_bool(string key, out int value);
        
        // Bluetooth APIs
        [DllImport("libcapi-network-bluetooth.so.0")]
        internal static extern int bt_initialize();
        
        /// <summary>
        /// bt_initialize must succeed before the other bt_ calls, and bt_deinitialize ends that
        /// session.
        /// </summary>
        [DllImport("libcapi-network-bluetooth.so.0")]
        internal static extern int bt_deinitialize();
        
        [DllImport("libcapi-network-bluetooth.so.0")]
        internal static extern int bt_adapter_get_state(out int state);
        
        [DllImport("libcapi-network-bluetooth.so.0")]
        internal static extern int bt_adapter_enable();
        
        [DllImport("libcapi-network-bluetooth.so.0")]
        internal static extern int bt_adapter_set_visibility(int mode, int timeout);
        
        [DllImport("libcapi-network-bluetooth.so.0")]
        internal static extern int bt_device_cancel_bonding();
        
        // Bluetooth adapter callbacks
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAdapterStateChangedCallback(int result, int state, IntPtr userData);
        
        /// <summary>
        /// Native code keeps only the function pointer, so the caller must hold a reference to the
        /// delegate until bt_adapter_unset_state_changed_cb; if the delegate were collected, native
        /// code would call into freed memory.
        /// </summary>
        [DllImport("libcapi-network-bluetooth.so.0")]
        internal static extern int bt_adapter_set_state_changed_cb(BtAdapterStateChangedCallback callback, IntPtr userData);
        
        [DllImport("libcapi-network-bluetooth.so.0")]
        internal static extern int bt_adapter_unset_state_changed_cb();
        
        // GLib/GObject for memory management
        [DllImport("libgobject-2.0.so.0")]
        internal static extern void g_object_unref(IntPtr obj);

        /// <summary>
        /// Blocks until queued outgoing messages are written; on a false result the out GError is
        /// set and must be released with g_error_free.
        /// </summary>
        [DllImport("libgio-2.0.so.0")]
        internal static extern bool g_dbus_connection_flush_sync(IntPtr connection, IntPtr cancellable, out IntPtr error);
        
        [DllImport("libglib-2.0.so.0")]
        internal static extern void g_error_free(IntPtr error);
        
        /// <summary>
        /// Returns a referenced bus connection, released with g_object_unref, or zero with error
        /// set; busType follows GBusType numbering.
        /// </summary>
        [DllImport("libgio-2.0.so.0")]
        internal static extern IntPtr g_bus_get_sync(int busType, IntPtr cancellable, out IntPtr error);
        
        /// <summary>
        /// The returned proxy is a GObject released with g_object_unref; a zero result comes with
        /// error set.
        /// </summary>
        [DllImport("libgio-2.0.so.0")]
        internal static extern IntPtr g_dbus_proxy_new_sync(IntPtr connection, int flags, IntPtr info, string name, string objectPath, string interfaceName, IntPtr cancellable, out IntPtr error);
        
        /// <summary>
        /// g_variant_new is variadic in C, so each overload fixes the argument types for one format
        /// string used here: (us), (u), (i) and (ii).
        /// </summary>
        [DllImport("libgio-2.0.so.0")]
        internal static extern IntPtr g_variant_new(string format_string, int val1, string val2);
        
        [DllImport("libgio-2.0.so.0")]
        internal static extern IntPtr g_variant_new(string format_string, uint val1);
        
        [DllImport("libgio-2.0.so.0")]
        internal static extern void g_variant_unref(IntPtr variant);
        
        /// <summary>
        /// With a zero callback, no reply or error ever reaches managed code.
        /// </summary>
        [DllImport("libgio-2.0.so.0")]
        internal static extern void g_dbus_proxy_call(IntPtr proxy, string methodName, IntPtr parameters, int flags, int timeoutMsec, IntPtr cancellable, IntPtr callback, IntPtr userData);
        
        /// <summary>
        /// Safe wrapper for bundle_get_str that handles null return values
        /// </summary>
        internal static string? BundleGetStr(IntPtr bundle, string key)
        {
            // bundle_get_str returns 0 on success; a missing key or any other failure gives a
            // nonzero code, and null is returned.
            int result = bundle_get_str(bundle, key, out IntPtr valuePtr);
            if (result != 0 || valuePtr == IntPtr.Zero)
                return null;
                
            // Convert to managed string (the bundle keeps ownership of the native memory)
            return Marshal.PtrToStringAnsi(valuePtr);
        }
        
        /// <summary>
        /// Safe wrapper for g_dbus_proxy_call with (us) signature
        /// </summary>
        internal static void GDBusProxyCallUs(IntPtr proxy, string methodName, int val1, string val2)
        {
            // A failed variant build returns silently, so the caller gets no sign that the call
            // was skipped.
            IntPtr paramsVariant = g_variant_new("(us)", val1, val2);
            if (paramsVariant == IntPtr.Zero)
                return;
                
            // Flags 0 and timeout -1 use the proxy's defaults; with no callback the call is
            // fire-and-forget and any reply or error is dropped.
            // The call takes the new variant's floating reference, so it is not unreffed here.
            g_dbus_proxy_call(proxy, methodName, paramsVariant, 0, -1, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        }
        
        /// <summary>
        /// Safe wrapper for g_dbus_proxy_call with (u) signature
        /// </summary>
        internal static void GDBusProxyCallU(IntPtr proxy, string methodName, uint val)
        {
            // Same flow as GDBusProxyCallUs, with a single unsigned argument.
            IntPtr paramsVariant = g_variant_new("(u)", val);
            if (paramsVariant == IntPtr.Zero)
                return;
                
            g_dbus_proxy_call(proxy, methodName, paramsVariant, 0, -1, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        }
        
        // Additional D-Bus APIs for response handling
        [DllImport("libgio-2.0.so.0")]
        internal static extern bool g_dbus_connection_emit_signal(IntPtr connection, string destinationBusName, string objectPath, 
            string interfaceName, string signalName, IntPtr parameters, out IntPtr error);
        
        /// <summary>
        /// Returns an owner id, nonzero on success, that identifies this name ownership; zero
        /// callbacks mean acquisition or loss of the name is never reported.
        /// </summary>
        [DllImport("libgio-2.0.so.0")]
        internal static extern uint g_bus_own_name_on_connection(IntPtr connection, string name, int flags,
            IntPtr busAcquiredCb, IntPtr nameAcquiredCb, IntPtr nameLostCb, IntPtr userData, IntPtr userDataDestroy);
            
        [DllImport("libgio-2.0.so.0")]
        internal static extern IntPtr g_variant_new(string format_string, int val1);
        
        [DllImport("libgio-2.0.so.0")]
        internal static extern IntPtr g_variant_new(string format_string, int val1, int val2);
        
        
        /// <summary>
        /// Send a D-Bus signal with one int parameter
        /// </summary>
        internal static void GDBusEmitSignalInt(IntPtr connection, string objectPath, string interfaceName, 
            string signalName, int value)
        {
            // A zero connection returns at once, with nothing logged.
            if (connection == IntPtr.Zero)
                return;
                
            // The catch turns exceptions from these native calls, such as a library or entry point
            // that cannot be loaded, into a log entry, so emitting never throws to the caller.
            try
            {
                IntPtr parameters = g_variant_new("(i)", value);
                if (parameters == IntPtr.Zero)
                    return;
                    
                // A null destination broadcasts the signal to every listener on the given path and
                // interface. The emit takes the variant's floating reference, so it is not unreffed.
                bool result = g_dbus_connection_emit_signal(connection, null, objectPath, 
                    interfaceName, signalName, parameters, out IntPtr error);
                
                // The GError is freed only when set; a false result without an error is not
                // reported.
                if (!result && error != IntPtr.Zero)
                {
                    Tizen.Log.Error("BLUETOOTH_SYSPOPUP", "g_dbus_connection_emit_signal failed");
                    g_error_free(error);
                }
            }
            catch (Exception ex)
            {
                Tizen.Log.Error("BLUETOOTH_SYSPOPUP", $"GDBusEmitSignalInt failed: {ex.Message}");
            }
        }
        
        /// <summary>
        /// Send a D-Bus signal with two int parameters
        /// </summary>
        internal static void GDBusEmitSignalTwoInts(IntPtr connection, string objectPath, string interfaceName,
            string signalName, int value1, int value2)
        {
            if (connection == IntPtr.Zero)
                return;
                
            try
            {
                // Same flow as GDBusEmitSignalInt, with an (ii) tuple carrying both values in
                // order.
                IntPtr parameters = g_variant_new("(ii)", value1, value2);
                if (parameters == IntPtr.Zero)
                    return;
                    
                bool result = g_dbus_connection_emit_signal(connection, null, objectPath,
                    interfaceName, signalName, parameters, out IntPtr error);
                
                if (!result && error != IntPtr.Zero)
                {
                    Tizen.Log.Error("BLUETOOTH_SYSPOPUP", "g_dbus_connection_emit_signal failed");
                    g_error_free(error);
                }
            }
            catch (Exception ex)
            {
                Tizen.Log.Error("BLUETOOTH_SYSPOPUP", $"GDBusEmitSignalTwoInts failed: {ex.Message}");
            }
        }
        
        // Haptic feedback APIs
        [DllImport("libfeedback.so.0")]
        internal static extern int feedback_initialize();
        
        /// <summary>
        /// feedback_play is valid only between feedback_initialize and feedback_deinitialize.
        /// </summary>
        [DllImport("libfeedback.so.0")]
        internal static extern int feedback_play(int pattern);
        
        [DllImport("libfeedback.so.0")]
        internal static extern int feedback_deinitialize();
        
        // Device display state API
        [DllImport("libcapi-system-device.so.0")]
        internal static extern int device_display_change_state(int state);
    }
}
