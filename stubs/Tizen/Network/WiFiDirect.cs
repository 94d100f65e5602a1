// Stand-in for the platform's Wi-Fi Direct service as its managed API (Tizen.Network.WiFiDirect) sees it: the
// device's name, WPS type and PIN and the devices nearby start from stubs/data/wifi-direct.json. Activation,
// discovery (it finds the devices nearby, and ends after 30 s of the loop's clock unless stopped), connecting,
// answering a request and disconnecting are printed as "[wifi-direct] ...", and each change reaches the app as an
// event on the main loop. The host command "wifidirect ..." plays the other devices: one comes near and is found,
// one asks to connect, one completes the connection it was asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Tizen.Stubs;

namespace Tizen.Network.WiFiDirect
{
    public enum WiFiDirectState { Deactivated, Activated, Discovering, Connecting, Connected }

    public enum WiFiDirectWpsType { Pbc, PinDisplay, PinKeypad }

    public enum WiFiDirectConnectionState { ConnectionRequest }

    public class StateChangedEventArgs : EventArgs
    {
        internal StateChangedEventArgs(WiFiDirectState state) => State = state;

        public WiFiDirectState State { get; }
    }

    public class PeerFoundEventArgs : EventArgs
    {
        internal PeerFoundEventArgs(WiFiDirectPeer peer) => Peer = peer;

        public WiFiDirectPeer Peer { get; }
    }

    public class ConnectionStatusChangedEventArgs : EventArgs
    {
        internal ConnectionStatusChangedEventArgs(WiFiDirectConnectionState state, WiFiDirectPeer peer)
        {
            ConnectionState = state;
            Peer = peer;
        }

        public WiFiDirectConnectionState ConnectionState { get; }
        public WiFiDirectPeer Peer { get; }
    }

    public static class WiFiDirectManager
    {
        internal class Data
        {
            public string Name { get; set; }
            public WiFiDirectWpsType WpsType { get; set; }
            public string Pin { get; set; }
            public bool Discoverable { get; set; }
            public List<WiFiDirectPeer> Peers { get; set; }
        }

        const int DiscoveryTime = 30_000;
        static readonly Data data = StubData.Load<Data>("wifi-direct.json");
        static readonly object discovery = new();
        static readonly List<WiFiDirectPeer> found = new();
        static readonly List<WiFiDirectPeer> connected = new();

        public static WiFiDirectState State { get; private set; }
        public static bool IsDiscoverable => data.Discoverable;
        public static string Name => data.Name;
        public static WiFiDirectWpsType WpsType => data.WpsType;

        /// <summary>The PIN of this device's connections: the one it shows, or the one typed from the other device.</summary>
        public static string WpsPin
        {
            get => data.Pin;
            set => data.Pin = value;
        }

        /// <summary>The device that asked to connect, or that this one is connecting to; null for none.</summary>
        public static WiFiDirectPeer ConnectingPeer { get; private set; }

        public static event EventHandler<StateChangedEventArgs> StateChanged;
        public static event EventHandler<PeerFoundEventArgs> PeerFound;
        public static event EventHandler<ConnectionStatusChangedEventArgs> ConnectionStatusChanged;

        public static void Activate()
        {
            if (State != WiFiDirectState.Deactivated)
                throw new InvalidOperationException("Wi-Fi Direct is already on");
            Host.Report("wifi-direct", "activated");
            Change(WiFiDirectState.Activated);
        }

        /// <summary>Finds the devices nearby, one event each; false unless Wi-Fi Direct is on and idle.</summary>
        public static bool StartDiscovery()
        {
            if (State != WiFiDirectState.Activated)
                return false;
            Host.Report("wifi-direct", "discovery started");
            found.Clear();
            Change(WiFiDirectState.Discovering);
            foreach (var peer in data.Peers)
                Find(peer);
            MainLoop.Instance.Schedule(discovery, DiscoveryTime, () => Change(WiFiDirectState.Activated));
            return true;
        }

        public static bool CancelDiscovery()
        {
            if (State != WiFiDirectState.Discovering)
                return false;
            Host.Report("wifi-direct", "discovery stopped");
            Change(WiFiDirectState.Activated);
            return true;
        }

        public static IEnumerable<WiFiDirectPeer> GetDiscoveredPeers() => found.ToList();

        public static IEnumerable<WiFiDirectPeer> GetConnectedPeers() => connected.ToList();

        /// <summary>Accepts the request of that device: a push button or a PIN typed here connects at once (a wrong PIN
        /// fails); a PIN shown here waits for the other device to type it.</summary>
        public static void AcceptConnection(string macAddress)
        {
            var peer = Requesting(macAddress);
            Host.Report("wifi-direct", $"accept {peer.Name}");
            if (WpsType == WiFiDirectWpsType.PinKeypad && WpsPin != peer.Pin)
            {
                Host.Report("wifi-direct", $"{peer.Name}: wrong PIN");
                End();
                return;
            }
            Change(WiFiDirectState.Connecting);
            if (WpsType != WiFiDirectWpsType.PinDisplay)
                Complete();
        }

