using Tizen.UI.Components.Foundation;
using Tizen.UI.Components.Shared;

namespace Tizen.UI.Components.Material;

/// <summary>
/// Every constructor ends in the two-argument one; omitted values default to a null icon and
/// IconButtonVariables.ActionButton. The attach and detach hooks do nothing unless a subclass
/// overrides them.
/// </summary>
public class ActionButton : IconButton, IAppBarContent
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ActionButton"/>.
	/// </summary>
	public ActionButton() : this(IconButtonVariables.ActionButton)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ActionButton"/> with <see cref="IconButtonVariables"/>.
	/// </summary>
    public ActionButton(IconButtonVariables variables) : this(null, variables)
    {
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="ActionButton"/> with icon location.
	/// </summary>
	public ActionButton(string iconResourceUrl): this(iconResourceUrl, IconButtonVariables.ActionButton)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ActionButton"/> with icon location and <see cref="IconButtonVariables"/>.
	/// </summary>
	public ActionButton(string iconResourceUrl, IconButtonVariables variables) : base(iconResourceUrl, variables)
    {
    }

	/// <inheritdoc/>
	public virtual void OnAttached(AppBar appBar)
	{
	}

	/// <inheritdoc/>
	public virtual void OnDetached(AppBar appBar)
	{
	}

	/// <inheritdoc/>
	public void ApplyUnifiedContentColor(Tizen.UI.Color color)
	{
		// The bar's shared content color becomes the icon's multiplied color, so only the icon is
		// tinted to match the bar.
		IconMultipliedColor = color;
	}
}
