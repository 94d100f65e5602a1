/*
 * Holds a title and value pair for display, raising PropertyChanged with the property's name on
 * each assignment so bound views refresh, and keeps a caller-supplied string predicate in a public
 * field.
 */
using System;
using System.ComponentModel;
using Tizen.Network.WiFi;

namespace SettingWiFi
{
    public class EapInfoText : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The property setters fire PropertyChanged here too, but no handler can be subscribed yet
        /// during construction.
        /// </summary>
        public EapInfoText(string title, string value, Predicate<string> updater)
        {
            InfoTitle = title;
            InfoValue = value;
            mUpdater = updater;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        private string mInfoTitle;
        public string InfoTitle
        {
            get
            {
                return mInfoTitle;
            }

            set
            {
                mInfoTitle = value;
                // Raised on every assignment, even when the new value equals the old one.
                OnPropertyChanged("InfoTitle");
            }
        }

        private string mInfoValue;
        public string InfoValue
        {
            get
            {
                return mInfoValue;
            }

            set
            {
                mInfoValue = value;
                OnPropertyChanged("InfoValue");
            }
        }

        public Predicate<string> mUpdater;
    }
}
