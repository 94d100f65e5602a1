using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static class TTS
    {
        /// <summary>
        /// The platform's text-to-speech settings: a handle opened by Initialize and closed by
        /// Finalize, and the default speaking speed.
        /// </summary>
        internal static class Setting
        {
            private const string Library = "libtts-setting.so.0";

            [DllImport(Library, EntryPoint = "tts_setting_initialize")]
            internal static extern int Initialize();

            [DllImport(Library, EntryPoint = "tts_setting_set_speed")]
            internal static extern int SetSpeed(int speed);

            [DllImport(Library, EntryPoint = "tts_setting_finalize")]
            internal static extern int Finalize();
        }
    }
}
