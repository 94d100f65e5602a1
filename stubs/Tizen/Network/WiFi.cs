// Stand-in for the platform's Wi-Fi service as its managed API (Tizen.Network.WiFi) sees it: the radio's state and
// the access points in range start from stubs/data/wifi.json. Activation, scans (a second of the loop's clock),
// connecting (checking the passphrase; an EAP network is refused), forgetting and a committed configuration are
// printed as "[wifi] ...", and each connection state an access point takes is announced through
// ConnectionStateChanged on the main loop. The host command "wifi ESSID STATE" is a change the service reports on its
// own, such as a network dropping.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Network.Connection;
using Tizen.Stubs;

namespace Tizen.Network.WiFi
{
    public enum WiFiSecurityType { None, Wep, WpaPsk, Wpa2Psk, Eap }

    public enum WiFiRssiLevel { Level0, Level1, Level2, Level3, Level4 }

    public enum WiFiConnectionState { Disconnected, Association, Configuration, Connected }

    public static class WiFiManager
    {
        internal class Data
        {
            public bool Active { get; set; }
            public List<WiFiAP.Data> AccessPoints { get; set; }
        }

        static readonly Data data = StubData.Load<Data>("wifi.json");
        static readonly List<WiFiAP> inRange = data.AccessPoints.Select(ap => new WiFiAP(ap)).ToList();
        static List<WiFiAP> specific = new();

        public static bool IsActive => data.Active;

        public static event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        public static Task ActivateAsync() => Turn(true);

        /// <summary>Turning the radio off drops the connection.</summary>
        public static Task DeactivateAsync() => Turn(false);

        /// <summary>Finds the access points in range that announce their name, and the hidden ones remembered.</summary>
        public static Task ScanAsync()
        {
            Host.Report("wifi", "scan");
            return Later(1000, () => { });
        }

        /// <summary>Finds the access points of that name, hidden ones too.</summary>
        public static Task ScanSpecificAPAsync(string essid)
        {
            Host.Report("wifi", $"scan for {essid}");
            return Later(1000, () => specific = inRange.Where(ap => ap.Saved.Essid == essid).ToList());
        }

        public static IEnumerable<WiFiAP> GetFoundAPs() => inRange.Where(ap => !ap.Saved.Hidden || ap.Saved.Saved).ToList();

        public static IEnumerable<WiFiAP> GetFoundSpecificAPs() => specific;

        /// <summary>The access point the device is connected to, or null.</summary>
        public static WiFiAP GetConnectedAP() => inRange.FirstOrDefault(ap => ap.Saved.ConnectionState == WiFiConnectionState.Connected);

        /// <summary>"wifi ESSID STATE": the service reports that access point in that state.</summary>
        internal static Action ParseCommand(string[] words)
        {
            var ap = words.Length == 2 ? inRange.FirstOrDefault(a => a.Saved.Essid == words[0]) : null;
            if (ap == null || !Enum.TryParse(words[1], true, out WiFiConnectionState state))
                throw new FormatException("usage: wifi ESSID STATE, such as wifi Home disconnected");
            return () => Change(ap, state);
        }

        /// <summary>An access point takes a state; a newly connected one ends the other connection.</summary>
        internal static void Change(WiFiAP ap, WiFiConnectionState state)
        {
            if (state == WiFiConnectionState.Connected && GetConnectedAP() is { } other && other != ap)
                Change(other, WiFiConnectionState.Disconnected);
            ap.Saved.ConnectionState = ap.NetworkInformation.ConnectionState = state;
            ConnectionStateChanged?.Invoke(null, new ConnectionStateChangedEventArgs(state, ap));
        }

        static Task Turn(bool on)
        {
            return Later(0, () =>
            {
                data.Active = on;
                Host.Report("wifi", on ? "activated" : "deactivated");
                if (!on && GetConnectedAP() is { } connected)
                    Change(connected, WiFiConnectionState.Disconnected);
            });
        }

        /// <summary>Does the work on the main loop, <paramref name="ms"/> from now or at once, then completes.</summary>
        internal static Task Later(int ms, Action work)
        {
            var done = new TaskCompletionSource();
            void Run()
            {
                try
                {
                    work();
                    done.SetResult();
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }
            if (ms > 0)
                MainLoop.Instance.Schedule(done, ms, Run);
            else
                MainLoop.Instance.Post(Run);
            return done.Task;
        }
    }

    public class ConnectionStateChangedEventArgs : EventArgs
    {
        internal ConnectionStateChangedEventArgs(WiFiConnectionState state, WiFiAP ap)
        {
            State = state;
            AP = ap;
        }

        public WiFiConnectionState State { get; }
        public WiFiAP AP { get; }
    }

    /// <summary>An access point in range. Its network information is the app's copy: changes made to it reach the
    /// service with Update, and Refresh takes the service's again.</summary>
    public class WiFiAP
    {
        internal class Data : AddressInformation
        {
            public string Essid { get; set; }
            public string Bssid { get; set; }
            public WiFiRssiLevel RssiLevel { get; set; }
            public WiFiSecurityType Security { get; set; }
            public bool Wps { get; set; }
            public string Passphrase { get; set; }
            public bool Saved { get; set; }
            public bool Hidden { get; set; }
            public bool Connected { get; set; }
            public string Proxy { get; set; } = "";
            internal WiFiConnectionState ConnectionState { get; set; }
        }

