using System;

namespace SettingVoiceControl.VoiceControlSetting
{
    /// <summary>
    /// Voice control enabled changed event argument.
    /// </summary>
    public class EnabledChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Only this assembly can create it, and the flag cannot change after construction.
        /// </summary>
        internal EnabledChangedEventArgs(bool enabled)
        {
            Enabled = enabled;
        }

        /// <summary>
        /// Gets whether voice control is enabled or not.
        /// </summary>
        public bool Enabled { get; private set; }
    }
}
