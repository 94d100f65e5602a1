// Stand-in for the icon button of the platform's Material controls (Tizen.UI.Components.Material) and the app bar of
// its Foundation controls: an app bar tells each view put on it that implements IAppBarContent that it is attached
// and gives it the bar's content colour, and tells it when it is taken off.
using System;
using System.Linq;

namespace Tizen.UI.Components.Material
{
    /// <summary>The look of an icon button, such as that of an app bar's action.</summary>
    public class IconButtonVariables
    {
        public static IconButtonVariables ActionButton { get; } = new();
    }

    /// <summary>A button that shows an icon, its pixels multiplied by a colour; it prints as its icon file and that
    /// colour.</summary>
    public class IconButton : Button
    {
        public IconButton(string iconResourceUrl, IconButtonVariables variables)
        {
            IconResourceUrl = iconResourceUrl;
            Variables = variables;
        }

        public string IconResourceUrl { get; set; }
        public IconButtonVariables Variables { get; }
        public Color? IconMultipliedColor { get; set; }

        internal override string Caption => System.IO.Path.GetFileName(IconResourceUrl);
        internal override string State => IconMultipliedColor is { } color ? $"[icon colour #{Byte(color.R):X2}{Byte(color.G):X2}{Byte(color.B):X2}]" : null;

        static int Byte(float channel) => (int)Math.Round(channel * 255);
    }
}

namespace Tizen.UI.Components.Shared
{
    using Tizen.UI.Components.Foundation;

    /// <summary>A view that an app bar holds.</summary>
    public interface IAppBarContent
    {
        void OnAttached(AppBar appBar);

        void OnDetached(AppBar appBar);

        void ApplyUnifiedContentColor(Color color);
    }
}

namespace Tizen.UI.Components.Foundation
{
    using Tizen.UI.Components.Shared;

    /// <summary>A page's title bar, whose content all takes one colour.</summary>
    public class AppBar : ViewGroup
    {
        Color contentColor = new(0.1f, 0.1f, 0.1f, 1);

        public Color ContentColor
        {
            get => contentColor;
            set
            {
                contentColor = value;
                foreach (var content in Children.OfType<IAppBarContent>())
                    content.ApplyUnifiedContentColor(value);
            }
        }

        internal override void OnChildAdded(View child)
        {
            if (child is IAppBarContent content)
            {
                content.OnAttached(this);
                content.ApplyUnifiedContentColor(contentColor);
            }
        }

        internal override void OnChildRemoved(View child) => (child as IAppBarContent)?.OnDetached(this);
    }
}
