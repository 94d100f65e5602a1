// Stand-in for the controls of the platform's older UI toolkit (Tizen.NUI.Components): buttons that click (a check
// box turns its selection first), dialogs, pages and the navigator that shows its top page.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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

        public Button(ButtonStyle style) : this() => IconURL = style.IconUrl;

        public virtual string Text { get; set; }

        public HorizontalAlignment ItemHorizontalAlignment { get; set; }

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

    /// <summary>A button that is selected or not; a click turns its selection, which raises SelectedChanged.</summary>
    public class SelectButton : Button
    {
        bool selected;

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

    public class CheckBox : SelectButton
    {
    }

    /// <summary>A click selects it; only another button of its group clears it.</summary>
    public class RadioButton : SelectButton
    {
        internal override void OnClick() => IsSelected = true;
    }

    /// <summary>Radio buttons of which one at most is selected: selecting one clears the others.</summary>
    public class RadioButtonGroup
    {
        readonly List<RadioButton> buttons = new();

        public void Add(RadioButton button)
        {
            buttons.Add(button);
            button.SelectedChanged += (_, e) =>
            {
                if (e.IsSelected)
                    buttons.Where(other => other != button).ToList().ForEach(other => other.IsSelected = false);
            };
        }
    }

    public class SliderValueChangedEventArgs : EventArgs
    {
        internal SliderValueChangedEventArgs(float value) => CurrentValue = value;

        public float CurrentValue { get; }
    }

    /// <summary>A value between a minimum and a maximum; the host loop's `slide` moves it as a drag would, which
    /// raises ValueChanged. A value set in code raises nothing.</summary>
    public class Slider : View, IScreenSlider
    {
        float? slideTarget;

        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public float CurrentValue { get; set; }

        public event EventHandler<SliderValueChangedEventArgs> ValueChanged;

        internal override string State => $"[value {Host.Number(CurrentValue)}]" + (IsEnabled ? "" : " [disabled]");

        float? IScreenSlider.SlideTarget
        {
            set => slideTarget = value;
        }

        internal override bool Touch(TouchKind kind)
        {
            if (kind == TouchKind.Motion && slideTarget is float target && IsEnabled)
            {
                CurrentValue = Math.Clamp(target, MinValue, MaxValue);
                ValueChanged?.Invoke(this, new SliderValueChangedEventArgs(CurrentValue));
            }
            return base.Touch(kind) || IsEnabled;
        }
    }

    public class Switch : SelectButton
    {
    }

    public class ButtonStyle : ViewStyle
    {
        /// <summary>The icon a button made with this style shows.</summary>
        internal string IconUrl { get; init; }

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
            set => Replace(ref message, new TextLabel { Text = value }, Children.Count);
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
                Replace(ref actions, row, Children.Count);
            }
        }

        public View Content
        {
            get => content;
            set => Replace(ref content, value, Children.Count);
        }

        /// <summary>The dialog's buttons, placed below its content; a view taken from elsewhere moves here.</summary>
        public View ActionContent
        {
            get => actionContent;
            set => Replace(ref actionContent, value, Children.Count);
        }

        internal override string Caption => Title;
    }

    public class Page : View
    {
    }

    /// <summary>A page with an app bar above its content.</summary>
    public class ContentPage : Page
    {
        View appBar, content;

        public AppBar AppBar
        {
            get => (AppBar)appBar;
            set => Replace(ref appBar, value, 0);
        }

        public View Content
        {
            get => content;
            set => Replace(ref content, value, appBar == null ? 0 : 1);
        }
    }

    /// <summary>A page's title bar. Unless told otherwise it shows a back button that closes its page.</summary>
    public class AppBar : View
    {
        View navigation;
        readonly Button back = new(new ButtonStyle { IconUrl = AppBarStyle.BackIcon });

        public AppBar()
        {
            back.Clicked += (_, _) => FindNavigator()?.Pop();
            NavigationContent = back;
        }

        public string Title { get; set; }

        public bool AutoNavigationContent
        {
            get => navigation == back;
            set => NavigationContent = value ? back : navigation == back ? null : navigation;
        }

        public View NavigationContent
        {
            get => navigation;
            set => Replace(ref navigation, value, 0);
        }

        internal override string Caption => Title;

        Navigator FindNavigator()
        {
            var view = Parent;
            while (view != null && view is not Navigator)
                view = view.Parent;
            return view as Navigator;
        }
    }

    public class AppBarStyle : ViewStyle
    {
        internal const string BackIcon = "/usr/share/icons/navigation/back.png";

        public ButtonStyle BackButton { get; set; }
    }

    /// <summary>A view that scrolls its children; nothing is drawn here, so all of them show.</summary>
    public class ScrollableBase : View
    {
        public enum Direction { Horizontal, Vertical }

        public Direction ScrollingDirection { get; set; }
        public bool HideScrollbar { get; set; }
    }

    /// <summary>A list row: its text, and an extra view at its end (a switch, say). A click on it has the row as sender.</summary>
    public class DefaultLinearItem : Button
    {
        View extra;

        public TextLabel Label { get; } = new();

        public override string Text
        {
            get => Label.Text;
            set => Label.Text = value;
        }

        public string SubText { get; set; }
        public bool IsSelectable { get; set; }

        public View Extra
        {
            get => extra;
            set => Replace(ref extra, value, Children.Count);
        }

        internal override IEnumerable<View> Shown => extra == null ? Enumerable.Empty<View>() : new[] { extra };
    }

    public class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs()
        {
        }
    }

    /// <summary>A choice of one value from a list, numbered from 1. Its values show as items; a tap on one picks it.</summary>
    public class Picker : View
    {
        int current;
        ReadOnlyCollection<string> values = new(new List<string>());

        public int MinValue { get; set; }
        public int MaxValue { get; set; }

        /// <summary>A change raises ValueChanged.</summary>
        public int CurrentValue
        {
            get => current;
            set
            {
                if (current == value)
                    return;
                current = value;
                ValueChanged?.Invoke(this, new ValueChangedEventArgs());
            }
        }

        public ReadOnlyCollection<string> DisplayedValues
        {
            get => values;
            set
            {
                values = value;
                foreach (var item in Children.ToList())
                    Remove(item);
                for (int i = 0; i < value.Count; i++)
                    Add(new PickerItem(this, i + 1, value[i]));
            }
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        internal override string State => $"[value {current}]";

        /// <summary>One of a picker's values.</summary>
        class PickerItem : TextLabel
        {
            readonly Picker picker;
            readonly int number;

            internal PickerItem(Picker picker, int number, string text)
            {
                this.picker = picker;
                this.number = number;
                Text = text;
            }

            internal override string State => picker.CurrentValue == number ? "[on]" : null;

            internal override bool Click()
            {
                picker.CurrentValue = number;
                return true;
            }
        }
    }

    public class DialogPage : Page
    {
        View content;

        public bool EnableScrim { get; set; }

        public View Content
        {
            get => content;
            set => Replace(ref content, value, Children.Count);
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
