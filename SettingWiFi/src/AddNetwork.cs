/*
 * Collects the details of a network to add (name, security type, password, IP settings and proxy)
 * into one shared AddNetworkItem, then scans for that name and connects to it. Two
 * AddNetworkInfoSource instances wrap that same item: one backs the always-visible details list,
 * and the other backs the advanced list, which is filled only while the checkbox is checked.
 * Tapping a row pushes an AddNetworkInfoInputPage that edits the shared item and is handed one of
 * the two sources. The page must be built with CreateComponents before it is shown. Connect runs
 * asynchronously after the page has already been popped.
 */
using System;
using System.Collections.ObjectModel;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using System.Collections.Generic;
using Tizen.Network.WiFi;
using View = Tizen.NUI.BaseComponents.View;

namespace SettingWiFi
{
    internal class AddNetwork : ContentPage
    {
        private WiFi mWifi;
        /// <summary>
        /// Main-page list source, set in CreateComponents. Connect switches its scanning state on
        /// and off, and ConnectToAP refreshes its scan list. It is null until CreateComponents
        /// runs.
        /// </summary>
        private APSource mApSource;

        // Network.
        private AP mAp;
        /// <summary>
        /// The one record shared by both info sources and every input page. ConnectToAP reads the
        /// security type, password, IP mode and static addresses from it.
        /// </summary>
        private AddNetworkItem mNetworkItem;
        private CheckBox mShowAdvancedButton;

        // UI Components.
        private View mConnectButton;
        private View mAddNetworkView;
        
        /// <summary>
        /// Backs the advanced list (IP settings and proxy rows). It starts empty and is filled or
        /// cleared by the checkbox.
        /// </summary>
        private AddNetworkInfoSource mAddNetworkInfoSource;
        /// <summary>
        /// Backs the details list (name, security and password rows) and is filled as soon as the
        /// page is built.
        /// </summary>
        private AddNetworkInfoSource mNetworkDetailsInfoSource;

        private CollectionView mAdvancedViewCollection;
        private CollectionView mNetworkDetailsCollection;

        internal AddNetwork(WiFi wifi)
        {
            mWifi = wifi;
            // The defaults are: security none, IP settings "DHCP", proxy none, as the literal option
            // texts that ConnectToAP and the input pages compare against.
            mNetworkItem = new AddNetworkItem("None", "DHCP", "None");
        }

        /// <summary>
        /// Fills in the network name before CreateComponents, as Find hidden network does.
        /// </summary>
        internal void SetNetworkName(string name)
        {
            mNetworkItem.NetworkName = name;
        }

        /// <summary>
        /// Builds the page top to bottom: app bar, then a scroll area holding the details list, the
        /// advanced-options checkbox and the advanced list, and finally the connect button. It
        /// stores apSource for use by Connect.
        /// </summary>
        internal void CreateComponents(APSource apSource)
        {
            mNetworkDetailsInfoSource = new AddNetworkInfoSource(mWifi, mNetworkItem);
            mAddNetworkInfoSource = new AddNetworkInfoSource(mWifi, mNetworkItem);
            mApSource = apSource;

            AppBar appBar = CreateAppBar();
            View contentView = new View()
            {
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Center
                },
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
            };

            // Only the lists and the checkbox scroll. The connect button is added to contentView
            // after this view, so it stays below the scroll region.
            mAddNetworkView = new ScrollableBase()
            {
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Begin
                },
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                HideScrollbar = false
            };

            // Add Collection view
            mNetworkDetailsCollection = new CollectionView
            {
                ItemsSource = mNetworkDetailsInfoSource,
                ItemsLayouter = new LinearLayouter(),
                ItemTemplate = CreateItemTemplate(),
                IsGrouped = false,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent
            };
            mAddNetworkView.Add(mNetworkDetailsCollection);
            // The details rows are shown right away. The advanced source gets its rows only in
            // OnShowAdvancedSelectionChanged.
            mNetworkDetailsInfoSource.ShowNetworkInfo();

            // Show Advanced Option
            mShowAdvancedButton = new CheckBox 
            {
                Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_SHOW_ADVANCED_OPTIONS"),
                TextAlignment = HorizontalAlignment.End,
                CellHorizontalAlignment = HorizontalAlignmentType.Left
            };
            
