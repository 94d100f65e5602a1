/*
 * Native entry points in the vconf library for reading an integer key and registering a key-change
 * callback. Both return an int result code that VConfUtil treats as success when 0.
 */
namespace SystemUI
{
    internal static class Interop
    {
        public const string VconfLib = "libvconf.so.0";

        internal static class Vconf
        {
            [System.Runtime.InteropServices.DllImport(VconfLib, EntryPoint = "vconf_get_int")]
            internal static extern int vconf_get_int(string key, out int intval);

            [System.Runtime.InteropServices.DllImport(VconfLib, EntryPoint = "vconf_notify_key_changed")]
            internal static extern int vconf_notify_key_changed(string key, VConfUtil.VconfCallBack callback, IntPtr userData);
        }
    }
}
