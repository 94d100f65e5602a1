/*
 * Shows an alert dialog with a masked password field and Cancel and Connect actions, titled with
 * the network's ESSID. CreateComponents must be called with the AP before the page is pushed,
 * because OnConnectClicked reads mAp and mPasswordField. Connect pops the dialog first, then
 * awaits WiFi.Connect, and if the connected AP's name equals this AP's ESSID, it sets the AP's
 * StateInfo to the localized Connected text.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI.Text;

namespace SettingWiFi
{
    /// <summary>
    /// The password dialog of a secured network. Connect closes it and joins the network with the typed password; the
    /// row shows "Connected" once the network is joined, as for an open network.
    /// </summary>
    internal class ConnectPage : DialogPage
    {
        private WiFi mWifi;
        private AP mAp;
        private TextField mPasswordField;

        internal ConnectPage(WiFi wifi)
        {
            mWifi = wifi;
        }

        internal void CreateComponents(AP ap)
        {
            mAp = ap;
            mPasswordField = new TextField
            {
                WidthSpecification = 600,
                PlaceholderText = ResourceManager.TextResourceManager.GetString("IDS_WIFI_HEADER_PASSWORD"),
            };
            // Each typed character stays visible for 1000 ms before it is replaced by '*'.
            mPasswordField.SetHiddenInput(new HiddenInput
            {
                Mode = HiddenInputModeType.ShowLastCharacter,
                SubstituteCharacter = '*',
                ShowLastCharacterDuration = 1000,
            });

            var cancelButton = new Button { Text = ResourceManager.TextResourceManager.GetString("IDS_WIFI_SK_CANCEL") };
            cancelButton.Clicked += (s, e) => NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
            var connectButton = new Button { Text = ResourceManager.TextResourceManager.GetString("IDS_WIFI_BODY_CONNECT") };
            connectButton.Clicked += OnConnectClicked;

            Content = new AlertDialog
            {
                Title = ap.Essid,
                Content = mPasswordField,
                Actions = new View[] { cancelButton, connectButton },
            };
        }

        private async void OnConnectClicked(object sender, ClickedEventArgs e)
        {
            Logger.Debug("Connect " + mAp.Essid);
            // Popped before the await, so the dialog closes at once rather than staying open while
            // the connection is made.
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
            await mWifi.Connect(mAp, mPasswordField.Text);
            // StateInfo changes only when the names match; otherwise the row keeps its earlier
            // text.
            if (mWifi.GetConnectedAP().Equals(mAp.Essid))
            {
                mAp.StateInfo = ResourceManager.TextResourceManager.GetString("IDS_WIFI_SBODY_CONNECTED_M_STATUS");
            }
        }
    }
}
