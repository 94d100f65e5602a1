/*
 * Edits one field of a network entry being added, through a dialog page that offers either a text
 * field or a list of radio options. The caller builds the page with CreateComponents for typed
 * values or CreateRadioComponents for choices. The page title is compared against localized
 * strings, and it decides both the option selected at first and which AddNetworkItem property OK
 * writes. On OK the shared AddNetworkInfoSource is cleared and refilled with the rows of the
 * edited group, and then the page pops itself off the default navigator. When the user picks the
 * first IP-settings option, the page pushes IPSettingsInfoPage, which writes the static address
 * fields straight into the same item.
 */
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI.Text;

namespace SettingWiFi
{
    /// <summary>
    /// One instance serves one field. mTitle is set by whichever Create method runs and is read
    /// again when OK is pressed, so one of the two Create methods must run before the page is
    /// shown.
    /// </summary>
    class AddNetworkInfoInputPage : DialogPage
    {
        /// <summary>
        /// The item this page reads current values from and writes the result into; it is also
        /// handed to IPSettingsInfoPage, which writes into the same object.
        /// </summary>
        private AddNetworkItem          mAddItem;
        /// <summary>
        /// Cleared and partly refilled on every OK so that its rows reflect the new value.
        /// </summary>
        private AddNetworkInfoSource    mInfoSource;
        private TextField               mValueField;
        private RadioButton[]           mRadioButtons;
        private RadioButtonGroup        mGroup;
        private string                  mTitle;
        private int                     mCount;
        private string                  mImagesPath;
        private string[]                mOptionNames;
        /// <summary>
        /// Index of the option selected now. It starts from the item's current value, changes with
        /// each selection, and is used on OK to pick the option name to store.
        /// </summary>
        private int                     mSelectedIndex;
        private bool                    mLaunched;      // To prevent launching of IP setting window when it is already launched.

        internal AddNetworkInfoInputPage(AddNetworkItem item, AddNetworkInfoSource infoSource)
        {
            Logger.Debug("AddNetworkInfoInputPage");
            mAddItem = item;
            mInfoSource = infoSource;
            mGroup = new RadioButtonGroup();
            // Base folder for the radio icon images used by CreateRadioButtonStyle.
            mImagesPath = TextResources.Resources.GetPath() + "/images/";
        }

