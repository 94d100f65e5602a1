/*
 * Holds the display data for one Wi-Fi access point: its name, connection state, security type,
 * signal strength, icon paths and IP/proxy details. Both constructors fill the backing fields
 * first. They then derive three things: the localized status text from the state and security
 * type, a strength bucket from the RSSI level, and theme-dependent icon paths. Essid and StateInfo
 * raise PropertyChanged so a bound view refreshes, and assigning State re-derives StateInfo. The
 * icon paths are computed only in the constructors, so they keep the theme that was active when
 * the object was built.
 */
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using Tizen.NUI;
using System.ComponentModel;
using WiFiState = SettingWiFi.WiFiUtils.WiFiState;

namespace SettingWiFi
{
    public class AP : INotifyPropertyChanged
    {
        private string iconDir;
        /// <summary>
        /// Stays null for open networks, because UpdateWiFiAPInfoIcon assigns it only when the
        /// security type is not None.
        /// </summary>
        private string infoIconDir;
        private string essid;
        private WiFiState state;
        private string stateInfo;
        private WiFiSecurityType secType;
        private bool isWps;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Re-reads the platform theme on every access instead of caching it.
        /// </summary>
        private bool isLightTheme
        {
            get
            {
                return IsLightTheme();
            }
        }

        /// <summary>
        /// Coarse buckets that choose the icon suffix; UNKNOWN is used by the parameterless
        /// constructor and for any RSSI level not matched below.
        /// </summary>
        public enum SignalStrengthIndicator
        {
            EXCELLENT,
            GOOD,
            WEAK,
            VERY_WEAK,
            UNKNOWN
        }

        /// <summary>
        /// Only the Essid and StateInfo setters call this; every other property changes without
        /// notifying listeners.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            Logger.Debug("OnPropertyChanged "+ propertyName);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal bool IsLightTheme()
        {
            return ThemeManager.PlatformThemeId == "org.tizen.default-light-theme";
        }

        /// <summary>
        /// Level0 and Level1 both collapse to VERY_WEAK. For example, Level3 maps to GOOD, which
        /// later selects icon suffix "02".
        /// </summary>
        private SignalStrengthIndicator ConvertToSignalStrength(WiFiRssiLevel wifiRssiLevel)
        {
            Logger.Debug("ConvertToRssiLevel");
            switch (wifiRssiLevel)
            {
                case WiFiRssiLevel.Level4: return SignalStrengthIndicator.EXCELLENT;
                case WiFiRssiLevel.Level3: return SignalStrengthIndicator.GOOD;
                case WiFiRssiLevel.Level2: return SignalStrengthIndicator.WEAK;
                case WiFiRssiLevel.Level0:
                case WiFiRssiLevel.Level1: return SignalStrengthIndicator.VERY_WEAK;
                default: return SignalStrengthIndicator.UNKNOWN;
            }
        }

        private SignalStrengthIndicator signalStrength = SignalStrengthIndicator.UNKNOWN;

        /// <summary>
        /// Builds a placeholder with no handle. Because secType is None and the state is
        /// Disconnected, StateInfo gets the "open" text, the icon ends in "00", and no lock icon is
        /// set.
        /// </summary>
        public AP()
        {
            ApHandle = null;
            essid = "";
            state = WiFiState.Disconnected;
            secType = WiFiSecurityType.None;
            isWps = false;
            Bssid = "";

            StateInfo = GetStateInfo(state);
            signalStrength = SignalStrengthIndicator.UNKNOWN;
            UpdateWiFiAPIcon();
            UpdateWiFiAPInfoIcon();
        }

        /// <summary>
        /// secType and isWps are assigned before State and GetStateInfo run, because the status
        /// text reads them. signalStrength is converted before UpdateWiFiAPIcon, which picks the
        /// icon from it.
        /// </summary>
        public AP(WiFiAP apHandle, string apEssid, WiFiState apState, WiFiSecurityType apSecType, bool apIsWps, string apBssid, WiFiRssiLevel apRssiLevel)
        {
            ApHandle = apHandle;
            essid = apEssid;
            state = apState;
            secType = apSecType;
            isWps = apIsWps;
            State = apState;
            Bssid = apBssid;

            StateInfo = GetStateInfo(state);
            signalStrength = ConvertToSignalStrength(apRssiLevel);
            UpdateWiFiAPIcon();
            UpdateWiFiAPInfoIcon();
        }

        public WiFiAP ApHandle { get; set; }

