// Stand-in for the views of the Settings app's library (SettingCore.Views): a row with a switch (a tap on the row
// turns it), a row of text that clicks, a row with a radio button, the back button, and the shown dialog.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace SettingCore.Views
{
    /// <summary>A row's caption, with its second line below it when there is one.</summary>
    public abstract class ListItem : View
    {
        readonly string caption;
        readonly TextLabel second = new();

        protected ListItem(string primaryText, string secondaryText)
        {
            caption = primaryText;
            SecondaryText = secondaryText;
        }

        /// <summary>The second line; none shows while it is empty.</summary>
        public string SecondaryText
        {
            get => second.Text;
            set
            {
                second.Text = value;
                if (string.IsNullOrEmpty(value))
                    Remove(second);
                else if (second.Parent != this)
                    Add(second);
            }
        }

        internal override string Caption => caption;
    }

    public class SwitchListItem : ListItem
    {
        public SwitchListItem(string primaryText, string secondaryText, bool isSelected) : base(primaryText, secondaryText)
        {
            Switch = new Switch { IsSelected = isSelected };
            Add(Switch);
        }

        public Switch Switch { get; }

        internal override bool Click()
        {
            if (IsEnabled)
                Switch.IsSelected = !Switch.IsSelected;
            return true;
        }
    }

    public class TextListItem : ListItem
    {
        TextListItem(string primaryText, string secondaryText) : base(primaryText, secondaryText)
        {
        }

        public event EventHandler<ClickedEventArgs> Clicked;

        /// <summary>A row with its value, such as a chosen setting, as its second line.</summary>
        public static TextListItem CreatePrimaryTextItemWithSecondaryText(string primaryText, string secondaryText) => new(primaryText, secondaryText);

        /// <summary>A row with an explanation as its second line.</summary>
        public static TextListItem CreatePrimaryTextItemWithSubText(string primaryText, string subText) => new(primaryText, subText);

        internal override bool Click()
        {
            if (IsEnabled)
                Clicked?.Invoke(this, null);
            return true;
        }
    }

    /// <summary>A row with a radio button; a tap on the row selects it.</summary>
    public class RadioButtonListItem : ListItem
    {
        public RadioButtonListItem(string text) : base(text, null) => Add(RadioButton);

        public RadioButton RadioButton { get; } = new();

        internal override bool Click()
        {
            if (IsEnabled && RadioButton.IsEnabled)
                RadioButton.IsSelected = true;
            return true;
        }
    }
}

namespace SettingCore.Views
{
    /// <summary>An app bar's back button; what it does is the page's to say.</summary>
    public class BackButton : Button
    {
        public BackButton() : base(new ButtonStyle { IconUrl = AppBarStyle.BackIcon })
        {
        }
    }

    /// <summary>A view of the Settings app's own look, told when it is selected.</summary>
    public class BaseComponent : View
    {
        public virtual void OnChangeSelected(bool selected)
        {
        }
    }

    /// <summary>A colour for each state of a view.</summary>
    public class ThemeColor
    {
        public ThemeColor(Color normal, Color selected, Color pressed, Color disabled)
        {
            Normal = normal;
            Selected = selected;
            Pressed = pressed;
            Disabled = disabled;
        }

        public Color Normal { get; }
        public Color Selected { get; }
        public Color Pressed { get; }
        public Color Disabled { get; }
    }

    public static class RoundedDialogPage
    {
        /// <summary>Shows the dialog over the pages; popping the navigator closes it.</summary>
        public static void ShowDialog(DialogPage page) => NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(page);
    }
}
