/*
 * Shows a dialog that asks the user to accept or reject a Wi-Fi Direct connection with one peer
 * within 120 seconds. The constructor stores the peer and builds the whole view at once. Building
 * the progress bar also starts a one-second timer, so the countdown runs from construction, not
 * from ShowPopup. Each tick advances the bar, and at 120 the page removes itself from the default
 * window's navigator. OK or Cancel stops the timer, calls AcceptConnection or RejectConnection
 * with the peer's address, and removes the page.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

using Progress = global::Tizen.NUI.Components.Progress;

namespace SettingWiFiDirect;

internal class ConnectionPopup : DialogPage
{
    private Timer mTimer;
    private Progress mProgress;
    /// <summary>
    /// Countdown length in seconds. The timer fires once per second, so the bar's max value is also
    /// the number of ticks before the dialog times out.
    /// </summary>
    private const int MaxDuration = 120;
    private Peer mConnectingPeer = null;

    public ConnectionPopup(Peer connectingPeer)
    {
        // The peer is stored without a null check, and CreateComponents dereferences it straight
        // away, so callers must pass a non-null peer.
        mConnectingPeer = connectingPeer;
        CreateComponents();
    }
    internal void CreateComponents()
    {
        var content = new View()
        {
            Layout = new LinearLayout
            {
                LinearOrientation = LinearLayout.Orientation.Vertical,
                HorizontalAlignment = HorizontalAlignment.Center,
            },
            WidthSpecification = 200,
            HeightSpecification = 100,
        };

        var spacerItem = new DefaultLinearItem();
        content.Add(spacerItem);

        int maxDuration = MaxDuration;
        string connectPopupText = GetText("IDS_WIFI_POP_CONNECT_TO_PS_IN_PD_SECONDS");
        // The peer name and the 120-second limit are the two format arguments, in that order.
        string popupText = string.Format(connectPopupText, mConnectingPeer.Name, maxDuration);
        var popupTextLabel = new TextLabel(popupText)
        {
            HorizontalAlignment = HorizontalAlignment.Center,
        };

        // This must run before mProgress is added below, because this call is what creates the
        // bar. It also starts the timer.
        CreateProgressBar();

        content.Add(popupTextLabel);
        content.Add(mProgress);

        var cancelbutton = CreateCancelButton();
        var okButton = CreateOkButton();

        var alertDialog = new AlertDialog()
        {
            Title = GetText("IDS_WIFI_HEADER_WI_FI_DIRECT_CONNECTION_ABB"),
            Content = content,
            Actions = new View[] { (View)cancelbutton, (View)okButton },
        };

        Content = alertDialog;
    }

    /// <summary>
    /// Returning true keeps the NUI timer running and false stops it. CurrentValue goes 0, 1, 2 and
    /// so on, so after the 120th tick it equals 120 and the page closes without accepting or
    /// rejecting.
    /// </summary>
    private bool OnTimerTick()
    {
        mProgress.CurrentValue++;

        if (mProgress.CurrentValue == MaxDuration)
        {
            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Remove(this);
            return false;
        }
        return true;
    }

    private void OnCancelButtonClicked(object sender, ClickedEventArgs e)
    {
        Logger.Debug("+");
        // The timer is stopped before the page is removed so it does not keep ticking against a
        // closed dialog.
        mTimer.Stop();
        string destAddr = mConnectingPeer.Address;
        WiFiDirect.RejectConnection(destAddr);

        NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Remove(this);
    }

    private Button CreateOkButton()
    {
        Button okButton = new Button()
        {
            Text = GetText("IDS_WIFI_SK2_OK"),
            WidthSpecification = 300,
            HeightSpecification = 80,
        };
        okButton.Clicked += OnOkConfirmed;

        return okButton;
    }

    private Button CreateCancelButton()
    {
        Button cancelButton = new Button()
        {
            Text = GetText("IDS_WIFI_SK_CANCEL"),
            WidthSpecification = 300,
            HeightSpecification = 80,
        };
        cancelButton.Clicked += OnCancelButtonClicked;

        return cancelButton;
    }

    private void CreateProgressBar(){

        Color color = new Color("#FF6200");

        mProgress = new Progress() {
            MinValue = 0.0f,
            MaxValue = MaxDuration,
            CurrentValue = 0,
            TrackColor = Color.LightGrey,
            ProgressColor = color,
        };
        mTimer = new Timer(1000);
        mTimer.Tick += (o, e) => OnTimerTick();
        mTimer.Start();
    }

    private void OnOkConfirmed(object source, ClickedEventArgs args)
    {
        Logger.Debug("+");
        mTimer.Stop();

        string destAddr = mConnectingPeer.Address;
        WiFiDirect.AcceptConnection(destAddr);

        NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Remove(this);
    }

    private string GetText(string str)
    {
        // Looks up the display string for a resource ID key through the gadget's resource manager.
        return ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString(str);
    }

    public void ShowPopup()
    {
        Logger.Debug("+");

        try
        {
            // Any exception from the navigator is only logged, so the caller cannot tell whether
            // the dialog appeared.
            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Add(this);
        }
        catch (System.Exception e)
        {
            Logger.Debug("Error in showing popup.." + e.Message);
        }
    }
}
