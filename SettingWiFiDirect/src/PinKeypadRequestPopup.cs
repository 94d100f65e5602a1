/*
 * Builds an incoming-request dialog in the constructor: a message naming the peer, a PIN field,
 * and a Progress bar that a one-second Timer advances from 0 to MaxDuration. OK stops the timer,
 * hands the typed PIN to WiFiDirect and accepts the peer's address. Cancel stops the timer and
 * rejects the address. Both then remove the page from the default navigator. If neither is
 * pressed, the thirtieth tick removes the page without accepting or rejecting. The timer runs from
 * construction, so the countdown starts before ShowPopup adds the page.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

using Progress = global::Tizen.NUI.Components.Progress;

namespace SettingWiFiDirect;

/// <summary>
/// An incoming request when this device types the PIN: OK accepts the request with the PIN that the other device
/// shows, Cancel rejects it. After MaxDuration seconds the dialog closes.
/// </summary>
internal class PinKeypadRequestPopup : DialogPage
{
    /// <summary>
    /// Also the progress maximum, so with one tick a second the bar fills just as the timeout
    /// fires.
    /// </summary>
    private const int MaxDuration = 30;
    private Progress mProgress;
    private Timer mTimer;
    private TextField mPinField;
    private Peer mConnectingPeer = null;

    public PinKeypadRequestPopup(Peer connectingPeer)
    {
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
            HeightSpecification = 120,
        };

        // string.Format puts the peer's Name where the localized text has {0}.
        string popupText = string.Format(GetText("IDS_WIFI_POP_ENTER_THE_PIN_SHOWN_ON_PS_TO_CONNECT"), mConnectingPeer.Name);
        var popupTextLabel = new TextLabel(popupText)
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            LineSpacing = 10,
        };
        mPinField = new TextField()
        {
            WidthSpecification = 200,
            PlaceholderText = GetText("IDS_WIFI_HEADER_PIN"),
        };

        mProgress = new Progress()
        {
            MinValue = 0.0f,
            MaxValue = MaxDuration,
            CurrentValue = 0,
            TrackColor = Color.LightGrey,
            ProgressColor = new Color("#FF6200"),
        };
        // The interval is in milliseconds, so 1000 gives one tick a second.
        mTimer = new Timer(1000);
        // The tick handler's bool keeps the timer running when true and stops it when false.
        mTimer.Tick += (o, e) => OnTimerTick();
        mTimer.Start();

        content.Add(popupTextLabel);
        content.Add(mPinField);
        content.Add(mProgress);

        var cancelButton = new Button()
        {
            Text = GetText("IDS_WIFI_SK_CANCEL"),
            WidthSpecification = 300,
            HeightSpecification = 80,
        };
        cancelButton.Clicked += OnCancelButtonClicked;
        var okButton = new Button()
        {
            Text = GetText("IDS_WIFI_SK2_OK"),
            WidthSpecification = 300,
            HeightSpecification = 80,
        };
        okButton.Clicked += OnOkButtonClicked;

        Content = new AlertDialog()
        {
            Title = GetText("IDS_WIFI_HEADER_WI_FI_DIRECT_CONNECTION_ABB"),
            Content = content,
            Actions = new View[] { cancelButton, okButton },
        };
    }

    private void OnCancelButtonClicked(object sender, ClickedEventArgs e)
    {
        Logger.Debug("+");
        mTimer.Stop();
        WiFiDirect.RejectConnection(mConnectingPeer.Address);
        RemovePopup();
    }

    private void OnOkButtonClicked(object sender, ClickedEventArgs e)
    {
        Logger.Debug("+");
        mTimer.Stop();
        // The PIN goes to WiFiDirect before the request is accepted.
        WiFiDirect.SetWpsPin(mPinField.Text);
        WiFiDirect.AcceptConnection(mConnectingPeer.Address);
        RemovePopup();
    }

    private bool OnTimerTick()
    {
        // After 30 ticks the float CurrentValue is exactly 30, because small whole numbers add
        // exactly in float, so the == test is met.
        mProgress.CurrentValue++;
        if (mProgress.CurrentValue == MaxDuration)
        {
            RemovePopup();
            // False stops the timer, so no tick runs after the page is removed.
            return false;
        }
        return true;
    }

    public void ShowPopup()
    {
        Logger.Debug("+");
        NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Add(this);
    }

    private void RemovePopup()
    {
        NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Remove(this);
    }

    private string GetText(string str)
    {
        return ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString(str);
    }
}
