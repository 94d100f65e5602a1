/*
 * Builds and shows one permission dialog: a message label, a "Don't repeat" check box and Allow
 * and Deny buttons, each wired to a click handler passed in by the caller. The constructor only
 * stores values, and each ShowDialog call creates a new set of views. These views go into an
 * AlertDialog, which is wrapped in a DialogPage and pushed onto the default window's navigator.
 * Closing the dialog is left to the caller, which pops the page from the same navigator.
 */
using System;
using Tizen.NUI;
using Tizen;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;

namespace AskuserPopup
{
	public class AskuserPopupUi
	{
		private string title;
		private string message;

		private EventHandler<ClickedEventArgs> allowClicked;
		private EventHandler<ClickedEventArgs> denyClicked;
		private EventHandler<ClickedEventArgs> dontRepeatClicked;
		/// <summary>
		/// Sets only the check box's starting state; later toggles are not written back here and
		/// reach the caller only through dontRepeatClicked.
		/// </summary>
		private bool dontRepeatCheckecd;

		public AskuserPopupUi(string title, string message, EventHandler<ClickedEventArgs> allowClicked, EventHandler<ClickedEventArgs> denyClicked, EventHandler<ClickedEventArgs> dontRepeatClicked, bool dontRepeatCheckecd)
		{
			this.title = title;
			this.message = message;

			this.allowClicked = allowClicked;
			this.denyClicked = denyClicked;
			this.dontRepeatClicked = dontRepeatClicked;
			this.dontRepeatCheckecd = dontRepeatCheckecd;
		}

		public void ShowDialog()
		{
			View content = new View()
			{
				Layout = new FlexLayout()
				{
					Direction = FlexLayout.FlexDirection.Column,
					Justification = FlexLayout.FlexJustification.SpaceBetween
				},
				WidthSpecification = LayoutParamPolicies.MatchParent,
				HeightSpecification = LayoutParamPolicies.WrapContent
			};

			TextLabel messageView = new TextLabel()
			{
				Text = message,
				MultiLine = true,
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Begin,
				WidthSpecification = LayoutParamPolicies.WrapContent,
				HeightSpecification = LayoutParamPolicies.WrapContent,
				PixelSize = 20.0f
			};

			View actionContent = new View()
			{
				Layout = new LinearLayout()
				{
					LinearOrientation = LinearLayout.Orientation.Vertical,
				},
				WidthSpecification = LayoutParamPolicies.MatchParent,
				HeightSpecification = LayoutParamPolicies.WrapContent
			};

			CheckBox repeatCheckBox = new CheckBox()
			{
				Text = "Don't repeat",
				IsEnabled = true,
				IsSelected = this.dontRepeatCheckecd
			};

			// The handler receives the check box as sender, which the caller reads to learn the
			// new selection.
			repeatCheckBox.Clicked += this.dontRepeatClicked;

			Button allowButton = new Button()
			{
				Text = "Allow",
				IsEnabled = true
			};

			allowButton.Clicked += this.allowClicked;

			Button denyButton = new Button()
			{
				Text = "Deny",
				IsEnabled = true
			};

			denyButton.Clicked += this.denyClicked;

			View panel = new View()
			{
				Layout = new FlexLayout()
				{
					Direction = FlexLayout.FlexDirection.Row,
					Justification = FlexLayout.FlexJustification.SpaceAround,
				},
				WidthSpecification = LayoutParamPolicies.MatchParent,
				HeightSpecification = LayoutParamPolicies.WrapContent
			};

			panel.Add(allowButton);
			panel.Add(denyButton);

			actionContent.Add(repeatCheckBox);
			actionContent.Add(panel);

			content.Add(messageView);
			content.Add(actionContent);

			// actionContent is already a child of content before it is also given to the dialog as
			// ActionContent.
			AlertDialog view = new AlertDialog()
			{
				Title = this.title,
				Content = content,
				WidthSpecification = LayoutParamPolicies.MatchParent,
				HeightSpecification = LayoutParamPolicies.WrapContent,
				ActionContent = actionContent,
			};

			DialogPage page = new DialogPage()
			{
				Content = view,
				EnableScrim = false,
			};
			// Pushing adds the page on top of whatever the navigator holds, so the caller must pop
			// the previous dialog before showing another.
			NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(page);
		}
	}
}