        public static void RejectConnection(string macAddress)
        {
            Host.Report("wifi-direct", $"reject {Requesting(macAddress).Name}");
            End();
        }

        public static void DisconnectAll()
        {
            Host.Report("wifi-direct", "disconnect all");
            connected.Clear();
            Change(WiFiDirectState.Activated);
        }

        /// <summary>"wifidirect found NAME MAC RSSI": a device comes near, found if discovery runs; "wifidirect request
        /// NAME": a device nearby asks to connect; "wifidirect connected": the other device completes the connection.</summary>
        internal static Action ParseCommand(string[] words)
        {
            switch (words)
            {
                case ["found", var name, var mac, var rssi] when int.TryParse(rssi, out int level):
                    return () =>
                    {
                        // One device a MAC address: a device known already is reported anew.
                        var peer = data.Peers.FirstOrDefault(p => p.MacAddress == mac);
                        if (peer == null)
                            data.Peers.Add(peer = new WiFiDirectPeer { MacAddress = mac });
                        peer.Name = name;
                        peer.Rssi = level;
                        if (State == WiFiDirectState.Discovering)
                            Find(peer);
                    };
                case ["request", var name] when data.Peers.FirstOrDefault(p => p.Name == name) is { } peer:
                    return () =>
                    {
                        ConnectingPeer = peer;
                        Post(() => ConnectionStatusChanged?.Invoke(null, new ConnectionStatusChangedEventArgs(WiFiDirectConnectionState.ConnectionRequest, peer)));
                    };
                case ["connected"]:
                    return () =>
                    {
                        if (State == WiFiDirectState.Connecting)
                            Complete();
                    };
                default:
                    throw new FormatException("usage: wifidirect found NAME MAC RSSI | request NAME | connected");
            }
        }

        internal static void Connect(WiFiDirectPeer peer)
        {
            Host.Report("wifi-direct", $"connect {peer.Name}");
            ConnectingPeer = peer;
            Change(WiFiDirectState.Connecting);
        }

        internal static void Disconnect(WiFiDirectPeer peer)
        {
            Host.Report("wifi-direct", $"disconnect {peer.Name}");
            connected.Remove(peer);
            if (connected.Count == 0)
                Change(WiFiDirectState.Activated);
        }

        internal static void CancelConnection(WiFiDirectPeer peer)
        {
            Host.Report("wifi-direct", $"cancel connection {peer.Name}");
            End();
        }

        internal static bool IsConnected(WiFiDirectPeer peer) => connected.Contains(peer);

        static WiFiDirectPeer Requesting(string macAddress) => ConnectingPeer?.MacAddress == macAddress
            ? ConnectingPeer
            : throw new InvalidOperationException($"no connection with {macAddress} is pending");

        static void Find(WiFiDirectPeer peer)
        {
            if (!found.Contains(peer))
                found.Add(peer);
            Post(() => PeerFound?.Invoke(null, new PeerFoundEventArgs(peer)));
        }

        static void Complete()
        {
            var peer = ConnectingPeer;
            ConnectingPeer = null;
            connected.Add(peer);
            Host.Report("wifi-direct", $"connected to {peer.Name}");
            Change(WiFiDirectState.Connected);
        }

        /// <summary>No connection is pending any more.</summary>
        static void End()
        {
            ConnectingPeer = null;
            if (State == WiFiDirectState.Connecting)
                Change(connected.Count > 0 ? WiFiDirectState.Connected : WiFiDirectState.Activated);
        }

        /// <summary>Any other state ends a discovery.</summary>
        static void Change(WiFiDirectState state)
        {
            if (state == State)
                return;
            if (state != WiFiDirectState.Discovering)
                MainLoop.Instance.Cancel(discovery);
            State = state;
            Post(() => StateChanged?.Invoke(null, new StateChangedEventArgs(state)));
        }

        static void Post(Action raise) => MainLoop.Instance.Post(raise);
    }

    /// <summary>A device nearby.</summary>
    public class WiFiDirectPeer
    {
        [JsonInclude]
        public string Name { get; internal set; }
        public string MacAddress { get; init; }

        /// <summary>The signal strength in dBm: the higher, the stronger.</summary>
        [JsonInclude]
        public int Rssi { get; internal set; }

        /// <summary>The PIN this device shows for its connections.</summary>
        [JsonInclude]
        internal string Pin { get; init; }

        public bool IsConnected => WiFiDirectManager.IsConnected(this);

        public void Connect() => WiFiDirectManager.Connect(this);

        public void Disconnect() => WiFiDirectManager.Disconnect(this);

        public void CancelConnection() => WiFiDirectManager.CancelConnection(this);
    }
}
