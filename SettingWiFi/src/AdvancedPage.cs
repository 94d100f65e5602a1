/*
 * Builds a page with a back-button app bar and a single "Sort by" row. Clicking the row builds a
 * SortBy page over the shared AP list and pushes it onto the window's default navigator. The
 * constructor only keeps the list, and CreateComponents must run before the page is shown, because
 * it stores the APSource the sort page receives and sets AppBar and Content.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace SettingWiFi
{
    /// <summary>
    /// The "Advanced" page: its row "Sort by" opens the page that sorts the list of networks found.
    /// </summary>
    internal class AdvancedPage : ContentPage
    {
        private List<AP> mApList;
        private APSource mApSource;

        internal AdvancedPage(WiFi wifi, List<AP> apList)
        {
            // Kept by reference, so the sort page works on the same list the caller holds.
            mApList = apList;
        }

        internal void CreateComponents(APSource apSource)
        {
            mApSource = apSource;
            var appBar = new AppBar() { Title = ResourceManager.TextResourceManager.GetString("IDS_ST_BODY_ADVANCED") };
            var appBarStyle = (AppBarStyle)ThemeManager.GetStyle("Tizen.NUI.Components.AppBar");
            var backButton = new Button(appBarStyle.BackButton);
            backButton.Clicked += (s, e) => NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
            appBar.NavigationContent = backButton;

            var sortByItem = new DefaultLinearItem()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Text = ResourceManager.TextResourceManager.GetString("IDS_WIFI_BODY_SORT_BY"),
                IsSelectable = false,
            };
            sortByItem.Clicked += OnSortByClicked;

            View view = new View()
            {
                Layout = new LinearLayout() { LinearOrientation = LinearLayout.Orientation.Vertical },
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
            };
            view.Add(sortByItem);

            AppBar = appBar;
            Content = view;
        }

        private void OnSortByClicked(object sender, ClickedEventArgs e)
        {
            // A new SortBy page is built on each click; earlier ones are not reused.
            var sortBy = new SortBy(mApList);
            sortBy.CreateSortByComponent(mApSource);
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(sortBy);
        }
    }
}
