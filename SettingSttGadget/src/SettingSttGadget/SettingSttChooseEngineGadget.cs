/*
 * Builds the radio-button list for choosing the speech-to-text engine. The current engine id is
 * read once when the view is created to select its button, and each button sets its engine's id
 * when it becomes selected.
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
    /// Lists the engines with the current one selected; selecting another sets it.
    /// </summary>
    public class SettingSttChooseEngineGadget : MenuGadget
    {
        public override string ProvideTitle() => NUIGadgetResourceManager.GetString("IDS_ST_MBODY_PREFERRED_ENGINE");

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
            string current = manager.SttSettingMgrGetEngine();
            // One group, so selecting a button clears the others.
            var rbGroup = new RadioButtonGroup();
            foreach (var engine in manager.SttSettingMgrGetEngineList())
            {
                // A missing key leaves the variable null rather than throwing.
                engine.TryGetValue("engine_id", out string engineId);
                engine.TryGetValue("engine_name", out string engineName);
                var item = new RadioButtonListItem(engineName);
                // Set before the handler is attached, so the initial selection writes nothing
                // back.
                item.RadioButton.IsSelected = engineId == current;
                item.RadioButton.SelectedChanged += (s, e) =>
                {
                    if (e.IsSelected)
                    {
                        // engineId is declared inside the loop, so each lambda keeps its own
                        // engine's id.
                        SttSettingManager.Instance.SttSettingMgrSetEngine(engineId);
                    }
                };
                rbGroup.Add(item.RadioButton);
                scrollContent.Add(item);
            }

            return scrollContent;
        }
    }
}
