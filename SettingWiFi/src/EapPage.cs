/*
 * Shows the EAP sign-in form for one access point: a title bar with its ESSID, a list of the EAP
 * method, phase-2 authentication and user certificate values, identity and password inputs, and
 * Cancel/OK buttons. CreateComponents must run after construction and before the page is shown,
 * because it builds every view, including the password field and OK button that later handlers
 * use. Tapping a list row pushes an EapInfoInputPage that receives this page's EapItem and list
 * source. Back, Cancel and OK each pop the page off the default navigator, and OK stays disabled
 * until the password has at least eight characters.
 */
using System;
using Tizen.Network.WiFi;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using SettingCore.Views;
using Tizen.NUI.Text;
namespace SettingWiFi
{
    internal class EapPage : ContentPage
    {
        private AP mAp;
        private WiFi mWifi;
        /// <summary>
        /// The EAP values shown in the list; the same object is handed to the list source and to
        /// every EapInfoInputPage opened from this page.
        /// </summary>
        private EapItem mEapItem;

        private TextField mPasswordField;
        private TextField mIdentityField;
        private Button mConnectButton;
        private EapInfoSource mEapDetailsInfoSource = null;
        private CollectionView mEapDetailsCollection = null;

        internal EapPage(WiFi wifi)
        {
            Logger.Debug("EapPage");
            mWifi = wifi;
            // Starts with PEAP as the method and the IDS_ST_BODY_NONE resource string for the
            // other two fields, which are the values the list shows on first display.
            mEapItem = new EapItem("PEAP", ResourceManager.TextResourceManager.GetString("IDS_ST_BODY_NONE"), ResourceManager.TextResourceManager.GetString("IDS_ST_BODY_NONE"));
        }

        internal void CreateComponents(AP ap)
        {
            // The source wraps this page's own EapItem, so a second CreateComponents call builds a
            // fresh list from whatever values that item holds then.
            mEapDetailsInfoSource = new EapInfoSource(mWifi, mEapItem);

            mAp = ap;

            var titleBar = new AppBar
            {
                Title = mAp.Essid,
            };

            // Reuses the theme's AppBar back-button style so the custom back button matches the
            // default one while its clicks go to OnBackClicked.
            var defaultStyle = ThemeManager.GetStyle("Tizen.NUI.Components.AppBar") as AppBarStyle;
            var backButtonStyle = defaultStyle.BackButton;
            var backButton = new Button(backButtonStyle);
            backButton.Clicked += OnBackClicked;
            titleBar.NavigationContent = backButton;

            View page1Content = new View
            {
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                    HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin,
                },
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent
            };

            // Only the details list and the input fields scroll; the button row is added to
            // page1Content after this view, so it stays below the scrolling area.
            View scrollableContent = new ScrollableBase
            {
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                    HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin,
                },
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                HideScrollbar = false
            };

            mEapDetailsCollection = new CollectionView
            {
                ItemsSource = mEapDetailsInfoSource,
                ItemsLayouter = new LinearLayouter(),
                ItemTemplate = CreateItemTemplate(),
                IsGrouped = false,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
            };

            // Rows are added after ItemsSource is set; each Add on the ObservableCollection raises
            // a change notification that the CollectionView receives.
            mEapDetailsInfoSource.ShowEapInfo();

