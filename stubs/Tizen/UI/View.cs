// Stand-in for the views of the platform's UI toolkit (Tizen.UI): a view keeps its properties and children and
// raises the touch events the host loop delivers. There is no drawing; the only layout is AbsoluteLayout's
// (Layouts.cs) and a window layer's, which gives its views the window's size.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Tizen.Stubs;
using Tizen.UI.Internal;
using Tizen.UI.Layouts;

namespace Tizen.UI
{
    public class View : IDisposable, IScreenView
    {
        float width, height;

        public float X { get; set; }
        public float Y { get; set; }

        public float Width
        {
            get => width;
            set
            {
                width = value;
                OnSizeChanged();
            }
        }

        public float Height
        {
            get => height;
            set
            {
                height = value;
                OnSizeChanged();
            }
        }

        public float DesiredWidth { get; set; }
        public float DesiredHeight { get; set; }
        public bool IsVisible { get; set; } = true;
        public Color BackgroundColor { get; set; }
        public Color BorderlineColor { get; set; }
        public float BorderlineWidth { get; set; }
        public CornerRadius CornerRadius { get; set; }
        public Thickness Padding { get; set; }
        public float Opacity { get; set; } = 1;
        public float Rotation { get; set; }
        public bool Focusable { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool AccessibilityHidden { get; set; }
        public string AccessibilityValue { get; set; }
        public ResizePolicy WidthResizePolicy { get; set; }
        public ResizePolicy HeightResizePolicy { get; set; }
        public Point PivotPoint { get; set; }
        public Point ParentOrigin { get; set; }
        public bool PositionUsesPivotPoint { get; set; }
        public ClippingMode ClippingMode { get; set; }

        public Rect Bounds => new(X, Y, Width, Height);

        public event EventHandler<TouchEventArgs> TouchEvent;

        /// <summary>Offered a touch meant for a view inside this one; setting Handled takes it.</summary>
        public event EventHandler<TouchEventArgs> InterceptTouchEvent;

        /// <summary>Raised by a layout engine when the view's size changes; there is none here.</summary>
        public event EventHandler Relayout;

        internal Shadow Shadow { get; private set; }
        internal Size Scale { get; set; } = new(1, 1);
        internal View Parent { get; set; }

        /// <summary>Where an AbsoluteLayout places the view (LayoutBounds), and how it reads that (LayoutFlags).</summary>
        internal Rect? LayoutBounds { get; set; }
        internal AbsoluteLayoutFlags LayoutFlags { get; set; }

        public void SetShadow(Shadow shadow) => Shadow = shadow;

        /// <summary>Places this layout's children again.</summary>
        public void UpdateLayout() => (this as AbsoluteLayout)?.LayoutChildren();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        internal virtual void OnSizeChanged()
        {
        }

        internal virtual string Caption => null;
        internal virtual string State => IsEnabled ? null : "[disabled]";
        internal virtual IEnumerable<View> Shown => Enumerable.Empty<View>();

        /// <summary>The view's bounds in its window.</summary>
        internal Rect WindowBounds
        {
            get
            {
                float x = X, y = Y;
                for (var v = Parent; v != null; v = v.Parent)
                {
                    x += v.X;
                    y += v.Y;
                }
                return new Rect(x, y, Width, Height);
            }
        }

        IScreenView IScreenView.ScreenParent => Parent;
        IEnumerable<IScreenView> IScreenView.ScreenChildren => Shown.Where(v => v.IsVisible);
        string IScreenView.Caption => Caption;
        string IScreenView.State => State;
        (float X, float Y) IScreenView.Centre => (WindowBounds.Center.X, WindowBounds.Center.Y);
        bool IScreenView.Click() => Click();

        internal virtual bool Click() => false;

        bool IScreenView.Intercept(TouchKind kind, float x, float y) => Raise(InterceptTouchEvent, kind, x, y);

        bool IScreenView.Touch(TouchKind kind, float x, float y) => Touch(kind, x, y);

        internal virtual bool Touch(TouchKind kind, float x, float y) => Raise(TouchEvent, kind, x, y);

        bool Raise(EventHandler<TouchEventArgs> handler, TouchKind kind, float x, float y)
        {
            var e = new TouchEventArgs(kind, x, y);
            handler?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup()
        {
            Children = new ViewCollection(this);
        }

        public IList<View> Children { get; }

        public void Add(View child) => Children.Add(child);

        /// <summary>Removes a child; a view that is not a child is left alone.</summary>
        public void Remove(View child) => Children.Remove(child);

        internal override IEnumerable<View> Shown => Children;

        internal virtual void OnChildAdded(View child)
        {
        }

        internal virtual void OnChildRemoved(View child)
        {
        }
    }

    /// <summary>A window's layer of top-level views; a view without a size of its own takes the window's.</summary>
    public class Layer : ViewGroup
    {
        internal override void OnChildAdded(View child)
        {
            if (child.Width == 0 && child.Height == 0)
            {
                child.Width = Width;
                child.Height = Height;
            }
        }
    }
}

namespace Tizen.UI.Internal
{
    /// <summary>Children that know their parent; adding a view takes it from its earlier parent.</summary>
    internal class ViewCollection : Collection<View>
    {
        readonly ViewGroup owner;

        internal ViewCollection(ViewGroup owner) => this.owner = owner;

        protected override void InsertItem(int index, View item)
        {
            (item.Parent as ViewGroup)?.Children.Remove(item);
            item.Parent = owner;
            base.InsertItem(Math.Min(index, Count), item);
            owner.OnChildAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            item.Parent = null;
            base.RemoveItem(index);
            owner.OnChildRemoved(item);
        }

        protected override void ClearItems()
        {
            var items = this.ToList();
            foreach (var item in items)
                item.Parent = null;
            base.ClearItems();
            items.ForEach(owner.OnChildRemoved);
        }
    }
}
