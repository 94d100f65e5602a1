/*
 * Declares the native speech-to-text setting entry points used to read and change the engine,
 * default language, auto-language and silence-detection settings. Each call returns an ErrorCode
 * in which None is success. The foreach calls walk engines or languages through a callback, and
 * the set/unset pairs register functions for engine and config change notices.
 * SttSettingInitialize and SttSettingFinalize are the paired setup and teardown calls.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Declarations of the platform's speech-to-text setting library.
/// </summary>
internal static partial class Interop
{
    internal static class STTSetting
    {
        internal const string LogTag = "Tizen.STTSetting";
        private const string Library = "libstt-setting.so.0";

        /// <summary>
        /// None is success; every other value is a failure of the native call.
        /// </summary>
        internal enum ErrorCode
        {
            /// <summary>
            /// The values are the library's own return codes, so they must stay as they are for
            /// native results to cast to the right members.
            /// </summary>
            None = 0,
            OutOfMemory = -12,
            IoError = -5,
            InvalidParameter = -22,
            TimedOut = -110,
            PermissionDenied = -13,
            NotSupported = -95,
            InvalidState = -1001,
            InvalidLanguage = -1002,
            EngineNotFound = -1012,
            OperationFailed = -1003,
        }

        /// <summary>
        /// Called once a language of the current engine, before the foreach call returns;
        /// returning false stops the walk.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool SttSettingSupportedLanguageCallback(IntPtr engineId, IntPtr language, IntPtr userData);

        /// <summary>
        /// Called once per installed engine with its id, name and setting path as pointers;
        /// returning false stops the walk.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool SttSettingSupportedEngineCallback(IntPtr engineId, IntPtr engineName, IntPtr settingPath, IntPtr userData);

        /// <summary>
        /// Takes no engine data, so a listener has to read the new engine back with
        /// SttSettingGetEngine.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SttSettingEngineChangedCallback(IntPtr userData);

        /// <summary>
        /// Likewise carries no data; it only signals that a setting changed.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SttSettingConfigChangedCallback(IntPtr userData);

        [DllImport(Library, EntryPoint = "stt_setting_initialize")]
        internal static extern ErrorCode SttSettingInitialize();

        [DllImport(Library, EntryPoint = "stt_setting_finalize")]
        internal static extern ErrorCode SttSettingFinalize();

        [DllImport(Library, EntryPoint = "stt_setting_foreach_supported_languages")]
        internal static extern ErrorCode SttSettingForeachSupportedLanguages(SttSettingSupportedLanguageCallback callback, IntPtr userData);

        [DllImport(Library, EntryPoint = "stt_setting_foreach_supported_engines")]
        internal static extern ErrorCode SttSettingForeachSupportedEngines(SttSettingSupportedEngineCallback callback, IntPtr userData);

        [DllImport(Library, EntryPoint = "stt_setting_get_default_language")]
        internal static extern ErrorCode SttSettingGetDefaultLanguage(out string language);

        [DllImport(Library, EntryPoint = "stt_setting_set_default_language")]
        internal static extern ErrorCode SttSettingSetDefaultLanguage(string language);

        /// <summary>
        /// bool uses the default four-byte BOOL marshalling in both directions.
        /// </summary>
        [DllImport(Library, EntryPoint = "stt_setting_get_auto_language")]
        internal static extern ErrorCode SttSettingGetAutoLanguage(out bool value);

        [DllImport(Library, EntryPoint = "stt_setting_set_auto_language")]
        internal static extern ErrorCode SttSettingSetAutoLanguage(bool value);

        [DllImport(Library, EntryPoint = "stt_setting_get_engine")]
        internal static extern ErrorCode SttSettingGetEngine(out string engineId);

        [DllImport(Library, EntryPoint = "stt_setting_set_engine")]
        internal static extern ErrorCode SttSettingSetEngine(string engineId);

        [DllImport(Library, EntryPoint = "stt_setting_get_silence_detection")]
        internal static extern ErrorCode SttSettingGetSilenceDetection(out bool value);

        [DllImport(Library, EntryPoint = "stt_setting_set_silence_detection")]
        internal static extern ErrorCode SttSettingSetSilenceDetection(bool value);

        /// <summary>
        /// The delegate passed here is held only by native code, so the caller must keep its own
        /// reference until the matching unset, or the garbage collector may free it while native
        /// code can still call it.
        /// </summary>
        [DllImport(Library, EntryPoint = "stt_setting_set_engine_changed_cb")]
        internal static extern ErrorCode SttSettingSetEngineChangedCb(SttSettingEngineChangedCallback callback, IntPtr userData);

        [DllImport(Library, EntryPoint = "stt_setting_unset_engine_changed_cb")]
        internal static extern ErrorCode SttSettingUnsetEngineChangedCb();

        /// <summary>
        /// Same lifetime rule as the engine-changed callback; undo with
        /// SttSettingUnsetConfigChangedCb.
        /// </summary>
        [DllImport(Library, EntryPoint = "stt_setting_set_config_changed_cb")]
        internal static extern ErrorCode SttSettingSetConfigChangedCb(SttSettingConfigChangedCallback callback, IntPtr userData);

        [DllImport(Library, EntryPoint = "stt_setting_unset_config_changed_cb")]
        internal static extern ErrorCode SttSettingUnsetConfigChangedCb();
    }
}
