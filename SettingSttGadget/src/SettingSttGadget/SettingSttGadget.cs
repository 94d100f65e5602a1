/*
 * Builds the top speech-to-text settings page with one item for the preferred engine and one for
 * the default language, each showing its current value and opening its choose page on click.
 * Creating the view starts a SttSettingManager session and subscribes to the manager's static
 * EngineChanged and LanguageChanged events, which refresh the two items. OnDestroy unsubscribes
 * and ends the session.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using SettingCore;
using SettingCore.Views;
using SettingSTT;
using SettingSTT.STTSetting;

namespace SettingSttGadget
{
    /// <summary>
    /// The Speech-to-text page: the preferred engine and the default language, each opening its
    /// choose page, and kept up to date from the manager's change events.
    /// </summary>
    public class SettingSttGadget : MenuGadget
    {
        /// <summary>
        /// Kept as fields so the change handlers can update their secondary text.
        /// </summary>
        private TextListItem engineItem;
        private TextListItem languageItem;

        public override string ProvideTitle() => NUIGadgetResourceManager.GetString("IDS_VOICE_HEADER_SPEECH_TO_TEXT_HSTT");

        protected override View OnCreate()
        {
            base.OnCreate();

            // Paired with SttSettingMgrFinalize in OnDestroy.
            SttSettingManager.Instance.SttSettingMgrInit();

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

            engineItem = TextListItem.CreatePrimaryTextItemWithSecondaryText(NUIGadgetResourceManager.GetString("IDS_ST_MBODY_PREFERRED_ENGINE"), GetEngineName());
            engineItem.Clicked += (s, e) =>
            {
                NavigateTo(MenuProvider.Lang_SST_ChooseEngine);
            };
            scrollContent.Add(engineItem);

            languageItem = TextListItem.CreatePrimaryTextItemWithSecondaryText(NUIGadgetResourceManager.GetString("IDS_ST_BODY_DEFAULT_LANGUAGE_STATUS"), GetLanguageName());
            languageItem.Clicked += (s, e) =>
            {
                NavigateTo(MenuProvider.Lang_SST_ChooseLanguage);
            };
            scrollContent.Add(languageItem);

            // The events are static, so these subscriptions outlive the view until OnDestroy
            // removes them.
            SttSettingManager.EngineChanged += OnEngineChanged;
            SttSettingManager.LanguageChanged += OnLanguageChanged;

            return scrollContent;
        }

        private void OnEngineChanged(object sender, EngineChangedEventArgs e)
        {
            // Uses the name carried by the event and falls back to the generic engine label when
            // it is null.
            engineItem.SecondaryText = e.EngineName ?? NUIGadgetResourceManager.GetString("IDS_ST_OPT_ENGINE");
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            // Reads the language back from the manager, since the event carries no language.
            languageItem.SecondaryText = GetLanguageName();
        }

        private string GetEngineName()
        {
            return SttSettingManager.Instance.SttSettingMgrGetEngineName() ?? NUIGadgetResourceManager.GetString("IDS_ST_OPT_ENGINE");
        }

        /// <summary>
        /// The language's name, followed by the system-language mark while auto language is on.
        /// </summary>
        private string GetLanguageName()
        {
            var manager = SttSettingManager.Instance;
            // The generic language label is used when the converter gives null.
            string name = new SttSettingLanguageConverter().SttSettingLanguageConvertIdToLang(manager.SttSettingMgrGetDefaultLanguage())
                ?? NUIGadgetResourceManager.GetString("IDS_ST_OPT_LANGUAGE");
            if (manager.SttSettingMgrGetAutoLanguage())
            {
                // No space is added, so a name English is followed directly by the bracketed
                // system-language text.
                name += "(" + NUIGadgetResourceManager.GetString("IDS_ST_BODY_USE_SYSTEM_LANGUAGE") + ")";
            }
            return name;
        }

        protected override void OnDestroy()
        {
            // Pairs with the subscriptions in OnCreate; without this the static events would keep
            // this gadget reachable.
            SttSettingManager.EngineChanged -= OnEngineChanged;
            SttSettingManager.LanguageChanged -= OnLanguageChanged;
            SttSettingManager.Instance.SttSettingMgrFinalize();
            base.OnDestroy();
        }
    }
}
