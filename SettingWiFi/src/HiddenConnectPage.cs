/*
 * Shows a "Find hidden network" dialog with a name field and Cancel and OK actions. OK pops this
 * dialog, builds an AddNetwork page from the kept WiFi, hands it the typed name and the APSource
 * given to CreateComponents, and pushes it. The name dialog is thereby replaced rather than left
 * stacked under the new page.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace SettingWiFi
{
    /// <summary>
    /// The "Find hidden network" dialog: it takes the network's name and opens the Add network page with that name,
    /// where the security and password are chosen and Connect finds and joins the network.
    /// </summary>
    internal class HiddenConnectPage : DialogPage
    {
        private WiFi mWifi;
        private APSource mApSource;
        private TextField mNameField;

        internal HiddenConnectPage(WiFi wifi)
        {
            mWifi = wifi;
        }

        internal void CreateComponents(APSource apSource)
        {
            mApSource = apSource;
            mNameField = new TextField
            {
                WidthSpecification = 600,
                PlaceholderText = ResourceManager.TextResourceManager.GetString("IDS_WIFI_BODY_ENTER_NETWORK_NAME"),
            };

            var cancelButton = new Button { Text = ResourceManager.TextResourceManager.GetString("IDS_WIFI_SK_CANCEL") };
            cancelButton.Clicked += (s, e) => NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
            var okButton = new Button { Text = ResourceManager.TextResourceManager.GetString("IDS_WIFI_SK2_OK") };
            okButton.Clicked += OnOkClicked;

            Content = new AlertDialog
            {
                Title = ResourceManager.TextResourceManager.GetString("IDS_WIFI_BUTTON_FIND_HIDDEN_NETWORK"),
                Content = mNameField,
                Actions = new View[] { cancelButton, okButton },
            };
        }

        private void OnOkClicked(object sender, ClickedEventArgs e)
        {
            var navigator = NUIApplication.GetDefaultWindow().GetDefaultNavigator();
            // Popping before the push means Back from the Add network page skips this dialog.
            navigator.Pop();
            var addNetwork = new AddNetwork(mWifi);
            // The name is handed over before CreateComponents builds the page.
            addNetwork.SetNetworkName(mNameField.Text);
            addNetwork.CreateComponents(mApSource);
            navigator.Push(addNetwork);
        }
    }
}
