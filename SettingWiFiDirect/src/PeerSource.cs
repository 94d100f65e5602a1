using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SettingWiFiDirect
{
    /// <summary>
    /// The list's source: one group of the devices nearby, strongest signal first, under the scanning spinner.
    /// </summary>
    public class PeerSource : ObservableCollection<DeviceCollection>
    {
        private readonly DeviceCollection mPeers;

        public PeerSource()
        {
            mPeers = new DeviceCollection(ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_HEADER_AVAILABLE_DEVICES_ABB"));
            Add(mPeers);
        }

        public void ClearList()
        {
            mPeers.Clear();
        }

        /// <summary>
        /// A device already listed is not listed again.
        /// </summary>
        public void AddPeer(Peer peer)
        {
            if (!mPeers.Any(device => device.Address == peer.Address))
            {
                mPeers.AddAvailableDevice(peer);
            }
        }

        public void SetScanningState(bool isScanning)
        {
            mPeers.IconOpacity = isScanning ? 1.0f : 0.0f;
        }

        public void ShowDiscoveredPeers(List<Peer> peers)
        {
            ShowPeers(peers, new List<Peer>());
        }

        /// <summary>
        /// The connected devices on top, then the others found.
        /// </summary>
        public void ShowPeers(List<Peer> remotePeers, List<Peer> connectedPeers)
        {
            mPeers.Clear();
            foreach (var peer in remotePeers.Where(peer => !connectedPeers.Any(connected => connected.Address == peer.Address)))
            {
                mPeers.AddAvailableDevice(peer);
            }
            foreach (var peer in connectedPeers)
            {
                mPeers.AddConnectedDevice(peer);
            }
        }
    }
}
