using System;

namespace SettingVoiceControl.VoiceControlSetting
{
    /// <summary>
    /// Preferred engine changed event argument.
    /// </summary>
    public class EngineChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Only this assembly can create it. The id is stored as given, null included, and stays
        /// read-only afterwards.
        /// </summary>
        internal EngineChangedEventArgs(string engine_id)
        {
            CurrentEngineId = engine_id;
        }

        /// <summary>
        /// Gets the preferred engine id of Voice control.
        /// </summary>
        public string CurrentEngineId { get; private set; }
    }
}
