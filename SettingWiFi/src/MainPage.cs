/*
 * Builds the main Wi-Fi settings page: a switch header, a grouped list of scanned access points
 * bound to an APSource, and an add-network button. It also supplies a scan action and a more-menu
 * whose entries depend on whether Wi-Fi is on. The constructor registers the page as the shared
 * ResourceManager.TextResourceManager, which this page and the pages it creates read strings
 * through, and then starts a first scan. Toggling the switch activates or deactivates Wi-Fi
 * through the WiFi wrapper, then rescans or clears the list and adds or removes menu entries to
 * match. ProvideMoreMenu and ProvideMoreActions must have run before the switch is toggled, since
 * the toggle edits the menu list and the scan button they create.
 */
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using SettingCore;
using SettingCore.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using static SettingWiFi.TextResources;
using static Tizen.NUI.Animation;
using System.Collections;
using Tizen.Network.WiFi;
using ImageView = Tizen.NUI.BaseComponents.ImageView;

namespace SettingWiFi
{
    public class MainPage : MainMenuGadget
    {
        /// <summary>
        /// Wrapper handed to every sub-page created here, so they all share one instance; its
        /// state-change event feeds the list source.
        /// </summary>
        private WiFi mWifi;
        /// <summary>
        /// Grouped source bound to mScanList; scan results, per-AP state changes and the group
        /// title all go through it.
        /// </summary>
        private APSource mApSource;
        private CollectionView mScanList;
        private Button mScanButton;
        private Button mAddNetwork;
        private List<MoreMenuItem> mMenus;
        /// <summary>
        /// Result of the last completed scan, stored by ScanAP; null until a scan has finished, and
        /// passed as is to AdvancedPage.
        /// </summary>
        private List<AP> mApList;
        /// <summary>
        /// Kept as fields so UpdateMoreMenuItems can insert or remove these same instances when
        /// Wi-Fi is toggled.
        /// </summary>
        private MoreMenuItem mHiddenMenuItem;
        private MoreMenuItem mWifiDirectMenuItem;

        public override string ProvideIconPath() => GetResourcePath("main-menu-wifi-icon.svg");
        /// <summary>
        /// Picks the accent shade by platform theme: #FF6200 for the default light theme, #FF8A00
        /// for any other.
        /// </summary>
        public override Color ProvideIconColor() => new Color(ThemeManager.PlatformThemeId ==
            "org.tizen.default-light-theme" ? "#FF6200" : "#FF8A00");
        public override string ProvideTitle() => NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_WI_FI");
        internal string GetString(string id) => NUIGadgetResourceManager.GetString(id);

        private static bool isLightTheme
        {
            get => ThemeManager.PlatformThemeId == "org.tizen.default-light-theme";
        }

