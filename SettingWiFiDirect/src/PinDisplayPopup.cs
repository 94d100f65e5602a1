/*
 * Shows the WPS PIN and a countdown bar for whatever remains of a 30-second connection window.
 * PinDisplayRequestPopup opens it after the user allows a request and passes in the seconds still
 * left, so the bar resumes where that dialog stopped. The PIN is read from WiFiDirect once, in the
 * constructor, before the view is built. A one-second timer advances the bar and closes the page
 * when the window runs out or the Wi-Fi Direct state stops being Connecting. Cancel stops the
 * timer and rejects the peer.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.Network.WiFiDirect;

using Progress = global::Tizen.NUI.Components.Progress;

namespace SettingWiFiDirect;

internal class PinDisplayPopup : DialogPage
{
    private const int MaxDuration = 30;
    private Progress mProgress;
    private string mPin;
    private Timer mTimer;
    private Button mCancelButton;
    private int mLeftDuration;
    private Peer mConnectingPeer = null;

    public PinDisplayPopup(Peer connectingPeer, int leftDuration)
    {
        mConnectingPeer = connectingPeer;
        // The PIN is fetched before CreateComponents because the second label formats it into its
        // text.
        mPin = GetPin();
        // This must be set before CreateComponents, where CreateProgressBar derives the bar's
        // starting value from it.
        mLeftDuration = leftDuration;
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
            HeightSpecification = 120,
        };

        var spacerItem = new DefaultLinearItem();
        content.Add(spacerItem);

        string connectPopupText1 = GetText("IDS_WIFI_POP_CONNECT_TO_PS_IN_PD_SECONDS");
        string popupText1 = string.Format(connectPopupText1, mConnectingPeer.Name, MaxDuration);
        var popupTextLabel1 = new TextLabel(popupText1)
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            LineSpacing = 10,
        };

        string connectPopupText2 = GetText("IDS_WIFI_POP_PIN_CODE_PS");
        // The PIN is the only format argument for the second line.
        string popupText2 = string.Format(connectPopupText2, mPin);
        var popupTextLabel2 = new TextLabel(popupText2)
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            LineSpacing = 10,
        };

        CreateProgressBar();

        content.Add(popupTextLabel1);
        content.Add(popupTextLabel2);
        content.Add(mProgress);

        content.Margin = new Extents(0, 0, MaxDuration, MaxDuration);

        CreateCancelButton();

        var alertDialog = new AlertDialog()
        {
            Title = GetText("IDS_WIFI_HEADER_WI_FI_DIRECT_CONNECTION_ABB"),
            Content = content,
            Actions = new View[] { (View)mCancelButton},
        };

        Content = alertDialog;
    }

    private void CreateCancelButton()
    {
        mCancelButton = new Button()
        {
            Text = GetText("IDS_WIFI_SK_CANCEL"),
            WidthSpecification = 250,
            HeightSpecification = 60,
        };
        mCancelButton.Clicked += OnCancelButtonClicked;
    }

    private void OnCancelButtonClicked(object sender, ClickedEventArgs e)
    {
        Logger.Debug("+");

        // The timer is stopped first so no later tick tries to remove the page after the
        // rejection.
        mTimer.Stop();
        string destAddr = mConnectingPeer.Address;
        WiFiDirect.RejectConnection(destAddr);

        RemovePopup();
    }

    private void CreateProgressBar()
    {
        Color color = new Color("#FF6200");

        mProgress = new Progress()
        {
            MinValue = 0.0f,
            MaxValue = MaxDuration,
            CurrentValue = MaxDuration - mLeftDuration,
            TrackColor = Color.LightGrey,
            ProgressColor = color,
        };
        mTimer = new Timer(1000);
        mTimer.Tick += (o, e) => OnTimerTick();
        mTimer.Start();
    }

    private bool OnTimerTick()
    {
        mProgress.CurrentValue++;

        // The page closes at whichever comes first: the bar reaching 30, or WiFiDirect reporting
        // any state other than Connecting. Returning false then stops the timer.
        if (mProgress.CurrentValue == MaxDuration || WiFiDirect.GetState() != WiFiDirectState.Connecting)
        {
            RemovePopup();
            return false;
        }
        return true;
    }

    private string GetText(string str)
    {
        return ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString(str);
    }

    public void ShowPopup()
    {
        Logger.Debug("+");

        try
        {
            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Add(this);
        }
        catch (System.Exception e)
        {
            Logger.Debug("Error in showing popup.." + e.Message);
        }
    }

    private void RemovePopup()
    {
        NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Remove(this);
    }

    private string GetPin()
    {
        // GetWpsPin is called twice, once for the log line and once for the value returned.
        Logger.Debug("Pin : " + WiFiDirect.GetWpsPin());
        return WiFiDirect.GetWpsPin();
    }
}
