/*
 * Declares the native voice-control setting entry points for reading and changing the engine,
 * language, auto-language and wake-up settings. Each call returns an ErrorCode in which None is
 * success. The foreach calls walk supported languages or engines through a callback, and the
 * set/unset pairs register functions for enabled and engine change notices. VcSettingInitialize
 * and VcSettingDeinitialize are the paired setup and teardown calls.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Declarations of the platform's voice-control setting library.
/// </summary>
internal static partial class Interop
{
    internal static class VoiceControlSetting
    {
        internal const string LogTag = "Tizen.VoiceControlSetting";
        private const string Library = "libvc-setting.so.0";

        /// <summary>
        /// None is success; every other value is a failure of the native call.
        /// </summary>
        internal enum ErrorCode
        {
            /// <summary>
            /// The values are the library's own return codes and must stay unchanged so native
            /// results cast to the right members.
            /// </summary>
            None = 0,
            OutOfMemory = -12,
            IoError = -5,
            InvalidParameter = -22,
            TimedOut = -110,
            RecorderBusy = -16,
            PermissionDenied = -13,
            NotSupported = -95,
            InvalidState = -1001,
            InvalidLanguage = -1002,
            EngineNotFound = -1012,
            OperationFailed = -1003,
            OperationRejected = -1004,
            IterationEnd = -1005,
            Empty = -1006,
            ServiceReset = -1007,
            InProgressToReady = -1008,
            InProgressToRecording = -1009,
            InProgressToProcessing = -1010,
        }

        /// <summary>
        /// Called once a supported language; returning false stops the walk.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool VcSettingSupportedLanguageCallback(IntPtr language, IntPtr userData);

        /// <summary>
        /// Called once per engine with its name and app id; the engine is then identified by app id
        /// in the get and set calls.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool VcSettingSupportedEngineCallback(IntPtr engineName, IntPtr engineAppId, IntPtr userData);

        /// <summary>
        /// Carries the new enabled state directly as a bool.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void VcSettingEnabledChangedCallback(bool enabled, IntPtr userData);

        /// <summary>
        /// Carries the new engine's app id, unlike the speech-to-text engine callback, which
        /// carries nothing.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void VcSettingEngineChangedCallback(IntPtr engineAppId, IntPtr userData);

        [DllImport(Library, EntryPoint = "vc_setting_initialize")]
        internal static extern ErrorCode VcSettingInitialize();

        [DllImport(Library, EntryPoint = "vc_setting_deinitialize")]
        internal static extern ErrorCode VcSettingDeinitialize();

        [DllImport(Library, EntryPoint = "vc_setting_foreach_supported_languages")]
        internal static extern ErrorCode VcSettingForeachSupportedLanguages(VcSettingSupportedLanguageCallback callback, IntPtr userData);

        [DllImport(Library, EntryPoint = "vc_setting_foreach_supported_engines")]
        internal static extern ErrorCode VcSettingForeachSupportedEngines(VcSettingSupportedEngineCallback callback, IntPtr userData);

        /// <summary>
        /// Gets and sets one language, with auto language kept as a separate flag.
        /// </summary>
        [DllImport(Library, EntryPoint = "vc_setting_get_language")]
        internal static extern ErrorCode VcSettingGetLanguage(out string language);

        [DllImport(Library, EntryPoint = "vc_setting_set_language")]
        internal static extern ErrorCode VcSettingSetLanguage(string language);

        [DllImport(Library, EntryPoint = "vc_setting_get_auto_language")]
        internal static extern ErrorCode VcSettingGetAutoLanguage(out bool value);

        [DllImport(Library, EntryPoint = "vc_setting_set_auto_language")]
        internal static extern ErrorCode VcSettingSetAutoLanguage(bool value);

        [DllImport(Library, EntryPoint = "vc_setting_get_engine")]
        internal static extern ErrorCode VcSettingGetEngine(out string engineAppId);

        [DllImport(Library, EntryPoint = "vc_setting_set_engine")]
        internal static extern ErrorCode VcSettingSetEngine(string engineAppId);

        /// <summary>
        /// The wake-up setting is passed as an int in both directions.
        /// </summary>
        [DllImport(Library, EntryPoint = "vc_setting_get_wake_up")]
        internal static extern ErrorCode VcSettingGetWakeUp(out int value);

        [DllImport(Library, EntryPoint = "vc_setting_set_wake_up")]
        internal static extern ErrorCode VcSettingSetWakeUp(int value);

        /// <summary>
        /// The delegate is held only by native code, so the caller must keep its own reference
        /// until the matching unset, or the garbage collector may free it while native code can
        /// still call it.
        /// </summary>
        [DllImport(Library, EntryPoint = "vc_setting_set_enabled_changed_cb")]
        internal static extern ErrorCode VcSettingSetEnabledChangedCb(VcSettingEnabledChangedCallback callback, IntPtr userData);

        [DllImport(Library, EntryPoint = "vc_setting_unset_enabled_changed_cb")]
        internal static extern ErrorCode VcSettingUnsetEnabledChangedCb();

        /// <summary>
        /// Same lifetime rule; undo with VcSettingUnsetEngineChangedCb.
        /// </summary>
        [DllImport(Library, EntryPoint = "vc_setting_set_engine_changed_cb")]
        internal static extern ErrorCode VcSettingSetEngineChangedCb(VcSettingEngineChangedCallback callback, IntPtr userData);

        [DllImport(Library, EntryPoint = "vc_setting_unset_engine_changed_cb")]
        internal static extern ErrorCode VcSettingUnsetEngineChangedCb();
    }
}
