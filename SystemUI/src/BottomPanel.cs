/*
 * Hosts a single content view, the taskbar, along the window's width and lets the user drag it
 * sideways, snapping it to the left, centre or right third when the drag ends. Touches pass
 * through the intercept handler to a horizontal pan detector, and OnPan moves the content and
 * records the snap alignment in _align. AlignContent lays the content out at that alignment,
 * limits the window's input region to it and animates from the old position. IME visibility
 * changes from ImeMonitor call HideContent or ShowContent, and ShowContent reuses _align so the
 * content returns to its last snapped place.
 */
using Tizen.UI;
using Tizen.UI.Layouts;

namespace SystemUI;

class BottomPanel : AbsoluteLayout
{
    View _content;
    /// <summary>
    /// Set when the pan detector claims a touch during interception, and kept true until the first
    /// touch point goes up in OnTouchEvent.
    /// </summary>
    bool _isIntercepted;

    PanGestureDetector _panGestureDetector = new PanGestureDetector();
    Animation _animation = new Animation();
    ImeMonitor _imeMonitor = new ImeMonitor();
    /// <summary>
    /// Cancels a pending delayed hide when a new drag starts.
    /// </summary>
    CancellationTokenSource _cts;
    /// <summary>
    /// Horizontal fraction for LayoutBounds: 0 is left, 0.5 centre, 1 right. It starts at 1 to
    /// match the initial layout set by the Content setter.
    /// </summary>
    float _align = 1;
    /// <summary>
    /// True only while a pan that began over the content is in progress, so pans that start
    /// elsewhere never move it.
    /// </summary>
    bool _isGrabed;

    public BottomPanel()
    {
        TouchEvent += OnTouchEvent;
        InterceptTouchEvent += OnInterceptTouchEvent;

        _panGestureDetector.Detected += OnPan;
        // Only horizontal pans are recognised, so vertical swipes do not drag the panel.
        _panGestureDetector.Direction = PanGestureDirection.Horizontal;

        _imeMonitor.ImeStateChanged += (s, e) =>
        {
            if (_imeMonitor.IsImeVisible)
            {
                HideContent();
            }
            else
            {
                ShowContent();
            }
        };
    }

    async void OnPan(object sender, PanGestureDetectedEventArgs e)
    {
        if (Content == null) return;

        if (e.Gesture.State == GestureState.Started)
        {
            // A new drag cancels the previous drag's pending auto-hide, so the content is not
            // hidden while it is being moved.
            _cts?.Cancel();

            (Content as TaskbarContent)?.ShowHandle(false);

            var contentBounds = Content.Bounds;
            // Only the X coordinate is tested, so any start point within the content's horizontal
            // span grabs it.
            if (contentBounds.Left < e.Gesture.Position.X && e.Gesture.Position.X < contentBounds.Right)
            {
                _isGrabed = true;

                _animation.Clear();
                _animation.AnimateTo(Content, AnimatablePropertyValue.CreateCornerRadiusValue(new CornerRadius(20.Dp(), 20.Dp(), 0, 0)));
                _animation.Play();
            }
        }
        else if (_isGrabed && e.Gesture.State == GestureState.Continuing)
        {
            // The content moves by the screen displacement and is clamped to [0, Width -
            // Content.Width] so it stays fully inside the panel.
            Content.X += e.Gesture.ScreenDisplacement.X;
            Content.X = Math.Max(Content.X, 0);
            Content.X = Math.Min(Content.X, Width - Content.Width);

            var center = Content.Bounds.Center.X;

            // The content's centre picks one of three equal columns, and the column index times
            // 0.5 gives the alignment. For example, Width 900 and centre 650 give 650 / 300 =
            // 2.16, truncated to 2, so the alignment is 1.0 (right).
            _align = (int)(center / (Width / 3)) * 0.5f;
        }
        else if (_isGrabed)
        {
            // Any other state of a grabbed drag, including cancel, ends it and snaps to the last
            // computed alignment.
            _isGrabed = false;
            AlignContent(_align);

            // If the IME is still up after the drag, the content is hidden again after 3 seconds,
            // unless another drag cancels the delay or the IME has closed by then.
            if (_imeMonitor.IsImeVisible)
            {
                _cts = new CancellationTokenSource();

                try
                {
                    await Task.Delay(3000, _cts.Token);

                    if (_imeMonitor.IsImeVisible)
                    {
                        HideContent();
                    }
                }
                catch (TaskCanceledException) { }
            }
        }
    }

