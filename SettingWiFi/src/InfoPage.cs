using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using TextResources = SettingWiFi.TextResources;
using Tizen.Network.WiFi;


namespace SettingWiFi
{
    /// <summary>
    /// A page that displays information about a selected WiFi network (AP).
    /// </summary>
    internal class InfoPage : ContentPage
    {
        /// <summary>
        /// Represents the currently selected Access Point (AP).
        /// </summary>
        private AP? mAp;
        private WiFi mWifi;
        /// <summary>
        /// The main view for displaying network information.
        /// </summary>
        private View? mInfoView;
        /// <summary>
        /// Scrollable view containing listed information items.
        /// </summary>
        private ScrollableBase mScrollableInfo;

        /// <summary>
        /// The length of 9 matches the nine entries filled by GetStaticInfo (indices 0–8). Every
        /// slot is overwritten on each call.
        /// </summary>
        private InfoItem[] staticItems = new InfoItem[9];
        /// <summary>
        /// The length of 4 matches the four entries filled by GetDynamicInfo (indices 0–3).
        /// </summary>
        private InfoItem[] dynamicItems = new InfoItem[4];
        /// <summary>
        /// Reference to the toggle switch that lets users choose between DHCP (dynamic) or manual IP configuration (static).
        /// </summary>
        private Switch? mOnOffSwitch;

        /// <summary>
        /// Tracks whether the original ON/OFF toggle switch was selected when the page was loaded.
        /// </summary>
        private bool mIsOriginOnOffSwitchSelected;

        internal InfoPage(WiFi wifi)
        {
            // The WiFi instance receives all updates and the forget request for this page.
            mWifi = wifi;
        }

        /// <summary>
        /// Initializes UI components for displaying the given Access Point (AP).
        /// Called when the user selects a specific AP from the list.
        /// </summary>
        /// <param name="ap">The selected AP whose information will be shown.</param>
        internal void CreateComponents(AP ap)
        {
            // This AP is the one used by every handler on the page, and must be set before the
            // header and list are built.
            mAp = ap;

            mInfoView = new View()
            {
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Center,
                },
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                Padding = new Extents(0, 0, 0, 8),
            };

            mScrollableInfo = new ScrollableBase()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                HideScrollbar = false,
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                },
            };

            // Records the addressing mode the AP had when the page opened. AddHeader sets this
            // again from the same source.
            mIsOriginOnOffSwitchSelected = ap.StaticIPConfig;

            // AddHeader must run before AddInfo. AddHeader creates mOnOffSwitch, and AddInfo reads
            // its IsSelected to choose between the static and dynamic lists.
            AddHeader();
            AddInfo();

            AppBar = CreateAppBar();
            Content = mInfoView;
        }

        /// <summary>
        /// Creates the app bar for the info page.
        /// </summary>
        /// <returns>The app bar.</returns>
        private AppBar CreateAppBar()
        {
            AppBar appBar = new AppBar()
            {
                Title = ResourceManager.TextResourceManager?.GetString("IDS_WIFI_HEADER_WI_FI_NETWORK_INFO_ABB")
            };

            var appBarStyle = ThemeManager.GetStyle("Tizen.NUI.Components.AppBar") as AppBarStyle;
            Button backButton = new Button(appBarStyle.BackButton);
            backButton.Clicked += OnBackClicked;
            appBar.NavigationContent = backButton;

            Button forgetButton = new Button()
            {
                Text = ResourceManager.TextResourceManager?.GetString("IDS_WIFI_SK_FORGET")
            };
            forgetButton.Clicked += OnForgetClicked;
            // The orange shade and the background depend on whether the platform is using the
            // default light theme. Any other theme gets the darker-background pair.
            forgetButton.TextColor = new Color(ThemeManager.PlatformThemeId == "org.tizen.default-light-theme" ? "#FF6200" : "#FF8A00");
            forgetButton.BackgroundColor = new Color(ThemeManager.PlatformThemeId == "org.tizen.default-light-theme" ? new Color("#FAFAFA") : Color.Black);
            appBar.Add(forgetButton);
            return appBar;
        }

        /// <summary>
        /// Adds the header with the DHCP (static IP) toggle switch and SSID title.
        /// </summary>
        private void AddHeader()
        {
            Logger.Debug("");
            View headerView = new View()
            {
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                },
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.WrapContent,
            };

            // IP
            DefaultLinearItem ipItem = new DefaultLinearItem()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Text = ResourceManager.TextResourceManager?.GetString("IDS_WIFI_BODY_STATIC_IP"),
                IsSelectable = false
            };
            ipItem.Label.HorizontalAlignment = HorizontalAlignment.Begin;

            // Get switch initial state from mAp
            mIsOriginOnOffSwitchSelected = mAp.StaticIPConfig;
            // The switch starts in the AP's current mode. Its handler is attached after IsSelected
            // is set, so the initial value does not fire OnSwitchClicked.
            mOnOffSwitch = new Switch() { IsSelected = mAp.StaticIPConfig };
            mOnOffSwitch.SelectedChanged += OnSwitchClicked;
            ipItem.Extra = mOnOffSwitch;

            headerView.Add(CreateAPTitleView());
            headerView.Add(ipItem);

            mInfoView.Add(headerView);
        }

        /// <summary>
        /// Creates a view containing the AP's SSID prefixed with an icon.
        /// Used inside the static IP header.
        /// </summary>
        /// <returns>The view displaying AP information.</returns>
        private View CreateAPTitleView()
        {
            View view = new View()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Margin = new Extents(16, 16, 16, 16).SpToPx(),
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Horizontal,
                    VerticalAlignment = VerticalAlignment.Center,
                }
            };

            string iconPath = TextResources.Resources.GetPath() + "/images/rectangle_for_info_page.png";
            ImageView iconView = new ImageView(iconPath)
            {
                Size2D = new Size2D(32, 32).SpToPx(),
                Margin = new Extents(0, 5, 0, 0).SpToPx()
            };
            TextLabel apName = new TextLabel()
            {
                Text = mAp.Essid,
                HorizontalAlignment = HorizontalAlignment.Begin,
                Margin = new Extents(16, 0, 0, 0)
            };
            view.Add(iconView);
            view.Add(apName);

            return view;
        }
