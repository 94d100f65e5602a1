/*
 * Translates between locale ids such as "en_US" and the display names held in the static
 * constants, in both directions. Each method compares its input with each known value in turn
 * using C# string equality, which is ordinal and case-sensitive. It returns the partner value on
 * the first match, or null when nothing matches. Both methods list the same 29 pairs, so for each
 * of them, converting an id to a name and back returns the original id.
 */
namespace SettingSTT
{
    /// <summary>
    /// Holds no instance state; every call reads only the static readonly constants.
    /// </summary>
    internal class SttSettingLanguageConverter
    {
        public SttSettingLanguageConverter() { }

        /// <summary>
        /// These strings are also the lookup keys for SttSettingLanguageConvertLangToId. They must
        /// stay distinct from one another and match the caller's text exactly, accents and scripts
        /// included.
        /// </summary>
        private static readonly string LANG_EN_US = "English";                      // en_US	English (US)	en-US
        private static readonly string LANG_KO_KR = "한국어";                        // ko_KR	Korean (Korea)	ko-KR
        private static readonly string LANG_DE_DE = "Deutsch";                      // de_DE	German (Germany)	de-DE
        private static readonly string LANG_FR_FR = "Français";                     // fr_FR	French (France)	fr-FR
        private static readonly string LANG_IT_IT = "Italiano";                     // it_IT	Italian (Italy)	it-IT
        private static readonly string LANG_ES_ES = "Español";                      // es_ES	Spanish (Spain)	es-ES
        private static readonly string LANG_ZH_CN = "简体中文";                      // zh_CN	Chinese (China)	zh-CN
        /// <summary>
        /// Variants of one language differ only by the suffix in parentheses: "English" maps back
        /// to en_US, while "English (United Kingdom)" maps to en_GB.
        /// </summary>
        private static readonly string LANG_EN_GB = "English (United Kingdom)";     // en_GB	English (United Kingdom)	en-GB
        private static readonly string LANG_RU_RU = "Pусский";                      // ru_RU	Russian (Russia)	ru-RU
        private static readonly string LANG_JA_JP = "日本語";                        // ja_JP	Japanese (Japan)	ja-JP
        private static readonly string LANG_PT_BR = "Português (Brasil)";           // pt_BR	Português (Brasil)	pt-BR
        private static readonly string LANG_PT_PT = "Português (Portugal)";         // pt_PT	Português (Portugal)	pt-PT
        private static readonly string LANG_ES_MX = "Español (Méjico)";             // es_MX	Spanish (Mexico)	es-MX
        private static readonly string LANG_ES_US = "Español (Estados Unidos)";     // es_US	Spanish (United States)	es-US
        private static readonly string LANG_EL_GR = "Ελληνικά";                     // el_GR	Greek (Greece)	el-GR
        private static readonly string LANG_ZH_TW = "繁体中文(台湾)";                // zh_TW	Chinese (Taiwan)	zh-TW
        private static readonly string LANG_NB_NO = "Norsk";                        // nb_NO	Norwegian (Norway) with Nynorsk and Bokmål	nb-NO
        private static readonly string LANG_ZH_HK = "繁体中文(香港)";                // zh_HK	Cantonese (Hong Kong)	zh-HK   / hk
        private static readonly string LANG_PL_PL = "Polski";                       // pl_PL	Polish (Poland)	pl-PL
        private static readonly string LANG_HU_HU = "Magyar";                       // hu_HU	Hungarian (Hungary)	hu-HU
        private static readonly string LANG_CS_CZ = "Čeština";                      // cs_CZ	Czech (Czech Republic)	cs-CZ
        private static readonly string LANG_FI_FI = "Suomi";                        // fi_FI	Finnish (Finland)	fi-FI
        private static readonly string LANG_HI_IN = "हिन्दी";                        // hi_IN	Hindi India	hi-IN
        private static readonly string LANG_EN_IN = "English (India)";              // en_IN	English (India)	en-IN
        private static readonly string LANG_SV_SE = "Svenska";                      // sv_SE	Swedish (Sweden) with Swedish and Swedish (Finland)	sv-SE
        private static readonly string LANG_DA_DK = "Dansk";                        // da_DK	Danish (Denmark)	da-DK
        private static readonly string LANG_TR_TR = "Türkçe";                       // tr_TR	Turkish (Turkey)	tr-TR
        private static readonly string LANG_SK_SK = "Slovenčina";                   // sk_SK	Slovak (Slovakia)	sk-SK
        private static readonly string LANG_NL_NL = "Nederlands";                   // nl_NL	Dutch (Netherlands)	nl-NL

