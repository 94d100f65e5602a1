/*
 * Builds a plain page with an app bar titled for adding a Wi-Fi network, a theme-styled back
 * button and an empty vertical content area. CreateComponents must be called after construction to
 * fill in the page, and the back button pops the default navigator.
 */
using SettingCore.Views;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using static SettingWiFi.TextResources;
using Animation = Tizen.NUI.Animation;
using ImageView = Tizen.NUI.BaseComponents.ImageView;

namespace SettingWiFi
{
    internal class MorePage : ContentPage
    {
        private WiFi mWifi;

        internal MorePage(WiFi wifi)
        {
            mWifi = wifi;
        }

        internal void CreateComponents()
        {
            var appbar = new AppBar
            {
                Title = "Add Wi-Fi network",
            };
            // The back button takes the BackButton sub-style of the AppBar theme style.
            var style = (AppBarStyle)ThemeManager.GetStyle("Tizen.NUI.Components.AppBar");
            var backButton = new Button(style.BackButton);
            backButton.Clicked += OnBackClicked;
            appbar.NavigationContent = backButton;

            View view = new View
            {
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Center,
                },
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
            };

            base.AppBar = appbar;
            base.Content = view;
        }

        private void OnBackClicked(object source, ClickedEventArgs args)
        {
            // Pops whatever page is on top of the default window's navigator.
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
        }
    }
}
