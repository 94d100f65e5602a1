/*
 * Builds the rows of the EAP details list. EapInfoSource is an observable collection that a bound
 * view watches, and ShowEapInfo appends one localized title/value row for each of the three fields
 * of the EapItem it was given. EapItem holds those three values as plain settable strings.
 */
using System.Collections.ObjectModel;

namespace SettingWiFi
{
    public class EapInfoSource : ObservableCollection<EapInfoText>
    {
        private WiFi mWifi;
        private EapItem mEapItem;

        public EapInfoSource(WiFi wifi, EapItem item)
        {
            mWifi = wifi;
            mEapItem = item;
        }

        /// <summary>
        /// Each call appends three rows without clearing first, so calling it twice shows every
        /// field twice.
        /// </summary>
        internal void ShowEapInfo()
        {
            Logger.Debug("ShowEapInfo");

            Add(new EapInfoText(ResourceManager.TextResourceManager.GetString("IDS_ST_BUTTON_EAP_METHOD"), mEapItem.Eapmethod, null));
            Add(new EapInfoText(ResourceManager.TextResourceManager.GetString("IDS_ST_BUTTON_PHASE_AUTHENTICATION"), mEapItem.Phaseauthentication, null));
            Add(new EapInfoText(ResourceManager.TextResourceManager.GetString("IDS_ST_BUTTON_USER_CERTIFICATE"), mEapItem.Usercertificate, null));
        }
    }

    public class EapItem
    {
        public EapItem() { Logger.Debug(""); }

        public EapItem(string eapmethod, string phaseauthentication, string usercertificate)
        {
            this.Eapmethod = eapmethod;
            this.Phaseauthentication = phaseauthentication;
            this.Usercertificate = usercertificate;
        }

        public string Eapmethod { get; set; }
        public string Phaseauthentication { get; set; }
        public string Usercertificate { get; set; }
    }
}
