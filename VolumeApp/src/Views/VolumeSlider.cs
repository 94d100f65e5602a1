/*
 * A horizontal slider drawn from a track, a trail and a round handle, built on InteractiveProgress
 * whose ratio, touch and key-step overrides it uses. Construct nests the views and hooks the
 * container's relayout; each size change caches the track width, rebuilds the trail easing and
 * repositions the trail. The trail is the full track width but is seen through a clipper whose
 * width follows the eased ratio, while the handle's X follows the plain ratio. Touch handling
 * scales the handle up when a drag begins and back when it ends, through one reused animation.
 */
using System;
using Tizen.UI.Components.Animations;
using Tizen.UI.Components.Material;
using Tizen.UI.Layouts;
using Tizen.UI;
using Tizen.UI.Components;

namespace VolumeApp.Views;

internal class VolumeSlider : InteractiveProgress
{
    View _track;
    View _trackContainer;
    View _trailClipper;
    View _trail;
    View _handle;

    Color _handleColor = Color.White;
    /// <summary>
    /// Default thickness; _trackHeight starts from it and is later replaced by the measured
    /// container height in OnRelayout.
    /// </summary>
    float _trackThickness = 10;
    float _trackHeight;
    float _trackWidth;
    /// <summary>
    /// Remembers the previous touch state so the scale effects fire only on entering and leaving
    /// Motion.
    /// </summary>
    TouchState _lastTouchState = TouchState.Up;
    Bezier _trailEasing;
    Animation _animation;
    static readonly AlphaFunction s_scaleAlpha = new AlphaFunction(BuiltinAlphaFunctions.EaseInOut);

    public VolumeSlider(float minimumValue, float maximumValue)
        : this(minimumValue, maximumValue, SliderVariables.Default)
    {
    }

    public VolumeSlider(float minimumValue, float maximumValue, SliderVariables variables)
        : base(minimumValue, maximumValue)
    {
        Construct(variables);
    }

    /// <summary>
    /// Setting only changes the container's requested height; the track, clipper and trail heights
    /// follow on the next relayout.
    /// </summary>
    public float TrackThickness
    {
        get
        {
            return _trackHeight;
        }
        set
        {
            _trackContainer.DesiredHeight = _trackHeight = value;
        }
    }

    public Color TrackColor
    {
        get
        {
            return _track.BackgroundColor;
        }
        set
        {
            _track.BackgroundColor = value;
        }
    }

    public Color TrailColor
    {
        get
        {
            return _trail.BackgroundColor;
        }
        set
        {
            _trail.BackgroundColor = value;
        }
    }

    public float KeyStep
    {
        get;
        set;
    }

    public Func<VolumeSlider, string> AccessibilityValueTextGenerator
    {
        get;
        set;
    }

    /// <summary>
    /// Hides the inherited Padding and routes it to the Body grid set by Construct.
    /// </summary>
    public new Thickness Padding
    {
        get
        {
            return Layout.Padding;
        }
        set
        {
            Layout.Padding = value;
        }
    }

    /// <summary>
    /// Uses the width cached by OnRelayout, which stays 0 until the first layout pass.
    /// </summary>
    protected override Rect GetVisualRangeBounds() => new Rect(_track.X, _track.Y, _trackWidth, _track.Height);

    Tizen.UI.Layouts.Grid Layout
    {
        get => Body as Tizen.UI.Layouts.Grid;
    }

    protected override void OnPointRatioChanged(bool valueUpdated, KeyDeviceClass device)
    {
        UpdateTrail(PointRatio);
    }

    protected override void OnTouch(object sender, TouchEventArgs e)
    {
        base.OnTouch(sender, e);
        TouchState newState = e.Touch[0].State;

        // Only a release that follows Motion shrinks the handle, so a tap without motion plays no
        // effect, and repeated Motion states play nothing new.
        if (_lastTouchState == TouchState.Motion)
        {
            switch (e.Touch[0].State)
            {
                case TouchState.Up:
                case TouchState.Interrupted:
                case TouchState.Leave:
                    // released
                    PlayInteractionFinishedEffect(KeyDeviceClass.Touch);
                    break;
            }
        }
        else if (newState == TouchState.Motion)
        {
            PlayInteractionStartedEffect(KeyDeviceClass.Touch);
        }

        _lastTouchState = newState;
        e.Handled = true;
    }

    protected override string GetAccessibilityValueText()
    {
        if (AccessibilityValueTextGenerator is Func<VolumeSlider, string> generator)
        {
            return generator(this);
        }
        return base.GetAccessibilityValueText();
    }

    protected override bool OnAccessibilityActionReceived(AccessibilityAction actionType)
    {
        // The value text is refreshed before the base class handles the action.
        AccessibilityValue = GetAccessibilityValueText();
        return base.OnAccessibilityActionReceived(actionType);
    }

    protected virtual void OnTrackAdded(View track)
    {
    }

    protected virtual void OnTrailAdded(View trail)
    {
    }

    protected virtual void OnTrailUpdated(float x, float y)
    {
    }

    protected virtual void OnHandleAdded(View handle)
    {
    }

    protected virtual void OnTrackLengthChanged(float trackLength)
    {
        // Easing depends on the new width, so it is rebuilt before the trail is redrawn.
        UpdateTrailEasing(_trackWidth, _handle.Width);
        UpdateTrail(ValueRatio);
    }

    protected virtual void PlayInteractionStartedEffect(KeyDeviceClass device)
    {
        if (device != KeyDeviceClass.Touch)
        {
            return;
        }
        // Both effects share one animation, so starting one clears any effect still running on the
        // handle.
        var animation = GetEmptyAnimation();
        animation.Animate(_handle)
                        .ScaleTo(new Size(1.2f, 1.2f), 150, s_scaleAlpha);
        animation.Play();
    }

