/*
 * Builds the popup's content: a level label on top, a slider rotated -90 degrees in the middle and
 * a range icon at the bottom, over a translucent background grid. The slider spans 0 to the
 * maximum media volume level and starts at the current media level. Slider changes are written to
 * the media volume and shown in the label and icon, while media volume changes from elsewhere are
 * copied back into the slider. Drag start and end are passed on through two events, which
 * ViewManager uses to pause and resume its hide timer.
 */
using System;
using Tizen.Multimedia;
using Tizen.UI;
using Tizen.UI.Components;
using Tizen.UI.Components.Material;
using Tizen.UI.Layouts;
using VolumeApp.Common;

namespace VolumeApp.Views;

internal class MainView : AbsoluteLayout
{
    /// <summary>
    /// Read once from the platform at construction; IncreaseSliderValue and SetVolumeIcon both
    /// depend on it.
    /// </summary>
    float MaxVolume;
    VolumeSlider slider;
    Label volumeValueLabel;
    ImageView volumeIcon;
    Grid backgroundGrid;
    /// <summary>
    /// Set before each write to the media level, so the next Media Changed notification is taken as
    /// this view's own and only clears the flag instead of being copied back into the slider.
    /// </summary>
    bool volumeInternallyChanged;
    public MainView()
    {
        MaxVolume = AudioManager.VolumeController.MaxLevel[AudioVolumeType.Media];
        Width = AppCommon.mainViewWidth.Dp();
        Height = AppCommon.mainViewHeight.Dp();
        CornerRadius = 0.5f;
        float iconSize = AppCommon.iconSize.Dp();

        volumeIcon = new ImageView
        {
            DesiredWidth = iconSize,
            DesiredHeight = iconSize,
            CornerRadius = iconSize,
            BackgroundColor = Color.FromHex("#49454E"),
        }.Margin(0f, AppCommon.iconMargin.Dp(), 0f, 0f)
        .ImagePadding(new(AppCommon.iconPadding.Dp()))
        .HorizontalLayoutAlignment(LayoutAlignment.Center)
        .VerticalLayoutAlignment(LayoutAlignment.End)
        .Row(2);
        slider = new VolumeSlider(0, MaxVolume)
        {
            TrailColor = Color.White,
            TrackColor = Color.FromHex("#49454E"),
            Focusable = false,
            DesiredWidth = Height - iconSize * 2 - (AppCommon.iconPadding * 2 + AppCommon.iconMargin).Dp() - AppCommon.mainViewPadding.Dp() * 2,
            Value = AudioManager.VolumeController.Level[AudioVolumeType.Media],
            Rotation = -90,
        }.Row(1).Center().FillHorizontal();

        volumeValueLabel = new Label
        {
            Text = slider.Value.ToString("0"),
            TextColor = Color.White,
            FontSize = 34.0f.Dp(),
            DesiredWidth = iconSize,
            DesiredHeight = iconSize,
            BackgroundColor = Color.FromHex("#49454E"),
            CornerRadius = iconSize,
        }.Margin(0f, 0f, 0f, AppCommon.iconMargin.Dp()).TextCenter()
        .HorizontalLayoutAlignment(LayoutAlignment.Center)
        .VerticalLayoutAlignment(LayoutAlignment.Start)
        .Row(0);

        volumeIcon.ResourceUrl = SetVolumeIcon(slider.Value);
        volumeInternallyChanged = false;

        // The background is a separate full-size sibling added first, so its 0.8 opacity dims only
        // the backdrop and not the label, slider and icon drawn over it.
        Add(new Grid
        {
            Opacity = 0.8f,
            CornerRadius = 0.5f,
        }.LayoutFlags(AbsoluteLayoutFlags.All)
        .LayoutBounds(0, 0, 1, 1)
        .Self(out backgroundGrid));

        var viewHierarchy = new Grid
        {
            RowDefinitions =
            {
                GridLength.Star,
                GridLength.Auto,
                GridLength.Star
            },
            Padding = new Thickness(AppCommon.mainViewPadding.Dp()),
            Children =
            {
                volumeValueLabel,
                slider,
                volumeIcon,

            },

        };
        Add(viewHierarchy.LayoutFlags(AbsoluteLayoutFlags.All).LayoutBounds(0, 0, 1, 1));
        UpdateTheme();
        slider.ValueChangeStarted += OnSlidingStarted;
        slider.ValueChanged += OnSliderValueChanged;
        slider.ValueChangeFinished += OnSlidingFinished;
        AudioManager.VolumeController.Changed += OnAudioVolumeChanged;
    }
    public event Action SliderSlidingStarted;
    public event Action SliderSlidingFinished;
    public void IncreaseSliderValue()
    {
        // The upper bound is MaxVolume, the slider's own. Key presses at the limit are ignored.
        if (slider.IsEnabled && slider.Value < MaxVolume)
        {
            slider.Value += 1;
        }
    }
    public void DecreaseSliderValue()
    {
        if (slider.IsEnabled && slider.Value > 0)
        {
            slider.Value -= 1;
        }
    }

