using System.Collections.Generic;
using System.ComponentModel;

namespace SharePanel.Common
{
    /// <summary>
    /// Base of the models and view models: a property set through SetProperty tells the bound views
    /// when its value changes.
    /// </summary>
    class PropertyNotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
