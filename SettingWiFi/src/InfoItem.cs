using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace SettingWiFi
{
    /// <summary>
    /// A row of the network info page: its title over its value, in a field when the value can be edited. A row
    /// without a real value shows the example given as a hint, which is not its value.
    /// </summary>
    internal class InfoItem : View
    {
        private readonly string mTitle;
        private readonly TextLabel mValueLabel;
        private readonly TextField mValueField;

        internal InfoItem(string title, bool isEditable, string text, bool isRealValue, bool isIPAddress)
        {
            mTitle = title;
            Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical };
            WidthSpecification = LayoutParamPolicies.MatchParent;
            Add(new TextLabel(title) { HorizontalAlignment = HorizontalAlignment.Begin });
            if (isEditable)
            {
                mValueField = new TextField
                {
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    Text = isRealValue ? text : "",
                    PlaceholderText = isRealValue ? "" : text,
                };
                // Addresses are typed on the keypad for numbers and dots.
                if (isIPAddress)
                {
                    mValueField.InputMethodSettings = new InputMethod { PanelLayout = InputMethod.PanelLayoutType.IP }.OutputMap;
                }
                Add(mValueField);
            }
            else
            {
                mValueLabel = new TextLabel(text) { HorizontalAlignment = HorizontalAlignment.Begin };
                Add(mValueLabel);
            }
        }

        /// <summary>
        /// The text shown or typed; empty while only the hint shows.
        /// </summary>
        internal string Value => mValueField?.Text ?? mValueLabel.Text;
    }
}
