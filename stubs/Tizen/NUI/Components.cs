// Stand-in for the controls of the platform's older UI toolkit (Tizen.NUI.Components): buttons that click (a check
// box turns its selection first), dialogs, pages and the navigator that shows its top page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.Stubs;

namespace Tizen.NUI.Components
{
    public class ClickedEventArgs : EventArgs
    {
        internal ClickedEventArgs()
        {
        }
    }

    public class Button : View
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Button));

        /// <summary>The button's icon, one of its own parts, drawn as the button.</summary>
        public ImageView Icon { get; } = new();

        public Button()
        {
            Add(Icon);
        }

        public string Text { get; set; }

        public string IconURL
        {
            get => Icon.ResourceUrl;
            set => Icon.ResourceUrl = value;
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public event EventHandler<ClickedEventArgs> Clicked;

        internal override string Caption => Text ?? Icon.Caption;
        internal override IEnumerable<View> Shown => Enumerable.Empty<View>();

        /// <summary>An enabled button consumes its touches.</summary>
        internal override bool Touch(TouchKind kind) => base.Touch(kind) || IsEnabled;

        internal override bool Click()
        {
            if (IsEnabled)
            {
                OnClick();
                Clicked?.Invoke(this, new ClickedEventArgs());
                Command?.Execute(null);
            }
            return true;
        }

        internal virtual void OnClick()
        {
        }
    }

    public class SelectedChangedEventArgs : EventArgs
    {
        internal SelectedChangedEventArgs(bool isSelected) => IsSelected = isSelected;

        public bool IsSelected { get; }
    }

    public class CheckBox : Button
    {
        bool selected;

        /// <summary>A change raises SelectedChanged.</summary>
        public bool IsSelected
        {
            get => selected;
            set
            {
                if (selected == value)
                    return;
                selected = value;
                SelectedChanged?.Invoke(this, new SelectedChangedEventArgs(value));
            }
        }

        public event EventHandler<SelectedChangedEventArgs> SelectedChanged;

        internal override string State => (IsSelected ? "[on]" : "[off]") + (IsEnabled ? "" : " [disabled]");

        internal override void OnClick() => IsSelected = !IsSelected;
    }

    public class ButtonStyle
    {
        public Selector<Color> BackgroundColor { get; set; }
        public TextLabelStyle Text { get; set; }
        public Vector4 CornerRadius { get; set; }
        public Extents Padding { get; set; }
    }

    /// <summary>A dialog: its title, then its message, content, action content and actions, each a part of it.</summary>
    public class AlertDialog : View
    {
        View message, content, actionContent, actions;

        public string Title { get; set; }

        public string Message
        {
            get => (message as TextLabel)?.Text;
            set => Replace(ref message, new TextLabel { Text = value });
        }

        /// <summary>The dialog's buttons, in a row of its own.</summary>
        public IEnumerable<View> Actions
        {
            get => actions?.Children;
            set
            {
                var row = new View();
                foreach (var action in value)
                    row.Add(action);
                Replace(ref actions, row);
            }
        }

        public View Content
        {
            get => content;
            set => Replace(ref content, value);
        }

        /// <summary>The dialog's buttons, placed below its content; a view taken from elsewhere moves here.</summary>
        public View ActionContent
        {
            get => actionContent;
            set => Replace(ref actionContent, value);
        }

        internal override string Caption => Title;

        void Replace(ref View part, View value)
        {
            if (part != null)
                Remove(part);
            part = value;
            if (value != null)
                Add(value);
        }
    }

    public class Page : View
    {
    }

    public class DialogPage : Page
    {
        View content;

        public bool EnableScrim { get; set; }

        public View Content
        {
            get => content;
            set
            {
                if (content != null)
                    Remove(content);
                content = value;
                if (value != null)
                    Add(value);
            }
        }
    }

    /// <summary>A stack of pages; only the top one shows.</summary>
    public class Navigator : View
    {
        public void Push(Page page) => Add(page);

        public Page Pop()
        {
            var top = Children.LastOrDefault() as Page;
            if (top != null)
                Remove(top);
            return top;
        }

        internal override IEnumerable<View> Shown => Children.TakeLast(1);
    }
}
