/*
 * A clickable that centres a single icon on a transparent background. On press it animates the
 * background to half-opaque white, and on release back to transparent. Each handler clears any
 * running animation first, so a quick press and release do not conflict, then defers to the base
 * handling.
 */
using Tizen.UI;
using Tizen.UI.Components;
using Tizen.UI.Layouts;

namespace SystemUI;

class IconButton : Clickable
{
    private Animation _animation;

    public IconButton(ImageView icon)
    {
        _animation = new Animation();
        BackgroundColor = Color.White.WithAlpha(0);

        var content = new AbsoluteLayout();
        content.Children.Add(icon.LayoutBounds(0.5f, 0.5f).LayoutFlags());

        Body = content;
    }

    protected override bool OnPressed(KeyDeviceClass device)
    {
        _animation.Clear();
        _animation.AnimateTo(this, AnimatablePropertyValue.CreateBackgroundColorValue(Color.White.WithAlpha(0.5f)));
        _animation.Play();

        return base.OnPressed(device);
    }

    protected override bool OnReleased(KeyDeviceClass device)
    {
        _animation.Clear();
        _animation.AnimateTo(this, AnimatablePropertyValue.CreateBackgroundColorValue(Color.White.WithAlpha(0)));
        _animation.Play();

        return base.OnReleased(device);
    }
}
