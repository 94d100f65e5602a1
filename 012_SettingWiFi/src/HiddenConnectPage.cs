using Tizen.NUI.Components;

namespace SettingWiFi
{
    internal class HiddenConnectPage : DialogPage
    {
        private WiFi mWifi;

        internal HiddenConnectPage(WiFi wifi)
        {
            mWifi = wifi;
        }

        internal void CreateComponents(APSource apSource)
        {
        }
    }
}