#nullable disable
        /// <summary>
        /// Adds the IP-related information based on whether static IP is enabled.
        /// </summary>
        private void AddInfo()
        {
            // Clears the previous list so that toggling the switch replaces the shown items
            // instead of appending the other mode's items after them.
            mScrollableInfo.RemoveAllChildren(false);
            // Refreshes the AP's state before its fields are read into the list, so the values
            // shown reflect the current network state.
            mWifi.SyncAPObjectState(mAp);
            if (mOnOffSwitch.IsSelected)
            {
                ShowStaticInfo();
            }
            else
            {
                ShowDynamicInfo();
            }
        }

        /// <summary>
        /// Displays information items for static IP mode.
        /// </summary>
        private void ShowStaticInfo()
        {
            GetStaticInfo();
            // The scroll view is added under the header in mInfoView after its children have been
            // filled.
            mInfoView.Add(mScrollableInfo);
        }

        /// <summary>
        /// Displays information items for dynamic IP (DHCP) mode.
        /// </summary>
        private void ShowDynamicInfo()
        {
            Logger.Debug("+");
            GetDynamicInfo();
            mInfoView.Add(mScrollableInfo);
        }


        /// <summary>
        /// Populates the static IP information list view with current AP data.
        /// </summary>
        private void GetStaticInfo()
        {
            Logger.Debug("+");

            //IP Address, Subnet Mask, Gateway, Network Prefix Length, DNS 1, DNS 2, MAC Address, Proxy Address, Proxy Port
            staticItems[0] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_WIFI_BODY_IP_ADDRESS"), true, mAp.IPv4, true, true);
            staticItems[1] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_WIFI_BODY_SUBNET_MASK"), true, mAp.SubnetMask, true, true);
            staticItems[2] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_WIFI_BODY_GATEWAY"), true, mAp.GatewayAddress, true, true);
            staticItems[3] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_ST_BODY_NETWORK_PREFIX_LENGTH"), true, mAp.NetworkPrefixLength, true, true);
            staticItems[4] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_WIFI_BODY_DNS_1"), true, mAp.Dns1, true, true);
            staticItems[5] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_WIFI_BODY_DNS_2"), true, mAp.Dns2, true, true);
            staticItems[6] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_WIFI_BODY_MAC_ADDRESS"), false, mAp.Bssid, true, true);
            // With no proxy address on the AP, "proxy.example.com" is passed in place of a value,
            // with different flags than a real address.
            if(mAp.ProxyAddress?.Length > 0)
            {
                staticItems[7] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_ST_SBODY_PROXY_ADDRESS"), true, mAp.ProxyAddress, true, false);
            }
            else
            {
                staticItems[7] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_ST_SBODY_PROXY_ADDRESS"), true, "proxy.example.com", false, false);
            }
            // A port of zero or less counts as no proxy port, and "8080" is passed in its place.
            // For example, 3128 is shown as "3128".
            if (mAp.ProxyPort > 0)
            {
                string port = mAp.ProxyPort.ToString() ?? "";
                staticItems[8] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_ST_SBODY_PROXY_PORT"), true, port, true, false);
            }
            else
            {
                staticItems[8] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_ST_SBODY_PROXY_PORT"), true, "8080", false, false);
            }

            foreach (var item in staticItems)
            {
                mScrollableInfo.Add(item);
            }
        }

        /// <summary>
        /// Populates the dynamic IP information list view with current AP data.
        /// </summary>
        private void GetDynamicInfo()
        {
            Logger.Debug("+");

            //IP Address, MAC Address, Proxy Address, Proxy Port
            dynamicItems[0] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_WIFI_BODY_IP_ADDRESS"), false, mAp.IPv4, true, true);
            dynamicItems[1] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_WIFI_BODY_MAC_ADDRESS"), false, mAp.Bssid, true, true);
            // The same proxy rule as in the static list. Here the proxy entries sit at indices 2
            // and 3, which UpdateDynamicIpInfo relies on.
            if (mAp.ProxyAddress?.Length > 0)
            {
                dynamicItems[2] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_ST_SBODY_PROXY_ADDRESS"), true, mAp.ProxyAddress, true, false);
            }
            else
            {
                dynamicItems[2] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_ST_SBODY_PROXY_ADDRESS"), true, "proxy.example.com", false, false);
            }
            if (mAp.ProxyPort > 0)
            {
                string port = mAp.ProxyPort.ToString() ?? "";
                dynamicItems[3] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_ST_SBODY_PROXY_PORT"), true, port, true, false);
            }
            else
            {
                dynamicItems[3] = new InfoItem(ResourceManager.TextResourceManager?.GetString("IDS_ST_SBODY_PROXY_PORT"), true, "8080", false, false);
            }

            foreach (var item in dynamicItems)
            {
                mScrollableInfo.Add(item);
            }
        }

        /// <summary>
        /// Callback for when a static/dynamic switch is clicked.
        /// Prepares data before toggling.
        /// </summary>
        /// <param name="sender">The sender object, which is switch object</param>
        /// <param name="e">The event argument eventInfo</param>
        private void OnSwitchClicked(object sender, SelectedChangedEventArgs e)
        {
            Logger.Debug("");
            // Only a connected AP gets its addressing method changed and persisted. Otherwise the
            // toggle only switches which list is displayed.
            if (mAp.IsConnected())
            {
                // The AP's StaticIPConfig flag is updated first, then the method is sent to the
                // WiFi layer, and finally the AP info is pushed, in that order.
                mAp.StaticIPConfig = mOnOffSwitch.IsSelected;
                mWifi.UpdateIpConfigMethod(mAp, mOnOffSwitch.IsSelected);
                mWifi.UpdateApInfo(mAp);
            }

            AddInfo();
        }

        /// <summary>
        /// Creates a confirmation page for forgetting (removing) the network.
        /// </summary>
        /// <returns>The forget confirmation content page.</returns>
        private ContentPage CreateForgetPage()
        {
            View view = new View()
            {
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                },
                WidthSpecification = 200,
                HeightSpecification = 100
            };
            DefaultLinearItem textView = new DefaultLinearItem();
            view.Add(textView);

            Button cancelButton = new Button()
            {
                Text = ResourceManager.TextResourceManager?.GetString("IDS_WIFI_SK_CANCEL"),
                WidthSpecification = 300,
                HeightSpecification = 80
            };
            cancelButton.Clicked += OnCancelClicked;

            Button forgetButton = new Button()
            {
                Text = ResourceManager.TextResourceManager?.GetString("IDS_WIFI_SK_FORGET"),
                WidthSpecification = 300,
                HeightSpecification = 80
            };
            forgetButton.Clicked += OnForgetConfirmed;

            ContentPage popupPage = new ContentPage()
            {
                Content = new AlertDialog()
                {
                    Title = ResourceManager.TextResourceManager?.GetString("IDS_WIFI_OPT_FORGET_NETWORK"),
                    Content = view,
                    Actions = new View[] { cancelButton, forgetButton }
                }
            };

            return popupPage;
        }

        /// <summary>
        /// Handles the back button click event.
        /// Saves IP configuration and updates AP info before exiting the page.
        /// </summary>
        /// <param name="source">The sender object, which is button</param>
        /// <param name="args">The event argument eventInfo</param>
        private void OnBackClicked(object source, ClickedEventArgs args)
        {
            Logger.Debug("+");
            // Edits are written back only while the AP is connected. For a disconnected AP,
            // leaving the page discards whatever was typed.
            if (mAp.IsConnected())
            {
                // The switch state at exit, not at page load, decides which item array is read.
                // That array is the one AddInfo built most recently.
                if (mOnOffSwitch.IsSelected)
                {
                    UpdateStaticIpInfo();
                }
                else
                {
                    UpdateDynamicIpInfo();
                }

                // Runs after the individual address and proxy updates so that it pushes the AP
                // with all of them applied.
                mWifi.UpdateApInfo(mAp);
            }

            // Leaves the page whether or not anything was saved.
            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Pop();
        }

        /// <summary>
        /// Updates the AP with the manually entered static IP settings and persists the changes.
        /// </summary>
        private void UpdateStaticIpInfo()
        {
            Logger.Debug("+");
            // These indices follow the order in which GetStaticInfo fills staticItems: 0 IP, 1
            // mask, 2 gateway, 4 DNS 1, 5 DNS 2, 7 proxy address, 8 proxy port. Entries 3 (prefix
            // length) and 6 (MAC) are displayed but not passed on here. Reordering the array means
            // updating every index in this method.
            mWifi.UpdateIPAddress(mAp, staticItems[0].Value);
            mWifi.UpdateSubnetMask(mAp, staticItems[1].Value);
            mWifi.UpdateGatewayAddress(mAp, staticItems[2].Value);
            mWifi.UpdateDns1(mAp, staticItems[4].Value);
            mWifi.UpdateDns2(mAp, staticItems[5].Value);
            UpdateProxy(staticItems[7].Value, staticItems[8].Value);
        }

        /// <summary>
        /// Updates the AP for dynamic IP and persists the changes.
        /// </summary>
        private void UpdateDynamicIpInfo()
        {
            Logger.Debug("+");
            UpdateProxy(dynamicItems[2].Value, dynamicItems[3].Value);
        }

        public void UpdateProxy(string proxy, string port)
        {
            if (proxy?.Length > 0)
            {
                int intPort;
                // A port that is not a valid integer (empty, text, or beyond int range) aborts the
                // whole proxy update, so the address is not saved either.
                if (!int.TryParse(port, out intPort))
                {
                    Logger.Error("port parsing error");
                    return;
                }

                proxy += ":" + intPort.ToString();
                Logger.Debug("Proxy: " + proxy);
                mWifi.UpdateProxy(mAp, proxy);
            }
        }

        /// <summary>
        /// Handles the forget button click event.
        /// </summary>
        /// <param name="source">The sender object, which is button</param>
        /// <param name="args">The event argument eventInfo</param>
        private void OnForgetClicked(object source, ClickedEventArgs args)
        {
            Logger.Debug($"Forget {mAp.Essid}");
            // A new confirmation page is built on every click, and each button's handler is bound
            // to this page's AP.
            ContentPage popupPage = CreateForgetPage();
            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Push(popupPage);
        }

        /// <summary>
        /// Handles the cancel button click event.
        /// </summary>
        /// <param name="source">The sender object, which is button</param>
        /// <param name="args">The event argument eventInfo</param>
        private void OnCancelClicked(object source, ClickedEventArgs args)
        {
            // Pops the confirmation page without changing the AP.
            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Pop();
        }

        /// <summary>
        /// Handles the forget confirm button click event.
        /// </summary>
        /// <param name="source">The sender object, which is button</param>
        /// <param name="args">The event argument eventInfo</param>
        private void OnForgetConfirmed(object source, ClickedEventArgs args)
        {
            // Forget is async void, so the popup is popped without waiting for the network to
            // actually be removed.
            Forget();
            // Pops only the confirmation page pushed by OnForgetClicked, which returns to this
            // info page.
            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Pop();
        }

        /// <summary>
        /// Initiates the process of forgetting a network asynchronously.
        /// </summary>
        private async void Forget()
        {
            await mWifi.Forget(mAp);
        }
    }
}