            // Toggling the checkbox fills or clears the advanced list.
            mShowAdvancedButton.SelectedChanged += OnShowAdvancedSelectionChanged;
            mAddNetworkView.Add(mShowAdvancedButton);

            // Add Collection view
            mAdvancedViewCollection = new CollectionView
            {
                ItemsSource = mAddNetworkInfoSource,
                ItemsLayouter = new LinearLayouter(),
                ItemTemplate = CreateItemTemplate(),
                IsGrouped = false,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.WrapContent
            };

            // WrapContent height lets this list grow only as far as the rows the advanced source
            // currently holds.
            mAddNetworkView.Add(mAdvancedViewCollection);
            
            contentView.Add(mAddNetworkView);

            // Added after mAddNetworkView, so the button sits beneath the scrolling content.
            mConnectButton = CreateButtonView();
            contentView.Add(mConnectButton);

            // Add all children in contents page.
            AppBar = appBar;
            Content = contentView;
        }

        private AppBar CreateAppBar()
        {
            var appbar = new AppBar()
            {
                Title = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BODY_ADD_NETWORK"),
            };

            var appBarStyle = (AppBarStyle)ThemeManager.GetStyle("Tizen.NUI.Components.AppBar");
            Button backButton = new Button(appBarStyle.BackButton);
            backButton.Clicked += OnBackClicked;
            appbar.NavigationContent = backButton;
            return appbar;
        }

        private View CreateButtonView()
        {
            Button connectButton = new Button
            {
                Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_CONNECT"),
            };

            connectButton.Clicked += OnConnectClicked;

            View connectButtonView = new View()
            {
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Center,
                },
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.WrapContent
            };

            connectButtonView.Add(connectButton);

            return connectButtonView;
        }

        /// <summary>
        /// Each call returns a fresh template, and both collections use one. Every row binds its
        /// labels to the InfoTitle and InfoValue of its AddNetworkInfoText and sends clicks to
        /// OnInfoItemClicked.
        /// </summary>
        private DataTemplate CreateItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var item = new DefaultLinearItem
                {
                    WidthSpecification = LayoutParamPolicies.MatchParent
                };

                item.Label.SetBinding(TextLabel.TextProperty, "InfoTitle"); // Bind the "InfoTitle" property
                item.Label.HorizontalAlignment = HorizontalAlignment.Begin;
                
                item.SubLabel.SetBinding(TextLabel.TextProperty, "InfoValue"); // Bind the "InfoValue" property
                item.SubLabel.HorizontalAlignment = HorizontalAlignment.Begin;

                // Rows act only as tap targets and keep no selected state.
                item.IsSelectable = false;
                item.Clicked += OnInfoItemClicked;

                return item;
            });
        }
        
        /// <summary>
        /// Checking the box asks the advanced source to add its rows with ShowAdvancedInfo.
        /// Unchecking calls Clear, which empties the list again.
        /// </summary>
        public void OnShowAdvancedSelectionChanged(object sender, SelectedChangedEventArgs e)
        {  
            Logger.Debug("OnShowAdvancedSelectionChanged");
            if (e.IsSelected)
            {
                mAddNetworkInfoSource.ShowAdvancedInfo();
            }
            else
            {
                Logger.Debug("UnSelected");
                mAddNetworkInfoSource.Clear();
            }
        }

        /// <summary>
        /// Dispatches on the row title by comparing it with localized strings, so the titles the
        /// info sources produce must come from these same resource IDs. For example, a row titled
        /// with the IDS_WIFI_BODY_PROXY text opens the proxy page. A title matching none of them is
        /// only logged.
        /// </summary>
        private void OnInfoItemClicked(object sender, ClickedEventArgs e)
        {
            Logger.Debug("OnInfoItemClicked");
            DefaultLinearItem linerItem = (DefaultLinearItem)sender;
            // A row whose binding context is not an AddNetworkInfoText is logged and ignored.
            AddNetworkInfoText infoText = linerItem.BindingContext as AddNetworkInfoText;

            if(infoText == null)
            {
                Logger.Error("Info null");
                return;
            }

            Logger.Debug("Item Clicked: " + infoText.InfoTitle);
            if (infoText.InfoTitle == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_NETWORK_NAME"))
            {
                OnNewtworkNameClicked(sender, e);
            }
            else if (infoText.InfoTitle == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BUTTON_SECURITY_ABB"))
            {
                OnSecurityOptionsClicked(sender, e);
            }
            else if (infoText.InfoTitle == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_HEADER_PASSWORD"))
            {
                OnPasswordClicked(sender, e);
            }
            else if (infoText.InfoTitle == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_IP_SETTINGS"))
            {
                OnIPSettingsClicked(sender, e);
            }
            else if (infoText.InfoTitle == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_PROXY"))
            {
                OnProxyClicked(sender, e);
            }
            else
            {
                Logger.Debug("Not a valid field");
            }
        }

        /// <summary>
        /// Opens a text-input page titled with the network-name string and the enter-name hint. It
        /// is given the details source because the name row lives in the details list.
        /// </summary>
        public void OnNewtworkNameClicked(object source, ClickedEventArgs e)
        {
            Logger.Debug("OnNewtworkNameClicked");
            var networkNameInputPage = new AddNetworkInfoInputPage(mNetworkItem, mNetworkDetailsInfoSource);
            networkNameInputPage.CreateComponents(
                ResourceManager.TextResourceManager.
                NUIGadgetResourceManager.
                GetString("IDS_WIFI_BODY_NETWORK_NAME"),
                ResourceManager.TextResourceManager.
                NUIGadgetResourceManager.
                GetString("IDS_WIFI_BODY_ENTER_NETWORK_NAME")
            );

            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(networkNameInputPage);
        }

        public void OnSecurityOptionsClicked(object source, ClickedEventArgs e)
        {
           Logger.Debug("OnSecurityOptionsClicked");
           // "None" here matches the constructor default and the literal that ConnectToAP tests to
           // decide whether to send a password, so these texts must stay in step.
           string[] options = {"None", "WEP", "WPA PSK", "WPA2 PSK"};
           var networkNameInputPage = new AddNetworkInfoInputPage(mNetworkItem, mNetworkDetailsInfoSource);
           networkNameInputPage.CreateRadioComponents(
               ResourceManager.TextResourceManager.
               NUIGadgetResourceManager.
               GetString("IDS_ST_BUTTON_SECURITY_ABB"),
               options);

           NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(networkNameInputPage);
        }

        public void OnIPSettingsClicked(object source, ClickedEventArgs e)
        {
            Logger.Debug("OnIPSettingsClicked");
            // "Static" is the literal ConnectToAP checks before applying static addresses. The
            // advanced source is passed because the IP settings row belongs to the advanced list.
            string[] options = {"Static", "DHCP"};
            var networkNameInputPage = new AddNetworkInfoInputPage(mNetworkItem, mAddNetworkInfoSource);
            networkNameInputPage.CreateRadioComponents(
                ResourceManager.TextResourceManager.
                NUIGadgetResourceManager.
                GetString("IDS_WIFI_BODY_IP_SETTINGS"),
                options);

            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(networkNameInputPage);
        }
        
        public void OnPasswordClicked(object source, ClickedEventArgs e)
        {
            Logger.Debug("OnPasswordClicked");
            var networkNameInputPage = new AddNetworkInfoInputPage(mNetworkItem, mNetworkDetailsInfoSource);

            // Same text-input page as the network name, but with an empty hint string.
            networkNameInputPage.CreateComponents(
                ResourceManager.TextResourceManager.
                NUIGadgetResourceManager.
                GetString("IDS_WIFI_HEADER_PASSWORD"),
                "");

            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(networkNameInputPage);
        }
        
        public void OnProxyClicked(object source, ClickedEventArgs e)
        {
           Logger.Debug("OnProxyClicked");
            // Proxy choices. Like IP settings, this page works with the advanced source.
            string[] options = {"None", "Manual"};
            var networkNameInputPage = new AddNetworkInfoInputPage(mNetworkItem, mAddNetworkInfoSource);

            networkNameInputPage.CreateRadioComponents(
                ResourceManager.TextResourceManager.
                NUIGadgetResourceManager.
                GetString("IDS_WIFI_BODY_PROXY"),
                options);

            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(networkNameInputPage);
        }

        /// <summary>
        /// Leaves without connecting. The entered values go away with the page.
        /// </summary>
        private void OnBackClicked(object source, ClickedEventArgs args)
        {
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
        }
        /// <summary>
        /// Connect is async void, so it returns at its first await and the page pops at once. The
        /// scan and the connection finish in the background, with results shown only through logs
        /// and mApSource.
        /// </summary>
        private void OnConnectClicked(object source, ClickedEventArgs args)
        {
            Logger.Debug("OnConnectClicked");
            Connect(mNetworkItem.NetworkName);
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
        }

        private void OnOkClicked(object source, ClickedEventArgs args)
        {
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
        }
        
        /// <summary>
        /// Shows the scanning state on the main list for the duration of a targeted scan for essid.
        /// It connects only when exactly one AP matches and that AP is not already connected. For
        /// example, if two APs share the SSID, apList.Count is 2 and nothing more happens than a
        /// log line; zero matches also just logs.
        /// </summary>
        private async void Connect(string essid)
        {
            Logger.Debug("Connect");

            mApSource.SetScanningState(true);
            Logger.Debug("Searching AP named: " + essid);
            await mWifi.ScanSpecificAP(essid);
            // Wait for scan request to complete.
            List<AP> apList = mWifi.GetSpecificScanResult();
            
            mApSource.SetScanningState(false);
            if (apList.Count == 0)
            {
                Logger.Debug("No ap found with ssid " + essid);
                return;
            }

            if (apList.Count == 1)
            {
                mAp = apList[0];
                Logger.Debug("An AP found with ssid " + essid);
                if (!mAp.IsConnected())
                {
                    ConnectToAP(mAp);
                }
                else
                {
                    Logger.Debug("Already Connected");
                }
            }
            else
            {
                Logger.Debug("More than one ap found with ssid " + apList.Count.ToString());
            }
        }

        /// <summary>
        /// Sends the stored password only when the security type is not "None"; otherwise the
        /// password is an empty string. Exceptions from connecting or updating are logged and not
        /// rethrown.
        /// </summary>
        private async void ConnectToAP(AP ap)
        {
            Logger.Debug("ConnectToAP");
            string password = "";
            if (mNetworkItem.SecurityType != "None")
            {
                Logger.Debug("Security type" + mNetworkItem.SecurityType);
                password = mNetworkItem.Password;
            }
            
            try
            {
                await mWifi.Connect(ap, password);

                // The connection counts as made only when the connected AP's name equals this AP's
                // Essid. Otherwise no state, IP or list updates happen.
                if (mWifi.GetConnectedAP().Equals(ap.Essid))
                {
                    ap.StateInfo = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_SBODY_CONNECTED_M_STATUS");
                    Logger.Debug("IP Config: " + ap.StaticIPConfig.ToString() + " : " + mNetworkItem.IPSettings);
                    
                    if (mNetworkItem.IPSettings == "Static")
                    {
                        Logger.Debug("");

                        // StaticIPConfig is set first because UpdateIpConfigMethod is passed that
                        // flag. UpdateInfo then writes the addresses from mNetworkItem.
                        ap.StaticIPConfig = true;
                        mWifi.UpdateIpConfigMethod(ap, ap.StaticIPConfig);
                        UpdateInfo(ap);
                    }

                    mWifi.UpdateApInfo(ap);
                    
                    // Rebuilds the main list from a full scan result so the new connection state
                    // shows there.
                    List<AP> apList = mWifi.GetScanResult();
                    mApSource.UpdateScanList(apList);
                }
            }
            catch(Exception e)
            {
                Logger.Error("Exception: " + e.Message + " : " + e.StackTrace);
            }
        }
        
        /// <summary>
        /// Copies the five static-IP fields from mNetworkItem onto the AP object, then passes each
        /// to WiFi in the same order: address, gateway, prefix length, DNS1, DNS2. It is called
        /// only after the AP has been switched to static configuration.
        /// </summary>
        void UpdateInfo(AP ap)
        {
            Logger.Debug("");

            ap.IPv4 = mNetworkItem.IPv4;
            ap.GatewayAddress = mNetworkItem.GatewayAddress;
            ap.NetworkPrefixLength = mNetworkItem.NetworkPrefixLength;
            ap.Dns1 = mNetworkItem.Dns1;
            ap.Dns2 = mNetworkItem.Dns2;
            
            mWifi.UpdateIPAddress(ap, mNetworkItem.IPv4);
            mWifi.UpdateGatewayAddress(ap, mNetworkItem.GatewayAddress);
            mWifi.UpdateNetworkPrefixLength(ap, mNetworkItem.NetworkPrefixLength);
            mWifi.UpdateDns1(ap, mNetworkItem.Dns1);
            mWifi.UpdateDns2(ap, mNetworkItem.Dns2);
        }
    }
}
