/*
 * Declares the STT settings menu entries. Provide returns five SettingMenu items whose dotted
 * paths nest under "Language.STT", each paired with a number and either a gadget type or null.
 */
using SettingCore;
using SettingSTT.STTSetting;

/// <summary>
/// MenuProvider.cs
/// </summary>
namespace SettingSttGadget
{
    /// <summary>
    /// Provider of Setting Menus(Language.STT)
    /// </summary>
    public class MenuProvider : SettingMenuProvider
    {
        public static string Lang_SST = "Language.STT";

        /// <summary>
        /// Each Chosen path is the parent of the matching Choose path, which appends the same
        /// segment again.
        /// </summary>
        public static string Lang_SST_ChosenEngine = "Language.STT.ChooseEngine";

        public static string Lang_SST_ChooseEngine = "Language.STT.ChooseEngine.ChooseEngine";

        public static string Lang_SST_ChosenLanguage = "Language.STT.ChooseLanguage";

        public static string Lang_SST_ChooseLanguage = "Language.STT.ChooseLanguage.ChooseLanguage";

        /// <summary>
        /// Builds a new array on each call; the two entries passed null have no gadget type of
        /// their own.
        /// </summary>
        public override SettingMenu[] Provide()
        {
            return new SettingMenu[] {
                new SettingMenu(Lang_SST, 69, typeof(SettingSttGadget)),
                new SettingMenu(Lang_SST_ChosenEngine, 10, null),
                new SettingMenu(Lang_SST_ChooseEngine, 20, typeof(SettingSttChooseEngineGadget)),
                new SettingMenu(Lang_SST_ChosenLanguage, 11, null),
                new SettingMenu(Lang_SST_ChooseLanguage, 20, typeof(SettingSttChooseDefaultLangGadget)),
            };
        }
    }
}
