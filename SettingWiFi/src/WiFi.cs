using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using WiFiState = SettingWiFi.WiFiUtils.WiFiState;

namespace SettingWiFi
{
    /// <summary>
    /// The pages' way to the platform's Wi-Fi service: the radio, scans, connections and the configuration of each
    /// access point, with the access points as AP rows.
    /// </summary>
    public class WiFi
    {
        /// <summary>
        /// Raised when an access point's connection state changes.
        /// </summary>
        public event EventHandler<SettingWiFi.WiFiStateChangedEventArgs> WiFiStateChangedEventArgs;

        public WiFi()
        {
            WiFiManager.ConnectionStateChanged += (s, e) =>
                WiFiStateChangedEventArgs?.Invoke(this, new SettingWiFi.WiFiStateChangedEventArgs(e.AP, WiFiUtils.ToWiFiState(e.State)));
        }

        public Task Activate() => WiFiManager.ActivateAsync();

        public Task Deactivate() => WiFiManager.DeactivateAsync();

        public bool IsActive() => WiFiManager.IsActive;

        public Task Scan() => WiFiManager.ScanAsync();

        public List<AP> GetScanResult() => WiFiManager.GetFoundAPs().Select(ToAP).ToList();

        public Task ScanSpecificAP(string essid) => WiFiManager.ScanSpecificAPAsync(essid);

        public List<AP> GetSpecificScanResult() => WiFiManager.GetFoundSpecificAPs().Select(ToAP).ToList();

        /// <summary>
        /// Connects with the passphrase, or with the one remembered when it is empty; a failure is only logged.
        /// </summary>
        public async Task Connect(AP ap, string passphrase)
        {
            if (!string.IsNullOrEmpty(passphrase))
            {
                ap.ApHandle.SecurityInformation.SetPassphrase(passphrase);
            }
            try
            {
                await ap.ApHandle.ConnectAsync();
            }
            catch (Exception e)
            {
                Logger.Error($"Fail to connect {ap.Essid}: {e.Message}");
            }
        }

        /// <summary>
        /// The ESSID of the connected access point, or "" when there is none.
        /// </summary>
        public string GetConnectedAP() => WiFiManager.GetConnectedAP()?.NetworkInformation.Essid ?? "";

        /// <summary>
        /// Takes the access point's configuration from the platform into the AP, dropping edits not given back.
        /// </summary>
        public void SyncAPObjectState(AP ap)
        {
            ap.ApHandle.Refresh();
            var network = ap.ApHandle.NetworkInformation;
            var address = network.IPv4Setting;
            ap.Bssid = network.Bssid;
            ap.StaticIPConfig = address.IPConfigType == IPConfigType.Static;
            ap.IPv4 = address.IP;
            ap.SubnetMask = address.SubnetMask;
            ap.GatewayAddress = address.Gateway;
            ap.NetworkPrefixLength = address.PrefixLength.ToString();
            ap.Dns1 = address.Dns1;
            ap.Dns2 = address.Dns2;
            // The platform keeps the proxy as "host:port".
            var proxy = network.ProxyAddress.Split(':');
            ap.ProxyAddress = proxy[0];
            ap.ProxyPort = proxy.Length > 1 && int.TryParse(proxy[1], out int port) ? port : 0;
        }

        public void UpdateIpConfigMethod(AP ap, bool isStatic) =>
            ap.ApHandle.NetworkInformation.IPv4Setting.IPConfigType = isStatic ? IPConfigType.Static : IPConfigType.Dynamic;

        public void UpdateIPAddress(AP ap, string address) => ap.ApHandle.NetworkInformation.IPv4Setting.IP = address;

        public void UpdateSubnetMask(AP ap, string mask) => ap.ApHandle.NetworkInformation.IPv4Setting.SubnetMask = mask;

        public void UpdateGatewayAddress(AP ap, string address) => ap.ApHandle.NetworkInformation.IPv4Setting.Gateway = address;

        /// <summary>
        /// A length that is not a number is left as it was.
        /// </summary>
        public void UpdateNetworkPrefixLength(AP ap, string length)
        {
            if (int.TryParse(length, out int value))
            {
                ap.ApHandle.NetworkInformation.IPv4Setting.PrefixLength = value;
            }
        }

        public void UpdateDns1(AP ap, string address) => ap.ApHandle.NetworkInformation.IPv4Setting.Dns1 = address;

        public void UpdateDns2(AP ap, string address) => ap.ApHandle.NetworkInformation.IPv4Setting.Dns2 = address;

        /// <summary>
        /// The proxy as "host:port".
        /// </summary>
        public void UpdateProxy(AP ap, string proxy) => ap.ApHandle.NetworkInformation.ProxyAddress = proxy;

        /// <summary>
        /// Gives the platform the configuration set by the Update calls before it.
        /// </summary>
        public void UpdateApInfo(AP ap) => ap.ApHandle.Update();

        public Task Forget(AP ap) => ap.ApHandle.ForgetAsync();

        private AP ToAP(WiFiAP handle)
        {
            var network = handle.NetworkInformation;
            var security = handle.SecurityInformation;
            var ap = new AP(handle, network.Essid, WiFiUtils.ToWiFiState(network.ConnectionState), security.SecurityType,
                security.IsWpsSupported, network.Bssid, network.RssiLevel);
            SyncAPObjectState(ap);
            return ap;
        }
    }

    public class WiFiStateChangedEventArgs : EventArgs
    {
        internal WiFiStateChangedEventArgs(WiFiAP apHandle, WiFiState state)
        {
            ApHandle = apHandle;
            State = state;
        }

        public WiFiAP ApHandle { get; }
        public WiFiState State { get; }
    }

    public static class WiFiUtils
    {
        /// <summary>
        /// An access point's connection state, as its row shows it.
        /// </summary>
        public enum WiFiState
        {
            Disconnected,
            Association,
            Configuration,
            Connected,
        }

        internal static WiFiState ToWiFiState(WiFiConnectionState state) => Enum.Parse<WiFiState>(state.ToString());
    }
}
