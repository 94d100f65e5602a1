/*
 * Holds a titled, observable group of Wi-Fi Direct peers whose Title and IconOpacity setters raise
 * property-change notifications alongside the collection's own change events. Available peers are
 * kept in descending Rssi order, connected peers are placed at the front, and removal matches
 * peers by Address.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using SettingCore;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace SettingWiFiDirect
{
    public class DeviceCollection : ObservableCollection<Peer>
    {
        private string title;
        private float iconOpacity;
        public DeviceCollection(string groupTitle)
        {
            Logger.Debug();
            title = groupTitle;
            iconOpacity = 0f;
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Title"));
            }
        }

        public float IconOpacity
        {
            get { return iconOpacity; }
            set
            {
                iconOpacity = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IconOpacity"));
            }
        }

        internal void AddAvailableDevice(Peer peer)
        {
            if (Count == 0)
            {
                Add(peer);
            }
            else
            {
                bool hasAdded = false;
                // Add peers sorted by 'rssi'
                foreach (var device in this)
                {
                    // The comparison is strict, so a peer ties after existing peers of equal Rssi;
                    // with [-40, -60], a new -50 goes to index 1, while a new -70 matches nothing
                    // and is appended below.
                    if (peer.Rssi > device.Rssi)
                    {
                        int index = IndexOf(device);
                        // Inserting during the foreach works only because the loop breaks
                        // immediately; continuing to enumerate would throw.
                        Insert(index, peer);
                        hasAdded = true;
                        break;
                    }
                }

                if (!hasAdded)
                {
                    Add(peer);
                }
            }
            Logger.Info("Peer (" + peer.Name + ": " + peer.Address + ") added: " + Count);
        }

        internal void RemoveDevice(Peer peer)
        {
            foreach (var device in this)
            {
                // A different Peer instance with the same Address removes the stored one. Only the
                // first match is removed, and no match leaves the list unchanged.
                if (device.Address == peer.Address)
                {
                    Logger.Debug("Peer Removed (" + peer.Name + " : " + peer.Address + ")");
                    Remove(device);
                    break;
                }
            }
        }

        internal void AddConnectedDevice(Peer peer)
        {
            if (Count == 0)
            {
                Add(peer);
            }
            else
            {
                // 'Connected' peers are always at the top
                Insert(0, peer);
            }
            Logger.Info("Peer (" + peer.Name + ": " + peer.Address + ") added: " + Count);
        }
    }
}
