/*
 * Shows six switches that choose which status bar items the screen reader announces: time, date,
 * battery, signal strength, Bluetooth and missed events. CreateSwitchRow builds each switch: it
 * reads the current boolean from the row's vconf key and writes every toggle back to that same
 * key. The rows are first collected into a list and then appended to a vertical scrollable
 * container in list order.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using SettingCore;
using SettingCore.Views;

namespace SettingAccessibility
{
    public class StatusBarMenu : MenuGadget
    {
        /// <summary>
        /// Each key names one boolean. The strings are used verbatim for both the read and the
        /// write in CreateSwitchRow.
        /// </summary>
        private static readonly string VCONFKEY_SETAPPL_ACCESSIBILITY_TTS_INDICATOR_INFORMATION_TIME = "db/setting/accessibility/tts/indicator/time";
        private static readonly string VCONFKEY_SETAPPL_ACCESSIBILITY_TTS_INDICATOR_INFORMATION_DATE = "db/setting/accessibility/tts/indicator/date";
        private static readonly string VCONFKEY_SETAPPL_ACCESSIBILITY_TTS_INDICATOR_INFORMATION_BATTERY = "db/setting/accessibility/tts/indicator/battery";
        private static readonly string VCONFKEY_SETAPPL_ACCESSIBILITY_TTS_INDICATOR_INFORMATION_SIGNAL_STRENGHT = "db/setting/accessibility/tts/indicator/signal_strenght";
        private static readonly string VCONFKEY_SETAPPL_ACCESSIBILITY_TTS_INDICATOR_INFORMATION_BLUETOOTH = "db/setting/accessibility/tts/indicator/bluetooth";
        private static readonly string VCONFKEY_SETAPPL_ACCESSIBILITY_TTS_INDICATOR_INFORMATION_MISSED_EVENTS = "db/setting/accessibility/tts/indicator/missed_events";

        public override string ProvideTitle() => NUIGadgetResourceManager.GetString("IDS_ST_TTS_STATUS_BAR_INFO");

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

            // The order of this list is the display order. Adding an item needs only a resource
            // string and a key.
            var items = new List<View>
            {
                this.CreateSwitchRow(this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_STATUS_BAR_TIME"), VCONFKEY_SETAPPL_ACCESSIBILITY_TTS_INDICATOR_INFORMATION_TIME),
                this.CreateSwitchRow(this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_STATUS_BAR_DATE"), VCONFKEY_SETAPPL_ACCESSIBILITY_TTS_INDICATOR_INFORMATION_DATE),
                this.CreateSwitchRow(this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_STATUS_BAR_BATTERY"), VCONFKEY_SETAPPL_ACCESSIBILITY_TTS_INDICATOR_INFORMATION_BATTERY),
                this.CreateSwitchRow(this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_STATUS_BAR_SIGNAL"), VCONFKEY_SETAPPL_ACCESSIBILITY_TTS_INDICATOR_INFORMATION_SIGNAL_STRENGHT),
                this.CreateSwitchRow(this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_STATUS_BAR_BLUETOOTH"), VCONFKEY_SETAPPL_ACCESSIBILITY_TTS_INDICATOR_INFORMATION_BLUETOOTH),
                this.CreateSwitchRow(this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_STATUS_BAR_EVENTS"), VCONFKEY_SETAPPL_ACCESSIBILITY_TTS_INDICATOR_INFORMATION_MISSED_EVENTS),
            };

            foreach (var item in items)
            {
                scrollContent.Add(item);
            }

            return scrollContent;
        }

        /// <summary>
        /// Reads the stored value once, so the switch starts in its saved state. The handler
        /// captures the key, not the row, and writes e.IsSelected on every change. Nothing is
        /// cached locally, so vconf stays the only record of each setting.
        /// </summary>
        private View CreateSwitchRow(string text, string vconf)
        {
            Interop.Vconf.GetVconfBool(vconf, out bool result);

            var item = new SwitchListItem(text, "", result);
            item.Switch.SelectedChanged += (s, e) =>
            {
                Interop.Vconf.SetVconfBool(vconf, e.IsSelected);
            };

            return item;
        }
    }
}
