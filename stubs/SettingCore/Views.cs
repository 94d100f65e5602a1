// Stand-in for the list rows of the Settings app's library (SettingCore.Views): a row with a switch (a tap on the
// row turns it), a row of text that clicks, and a row with a radio button.
using System;
using System.Collections.Generic;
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