        public MainPage() : base()
        {
            // Stores the gadget resource path, which CreateLoadingIcon and GetInfoButton later
            // append file names to.
            TextResources.Resources.SetPath(GetResourcePath(""));
            // The strings below and the rows of the first scan are read through it.
            ResourceManager.TextResourceManager = this;
            mWifi = new WiFi();
            mApSource = new APSource();
            var wifiState = GetWifiState();
            // The group title is set only when Wi-Fi reports active; a null state, where the query
            // threw, leaves it unset.
            if (wifiState.HasValue && wifiState.Value)
            {
                try
                {
                    mApSource.UpdateGroupTitle(ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_HEADER_AVAILABLE_NETWORKS"));
                }
                catch (Exception e)
                {
                    Logger.Debug($"Fail to activate WiFi {e.ToString()}");
                }
            }
            // ScanAP is async void, so the constructor returns before the scan ends and the list
            // fills in when results arrive.
            ScanAP();
        }

        protected override void OnCustomizationUpdate(IEnumerable<MenuCustomizationItem> items)
        {
            Logger.Debug($"MainPage got customization with {items.Count()} items. Recreating view.");

            // A minimal implementation. Since there's no customizable components,
            // "recreation" uses the stored default values; the new views take the old ones' place
            // in the page's view.
            View view = CreateComponents();
            // Iterates a ToList snapshot so the live Children collection is not changed while it
            // is being enumerated.
            foreach (View child in MainView.Children.ToList()) MainView.Remove(child);
            // The new view's children are also snapshotted before they are moved into MainView.
            foreach (View child in view.Children.ToList()) MainView.Add(child);
        }

        /// <summary>
        /// Returns the platform's active flag, or null if reading it throws. Callers treat null as
        /// unavailable: the header switch is disabled, and scans and open-network connects are
        /// skipped.
        /// </summary>
        private static bool? GetWifiState()
        {
            try
            {
                return WiFiManager.IsActive;
            }
            catch
            {
                return null;
            }
        }

        public override IEnumerable<MoreMenuItem> ProvideMoreMenu()
        {
            mMenus = new List<MoreMenuItem>();
            var wifiState = GetWifiState();
            // Made in either state, since UpdateMoreMenuItems inserts them when Wi-Fi is turned on.
            mHiddenMenuItem = new MoreMenuItem
            {
                Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BUTTON_FIND_HIDDEN_NETWORK"),
                Action = () =>
                {
                    OnHiddenNetworkClicked();
                }
            };
            mWifiDirectMenuItem = new MoreMenuItem
            {
                Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_WI_FI_DIRECT_ABB"),
                Action = () =>
                {
                    NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(CreateWiFiDirectPage());
                }
            };
            // On: three items in the order hidden, Advanced, Direct. UpdateMoreMenuItems depends
            // on this layout when it removes indices 2 and 0.
            if (wifiState.HasValue && wifiState.Value)
            {
                mMenus.Add(mHiddenMenuItem);

                mMenus.Add(new MoreMenuItem
                {
                    Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BODY_ADVANCED"),
                    Action = () =>
                    {
                        OnAdvancedPageClicked();
                    }
                });

                mMenus.Add(mWifiDirectMenuItem);
            } else
            {
                // Off or unknown: Advanced alone. When Wi-Fi turns on, inserts at 0 and 2 leave it
                // at index 1, where UpdateMoreMenuItems gives it an action.
                mMenus.Add(new MoreMenuItem
                {
                    Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BODY_ADVANCED"),
                    Action = () =>
                    {
                    }
                });
            }

            return mMenus;
        }

        public override IEnumerable<View> ProvideMoreActions()
        {
            var wifiState = GetWifiState();
            bool isWiFiEnabled = wifiState.HasValue && wifiState.Value;
            var buttonStyle = GetButtonViewStyle();
            // Starts disabled when Wi-Fi is off or its state is unknown; OnWiFiSelected toggles it
            // later through UpdateMainPageButtonState.
            mScanButton = new Button
            {
                Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BUTTON_SCAN"),
                IsEnabled = isWiFiEnabled
            };
            mScanButton.Clicked += OnScanClicked;
            mScanButton.ApplyStyle(buttonStyle);

            return new View[] { mScanButton };
        }

        /// <summary>
        /// Opacity 1 when normal and 0 when disabled, so the scan button vanishes rather than
        /// greying out while Wi-Fi is off.
        /// </summary>
        private ViewStyle GetButtonViewStyle() =>
            new ViewStyle
            {
                Opacity = new Selector<float?>
                {
                    Normal = 1.0f,
                    Disabled = 0.0f,
                }
            };

        protected override View OnCreate()
        {
            base.OnCreate();
            // Registers this instance again as the shared string source before the views below
            // read their labels from it.
            ResourceManager.TextResourceManager = this;
            return CreateComponents();
        }

        /// <summary>
        /// Returns a 40x40 Lottie spinner that loops forever (LoopCount -1) between frames 10 and
        /// 30, loaded from the stored resource path.
        /// </summary>
        internal View CreateLoadingIcon()
        {
            var loadingView = new LottieAnimationView(1f, true)
            {
                WidthSpecification = 40,
                HeightSpecification = 40,
                Size = new Size(40, 40),
                URL = TextResources.Resources.GetPath() + "/loadingAnimation.json",
                LoopCount = -1
            };
            loadingView.SetMinMaxFrame(10, 30);
            loadingView.Play();

            return loadingView;
        }


        internal View CreateComponents()
        {
            Logger.Debug("CreateComponents");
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

            var header = GetHeader();

            // Replaced on each call. Group headers bind Title and IconOpacity, so the header text
            // and the spinner's visibility both come from the group object in mApSource.
            mScanList = new CollectionView
            {
                ItemsSource = mApSource,
                ItemsLayouter = new LinearLayouter(),
                ItemTemplate = CreateItemTemplate(),
                GroupHeaderTemplate = new DataTemplate(() =>
                {
                    var layoutItem = new DefaultTitleItem();
                    layoutItem.WidthSpecification = LayoutParamPolicies.MatchParent;
                    layoutItem.Label.SetBinding(TextLabel.TextProperty, "Title");
                    layoutItem.Label.HorizontalAlignment = HorizontalAlignment.Begin;
                    layoutItem.Label.TextColor = Color.Grey;

                    var loadingIcon = CreateLoadingIcon();
                    // The spinner always plays; whether it is visible depends only on the bound
                    // opacity.
                    loadingIcon.SetBinding(View.OpacityProperty, "IconOpacity");
                    layoutItem.Icon = loadingIcon;

                    return layoutItem;
                }),
                IsGrouped = true,
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                SelectionMode = ItemSelectionMode.Single,
            };
            mScanList.SelectionChanged += OnScanListSelected;

            // After each layout pass, every realized row is widened to the list's current width,
            // keeping rows in step when the list is resized.
            mScanList.Relayout += (s, e) =>
            {
                foreach (View item in mScanList.Children)
                {
                    item.SizeWidth = mScanList.SizeWidth;
                }
            };

            // Taken off first, since CreateComponents runs again on a customization update.
            mWifi.WiFiStateChangedEventArgs -= OnWiFiStateChanged;
            mWifi.WiFiStateChangedEventArgs += OnWiFiStateChanged;

            mAddNetwork = new Button { Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BODY_ADD_NETWORK") };
            mAddNetwork.Clicked += OnAddNetworkClicked;

            view.Add(header);
            view.Add(mScanList);
            view.Add(mAddNetwork);

            return view;
        }

        private void OnWiFiStateChanged(object sender, WiFiStateChangedEventArgs e)
        {
            // Passes the AP handle and new state to the source, which owns how the rows reflect
            // them.
            mApSource.UpdateApState(e.ApHandle, e.State);
        }

        /// <summary>
        /// Icon tint: navy or white when normal, depending on the theme, and fixed colours when
        /// focused, pressed or disabled.
        /// </summary>
        Selector<Color> GetDefaultColorSelector()
        {
            return new Selector<Color>
            {
                Normal = isLightTheme ? new Color("#17234D") : new Color("#FFFFFF"),
                Focused = new Color("#17234D"),
                Pressed = new Color("#FF6200"),
                Disabled = new Color("#CACACA")
            };
        }

        /// <summary>
        /// 32x32 AP icon whose image comes from the bound AP's ImageUrl and whose tint follows the
        /// row's state.
        /// </summary>
        private ImageView GetApIconImageView()
        {
            var imageViewStyle = new ImageViewStyle
            {
                Color = GetDefaultColorSelector(),
            };
            var apIconImageView = new ImageView(imageViewStyle);
            apIconImageView.SetBinding(ImageView.ResourceUrlProperty, "ImageUrl");
            apIconImageView.WidthSpecification = 32;
            apIconImageView.HeightSpecification = 32;

            return apIconImageView;
        }

        /// <summary>
        /// Trailing area of a row: a bound status image (InfoImageUrl) followed by the info button.
        /// </summary>
        private View GetExtraInfoView()
        {
            View extraInfoView = new View
            {
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Horizontal
                },
            };

            var infoImageView = new ImageView();
            infoImageView.SetBinding(ImageView.ResourceUrlProperty, "InfoImageUrl");
            infoImageView.WidthSpecification = 32;
            infoImageView.HeightSpecification = 32;

            extraInfoView.Add(infoImageView);
            extraInfoView.Add(GetInfoButton());

            return extraInfoView;
        }

        /// <summary>
        /// Round 32px button whose background and icon file are both chosen by theme. OnInfoClicked
        /// reads the AP from this button's BindingContext.
        /// </summary>
        private Button GetInfoButton()
        {
            int infoButtonSize = 32;
            var buttonStyle = new ButtonStyle
            {
                IsSelectable = true,
                CornerRadius = 50.0f,
                BackgroundColor = isLightTheme ? new Color("#FAFAFA") : new Color("#1D1A21"),
            };
            var infoImageURL = isLightTheme ? "/images/wifi_icon_info.svg" : "/images/wifi_icon_info_dt.svg";
            var infoButton = new Button(buttonStyle)
            {
                WidthSpecification = infoButtonSize,
                HeightSpecification = infoButtonSize,
                IconURL = TextResources.Resources.GetPath() + infoImageURL,
                IsSelectable = false,
            };
            infoButton.Icon.WidthSpecification = infoButtonSize;
            infoButton.Icon.HeightSpecification = infoButtonSize;
            infoButton.Clicked += OnInfoClicked;

            return infoButton;
        }

        private DataTemplate CreateItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var layoutItem = new DefaultLinearItem
                {
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                };

                // Rows bind Essid, StateInfo, ImageUrl and InfoImageUrl of each AP item.
                layoutItem.Label.SetBinding(TextLabel.TextProperty, "Essid");
                layoutItem.Label.HorizontalAlignment = HorizontalAlignment.Begin;
                layoutItem.SubLabel.SetBinding(TextLabel.TextProperty, "StateInfo");
                layoutItem.SubLabel.HorizontalAlignment = HorizontalAlignment.Begin;
                layoutItem.Icon = GetApIconImageView();
                layoutItem.Extra = GetExtraInfoView();
                layoutItem.IsSelectable = false;
                // Initial width is copied from the list; the Relayout handler keeps it in step
                // afterwards.
                layoutItem.SizeWidth = mScanList.SizeWidth;

                // Taps on a row reach OnAPClicked through this Clicked handler.
                layoutItem.Clicked += OnAPClicked;

                return layoutItem;
            });
        }

        /// <summary>
        /// The switch is disabled when the state cannot be read. Otherwise IsSelected is set before
        /// subscribing, so the initial value does not fire OnWiFiSelected.
        /// </summary>
        private View GetHeader()
        {
            var wifiState = GetWifiState();
            var switchListItem = new SwitchListItem(ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_WI_FI"), "", false);
            switchListItem.IsEnabled = wifiState.HasValue;
            if (wifiState.HasValue)
            {
                switchListItem.Switch.IsSelected = wifiState.Value;
                switchListItem.Switch.SelectedChanged += OnWiFiSelected;
            }
            return switchListItem;
        }

        internal ContentPage CreateInfoPage(AP ap)
        {
            Logger.Debug("CreateInfoPage");
            var mInfoPage = new InfoPage(mWifi);
            mInfoPage.CreateComponents(ap);

            return mInfoPage;
        }

        internal void OnHiddenNetworkClicked()
        {
            Logger.Debug("+");
            var view = CreateHiddenConnectPage();
            RoundedDialogPage.ShowDialog(view);
        }

        internal DialogPage CreateHiddenConnectPage()
        {
            var mHiddenConnectPage = new HiddenConnectPage(mWifi);
            mHiddenConnectPage.CreateComponents(mApSource);

            return mHiddenConnectPage;
        }

        internal void OnAdvancedPageClicked()
        {
            Logger.Debug("+");
            var view = CreateAdvancedPage();
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(view);
        }

        internal ContentPage CreateAdvancedPage()
        {
            // mApList is null here if no scan has completed yet.
            var mAdvancedPage = new AdvancedPage(mWifi, mApList);
            mAdvancedPage.CreateComponents(mApSource);

            return mAdvancedPage;
        }

        internal ContentPage CreateWiFiDirectPage()
        {
            var mWiFiDirectPage = new WiFiDirectPage(mWifi);
            mWiFiDirectPage.CreateComponents(mApSource);

            return mWiFiDirectPage;
        }

        ContentPage CreateEapPage(AP ap)
        {
            Logger.Debug("CreateEapPage");
            var mEapPage = new EapPage(mWifi);
            mEapPage.CreateComponents(ap);

            return mEapPage;
        }

        DialogPage CreateConnectPage(AP ap)
        {
            Logger.Debug("+");
            var mConnectPage = new ConnectPage(mWifi);
            mConnectPage.CreateComponents(ap);

            return mConnectPage;
        }

        ContentPage CreateAddNetworkPage()
        {
            var mAddNetworkPage = new AddNetwork(mWifi);
            mAddNetworkPage.CreateComponents(mApSource);

            return mAddNetworkPage;
        }

        void OnAddNetworkClicked(object sender, ClickedEventArgs e)
        {
            Logger.Debug("OnAddNetworkClicked");
            var view = CreateAddNetworkPage();
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(view);
        }

        /// <summary>
        /// Skips when the Wi-Fi state is unreadable. After the awaited connect, marks the AP
        /// connected only if the connected AP compares equal to this AP's Essid.
        /// </summary>
        async void ConnectOpenAP(AP ap)
        {
            Logger.Debug("Connect open AP");
            var wifiState = GetWifiState();
            if (!wifiState.HasValue) return;
            await mWifi.Connect(ap, "");
            if (mWifi.GetConnectedAP().Equals(ap.Essid))
            {
                ap.StateInfo = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_SBODY_CONNECTED_M_STATUS");
            }
        }

        /// <summary>
        /// Turning on activates only if not already active, then enables scanning, titles the
        /// group, scans and adds menu entries. Turning off deactivates if needed, then clears the
        /// list, blanks the title, disables the scan button and removes the entries.
        /// </summary>
        private async void OnWiFiSelected(object sender, SelectedChangedEventArgs e)
        {
            Logger.Debug("OnWiFiSelected");

            if (e.IsSelected)
            {
                if (!IsWiFiActive())
                {
                    await mWifi.Activate();
                }
                UpdateMainPageButtonState(true);
                mApSource.UpdateGroupTitle(ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_HEADER_AVAILABLE_NETWORKS"));
                // Not awaited, so the menu update below runs while the scan is still in progress.
                ScanAP();
                UpdateMoreMenuItems(true);
            }
            else
            {
                if (IsWiFiActive())
                {
                    await mWifi.Deactivate();
                }
                mApSource.RemoveScanList();
                mApSource.UpdateGroupTitle("");
                UpdateMainPageButtonState(false);
                UpdateMoreMenuItems(false);
            }
        }

        private void UpdateMainPageButtonState(bool isEnabled)
        {
            mScanButton.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Inserting at 0 and then 2 turns [Advanced] into [hidden, Advanced, Direct]. Removing
        /// index 2 before index 0 matters: removing 0 first would shift Direct to index 1.
        /// </summary>
        private void UpdateMoreMenuItems(bool isWiFiEnabled)
        {
            if (isWiFiEnabled)
            {
                mMenus.Insert(0, mHiddenMenuItem);
                mMenus.Insert(2, mWifiDirectMenuItem);
                // The Advanced item of a menu built with Wi-Fi off has no action of its own.
                mMenus[1].Action = OnAdvancedPageClicked;
            }
            else
            {
                mMenus.RemoveAt(2);
                mMenus.RemoveAt(0);
            }
        }

        private void OnScanClicked(object sender, ClickedEventArgs e)
        {
            Logger.Debug("OnScanClicked");
            ScanAP();
        }

        private void OnInfoClicked(object sender, ClickedEventArgs e)
        {
            // The sender is a row's info button; if its binding context is not an AP, null is
            // passed to CreateInfoPage.
            var button = ((Button)sender);
            var view = CreateInfoPage(button.BindingContext as AP);
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(view);
        }

        private bool IsWiFiActive()
        {
            return mWifi.IsActive();
        }

        /// <summary>
        /// Does nothing if the state is unreadable or the radio is off. Otherwise it marks the
        /// source as scanning, awaits the scan, stores and publishes the results, then clears the
        /// scanning flag.
        /// </summary>
        private async void ScanAP()
        {
            Logger.Debug("");
            var wifiState = GetWifiState();
            if (!wifiState.HasValue) return;
            if (IsWiFiActive())
            {
                mApSource.SetScanningState(true);
                await mWifi.Scan();
                mApList = mWifi.GetScanResult();
                mApSource.UpdateScanList(mApList);
                mApSource.SetScanningState(false);
            }
        }

        /// <summary>
        /// Connected APs are ignored. Otherwise open APs connect at once, EAP APs open a full EAP
        /// page, and all others get a connect dialog.
        /// </summary>
        async void OnAPClicked(object sender, ClickedEventArgs ev)
        {
            Logger.Debug("OnAPClicked");
            var deviceItem = (DefaultLinearItem)sender;
            var device = deviceItem.BindingContext as AP;
            Logger.Info("OnAPClicked: " + device.Essid);

            if (!device.IsConnected())
            {
                if (device.IsAPOpen())
                {
                    ConnectOpenAP(device);
                }
                else if (device.IsEap())
                {
                    var mEapPage = CreateEapPage(device);
                    NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(mEapPage);
                }
                else
                {
                    var mConnectPage = CreateConnectPage(device);
                    RoundedDialogPage.ShowDialog(mConnectPage);
                }
            }
        }

        /// <summary>
        /// Acts only on the first AP in the selection: if its state text equals the localized
        /// connected label it stops, otherwise it shows a connect dialog. A null entry ends the
        /// loop.
        /// </summary>
        public async void OnScanListSelected(object sender, SelectionChangedEventArgs ev)
        {
            Logger.Debug("OnScanListSelected");
            foreach (var item in ev.CurrentSelection)
            {
                if (item == null) break;

                if (item is AP ap)
                {
                    if (ap.StateInfo.Equals(ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_SBODY_CONNECTED_M_STATUS")))
                    {
                        Logger.Debug("Already connected " + ap.Essid);
                        break;
                    }
                    var mConnectPage = CreateConnectPage(ap);
                    RoundedDialogPage.ShowDialog(mConnectPage);
                    break;
                }
            }
        }
    }
}