        public string Essid{
            get{ return essid; }
            set{ essid = value; OnPropertyChanged("Essid"); }
        }
        public WiFiState State
        {
            get { return state; }
            // Re-derives the status text on every assignment, which raises PropertyChanged for
            // "StateInfo"; no change event is raised for "State" itself.
            set { state = value; StateInfo = GetStateInfo(state); }
        }
        /// <summary>
        /// For Disconnected, the checks run in order: None, then Eap, then the WPS flag. So an EAP
        /// network that also supports WPS shows the EAP suffix. Any state not listed returns an
        /// empty string.
        /// </summary>
        private string GetStateInfo(WiFiState state)
        {
            switch ((state))
            {
                case WiFiState.Disconnected:
                    if (secType == WiFiSecurityType.None)
                        return ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_POP_OPEN");
                    else if (secType == WiFiSecurityType.Eap)
                    {
                        return ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BODY_SECURED_ABB_M_WIFI_AP_SUMMARY") + " (" + 
                            ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_EAP") + " )";
                    }
                    else if (isWps)
                    {
                        return ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BODY_SECURED_ABB_M_WIFI_AP_SUMMARY") + " (" + 
                            ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BODY_WPS_AVAILABLE") + " )";
                    }
                    else
                        return ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BODY_SECURED_ABB_M_WIFI_AP_SUMMARY") ;
                case WiFiState.Association:
                case WiFiState.Configuration: return ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_CONNECTING_ING");
                case WiFiState.Connected: return ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_SBODY_CONNECTED_M_STATUS");
                default: return "";
            }
        }
        /// <summary>
        /// Open means the security type is exactly None; every other type counts as secured.
        /// </summary>
        public bool IsAPOpen()
        {
            if (secType == WiFiSecurityType.None)
            {
                return true;
            }
            return false;
        }
        public bool IsEap()
        {
            if (secType == WiFiSecurityType.Eap)
            {
                return true;
            }
            return false;
        }
        public bool IsConnected()
        {
            if (state == WiFiState.Connected)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A full path under the resource directory, fixed when the object is constructed.
        /// </summary>
        public string ImageUrl 
        {
            get
            {
                return iconDir;
            }
        }
        /// <summary>
        /// Null for open networks, since no lock icon is assigned for them.
        /// </summary>
        public string InfoImageUrl
        {
            get
            {
                return infoIconDir;
            }
        }
        public string StateInfo
        {
            get { return stateInfo; }
            set { stateInfo = value; OnPropertyChanged("StateInfo"); }
        }

        /// <summary>
        /// Exposes the enum member name as text, for example "Eap" or "None", rather than a
        /// localized label.
        /// </summary>
        public string SecType
        {
            get { return secType.ToString(); }
        }

        public bool IsWps
        {
            get { return isWps; }
        }

        public SignalStrengthIndicator SignalStrength
        {
            get { return signalStrength; }
        }

        /// <summary>
        /// The icon name is built as prefix, level suffix, then ".png". For example, the light
        /// theme with GOOD gives "wifi-ap_icon_02.png", and the dark theme with EXCELLENT gives
        /// "wifi-ap_icon_dt_03.png". VERY_WEAK has no case of its own, so it falls to the default
        /// "00", the same as UNKNOWN.
        /// </summary>
        private void UpdateWiFiAPIcon()
        {
            string iconFile;
            if (isLightTheme)
            {
                iconFile = "wifi-ap_icon_";
            }
            else
            {
                iconFile = "wifi-ap_icon_dt_";
            }

            switch (signalStrength)
            {
                case SignalStrengthIndicator.EXCELLENT: iconFile += "03"; break;
                case SignalStrengthIndicator.GOOD: iconFile += "02"; break;
                case SignalStrengthIndicator.WEAK: iconFile += "01"; break;
                // UNKNOWN shares the default branch, so unknown and very weak signals show the
                // same icon.
                case SignalStrengthIndicator.UNKNOWN:
                default: iconFile += "00"; break;
            }
            iconFile += ".png";

            string imageUrl = TextResources.Resources.GetPath() 
                + "/images/" + iconFile;
            iconDir = imageUrl;
        }

        /// <summary>
        /// Sets the lock icon only for secured networks; for open ones infoIconDir is left
        /// untouched.
        /// </summary>
        private void UpdateWiFiAPInfoIcon()
        {
            if (secType != WiFiSecurityType.None)
            {
                string iconFile;
                if (isLightTheme)
                {
                    iconFile = "wifi-ap_lock_icon.png";
                }
                else
                {
                    iconFile = "wifi-ap_lock_icon_dt.png";
                }

                string imageUrl = TextResources.Resources.GetPath() + "/images/" + iconFile;
                infoIconDir = imageUrl;
            }
        }

        /// <summary>
        /// Bssid is set by both constructors. The detail fields below are plain auto-properties
        /// with no change notification, and no constructor sets them, so they keep the default
        /// values null, 0 or false.
        /// </summary>
        public string Bssid { get; set; }
        public string IPv4 {  get; set; }
        public string IPv6 { get; set; }
        public string ProxyAddress {  get; set; }
        public int ProxyPort { get; set; }
        public bool StaticIPConfig {  get; set; }
        public string SubnetMask { get; set; }
        public string GatewayAddress { get; set; }
        public string Dns1 {  get; set; }
        public string Dns2 {  get; set; }
        public string NetworkPrefixLength { get; set; }

    }
}
