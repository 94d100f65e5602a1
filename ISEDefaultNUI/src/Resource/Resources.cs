using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace ISEDefaultNUI.Resource {

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    public class Resources {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources() {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    ResourceManager temp = new ResourceManager("ISEDefaultNUI.Resource.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string IDS_IME_BODY_AUTOMATICALLY_INSERT_A_FULL_STOP_BY_TAPPING_THE_SPACE_BAR_TWICE {
            get {
                return ResourceManager.GetString("IDS_IME_BODY_AUTOMATICALLY_INSERT_A_FULL_STOP_BY_TAPPING_THE_SPACE_BAR_TWICE", resourceCulture);
            }
        }

        public static string IDS_IME_BODY_CLEAR_ALL_PERSONALISED_LANGUAGE_DATA_COLLECTED_TO_LEARN_YOUR_WRITING_STYLE {
            get {
                return ResourceManager.GetString("IDS_IME_BODY_CLEAR_ALL_PERSONALISED_LANGUAGE_DATA_COLLECTED_TO_LEARN_YOUR_WRITING_STYLE", resourceCulture);
            }
        }

        public static string IDS_IME_BODY_KEYBOARD_SETTINGS {
            get {
                return ResourceManager.GetString("IDS_IME_BODY_KEYBOARD_SETTINGS", resourceCulture);
            }
        }

        public static string IDS_IME_BODY_KEYBOARD_TYPE {
            get {
                return ResourceManager.GetString("IDS_IME_BODY_KEYBOARD_TYPE", resourceCulture);
            }
        }

        public static string IDS_IME_BODY_KEYPAD_SETTINGS_WILL_BE_RESET_CONTINUE_Q {
            get {
                return ResourceManager.GetString("IDS_IME_BODY_KEYPAD_SETTINGS_WILL_BE_RESET_CONTINUE_Q", resourceCulture);
            }
        }

        public static string IDS_IME_BODY_PREDICTIVE_TEXT {
            get {
                return ResourceManager.GetString("IDS_IME_BODY_PREDICTIVE_TEXT", resourceCulture);
            }
        }

        public static string IDS_IME_BODY_SHOW_A_BIG_CHARACTER_BUBBLE_WHEN_A_KEY_ON_A_QWERTY_KEYBOARD_IS_TAPPED {
            get {
                return ResourceManager.GetString("IDS_IME_BODY_SHOW_A_BIG_CHARACTER_BUBBLE_WHEN_A_KEY_ON_A_QWERTY_KEYBOARD_IS_TAPPED", resourceCulture);
            }
        }

        public static string IDS_IME_BODY_SWIPE_THE_SPACE_BAR_LEFT_OR_RIGHT_TO_CHANGE_BETWEEN_LANGUAGES {
            get {
                return ResourceManager.GetString("IDS_IME_BODY_SWIPE_THE_SPACE_BAR_LEFT_OR_RIGHT_TO_CHANGE_BETWEEN_LANGUAGES", resourceCulture);
            }
        }

        public static string IDS_IME_BODY_TAP_AND_HOLD_THIS_KEY_TO_SEE_THE_SYMBOL_LIST_SELECT_ONE_TO_USE_IT_AS_A_SHORTCUT {
            get {
                return ResourceManager.GetString("IDS_IME_BODY_TAP_AND_HOLD_THIS_KEY_TO_SEE_THE_SYMBOL_LIST_SELECT_ONE_TO_USE_IT_AS_A_SHORTCUT", resourceCulture);
            }
        }

        public static string IDS_IME_BODY_TAP_THE_MIC_BUTTON_TO_SPEAK {
            get {
                return ResourceManager.GetString("IDS_IME_BODY_TAP_THE_MIC_BUTTON_TO_SPEAK", resourceCulture);
            }
        }

        public static string IDS_IME_BODY_USING_KEYBOARD_ABB {
            get {
                return ResourceManager.GetString("IDS_IME_BODY_USING_KEYBOARD_ABB", resourceCulture);
            }
        }

        public static string IDS_IME_BODY_YOU_MUST_SELECT_AT_LEAST_ONE_LANGUAGE_IN_KEYBOARD_SETTINGS {
            get {
                return ResourceManager.GetString("IDS_IME_BODY_YOU_MUST_SELECT_AT_LEAST_ONE_LANGUAGE_IN_KEYBOARD_SETTINGS", resourceCulture);
            }
        }

        public static string IDS_IME_BUTTON_GO_M_KEYBOARD {
            get {
                return ResourceManager.GetString("IDS_IME_BUTTON_GO_M_KEYBOARD", resourceCulture);
            }
        }

        public static string IDS_IME_BUTTON_JOIN_M_KEYBOARD {
            get {
                return ResourceManager.GetString("IDS_IME_BUTTON_JOIN_M_KEYBOARD", resourceCulture);
            }
        }

        public static string IDS_IME_BUTTON_LOG_IN_M_KEYBOARD {
            get {
                return ResourceManager.GetString("IDS_IME_BUTTON_LOG_IN_M_KEYBOARD", resourceCulture);
            }
        }

        public static string IDS_IME_BUTTON_SEARCH_M_KEYBOARD {
            get {
                return ResourceManager.GetString("IDS_IME_BUTTON_SEARCH_M_KEYBOARD", resourceCulture);
            }
        }

        public static string IDS_IME_BUTTON_SEND_M_KEYBOARD {
            get {
                return ResourceManager.GetString("IDS_IME_BUTTON_SEND_M_KEYBOARD", resourceCulture);
            }
        }

        public static string IDS_IME_BUTTON_SIGN_IN_M_KEYBOARD {
            get {
                return ResourceManager.GetString("IDS_IME_BUTTON_SIGN_IN_M_KEYBOARD", resourceCulture);
            }
        }

        public static string IDS_IME_HEADER_INPUT_LANGUAGES {
            get {
                return ResourceManager.GetString("IDS_IME_HEADER_INPUT_LANGUAGES", resourceCulture);
            }
        }

        public static string IDS_IME_HEADER_KEY_TAP_FEEDBACK_ABB {
            get {
                return ResourceManager.GetString("IDS_IME_HEADER_KEY_TAP_FEEDBACK_ABB", resourceCulture);
            }
        }

        public static string IDS_IME_HEADER_MORE_SETTINGS_ABB {
            get {
                return ResourceManager.GetString("IDS_IME_HEADER_MORE_SETTINGS_ABB", resourceCulture);
            }
        }

        public static string IDS_IME_HEADER_OTHER_SETTINGS {
            get {
                return ResourceManager.GetString("IDS_IME_HEADER_OTHER_SETTINGS", resourceCulture);
            }
        }

        public static string IDS_IME_HEADER_SMART_INPUT_FUNCTIONS_ABB {
            get {
                return ResourceManager.GetString("IDS_IME_HEADER_SMART_INPUT_FUNCTIONS_ABB", resourceCulture);
            }
        }

        public static string IDS_IME_HEADER_SMART_TYPING_ABB {
            get {
                return ResourceManager.GetString("IDS_IME_HEADER_SMART_TYPING_ABB", resourceCulture);
            }
        }

        public static string IDS_IME_MBODY_AUTO_CAPITALISE {
            get {
                return ResourceManager.GetString("IDS_IME_MBODY_AUTO_CAPITALISE", resourceCulture);
            }
        }

        public static string IDS_IME_MBODY_AUTO_PUNCTUATE {
            get {
                return ResourceManager.GetString("IDS_IME_MBODY_AUTO_PUNCTUATE", resourceCulture);
            }
        }

        public static string IDS_IME_MBODY_CHARACTER_PREVIEW {
            get {
                return ResourceManager.GetString("IDS_IME_MBODY_CHARACTER_PREVIEW", resourceCulture);
            }
        }

        public static string IDS_IME_MBODY_CLEAR_PERSONALISED_DATA {
            get {
                return ResourceManager.GetString("IDS_IME_MBODY_CLEAR_PERSONALISED_DATA", resourceCulture);
            }
        }

        public static string IDS_IME_MBODY_RESET_SETTINGS {
            get {
                return ResourceManager.GetString("IDS_IME_MBODY_RESET_SETTINGS", resourceCulture);
            }
        }

        public static string IDS_IME_MBODY_SELECT_INPUT_LANGUAGES {
            get {
                return ResourceManager.GetString("IDS_IME_MBODY_SELECT_INPUT_LANGUAGES", resourceCulture);
            }
        }

        public static string IDS_IME_MBODY_SOUND {
            get {
                return ResourceManager.GetString("IDS_IME_MBODY_SOUND", resourceCulture);
            }
        }

        public static string IDS_IME_MBODY_VIBRATION {
            get {
                return ResourceManager.GetString("IDS_IME_MBODY_VIBRATION", resourceCulture);
            }
        }

        public static string IDS_IME_OPT_3_X_4_KEYBOARD {
            get {
                return ResourceManager.GetString("IDS_IME_OPT_3_X_4_KEYBOARD", resourceCulture);
            }
        }

        public static string IDS_IME_OPT_ATTENTION {
            get {
                return ResourceManager.GetString("IDS_IME_OPT_ATTENTION", resourceCulture);
            }
        }

        public static string IDS_IME_OPT_NEXT_ABB {
            get {
                return ResourceManager.GetString("IDS_IME_OPT_NEXT_ABB", resourceCulture);
            }
        }

        public static string IDS_IME_OPT_QWERTY_KEYBOARD_ABB {
            get {
                return ResourceManager.GetString("IDS_IME_OPT_QWERTY_KEYBOARD_ABB", resourceCulture);
            }
        }

        public static string IDS_IME_POP_MAXIMUM_NUMBER_OF_SUPPORTED_LANGUAGES_HPD_REACHED {
            get {
                return ResourceManager.GetString("IDS_IME_POP_MAXIMUM_NUMBER_OF_SUPPORTED_LANGUAGES_HPD_REACHED", resourceCulture);
            }
        }

        public static string IDS_IME_SBODY_CAPITALISE_THE_FIRST_LETTER_OF_EACH_SENTENCE_AUTOMATICALLY {
            get {
                return ResourceManager.GetString("IDS_IME_SBODY_CAPITALISE_THE_FIRST_LETTER_OF_EACH_SENTENCE_AUTOMATICALLY", resourceCulture);
            }
        }

        public static string IDS_IME_SK_DONE_ABB {
            get {
                return ResourceManager.GetString("IDS_IME_SK_DONE_ABB", resourceCulture);
            }
        }

        public static string IDS_IME_TPOP_UP_TO_PD_LANGUAGES_SUPPORTED_ABB {
            get {
                return ResourceManager.GetString("IDS_IME_TPOP_UP_TO_PD_LANGUAGES_SUPPORTED_ABB", resourceCulture);
            }
        }

        public static string IDS_ST_SK_CANCEL {
            get {
                return ResourceManager.GetString("IDS_ST_SK_CANCEL", resourceCulture);
            }
        }

        public static string IDS_ST_SK_OK {
            get {
                return ResourceManager.GetString("IDS_ST_SK_OK", resourceCulture);
            }
        }

        public static string IDS_TTRL_BODY_TURN_THE_BEZEL_ANTICLOCKWISE_TO_GET_STARTED_ABB {
            get {
                return ResourceManager.GetString("IDS_TTRL_BODY_TURN_THE_BEZEL_ANTICLOCKWISE_TO_GET_STARTED_ABB", resourceCulture);
            }
        }

        public static string IDS_TTRL_BODY_TURN_THE_BEZEL_CLOCKWISE_TO_USE_THE_KEYBOARD_ABB {
            get {
                return ResourceManager.GetString("IDS_TTRL_BODY_TURN_THE_BEZEL_CLOCKWISE_TO_USE_THE_KEYBOARD_ABB", resourceCulture);
            }
        }

        public static string IDS_TTRL_BODY_TURN_THE_BEZEL_CLOCKWISE_TO_VIEW_NUMBERS_AND_MORE_ABB {
            get {
                return ResourceManager.GetString("IDS_TTRL_BODY_TURN_THE_BEZEL_CLOCKWISE_TO_VIEW_NUMBERS_AND_MORE_ABB", resourceCulture);
            }
        }

        public static string IDS_VC_BODY_AUTOMATIC {
            get {
                return ResourceManager.GetString("IDS_VC_BODY_AUTOMATIC", resourceCulture);
            }
        }

        public static string IDS_VOICE_MBODY_NETWORK_ERROR_ABB {
            get {
                return ResourceManager.GetString("IDS_VOICE_MBODY_NETWORK_ERROR_ABB", resourceCulture);
            }
        }

        public static string IDS_VOICE_NPBODY_SPEAK_NOW_ABB {
            get {
                return ResourceManager.GetString("IDS_VOICE_NPBODY_SPEAK_NOW_ABB", resourceCulture);
            }
        }

        public static string IDS_VOICE_NPBODY_TAP_TO_PAUSE_ABB {
            get {
                return ResourceManager.GetString("IDS_VOICE_NPBODY_TAP_TO_PAUSE_ABB", resourceCulture);
            }
        }

        public static string IDS_VOICE_OPT_LANGUAGE_ABB {
            get {
                return ResourceManager.GetString("IDS_VOICE_OPT_LANGUAGE_ABB", resourceCulture);
            }
        }

        public static string IDS_VOICE_TAB_TO_SPEAK {
            get {
                return ResourceManager.GetString("IDS_VOICE_TAB_TO_SPEAK", resourceCulture);
            }
        }

        public static string IDS_VOICE_TPOP_RECOGNITION_FAILED_ABB {
            get {
                return ResourceManager.GetString("IDS_VOICE_TPOP_RECOGNITION_FAILED_ABB", resourceCulture);
            }
        }

        public static string IDS_VTR_BODY_RECOGNITION_SERVICE_BUSY {
            get {
                return ResourceManager.GetString("IDS_VTR_BODY_RECOGNITION_SERVICE_BUSY", resourceCulture);
            }
        }

        public static string WDS_PN_SBODY_OFF_M_STATUS_ABB {
            get {
                return ResourceManager.GetString("WDS_PN_SBODY_OFF_M_STATUS_ABB", resourceCulture);
            }
        }

        public static string WDS_PN_SBODY_ON_M_STATUS_ABB {
            get {
                return ResourceManager.GetString("WDS_PN_SBODY_ON_M_STATUS_ABB", resourceCulture);
            }
        }
    }
}
