// Stand-in for the data binding of the platform's older UI toolkit (Tizen.NUI.Binding): bindable properties whose
// change callback runs on SetValue, a binding context that reaches every child, bindings by property name that
// follow the context's PropertyChanged, and commands.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Tizen.NUI.Binding
{
    public enum BindingMode { OneWay }

    public class BindableProperty
    {
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        BindableProperty()
        {
        }

        internal string PropertyName { get; private init; }
        internal object DefaultValue { get; private init; }
        internal ValidateValueDelegate ValidateValue { get; private init; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; private init; }
        internal BindingPropertyChangingDelegate PropertyChanging { get; private init; }
        internal CoerceValueDelegate CoerceValue { get; private init; }
        internal CreateDefaultValueDelegate DefaultValueCreator { get; private init; }

        /// <summary>
        /// Unlike NUI's BindableProperty.Create, which throws ArgumentNullException for a null
        /// property name, return type or declaring type, this stub checks nothing and ignores
        /// returnType, declaringType and defaultBindingMode.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null) => new()
        {
            PropertyName = propertyName,
            DefaultValue = defaultValue,
            ValidateValue = validateValue,
            PropertyChanged = propertyChanged,
            PropertyChanging = propertyChanging,
            CoerceValue = coerceValue,
            DefaultValueCreator = defaultValueCreator,
        };
    }

    /// <summary>
    /// Unlike NUI's BindableObject, this stub does not implement INotifyPropertyChanged, so
    /// SetValue raises no PropertyChanged event and only the property's own callbacks run.
    /// </summary>
    public class BindableObject
    {
        readonly Dictionary<BindableProperty, object> values = new();
        readonly List<(BindableProperty Property, string Path)> bindings = new();
        object context;
        bool ownContext;

        /// <summary>The object that bindings read; a child without its own takes its parent's.</summary>
        public object BindingContext
        {
            get => context;
            set
            {
                ownContext = true;
                ChangeContext(value);
            }
        }

        public object GetValue(BindableProperty property) =>
            values.TryGetValue(property, out var value) ? value
            : property.DefaultValueCreator != null ? property.DefaultValueCreator(this)
            : property.DefaultValue;

        /// <summary>Stores the value; when it differs from the old one, the property's callbacks run.</summary>
        public void SetValue(BindableProperty property, object value)
        {
            // Coercion runs before validation here, while NUI validates the value first and
            // coerces it after.
            if (property.CoerceValue != null)
                value = property.CoerceValue(this, value);
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
                throw new ArgumentException($"{value} is not a valid {property.PropertyName}");
            object old = GetValue(property);
            if (Equals(old, value))
            {
                values[property] = value;
                return;
            }
            property.PropertyChanging?.Invoke(this, old, value);
            values[property] = value;
            property.PropertyChanged?.Invoke(this, old, value);
        }

        /// <summary>The objects that take this one's binding context.</summary>
        internal virtual IEnumerable<BindableObject> ContextChildren => Array.Empty<BindableObject>();

        /// <summary>Gives a new child this object's context, unless it has its own.</summary>
        internal void Inherit(BindableObject child)
        {
            if (!child.ownContext)
                child.ChangeContext(context);
        }

        internal void AddBinding(BindableProperty property, string path)
        {
            bindings.Add((property, path));
            Apply(property, path);
        }

        void ChangeContext(object value)
        {
            if (context is INotifyPropertyChanged oldSource)
                oldSource.PropertyChanged -= OnSourceChanged;
            context = value;
            if (context is INotifyPropertyChanged newSource)
                newSource.PropertyChanged += OnSourceChanged;
            foreach (var (property, path) in bindings)
                Apply(property, path);
            foreach (var child in ContextChildren)
                Inherit(child);
        }

        void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var (property, path) in bindings)
            {
                if (path == e.PropertyName)
                    Apply(property, path);
            }
        }

        void Apply(BindableProperty property, string path)
        {
            // The path is looked up as a single property name, so a dotted path binds nothing in
            // this stub, while NUI follows it through each object in turn.
            if (context?.GetType().GetProperty(path) is { } source)
                SetValue(property, source.GetValue(context));
        }
    }

    public static class BindableObjectExtensions
    {
        /// <summary>Binds the property to the context's property named by the path, now and on each change.</summary>
        public static void SetBinding(this BindableObject target, BindableProperty property, string path) => target.AddBinding(property, path);
    }

    /// <summary>Makes the view of a list's item.</summary>
    public class DataTemplate
    {
        readonly Func<object> loadTemplate;

        public DataTemplate(Func<object> loadTemplate) => this.loadTemplate = loadTemplate;

        public object CreateContent() => loadTemplate();
    }

    public class Command : ICommand
    {
        readonly Action execute;

        public Command(Action execute) => this.execute = execute;

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute();
    }
}