            View infoContainer = new View
            {
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                    HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin,
                },
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                Padding = new Extents(16, 0, 0, 0),
            };

            TextLabel myTextLabel1 = new TextLabel(ResourceManager.TextResourceManager.GetString("IDS_WIFI_BODY_IDENTITY"));
            myTextLabel1.Margin = new Extents(0, 0, 10, 20);
            infoContainer.Add(myTextLabel1);
            // Each input is laid out as label, entry row, then an underline rule, inside the
            // 16-unit left padding of infoContainer.
            infoContainer.Add(CreateIdentityEntryItem());
            infoContainer.Add(CreateUnderline());

            TextLabel myTextLabel2 = new TextLabel(ResourceManager.TextResourceManager.GetString("IDS_WIFI_HEADER_PASSWORD"));
            myTextLabel2.Margin = new Extents(0, 0, 30, 20);
            infoContainer.Add(myTextLabel2);
            infoContainer.Add(CreatePasswordEntryItem());
            infoContainer.Add(CreateUnderline());

            var buttonContainer = new View
            {
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Horizontal,
                    HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin
                },
                Padding = new Extents(110, 0, 10, 8)
            };


            var cancelButton = new Button
            {
                Text = ResourceManager.TextResourceManager.GetString("IDS_WIFI_SK_CANCEL"),
                WidthSpecification = 252,
                HeightSpecification = 48,
                BackgroundColor = Color.White,
                TextColor = new Color("#FF6200"),
                BorderlineColor = new Color("#FF6200"),
                BorderlineWidth = 2
            };
            cancelButton.Clicked += OnCancelClicked;

            mConnectButton = new Button
            {
                Text = ResourceManager.TextResourceManager.GetString("IDS_WIFI_SK_OK"),
                WidthSpecification = 252,
                HeightSpecification = 48,
                Margin = new Extents(160, 0, 0, 0).SpToPx()
            };
            // Starts disabled because the password field is empty; OnTextChanged enables it once
            // the text reaches eight characters.
            mConnectButton.IsEnabled = false;
            mConnectButton.Clicked += OnConnectClicked;

            buttonContainer.Add(cancelButton);
            buttonContainer.Add(mConnectButton);

            scrollableContent.Add(mEapDetailsCollection);
            scrollableContent.Add(infoContainer);
            page1Content.Add(scrollableContent);
            page1Content.Add(buttonContainer);
            AppBar = titleBar;
            Content = page1Content;
        }

        private void OnBackClicked(object source, ClickedEventArgs args)
        {
            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Pop();
        }

        /// <summary>
        /// Each generated row binds its label to InfoTitle and its sub-label to InfoValue of the
        /// EapInfoText it displays. Clicks go to OnInfoItemClicked, which reads that EapInfoText
        /// back from the row's BindingContext.
        /// </summary>
        private DataTemplate CreateItemTemplate()
        {
            return new DataTemplate(() =>
            {
                DefaultLinearItem contentItem = new DefaultLinearItem()
                {
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                };
                contentItem.Label.SetBinding(TextLabel.TextProperty, "InfoTitle");
                contentItem.Label.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin;

                contentItem.SubLabel.SetBinding(TextLabel.TextProperty, "InfoValue");
                contentItem.SubLabel.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin;
                // Rows act as plain tap targets without keeping a selected state.
                contentItem.IsSelectable = false;
                contentItem.Clicked += OnInfoItemClicked;

                return contentItem;
            });
        }


        private void OnCancelClicked(object source, ClickedEventArgs args)
        {
            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Pop();
        }

        private void OnConnectClicked(object source, ClickedEventArgs args)
        {
            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Pop();
        }

        /// <summary>
        /// Finds the tapped field by comparing the row title with the same resource strings
        /// ShowEapInfo used as titles. A title that matches none of them only logs. If two keys
        /// resolved to identical text, the earlier branch would win.
        /// </summary>
        private void OnInfoItemClicked(object sender, ClickedEventArgs e)
        {
            Logger.Debug("OnInfoItemClicked");
            var item = (DefaultLinearItem)sender;
            var info = item.BindingContext as EapInfoText;

            // BindingContext is null or of another type when the row has no EapInfoText bound; the
            // tap is then ignored after logging.
            if (info == null)
            {
                Logger.Error("Info null");
                return;
            }

            Logger.Debug("Item Clicked: " + info.InfoTitle);

            if (info.InfoTitle == ResourceManager.TextResourceManager.GetString("IDS_ST_BUTTON_EAP_METHOD"))
            {
                OnEapMethodClicked(sender, e);
            }
            else if (info.InfoTitle == ResourceManager.TextResourceManager.GetString("IDS_ST_BUTTON_PHASE_AUTHENTICATION"))
            {
                OnPhase2AuthenticationClicked(sender, e);
            }
            else if (info.InfoTitle == ResourceManager.TextResourceManager.GetString("IDS_ST_BUTTON_USER_CERTIFICATE"))
            {
                OnUserCertificateClicked(sender, e);
            }
            else
            {
                Logger.Debug("Not a valid field");
            }
        }

        /// <summary>
        /// Each of the three option handlers builds an EapInfoInputPage with a fixed, unlocalized
        /// option list and the matching resource title, then pushes it onto the default navigator.
        /// The shared mEapItem and mEapDetailsInfoSource are passed, so the input page gets the
        /// same objects this page displays.
        /// </summary>
        public void OnEapMethodClicked(object source, ClickedEventArgs e)
        {
            Logger.Debug("OnEapMethodClicked");
            string[] EapMethodOptions = { "PEAP", "TLS", "TTLS", "SIM", "AKA" };
            EapInfoInputPage myPageVC = new EapInfoInputPage(mEapItem, mEapDetailsInfoSource);
            myPageVC.CreateRadioComponents(ResourceManager.TextResourceManager.GetString("IDS_ST_BUTTON_EAP_METHOD"), EapMethodOptions);

            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Push(myPageVC);
        }

        public void OnPhase2AuthenticationClicked(object source, ClickedEventArgs e)
        {
            Logger.Debug("OnPhase2AuthenticationClicked");
            string[] Phase2AuthenticationOptions = { "None", "MSCHAPV2", "GTC" };
            EapInfoInputPage myPageVC = new EapInfoInputPage(mEapItem, mEapDetailsInfoSource);
            myPageVC.CreateRadioComponents(ResourceManager.TextResourceManager.GetString("IDS_ST_BUTTON_PHASE_AUTHENTICATION"), Phase2AuthenticationOptions);

            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Push(myPageVC);
        }

        public void OnUserCertificateClicked(object source, ClickedEventArgs e)
        {
            Logger.Debug("OnUserCertificateClicked");
            string[] UserCertificateOptions = { "None", "Wifiserver", "Wificonv", "WL3-server" };
            EapInfoInputPage myPageVC = new EapInfoInputPage(mEapItem, mEapDetailsInfoSource);
            myPageVC.CreateRadioComponents(ResourceManager.TextResourceManager.GetString("IDS_ST_BUTTON_USER_CERTIFICATE"), UserCertificateOptions);

            NUIWindowExtentions.GetDefaultNavigator(NUIApplication.GetDefaultWindow()).Push(myPageVC);
        }

        /// <summary>
        /// Builds the password row: the field, a clear button and a show/hide toggle side by side,
        /// 35 units high.
        /// </summary>
        private View CreatePasswordEntryItem()
        {
            View horizontalContainer = new View
            {
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Horizontal,
                    HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin
                },
                HeightSpecification = 35
            };

            mPasswordField = CreatePasswordField();
            // Subscribed only after CreatePasswordField returns, so the Text reassignment inside
            // UpdateHiddenProperty during creation does not reach OnTextChanged. mConnectButton is
            // also not created yet at this point.
            mPasswordField.TextChanged += OnTextChanged;

            horizontalContainer.Add(mPasswordField);
            horizontalContainer.Add(GetCrossButton());
            horizontalContainer.Add(GetEyeButton());
            return horizontalContainer;
        }

        /// <summary>
        /// The identity row holds only the field, with no clear or eye buttons.
        /// </summary>
        private View CreateIdentityEntryItem()
        {
            View horizontalContainer = new View
            {
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Horizontal,
                    HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin
                },
                HeightSpecification = 35
            };

            mIdentityField = CreateIdentityField();

            horizontalContainer.Add(mIdentityField);

            return horizontalContainer;
        }

        /// <summary>
        /// A 1-unit-high bordered view used as a rule under each input; it is 530 wide, against 534
        /// for the fields.
        /// </summary>
        private View CreateUnderline()
        {
            return new View
            {
                BorderlineColor = new Color("#FF6200"),
                BorderlineWidth = 1,
                WidthSpecification = 530,
                HeightSpecification = 1
            };
        }

        private void OnTextChanged(object sender, TextField.TextChangedEventArgs e)
        {
            // Any exception, for example from a null field or button, is logged at debug level and
            // otherwise ignored, so typing never fails because of this check.
            try
            {
                Logger.Debug($"Password field changed");
                // Example: 7 characters gives false and keeps OK disabled, 8 gives true, and
                // deleting back to 7 disables it again.
                mConnectButton.IsEnabled = mPasswordField.Text.Length >= 8;
            }
            catch (Exception ex)
            {
                Logger.Debug($"Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Creates the masked password field with the password keyboard layout.
        /// </summary>
        internal TextField CreatePasswordField()
        {
            Logger.Debug("+");
            TextField tempcheckPasswordField = new TextField
            {
                WidthSpecification = 534,
                HeightSpecification = 35,
                BackgroundColor = Color.White,
                PlaceholderText = ResourceManager.TextResourceManager.GetString("IDS_WIFI_HEADER_PASSWORD")
            };

            InputMethod imsettings = new InputMethod
            {
                PanelLayout = InputMethod.PanelLayoutType.Password
            };
            // OutputMap turns the InputMethod settings into the PropertyMap that
            // TextField.InputMethodSettings takes.
            PropertyMap settings = imsettings.OutputMap;
            tempcheckPasswordField.InputMethodSettings = settings;

            // Must be stored before UpdateHiddenProperty, which works on mPasswordField rather
            // than on this local variable; without it the call would act on a null or previous
            // field.
            mPasswordField = tempcheckPasswordField;
            UpdateHiddenProperty(true);

            return tempcheckPasswordField;
        }

        internal TextField CreateIdentityField()
        {
            Logger.Debug("+");
            TextField tempcheckPasswordField = new TextField
            {
                WidthSpecification = 534,
                HeightSpecification = 35,
                BackgroundColor = Color.White,
                PlaceholderText = ResourceManager.TextResourceManager.GetString("IDS_WIFI_BODY_IDENTITY")
            };

            // Requests the same password keyboard layout as the password field, but no HiddenInput
            // is applied, so the identity text is shown as typed.
            InputMethod imsettings = new InputMethod
            {
                PanelLayout = InputMethod.PanelLayoutType.Password
            };
            PropertyMap settings = imsettings.OutputMap;
            tempcheckPasswordField.InputMethodSettings = settings;

            mIdentityField = tempcheckPasswordField;

            return tempcheckPasswordField;
        }

        private Button GetCrossButton()
        {
            string iconImagePath = "/images/cross_icon.png";
            var button = CreateButton(iconImagePath);
            button.Clicked += OnCrossButtonClicked;

            return button;
        }

        /// <summary>
        /// CreateButton turns IsSelectable off, so setting it back to true here makes only the eye
        /// button keep a selected state across clicks; the cross button stays a plain button.
        /// </summary>
        private Button GetEyeButton()
        {
            string iconImagePath = "/images/eye_icon.png";
            var button = CreateButton(iconImagePath);
            button.Clicked += OnEyeButtonClicked;
            button.IsSelectable = true;

            return button;
        }

        /// <summary>
        /// Reads the button's selection state at click time: selected shows the password plainly,
        /// unselected masks it again.
        /// </summary>
        private void OnEyeButtonClicked(object sender, ClickedEventArgs e)
        {
            Logger.Debug("+");
            var button = (Tizen.NUI.Components.Button)sender;

            HiddenInput hideInput = this.mPasswordField.GetHiddenInput();
            if (button.IsSelected)
            {
                Logger.Debug("Show Password Selected");
                UpdateHiddenProperty(false);
            }
            else
            {
                Logger.Debug("Show Password UnSelected");
                UpdateHiddenProperty(true);
            }
        }

        /// <summary>
        /// Clears only the password field; the identity field is left as it is.
        /// </summary>
        private void OnCrossButtonClicked(object sender, ClickedEventArgs e)
        {
            Logger.Debug("+");
            var button = (Tizen.NUI.Components.Button)sender;
            this.mPasswordField.Text = "";
        }

        /// <summary>
        /// Builds a 48x48 icon button whose corner radius of 50 makes it round and whose background
        /// follows GetDefaultColorSelector per state. The style sets IsSelectable true, but the
        /// button turns it off, so callers opt back in as GetEyeButton does.
        /// </summary>
        private Button CreateButton(string iconImagePath)
        {
            int buttonLength = 48;
            var defaultStyle = new ButtonStyle()
            {
                IsSelectable = true,
                CornerRadius = 50,
                BackgroundColor = GetDefaultColorSelector()
            };

            var button = new Button(defaultStyle)
            {
                WidthSpecification = buttonLength,
                HeightSpecification = buttonLength,
                IconURL = TextResources.Resources.GetPath() + iconImagePath,
                IsSelectable = false
            };
            return button;
        }

        /// <summary>
        /// Switches the password field between masked and plain display. Masked mode substitutes
        /// '*' for the characters and shows the last typed character for a
        /// ShowLastCharacterDuration of 1000. HideNone shows all text.
        /// </summary>
        private void UpdateHiddenProperty(bool hide)
        {
            Logger.Debug("+");
            HiddenInput newHideInput;
            if (hide)
            {
                newHideInput = new HiddenInput()
                {
                    Mode = HiddenInputModeType.ShowLastCharacter,
                    SubstituteCharacter = '*',
                    SubstituteCount = 0,
                    ShowLastCharacterDuration = 1000
                };
            }
            else
            {
                newHideInput = new HiddenInput()
                {
                    Mode = HiddenInputModeType.HideNone
                };
            }

            //textField.Text will be refreshed when text changes.
            this.mPasswordField.SetHiddenInput(newHideInput);
            this.mPasswordField.Text = this.mPasswordField.Text;
        }

        /// <summary>
        /// Background colors by control state for CreateButton's style, so the round buttons change
        /// color when focused, pressed or disabled.
        /// </summary>
        private Selector<Tizen.NUI.Color> GetDefaultColorSelector()
        {
            return new Selector<Tizen.NUI.Color>()
            {
                Normal = new Color("#FFFFFF"),
                Focused = new Color("#17234D"),
                Pressed = new Color("#FF6200"),
                Disabled = new Color("#CACACA")
            };
        }
    }
}
