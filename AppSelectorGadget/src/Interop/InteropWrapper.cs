using System;
using System.Runtime.InteropServices;
using Tizen;
using Tizen.Applications;

namespace AppSelectorGadget.Interop
{
    /// <summary>
    /// P/Invoke wrappers for Tizen AUL (Application Utility Library)
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Resolved on first call of an import; a missing library raises DllNotFoundException then,
        /// not at startup.
        /// </summary>
        private const string LibAul = "libaul.so.0";

        /// <summary>
        /// Lower the current app group (move to background).
        /// </summary>
        [DllImport(LibAul, EntryPoint = "aul_app_group_lower")]
        internal static extern int AulAppGroupLower(out int exit);

        /// <summary>
        /// Forward an app launch request using the original bundle.
        /// This preserves all extra data from the incoming AUL request.
        /// </summary>
        [DllImport(LibAul, EntryPoint = "aul_forward_app")]
        internal static extern int AulForwardApp([MarshalAs(UnmanagedType.LPStr)] string appId, IntPtr bundleHandle);

        /// <summary>
        /// Send result back to the caller.
        /// Used to cancel/return the app_control result.
        /// </summary>
        [DllImport(LibAul, EntryPoint = "aul_svc_send_result")]
        internal static extern int AulSvcSendResult(IntPtr bundleHandle, int result);
    }

    /// <summary>
    /// Helper class for interacting with Tizen AUL APIs
    /// </summary>
    internal static class InteropHelper
    {
        // AUL result constants (negative values indicate special results)
        private const int AUL_SVC_RES_CANCEL = -2;   // App launch canceled

        /// <summary>
        /// Lower the current app group (move to background).
        /// </summary>
        public static int LowerAppGroup()
        {
            int exit;
            // The exit flag from the native call is discarded; only the return code is passed on.
            return NativeMethods.AulAppGroupLower(out exit);
        }

        /// <summary>
        /// Forward an app launch request using the original bundle.
        /// This preserves ALL extra data from the incoming AUL request.
        /// </summary>
        public static int ForwardApp(string appId, Bundle bundle)
        {
            // An invalid bundle returns -1 without a native call, which LaunchAppAsync treats as a
            // failed forward.
            if (bundle == null || bundle.SafeBundleHandle == null || bundle.SafeBundleHandle.IsInvalid)
            {
                Log.Error("AppSelector", "ForwardApp: invalid bundle");
                return -1;
            }

            var needRelease = false;
            try
            {
                // The added reference keeps the handle from being released while native code uses
                // the raw pointer. It is released in finally only if the add succeeded.
                bundle.SafeBundleHandle.DangerousAddRef(ref needRelease);
                var ptr = bundle.SafeBundleHandle.DangerousGetHandle();
                return NativeMethods.AulForwardApp(appId, ptr);
            }
            finally
            {
                if (needRelease)
                {
                    bundle.SafeBundleHandle.DangerousRelease();
                }
            }
        }

        /// <summary>
        /// Send a cancel result back to the caller.
        /// Sets AUL_K_SEND_RESULT = "1" (required for app_control to receive the result)
        /// then calls aul_svc_send_result with AUL_SVC_RES_CANCEL.
        /// </summary>
        public static int SendCancelResult(Bundle bundle)
        {
            if (bundle == null || bundle.SafeBundleHandle == null || bundle.SafeBundleHandle.IsInvalid)
            {
                Log.Error("AppSelector", "SendCancelResult: invalid bundle");
                return -1;
            }

            try
            {
                // Removed first so the add never meets an existing key. If setting it fails, the
                // cancel result is still sent.
                if (bundle.Contains("__AUL_SEND_RESULT__"))
                    bundle.RemoveItem("__AUL_SEND_RESULT__");
                bundle.AddItem("__AUL_SEND_RESULT__", "1");
            }
            catch (Exception ex)
            {
                Log.Warn("AppSelector", $"Failed to set AUL_K_SEND_RESULT: {ex.Message}");
            }

            var needRelease = false;
            try
            {
                bundle.SafeBundleHandle.DangerousAddRef(ref needRelease);
                var ptr = bundle.SafeBundleHandle.DangerousGetHandle();
                // The native code is returned unchanged; a negative value is logged as an error.
                var ret = NativeMethods.AulSvcSendResult(ptr, AUL_SVC_RES_CANCEL);
                if (ret < 0)
                    Log.Error("AppSelector", $"aul_svc_send_result error: {ret}");
                else
                    Log.Info("AppSelector", "Cancel result sent via aul_svc_send_result");
                return ret;
            }
            finally
            {
                if (needRelease)
                {
                    bundle.SafeBundleHandle.DangerousRelease();
                }
            }
        }
    }
}
