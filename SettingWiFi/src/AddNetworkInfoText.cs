/*
 * Holds a title and value pair for display and raises PropertyChanged whenever either is assigned,
 * so bound views refresh; it also stores a caller-supplied string predicate.
 */
using System;
using System.ComponentModel;

namespace SettingWiFi
{
    public class AddNetworkInfoText : INotifyPropertyChanged
    {
        private string mInfoTitle;
        private string mInfoValue;

        public Predicate<string> mUpdater;

        public AddNetworkInfoText(string title, string value, Predicate<string> updater)
        {
            // These go through the properties, but no handler can be attached during construction,
            // so the events raised here reach nobody.
            InfoTitle = title;  
            InfoValue = value;
            mUpdater = updater;
        }

        public string InfoTitle
        {
            get => mInfoTitle;
            set
            {
                mInfoTitle = value;
                // Raised on every assignment, even when the new text equals the old.
                OnPropertyChanged("InfoTitle");
            }
        }

        public string InfoValue
        {
            get => mInfoValue;
            set 
            {
                mInfoValue = value;
                OnPropertyChanged("InfoValue");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
