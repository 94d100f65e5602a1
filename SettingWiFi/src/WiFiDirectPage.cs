using SettingCore;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace SettingWiFi
{
    /// <summary>
    /// The Wi-Fi Direct settings: the page shows the Wi-Fi Direct gadget, with its title and actions in the app bar;
    /// back ends the gadget.
    /// </summary>
    internal class WiFiDirectPage : ContentPage
    {
        private NUIGadget mGadget;

        internal WiFiDirectPage(WiFi wifi)
        {
        }

        internal void CreateComponents(APSource apSource)
        {
            mGadget = NUIGadgetManager.Add("SettingWiFiDirect", "SettingWiFiDirect.MainPage");
            var gadget = (MenuGadget)mGadget;
            var appBar = new AppBar { Title = gadget.ProvideTitle() };
            var appBarStyle = (AppBarStyle)ThemeManager.GetStyle("Tizen.NUI.Components.AppBar");
            var backButton = new Button(appBarStyle.BackButton);
            backButton.Clicked += OnBackClicked;
            appBar.NavigationContent = backButton;
            foreach (View action in gadget.ProvideMoreActions())
            {
                appBar.Add(action);
            }

            AppBar = appBar;
            Content = mGadget.MainView;
        }

        private void OnBackClicked(object sender, ClickedEventArgs e)
        {
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
            NUIGadgetManager.Remove(mGadget);
        }
    }
}
