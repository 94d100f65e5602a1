using System.Runtime.InteropServices;

internal static partial class Interop
{
    /// <summary>
    /// Boolean keys of the platform's settings store.
    /// </summary>
    internal static class Vconf
    {
        private const string Library = "libvconf.so.0";

        [DllImport(Library, EntryPoint = "vconf_get_bool")]
        private static extern int VconfGetBool(string key, out int value);

        [DllImport(Library, EntryPoint = "vconf_set_bool")]
        private static extern int VconfSetBool(string key, int value);

        /// <summary>
        /// A key that cannot be read, such as one never set, reads false.
        /// </summary>
        internal static int GetVconfBool(string key, out bool value)
        {
            int ret = VconfGetBool(key, out int stored);
            value = ret == 0 && stored != 0;
            return ret;
        }

        internal static int SetVconfBool(string key, bool value)
        {
            return VconfSetBool(key, value ? 1 : 0);
        }
    }
}
