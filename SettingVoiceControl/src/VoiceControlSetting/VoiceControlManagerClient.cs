/*
 * Wraps the native voice-control setting calls, imported statically from
 * Interop.VoiceControlSetting, in one static class. Initialize and Deinitialize call the native
 * setup and teardown, two enumerators collect the native foreach callbacks into lists, four
 * properties read or write single settings, and two events bridge native change callbacks to .NET
 * handlers. Every native call returns an ErrorCode, and anything but None is logged under LogTag.
 * Writes, enumerations and the lifecycle calls then throw the exception ExceptionFactory maps from
 * that code, while reads return a default. Each event keeps two pieces of static state: a private
 * multicast field for its handlers and a delegate field for the native callback.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen;

namespace SettingVoiceControl.VoiceControlSetting
{
    using static Interop.VoiceControlSetting;

    /// <summary>
    /// Static client of the platform's voice-control settings. Calls that change a setting throw the
    /// mapped exception on a native error; reads log it and return a default.
    /// </summary>
    public static class VoiceControlManagerClient
    {
        /// <summary>
        /// Kept in static fields so the garbage collector cannot reclaim a delegate while native
        /// code still holds it as a callback.
        /// </summary>
        private static VcSettingEnabledChangedCallback _enabledChangedDelegate;
        /// <summary>
        /// Written on each first subscription to EngineChanged, replacing any earlier delegate;
        /// removal never clears it.
        /// </summary>
        private static VcSettingEngineChangedCallback _engineChangedDelegate;

        public static void Initialize()
        {
            // A failure never returns normally: it is logged, then turned into an exception by
            // ExceptionFactory.
            ErrorCode ret = VcSettingInitialize();
            if (ret != ErrorCode.None)
            {
                Log.Error(LogTag, "Initialize Failed with error " + ret);
                throw ExceptionFactory.CreateException(ret);
            }
        }

        public static void Deinitialize()
        {
            ErrorCode ret = VcSettingDeinitialize();
            if (ret != ErrorCode.None)
            {
                Log.Error(LogTag, "Deinitialize Failed with error " + ret);
                throw ExceptionFactory.CreateException(ret);
            }
        }

        /// <summary>
        /// The language ids in the order the native layer reports them.
        /// </summary>
        public static IEnumerable<string> GetSupportedLanguages()
        {
            // Each call of cb appends one language in the order the native loop reports it; when
            // no language is reported, an empty list is returned, not null.
            List<string> supportedLanguages = new List<string>();

            VcSettingSupportedLanguageCallback cb = (language, userData) =>
            {
                // PtrToStringAnsi copies the native text into a managed string, so the list does
                // not depend on the native buffer after the callback returns.
                supportedLanguages.Add(Marshal.PtrToStringAnsi(language));
                // True asks the native foreach to go on to the next language.
                return true;
            };

            // cb is only a local, but the interop marshaller keeps it alive for the duration of
            // this call, unlike the event callbacks, which must outlive their registration and are
            // kept in static fields.
            ErrorCode ret = VcSettingForeachSupportedLanguages(cb, IntPtr.Zero);
            if (ret != ErrorCode.None)
            {
                Log.Error(LogTag, "GetSupportedLanguages Failed with error " + ret);
                throw ExceptionFactory.CreateException(ret);
            }
            return supportedLanguages;
        }

        /// <summary>
        /// Each engine becomes a dictionary with the keys "engine_name" and "engine_appid".
        /// </summary>
        public static IEnumerable<Dictionary<string, string>> GetSupportedEngines()
        {
            List<Dictionary<string, string>> supportedEngines = new List<Dictionary<string, string>>();

            VcSettingSupportedEngineCallback cb = (engineName, engineAppId, userData) =>
            {
                // A fresh dictionary for each engine, so the two Add calls never meet a duplicate
                // key.
                Dictionary<string, string> engineData = new Dictionary<string, string>();
                engineData.Add("engine_name", Marshal.PtrToStringAnsi(engineName));
                engineData.Add("engine_appid", Marshal.PtrToStringAnsi(engineAppId));
                supportedEngines.Add(engineData);
                return true;
            };

            ErrorCode ret = VcSettingForeachSupportedEngines(cb, IntPtr.Zero);
            if (ret != ErrorCode.None)
            {
                Log.Error(LogTag, "GetSupportedEngines Failed with error " + ret);
                throw ExceptionFactory.CreateException(ret);
            }
            return supportedEngines;
        }

        /// <summary>
        /// 1 when voice wake-up is on, 0 when off; a failed read gives 0.
        /// </summary>
        public static int WakeUp
        {
            get
            {
                ErrorCode ret = VcSettingGetWakeUp(out int value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "GetWakeUp Failed with error " + ret);
                    return 0;
                }
                return value;
            }

            set
            {
                // value goes to the native call unchanged; nothing here keeps it to 0 or 1.
                ErrorCode ret = VcSettingSetWakeUp(value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "SetWakeUp Failed with error " + ret);
                    throw ExceptionFactory.CreateException(ret);
                }
            }
        }

        /// <summary>
        /// The language id, such as "en_US"; a failed read gives string.Empty.
        /// </summary>
        public static string Language
        {
            get
            {
                ErrorCode ret = VcSettingGetLanguage(out string value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "GetLanguage Failed with error " + ret);
                    // string.Empty rather than null, so callers need no null check; an empty
                    // result can mean either a failed read or an empty setting.
                    return string.Empty;
                }
                return value;
            }

            set
            {
                ErrorCode ret = VcSettingSetLanguage(value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "SetLanguage Failed with error " + ret);
                    throw ExceptionFactory.CreateException(ret);
                }
            }
        }

        /// <summary>
        /// A failed read gives false, which cannot be told apart from the setting being off.
        /// </summary>
        public static bool AutoLanguage
        {
            get
            {
                ErrorCode ret = VcSettingGetAutoLanguage(out bool value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "GetAutoLanguage Failed with error " + ret);
                    return false;
                }
                return value;
            }

            set
            {
                ErrorCode ret = VcSettingSetAutoLanguage(value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "SetAutoLanguage Failed with error " + ret);
                    throw ExceptionFactory.CreateException(ret);
                }
            }
        }

        /// <summary>
        /// The app id of the preferred engine; a failed read gives string.Empty.
        /// </summary>
        public static string Engine
        {
            get
            {
                ErrorCode ret = VcSettingGetEngine(out string value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "GetEngine Failed with error " + ret);
                    // As for Language, string.Empty stands for a failed read here.
                    return string.Empty;
                }
                return value;
            }

            set
            {
                ErrorCode ret = VcSettingSetEngine(value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "SetEngine Failed with error " + ret);
                    throw ExceptionFactory.CreateException(ret);
                }
            }
        }

        /// <summary>
        /// Null exactly when no handler is subscribed; add and remove test that null to decide when
        /// to register or unregister the native callback.
        /// </summary>
        private static event EventHandler<EnabledChangedEventArgs> _enabledChanged;

        /// <summary>
        /// The native callback is registered with the first handler and unregistered after the
        /// last; a failed registration is only logged.
        /// </summary>
        public static event EventHandler<EnabledChangedEventArgs> EnabledChanged
        {
            add
            {
                // Only the first subscriber registers, so the native layer holds one callback
                // however many handlers are added.
                if (_enabledChanged == null)
                {
                    // A new delegate is stored in the static field so native code can still call
                    // it after this accessor returns.
                    _enabledChangedDelegate = (enabled, userData) =>
                    {
                        // Reads the field when the callback fires, so handlers added after
                        // registration are invoked too; sender is null because the class is
                        // static.
                        _enabledChanged?.Invoke(null, new EnabledChangedEventArgs(enabled));
                    };

                    ErrorCode ret = VcSettingSetEnabledChangedCb(_enabledChangedDelegate, IntPtr.Zero);
                    // Even after a failed registration, value is still added below, so later add
                    // calls see a non-null list and do not retry.
                    if (ret != ErrorCode.None)
                    {
                        Log.Error(LogTag, "Add EnabledChanged Failed with error " + ret);
                    }
                }
                _enabledChanged += value;
            }
            remove
            {
                // If the list was already empty, it stays null and the unset call below runs
                // again.
                _enabledChanged -= value;

                if (_enabledChanged == null)
                {
                    ErrorCode ret = VcSettingUnsetEnabledChangedCb();
                    if (ret != ErrorCode.None)
                    {
                        Log.Error(LogTag, "Remove EnabledChanged Failed with error " + ret);
                    }
                }
            }
        }

        private static event EventHandler<EngineChangedEventArgs> _engineChanged;

        /// <summary>
        /// Same first-add and last-remove registration as EnabledChanged.
        /// </summary>
        public static event EventHandler<EngineChangedEventArgs> EngineChanged
        {
            add
            {
                if (_engineChanged == null)
                {
                    // The engine id arrives as a native pointer and is copied into a managed
                    // string before the event args are built.
                    _engineChangedDelegate = (engineAppId, userData) =>
                    {
                        _engineChanged?.Invoke(null, new EngineChangedEventArgs(Marshal.PtrToStringAnsi(engineAppId)));
                    };

                    ErrorCode ret = VcSettingSetEngineChangedCb(_engineChangedDelegate, IntPtr.Zero);
                    if (ret != ErrorCode.None)
                    {
                        Log.Error(LogTag, "Add EngineChanged Failed with error " + ret);
                    }
                }
                _engineChanged += value;
            }
            remove
            {
                _engineChanged -= value;

                if (_engineChanged == null)
                {
                    ErrorCode ret = VcSettingUnsetEngineChangedCb();
                    if (ret != ErrorCode.None)
                    {
                        Log.Error(LogTag, "Remove EngineChanged Failed with error " + ret);
                    }
                }
            }
        }
    }
}
