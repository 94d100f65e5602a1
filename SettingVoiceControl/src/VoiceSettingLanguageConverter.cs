/*
 * Maps voice-control language ids to display names and back, using two chains of exact string
 * comparisons that each return one of the fixed constants or null. VoiceSettingLanguageView calls
 * the id-to-name method to build its picker from the ids the service reports and to find the
 * current language. It calls the name-to-id method to turn the picked text back into the id it
 * passes to VcSettingMgrSetLanguage. The class keeps no state beyond its static readonly names, so
 * every instance behaves the same. A round trip such as "de_DE" to "Deutsch" and back to "de_DE"
 * depends on both chains listing the same pair.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI.Accessibility;
using Tizen.Applications;


namespace SettingVoiceControl
{
    /// <summary>
    /// Two-way table between the service's language ids, such as "en_US", and the names shown in
    /// the picker. Both methods must list the same pairs. Adding a language means adding a constant
    /// and a branch in each method.
    /// </summary>
    internal class VoiceSettingLanguageConverter
    {
        /// <summary>
        /// Names are in each language's own script and are matched exactly against picker text.
        /// Editing one changes what LangToId accepts. Names must stay unique, because LangToId
        /// returns the first match.
        /// </summary>
        private static readonly string LANG_EN_US = "English";
        /// <summary>
        /// The order of these constants has no effect on the picker. The view adds names in the
        /// order the service returns ids, and it skips any id with no constant here.
        /// </summary>
        private static readonly string LANG_KO_KR = "한국어";
        private static readonly string LANG_DE_DE = "Deutsch";
        private static readonly string LANG_FR_FR = "Français";
        private static readonly string LANG_IT_IT = "Italiano";
        private static readonly string LANG_ES_ES = "Español";
        private static readonly string LANG_ZH_CN = "简体中文";
        /// <summary>
        /// Several names share a base language and differ only in a region suffix, such as
        /// "English" and "English (United Kingdom)". Matching is exact equality, so the suffix
        /// alone tells them apart.
        /// </summary>
        private static readonly string LANG_EN_GB = "English (United Kingdom)";
        private static readonly string LANG_RU_RU = "Pусский";
        private static readonly string LANG_JA_JP = "日本語";
        private static readonly string LANG_PT_BR = "Português (Brasil)";
        private static readonly string LANG_PT_PT = "Português (Portugal)";
        private static readonly string LANG_ES_MX = "Español (Méjico)";
        private static readonly string LANG_ES_US = "Español (Estados Unidos)";
        private static readonly string LANG_EL_GR = "Ελληνικά";
        /// <summary>
        /// This name and the Hong Kong one differ only in the text inside the parentheses. If they
        /// ever became equal, the name-to-id method would return "zh_TW" for both, because that
        /// branch is tested first.
        /// </summary>
        private static readonly string LANG_ZH_TW = "繁体中文(台湾)";
        private static readonly string LANG_NB_NO = "Norsk";
        private static readonly string LANG_ZH_HK = "繁体中文(香港)";
        private static readonly string LANG_PL_PL = "Polski";
        private static readonly string LANG_HU_HU = "Magyar";
        private static readonly string LANG_CS_CZ = "Čeština";
        private static readonly string LANG_FI_FI = "Suomi";
        private static readonly string LANG_HI_IN = "हिन्दी";
        /// <summary>
        /// The three English entries map to en_US, en_GB and en_IN. Changing any one of them
        /// changes which id the view stores when that name is picked.
        /// </summary>
        private static readonly string LANG_EN_IN = "English (India)";
        private static readonly string LANG_SV_SE = "Svenska";
        private static readonly string LANG_DA_DK = "Dansk";
        private static readonly string LANG_TR_TR = "Türkçe";
        private static readonly string LANG_SK_SK = "Slovenčina";
        private static readonly string LANG_NL_NL = "Nederlands";

        /// <summary>
        /// The constructor does no work, because all data lives in static readonly fields that are
        /// set before first use.
        /// </summary>
        public VoiceSettingLanguageConverter()
        {

        }

        /// <summary>
        /// Returns null for any id not listed here, including null and ids with other casing such
        /// as "en_us".
        /// </summary>
        public string VoiceSettingLanguageConvertIdToLang(string id)
        {
            // String == is ordinal and case-sensitive, so "en_US" matches but "en-US" with a
            // hyphen does not. The branches are tested in order, so a lookup takes up to 29
            // comparisons, and "nl_NL" or an unknown id passes through all of them.
            if ("en_US" == id)
                return LANG_EN_US;
            else if ("ko_KR" == id)
                return LANG_KO_KR;
            else if ("de_DE" == id)
                return LANG_DE_DE;
            else if ("fr_FR" == id)
                return LANG_FR_FR;
            else if ("it_IT" == id)
                return LANG_IT_IT;
            else if ("es_ES" == id)
                return LANG_ES_ES;
            else if ("zh_CN" == id)
                return LANG_ZH_CN;
            else if ("en_GB" == id)
                return LANG_EN_GB;
            else if ("ru_RU" == id)
                return LANG_RU_RU;
            else if ("ja_JP" == id)
                return LANG_JA_JP;
            else if ("pt_BR" == id)
                return LANG_PT_BR;
            else if ("pt_PT" == id)
                return LANG_PT_PT;
            else if ("es_MX" == id)
                return LANG_ES_MX;
            else if ("es_US" == id)
                return LANG_ES_US;
            else if ("el_GR" == id)
                return LANG_EL_GR;
            else if ("zh_TW" == id)
                return LANG_ZH_TW;
            else if ("nb_NO" == id)
                return LANG_NB_NO;
            else if ("zh_HK" == id)
                return LANG_ZH_HK;
            else if ("pl_PL" == id)
                return LANG_PL_PL;
            else if ("hu_HU" == id)
                return LANG_HU_HU;
            else if ("cs_CZ" == id)
                return LANG_CS_CZ;
            else if ("fi_FI" == id)
                return LANG_FI_FI;
            else if ("hi_IN" == id)
                return LANG_HI_IN;
            else if ("en_IN" == id)
                return LANG_EN_IN;
            else if ("sv_SE" == id)
                return LANG_SV_SE;
            else if ("da_DK" == id)
                return LANG_DA_DK;
            else if ("tr_TR" == id)
                return LANG_TR_TR;
            else if ("sk_SK" == id)
                return LANG_SK_SK;
            else if ("nl_NL" == id)
                return LANG_NL_NL;
            else return null;
        }

        /// <summary>
        /// Inverse of the method above. Returns null for any name not listed, including the
        /// system-language entry.
        /// </summary>
        public string VoiceSettingLanguageConvertLangToId(string lang)
        {
            // The view calls this only for names other than the system-language entry, which it
            // handles before reaching here. Any difference in spacing or casing between the picked
            // text and a constant gives null, and the view passes that null on to
            // VcSettingMgrSetLanguage unchanged.
            if (LANG_EN_US == lang)
                return "en_US";
            else if (LANG_KO_KR == lang)
                return "ko_KR";
            else if (LANG_DE_DE == lang)
                return "de_DE";
            else if (LANG_FR_FR == lang)
                return "fr_FR";
            else if (LANG_IT_IT == lang)
                return "it_IT";
            else if (LANG_ES_ES == lang)
                return "es_ES";
            else if (LANG_ZH_CN == lang)
                return "zh_CN";
            else if (LANG_EN_GB == lang)
                return "en_GB";
            else if (LANG_RU_RU == lang)
                return "ru_RU";
            else if (LANG_JA_JP == lang)
                return "ja_JP";
            else if (LANG_PT_BR == lang)
                return "pt_BR";
            else if (LANG_PT_PT == lang)
                return "pt_PT";
            else if (LANG_ES_MX == lang)
                return "es_MX";
            else if (LANG_ES_US == lang)
                return "es_US";
            else if (LANG_EL_GR == lang)
                return "el_GR";
            else if (LANG_ZH_TW == lang)
                return "zh_TW";
            else if (LANG_NB_NO == lang)
                return "nb_NO";
            else if (LANG_ZH_HK == lang)
                return "zh_HK";
            else if (LANG_PL_PL == lang)
                return "pl_PL";
            else if (LANG_HU_HU == lang)
                return "hu_HU";
            else if (LANG_CS_CZ == lang)
                return "cs_CZ";
            else if (LANG_FI_FI == lang)
                return "fi_FI";
            else if (LANG_HI_IN == lang)
                return "hi_IN";
            else if (LANG_EN_IN == lang)
                return "en_IN";
            else if (LANG_SV_SE == lang)
                return "sv_SE";
            else if (LANG_DA_DK == lang)
                return "da_DK";
            else if (LANG_TR_TR == lang)
                return "tr_TR";
            else if (LANG_SK_SK == lang)
                return "sk_SK";
            else if (LANG_NL_NL == lang)
                return "nl_NL";
            else return null;
        }
    }
}
