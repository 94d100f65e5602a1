// Stand-in for the controls of the platform's UI toolkit (Tizen.UI.Components and its Material set): a clickable
// area, a button, text, a scroll view, a page scaffold and a navigator that shows its top page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Stubs;

namespace Tizen.UI.Components
{
    /// <summary>A view that is pressed, released and clicked; its body is drawn inside it.</summary>
    public class Clickable : View
    {
        View body;

        public View Body
        {
            get => body;
            set
            {
                body = value;
                if (value != null)
                    value.Parent = this;
            }
        }

        public Action<object, InputEventArgs> ClickedCommand { get; set; }

        protected virtual bool OnPressed(KeyDeviceClass device) => true;

        protected virtual bool OnReleased(KeyDeviceClass device) => true;

        internal override IEnumerable<View> Shown => body == null ? Enumerable.Empty<View>() : new[] { body };

        /// <summary>Consumes its touches: down presses it, up releases it.</summary>
        internal override bool Touch(TouchKind kind, float x, float y)
        {
            base.Touch(kind, x, y);
            if (kind == TouchKind.Down)
                OnPressed(KeyDeviceClass.Touch);
            else if (kind == TouchKind.Up)
                OnReleased(KeyDeviceClass.Touch);
            return true;
        }

        internal override bool Click()
        {
            if (IsEnabled)
                ClickedCommand?.Invoke(this, new InputEventArgs());
            return true;
        }
    }

    /// <summary>A stack of pages; only the top one shows.</summary>
    public class Navigator : ViewGroup
    {
        public Task PushAsync(View page)
        {
            Add(page);
            return Task.CompletedTask;
        }

        internal override IEnumerable<View> Shown => Children.TakeLast(1);
    }
}

namespace Tizen.UI.Components.Material
{
    public static class MaterialIcon
    {
        public const string ArrowBack = "/usr/share/icons/material/arrow_back.png";
        public const string Home = "/usr/share/icons/material/home.png";
        public const string MoreVertical = "/usr/share/icons/material/more_vert.png";
    }

    public class Button : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public float FontSize { get; set; }

        public event EventHandler<InputEventArgs> Clicked;

        internal override string Caption => Text;

        /// <summary>An enabled button consumes its touches.</summary>
        internal override bool Touch(TouchKind kind, float x, float y) => base.Touch(kind, x, y) || IsEnabled;

        internal override bool Click()
        {
            if (IsEnabled)
                Clicked?.Invoke(this, new InputEventArgs());
            return true;
        }
    }

    /// <summary>A page with one content view.</summary>
    public class Scaffold : ViewGroup
    {
        public View Content
        {
            get => Children.FirstOrDefault();
            set
            {
                Children.Clear();
                if (value != null)
                    Add(value);
            }
        }
    }
}
