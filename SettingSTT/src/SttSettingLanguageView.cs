/*
 * Builds a page where the user picks the speech-to-text language. The constructor lists a
 * system-language entry followed by the display names the converter makes from the supported
 * language ids. The picker opens on entry 1 when auto language is on, or on the current default
 * language otherwise. OK sends the choice back through SttSettingManager, converting a name to an
 * id, then runs the registered handlers and pops the page; as in the engine page, a failure while
 * loading leaves only the label and the button.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace SettingSTT
{
    /// <summary>
    /// Page with "use system language" first, then the supported languages in the order the service
    /// returns them. OK applies the choice and pops the page.
    /// </summary>
    internal class SttSettingLanguageView : ContentPage
    {
        internal static string LogTag = "Tizen.SttSettingWidget";

        Window mWindow;
        Navigator mNavigator;

        SttSettingManager mSttSettingManager = null;
        /// <summary>
        /// Turns language ids into display names and back; the same instance is used both ways, so
        /// a name must convert back to the id it came from.
        /// </summary>
        SttSettingLanguageConverter mSttSettingLanguageConverter = null;

        ScrollableBase sttLanguageVerticalScrollableBase = null;

        Picker mPicker;
        int mPickerIdx = 0;
        Button mButton;

        public SttSettingLanguageView(Window window)
        {
            Log.Debug(LogTag, "SttSettingLanguage Widget Created");

            mWindow = window;
            // Kept so ButtonClicked can pop this page.
            mNavigator = mWindow.GetDefaultNavigator();

            mSttSettingManager = SttSettingManager.Instance;
            mSttSettingLanguageConverter = new SttSettingLanguageConverter();

            sttLanguageVerticalScrollableBase = new ScrollableBase
            {
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                HideScrollbar = false,
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Center,
                },
            };

            TextLabel languageLabel = new TextLabel
            {
                Text = Resource.Resources.IDS_ST_OPT_LANGUAGE,
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            sttLanguageVerticalScrollableBase.Add(languageLabel);

            try
            {
                List<string> loadList = mSttSettingManager.SttSettingMgrGetLanguageList();
                List<string> nameList = new List<string>();

                // The system-language entry is always first, so picker value 1 means follow the
                // system language.
                nameList.Add(Resource.Resources.IDS_ST_BODY_USE_SYSTEM_LANGUAGE);

                for (int i = 0; i < loadList.Count; i++)
                {
                    // Display names, so entry k of loadList becomes picker value k + 2.
                    nameList.Add(mSttSettingLanguageConverter.SttSettingLanguageConvertIdToLang(loadList[i]));
                }

                // Auto language wins over the stored default, so the default language is not even
                // read when it is on.
                if (mSttSettingManager.SttSettingMgrGetAutoLanguage())
                {
                    mPickerIdx = 1;
                }
                else
                {
                    // IndexOf counts the system entry at index 0, so + 1 gives the 1-based picker
                    // value.
                    string currentLanguage = mSttSettingLanguageConverter.SttSettingLanguageConvertIdToLang(mSttSettingManager.SttSettingMgrGetDefaultLanguage());
                    // Example: [system, A, B] with B current gives IndexOf 2 and value 3; a name
                    // not in the list gives -1 and so 0.
                    mPickerIdx = nameList.IndexOf(currentLanguage) + 1;
                }

                // Bounds are 1 to nameList.Count, which counts the system entry, so two languages
                // give a range of 1 to 3.
                mPicker = new Picker()
                {
                    MinValue = 1,
                    MaxValue = nameList.Count,
                    CurrentValue = mPickerIdx,
                    DisplayedValues = new System.Collections.ObjectModel.ReadOnlyCollection<string>(nameList),
                    SizeWidth = (float)(mWindow.Size.Width * 0.7),
                    SizeHeight = (float)(mWindow.WindowSize.Height * 0.54),
                };
                mPicker.ValueChanged += OnValueChanged;
                sttLanguageVerticalScrollableBase.Add(mPicker);
            }
            catch (Exception e)
            {
                Log.Error(LogTag, e.Message);
            }

            // Added outside the try, so the button is there even without a picker.
            mButton = new Button();
            mButton.Text = "OK";
            mButton.ItemHorizontalAlignment = HorizontalAlignment.Center;
            mButton.CellHorizontalAlignment = HorizontalAlignmentType.Center;
            mButton.Clicked += ButtonClicked;
            sttLanguageVerticalScrollableBase.Add(mButton);

            AppBar = new AppBar()
            {
                Title = "Back",
            };

            Content = sttLanguageVerticalScrollableBase;
        }

        void OnValueChanged(object sender, ValueChangedEventArgs ev)
        {
            Log.Debug(LogTag, "Language Picker Value Changed, CurrentValue: " + mPicker.CurrentValue.ToString());
        }

        void ButtonClicked(object sender, ClickedEventArgs ev)
        {
            try
            {
                if (mPicker.CurrentValue >= mPicker.MinValue && mPicker.CurrentValue <= mPicker.MaxValue)
                {
                    // Subtract 1 because CurrentValue is 1-based while DisplayedValues is 0-based.
                    string displayedLanguageName = mPicker.DisplayedValues[mPicker.CurrentValue - 1];

                    // The system entry is recognised by its resource text and turns auto language
                    // on; any other entry is stored as a language, which turns auto language off.
                    if (displayedLanguageName == Resource.Resources.IDS_ST_BODY_USE_SYSTEM_LANGUAGE)
                    {
                        mSttSettingManager.SttSettingMgrSetAutoLanguage(true);
                    }
                    else
                    {
                        // The name is converted back to an id because the manager stores ids, not
                        // display names.
                        mSttSettingManager.SttSettingMgrSetLanguage(mSttSettingLanguageConverter.SttSettingLanguageConvertLangToId(displayedLanguageName));
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(LogTag, e.Message);
            }

            // Handlers run and the page pops whether or not the setting was stored.
            buttonClickEventHandler?.Invoke(sender, ev);
            mNavigator.Pop();
        }

        /// <summary>
        /// Each call adds another handler; none is ever removed.
        /// </summary>
        public void SetButtonClickEventHandler(EventHandler<ClickedEventArgs> handler)
        {
            buttonClickEventHandler += handler;
        }

        /// <summary>
        /// Private; only SetButtonClickEventHandler adds to it.
        /// </summary>
        event EventHandler<ClickedEventArgs> buttonClickEventHandler;
    }
}
