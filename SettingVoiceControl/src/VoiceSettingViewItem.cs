/*
 * Wraps a DefaultLinearItem as one settings row and turns NUI's click and switch-selection events
 * into ClickEventArgs and SwitchEventArgs that carry the row's id. The constructor builds the item
 * and subscribes to its Clicked event. SetSwitchEventHandler attaches a Switch as the item's
 * Extra, and SetClickEventHandler adds a row-click listener. The id is write-only, and it stays
 * null unless ID is set, so events then carry null.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace SettingVoiceControl
{
    class VoiceSettingViewItem
    {
        private string id;
        private DefaultLinearItem item;
        private event EventHandler<ClickEventArgs> clickEventHandler;
        private event EventHandler<SwitchEventArgs> switchEventHandler;

        public string ID
        {
            set
            {
                id = value;
            }
        }
        public DefaultLinearItem Item
        {
            get
            {
                return item;
            }
        }

        /// <summary>
        /// SubText is set only when given. IsSelectable is false, so the row holds no selected
        /// state.
        /// </summary>
        public VoiceSettingViewItem(string text, string subText = null)
        {
            item = new DefaultLinearItem
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Text = text,
                IsSelectable = false,
            };
            if (subText != null) {
                item.SubText = subText;
            }
            item.Clicked += OnClickedItem;
        }
        public void SetMenuItem()
        {
            // 24 units of left padding and dark text at half alpha (RGBA 0 to 1) style the row as
            // a section header.
            item.Padding = new Extents(24, 0, 0, 0);
            item.Label.TextColor = new Tizen.NUI.Color(0.035f, 0.054f, 0.129f, 0.5f);
        }
        /// <summary>
        /// The null check skips building arguments when no listener was added.
        /// </summary>
        private void OnSelectedChanged(object sender, SelectedChangedEventArgs e)
        {
            if (switchEventHandler != null)
            {
                SwitchEventArgs sw_args = new SwitchEventArgs(e.IsSelected, id);
                switchEventHandler?.Invoke(sender, sw_args);
            }
        }
        /// <summary>
        /// Each call creates a new Switch that replaces the item's Extra, while handlers are added
        /// to the existing ones rather than replacing them.
        /// </summary>
        public void SetSwitchEventHandler(bool selected, bool enabled, EventHandler<SwitchEventArgs> handler)
        {
            Switch sw = new Switch();
            sw.IsSelected = selected;
            sw.IsEnabled = enabled;
            sw.SelectedChanged += OnSelectedChanged;
            item.Extra = sw;
            // Only the Disabled control state propagates from the row to the switch.
            item.Extra.PropagatableControlStates = Tizen.NUI.BaseComponents.ControlState.Disabled;
            switchEventHandler += handler;
        }
        private void OnClickedItem(object sender, ClickedEventArgs e)
        {
            if (clickEventHandler != null)
            {
                ClickEventArgs click_args = new ClickEventArgs(id);
                clickEventHandler?.Invoke(sender, click_args);
            }
        }
        /// <summary>
        /// Handlers accumulate, and each one receives a ClickEventArgs built from the row's id.
        /// </summary>
        public void SetClickEventHandler(EventHandler<ClickEventArgs> handler)
        {
            clickEventHandler += handler;
        }
    }
}
