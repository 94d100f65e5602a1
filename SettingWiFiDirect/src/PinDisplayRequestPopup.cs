/*
 * Asks the user whether to allow an incoming Wi-Fi Direct connection request from one peer, with a
 * 30-second countdown bar. The timer starts when the constructor builds the view. On each
 * one-second tick it advances the bar, records the seconds left, and removes the page when the bar
 * reaches 30. Cancel stops the timer and rejects the peer. Allow stops the timer, accepts the
 * peer, removes this page and opens a PinDisplayPopup with the seconds left, so the two dialogs
 * share one 30-second window.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

using Progress = global::Tizen.NUI.Components.Progress;

namespace SettingWiFiDirect;

internal class PinDisplayRequestPopup : DialogPage
{
    private const int MaxDuration = 30;
    private Progress mProgress;
    private Timer mTimer;
    private Button mAllowButton;
    private Button mCancelButton;
    /// <summary>
    /// Kept up to date on every tick so Allow can pass on how many seconds are still left. It is
    /// the whole time until the first tick.
    /// </summary>
    private int mLeftDuration = MaxDuration;
    private Peer mConnectingPeer = null;

    public PinDisplayRequestPopup(Peer connectingPeer)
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
            HeightSpecification = 100,
        };

        var spacerItem = new DefaultLinearItem();
        content.Add(spacerItem);

        string connectPopupText = GetText("IDS_WIFI_BODY_PS_IS_REQUESTING_A_WI_FI_DIRECT_CONNECTION_ALLOW_Q");
        // Only the peer name is formatted in; this text shows no duration.
        string popupText = string.Format(connectPopupText, mConnectingPeer.Name);
        var popupTextLabel = new TextLabel(popupText)
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            LineSpacing = 10,
        };

        // This creates mProgress, which is added just below, and starts the countdown.
        CreateProgressBar();

        content.Add(popupTextLabel);
        content.Add(mProgress);

        content.Margin = new Extents(0, 0, 10, 10);

        CreateCancelButton();
        CreateAllowButton();

        var alertDialog = new AlertDialog()
        {
            Title = GetText("IDS_WIFI_HEADER_WI_FI_DIRECT_CONNECTION_ABB"),
            Content = content,
            Actions = new View[] { (View)mCancelButton, (View)mAllowButton },
        };

        Content = alertDialog;
    }

    private void CreateCancelButton()
    {
        mCancelButton = new Button()
        {
            Text = GetText("IDS_WIFI_SK_CANCEL"),
            WidthSpecification = 300,
            HeightSpecification = 80,
        };
        mCancelButton.Clicked += OnCancelButtonClicked;
    }

    private void CreateAllowButton()
    {
        mAllowButton = new Button()
        {
            Text = GetText("IDS_WIFI_BUTTON_ALLOW"),
            WidthSpecification = 300,
            HeightSpecification = 80,
        };
        mAllowButton.Clicked += OnAllowButtonClicked;
    }

    private void OnCancelButtonClicked(object sender, ClickedEventArgs e)
    {
        Logger.Debug("+");
        mTimer.Stop();
        string destAddr = mConnectingPeer.Address;
        WiFiDirect.RejectConnection(destAddr);

        RemovePopup();
    }

    private void OnAllowButtonClicked(object sender, ClickedEventArgs e)
    {
        Logger.Debug("+");
        // Stopping first means no later tick changes mLeftDuration or removes a page that has
        // already been handed off.
        mTimer.Stop();

        string destAddr = mConnectingPeer.Address;
        WiFiDirect.AcceptConnection(destAddr);

        RemovePopup();

        // For example, pressing Allow after 12 ticks passes 18, so the PIN dialog's bar starts at
        // 12 of 30. Pressing it before the first tick passes the full 30.
        var wifiDirectPinDisplayPopup = new PinDisplayPopup(mConnectingPeer, mLeftDuration);
        wifiDirectPinDisplayPopup.ShowPopup();
    }

    private void CreateProgressBar()
    {
        Color color = new Color("#FF6200");

        mProgress = new Progress()
        {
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

    private bool OnTimerTick()
    {
        mProgress.CurrentValue++;
        // CurrentValue is a float, hence the cast. After tick n it equals n, so this stores 30 -
        // n.
        mLeftDuration = (int)(MaxDuration - mProgress.CurrentValue);

        // After the 30th tick the page closes with no accept or reject call, and returning false
        // stops the timer.
        if (mProgress.CurrentValue == MaxDuration)
        {
            RemovePopup();
            return false;
        }
        return true;
    }

    public void ShowPopup()
    {
        Logger.Debug("+");

        try
        {
            // A navigator exception is only logged, so the caller cannot tell whether the dialog
            // was shown.
            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Add(this);
        }
        catch (System.Exception e)
        {
            Logger.Debug("Error in showing popup..." + e.Message);
        }
    }

    private void RemovePopup()
    {
        NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Remove(this);
    }

    private string GetText(string str)
    {
        // Looks up the display string for a resource ID key through the gadget's resource manager.
        return ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString(str);
    }
}