        string passphrase;

        internal WiFiAP(Data saved)
        {
            Saved = saved;
            saved.ConnectionState = saved.Connected ? WiFiConnectionState.Connected : WiFiConnectionState.Disconnected;
            Refresh();
        }

        /// <summary>The service's own record of the access point.</summary>
        internal Data Saved { get; }

        public WiFiNetwork NetworkInformation { get; private set; }

        public WiFiSecurity SecurityInformation { get; private set; }

        public void Refresh()
        {
            NetworkInformation = new WiFiNetwork(Saved);
            SecurityInformation = new WiFiSecurity(Saved, value => passphrase = value);
        }

        /// <summary>Connects with the passphrase given, or the one remembered; a secured network fails without its
        /// passphrase, and an EAP one always (the service holds no credentials for it).</summary>
        public Task ConnectAsync()
        {
            Host.Report("wifi", $"connect {Saved.Essid}");
            return WiFiManager.Later(0, () =>
            {
                WiFiManager.Change(this, WiFiConnectionState.Association);
                string key = passphrase ?? (Saved.Saved ? Saved.Passphrase : null);
                if (Saved.Security != WiFiSecurityType.None && (Saved.Security == WiFiSecurityType.Eap || key == null || key != Saved.Passphrase))
                {
                    WiFiManager.Change(this, WiFiConnectionState.Disconnected);
                    Host.Report("wifi", $"{Saved.Essid}: wrong passphrase");
                    throw new InvalidOperationException($"{Saved.Essid}: wrong passphrase");
                }
                Saved.Saved = true;
                WiFiManager.Change(this, WiFiConnectionState.Configuration);
                WiFiManager.Change(this, WiFiConnectionState.Connected);
                Host.Report("wifi", $"connected to {Saved.Essid}");
            });
        }

        /// <summary>Forgets the remembered passphrase and configuration, ending the connection to it.</summary>
        public Task ForgetAsync()
        {
            Host.Report("wifi", $"forget {Saved.Essid}");
            return WiFiManager.Later(0, () =>
            {
                Saved.Saved = false;
                passphrase = null;
                if (Saved.ConnectionState != WiFiConnectionState.Disconnected)
                    WiFiManager.Change(this, WiFiConnectionState.Disconnected);
            });
        }

        /// <summary>Gives the service the address configuration and proxy of the app's copy.</summary>
        public void Update()
        {
            var info = NetworkInformation;
            Saved.CopyFrom(info.IPv4Setting);
            Saved.Proxy = info.ProxyAddress;
            Host.Report("wifi", $"update {Saved.Essid}: {Saved.IPConfigType.ToString().ToLowerInvariant()}, ip {Saved.IP}, " +
                $"subnet mask {Saved.SubnetMask}, gateway {Saved.Gateway}, prefix length {Saved.PrefixLength}, " +
                $"dns {Saved.Dns1} {Saved.Dns2}, proxy {Saved.Proxy}");
        }
    }

    public class WiFiNetwork
    {
        internal WiFiNetwork(WiFiAP.Data saved)
        {
            Essid = saved.Essid;
            Bssid = saved.Bssid;
            RssiLevel = saved.RssiLevel;
            ConnectionState = saved.ConnectionState;
            IPv4Setting = new AddressInformation();
            IPv4Setting.CopyFrom(saved);
            ProxyAddress = saved.Proxy;
        }

        public string Essid { get; }
        public string Bssid { get; }
        public WiFiRssiLevel RssiLevel { get; }
        public WiFiConnectionState ConnectionState { get; internal set; }
        public AddressInformation IPv4Setting { get; }

        /// <summary>"host:port", or empty for none.</summary>
        public string ProxyAddress { get; set; }
    }

    public class WiFiSecurity
    {
        readonly Action<string> setPassphrase;

        internal WiFiSecurity(WiFiAP.Data saved, Action<string> setPassphrase)
        {
            SecurityType = saved.Security;
            IsWpsSupported = saved.Wps;
            this.setPassphrase = setPassphrase;
        }

        public WiFiSecurityType SecurityType { get; }
        public bool IsWpsSupported { get; }

        /// <summary>The passphrase the next connection uses.</summary>
        public void SetPassphrase(string passphrase) => setPassphrase(passphrase);
    }
}

namespace Tizen.Network.Connection
{
    public enum IPConfigType { Dynamic, Static }

    /// <summary>A network's IPv4 configuration.</summary>
    public class AddressInformation
    {
        public IPConfigType IPConfigType { get; set; }
        public string IP { get; set; } = "";
        public string SubnetMask { get; set; } = "";
        public string Gateway { get; set; } = "";
        public int PrefixLength { get; set; }
        public string Dns1 { get; set; } = "";
        public string Dns2 { get; set; } = "";

        internal void CopyFrom(AddressInformation other)
        {
            IPConfigType = other.IPConfigType;
            IP = other.IP;
            SubnetMask = other.SubnetMask;
            Gateway = other.Gateway;
            PrefixLength = other.PrefixLength;
            Dns1 = other.Dns1;
            Dns2 = other.Dns2;
        }
    }
}
