// Stand-in for the controls of the platform's older UI toolkit (Tizen.NUI.Components): buttons that click (a
// selectable one, such as a check box, turns its selection first), dialogs, pages, the navigator that shows its top
// page, and lists made from a source of items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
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

        bool selected;

        /// <summary>The button's icon, one of its own parts, drawn as the button.</summary>
        public ImageView Icon { get; } = new();

        public Button()
        {
            Add(Icon);
        }

        public Button(ButtonStyle style) : this()
        {
            IconURL = style.IconUrl;
            ApplyStyle(style);
        }

        public virtual string Text { get; set; }
        public Color TextColor { get; set; }
        public Color BorderlineColor { get; set; }

        /// <summary>A selectable button turns its selection on each click.</summary>
        public bool IsSelectable { get; set; }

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

        /// <summary>Takes what a style says of the button's behaviour; its look is not drawn here.</summary>
        public void ApplyStyle(ViewStyle style)
        {
            if (style is ButtonStyle { IsSelectable: bool selectable })
                IsSelectable = selectable;
        }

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
        internal override string State => IsSelectable ? (IsSelected ? "[on]" : "[off]") + (IsEnabled ? "" : " [disabled]") : base.State;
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
            if (IsSelectable)
                IsSelected = !IsSelected;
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
        public SelectButton() => IsSelectable = true;
    }

    public class CheckBox : SelectButton
    {
        public HorizontalAlignment TextAlignment { get; set; }
    }

    /// <summary>A click selects it; only another button of its group clears it.</summary>
    public class RadioButton : SelectButton
    {
        /// <summary>A copy of the button's style, to change and apply.</summary>
        public ButtonStyle Style => new() { IsSelectable = true, Icon = new ImageViewStyle() };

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

    /// <summary>A bar that fills from its minimum to its maximum; its value stays between the two.</summary>
    public class Progress : View
    {
        float current;

        public float MinValue { get; set; }
        public float MaxValue { get; set; }

        public float CurrentValue
        {
            get => current;
            set => current = Math.Clamp(value, MinValue, MaxValue);
        }

        public Color TrackColor { get; set; }
        public Color ProgressColor { get; set; }

        internal override string State => $"[value {Host.Number(CurrentValue)}]";
    }

    public class Switch : SelectButton
    {
    }

    public class ButtonStyle : ViewStyle
    {
        /// <summary>The icon a button made with this style shows.</summary>
        internal string IconUrl { get; init; }

        public bool? IsSelectable { get; set; }
        public ImageViewStyle Icon { get; set; }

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

    /// <summary>An item of a list: a button that holds views of its own, which show.</summary>
    public class RecyclerViewItem : Button
    {
        internal override IEnumerable<View> Shown => Children.Where(child => child != base.Icon);
    }

    /// <summary>A list row: its icon, its text with its second line below when there is one, and an extra view at its end
    /// (a switch, say). A click on it has the row as sender.</summary>
    public class DefaultLinearItem : RecyclerViewItem
    {
        View icon, extra;

        public DefaultLinearItem()
        {
            Add(Label);
            Add(SubLabel);
        }

        public TextLabel Label { get; } = new();
        public TextLabel SubLabel { get; } = new();

        public override string Text
        {
            get => Label.Text;
            set => Label.Text = value;
        }

        public string SubText
        {
            get => SubLabel.Text;
            set => SubLabel.Text = value;
        }

        public new View Icon
        {
            get => icon;
            set => Replace(ref icon, value, Children.Count);
        }

        public View Extra
        {
            get => extra;
            set => Replace(ref extra, value, Children.Count);
        }

        internal override IEnumerable<View> Shown => new[] { icon, string.IsNullOrEmpty(SubText) ? null : SubLabel, extra }.Where(view => view != null);
    }

    /// <summary>A list's title row, such as a group's header: its text and an icon.</summary>
    public class DefaultTitleItem : RecyclerViewItem
    {
        View icon;

        public DefaultTitleItem() => Add(Label);

        public TextLabel Label { get; } = new();

        public new View Icon
        {
            get => icon;
            set => Replace(ref icon, value, Children.Count);
        }

        internal override string Caption => Label.Text;
        internal override IEnumerable<View> Shown => icon == null ? Enumerable.Empty<View>() : new[] { icon };
    }

    public enum ItemSelectionMode { None, Single }

    public class SelectionChangedEventArgs : EventArgs
    {
        internal SelectionChangedEventArgs(IEnumerable<object> previous, IEnumerable<object> current)
        {
            PreviousSelection = previous;
            CurrentSelection = current;
        }

        public IEnumerable<object> PreviousSelection { get; }
        public IEnumerable<object> CurrentSelection { get; }
    }

    /// <summary>How a list places its items; every list here is a column.</summary>
    public class ItemsLayouter
    {
    }

    public class LinearLayouter : ItemsLayouter
    {
    }

    /// <summary>A list of the items of its source, each a view made by the item template with the item as its binding
    /// context; a grouped source lists each group's items under a header made for the group. The list is made again,
    /// on the main loop, whenever the source or a group changes. Selecting an item (a selectable one, by a click) selects it alone.</summary>
    public class CollectionView : ScrollableBase
    {
        readonly List<INotifyCollectionChanged> watched = new();
        IEnumerable source;
        DataTemplate itemTemplate, groupHeaderTemplate;
        bool grouped, rebuilding;
        object selected;

        public IEnumerable ItemsSource
        {
            get => source;
            set
            {
                source = value;
                Rebuild();
            }
        }

        public DataTemplate ItemTemplate
        {
            get => itemTemplate;
            set
            {
                itemTemplate = value;
                Rebuild();
            }
        }

        public DataTemplate GroupHeaderTemplate
        {
            get => groupHeaderTemplate;
            set
            {
                groupHeaderTemplate = value;
                Rebuild();
            }
        }

        public bool IsGrouped
        {
            get => grouped;
            set
            {
                grouped = value;
                Rebuild();
            }
        }

        public ItemsLayouter ItemsLayouter { get; set; }
        public ItemSelectionMode SelectionMode { get; set; }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>Makes the items again after the work under way, as the layout that makes them would.</summary>
        void Rebuild()
        {
            if (rebuilding)
                return;
            rebuilding = true;
            MainLoop.Instance.Post(() =>
            {
                rebuilding = false;
                Build();
            });
        }

        void Build()
        {
            foreach (var collection in watched)
                collection.CollectionChanged -= OnCollectionChanged;
            watched.Clear();
            RemoveAllChildren();
            Watch(source);
            if (source == null || itemTemplate == null)
                return;
            foreach (var entry in source)
            {
                if (!grouped)
                {
                    AddItem(itemTemplate, entry);
                    continue;
                }
                Watch(entry);
                if (groupHeaderTemplate != null)
                    Add(Make(groupHeaderTemplate, entry));
                foreach (var item in (IEnumerable)entry)
                    AddItem(itemTemplate, item);
            }
        }

        void Watch(object collection)
        {
            if (collection is INotifyCollectionChanged changing)
            {
                changing.CollectionChanged += OnCollectionChanged;
                watched.Add(changing);
            }
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        static View Make(DataTemplate template, object item)
        {
            var view = (View)template.CreateContent();
            view.BindingContext = item;
            return view;
        }

        void AddItem(DataTemplate template, object item)
        {
            var view = Make(template, item);
            Add(view);
            if (view is not Button button)
                return;
            button.IsSelected = Equals(item, selected);
            button.SelectedChanged += (_, e) =>
            {
                if (!e.IsSelected || SelectionMode == ItemSelectionMode.None || Equals(item, selected))
                    return;
                var previous = selected;
                selected = item;
                foreach (var other in Children.OfType<Button>().Where(other => other != button))
                    other.IsSelected = false;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(
                    previous == null ? Array.Empty<object>() : new[] { previous }, new[] { item }));
            };
        }
    }

    public static class NUIWindowExtentions
    {
        public static Navigator GetDefaultNavigator(this Window window) => window.GetDefaultNavigator();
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
