/*
 * Declares the native autofill manager entry points and the handle type that owns a manager.
 * AutofillManagerCreate fills a SafeAMHandle, and the later calls take that handle rather than a
 * raw pointer, so the runtime keeps it alive for each call; releasing it runs
 * AutofillManagerDestroy on the pointer. LogTag is shared with AutofillManagerError through its
 * using static import.
 */
using System;
using System.Runtime.InteropServices;
using SettingAutofill;

internal static partial class Interop
{
    internal static class AutofillManagerCSharp
    {
        internal const string LogTag = "AutofillManager";
        private const string Library = "libcapi-ui-autofill-manager.so.0";

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ConnectionStatusChangedCallback(IntPtr amHandle, AutofillManagerErrorCode result, ConnectionStatus status, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool AutofillServiceCallback(IntPtr appId, IntPtr userData);

        /// <summary>
        /// The marshaller wraps the returned pointer in a new SafeAMHandle, which from then on owns
        /// the manager.
        /// </summary>
        [DllImport(Library, EntryPoint = "autofill_manager_create")]
        internal static extern AutofillManagerErrorCode AutofillManagerCreate(out SafeAMHandle handle);

        /// <summary>
        /// Takes a raw pointer because it is called from ReleaseHandle, where the SafeAMHandle
        /// itself is being released.
        /// </summary>
        [DllImport(Library, EntryPoint = "autofill_manager_destroy")]
        internal static extern AutofillManagerErrorCode AutofillManagerDestroy(IntPtr handle);

        [DllImport(Library, EntryPoint = "autofill_manager_connect")]
        internal static extern AutofillManagerErrorCode AutofillManagerConnect(SafeAMHandle handle, ConnectionStatusChangedCallback callback, IntPtr userData);

        [DllImport(Library, EntryPoint = "autofill_manager_foreach_autofill_service")]
        internal static extern AutofillManagerErrorCode AutofillManagerForeachAutofillService(SafeAMHandle handle, AutofillServiceCallback callback, IntPtr userData);

        [DllImport(Library, EntryPoint = "autofill_manager_get_autofill_service")]
        internal static extern AutofillManagerErrorCode AutofillManagerGetAutofillService(SafeAMHandle handle, out string appId);

        [DllImport(Library, EntryPoint = "autofill_manager_set_autofill_service")]
        internal static extern AutofillManagerErrorCode AutofillManagerSetAutofillService(SafeAMHandle handle, string appId);

        /// <summary>
        /// Owns a native autofill manager; releasing it destroys the manager.
        /// </summary>
        internal sealed class SafeAMHandle : SafeHandle
        {
            public SafeAMHandle() : base(IntPtr.Zero, true)
            {
            }

            /// <summary>
            /// Zero counts as no manager, so the runtime never calls ReleaseHandle, and so never
            /// destroys anything, for a handle that was never filled.
            /// </summary>
            public override bool IsInvalid => handle == IntPtr.Zero;

            protected override bool ReleaseHandle()
            {
                // Any result but None reports the release as failed.
                return AutofillManagerDestroy(handle) == AutofillManagerErrorCode.None;
            }
        }
    }
}
