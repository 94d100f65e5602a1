/*
 * Provides one menu entry, keyed "WiFi", built with 10 and this project's MainPage.
 */
using SettingCore;

namespace SettingWiFi
{
    public class MenuProvider : SettingMenuProvider
    {
        public override SettingMenu[] Provide()
        {
            return new[]
            {
                new SettingMenu("WiFi", 10, typeof(MainPage)),
            };
        }
    }
}
