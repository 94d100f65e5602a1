/*
 * Shows a confirmation dialog while a Wi-Fi Direct connection is in progress, offering Cancel and
 * Stop actions. The constructor builds an AlertDialog with a message and two buttons and makes it
 * the page content. All text comes through ResourceManager.TextResourceManager, so that must be
 * set before the popup is constructed; MainPage sets it in OnCreate. Cancel only removes the page
 * from the default window's navigator. Stop first cancels the connecting peer's connection, if
 * there is one, and then removes the page.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using static Tizen.NUI.LinearLayout;

namespace SettingWiFiDirect
{
    internal class CancelConnectionPopup : DialogPage
    {
        public CancelConnectionPopup()
    :  base()
        {
            Logger.Debug("+");

            CreateComponents();
        }

        internal void CreateComponents()
        {
            // A fixed 200 by 100 vertical stack, centred horizontally, that holds an empty list
            // item above the message text.
            var descripatinLayout = new View()
            {
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Center,
                },
                WidthSpecification = 200,
                HeightSpecification = 100,
            };

            var emptyItem = new DefaultLinearItem();
            descripatinLayout.Add(emptyItem);

            var desciptionText = this.GetText("IDS_WIFI_POP_THIS_WI_FI_DIRECT_CONNECTION_WILL_BE_CANCELLED");
            var description = new TextLabel(desciptionText)
            {
                HorizontalAlignment = HorizontalAlignment.Center,
            };

            descripatinLayout.Add(description);

            var cancelButton = CreateCancelButton();
            var stopButton = CreateStopButton();

            // The actions appear in array order, Cancel before Stop, and each button carries its
            // own click handler wired in its factory method.
            var alertDialog = new AlertDialog
            {
                Title = GetText("IDS_WIFI_HEADER_WI_FI_DIRECT_CONNECTION_ABB"),
                Content = descripatinLayout,
                Actions = new View[] { cancelButton, stopButton },
            };
            // Assigning Content is what puts the dialog on this page; without it the page would
            // show nothing when pushed onto the navigator.
            Content = alertDialog;
        }

        private Button CreateCancelButton()
        {
            var cancelButton = new Button
            {
                Text = GetText("IDS_WIFI_SK_CANCEL"),
                WidthSpecification = 300,
                HeightSpecification = 80,
            };
            cancelButton.Clicked += OnCancelButtonClicked;
            return cancelButton;
        }

        private Button CreateStopButton()
        {
            var stopButton = new Button
            {
                Text = GetText("IDS_WIFI_SK_STOP"),
                WidthSpecification = 300,
                HeightSpecification = 80,
            };

            stopButton.Clicked += OnStopButtonClicked;
            return stopButton;
        }

        private void OnCancelButtonClicked(object sender, Tizen.NUI.Components.ClickedEventArgs e)
        {
            Logger.Debug("+");

            // Closes the popup without touching the connection, so the attempt in progress carries
            // on.
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Remove(this);
        }

        private void OnStopButtonClicked(object source, Tizen.NUI.Components.ClickedEventArgs args)
        {
            Logger.Debug("+");

            // When no connecting peer is returned, nothing is cancelled and the popup still
            // closes.
            Peer connectingPeer = WiFiDirect.GetConnectingPeer();
            if (connectingPeer != null)
            {
                connectingPeer.CancelConnection();
            }

            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Remove(this);
        }

        /// <summary>
        /// Looks up a localized string by its IDS key in the shared gadget resource manager.
        /// </summary>
        private string GetText(string str) => ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString(str);
    }
}
