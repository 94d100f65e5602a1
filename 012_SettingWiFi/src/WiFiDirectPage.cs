using Tizen.NUI.Components;

namespace SettingWiFi
{
    internal class WiFiDirectPage : ContentPage
    {
        private WiFi mWifi;

        internal WiFiDirectPage(WiFi wifi)
        {
            mWifi = wifi;
        }

        internal void CreateComponents(APSource apSource)
        {
        }
    }
}
