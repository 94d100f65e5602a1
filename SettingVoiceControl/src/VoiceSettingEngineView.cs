/*
 * Builds a page where the user picks the voice control engine from a scrolling list and confirms
 * it. The constructor asks the shared VoiceSettingManager for the supported engines and the
 * current one, maps each engine name to its app id, and shows the names in a picker that starts on
 * the current engine. Pressing OK looks up the chosen name's app id and sets it as the engine. It
 * then notifies any registered handler and pops the page off the window's default navigator.
 * Failures while reading or setting are logged, and the page still shows its label and button.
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
    internal class VoiceSettingEngineView : ContentPage
    {
        internal static string LogTag = "Tizen.VoiceSettingWidget";

        Window mWindow;
        Navigator mNavigator;

        VoiceSettingManager mVoiceSettingManager = null;

        /// <summary>
        /// Maps display names to engine app ids; it is filled in the constructor and read in
        /// ButtonClicked to turn the picked name back into an id.
        /// </summary>
        Dictionary<string, string> engineDictionary = null;

        ScrollableBase vcEngineVerticalScrollableBase = null;

        Picker mPicker;
        /// <summary>
        /// One-based position of the current engine in the picker; it stays 0 when no listed
        /// engine's app id matches the current engine.
        /// </summary>
        int mPickerIdx = 0;
        Button mButton;

        public VoiceSettingEngineView(Window window)
        {
            Log.Debug(LogTag, "VoiceSettingEngine Widget Created");

            mWindow = window;
            mNavigator = mWindow.GetDefaultNavigator();

            mVoiceSettingManager = VoiceSettingManager.Instance;

            vcEngineVerticalScrollableBase = new ScrollableBase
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

            TextLabel engineLabel = new TextLabel
            {
                Text = Resource.Resources.IDS_ST_OPT_ENGINE,
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            vcEngineVerticalScrollableBase.Add(engineLabel);

            // Any failure in this block is logged and leaves mPicker null, so the page shows only
            // the label and the OK button; this includes a duplicate or null engine name rejected
            // by Dictionary.Add.
            try
            {
                List<Dictionary<string, string>> loadList = mVoiceSettingManager.VcSettingMgrGetEngineList();
                string defaultEngine = mVoiceSettingManager.VcSettingMgrGetCurrentEngine();

                engineDictionary = new Dictionary<string, string>();
                List<string> nameList = new List<string>();

                for (int i = 0; i < loadList.Count; i++)
                {
                    loadList[i].TryGetValue("engine_name", out string engineName);
                    loadList[i].TryGetValue("engine_appid", out string engineAppId);
                    engineDictionary.Add(engineName, engineAppId);
                    nameList.Add(engineName);

                    // The picker counts from 1, so list index i maps to value i + 1: with engines
                    // A, B and C, and B current, mPickerIdx becomes 2.
                    if (defaultEngine == engineAppId)
                    {
                        mPickerIdx = i + 1;
                    }
                }

                mPicker = new Picker()
                {
                    MinValue = 1,
                    MaxValue = nameList.Count,
                    CurrentValue = mPickerIdx,
                    DisplayedValues = new System.Collections.ObjectModel.ReadOnlyCollection<string>(nameList),
                    SizeWidth = (float)(mWindow.Size.Width * 0.7),
                    SizeHeight = (float)(mWindow.WindowSize.Height  * 0.54),
                };

                mPicker.ValueChanged += OnValueChanged;
                vcEngineVerticalScrollableBase.Add(mPicker);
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
            vcEngineVerticalScrollableBase.Add(mButton);

            AppBar = new AppBar()
            {
                Title = "Back",
            };

            Content = vcEngineVerticalScrollableBase;
        }

        void OnValueChanged(object sender, ValueChangedEventArgs ev)
        {
            Log.Debug(LogTag, "Engine Picker Value Changed, CurrentValue: " + mPicker.CurrentValue.ToString());
        }

        void ButtonClicked(object sender, ClickedEventArgs ev)
        {
            try
            {
                // Without a picker (its list could not be read) this throws into the catch below.
                var sampleNameString = mPicker.DisplayedValues;
                // Only an in-range value is applied; otherwise the engine is left unchanged, but
                // the handler and Pop still run.
                if (mPicker.CurrentValue >= mPicker.MinValue && mPicker.CurrentValue <= mPicker.MaxValue)
                {
                    // The picker value is one-based and DisplayedValues is zero-based, so value 2
                    // reads the name at index 1.
                    string displayedEngineName = sampleNameString[mPicker.CurrentValue - 1];
                    mVoiceSettingManager.VcSettingMgrSetEngine(engineDictionary[displayedEngineName]);
                }
            }
            catch (Exception e)
            {
                Log.Error(LogTag, e.Message);
            }

            // Listeners are told of the press whether or not the engine was set, and before the
            // page is popped.
            buttonClickEventHandler?.Invoke(sender, ev);
            mNavigator.Pop();
        }

        /// <summary>
        /// Handlers are added, not replaced, so each call adds one more listener for the OK press.
        /// </summary>
        public void SetButtonClickEventHandler(EventHandler<ClickedEventArgs> handler)
        {
            buttonClickEventHandler += handler;
        }

        event EventHandler<ClickedEventArgs> buttonClickEventHandler;
    }
}
