using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Network.WiFiDirect;

namespace SettingWiFiDirect
{
    /// <summary>
    /// The page's way to the platform's Wi-Fi Direct service, with the devices nearby as Peer rows.
    /// </summary>
    public static class WiFiDirect
    {
        public static event EventHandler<WFDStateChangedEventArgs> WFDStateChanged;
        public static event EventHandler<ConnectionStatusChangedEventArgs> WFDStatusChanged;
        public static event EventHandler<PeerFoundEventArgs> WFDPeerFound;

        static WiFiDirect()
        {
            WiFiDirectManager.StateChanged += (s, e) => WFDStateChanged?.Invoke(null, new WFDStateChangedEventArgs(Enum.Parse<WFDState>(e.State.ToString())));
            WiFiDirectManager.ConnectionStatusChanged += (s, e) => WFDStatusChanged?.Invoke(null, e);
            WiFiDirectManager.PeerFound += (s, e) => WFDPeerFound?.Invoke(null, e);
        }

        /// <summary>
        /// Turns Wi-Fi Direct on; Activated follows as a state change. When it is on already, this only logs.
        /// </summary>
        public static void Activate()
        {
            try
            {
                WiFiDirectManager.Activate();
            }
            catch (InvalidOperationException e)
            {
                Logger.Debug(e.Message);
            }
        }

        public static bool IsDiscoverable() => WiFiDirectManager.IsDiscoverable;

        public static bool StartDiscovery() => WiFiDirectManager.StartDiscovery();

        public static bool StopDiscovery() => WiFiDirectManager.CancelDiscovery();

        public static List<Peer> GetScanResult() => WiFiDirectManager.GetDiscoveredPeers().Select(peer => new Peer(peer)).ToList();

        public static List<Peer> GetConnectedDevices() => WiFiDirectManager.GetConnectedPeers().Select(peer => new Peer(peer)).ToList();

        /// <summary>
        /// The device asking to connect or being connected to, or null.
        /// </summary>
        public static Peer GetConnectingPeer() => WiFiDirectManager.ConnectingPeer is { } peer ? new Peer(peer) : null;

        public static string getDeviceName() => WiFiDirectManager.Name;

        public static WiFiDirectState GetState() => WiFiDirectManager.State;

        public static WiFiDirectWpsType GetWps() => WiFiDirectManager.WpsType;

        public static string GetWpsPin() => WiFiDirectManager.WpsPin;

        /// <summary>
        /// The PIN typed from the other device, for accepting its request.
        /// </summary>
        public static void SetWpsPin(string pin) => WiFiDirectManager.WpsPin = pin;

        public static void AcceptConnection(string address) => WiFiDirectManager.AcceptConnection(address);

        public static void RejectConnection(string address) => WiFiDirectManager.RejectConnection(address);

        public static void DisconnectAll() => WiFiDirectManager.DisconnectAll();
    }

    /// <summary>
    /// Wi-Fi Direct's state, as the page follows it.
    /// </summary>
    public enum WFDState
    {
        Deactivated,
        Activated,
        Discovering,
        Connecting,
        Connected,
    }

    public class WFDStateChangedEventArgs : EventArgs
    {
        internal WFDStateChangedEventArgs(WFDState state)
        {
            State = state;
        }

        public WFDState State { get; }
    }
}
