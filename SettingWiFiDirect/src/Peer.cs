using System.ComponentModel;
using Tizen.Network.WiFiDirect;

namespace SettingWiFiDirect
{
    /// <summary>
    /// A device nearby, as a row of the list: its name, its state and its icon.
    /// </summary>
    public class Peer : INotifyPropertyChanged
    {
        private readonly WiFiDirectPeer mPeer;
        private string mStateInfo;

        public event PropertyChangedEventHandler PropertyChanged;

        public Peer(WiFiDirectPeer peer)
        {
            mPeer = peer;
            mStateInfo = GetText(peer.IsConnected ? "IDS_WIFI_SBODY_CONNECTED_M_STATUS" : "IDS_WIFI_BODY_AVAILABLE");
        }

        public string Name => mPeer.Name;

        public string Address => mPeer.MacAddress;

        public int Rssi => mPeer.Rssi;

        public string StateInfo
        {
            get => mStateInfo;
            set
            {
                mStateInfo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StateInfo)));
            }
        }

        public string ImageUrl => TextResources.Resources.GetPath() +
            (mPeer.IsConnected ? "/images/wifi_direct_peer_connected.png" : "/images/wifi_direct_peer.png");

        public bool IsConnected() => mPeer.IsConnected;

        /// <summary>
        /// Asks the device to connect; the row shows it connecting until the list is shown again.
        /// </summary>
        public void Connect()
        {
            mPeer.Connect();
            StateInfo = GetText("IDS_WIFI_BODY_CONNECTING_ING");
        }

        public void Disconnect() => mPeer.Disconnect();

        public void CancelConnection() => mPeer.CancelConnection();

        private static string GetText(string id) => ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString(id);
    }
}
