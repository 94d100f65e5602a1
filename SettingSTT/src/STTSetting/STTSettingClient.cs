/*
 * Wraps the native STT settings calls in a static C# API. Each setting is a static property or
 * method that calls one native function and checks the returned ErrorCode. On anything but None it
 * logs the code and, where it throws, throws the exception that ExceptionFactory builds. Getters
 * are lenient and fall back to an empty string or false, while setters, the list queries and
 * Initialize/finalize throw. The two list queries collect items through a callback passed to a
 * native foreach call. The two events register one native callback when their first handler
 * arrives and unregister it when the last one leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using System.Collections;
using Tizen;

namespace SettingSTT.STTSetting
{
    using static Interop.STTSetting;

    /// <summary>
    /// Carries no data, and the internal constructor means only this assembly can create one.
    /// </summary>
    public class ConfigChangedEventArgs : EventArgs
    {
        internal ConfigChangedEventArgs() { }
    }

    public class EngineChangedEventArgs : EventArgs
    {
        public String EngineName;

        internal EngineChangedEventArgs() { }
    }

    /// <summary>
    /// Returns rather than throws, so each caller writes its own throw around the result of
    /// CreateException.
    /// </summary>
    internal static class ExceptionFactory
    {
        /// <summary>
        /// Callers pass only codes other than None; None would fall to the default branch and read
        /// as an unknown error. Callers also log before calling, so each failure leaves two log
        /// entries.
        /// </summary>
        internal static Exception CreateException(ErrorCode err)
        {
            Log.Error(LogTag, "Error " + err.ToString());

            switch (err)
            {
                // Out of memory, I/O, state, language, engine and generic failures all become
                // InvalidOperationException and differ only by message. Only parameter, timeout,
                // permission and support errors get their own exception types.
                case Interop.STTSetting.ErrorCode.OutOfMemory:
                    return new InvalidOperationException("Out Of Memory");
                case Interop.STTSetting.ErrorCode.IoError:
                    return new InvalidOperationException("I/O Error Occurred");
                case Interop.STTSetting.ErrorCode.InvalidParameter:
                    return new ArgumentException("Invalid Parameters Provided");
                case Interop.STTSetting.ErrorCode.TimedOut:
                    return new TimeoutException("No answer from service");
                case Interop.STTSetting.ErrorCode.PermissionDenied:
                    return new UnauthorizedAccessException("Permission Denied");
                case Interop.STTSetting.ErrorCode.NotSupported:
                    return new NotSupportedException("STT NOT supported");
                case Interop.STTSetting.ErrorCode.InvalidState:
                    return new InvalidOperationException("Invalid state");
                case Interop.STTSetting.ErrorCode.InvalidLanguage:
                    return new InvalidOperationException("Invalid language");
                case Interop.STTSetting.ErrorCode.EngineNotFound:
                    return new InvalidOperationException("No available engine");
                case Interop.STTSetting.ErrorCode.OperationFailed:
                    return new InvalidOperationException("Operation Failed");
                // Codes without a case keep their enum name in the message through ToString.
                default:
                    return new InvalidOperationException($"Unknown error : {err.ToString()}");
            }
        }

    }

    /// <summary>
    /// Static, so all settings and event subscriptions are shared by the whole process.
    /// </summary>
    public static class STTClient
    {
        /// <summary>
        /// The native side holds these delegates only as function pointers. Keeping them in static
        /// fields stops the garbage collector from reclaiming them while they stay registered.
        /// </summary>
        private static SttSettingConfigChangedCallback _configChangedDelegate;
        private static SttSettingEngineChangedCallback _engineChangedDelegate;


        /// <summary>
        /// Throws the mapped exception when native initialization returns anything but None.
        /// </summary>
        public static void Initialize()
        {
            ErrorCode ret = SttSettingInitialize();
            if (ret != ErrorCode.None)
            {
                Log.Error(LogTag, "Initialize Failed with error " + ret);
                throw ExceptionFactory.CreateException(ret);
            }
        }

        /// <summary>
        /// Same error handling as Initialize, for the matching native finalize call.
        /// </summary>
        public static void finalize()
        {
            ErrorCode ret = SttSettingFinalize();
            if (ret != ErrorCode.None)
            {
                Log.Error(LogTag, "Finalize Failed with error " + ret);
                throw ExceptionFactory.CreateException(ret);
            }

        }

        /// <summary>
        /// Collects the languages the native walk reports into a new list. The engine id passed to
        /// the callback is ignored, so if two engines report the same language it appears twice.
        /// </summary>
        public static IEnumerable<string> GetSupportedLanguages()
        {
 
            List<string> supportedLanguages = new List<string>();

            // The lambda closes over supportedLanguages, so items land in the local list.
            // Returning true for each item is the Tizen foreach convention for asking for the next
            // one.
            SttSettingSupportedLanguageCallback cb = (engine_id, language, userData) =>
            {
                string strLanguage = Marshal.PtrToStringAnsi(language);
                supportedLanguages.Add(strLanguage);
                return true;
            };

            IntPtr userData = IntPtr.Zero;
            // The list is returned only after this call returns; on a failure code, whatever was
            // collected is dropped and an exception is thrown instead.
            ErrorCode ret = SttSettingForeachSupportedLanguages(cb, userData);
            if (ret != ErrorCode.None)
            {
                Log.Error(LogTag, "GetSupportedLanguages Failed with error " + ret);
                throw ExceptionFactory.CreateException(ret);
            }
            return supportedLanguages;

        }

        /// <summary>
        /// Returns one dictionary per engine with the fixed keys engine_id, engine_name and
        /// setting_path. A fresh dictionary per callback keeps Add from ever meeting a duplicate
        /// key.
        /// </summary>
        public static IEnumerable<Dictionary<string, string>> GetSupportedEngines()
        {
            List<Dictionary<string, string>> supportedEngines = new List<Dictionary<string, string>>();

            SttSettingSupportedEngineCallback cb = (engine_id, engine_name, setting_path, user_data) =>
            {
                Dictionary<string, string> engineData = new Dictionary<string, string>();
                engineData.Add("engine_id", Marshal.PtrToStringAnsi(engine_id));
                engineData.Add("engine_name", Marshal.PtrToStringAnsi(engine_name));
                engineData.Add("setting_path", Marshal.PtrToStringAnsi(setting_path));
                supportedEngines.Add(engineData);
                return true;
            };

            IntPtr userData = IntPtr.Zero;
            ErrorCode ret = SttSettingForeachSupportedEngines(cb, userData);
            if (ret != ErrorCode.None)
            {
                Log.Error(LogTag, "GetSupportedEngines Failed with error " + ret);
                throw ExceptionFactory.CreateException(ret);
            }
            return supportedEngines;
        }

        public static string Language
        {
            get
            {
                string value;

                ErrorCode ret = SttSettingGetDefaultLanguage(out value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "GetLanguage Failed with error " + ret);
                    // A failure is logged and turned into string.Empty instead of an exception, so
                    // an empty result can mean either an error or an empty value.
                    return string.Empty;
                }
                return value;
            }

            set
            {
                // Unlike the getter, a failure code such as InvalidLanguage throws, here as
                // InvalidOperationException.
                ErrorCode ret = SttSettingSetDefaultLanguage(value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "SetLanguage Failed with error " + ret);
                    throw ExceptionFactory.CreateException(ret);
                }
            }
        }

        /// <summary>
        /// Same lenient read and strict write as Language; a failed read returns false, the same
        /// value as auto language being off.
        /// </summary>
        public static bool AutoLanguage
        {
            get
            {
                bool ret = false;

                ErrorCode errResult = SttSettingGetAutoLanguage(out ret);
                if (errResult != ErrorCode.None)
                {
                    Log.Error(LogTag, "GetAutoLanguage Failed with error " + errResult);
                    return false;
                }
                return ret;
            }

            set
            {
                ErrorCode ret = SttSettingSetAutoLanguage(value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "SetAutoLanguage Failed with error " + ret);
                    throw ExceptionFactory.CreateException(ret);
                }
            }
        }

        /// <summary>
        /// Same lenient read and strict write pattern as Language, applied to the engine setting.
        /// </summary>
        public static string Engine
        {
            get
            {
                string value;

                ErrorCode ret = SttSettingGetEngine(out value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "GetEngine Failed with error " + ret);
                    return string.Empty;
                }
                return value;
            }

            set
            {
                ErrorCode ret = SttSettingSetEngine(value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "SetEngine Failed with error " + ret);
                    throw ExceptionFactory.CreateException(ret);
                }
            }
        }

        /// <summary>
        /// Backed by the native silence detection setting; a failed read returns false, the same as
        /// detection being off.
        /// </summary>
        public static bool silence
        {
            get
            {
                bool ret = false;
                ErrorCode err = SttSettingGetSilenceDetection(out ret);
                if (err != ErrorCode.None)
                {
                    Log.Error(LogTag, "GetEnabled Failed with error " + err);
                    return false;
                }
                return ret;
            }

            set
            {
                ErrorCode ret = SttSettingSetSilenceDetection(value);
                if (ret != ErrorCode.None)
                {
                    Log.Error(LogTag, "SetSilence Failed with error " + ret);
                    throw ExceptionFactory.CreateException(ret);
                }
            }
        }



        /// <summary>
        /// Backing multicast delegate for EngineChanged. The add and remove accessors test it for
        /// null to decide when to touch the native registration.
        /// </summary>
        private static event EventHandler<EngineChangedEventArgs> _engineChanged;

        public static event EventHandler<EngineChangedEventArgs> EngineChanged
        {
            add {
                // The null test runs before the handler is added, so only the first subscriber
                // registers the native callback. Example: adding A registers and stores A, adding
                // B only stores B, removing A leaves B, and removing B empties the list and
                // unregisters.
                if (_engineChanged == null)
                {
                    _engineChangedDelegate = (userData) =>
                    {
                        // Reads the field when the native side fires, so handlers added after
                        // registration are reached too. Sender and arguments are both null, so
                        // handlers get no engine name from this call.
                        _engineChanged?.Invoke(null, null);
                    };

                    ErrorCode ret = SttSettingSetEngineChangedCb(_engineChangedDelegate, IntPtr.Zero);
                    // A registration failure is only logged and the handler below is still added.
                    // A later add does not retry, because the list is no longer null.
                    if (ret != ErrorCode.None)
                    {
                        Log.Error(LogTag, "Add EngineChanged Failed with error " + ret);
                    }
                }
                _engineChanged += value;
            }
            remove {
                _engineChanged -= value;

                // Unregisters only once the last handler has been removed.
                if (_engineChanged == null)
                {
                    ErrorCode ret = SttSettingUnsetEngineChangedCb();
                    if (ret != ErrorCode.None)
                    {
                        Log.Error(LogTag, "Remove EngineChanged Failed with error " + ret);
                    }
                }
            }
        }

        private static event EventHandler<ConfigChangedEventArgs> _configChanged;

        /// <summary>
        /// Same first-add registration and last-remove unregistration scheme as EngineChanged, with
        /// its own backing field and delegate, so the two native registrations are independent.
        /// </summary>
        public static event EventHandler<ConfigChangedEventArgs> ConfigChanged
        {
            add
            {
                if (_configChanged == null)
                {
                    _configChangedDelegate = (userData) =>
                    {
                        _configChanged?.Invoke(null, null);
                    };

                    ErrorCode ret = SttSettingSetConfigChangedCb(_configChangedDelegate, IntPtr.Zero);
                    if (ret != ErrorCode.None)
                    {
                        Log.Error(LogTag, "Add ConfigChanged Failed with error " + ret);
                    }
                }
                _configChanged += value;
            }
            remove
            {
                _configChanged -= value;

                if (_configChanged == null)
                {
                    ErrorCode ret = SttSettingUnsetConfigChangedCb();
                    if (ret != ErrorCode.None)
                    {
                        Log.Error(LogTag, "Remove ConfigChanged Failed with error " + ret);
                    }
                }
            }
        }

    }
}