    /// <summary>
    /// Computes the snapped position through layout rather than by hand: it applies the new bounds,
    /// forces a layout so Content.X holds the target, then puts X back so the animation starts from
    /// where the content actually is.
    /// </summary>
    private void AlignContent(float align)
    {
        var x = Content.X;

        Content.LayoutBounds(align, 0.5f);

        // Without the forced layout, Content.X and the screen bounds would still show the pre-snap
        // position.
        UpdateLayout();

        var rect = Content.ScreenScaledBounds();

        Window.Default.SetInputRegion(rect);
        UpdateInputRegion();

        var endX = Content.X;

        _animation.Clear();

        // Alignment 0 rounds only the second corner value, 1 only the first, and the centre rounds
        // the first two, as during a drag.
        CornerRadius r = align switch
        {
            < 0.5f => new CornerRadius(0, 20.Dp(), 0, 0),
            > 0.5f => new CornerRadius(20.Dp(), 0, 0, 0),
            _ => new CornerRadius(20.Dp(), 20.Dp(), 0, 0),
        };

        _animation.AnimateTo(Content, AnimatablePropertyValue.CreateCornerRadiusValue(r));
        _animation.AnimateTo(Content, AnimatablePropertyValue.CreatePositionValue(endX, 0));

        // Restoring the old X stops the content from jumping straight to endX before the position
        // animation runs.
        Content.X = x;
        _animation.Play();
    }

    private void OnInterceptTouchEvent(object sender, TouchEventArgs e)
    {
        // When the detector claims the touch, competing detectors are cancelled and the event is
        // marked handled.
        _isIntercepted = _panGestureDetector.HandleEvent(this, e.Touch);

        if (_isIntercepted)
        {
            _panGestureDetector.CancelOtherGestureDetectors();
        }

        e.Handled = _isIntercepted;
    }

    private void OnTouchEvent(object sender, TouchEventArgs e)
    {
        if (e.Handled)
        {
            return;
        }

        // The rest of a claimed touch sequence keeps feeding the detector. Clearing the flag on Up
        // lets the next sequence be judged afresh by the intercept handler.
        if (_isIntercepted)
        {
            _panGestureDetector.HandleEvent(sender as View, e.Touch);

            if (e.Touch[0].State == TouchState.Up)
            {
                _isIntercepted = false;
            }
        }
    }

    /// <summary>
    /// Must be called after the content's position changes, so the window's input region matches
    /// where the content is.
    /// </summary>
    public void UpdateInputRegion()
    {
        var bounds = Content.ScreenScaledBounds();

        Window.Default.SetInputRegion(bounds);
    }

    /// <summary>
    /// Assigning replaces and removes any previous child. New content starts right-aligned,
    /// vertically centred and sized to its own content, and null leaves the panel empty.
    /// </summary>
    public View Content
    {
        get => _content;
        set
        {
            if (_content != null)
            {
                Remove(_content);
            }

            _content = value;

            if (_content != null)
            {
                _content.LayoutBounds(1, 0.5f)
                        .LayoutFlags(AbsoluteLayoutFlags.WidthContent | AbsoluteLayoutFlags.HeightContent);

                Add(_content);
            }
        }
    }

    public void HideContent()
    {
        if (Content == null) return;

        // Leaves a quarter of the content visible at the right edge. For example, Width 960 and
        // Content.Width 180 give end = 915, so 45 units stay on screen.
        var end = Width - Content.Width / 4;

        // X is set before UpdateInputRegion so the input region is computed from the hidden
        // position.
        Content.X = end;

        UpdateInputRegion();

        _animation.Clear();
        _animation.AnimateTo(Content, AnimatablePropertyValue.CreateCornerRadiusValue(new CornerRadius(20.Dp(), 20.Dp(), 0, 0)));
        _animation.AnimateTo(Content, AnimatablePropertyValue.CreatePositionValue(end, 0));
        _animation.Play();

        (Content as TaskbarContent)?.ShowHandle(true);
    }

    /// <summary>
    /// Returns the content to the last alignment chosen by a drag and hides the handle that
    /// HideContent showed.
    /// </summary>
    public void ShowContent()
    {
        if (Content == null) return;

        AlignContent(_align);
        (Content as TaskbarContent)?.ShowHandle(false);
    }
}
