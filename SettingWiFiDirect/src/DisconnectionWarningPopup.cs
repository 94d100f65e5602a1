/*
 * Shows a confirmation dialog warning that the current Wi-Fi Direct connection will be dropped. OK
 * calls WiFiDirect.DisconnectAll and then closes the dialog, while Cancel only closes it. Unlike
 * the countdown popups, this one has no timer and stays open until a button is pressed. ShowPopup
 * pushes the page onto the default window's navigator, and both buttons pop it through
 * RemovePopup.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace SettingWiFiDirect;

internal class DisconnectionWarningPopup : DialogPage
{
    public DisconnectionWarningPopup()
    {
        Logger.Debug("+");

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
            WidthSpecification = -1,
            HeightSpecification = -2,
        };

        var spacerItem = new DefaultLinearItem();
        content.Add(spacerItem);

        string contentText = GetText("IDS_WIFI_BODY_CURRENT_CONNECTION_WILL_BE_DISCONNECTED_SO_THAT_SCANNING_CAN_START_CONTINUE_Q");
        TextLabel contentTextLabel = new TextLabel(contentText);
        content.Add(contentTextLabel);

        // Extents are ordered start, end, top, bottom, so this adds 20 above and 20 below the text
        // block and none at the sides.
        content.Margin = new Extents(0, 0, 20, 20);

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

    private Button CreateOkButton()
    {
        Button okButton = new Button()
        {
            Text = GetText("IDS_WIFI_SK2_OK"),
            WidthSpecification = 300,
            HeightSpecification = 80,
        };
        okButton.Clicked += OnOkButtonClicked;

        return okButton;
    }

    private void OnCancelButtonClicked(object sender, ClickedEventArgs e)
    {
        Logger.Debug("+");
        RemovePopup();
    }
    private void OnOkButtonClicked(object source, ClickedEventArgs args)
    {
        Logger.Debug("+");
        // The disconnect is requested before the page is popped. Nothing here waits for or checks
        // its result.
        WiFiDirect.DisconnectAll();

        RemovePopup();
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
            // Exceptions from the navigator are logged and swallowed, so the caller gets no sign
            // of failure.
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
}
