/*
 * Holds the label and value rows that describe a network being added, built from a shared
 * AddNetworkItem. The show methods only append, so a caller such as the input page clears the
 * collection before calling one of them. ShowNetworkInfo adds two or three rows and
 * ShowAdvancedInfo adds two, and because the collection is observable, each append notifies any
 * bound view.
 */
using System.Collections.ObjectModel;

namespace SettingWiFi
{
    public class AddNetworkInfoSource : ObservableCollection<AddNetworkInfoText>
    {
        private WiFi mWifi;
        private AddNetworkItem mNetworkItem;

        public AddNetworkInfoSource(WiFi wifi, AddNetworkItem item)
        {
            mWifi = wifi;
            mNetworkItem = item;
        }

        internal void ShowNetworkInfo()
        {
            Logger.Debug("ShowNetworkInfo");
            // Row values are read from the item at call time, so the rows are a snapshot that must
            // be rebuilt after the item changes.
            this.Add(new AddNetworkInfoText(ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_NETWORK_NAME"),
                mNetworkItem.NetworkName, null));
            this.Add(new AddNetworkInfoText(ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BUTTON_SECURITY_ABB"),
                mNetworkItem.SecurityType, null));
            // The password row appears unless the security type is the option "None", and it
            // always shows a fixed mask rather than the stored password.
            if (mNetworkItem.SecurityType != "None")
            {
                // A null SecurityType, as left by the parameterless constructor, also differs from
                // None and so shows this row.
                this.Add(new AddNetworkInfoText(ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_HEADER_PASSWORD"), "*****", null));
            }
        }

        internal void ShowAdvancedInfo()
        {
            Logger.Debug("ShowAdvancedInfo");
            this.Add(new AddNetworkInfoText(ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_IP_SETTINGS"),
                mNetworkItem.IPSettings, null));
            this.Add(new AddNetworkInfoText(ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_PROXY"),
                mNetworkItem.ProxyType, null));
        }

    }

    /// <summary>
    /// Plain property bag shared by the input pages and the info source. Every value is a string,
    /// including addresses and prefix length, and nothing is validated.
    /// </summary>
    public class AddNetworkItem
    {
        /// <summary>
        /// Leaves every property null.
        /// </summary>
        public AddNetworkItem()
        {
            Logger.Debug("");
        }
        /// <summary>
        /// Sets only the three choice fields that the radio dialogs preselect from, leaving the
        /// rest null.
        /// </summary>
        public AddNetworkItem(string security, string ip, string proxy)
        {
            SecurityType = security;
            IPSettings = ip;
            ProxyType = proxy;
        }

        public string NetworkName { get; set; }

        public string SecurityType { get; set; }

        public string IPSettings { get; set; }

        public string Password { get; set; }

        public string ProxyType { get; set; }

        public string IPv4 { get; set; }

        public string GatewayAddress { get; set; }

        public string Dns1 { get; set; }

        public string Dns2 { get; set; }

        public string NetworkPrefixLength { get; set; }
    }


}
