/*
 * Styles the settings widget's window border: the constructor removes the border line and allows
 * free resizing, and CreateBorderView keeps the given view and gives it rounded corners and a
 * translucent white background.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace SettingView
{
   internal class SettingVoiceControlBorder : DefaultBorder
    {
        private View borderView = null;
        int width = 500;
        bool hide = false;
        public SettingVoiceControlBorder()
        {
            BorderLineThickness = 0;
            ResizePolicy = Window.BorderResizePolicyType.Free;
        }

        public override void CreateBorderView(View borderView)
        {
            this.borderView = borderView;

            // Under the Relative policy set below, each radius is a fraction of the view's size,
            // so 0.03 rounds each corner by 3 percent.
            borderView.CornerRadius = new Vector4(0.03f, 0.03f, 0.03f, 0.03f);
            borderView.CornerRadiusPolicy = VisualTransformPolicyType.Relative;
            borderView.BackgroundColor = new Color(1, 1, 1, 0.2f);
        }

        public override void OnCreated(View borderView)
        {
            base.OnCreated(borderView);
        }
     }
}
