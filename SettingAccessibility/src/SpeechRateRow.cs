using System.Resources;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace SettingAccessibility
{
    /// <summary>
    /// List row with the speech rate caption, from the gadget's strings, above a horizontal slider.
    /// The page sets the slider's range and value and handles its changes.
    /// </summary>
    public class SpeechRateRow : View
    {
        public SpeechRateRow()
        {
            WidthSpecification = LayoutParamPolicies.MatchParent;
            Layout = new LinearLayout
            {
                LinearOrientation = LinearLayout.Orientation.Vertical
            };

            Add(new TextLabel
            {
                Text = new ResourceManager("SettingAccessibility.Resources", typeof(SpeechRateRow).Assembly).GetString("IDS_ST_BODY_SPEECH_RATE"),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Margin = new Extents(16, 16, 8, 0).SpToPx(),
            });
            Add(Slider);
        }

        public Slider Slider { get; } = new Slider
        {
            WidthSpecification = LayoutParamPolicies.MatchParent,
        };
    }
}
