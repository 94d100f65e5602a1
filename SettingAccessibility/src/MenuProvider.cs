/*
 * Registers the three accessibility screens with the settings framework, pairing each path with a
 * number and the gadget type that renders it. The same path constants are the targets that
 * SettingAccessibility passes to NavigateTo.
 */
using Tizen.NUI;
using Tizen.Uix.Tts;
using SettingCore;

namespace SettingAccessibility
{
    public class MenuProvider : SettingMenuProvider
    {
        public static string TalkBack = "TalkBack";
        public static string TalkBack_Language = "TalkBack.Language";
        public static string TalkBack_StatusBar = "TalkBack.StatusBar";

        public override SettingMenu[] Provide()
        {
            return new[]{
                new SettingMenu(TalkBack, 70, typeof(SettingAccessibility)),
                new SettingMenu(TalkBack_Language, 20, typeof(LanguageMenu)),
                new SettingMenu(TalkBack_StatusBar, 20, typeof(StatusBarMenu))
            };
        }
    }
}
