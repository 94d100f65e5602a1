/*
 * Builds a page for choosing the voice control language, with a system-language entry first and
 * the supported languages after it. The constructor reads the supported language ids from the
 * shared VoiceSettingManager and turns them into display names with VoiceSettingLanguageConverter.
 * The picker starts on the system entry when auto language is on, and on the current language
 * otherwise. Pressing OK either turns auto language on or converts the chosen name back to an id
 * and sets it. It then notifies registered handlers and pops the page. Errors are logged rather
 * than thrown.
 */
using Tizen.NUI;
using Tizen;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI.Accessibility;
using System;
using System.Diagnostics;
using Tizen.Applications;

using System.Collections.Generic;
using SettingVoiceControl;

namespace SettingVoiceControl
{
    internal class VoiceSettingLanguageView : ContentPage
    {
        internal static string LogTag = "Tizen.VoiceSettingWidget";

        Window mWindow;
        Navigator mNavigator;

        VoiceSettingManager mVoiceSettingManager = null;
        /// <summary>
        /// Converts between language ids and display names in both directions; the same instance is
        /// used when building the list and when applying the choice.
        /// </summary>
        VoiceSettingLanguageConverter mVoiceSettingLanguageConverter = null;

        ScrollableBase vcLanguageVerticalScrollableBase = null;

        Picker mPicker;
        int mPickerIdx = 0;
        Button mButton;

        public VoiceSettingLanguageView(Window window)
        {
            Log.Debug(LogTag, "VoiceSettingLanguage Widget Created");

            mWindow = window;
            mNavigator = mWindow.GetDefaultNavigator();

            mVoiceSettingManager = VoiceSettingManager.Instance;
            mVoiceSettingLanguageConverter = new VoiceSettingLanguageConverter();

            vcLanguageVerticalScrollableBase = new ScrollableBase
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
            vcLanguageVerticalScrollableBase.Add(languageLabel);

            // If reading the list fails, the error is logged and mPicker stays null.
            try
            {
                List<string> loadList = mVoiceSettingManager.VcSettingMgrGetLanguageList();
                List<string> nameList = new List<string>();

                // The system-language entry always takes picker value 1, ahead of every converted
                // name.
                nameList.Add(Resource.Resources.IDS_ST_BODY_USE_SYSTEM_LANGUAGE);

                for (int i = 0; i < loadList.Count; i++)
                {
                    // An id the converter does not know has no name to show or to set, so it is
                    // left out.
                    string languageName = mVoiceSettingLanguageConverter.VoiceSettingLanguageConvertIdToLang(loadList[i]);
                    if (languageName != null)
                        nameList.Add(languageName);
                }

                // With auto language on, the picker starts on the system entry whatever the
                // current language is.
                if (true == mVoiceSettingManager.VcSettingMgrGetAutoLanguage())
                {
                    mPickerIdx = 1;
                }
                else
                {
                    string currentLanguage = mVoiceSettingLanguageConverter.VoiceSettingLanguageConvertIdToLang(mVoiceSettingManager.VcSettingMgrGetCurrentLanguage());
                    // IndexOf is zero-based and the picker one-based: with names [system, English,
                    // Korean] and Korean current, IndexOf gives 2 and mPickerIdx becomes 3. A
                    // current language that is not in the list gives -1, so mPickerIdx becomes 0.
                    mPickerIdx = nameList.IndexOf(currentLanguage) + 1;
                }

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
                vcLanguageVerticalScrollableBase.Add(mPicker);
            }
            catch (Exception e)
            {
                Log.Error(LogTag, e.Message);
            }

            mButton = new Button();
            mButton.Text = "OK";
            mButton.ItemHorizontalAlignment = HorizontalAlignment.Center;
            mButton.CellHorizontalAlignment = HorizontalAlignmentType.Center;
            mButton.Clicked += ButtonClicked;
            vcLanguageVerticalScrollableBase.Add(mButton);

            AppBar = new AppBar()
            {
                Title = "Back",
            };

            Content = vcLanguageVerticalScrollableBase;
        }

        void OnValueChanged(object sender, ValueChangedEventArgs ev)
        {
            Log.Debug(LogTag, "Language Picker Value Changed, CurrentValue: " + mPicker.CurrentValue.ToString());
        }

        void ButtonClicked(object sender, ClickedEventArgs ev)
        {
            try
            {
                // Without a picker (its list could not be read) this throws into the catch below.
                var sampleNameString = mPicker.DisplayedValues;
                // Only a value between 1 and the number of names is applied; otherwise the
                // settings stay as they were.
                if (mPicker.CurrentValue >= mPicker.MinValue && mPicker.CurrentValue <= mPicker.MaxValue)
                {
                    string displayedLanguageName = sampleNameString[mPicker.CurrentValue - 1];

                    // The system entry is recognised by its displayed text, not by its position;
                    // any other name is converted back to a language id.
                    if (displayedLanguageName == Resource.Resources.IDS_ST_BODY_USE_SYSTEM_LANGUAGE)
                    {
                        mVoiceSettingManager.VcSettingMgrSetAutoLanguage(true);
                    }
                    else
                    {
                        // VcSettingMgrSetLanguage also switches auto language off when it is on,
                        // so picking a named language leaves auto mode off.
                        mVoiceSettingManager.VcSettingMgrSetLanguage(mVoiceSettingLanguageConverter.VoiceSettingLanguageConvertLangToId(displayedLanguageName));
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(LogTag, e.Message);
            }

            // Handlers run even when applying the choice failed, and then the page is popped to
            // return to the previous page.
            buttonClickEventHandler?.Invoke(sender, ev);
            mNavigator.Pop();
        }

        /// <summary>
        /// Each call adds one more handler; none are removed here.
        /// </summary>
        public void SetButtonClickEventHandler(EventHandler<ClickedEventArgs> handler)
        {
            buttonClickEventHandler += handler;
        }

        event EventHandler<ClickedEventArgs> buttonClickEventHandler;
    }
}
