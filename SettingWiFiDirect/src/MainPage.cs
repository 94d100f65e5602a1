/*
 * Drives the Wi-Fi Direct settings page and its list of nearby peers. The constructor activates
 * Wi-Fi Direct. OnCreate subscribes to state, connection-status and peer-found events, which
 * OnDestroy removes again, and binds a grouped CollectionView to a PeerSource. State events are
 * the main control path: they start discovery, refresh the peer list, relabel the single
 * more-actions button and toggle the scanning indicator through PeerSource. The mNeedScanning flag
 * carries over between events and decides whether the next Activated state clears the list and
 * scans again. Clicking a peer connects or disconnects it, and incoming connection requests open a
 * popup chosen by the WPS type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SettingCore;
using Tizen.Applications;
using Tizen.Network.WiFiDirect;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using static Tizen.NUI.BaseComponents.ImageView;
using TextResources = SettingWiFiDirect.TextResources;

namespace SettingWiFiDirect
{
    public class MainPage : MenuGadget
    {
        /// <summary>
        /// Items source for the scan list, created in OnCreate. ChangeScanningState ignores calls
        /// made before it exists.
        /// </summary>
        PeerSource mPeerSource;
        /// <summary>
        /// Replaced each time CreateComponents runs; the item template and the Relayout handler
        /// read its width.
        /// </summary>
        CollectionView mScanList;
        /// <summary>
        /// The one more-actions button. Its label follows the Wi-Fi Direct state, and its click
        /// handler branches on that same state.
        /// </summary>
        Button mScanButton;
        /// <summary>
        /// True when the next Activated state should clear the list and start discovery. It is set
        /// in the constructor, on Connecting, after opening the cancel popup and after a PIN popup.
        /// It is cleared only when StartScan or StopDiscovery succeeds.
        /// </summary>
        bool mNeedScanning;
        public override string ProvideTitle() => GetText("IDS_WIFI_BODY_WI_FI_DIRECT_ABB");

        protected override void OnCustomizationUpdate(IEnumerable<MenuCustomizationItem> items)
        {
            Logger.Debug($"{nameof(MainPage)} got customization with {items.Count()} items. Recreating view.");
            // Rebuilds the whole view tree, so mScanList is replaced by a new CollectionView bound
            // to the same mPeerSource; the new views take the old ones' place in the page's view.
            View view = CreateComponents();
            // ToList takes a snapshot, so removing or moving children does not change the
            // collection being iterated; the new view's children are moved into MainView.
            foreach (View child in MainView.Children.ToList()) MainView.Remove(child);
            foreach (View child in view.Children.ToList()) MainView.Add(child);
        }

        public override System.Collections.Generic.IEnumerable<View> ProvideMoreActions()
        {
            ViewStyle buttonViewStyle = GetButtonViewStyle();
            // Starts as Stop because OnCreate marks the list as scanning; UpdateScanButton
            // rewrites the label on later state events.
            mScanButton = new Button
            {
                Text = GetText("IDS_WIFI_SK_STOP"),
            };
            mScanButton.Clicked += OnScanStopButtonClicked;
            mScanButton.ApplyStyle(buttonViewStyle);
            return new View[] { mScanButton };
        }

        private ViewStyle GetButtonViewStyle()
        {
            var viewStyle = new ViewStyle();
            // An opacity of 0 when disabled makes the button invisible rather than greyed out.
            viewStyle.Opacity = new Selector<float?>
            {
                Normal = 1.0f,
                Disabled = 0f,
            };
            return viewStyle;
        }

        public MainPage()
            : base(NUIGadgetType.Widget)
        {
            Logger.Debug("+");
            mNeedScanning = true;
            // Activation is requested before the page is created. The discoverability check only
            // logs, and any exception it throws is logged so construction still completes.
            WiFiDirect.Activate();
            try
            {
                bool discoverable = WiFiDirect.IsDiscoverable();
                if (discoverable)
                {
                    Logger.Debug("Discoverable");
                }
                else
                {
                    Logger.Debug("Not Discoverable");
                }
            }
            catch (Exception e)
            {
                Logger.Debug("Exception: " + e.Message);
            }

            // CreateLoadingIcon builds its animation URL from this resource path, so the path must
            // be set before any view is created.
            TextResources.Resources.SetPath(GetResourcePath(""));
        }

        protected override View OnCreate()
        {
            // These handlers are attached here and detached in OnDestroy, so events reach this
            // page only between the two calls.
            WiFiDirect.WFDStateChanged += OnWFDStateChanged;
            WiFiDirect.WFDStatusChanged += OnConnectionStatusChanged;
            WiFiDirect.WFDPeerFound += OnPeerFound;
            Logger.Debug("MainPage: " + this.GetHashCode().ToString());

            base.OnCreate();

            // Must come before CreateComponents, whose header and item templates call GetText
            // through this manager.
            ResourceManager.TextResourceManager = this;

            mPeerSource = new PeerSource();
            // Marks the list as scanning from the start, which matches the initial Stop label of
            // the scan button.
            ChangeScanningState(true);

            return CreateComponents();
        }

        protected override void OnDestroy()
        {
            Logger.Debug("+");

            WiFiDirect.WFDStateChanged -= OnWFDStateChanged;
            WiFiDirect.WFDStatusChanged -= OnConnectionStatusChanged;
            WiFiDirect.WFDPeerFound -= OnPeerFound;
            base.OnDestroy();
        }

        ~MainPage()
        {
            Logger.Debug("+");
        }

        internal View CreateLoadingIcon()
        {
            // A looping Lottie spinner played between frames 10 and 30; a LoopCount of -1 repeats
            // it without end.
            var loadingIcon = new LottieAnimationView(1.0f, true)
            {
                WidthSpecification = 40,
                HeightSpecification = 40,
                Size = new Size(40, 40, 0),
                URL = TextResources.Resources.GetPath() + "/loadingAnimation.json",
                LoopCount = -1,
            };
            loadingIcon.SetMinMaxFrame(10, 30);
            loadingIcon.Play();
            return loadingIcon;
        }

        internal View CreateComponents()
        {
            Logger.Debug("+");

            var linearLayout = new View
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

            // A grouped list: each group from PeerSource gets a title header with a spinner, and
            // each peer gets an item from CreateItemTemplate.
            mScanList = new CollectionView
            {
                ItemsSource = mPeerSource,
                ItemsLayouter = new LinearLayouter(),
                ItemTemplate = CreateItemTemplate(),
                GroupHeaderTemplate = new DataTemplate(() =>
                {
                    var groupHeaderTemplate = new DefaultTitleItem();
                    groupHeaderTemplate.WidthSpecification = LayoutParamPolicies.MatchParent;
                    // The header binds the group's Title and IconOpacity, so PeerSource can hide
                    // the spinner by opacity alone without stopping the animation.
                    groupHeaderTemplate.Label.SetBinding(TextLabel.TextProperty, "Title");
                    {
                        groupHeaderTemplate.Label.HorizontalAlignment = HorizontalAlignment.Begin;
                        View icon = CreateLoadingIcon();
                        icon.SetBinding(View.OpacityProperty, "IconOpacity");
                        groupHeaderTemplate.Icon = icon;
                    }
                    return groupHeaderTemplate;
                }),
                IsGrouped = true,
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                SelectionMode = ItemSelectionMode.Single,
            };

            // On every relayout, each child is stretched to the list's current width, so items
            // keep full width after the list resizes.
            mScanList.Relayout += new EventHandler((sender, e) =>
            {
                foreach (var child in mScanList.Children)
                {
                    child.SizeWidth = mScanList.SizeWidth;
                }
            });

            linearLayout.Add(header);
            linearLayout.Add(mScanList);
            return linearLayout;
        }

        private void OnWFDStateChanged(object sender, WFDStateChangedEventArgs e)
        {
            Logger.Debug("State: " + e.State + " MainPage addrees: " + this.GetHashCode().ToString());
            switch (e.State)
            {
                case WFDState.Discovering:
                    UpdateScanButton();
                    ChangeScanningState(true);
                    break;
                // With mNeedScanning set, the list is cleared and discovery restarted. Otherwise
                // the stored scan results are shown and the spinner stops. For example, after a
                // connection attempt has set the flag on Connecting, returning to Activated
                // triggers a fresh scan.
                case WFDState.Activated:
                    if (mNeedScanning == true)
                    {
                        mPeerSource.ClearList();
                        StartScan();
                        UpdateScanButton();
                        // mNeedScanning stays set when discovery did not start, and then nothing
                        // is scanning.
                        ChangeScanningState(!mNeedScanning);
                    }
                    else
                    {
                        UpdateDeviceList();
                        UpdateScanButton();
                        ChangeScanningState(false);
                    }
                    break;
                // Stops the spinner and redraws the list from both the scan results and the
                // connected devices.
                case WFDState.Connected:
                    UpdateScanButton();
                    ChangeScanningState(false);
                    ShowConnectedDevice();
                    break;
                // Only sets the flag here, so that when the connection ends back in Activated a
                // new scan starts.
                case WFDState.Connecting:
                    UpdateScanButton();
                    mNeedScanning = true;
                    break;
            }
        }

        private void OnConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs e)
        {
            Logger.Debug("State : " + e.ConnectionState);

            // Only ConnectionRequest is handled. A missing connecting peer is logged, and the
            // method returns without opening any popup.
            switch (e.ConnectionState)
            {
                case WiFiDirectConnectionState.ConnectionRequest:
                    Peer changedPeer = WiFiDirect.GetConnectingPeer();
                    if (changedPeer != null)
                    {
                        Logger.Debug("Connecting Peer macAddress : " + changedPeer.Address);
                    }
                    else
                    {
                        Logger.Debug("Connecting Peer is NULL");
                        return;
                    }

                    OnConnectionRequest(changedPeer);
                    break;
                default:
                    break;
            }
        }

        private void OnPeerFound(object sender, PeerFoundEventArgs e)
        {
            Logger.Debug("Peer Found Details : " + e.Peer.Name + " " + e.Peer.MacAddress);
            // Wraps the event's peer in the page's Peer type before adding it to the list source.
            Peer remotePeer = new Peer(e.Peer);
            mPeerSource.AddPeer(remotePeer);
        }

        private void ChangeScanningState(bool isScanning)
        {
            if (mPeerSource != null)
            {
                Logger.Debug("+");
                mPeerSource.SetScanningState(isScanning);
            }
        }

        /// <summary>
        /// Icon tint for each control state: Normal and Focused share one colour, while Pressed and
        /// Disabled each have their own.
        /// </summary>
        Selector<Color> GetDefaultColorSelector()
        {
            return new Selector<Color>()
            {
                Normal = new Color("#17234D"),
                Focused = new Color("#17234D"),
                Pressed = new Color("#FF6200"),
                Disabled = new Color("#CACACA"),
            };
        }

        private ImageView GetApIconImageView()
        {
            var ImageViewStyle = new ImageViewStyle()
            {
                Color = GetDefaultColorSelector(),
            };
            ImageView imageView = new ImageView(ImageViewStyle);
            // The icon image comes from the bound item's ImageUrl property.
            imageView.SetBinding(ResourceUrlProperty, "ImageUrl");
            imageView.WidthSpecification = 40;
            imageView.HeightSpecification = 40;
            return imageView;
        }

        private DataTemplate CreateItemTemplate()
        {
            Logger.Debug("+");

            return new DataTemplate(() =>
            {
                // Each item shows the peer's Name and StateInfo. Selection is turned off, so a tap
                // goes only to OnPeerClicked.
                DefaultLinearItem item = new DefaultLinearItem()
                {
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                };
                item.Label.SetBinding(TextLabel.TextProperty, "Name");
                {
                    item.Label.HorizontalAlignment = HorizontalAlignment.Begin;
                }
                item.SubLabel.SetBinding(TextLabel.TextProperty, "StateInfo");
                {
                    item.SubLabel.HorizontalAlignment = HorizontalAlignment.Begin;
                }
                var icon = GetApIconImageView();
                item.Icon = icon;

                item.IsSelectable = false;
                // Copies the list's width at the moment the item is created; the Relayout handler
                // keeps it in step afterwards.
                item.SizeWidth = mScanList.SizeWidth;
                item.Clicked += OnPeerClicked;

                return item;
            });
        }

        private void StartScan()
        {
            Logger.Debug("+");

            // On success, clears mNeedScanning and shows the spinner. On failure the flag stays
            // set and nothing else changes here.
            bool result = WiFiDirect.StartDiscovery();
            if (result == true)
            {
                Logger.Debug("Discovery started");
                mNeedScanning = false;
                ChangeScanningState(true);
            }
            Logger.Debug("-");
        }

        private void UpdateDeviceList()
        {
            Logger.Debug("+");
            // Any exception from reading the scan results is logged, and the list is left as it
            // was.
            try
            {
                List<Peer> remotePeers = WiFiDirect.GetScanResult();
                mPeerSource.ShowDiscoveredPeers(remotePeers);
            }
            catch (Exception e)
            {
                Logger.Debug("Exception " + e.Message);
            }
        }

        private void ShowConnectedDevice()
        {
            Logger.Debug("+");

            List<Peer> connectedPeers = WiFiDirect.GetConnectedDevices();
            List<Peer> remotePeers = WiFiDirect.GetScanResult();
            // Hands both lists to PeerSource, which builds the displayed list from scan results
            // and connected peers.
            mPeerSource.ShowPeers(remotePeers, connectedPeers);
        }

        private TextLabel GetHeader()
        {
            Logger.Debug("+");

            string displayName = GetText("IDS_WIFI_BODY_YOUR_DEVICE_HPS_IS_CURRENTLY_VISIBLE_TO_NEARBY_DEVICES");
            // The device name fills the {0} placeholder in the localized text.
            string text = string.Format(displayName, WiFiDirect.getDeviceName());
            TextLabel textLabel = new TextLabel(text);
            return textLabel;
        }

        private void OnPeerClicked(object sender, Tizen.NUI.Components.ClickedEventArgs e)
        {
            Logger.Debug("this: " + this.GetHashCode().ToString());
            // The sender is a DefaultLinearItem from CreateItemTemplate, and its BindingContext is
            // the Peer it displays.
            DefaultLinearItem item = (DefaultLinearItem)sender;
            Peer selectPeer = item.BindingContext as Peer;
            Logger.Info("Name: " + selectPeer.Name + " Address: " + selectPeer.Address);
            // Toggles the peer: connect when it is not connected, otherwise disconnect.
            if (!selectPeer.IsConnected())
            {

                Logger.Debug("Devices is not already connected.");
                selectPeer.Connect();
            }
            else
            {

                Logger.Debug("Disconnect");
                selectPeer.Disconnect();
            }
        }

        private void OnScanStopButtonClicked(object sender, Tizen.NUI.Components.ClickedEventArgs e)
        {
            Logger.Debug("+");

            // One button with four meanings by current state. Discovering stops discovery,
            // Activated starts a scan, Connecting opens the cancel popup, and Connected shows the
            // disconnection warning. Any other state does nothing. These actions match the labels
            // set by UpdateScanButton: Stop, Scan, Cancel and Scan.
            if (WiFiDirect.GetState() == WiFiDirectState.Discovering)
            {
                StopDiscovery();
            }
            else if (WiFiDirect.GetState() == WiFiDirectState.Activated)
            {
                StartScan();
            }
            else if (WiFiDirect.GetState() == WiFiDirectState.Connecting)
            {
                EnableCancelButton();
            }
            else if (WiFiDirect.GetState() == WiFiDirectState.Connected)
            {
                ShowWarningPopup();
            }
        }

        private void StopDiscovery()
        {
            Logger.Debug("+");
            // Success clears mNeedScanning, so the following Activated event refreshes the list
            // instead of rescanning.
            bool result = WiFiDirect.StopDiscovery();
            if (result == true)
            {
                Logger.Debug("Discovery stopped");
                mNeedScanning = false;
                ChangeScanningState(false);
            }

            Logger.Debug("-");
        }

        private void UpdateScanButton()
        {
            // Any state outside these four leaves the current label unchanged.
            var state = WiFiDirect.GetState();
            if (state == WiFiDirectState.Discovering)
            {
                mScanButton.Text = GetText("IDS_WIFI_SK_STOP");
            }
            else if (state == WiFiDirectState.Activated || state == WiFiDirectState.Connected)
            {
                mScanButton.Text = GetText("IDS_WIFI_SK4_SCAN");
            }
            else if (state == WiFiDirectState.Connecting)
            {
                mScanButton.Text = GetText("IDS_WIFI_SK_CANCEL");
            }
        }

        private string GetText(string str) => ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString(str);

        private void EnableCancelButton()
        {
            Logger.Debug("+");

            var cancelConnectionPopup = new CancelConnectionPopup();
            if (cancelConnectionPopup != null)
            {
                // Pushes the popup onto the default navigator, and CancelConnectionPopup removes
                // itself from there.
                NUIApplication.GetDefaultWindow().GetDefaultNavigator().Add(cancelConnectionPopup);
            }

            // Set so that, once the connection ends in Activated, a new scan starts.
            mNeedScanning = true;
        }

        private void OnConnectionRequest(Peer connectingPeer)
        {
            Logger.Debug("+");

            // The popup is chosen by the WPS type. PIN display and PIN keypad also set
            // mNeedScanning, while push-button does not. Any other type shows nothing.
            if (WiFiDirect.GetWps() == WiFiDirectWpsType.PinDisplay)
            {
                var popup = new PinDisplayRequestPopup(connectingPeer);
                popup.ShowPopup();

                mNeedScanning = true;
            }
            else if (WiFiDirect.GetWps() == WiFiDirectWpsType.PinKeypad)
            {
                var popup = new PinKeypadRequestPopup(connectingPeer);
                popup.ShowPopup();

                mNeedScanning = true;
            }
            else if (WiFiDirect.GetWps() == WiFiDirectWpsType.Pbc)
            {
                var popup = new ConnectionPopup(connectingPeer);
                popup.ShowPopup();
            }
        }

        private void ShowWarningPopup()
        {
            // Reached only from the scan button while in the Connected state.
            var popup = new DisconnectionWarningPopup();
            popup.ShowPopup();
        }
    }
}
