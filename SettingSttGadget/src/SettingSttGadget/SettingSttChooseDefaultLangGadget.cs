/*
 * Builds the radio-button list for choosing the speech-to-text default language. The auto-language
 * and default-language values are read once from SttSettingManager when the view is created and
 * decide the initial selection. Each button then writes its own choice back as soon as it becomes
 * selected.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using SettingCore;
using SettingCore.Views;
using SettingSTT;

namespace SettingSttGadget
{
    /// <summary>
    /// Lists "Use system language" and the current engine's languages by name, the current choice
    /// selected; selecting the system entry turns auto language on, a language sets it.
    /// </summary>
    public class SettingSttChooseDefaultLangGadget : MenuGadget
    {
        public override string ProvideTitle() => NUIGadgetResourceManager.GetString("IDS_ST_BODY_DEFAULT_LANGUAGE_STATUS");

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

            var manager = SttSettingManager.Instance;
            var converter = new SttSettingLanguageConverter();
            bool auto = manager.SttSettingMgrGetAutoLanguage();
            string current = manager.SttSettingMgrGetDefaultLanguage();
            // One group over all buttons, so selecting one clears the rest.
            var rbGroup = new RadioButtonGroup();

            var system = new RadioButtonListItem(NUIGadgetResourceManager.GetString("IDS_ST_BODY_USE_SYSTEM_LANGUAGE"));
            system.RadioButton.IsSelected = auto;
            // Subscribed after IsSelected is set, so the initial selection does not write the
            // setting back; deselection is ignored.
            system.RadioButton.SelectedChanged += (s, e) =>
            {
                if (e.IsSelected)
                {
                    SttSettingManager.Instance.SttSettingMgrSetAutoLanguage(true);
                }
            };
            rbGroup.Add(system.RadioButton);
            scrollContent.Add(system);

            foreach (var language in manager.SttSettingMgrGetLanguageList())
            {
                var item = new RadioButtonListItem(converter.SttSettingLanguageConvertIdToLang(language));
                // Compares ids, not names, and stays unselected while auto language is on.
                item.RadioButton.IsSelected = !auto && language == current;
                item.RadioButton.SelectedChanged += (s, e) =>
                {
                    if (e.IsSelected)
                    {
                        // Each foreach pass has its own language variable, so every lambda sets
                        // the language of its own item.
                        SttSettingManager.Instance.SttSettingMgrSetLanguage(language);
                    }
                };
                rbGroup.Add(item.RadioButton);
                scrollContent.Add(item);
            }

            return scrollContent;
        }
    }
}
