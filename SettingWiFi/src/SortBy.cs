/*
 * Builds a Sort by page with two rows, alphabetical and signal strength, and each tap asks the
 * shared APSource to reorder the given AP list. The list comes in through the constructor and the
 * source through CreateSortByComponent, which must run before either row is tapped. The labels and
 * the app bar title are read through ResourceManager.TextResourceManager, so a MainPage must
 * already be registered there.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using SettingCore.Views;
using static Tizen.NUI.Animation;
namespace SettingWiFi
{
    public class SortBy : ContentPage
    {
        APSource mApSource;
        /// <summary>
        /// Kept as given; the sorting itself is left to APSource.
        /// </summary>
        private List<AP> mApList;

        public SortBy(List<AP> apList)
        {
            mApList = apList;
        }

        internal void CreateSortByComponent(APSource apSource)
        {
            mApSource = apSource;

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

            DefaultLinearItem sortByAlpha = new DefaultLinearItem
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_ALPHABETICAL"),
                IsSelectable = false,
            };
            sortByAlpha.Clicked += OnSortByAlphabetClicked;
            sortByAlpha.SubLabel.HorizontalAlignment = HorizontalAlignment.Begin;

            view.Add(sortByAlpha);

            DefaultLinearItem sortyByStrength = new DefaultLinearItem
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_SIGNAL_STRENGTH"),
                IsSelectable = false,
            };
            sortyByStrength.Clicked += OnSortByStrengthClicked;

            view.Add(sortByAlpha);
            view.Add(sortyByStrength);

            AppBar = CreateAppBar(ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_SORT_BY"));
            Content = view;
        }

        /// <summary>
        /// The app bar's automatic navigation content is turned off and replaced by a BackButton
        /// that pops the default navigator.
        /// </summary>
        protected virtual AppBar CreateAppBar(string title)
        {
            var appBar = new AppBar
            {
                Title = title,
                AutoNavigationContent = false,
            };
            var viewStyle = ThemeManager.GetStyle("Tizen.NUI.Components.AppBar");
            var backButton = new BackButton();
            backButton.Clicked += (o, e) =>
            {
                NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
            };
            appBar.NavigationContent = backButton;

            return appBar;
        }

        /// <summary>
        /// Passes the stored list rather than a fresh scan, so the sort works on the list handed in
        /// at construction.
        /// </summary>
        void OnSortByAlphabetClicked(object obj, ClickedEventArgs arg)
        {
            mApSource.SortScanListByAlphabet(mApList);
        }

        void OnSortByStrengthClicked(object obj, ClickedEventArgs arg)
        {
            mApSource.SortScanListByStrength(mApList);
        }
    }
}
