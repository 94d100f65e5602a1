/*
 * Builds a page where the user picks the speech-to-text engine. The constructor reads the engine
 * list and current engine from SttSettingManager, fills a 1-based picker with the engine names and
 * keeps a name-to-id map. The OK handler maps the picked name back to its id, sets it, then runs
 * the registered handlers and pops the page. If loading fails, the page still shows the label and
 * the OK button but no picker.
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
    /// Page that lists the installed engines in a picker; OK applies the chosen engine, notifies
    /// the handlers and pops the page.
    /// </summary>
    internal class SttSettingEngineView : ContentPage
    {
        /// <summary>
        /// Same tag as SttSettingLanguageView, so both pages log together.
        /// </summary>
        internal static string LogTag = "Tizen.SttSettingWidget";

        Window mWindow;
        Navigator mNavigator;

        SttSettingManager mSttSettingManager = null;

        /// <summary>
        /// Filled in the constructor; ButtonClicked looks up the picked name here to get the id
        /// SttSettingMgrSetEngine needs.
        /// </summary>
        Dictionary<string, string> engineDictionary = null;

        ScrollableBase sttEngineVerticalScrollableBase = null;

        Picker mPicker;
        /// <summary>
        /// Stays 0 when the current engine id matches no entry in the list.
        /// </summary>
        int mPickerIdx = 0;
        Button mButton;

        public SttSettingEngineView(Window window)
        {
            Log.Debug(LogTag, "SttSettingEngine Widget Created");

            mWindow = window;
            // Kept so ButtonClicked can pop this page.
            mNavigator = mWindow.GetDefaultNavigator();

            mSttSettingManager = SttSettingManager.Instance;

            sttEngineVerticalScrollableBase = new ScrollableBase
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
            sttEngineVerticalScrollableBase.Add(engineLabel);

            // Any failure while reading the lists, building the map or creating the picker ends up
            // in the catch below, so the picker is either added complete or not at all.
            try
            {
                // Each entry has "engine_id" and "engine_name" keys. The picker shows names, and
                // engineDictionary maps a name back to its id.
                List<Dictionary<string, string>> loadList = mSttSettingManager.SttSettingMgrGetEngineList();
                string defaultEngine = mSttSettingManager.SttSettingMgrGetEngine();

                engineDictionary = new Dictionary<string, string>();
                List<string> nameList = new List<string>();

                for (int i = 0; i < loadList.Count; i++)
                {
                    loadList[i].TryGetValue("engine_name", out string engineName);
                    loadList[i].TryGetValue("engine_id", out string engineId);
                    // Dictionary.Add throws on a duplicate name, and on a null name when an entry
                    // lacks engine_name; either ends the whole try with no picker shown.
                    engineDictionary.Add(engineName, engineId);
                    nameList.Add(engineName);

                    // Example: engines A, B, C with B current give i = 1 and mPickerIdx 2, so the
                    // picker opens on B.
                    if (defaultEngine == engineId)
                    {
                        // Picker values are 1-based, so list entry i is value i + 1.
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
                    SizeHeight = (float)(mWindow.WindowSize.Height * 0.54),
                };

                mPicker.ValueChanged += OnValueChanged;
                sttEngineVerticalScrollableBase.Add(mPicker);
            }
            catch (Exception e)
            {
                Log.Error(LogTag, e.Message);
            }

            // The button is added outside the try, so it appears even when no picker could be
            // built.
            mButton = new Button();
            mButton.Text = "OK";
            mButton.ItemHorizontalAlignment = HorizontalAlignment.Center;
            mButton.CellHorizontalAlignment = HorizontalAlignmentType.Center;
            mButton.Clicked += ButtonClicked;
            sttEngineVerticalScrollableBase.Add(mButton);

            AppBar = new AppBar()
            {
                Title = "Back",
            };

            Content = sttEngineVerticalScrollableBase;
        }

        void OnValueChanged(object sender, ValueChangedEventArgs ev)
        {
            Log.Debug(LogTag, "Engine Picker Value Changed, CurrentValue: " + mPicker.CurrentValue.ToString());
        }

        void ButtonClicked(object sender, ClickedEventArgs ev)
        {
            try
            {
                if (mPicker.CurrentValue >= mPicker.MinValue && mPicker.CurrentValue <= mPicker.MaxValue)
                {
                    // CurrentValue is 1-based, so subtract 1 to index DisplayedValues. The
                    // manager takes the engine id, not the displayed name.
                    string displayedEngineName = mPicker.DisplayedValues[mPicker.CurrentValue - 1];
                    mSttSettingManager.SttSettingMgrSetEngine(engineDictionary[displayedEngineName]);
                }
            }
            catch (Exception e)
            {
                Log.Error(LogTag, e.Message);
            }

            // Handlers run and the page pops whether or not setting the engine succeeded.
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
        /// Private; outside code can only add to it through SetButtonClickEventHandler.
        /// </summary>
        event EventHandler<ClickedEventArgs> buttonClickEventHandler;
    }
}
