/*
 * Builds a read-only list of the voices the TTS engine supports, with one radio row per voice
 * labelled "type, language". A short-lived TtsClient supplies both the voice list and the current
 * default voice. The row whose type and language both match the default is shown selected. Every
 * row and radio button is disabled, so the screen only displays the current choice.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.Uix.Tts;

namespace SettingAccessibility
{
    public class LanguageMenu : SettingCore.MenuGadget
    {
        public override string ProvideTitle() => NUIGadgetResourceManager.GetString("IDS_ST_VOICE_TYPE_AND_LANGUAGE");

        protected override View OnCreate()
        {
            base.OnCreate();

            var scrollContent = new ScrollableBase
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                HideScrollbar = false,
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical
                }
            };

            var rbGroup = new RadioButtonGroup();
            // The using declaration disposes the client when OnCreate returns, after the loop has
            // read every voice and the default voice.
            using var tts = new TtsClient();
            foreach (var voice in tts.GetSupportedVoices())
            {
                var item = new SettingCore.Views.RadioButtonListItem($"{voice.VoiceType}, {voice.Language}")
                {
                    RadioButton =
                    {
                        IsSelected = voice.VoiceType == tts.DefaultVoice.VoiceType && voice.Language == tts.DefaultVoice.Language,
                        IsEnabled = false
                    },
                    IsEnabled = false
                };
                rbGroup.Add(item.RadioButton);
                scrollContent.Add(item);
            }

            return scrollContent;
        }
    }
}