    protected virtual void PlayInteractionFinishedEffect(KeyDeviceClass device)
    {
        if (device != KeyDeviceClass.Touch)
        {
            return;
        }
        var animation = GetEmptyAnimation();
        animation.Animate(_handle)
                        .ScaleTo(new Size(1.0f, 1.0f), 200, s_scaleAlpha);
        animation.Play();
    }

    protected virtual float EaseTrailRatio(float ratio)
    {
        return _trailEasing?.Ease(ratio) ?? ratio;
    }

    protected override float GetKeyStep()
    {
        // A KeyStep of 0 or less falls back to the base step.
        return KeyStep > 0 ? KeyStep : base.GetKeyStep();
    }

    void Construct(SliderVariables variables)
    {
        _trackHeight = _trackThickness;
        this.Fill();
        // Nesting runs grid, track container, track, then trail clipper and handle as the track's
        // children; the handle comes after the clipper so it is drawn above the trail.
        Tizen.UI.Layouts.Grid viewHierarchy = new Tizen.UI.Layouts.Grid
        {
            Padding = variables.Padding,
            Children =
            {
                new ViewGroup()
                {
                    DesiredHeight = _trackHeight,
                    Children =
                    {
                        new ViewGroup()
                        {
                            AccessibilityHidden = true,
                            WidthResizePolicy = ResizePolicy.Fill,
                            Height =  _trackHeight,
                            PivotPoint = OriginPoint.CenterLeft,
                            ParentOrigin = OriginPoint.CenterLeft,
                            PositionUsesPivotPoint = true,
                            CornerRadius = 0.5f,
                            BackgroundColor = variables.TrackColor,
                            Children = {
                                new ViewGroup()
                                {
                                    // The clipper starts at width 0, so no trail shows until
                                    // UpdateTrail runs.
                                    Width = 0,
                                    Height = _trackHeight,
                                    ClippingMode = ClippingMode.ClipToBoundingBox,
                                    Children =
                                    {
                                        new View
                                        {
                                            Height = _trackHeight,
                                            CornerRadius = 0.5f,
                                            BackgroundColor = variables.TrailColor,
                                        }.Self(out _trail),
                                    },
                                }.Self(out _trailClipper),
                                new View
                                {
                                    Width = 24.Spx(),
                                    Height = 24.Spx(),
                                    CornerRadius = 0.5f,
                                    BackgroundColor = _handleColor,
                                    BorderlineColor = variables.TrailColor,
                                    PivotPoint = OriginPoint.CenterLeft,
                                    ParentOrigin = OriginPoint.CenterLeft,
                                    PositionUsesPivotPoint = true
                                }.Self(out _handle)
                            }
                        }.Self(out _track).FillHorizontal().StartVertical()
                    }
                }.FillHorizontal().Self(out _trackContainer)
            },
        };
        Body = viewHierarchy;
        // Sizes are known only after layout, so trail width and easing are set from this handler
        // rather than here.
        _trackContainer.Relayout += OnRelayout;

        // The hooks run after Body is set, so overrides see fully built views.
        OnTrackAdded(_track);
        OnTrailAdded(_trail);
        OnHandleAdded(_handle);
    }

    void OnRelayout(object sender, EventArgs e)
    {
        var width = _trackContainer.Width;
        var height = _trackContainer.Height;
        // Only real changes are applied; a width change also resizes the full-width trail and
        // redraws through OnTrackLengthChanged.
        if (_trackWidth != width)
        {
            _trackWidth = width;
            _trail.Width = _trackWidth;
            OnTrackLengthChanged(_trackWidth);
        }
        if (_trackHeight != height)
        {
            _trackHeight = height;
            _trailClipper.Height = _trail.Height = _track.Height = height;
        }
    }

    void UpdateTrail(float ratio)
    {
        if (_trailClipper != null)
        {
            // The clipper shows the eased share of the trail, while the handle, positioned from
            // its CenterLeft pivot, moves over the track width less its own, e.g. track 200,
            // handle 24 and ratio 0.5 give X = 88.
            var width = _trackWidth * EaseTrailRatio(ratio);
            _trailClipper.Width = width;
            _handle.X = (_trackWidth - _handle.Width) * ratio;
            // The hook receives the track X plus the visible trail width, and the container top
            // plus half the track height.
            OnTrailUpdated(_track.X + width, _trackContainer.Y + _trackHeight / 2);
        }
    }

    Animation GetEmptyAnimation()
    {
        // Clearing drops the previous effect's steps; BakeFinal keeps the handle at the end scale
        // once the animation finishes.
        _animation?.Clear();
        return _animation ?? (_animation = new Animation()
        {
            EndAction = AnimationEndAction.BakeFinal
        }
        );
    }

    void UpdateTrailEasing(float trackWidth, float handleWidth)
    {
        // No easing is built for an unmeasured or too-short track, and EaseTrailRatio then passes
        // the ratio through unchanged.
        if (trackWidth == 0 ||
            handleWidth == 0 ||
            trackWidth <= handleWidth)
        {
            _trailEasing = null;
        }
        else
        {
            // Control points are offset by the handle-to-track ratio, e.g. track 200 and handle 24
            // give 0.12, so the points are (0, 0.12) and (1, 0.88).
            float ratio = handleWidth / trackWidth;
            _trailEasing = new Bezier(new Point(0, ratio),
                                      new Point(1, 1 - ratio));
        }
    }
}