        internal void CreateComponents(string title, string value)
        {
            mTitle = title;
            RecyclerViewItem contentView = new RecyclerViewItem()
            {
                Layout = new LinearLayout() { LinearOrientation = LinearLayout.Orientation.Vertical },
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.WrapContent
            };

            // Only the password title gets a masked field. Every other title gets a plain field
            // that shows the current value as placeholder text, not as editable text, so OK stores
            // only what the user types.
            if (mTitle == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_HEADER_PASSWORD"))
            {
                mValueField = CreatePasswordField();
            }
            else
            {
                mValueField = new TextField()
                {
                    WidthSpecification = 600,
                    PlaceholderText = value
                };
            }

            contentView.Add(mValueField);

            // Cancel pops the page without touching the item or the list.
            Button cancelBtn = new Button() { Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_SK_CANCEL") };
            cancelBtn.Clicked += OnCancelClicked;

            Button okBtn = new Button() { Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_SK2_OK") };
            okBtn.Clicked += OnOkClicked;

            AlertDialog dialog = new AlertDialog()
            {
                Title = title,
                Content = contentView,
                Actions = new View[] { cancelBtn, okBtn }
            };

            Content = dialog;
        }

        internal TextField CreatePasswordField()
        {
            Logger.Debug("");
            TextField passwordField = new TextField()
            {
                WidthSpecification = 600,
                BackgroundColor = Color.Silver,
                PlaceholderText = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_HEADER_PASSWORD")
            };

            // Masks each character with '*' and leaves the last typed character visible for 1000
            // ms before it is masked.
            HiddenInput hiddenInput = new HiddenInput() { Mode = HiddenInputModeType.ShowLastCharacter, SubstituteCharacter = '*',
                SubstituteCount = 0, ShowLastCharacterDuration = 1000 };
            passwordField.SetHiddenInput(hiddenInput);

            return passwordField;
        }

        internal void CreateRadioComponents(string title, string[] options)
        {
            Logger.Debug("CreateRadioComponents" + title);
            mTitle = title;
            mOptionNames = options;
            // mCount sizes both the button array and the loop in CreateRadioOptions.
            mCount = options.Length;
            mRadioButtons = new RadioButton[mCount];

            // Must run after mTitle is set, since it picks its branch by title. The index it
            // returns must be smaller than options.Length or the button indexing below throws; for
            // example, a security type of WPA2 PSK gives 3 and needs at least four options.
            getSelectedIndex();
            View optionView = new View()
            {
                Layout = new LinearLayout() { LinearOrientation = LinearLayout.Orientation.Vertical },
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.WrapContent
            };

            Button okBtn = new Button() { Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_SK2_OK") };
            okBtn.Clicked += OnRadioOkClicked;
            CreateRadioOptions(optionView);

            // The initial selection runs OnSelectionChanged through the button's event. With this
            // flag set, that call records the index without pushing the IP page and then clears
            // the flag, so only later user choices open the page.
            mLaunched = true;
            mRadioButtons[mSelectedIndex].IsSelected = true;

            AlertDialog dialog = new AlertDialog()
            {
                Title = mTitle,
                Content = optionView,
                Actions = new View[] { okBtn }
            };

            Content = dialog;
        }

        /// <summary>
        /// Maps the item's current value for the titled field to a position in the option list,
        /// assuming the options are ordered as in these cases. An unmatched or null value, or any
        /// other title, leaves 0; for example, IPSettings of DHCP gives 1.
        /// </summary>
        private void getSelectedIndex()
        {
            Logger.Debug("");
            mSelectedIndex = 0;
            if (mTitle == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BUTTON_SECURITY_ABB"))
            {
                switch (mAddItem.SecurityType)
                {
                    case "None":
                        mSelectedIndex = 0;
                        break;
                    case "WEP":
                        mSelectedIndex = 1;
                        break;
                    case "WPA PSK":
                        mSelectedIndex = 2;
                        break;
                    case "WPA2 PSK":
                        mSelectedIndex = 3;
                        break;
                }
            }
            else if (mTitle == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_IP_SETTINGS"))
            {
                switch (mAddItem.IPSettings)
                {
                    case "Static":
                        mSelectedIndex = 0; break;
                    case "DHCP":
                        mSelectedIndex = 1; break;
                }
            }
            else if (mTitle == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_PROXY"))
            {
                switch (mAddItem.ProxyType)
                {
                    case "None":
                        mSelectedIndex = 0;
                        break;
                    case "Manual":
                        mSelectedIndex = 1;
                        break;
                }
            }
        }

        private void CreateRadioOptions(View optionView)
        {   
            // Each row is a two-column grid: the option name in a label 150 wide, then a 48 by 48
            // radio button.
            for (int i=0; i< mCount; i++)
            {
                // Copied on each pass because a for loop shares one variable across iterations; if
                // the handlers captured i directly, every handler would see the final value
                // mCount.
                int index = i;
                View option = new View()
                {
                    Layout = new GridLayout()
                    {
                        GridOrientation = GridLayout.Orientation.Horizontal,
                        Columns = 2,
                        Rows = 1,
                        ColumnSpacing = 10
                    }
                };
                mRadioButtons[i] = new RadioButton();

                // The button's current style is edited and applied back, so only the icon settings
                // change.
                ButtonStyle radioButtonStyle = mRadioButtons[i].Style;
                CreateRadioButtonStyle(radioButtonStyle);

                mRadioButtons[i].SelectedChanged += (object sender, SelectedChangedEventArgs args) => { OnSelectionChanged(sender, args, index); };
                mRadioButtons[i].ApplyStyle(radioButtonStyle);
                mRadioButtons[i].Size = new Size(48, 48);
                mRadioButtons[i].Icon.Size = new Size(48, 48);

                // Membership in the shared group makes selecting one button deselect the others.
                // Any event for a deselected button carries IsSelected false and is ignored by
                // OnSelectionChanged.
                mGroup.Add(mRadioButtons[i]);
                TextLabel text = new TextLabel(mOptionNames[i]);
                text.WidthSpecification = 150;
                option.Add(text);
                option.Add(mRadioButtons[i]);

                optionView.Add(option);
            }
        }

        private void CreateRadioButtonStyle(ButtonStyle buttonStyle)
        {
            Logger.Debug("");

            // Disabled states are drawn at 0.4 opacity, while normal and selected stay fully
            // opaque.
            buttonStyle.Icon.Opacity = new Selector<float?>()
            {
                Normal = 1.0f,
                Selected = 1.0f,
                Disabled = 0.4f,
                DisabledSelected = 0.4f
            };
            buttonStyle.Icon.BackgroundImage = "";
            // The off and on images follow the selected state, with the same pair for enabled and
            // disabled buttons.
            buttonStyle.Icon.ResourceUrl = new Selector<string>()
            {
                Normal = mImagesPath + "controller_btn_radio_off.png",
                Selected = mImagesPath + "controller_btn_radio_on.png",
                Disabled = mImagesPath + "controller_btn_radio_off.png",
                DisabledSelected = mImagesPath + "controller_btn_radio_on.png",
            };
        }

        /// <summary>
        /// i is the button position captured in CreateRadioOptions, which equals the option's index
        /// in mOptionNames.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectedChangedEventArgs e, int i)
        {
            Logger.Debug($"{i}th RadioButton's IsSelected is changed to {e.IsSelected}.");
            if (e.IsSelected)
            {
                mSelectedIndex = i;
                Logger.Debug("Selected index: " + mSelectedIndex);
                if (!mLaunched)
                {
                    CreateIpSettingsInfoPage();
                }
                mLaunched = false;
            }
        }

        /// <summary>
        /// Opens the static address form only for the IP settings dialog and only at index 0, which
        /// getSelectedIndex maps to Static; other titles and indexes do nothing. The new page is
        /// pushed on top, so this dialog stays underneath and still needs its own OK to store the
        /// choice.
        /// </summary>
        private void CreateIpSettingsInfoPage()
        {
            if (mTitle == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_IP_SETTINGS")
                && mSelectedIndex == 0)
            {
                Logger.Debug("");
                IPSettingsInfoPage page = new(mAddItem);
                page.CreateComponents(ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_IP_SETTINGS"));
                NUIApplication.GetDefaultWindow().GetDefaultNavigator()?.Push(page);
            }
        }

        /// <summary>
        /// Stores the display name of the chosen option. The values that getSelectedIndex expects,
        /// such as None, WEP and Static, only round-trip if the option names match them.
        /// </summary>
        private void OnRadioOkClicked(object source, ClickedEventArgs args)
        {
            Logger.Debug("OnRadioOkClicked");

            // Clearing first keeps the list from gaining duplicate rows, since the Show methods
            // only append.
            mInfoSource.Clear();
            UpdateInfo(mTitle, mOptionNames[mSelectedIndex]);

            NUIApplication.GetDefaultWindow().GetDefaultNavigator()?.Pop();
        }

        private void OnOkClicked(object sender, ClickedEventArgs e)
        {
            Logger.Debug("OnOkClicked : " + mTitle);

            mInfoSource.Clear();
            UpdateInfo(mTitle, mValueField.Text);

            NUIApplication.GetDefaultWindow().GetDefaultNavigator()?.Pop();
        }

        private void OnCancelClicked(object sender, ClickedEventArgs e)
        {
            Logger.Debug("OnCancelClicked");
            NUIApplication.GetDefaultWindow().GetDefaultNavigator()?.Pop();
        }

        /// <summary>
        /// Picks the property by comparing the title to localized strings. Name, security and
        /// password re-add only the network rows, while IP settings and proxy re-add only the
        /// advanced rows. Because the caller cleared the list, the other group's rows are not
        /// re-added here, and a title that matches no branch leaves the list empty.
        /// </summary>
        private void UpdateInfo(string fieldName, string value)
        {
            Logger.Debug("UpdateInfo");
            if (fieldName == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_NETWORK_NAME"))
            {
                Logger.Debug("Name: Updating value to " + value + " from " + mAddItem.NetworkName);
                mAddItem.NetworkName = value;
                mInfoSource.ShowNetworkInfo();
            }
            else if (fieldName == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BUTTON_SECURITY_ABB"))
            {
                Logger.Debug("Security: Updating value to " + value + " from " + mAddItem.SecurityType);
                mAddItem.SecurityType = value;
                mInfoSource.ShowNetworkInfo();
            }
            else if (fieldName == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_IP_SETTINGS"))
            {
                Logger.Debug("IP: Updating value to " + value + " from " + mAddItem.IPSettings);
                mAddItem.IPSettings = value;
                mInfoSource.ShowAdvancedInfo();
            }
            else if (fieldName == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_PROXY"))
            {
                Logger.Debug("Proxy: Updating value to " + value + " from " + mAddItem.ProxyType);
                mAddItem.ProxyType = value;
                mInfoSource.ShowAdvancedInfo();
            }
            else if (fieldName == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_HEADER_PASSWORD"))
            {
                // Unlike the other branches, the value itself is kept out of the log.
                Logger.Debug("Password: Updating value");
                mAddItem.Password = value;
                mInfoSource.ShowNetworkInfo();
            }
        }
    }


    /// <summary>
    /// Form for static IPv4 details, pushed from the IP settings dialog; it writes five typed
    /// values straight into the shared item and pops itself.
    /// </summary>
    class IPSettingsInfoPage : DialogPage
    {
        private AddNetworkItem  mAddNetworkItem;
        private string          mTitle;
        private TextField[]     infoFields;
        private string[]        infoFieldTitles;

        internal IPSettingsInfoPage(AddNetworkItem item)
        {
            Logger.Debug("IPSettingsInfoPage");
            mAddNetworkItem = item;
            // Fixed at five to match the titles below and the indexes read in OnOkClicked.
            infoFields = new TextField[5];
            // Order matters: OnOkClicked maps positions 0 to 4 to address, gateway, prefix length,
            // DNS 1 and DNS 2.
            infoFieldTitles = new string[]
            {
                ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_IP_ADDRESS"),
                ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_GATEWAY"),
                ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BODY_NETWORK_PREFIX_LENGTH"),
                ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_DNS_1"),
                ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_DNS_2")
            };
        }

        internal void CreateComponents(string title)
        {
            mTitle = title;
            View contentView = new View()
            {
                Layout = new LinearLayout() { LinearOrientation = LinearLayout.Orientation.Vertical },
                WidthSpecification = LayoutParamPolicies.WrapContent,
                HeightSpecification = LayoutParamPolicies.WrapContent
            };

            // The heading text is fixed rather than taken from the localized strings.
            TextLabel label = new TextLabel("Static")
            {
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            contentView.Add(label);

            CreateInfoFields(contentView);

            Button okBtn = new Button() { Text = ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_WIFI_BODY_DONE") };
            okBtn.Clicked += (s, e) => OnOkClicked(s, e);
            AlertDialog dialog = new AlertDialog()
            {
                Title = mTitle,
                Content = contentView,
                Actions = new View[] { okBtn }
            };

            Content = dialog;
        }

        private void CreateInfoFields(View infoView)
        {
            string hint = "";
            for (int i = 0; i < infoFields.Length; ++i)
            {
                // Prefix length gets a numeric hint of 0, and the other four fields get a dotted
                // address hint.
                if (infoFieldTitles[i] == ResourceManager.TextResourceManager.NUIGadgetResourceManager.GetString("IDS_ST_BODY_NETWORK_PREFIX_LENGTH"))
                {
                    hint = "0";
                }
                else
                {
                    hint = "0.0.0.0";
                }
                TextLabel label1 = new TextLabel(infoFieldTitles[i]);
                // Each field is named after its title and shows its hint only as placeholder, so a
                // field the user leaves alone holds no typed text.
                infoFields[i] = new TextField()
                {
                    Name = infoFieldTitles[i],
                    WidthSpecification = 250,
                    PlaceholderText = hint,
                    BackgroundColor = Color.LightGrey
                };
                infoView.Add(label1);
                infoView.Add(infoFields[i]);
            }
        }
        
        /// <summary>
        /// Copies the raw text with no parsing or validation, then pops back to the radio dialog;
        /// the info list is not refreshed here.
        /// </summary>
        private void OnOkClicked(object sender, ClickedEventArgs e)
        {
            Logger.Debug("OnOkClicked ");
            mAddNetworkItem.IPv4 = infoFields[0].Text;
            mAddNetworkItem.GatewayAddress = infoFields[1].Text;
            mAddNetworkItem.NetworkPrefixLength = infoFields[2].Text;
            mAddNetworkItem.Dns1 = infoFields[3].Text;
            mAddNetworkItem.Dns2 = infoFields[4].Text;

            NUIApplication.GetDefaultWindow().GetDefaultNavigator()?.Pop();
        }

    }

}
