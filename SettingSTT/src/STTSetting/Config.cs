/*
 * Exposes the native speech-to-text setting functions from Interop.STTSetting as a static C# API.
 * STTClient forwards each query or change to one native call and turns any result other than
 * ErrorCode.None into a .NET exception through ExceptionFactory. Property getters are the
 * exception: they log the error and return string.Empty or false instead of throwing. The list
 * queries hand a managed callback to a native foreach and collect one entry per callback into a
 * list that is returned after the call. The two events register one native callback when their
 * first handler is added and unregister it when the last handler is removed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Interop.STTSetting;

namespace SettingSTT.STTSetting
{
    /// <summary>
    /// Carries no data; the internal constructor stops code outside this assembly from creating
    /// instances.
    /// </summary>
    public class EngineChangedEventArgs : EventArgs
    {
        internal EngineChangedEventArgs()
        {
        }
    }

    public class ConfigChangedEventArgs : EventArgs
    {
        internal ConfigChangedEventArgs()
        {
        }
    }

    internal static class ExceptionFactory
    {
        /// <summary>
        /// Logs the code and then maps it to the closest .NET exception type, so callers can catch
        /// by kind. For example, InvalidParameter becomes ArgumentException, TimedOut becomes
        /// TimeoutException, and PermissionDenied becomes UnauthorizedAccessException. Most other
        /// failures become InvalidOperationException with a short message.
        /// </summary>
        internal static Exception CreateException(Interop.STTSetting.ErrorCode err)
        {
            Tizen.Log.Error(Interop.STTSetting.LogTag, "Error " + err.ToString());

            switch (err)
            {
                case Interop.STTSetting.ErrorCode.OutOfMemory:
                    return new InvalidOperationException("Out Of Memory");
                case Interop.STTSetting.ErrorCode.IoError:
                    return new InvalidOperationException("I/O Error Occurred");
                case Interop.STTSetting.ErrorCode.InvalidParameter:
                    return new ArgumentException("Invalid Parameters Provided");
                case Interop.STTSetting.ErrorCode.TimedOut:
                    return new TimeoutException("No answer from service");
                case Interop.STTSetting.ErrorCode.PermissionDenied:
                    return new UnauthorizedAccessException(
                            "Permission Denied");
                case Interop.STTSetting.ErrorCode.NotSupported:
                    return new NotSupportedException("STT NOT supported");
                case Interop.STTSetting.ErrorCode.InvalidState:
                    return new InvalidOperationException("Invalid state");
                case Interop.STTSetting.ErrorCode.InvalidLanguage:
                    return new InvalidOperationException("Invalid language");
                case Interop.STTSetting.ErrorCode.EngineNotFound:
                    return new InvalidOperationException(
                            "No available engine");
                case Interop.STTSetting.ErrorCode.OperationFailed:
                    return new InvalidOperationException("Operation Failed");
                // Any code without its own case, including None, lands here, and its enum name
                // goes into the message.
                default:
                    return new InvalidOperationException($"Unknown error : {err.ToString()}");
            }
        }
    }

    public static class STTClient
    {
        /// <summary>
        /// These backing events are null when nobody is subscribed. The add and remove accessors
        /// check that null state to decide when to register or unregister the native callback.
        /// </summary>
        private static event EventHandler<EngineChangedEventArgs> _engineChanged;
        private static event EventHandler<ConfigChangedEventArgs> _configChanged;

        /// <summary>
        /// Holding the native callback delegates in static fields keeps them reachable by the
        /// garbage collector for as long as native code may call them.
        /// </summary>
        private static SttSettingConfigChangedCallback _configChangedDelegate;
        private static SttSettingEngineChangedCallback _engineChangedDelegate;

        /// <summary>
        /// Failure is logged here and logged again inside ExceptionFactory before the exception is
        /// thrown.
        /// </summary>
        public static void Initialize()
        {
            ErrorCode ret = SttSettingInitialize();
            if(ret != ErrorCode.None)
            {
                Tizen.Log.Error(LogTag, "Initialize Failed with error " + ret.ToString());
                throw ExceptionFactory.CreateException(ret);
            }
        }

        public static void finalize()
        {
            ErrorCode ret = SttSettingFinalize();
            if (ret != ErrorCode.None)
            {
                Tizen.Log.Error(LogTag, "Finalize Failed with error " + ret.ToString());
                throw ExceptionFactory.CreateException(ret);
            }
        }

        /// <summary>
        /// The native foreach calls the callback once per language. Returning true asks it to keep
        /// going. The engine id argument is ignored, so the result is a flat list of language
        /// strings. If the native call fails, the partial list is dropped and an exception is
        /// thrown. The callback is a local that is only needed for the length of this synchronous
        /// call.
        /// </summary>
        public static IEnumerable<string> GetSupportedLanguages()
        {
            List<string> supportedLanguages = new List<string>();
            SttSettingSupportedLanguageCallback callback =
                (engine_id, language, userData) =>
                {
                    // The native char pointer is copied into a managed string. A null pointer
                    // yields null, which is still added to the list.
                    string Language = Marshal.PtrToStringAnsi(language);
                    supportedLanguages.Add(Language);
                    return true;
                };

            ErrorCode ret = SttSettingForeachSupportedLanguages(callback, IntPtr.Zero);
            if(ret != ErrorCode.None)
            {
                Tizen.Log.Error(LogTag, "GetSupportedLanguages Failed with error " + ret.ToString());
                throw ExceptionFactory.CreateException(ret);
            }

            return supportedLanguages;
        }

        /// <summary>
        /// Each engine becomes its own dictionary under the fixed keys engine_id, engine_name and
        /// setting_path. Callers such as SttSettingView look up the first two keys by name. For
        /// example, two installed engines give a list of two dictionaries with three entries each.
        /// </summary>
        public static IEnumerable<Dictionary<string, string>> GetSupportedEngines()
        {
            List<Dictionary<string, string>> supportedEngines = new List<Dictionary<string, string>>();
            SttSettingSupportedEngineCallback callback =
                (engine_id, engine_name, setting_path, user_data) =>
                {
                    Dictionary<string, string> enginesDict = new Dictionary<string, string>();
                    enginesDict.Add("engine_id", Marshal.PtrToStringAnsi(engine_id));
                    enginesDict.Add("engine_name", Marshal.PtrToStringAnsi(engine_name));
                    enginesDict.Add("setting_path", Marshal.PtrToStringAnsi(setting_path));
                    supportedEngines.Add(enginesDict);

                    return true;
                };
            ErrorCode ret = SttSettingForeachSupportedEngines(callback, IntPtr.Zero);
            if (ret != ErrorCode.None)
            {
                Tizen.Log.Error(LogTag, "GetSupportedEngines Failed with error " + ret.ToString());
                throw ExceptionFactory.CreateException(ret);
            }

            return supportedEngines;
        }

        /// <summary>
        /// The getter returns string.Empty on failure instead of throwing, so callers cannot tell a
        /// failed read from an empty value. The setter throws on failure.
        /// </summary>
        public static string Language
        {
            get
            {
                ErrorCode ret = SttSettingGetDefaultLanguage(out string language);
                if (ret != ErrorCode.None)
                {
                    Tizen.Log.Error(LogTag, "GetLanguage Failed with error " + ret.ToString());
                    return string.Empty;
                }

                return language;
            }

            set
            {
                ErrorCode ret = SttSettingSetDefaultLanguage(value);

                if (ret != ErrorCode.None)
                {
                    Tizen.Log.Error(LogTag, "SetLanguage Failed with error " + ret.ToString());
                    throw ExceptionFactory.CreateException(ret);
                }
            }
        }

        /// <summary>
        /// The getter reports false when the native read fails, which looks the same as the feature
        /// being off.
        /// </summary>
        public static bool AutoLanguage
        {
            get
            {
                ErrorCode ret = SttSettingGetAutoLanguage(out bool enable);
                if (ret != ErrorCode.None)
                {
                    Tizen.Log.Error(LogTag, "GetAutoLanguage Failed with error " + ret.ToString());
                    return false;
                }

                return enable;
            }

            set
            {
                ErrorCode ret = SttSettingSetAutoLanguage(value);
                if (ret != ErrorCode.None)
                {
                    Tizen.Log.Error(LogTag, "SetAutoLanguage Failed with error " + ret.ToString());
                    throw ExceptionFactory.CreateException(ret);
                }
            }
        }

        /// <summary>
        /// Same contract as Language: the getter returns string.Empty on failure and the setter
        /// throws.
        /// </summary>
        public static string Engine
        {
            get
            {
                ErrorCode ret = SttSettingGetEngine(out string engine);
                if (ret != ErrorCode.None)
                {
                    Tizen.Log.Error(LogTag, "GetEngine Failed with error " + ret.ToString());
                    return string.Empty;
                }

                return engine;
            }

            set
            {
                ErrorCode ret = SttSettingSetEngine(value);

                if (ret != ErrorCode.None)
                {
                    Tizen.Log.Error(LogTag, "SetEngine Failed with error " + ret.ToString());
                    throw ExceptionFactory.CreateException(ret);
                }
            }
        }

        /// <summary>
        /// Reads and writes the silence detection flag. The getter gives false on failure, and the
        /// setter throws.
        /// </summary>
        public static bool silence
        {
            get
            {
                ErrorCode ret = SttSettingGetSilenceDetection(out bool enable);
                if (ret != ErrorCode.None)
                {
                    Tizen.Log.Error(LogTag, "GetEnabled Failed with error " + ret.ToString());
                    return false;
                }

                return enable;
            }
            set
            {
                ErrorCode ret = SttSettingSetSilenceDetection(value);
                if (ret != ErrorCode.None)
                {
                    Tizen.Log.Error(LogTag, "SetSilence Failed with error " + ret.ToString());
                    throw ExceptionFactory.CreateException(ret);
                }
            }
        }

        /// <summary>
        /// Only the first subscriber triggers native registration. If registration fails, the error
        /// is logged and the handler is still added, so it will not fire.
        /// </summary>
        public static event EventHandler<EngineChangedEventArgs> EngineChanged
        {
            add
            {
                if (_engineChanged == null)
                {
                    // The lambda reads _engineChanged each time it runs, so handlers added later
                    // are included. Handlers receive a null sender and null event args.
                    _engineChangedDelegate = (userData) => _engineChanged?.Invoke(null, null);

                    var timerResult = SttSettingSetEngineChangedCb(_engineChangedDelegate, IntPtr.Zero);

                    if (timerResult != ErrorCode.None)
                    {
                        Tizen.Log.Error(LogTag, "Add EngineChanged Failed with error " + timerResult.ToString());
                    }
                }
                _engineChanged += value;
            }

            remove
            {
                _engineChanged -= value;

                // When the last handler is gone, the native callback is unset. Removing a handler
                // while none are subscribed also reaches this point and calls unset again.
                if (_engineChanged == null)
                {
                    var timerResult = SttSettingUnsetEngineChangedCb();

                    if (timerResult != ErrorCode.None)
                    {
                        Tizen.Log.Error(LogTag, "Remove EngineChanged Failed with error " + timerResult.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same first-add registers, last-remove unregisters pattern as EngineChanged,
        /// using the config-changed native callback.
        /// </summary>
        public static event EventHandler<ConfigChangedEventArgs> ConfigChanged
        {
            add
            {
                if (_configChanged == null)
                {
                    _configChangedDelegate = (userData) => _configChanged?.Invoke(null, null);

                    var timerResult = SttSettingSetConfigChangedCb(_configChangedDelegate, IntPtr.Zero);

                    if (timerResult != ErrorCode.None)
                    {
                        Tizen.Log.Error(LogTag, "Add ConfigChanged Failed with error " + timerResult.ToString());
                    }
                }
                _configChanged += value;
            }

            remove
            {
                _configChanged -= value;

                if (_configChanged == null)
                {
                    var timerResult = SttSettingUnsetConfigChangedCb();

                    if (timerResult != ErrorCode.None)
                    {
                        Tizen.Log.Error(LogTag, "Remove ConfigChanged Failed with error " + timerResult.ToString());
                    }
                }
            }
        }
    }
}