        /// <summary>
        /// Returns the display name for an underscore-separated id. A hyphenated tag such as
        /// "en-US", another case such as "en_us", or null falls through every test and gives null.
        /// </summary>
        public string SttSettingLanguageConvertIdToLang(string id)
        {
            // The ids are all distinct, so the order of the tests does not change the result. A
            // new language needs a constant, a branch here and a branch in
            // SttSettingLanguageConvertLangToId.
            if ("en_US" == id)
                return LANG_EN_US;
            if ("ko_KR" == id)
                return LANG_KO_KR;
            if ("de_DE" == id)
                return LANG_DE_DE;
            if ("fr_FR" == id)
                return LANG_FR_FR;
            if ("it_IT" == id)
                return LANG_IT_IT;
            if ("es_ES" == id)
                return LANG_ES_ES;
            if ("zh_CN" == id)
                return LANG_ZH_CN;
            if ("en_GB" == id)
                return LANG_EN_GB;
            if ("ru_RU" == id)
                return LANG_RU_RU;
            if ("ja_JP" == id)
                return LANG_JA_JP;
            if ("pt_BR" == id)
                return LANG_PT_BR;
            if ("pt_PT" == id)
                return LANG_PT_PT;
            if ("es_MX" == id)
                return LANG_ES_MX;
            if ("es_US" == id)
                return LANG_ES_US;
            if ("el_GR" == id)
                return LANG_EL_GR;
            if ("zh_TW" == id)
                return LANG_ZH_TW;
            if ("nb_NO" == id)
                return LANG_NB_NO;
            if ("zh_HK" == id)
                return LANG_ZH_HK;
            if ("pl_PL" == id)
                return LANG_PL_PL;
            if ("hu_HU" == id)
                return LANG_HU_HU;
            if ("cs_CZ" == id)
                return LANG_CS_CZ;
            if ("fi_FI" == id)
                return LANG_FI_FI;
            if ("hi_IN" == id)
                return LANG_HI_IN;
            if ("en_IN" == id)
                return LANG_EN_IN;
            if ("sv_SE" == id)
                return LANG_SV_SE;
            if ("da_DK" == id)
                return LANG_DA_DK;
            if ("tr_TR" == id)
                return LANG_TR_TR;
            if ("sk_SK" == id)
                return LANG_SK_SK;
            if ("nl_NL" == id)
                return LANG_NL_NL;

            // An unknown id gives the caller null, not an exception.
            return null;
        }

        /// <summary>
        /// Inverse of SttSettingLanguageConvertIdToLang: "Deutsch" returns "de_DE", while "deutsch"
        /// or "Deutsch " with a trailing space returns null, because the comparison is exact.
        /// </summary>
        public string SttSettingLanguageConvertLangToId(string lang)
        {
            // The == operator on strings compares contents, not references, so a name built at run
            // time still matches the constant.
            if (LANG_EN_US == lang)
                return "en_US";
            if (LANG_KO_KR == lang)
                return "ko_KR";
            if (LANG_DE_DE == lang)
                return "de_DE";
            if (LANG_FR_FR == lang)
                return "fr_FR";
            if (LANG_IT_IT == lang)
                return "it_IT";
            if (LANG_ES_ES == lang)
                return "es_ES";
            if (LANG_ZH_CN == lang)
                return "zh_CN";
            if (LANG_EN_GB == lang)
                return "en_GB";
            if (LANG_RU_RU == lang)
                return "ru_RU";
            if (LANG_JA_JP == lang)
                return "ja_JP";
            if (LANG_PT_BR == lang)
                return "pt_BR";
            if (LANG_PT_PT == lang)
                return "pt_PT";
            if (LANG_ES_MX == lang)
                return "es_MX";
            if (LANG_ES_US == lang)
                return "es_US";
            if (LANG_EL_GR == lang)
                return "el_GR";
            if (LANG_ZH_TW == lang)
                return "zh_TW";
            if (LANG_NB_NO == lang)
                return "nb_NO";
            if (LANG_ZH_HK == lang)
                return "zh_HK";
            if (LANG_PL_PL == lang)
                return "pl_PL";
            if (LANG_HU_HU == lang)
                return "hu_HU";
            if (LANG_CS_CZ == lang)
                return "cs_CZ";
            if (LANG_FI_FI == lang)
                return "fi_FI";
            if (LANG_HI_IN == lang)
                return "hi_IN";
            if (LANG_EN_IN == lang)
                return "en_IN";
            if (LANG_SV_SE == lang)
                return "sv_SE";
            if (LANG_DA_DK == lang)
                return "da_DK";
            if (LANG_TR_TR == lang)
                return "tr_TR";
            if (LANG_SK_SK == lang)
                return "sk_SK";
            if (LANG_NL_NL == lang)
                return "nl_NL";

            // Reached for any name outside the 29 constants, including null.
            return null;
        }
    }
}
