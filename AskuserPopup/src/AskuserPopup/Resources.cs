/*
 * Shared colors, button and label styles, and size constants. Colors use RGBA channels from 0 to
 * 1. Each button's pressed color is its normal color with each RGB channel lowered by 0.1, and
 * both buttons share a light gray disabled color, 16-pixel centered text, a corner radius of 8,
 * horizontal padding of Padding (20) and vertical padding of 15. The styles read Padding before
 * its declaration, which works because a const is fixed at compile time. The color fields are
 * static readonly, so they must stay declared above the styles that use them.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace AskuserPopup
{
	internal static class Resources
	{
		public static readonly Color IndianRed = new Color(0.8039f, 0.3608f, 0.3608f, 1.0f);
		public static readonly Color LightGreen = new Color(0.5647f, 0.9333f, 0.5647f, 1.0f);
		public static readonly Color Black = Color.Black;
		public static readonly Color White = Color.White;

		public static readonly Color Blue = Color.Blue;

		public static readonly ButtonStyle AllowButtonStyle = new ButtonStyle()
		{
			BackgroundColor = new Selector<Color>()
			{
				Normal = LightGreen,
				Pressed = new Color(0.4647f, 0.8333f, 0.4647f, 1.0f),
				Disabled = new Color(0.9f, 0.9f, 0.9f, 1.0f)
			},
			Text = new TextLabelStyle
			{
				TextColor = Black,
				PixelSize = 16,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center,
			},
			CornerRadius = new Vector4(8, 8, 8, 8),
			Padding = new Extents((ushort)Resources.Padding, (ushort)Resources.Padding, 15, 15),
		};

		public static readonly ButtonStyle DenyButtonStyle = new ButtonStyle()
		{
			BackgroundColor = new Selector<Color>()
			{
				Normal = IndianRed,
				Pressed = new Color(0.7039f, 0.2608f, 0.2608f, 1.0f),
				Disabled = new Color(0.9f, 0.9f, 0.9f, 1.0f)
			},
			Text = new TextLabelStyle
			{
				TextColor = White,
				PixelSize = 16,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center,
			},
			CornerRadius = new Vector4(8, 8, 8, 8),
			Padding = new Extents((ushort)Resources.Padding, (ushort)Resources.Padding, 15, 15),
		};

		public static readonly TextLabelStyle PrivilegeLabelStyle = new TextLabelStyle
		{
			TextColor = Blue,
			PixelSize = 15,
			HorizontalAlignment = HorizontalAlignment.Begin,
			VerticalAlignment = VerticalAlignment.Center,
			MultiLine = true,
		};

		public const int ButtonWidth = 200;
		public const int ButtonHeight = 60;
		public const int Spacing = 10;
		public const int Padding = 20;
	}
}
