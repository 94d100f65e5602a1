/*
 * Provides one menu entry, keyed "WiFi.WiFiDirect", built with 10 and this project's MainPage.
 */
using SettingCore;

namespace SettingWiFiDirect
{
    public class MenuProvider : SettingMenuProvider
    {
        public override SettingMenu[] Provide()
        {
            return new[]
            {
                new SettingMenu("WiFi.WiFiDirect", 10, typeof(MainPage)),
            };
        }
    }
}
