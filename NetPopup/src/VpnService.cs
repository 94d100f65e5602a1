/*
 * Brings a named VPN interface up or down through the vpnsvc library and turns its error codes
 * into readable names for logging. VpnUp and VpnDown each create a fresh native handle, set the
 * interface name on it, make one up or down call and destroy the handle in a finally block, so no
 * state is shared between calls. Both return the native status, zero on success.
 */
using System;
using System.Runtime.CompilerServices;
using NetPopup.Interop;

namespace NetPopup
{
    public static class VpnService
    {
        private const int VPNSVC_ERROR_NONE = 0;
        /// <summary>
        /// Native vpnsvc error codes; GetVpnErrorMessage switches on these, and only the canceled
        /// code is public for callers to compare against.
        /// </summary>
        private const int VPNSVC_ERROR_INVALID_PARAMETER = -0x01100001;
        private const int VPNSVC_ERROR_OUT_OF_MEMORY = -0x01100002;
        private const int VPNSVC_ERROR_PERMISSION_DENIED = -0x01100003;
        private const int VPNSVC_ERROR_NO_SUCH_FILE = -0x01100004;
        private const int VPNSVC_ERROR_IO_ERROR = -0x01100005;
        private const int VPNSVC_ERROR_TIMEOUT = -0x01100006;
        private const int VPNSVC_ERROR_IPC_FAILED = -0x01100007;
        private const int VPNSVC_ERROR_NOT_SUPPORTED = -0x01100008;
        public  const int VPNSVC_ERROR_CANCELED = -0x020A0010;
        
        /// <summary>
        /// This nested Log hides Tizen.Log inside VpnService, so plain Log.Error calls here get the
        /// tag and caller prefix, while the wrapped call reaches Tizen.Log through global::.
        /// </summary>
        private static class Log
        {
            private const string Tag = "NET_POPUP";
            
            /// <summary>
            /// The compiler fills member and line at each call site, so a failed create in VpnUp
            /// logs "[VpnUp:N] Failed to create vpnsvc handle", with N the calling source line.
            /// </summary>
            public static void Error(string message, [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
            {
                global::Tizen.Log.Error(Tag, $"[{member}:{line}] {message}");
            }
        }
                
        public static int VpnUp(string ifaceName)
        {
            // Starting at IntPtr.Zero lets the finally block skip vpnsvc_destroy when no handle
            // was obtained.
            IntPtr vpnsvc = IntPtr.Zero;
            try
            {
                int ret = NativeMethods.vpnsvc_create(out vpnsvc);
                if (ret != VPNSVC_ERROR_NONE)
                {
                    Log.Error("Failed to create vpnsvc handle");
                    return ret;
                }
                
                // The name is set before vpnsvc_up so the up call acts on that interface; a
                // failure here returns early, and finally still destroys the handle.
                ret = NativeMethods.vpnsvc_set_iface_name(vpnsvc, ifaceName);
                if (ret != VPNSVC_ERROR_NONE)
                {
                    Log.Error("Failed to set vpnsvc iface name");
                    return ret;
                }
                
                ret = NativeMethods.vpnsvc_up(vpnsvc);
                if (ret != VPNSVC_ERROR_NONE)
                {
                    Log.Error("Failed to up vpnsvc interface");
                }
                
                // A failed vpnsvc_up is logged, and its code is returned to the caller unchanged.
                return ret;
            }
            finally
            {
                if (vpnsvc != IntPtr.Zero)
                {
                    NativeMethods.vpnsvc_destroy(vpnsvc);
                }
            }
        }
        
        /// <summary>
        /// Same sequence as VpnUp with vpnsvc_down as the final call; the result is zero or the
        /// code from whichever step failed first.
        /// </summary>
        public static int VpnDown(string ifaceName)
        {
            IntPtr vpnsvc = IntPtr.Zero;
            try
            {
                int ret = NativeMethods.vpnsvc_create(out vpnsvc);
                if (ret != VPNSVC_ERROR_NONE)
                {
                    Log.Error("Failed to create vpnsvc handle");
                    return ret;
                }
                
                ret = NativeMethods.vpnsvc_set_iface_name(vpnsvc, ifaceName);
                if (ret != VPNSVC_ERROR_NONE)
                {
                    Log.Error("Failed to set vpnsvc iface name");
                    return ret;
                }
                
                ret = NativeMethods.vpnsvc_down(vpnsvc);
                if (ret != VPNSVC_ERROR_NONE)
                {
                    Log.Error("Failed to down vpnsvc interface");
                }
                
                return ret;
            }
            finally
            {
                if (vpnsvc != IntPtr.Zero)
                {
                    NativeMethods.vpnsvc_destroy(vpnsvc);
                }
            }
        }
        
        public static string GetVpnErrorMessage(int error)
        {
            switch (error)
            {
                // Returns each constant's own name, e.g. -0x01100006 yields
                // "VPNSVC_ERROR_TIMEOUT".
                case VPNSVC_ERROR_NONE:
                    return "VPNSVC_ERROR_NONE";
                case VPNSVC_ERROR_INVALID_PARAMETER:
                    return "VPNSVC_ERROR_INVALID_PARAMETER";
                case VPNSVC_ERROR_OUT_OF_MEMORY:
                    return "VPNSVC_ERROR_OUT_OF_MEMORY";
                case VPNSVC_ERROR_PERMISSION_DENIED:
                    return "VPNSVC_ERROR_PERMISSION_DENIED";
                case VPNSVC_ERROR_NO_SUCH_FILE:
                    return "VPNSVC_ERROR_NO_SUCH_FILE";
                case VPNSVC_ERROR_IO_ERROR:
                    return "VPNSVC_ERROR_IO_ERROR";
                case VPNSVC_ERROR_TIMEOUT:
                    return "VPNSVC_ERROR_TIMEOUT";
                case VPNSVC_ERROR_IPC_FAILED:
                    return "VPNSVC_ERROR_IPC_FAILED";
                case VPNSVC_ERROR_NOT_SUPPORTED:
                    return "VPNSVC_ERROR_NOT_SUPPORTED";
                case VPNSVC_ERROR_CANCELED:
                default:
                    return "VPNSVC_ERROR_CANCELED";
            }
        }
    }
}
