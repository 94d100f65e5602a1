// Stand-in for the views of the platform's UI toolkit (Tizen.UI): a view keeps its properties and children and
// raises the touch events the host loop delivers. There is no layout engine and no drawing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Tizen.Stubs;

namespace Tizen.UI
{
    public class View : IDisposable, IScreenView
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float DesiredWidth { get; set; }
        public float DesiredHeight { get; set; }
        public Color BackgroundColor { get; set; }
        public Color BorderlineColor { get; set; }
        public CornerRadius CornerRadius { get; set; }
        public float Opacity { get; set; } = 1;
        public float Rotation { get; set; }
        public bool Focusable { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool AccessibilityHidden { get; set; }
        public string AccessibilityValue { get; set; }
        public ResizePolicy WidthResizePolicy { get; set; }
        public Point PivotPoint { get; set; }
        public Point ParentOrigin { get; set; }
        public bool PositionUsesPivotPoint { get; set; }
        public ClippingMode ClippingMode { get; set; }

        public event EventHandler<TouchEventArgs> TouchEvent;

        /// <summary>Raised by a layout engine when the view's size changes; there is none here.</summary>
        public event EventHandler Relayout;

        internal Shadow Shadow { get; private set; }
        internal Size Scale { get; set; } = new(1, 1);
        internal View Parent { get; set; }

        public void SetShadow(Shadow shadow) => Shadow = shadow;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        internal virtual string Caption => null;
        internal virtual string State => IsEnabled ? null : "[disabled]";
        internal virtual IEnumerable<View> Shown => Enumerable.Empty<View>();

        IScreenView IScreenView.ScreenParent => Parent;
        IEnumerable<IScreenView> IScreenView.ScreenChildren => Shown;
        string IScreenView.Caption => Caption;
        string IScreenView.State => State;
        bool IScreenView.Click() => false;

        bool IScreenView.Touch(TouchKind kind)
        {
            var e = new TouchEventArgs(kind);
            TouchEvent?.Invoke(this, e);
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
    }

    /// <summary>A window's layer of top-level views.</summary>
    public class Layer : ViewGroup
    {
        internal Layer()
        {
        }
    }

    /// <summary>Children that know their parent; adding a view takes it from its earlier parent.</summary>
    internal class ViewCollection : Collection<View>
    {
        readonly View owner;

        internal ViewCollection(View owner) => this.owner = owner;

        protected override void InsertItem(int index, View item)
        {
            (item.Parent as ViewGroup)?.Children.Remove(item);
            item.Parent = owner;
            base.InsertItem(Math.Min(index, Count), item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }
}