    private void OnAudioVolumeChanged(object sender, VolumeChangedEventArgs e)
    {
        if (e.Type == AudioVolumeType.Media)
        {
            // A Media change with the flag clear came from outside this view; the flag is raised
            // before the slider is updated.
            if (!volumeInternallyChanged)
            {
                volumeInternallyChanged = true;
                slider.Value = e.Level;
            }
            else
            {
                volumeInternallyChanged = false;
            }
        }
    }

    private void OnSlidingStarted(object sender, InputEventArgs e)
    {
        SliderSlidingStarted?.Invoke();
    }

    private void OnSlidingFinished(object sender, InputEventArgs e)
    {
        SliderSlidingFinished?.Invoke();

    }

    private void OnSliderValueChanged(object sender, InputEventArgs e)
    {
        volumeInternallyChanged = true;
        try
        {
            // Truncated to an int level, so a dragged value of 7.8 is written as 7; a failed write
            // is logged and the label and icon still update.
            AudioManager.VolumeController.Level[AudioVolumeType.Media] = (int)slider.Value;
        }
        catch (Exception exp)
        {
            Tizen.Log.Error(Resources.LogTag, "Exception thrown is : " + exp.Message);
        }

        volumeValueLabel.Text = slider.Value.ToString("0");
        volumeIcon.ResourceUrl = SetVolumeIcon(slider.Value);
    }
    /// <summary>
    /// With a maximum of 15, levels 1 to 4 take the low icon (limit 4.95), 5 to 9 the middle icon
    /// (limit 9.9) and 10 to 15 the high icon.
    /// </summary>
    private string SetVolumeIcon(float currentVolume)
    {
        if (currentVolume == 0)
        {
            return Resources.MuteIconPath;
        }
        else if (currentVolume <= 0.33 * MaxVolume)
        {
            return Resources.Volume1_33IconPath;
        }
        else if (currentVolume <= 0.66 * MaxVolume)
        {
            return Resources.Volume34_66IconPath;
        }
        else
        {
            return Resources.Volume67_100IconPath;
        }
    }
    private void UpdateTheme()
    {
        backgroundGrid.BackgroundColor = ThemeColor.AppBackgroundColor;
        SetShadow(ThemeColor.PopupBoxShadow);
    }

    protected override void Dispose(bool disposing)
    {
        // The handlers and child views are released on an explicit dispose only.
        if (!disposing)
        {
            base.Dispose(disposing);
            return;
        }
        SliderSlidingStarted = null;
        SliderSlidingFinished = null;
        slider.ValueChangeStarted -= OnSlidingStarted;
        slider.ValueChanged -= OnSliderValueChanged;
        slider.ValueChangeFinished -= OnSlidingFinished;
        // Handlers are detached before the views are removed and disposed, and the volume Changed
        // handler is removed so the platform event no longer reaches this view.
        Remove(slider);
        slider?.Dispose();
        Remove(volumeIcon);
        volumeIcon?.Dispose();
        AudioManager.VolumeController.Changed -= OnAudioVolumeChanged;
        base.Dispose(disposing);

    }
}
