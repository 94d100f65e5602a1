using SettingSTT.STTSetting;
using System;
using Tizen;
using static SettingSTT.STTSetting.STTClient;
using SettingCore;
using Tizen.NUI.Components;
using System.Collections.Generic;
using System.Diagnostics;

namespace SettingSTT
{
    /// <summary>
    /// Stt Setting Manager
    /// </summary>
    public class SttSettingManager
    {

        internal static string LogTag = "Tizen." + "SttSettingManager";
        private static SttSettingManager instance = null;
        /// <summary>
        /// Stt setting Manager singleton instance
        /// </summary>
        public static SttSettingManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SttSettingManager();
                }
                return instance;
            }
        }
        /// <summary>
        /// Private constructor.
        /// </summary>
        private SttSettingManager() { }

        /// <summary>
        /// The events are static, so subscribers stay attached across SttSettingMgrFinalize and a
        /// new Instance.
        /// </summary>
        public static event EventHandler<EngineChangedEventArgs> EngineChanged;

        /// <summary>
        /// Raised with null event args; listeners should read the new state through the getters.
        /// </summary>
        public static event EventHandler LanguageChanged;

        /// <summary>
        /// callback function which is registered to the SttSystemSettingConfigChangedCallback and excute when a System setting of setting-stt is chaned
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">async event args</param>
        public void ConfigChangedCallback(object sender, ConfigChangedEventArgs e)
        {
        }

        /// <summary>
        /// callback function which is registered to the STT client and excute when the engine of setting-stt is chaned
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">async event args</param>
        public void EngineChangedCallback(object sender, EngineChangedEventArgs e)
        {
        }

        /// <summary>
        /// Initialize Stt submodule and manager
        /// </summary>
        public void SttSettingMgrInit()
        {
            Log.Debug(LogTag, "STT Setting Manager Initialize");

            STTClient.Initialize();
            STTClient.ConfigChanged += ConfigChangedCallback;
            STTClient.EngineChanged += EngineChangedCallback;
            // Both lists start empty and are filled only by the Get...List calls.
            mLanguageList = new List<string>();
            mEngineList = new List<Dictionary<string, string>>();
        }

        /// <summary>
        ///  Finalize Stt submodule and manager
        /// </summary>
        public void SttSettingMgrFinalize()
        {
            Log.Debug(LogTag, "STT Setting Manager Finalize");

            // Handlers are removed before the client is finalized. This pairs the subscriptions
            // made in SttSettingMgrInit.
            STTClient.ConfigChanged -= ConfigChangedCallback;
            STTClient.EngineChanged -= EngineChangedCallback;
            STTClient.finalize();
            // Clearing the singleton makes the next Instance access build a new manager, which
            // needs SttSettingMgrInit again.
            instance = null;
        }

        /// <summary>
        /// Current Supported Language List
        /// </summary>
        /// <returns>language list</returns>
        public List<string> SttSettingMgrGetLanguageList()
        {
            Log.Debug(LogTag, "STT Setting Manager Get LanguageList");
            // The cast needs GetSupportedLanguages to return a List<string>; any other type throws
            // InvalidCastException. The result also replaces the cached mLanguageList.
            mLanguageList = (List<string>)STTClient.GetSupportedLanguages();

            return mLanguageList;
        }

        /// <summary>
        /// Current Supported Engine List
        /// </summary>
        /// <returns>engine list</returns>
        public List<Dictionary<string, string>> SttSettingMgrGetEngineList()
        {
            Log.Debug(LogTag, "STT Setting Manager Get Engine List");
            // Like the language list, this replaces mEngineList, which
            // SttSettingMgrGetEngineNameList relies on.
            mEngineList = (List<Dictionary<string, string>>)STTClient.GetSupportedEngines();

            return mEngineList;
        }

        List<string> mLanguageList;

        List<Dictionary<string, string>> mEngineList;

        /// <summary>
        /// get Current Language
        /// </summary>
        /// <returns>string of language</returns>
        public string SttSettingMgrGetDefaultLanguage()
        {
            Log.Debug(LogTag, "STT Setting Manager Get Default language");
            return STTClient.Language;
        }

        /// <summary>
        /// Set Current Language
        /// </summary>
        /// <param name="lang">language</param>
        public void SttSettingMgrSetLanguage(string lang)
        {
            Log.Debug(LogTag, "STT Setting Manager set language to " + lang);
            bool is_changed = false;

            // Auto language is turned off before the explicit language is written. When it was on,
            // SttSettingMgrSetAutoLanguage(false) already raises LanguageChanged, and is_changed
            // raises it again below, so listeners can get two events for one call.
            if (SttSettingMgrGetAutoLanguage())
            {
                SttSettingMgrSetAutoLanguage(false);
                is_changed = true;
            }

            bool is_supported = false;

            // Writing the same language again changes nothing; with auto language already off, no
            // event is raised.
            if (STTClient.Language != lang)
            {
                STTClient.Language = lang;
                is_supported = true;
            }

            if (is_changed || is_supported)
            {
                LanguageChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Get Current Auto Language value
        /// </summary>
        /// <returns>auto language status</returns>
        public bool SttSettingMgrGetAutoLanguage()
        {
            Log.Debug(LogTag, "STT Setting Manager Get Auto language");

            return STTClient.AutoLanguage;
        }

        /// <summary>
        /// Set Current AutoLanguage
        /// </summary>
        /// <param name="value">auto language status</param>
        public void SttSettingMgrSetAutoLanguage(bool value)
        {
            Log.Debug(LogTag, "STT Setting Manager set Auto language to " + value.ToString());
            if (STTClient.AutoLanguage != value)
            {
                STTClient.AutoLanguage = value;
                LanguageChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Set selected engine
        /// </summary>
        /// <param name="engine_appid">Desired engine appid</param>
        public void SttSettingMgrSetEngine(string engine_appid)
        {
            Log.Debug(LogTag, "STT Setting Manager Set Engine to " + engine_appid);
            // EngineChanged is raised only when the appid actually differs from the current
            // engine.
            if (!string.Equals(STTClient.Engine, engine_appid))
            {
                STTClient.Engine = engine_appid;

                EngineChangedEventArgs args = new EngineChangedEventArgs();
                // The name is looked up after the new engine is stored, so the event carries the
                // new engine's name. The lookup also reloads mEngineList.
                args.EngineName = SttSettingMgrGetEngineName();
                Log.Debug(LogTag, "STT Setting Manager Name changed: " + args.EngineName);
                EngineChanged?.Invoke(this, args);
            }
        }

        /// <summary>
        /// Get current engine
        /// </summary>
        /// <returns>Selected engine appid</returns>
        public string SttSettingMgrGetEngine()
        {
            Log.Debug(LogTag, "STT Setting Manager Get Current Engine");
            return STTClient.Engine;
        }

        /// <summary>
        /// Get current engine name
        /// </summary>
        /// <returns>Selected engine</returns>
        public string SttSettingMgrGetEngineName()
        {
            Log.Debug(LogTag, "STT Setting Manager Get Current Engine Name");

            string name = null;
            string crnt_engine;
            string notip = null;
            try
            {
                List<Dictionary<string, string>> engineList = SttSettingMgrGetEngineList();
                crnt_engine = SttSettingMgrGetEngine();

                // There is no break, so if several entries share the current engine_id, the last
                // one's engine_name wins.
                for (int i = 0; i < engineList.Count; i++)
                {
                    string? crnt_engine_id;
                    engineList[i].TryGetValue("engine_id", out crnt_engine_id);
                    if (crnt_engine == crnt_engine_id)
                    {
                        engineList[i].TryGetValue("engine_name", out name);
                    }
                }
                // With no matching entry, or on any exception, the result is notip, which is null,
                // so callers must handle a null name.
                if (name == null)
                {
                    name = notip;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                name = notip;
            }
            return name;
        }

        /// <summary>
        /// Set silence
        /// </summary>
        /// <param name="silence">silence</param>
        public void SttSettingMgrSetSilence(bool silence)
        {
            Log.Debug(LogTag, "STT Setting Manager Set silence to " + silence.ToString());

            // The silence setting is written straight through; no event is raised for it.
            STTClient.silence = silence;
        }

        /// <summary>
        /// Get silence
        /// </summary>
        /// <returns>silence</returns>
        public bool SttSettingMgrGetSilence()
        {
            Log.Debug(LogTag, "STT Setting Manager Get silence");

            return STTClient.silence;
        }

        Dictionary<string, string> mEngineNameList;

        /// <summary>
        /// Get the list of all supported engines<enginid, enginename>
        /// </summary>
        /// <returns>dictionary with all Engine labels</returns>
        public Dictionary<string, string> SttSettingMgrGetEngineNameList()
        {
            // This reads mEngineList as last loaded by SttSettingMgrGetEngineList or
            // SttSettingMgrGetEngineName and does not reload it. The map is rebuilt on every call,
            // and Dictionary.Add throws on a repeated or null engine_id.
            mEngineNameList = new Dictionary<string, string>();
            foreach (Dictionary<string, string> crnt_engine in mEngineList)
            {
                string? crnt_engine_id;
                crnt_engine.TryGetValue("engine_id", out crnt_engine_id);
                string? crnt_engine_name;
                crnt_engine.TryGetValue("engine_name", out crnt_engine_name);
                mEngineNameList.Add(crnt_engine_id, crnt_engine_name);
            }
            return mEngineNameList;
        }
    }
}
