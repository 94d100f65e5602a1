/*
 * Builds an alert dialog of radio buttons, one row per option, for whichever EapItem field the
 * title names. The title is compared with the localized EAP method and phase-authentication
 * strings, and any other title means the user certificate. mSelectedIndex starts at the stored
 * value's position and follows the button selected last. OK writes the option at that index back
 * into the field the title picks, rebuilds the rows through the EapInfoSource, and pops the
 * dialog. CreateRadioComponents sets mTitle before calling GetValue, because GetValue picks the
 * field from mTitle.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace SettingWiFi
{
    /// <summary>
    /// The radio dialog of one EAP setting (method, phase 2 authentication or user certificate, told apart by the
    /// title). OK stores the choice in the EapItem and shows the rows again.
    /// </summary>
    internal class EapInfoInputPage : DialogPage
    {
        private EapItem mEapItem;
        private EapInfoSource mInfoSource;
        private RadioButtonGroup mGroup = new RadioButtonGroup();
        private string mTitle;
        private string[] mOptionNames;
        private int mSelectedIndex;

        internal EapInfoInputPage(EapItem item, EapInfoSource infoSource)
        {
            mEapItem = item;
            mInfoSource = infoSource;
        }

        internal void CreateRadioComponents(string title, string[] options)
        {
            mTitle = title;
            mOptionNames = options;
            // The stored value is selected; a value that is no option, such as the localized "None", selects the first.
            mSelectedIndex = Math.Max(0, Array.IndexOf(options, GetValue()));

            View optionView = new View()
            {
                Layout = new LinearLayout() { LinearOrientation = LinearLayout.Orientation.Vertical },
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.WrapContent
            };
            for (int i = 0; i < options.Length; i++)
            {
                // A per-iteration copy for the lambda: the for loop's i is a single variable, so
                // without this copy every button would set options.Length, outside the array that
                // OK indexes.
                int index = i;
                View option = new View()
                {
                    Layout = new GridLayout() { GridOrientation = GridLayout.Orientation.Horizontal, Columns = 2, Rows = 1, ColumnSpacing = 10 }
                };
                // Example: options {"PEAP", "TLS", "TTLS"} with a stored "TLS" give index 1, so
                // only the second button starts selected.
                var radioButton = new RadioButton() { IsSelected = i == mSelectedIndex };
                radioButton.SelectedChanged += (s, e) =>
                {
                    if (e.IsSelected)
                    {
                        mSelectedIndex = index;
                    }
                };
                // Buttons in one RadioButtonGroup deselect each other, so only the latest
                // selection sets mSelectedIndex.
                mGroup.Add(radioButton);
                option.Add(new TextLabel(options[i]) { WidthSpecification = 150 });
                option.Add(radioButton);
                optionView.Add(option);
            }

            Button okBtn = new Button() { Text = ResourceManager.TextResourceManager.GetString("IDS_WIFI_SK2_OK") };
            okBtn.Clicked += OnOkClicked;

            Content = new AlertDialog()
            {
                Title = mTitle,
                Content = optionView,
                Actions = new View[] { okBtn }
            };
        }

        private string GetValue()
        {
            // Compares the title with localized text; OnOkClicked makes the same lookups in the
            // same order, so reading and writing always pick the same field.
            if (mTitle == ResourceManager.TextResourceManager.GetString("IDS_ST_BUTTON_EAP_METHOD"))
            {
                return mEapItem.Eapmethod;
            }
            if (mTitle == ResourceManager.TextResourceManager.GetString("IDS_ST_BUTTON_PHASE_AUTHENTICATION"))
            {
                return mEapItem.Phaseauthentication;
            }
            return mEapItem.Usercertificate;
        }

        private void OnOkClicked(object sender, ClickedEventArgs e)
        {
            // The option's display text itself is stored, not a code.
            string value = mOptionNames[mSelectedIndex];
            if (mTitle == ResourceManager.TextResourceManager.GetString("IDS_ST_BUTTON_EAP_METHOD"))
            {
                mEapItem.Eapmethod = value;
            }
            else if (mTitle == ResourceManager.TextResourceManager.GetString("IDS_ST_BUTTON_PHASE_AUTHENTICATION"))
            {
                mEapItem.Phaseauthentication = value;
            }
            else
            {
                mEapItem.Usercertificate = value;
            }
            // ShowEapInfo only appends, so the old rows go first.
            mInfoSource.Clear();
            mInfoSource.ShowEapInfo();
            // Pop comes last, after the rows are rebuilt.
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
        }
    }
}
