// Stand-in for the views of the platform's older UI toolkit (Tizen.NUI.BaseComponents): a view keeps its
// properties and children, passes its binding context down, and raises the touch events the host loop delivers.
// There is no layout engine and no drawing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.NUI.Binding;
using Tizen.NUI.Text;
using Tizen.Stubs;

namespace Tizen.NUI.BaseComponents
{
    public class View : BindableObject, IDisposable, IScreenView
    {
        readonly List<View> children = new();

        /// <summary>A view that is fully transparent does not show.</summary>
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(float), typeof(View), 1f);

        public float Opacity
        {
            get => (float)GetValue(OpacityProperty);
            set => SetValue(OpacityProperty, value);
        }

        public string Name { get; set; }
        public Size Size { get; set; }
        public Size2D Size2D { get; set; }
        public Color BorderlineColor { get; set; }
        public float BorderlineWidth { get; set; }
        public float PositionY { get; set; }
        public Color BackgroundColor { get; set; }
        public Vector4 CornerRadius { get; set; }
        public LayoutItem Layout { get; set; }
        public int WidthSpecification { get; set; }
        public int HeightSpecification { get; set; }
        public Extents Margin { get; set; }
        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }
        public bool AllowOnlyOwnTouch { get; set; }
        public ResizePolicyType WidthResizePolicy { get; set; }
        public ResizePolicyType HeightResizePolicy { get; set; }
        public bool PositionUsesPivotPoint { get; set; }
        public Position ParentOrigin { get; set; }
        public Position PivotPoint { get; set; }
        public bool IsEnabled { get; set; } = true;
        public float SizeWidth { get; set; }
        public float SizeHeight { get; set; }
        public VisualTransformPolicyType CornerRadiusPolicy { get; set; }
        public Extents Padding { get; set; }
        public ControlState PropagatableControlStates { get; set; }

        /// <summary>Raised after a layout; there is no layout engine here, so never.</summary>
        public event EventHandler Relayout;

        /// <summary>A handler that returns true consumes the touch; otherwise it goes on to the parent.</summary>
        public event EventHandlerWithReturnType<object, TouchEventArgs, bool> TouchEvent;

        internal View Parent { get; private set; }

        /// <summary>Adds a child, taking it from its earlier parent.</summary>
        public void Add(View child)
        {
            View added = null;
            Replace(ref added, child, children.Count);
        }

        /// <summary>Removes a child; a view that is not a child is left alone.</summary>
        public void Remove(View child)
        {
            if (children.Remove(child))
                child.Parent = null;
        }

        public void RemoveAllChildren(bool dispose = false)
        {
            foreach (var child in children.ToList())
                Remove(child);
        }

        /// <summary>Puts a part of this view in place of the earlier one, at the given place among its children.</summary>
        internal void Replace(ref View part, View value, int index)
        {
            if (part != null)
                Remove(part);
            part = value;
            if (value == null)
                return;
            value.Parent?.Remove(value);
            children.Insert(Math.Min(index, children.Count), value);
            value.Parent = this;
            Inherit(value);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        internal override IEnumerable<BindableObject> ContextChildren => children;

        public IReadOnlyList<View> Children => children;
        internal virtual IEnumerable<View> Shown => children;
        internal virtual string Caption => null;
        internal virtual string State => IsEnabled ? null : "[disabled]";
        internal virtual bool Click() => false;

        IScreenView IScreenView.ScreenParent => Parent;
        IEnumerable<IScreenView> IScreenView.ScreenChildren => Shown.Where(view => view.Opacity > 0);
        string IScreenView.Caption => Caption;
        /// <summary>A horizontal linear layout is printed as [horizontal], before the view's own state.</summary>
        string IScreenView.State => Layout is LinearLayout { LinearOrientation: LinearLayout.Orientation.Horizontal }
            ? ("[horizontal] " + State).TrimEnd() : State;
        bool IScreenView.Click() => Click();

        (float X, float Y) IScreenView.Centre => (0, 0);
        bool IScreenView.Intercept(TouchKind kind, float x, float y) => false;
        bool IScreenView.Touch(TouchKind kind, float x, float y) => Touch(kind);

        internal virtual bool Touch(TouchKind kind) => TouchEvent?.Invoke(this, new TouchEventArgs()) ?? false;

        public class TouchEventArgs : EventArgs
        {
            internal TouchEventArgs()
            {
            }
        }
    }

    public class TextLabel : View
    {
        public TextLabel()
        {
        }

        public TextLabel(string text) => Text = text;

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextLabel), "");

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool MultiLine { get; set; }
        public LineWrapMode LineWrapMode { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public float PixelSize { get; set; }
        public float PointSize { get; set; }
        public float LineSpacing { get; set; }
        public Color TextColor { get; set; }

        internal override string Caption => Text;
    }

    /// <summary>A text field: the host loop's `type` command sets its text as typing would, up to MaxLength. Hidden
    /// input is printed as one * a character; an empty field shows its placeholder.</summary>
    public class TextField : View, IScreenTextField
    {
        string text = "";

        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        HiddenInput hiddenInput;

        public string PlaceholderText { get; set; }
        public int MaxLength { get; set; } = int.MaxValue;
        public PropertyMap HiddenInputSettings { get; set; }
        public PropertyMap InputMethodSettings { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public void SetHiddenInput(HiddenInput hiddenInput) => this.hiddenInput = hiddenInput;

        public HiddenInput GetHiddenInput() => hiddenInput;

        bool Hidden => HiddenInputSettings?.Values.GetValueOrDefault(HiddenInputProperty.Mode)?.Value == 1 ||
            hiddenInput != null && hiddenInput.Mode != HiddenInputModeType.HideNone;

        internal override string Caption => text.Length == 0 ? PlaceholderText : Hidden ? new string('*', text.Length) : text;

        void IScreenTextField.Type(string typed) => Text = typed.Length > MaxLength ? typed[..MaxLength] : typed;

        public class TextChangedEventArgs : EventArgs
        {
            internal TextChangedEventArgs()
            {
            }
        }
    }

    public class ImageView : View
    {
        public static readonly BindableProperty ResourceUrlProperty = BindableProperty.Create(nameof(ResourceUrl), typeof(string), typeof(ImageView));

        public ImageView()
        {
        }

        public ImageView(string url) => ResourceUrl = url;

        public ImageView(ImageViewStyle style) => ResourceUrl = style.ResourceUrl?.Normal;

        /// <summary>The image as a visual's map; nothing is drawn here.</summary>
        public PropertyMap Image { get; set; }

        public string ResourceUrl
        {
            get => (string)GetValue(ResourceUrlProperty);
            set => SetValue(ResourceUrlProperty, value);
        }

        internal override string Caption => ResourceUrl == null ? null : Path.GetFileName(ResourceUrl);
    }

    /// <summary>The look of a kind of view, as the theme gives it.</summary>
    public class ViewStyle
    {
        public Selector<float?> Opacity { get; set; }
    }

    public class ImageViewStyle : ViewStyle
    {
        public Selector<Color> Color { get; set; }
        public Selector<string> BackgroundImage { get; set; }
        public Selector<string> ResourceUrl { get; set; }
    }

    /// <summary>An animation from a file, such as a spinner; it shows as its file, [playing] once played.</summary>
    public class LottieAnimationView : ImageView
    {
        bool playing;

        public LottieAnimationView(float scale = 1, bool shown = true)
        {
        }

        public string URL
        {
            get => ResourceUrl;
            set => ResourceUrl = value;
        }

        public int LoopCount { get; set; }

        public void SetMinMaxFrame(int minFrame, int maxFrame)
        {
        }

        public void Play() => playing = true;

        internal override string State => playing ? "[playing]" : null;
    }

    public class ControlState
    {
        ControlState()
        {
        }

        public static ControlState Disabled { get; } = new();
    }

    public class TextLabelStyle
    {
        public Color TextColor { get; set; }
        public float PixelSize { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public bool MultiLine { get; set; }
    }
}
