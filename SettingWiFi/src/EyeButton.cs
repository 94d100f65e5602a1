/*
 * Defines a small eye-icon toggle control that tracks whether input should be hidden. Colors come
 * from two fixed four-state palettes. OnChangeSelected repaints the icon and background for the
 * selected or normal state, and any theme change repaints it as unselected. OnSelected swaps the
 * icon file between the open-eye and closed-eye images and sets the public hide flag to match, 1
 * for open and 0 for closed.
 */
using System.IO;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using SettingCore.Views;

namespace SettingWiFi
{
    public class EyeButton : BaseComponent
    {
        /// <summary>
        /// Every state is transparent, so only the icon color changes between states.
        /// </summary>
        private readonly ThemeColor BackgroundColors = new ThemeColor(
            Color.Transparent,
            Color.Transparent,
            Color.Transparent,
            Color.Transparent
            );

        private readonly ThemeColor IconColors = new ThemeColor(
            new Color("#17234D"),
            new Color("#FF8A00"),
            new Color("#FF6200"),
            new Color("#FDFDFD")
            );

        private readonly ImageView icon;
        private readonly ImageVisual iconVisual;

        /// <summary>
        /// 1 while the icon URL is the open-eye image, 0 after OnSelected switches it to the
        /// closed-eye image.
        /// </summary>
        public int hide = 1;
        public EyeButton()
        {
            // Setup UI.
            BackgroundColor = BackgroundColors.Normal;
            // Sizes are given in scale-independent units and converted with SpToPx, so the button
            // scales with the display.
            CornerRadius = 8.0f.SpToPx();
            Size = new Size(30f, 25f, 0).SpToPx();
            Margin = new Extents(10, 0, 0, 0).SpToPx();

            // Add icon.
            iconVisual = new ImageVisual
            {
                MixColor = IconColors.Normal,
                URL = Path.Combine(TextResources.Resources.GetPath()+"/images/open_eye.svg"),
                FittingMode = FittingModeType.ShrinkToFit
            };
            icon = new ImageView()
            {
                Image = iconVisual.OutputVisualMap,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent
            };
            Add(icon);

            // Register theme change event.
            ThemeManager.ThemeChanged += (s, e) => OnChangeSelected(false);
        }

        public override void OnChangeSelected(bool selected)
        {
            if (selected)
            {
                // Reset color.
                iconVisual.MixColor = IconColors.Selected;
                // Assigning a fresh OutputVisualMap to icon.Image is what makes the new MixColor
                // appear on screen.
                icon.Image = iconVisual.OutputVisualMap;

                BackgroundColor = BackgroundColors.Selected;
            }
            else
            {
                // Reset color.
                iconVisual.MixColor = IconColors.Normal;
                icon.Image = iconVisual.OutputVisualMap;

                BackgroundColor = BackgroundColors.Normal;
            }
        }
        public void OnSelected()
        {
            // Compares against the same concatenated path the constructor assigns; Path.Combine
            // with one argument returns it unchanged. Any URL other than open_eye.svg, including
            // close_eye.svg, switches back to the open image and sets hide to 1.
            if (iconVisual.URL == Path.Combine(TextResources.Resources.GetPath() + "/images/open_eye.svg")) {
                iconVisual.URL = Path.Combine(TextResources.Resources.GetPath() + "/images/close_eye.svg");
                hide = 0;
            }
            else
            {
                iconVisual.URL = Path.Combine(TextResources.Resources.GetPath() + "/images/open_eye.svg");
                hide = 1;
            }
        }
    }
}
