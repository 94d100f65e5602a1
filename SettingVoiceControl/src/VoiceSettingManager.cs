/*
 * Wraps VoiceControlManagerClient in a single shared object that the pages use to read and change
 * voice control settings: wake-up, language, auto language and engine. VcSettingMgrInit
 * initializes the client, subscribes to its enabled and engine change events, which are only
 * logged, and creates empty lists. VcSettingMgrDeinit unsubscribes, deinitializes the client and
 * clears the shared instance. The list getters keep their last result in fields, and
 * VcSettingMgrGetEngineNameToAppId reads the engine list from there.
 */
using Tizen;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using SettingVoiceControl.VoiceControlSetting;

namespace SettingVoiceControl
{
    internal class VoiceSettingManager
    {
        internal static string LogTag = "Tizen.VoiceSettingManager";
        /// <summary>
        /// Created on the first read of Instance and cleared by VcSettingMgrDeinit, so the next
        /// read after that builds a new manager.
        /// </summary>
        static VoiceSettingManager instance = null;

        private int mVoiceWakeUpOnOff;
        private List<string> mLanguageList;
        private List<Dictionary<string, string>> mEngineList;
        private Dictionary<string, string> mEngineNameToAppId;

        /// <summary>
        /// Private, so Instance is the only way to get a manager.
        /// </summary>
        private VoiceSettingManager()
        {
        }

        public static VoiceSettingManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new VoiceSettingManager();
                }
                return instance;
            }
        }

        public void EnabledChangedCallback(object sender, EnabledChangedEventArgs e)
        {
            Log.Debug(LogTag, "Voice Control ENABLED changed to " + e.Enabled);
        }

        public void EngineChangedCallback(object sender, EngineChangedEventArgs e)
        {
            Log.Debug(LogTag, "Engine changed to " + e.CurrentEngineId);
        }

        public void VcSettingMgrInit()
        {
            Log.Debug(LogTag, "Voice Control Setting Manager Initialize");

            VoiceControlManagerClient.Initialize();
            VoiceControlManagerClient.EnabledChanged += EnabledChangedCallback;
            VoiceControlManagerClient.EngineChanged += EngineChangedCallback;

            mLanguageList = new List<string>();
            mEngineList = new List<Dictionary<string, string>>();
        }

        public void VcSettingMgrDeinit()
        {
            Log.Debug(LogTag, "Voice Control Setting Manager Deinitialize");

            VoiceControlManagerClient.EnabledChanged -= EnabledChangedCallback;
            VoiceControlManagerClient.EngineChanged -= EngineChangedCallback;

            VoiceControlManagerClient.Deinitialize();

            // Existing references still point to the old manager; only later reads of Instance get
            // a new one.
            instance = null;
        }

        /// <summary>
        /// get Voice WakeUp setting
        /// </summary>
        public int VcSettingMgrGetVoiceWakeUpSetting()
        {
            Log.Debug(LogTag, "Voice Control Setting Manager Get Voice WakeUpSetting");

            mVoiceWakeUpOnOff = VoiceControlManagerClient.WakeUp;
            return mVoiceWakeUpOnOff;
        }

        /// <summary>
        /// set Voice WakeUp setting
        /// </summary>
        public void VcSettingMgrSetVoiceWakeUpSetting(bool status)
        {
            Log.Debug(LogTag, "Voice Control Setting Manager Set Voice WakeUpSetting:" + status);

            // Convert.ToInt32 turns true into 1 and false into 0, the integer form that
            // VcSettingMgrGetVoiceWakeUpSetting returns.
            VoiceControlManagerClient.WakeUp = Convert.ToInt32(status);
        }

        /// <summary>
        /// get Supported languages list
        /// </summary>
        public List<string> VcSettingMgrGetLanguageList()
        {
            Log.Debug(LogTag, "Voice Control Setting Manager Get LanguageList");

            // The cast requires the returned collection to be a List<string> at runtime; any other
            // type throws InvalidCastException.
            mLanguageList = (List<string>)VoiceControlManagerClient.GetSupportedLanguages();
            return mLanguageList;
        }

        /// <summary>
        /// set language
        /// </summary>
        public void VcSettingMgrSetLanguage(string lang)
        {
            Log.Debug(LogTag, "Voice Control Setting Manager Set Language to " + lang);

            // Auto language is switched off before the language is written, so an explicit choice
            // leaves auto mode off; the check skips that write when auto mode is already off.
            if (VcSettingMgrGetAutoLanguage())
                VcSettingMgrSetAutoLanguage(false);

            VoiceControlManagerClient.Language = lang;
        }

        /// <summary>
        /// get current language
        /// </summary>
        public string VcSettingMgrGetCurrentLanguage()
        {
            Log.Debug(LogTag, "Voice Control Setting Manager Get Current language");

            return VoiceControlManagerClient.Language;
        }

        /// <summary>
        /// get Auto language bool value
        /// </summary>
        public bool VcSettingMgrGetAutoLanguage()
        {
            Log.Debug(LogTag, "Voice Control Setting Manager Get Auto language");

            return VoiceControlManagerClient.AutoLanguage;
        }

        /// <summary>
        /// set Auto language
        /// </summary>
        public void VcSettingMgrSetAutoLanguage(bool value)
        {
            Log.Debug(LogTag, "Voice Control Setting Manager set Auto language to " + value);

            VoiceControlManagerClient.AutoLanguage = value;
        }

        /// <summary>
        /// get Engine list
        /// </summary>
        public List<Dictionary<string, string>> VcSettingMgrGetEngineList()
        {
            Log.Debug(LogTag, "Voice Control Setting Manager Get Engine List");

            // As with the language list, the cast throws InvalidCastException unless the returned
            // collection is a List of dictionaries at runtime.
            mEngineList = (List<Dictionary<string, string>>)VoiceControlManagerClient.GetSupportedEngines();
            return mEngineList;
        }

        public Dictionary<string, string> VcSettingMgrGetEngineNameToAppId()
        {
            // A new dictionary is built on each call from mEngineList as last read by
            // VcSettingMgrGetEngineList; right after VcSettingMgrInit that list is empty, and so
            // is the result.
            mEngineNameToAppId = new Dictionary<string, string>();

            foreach (var item in mEngineList)
            {
                item.TryGetValue("engine_name", out string engineName);
                item.TryGetValue("engine_appid", out string engineAppId);
                // Add throws on a repeated engine name, and also on a null name when an entry
                // lacks engine_name, since TryGetValue then yields null.
                mEngineNameToAppId.Add(engineName, engineAppId);
            }

            return mEngineNameToAppId;
        }

        /// <summary>
        /// set Engine
        /// </summary>
        public void VcSettingMgrSetEngine(string engine_appid)
        {
            Log.Debug(LogTag, "Voice Control Setting Manager Set Engine to " + engine_appid);

            // Takes an engine app id, not a display name; the engine page looks up the id from the
            // picked name.
            VoiceControlManagerClient.Engine = engine_appid;
        }

        /// <summary>
        /// get current Engine
        /// </summary>
        public string VcSettingMgrGetCurrentEngine()
        {
            Log.Debug(LogTag, "Voice Control Setting Manager Get Current Engine");

            return VoiceControlManagerClient.Engine;
        }
    }
}
