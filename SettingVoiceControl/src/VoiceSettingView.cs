/*
 * Shows the voice control settings page as a widget: a wake-up switch, the preferred engine and
 * the default language, each read from the VoiceSettingManager singleton. OnCreate initializes the
 * manager, builds the rows inside a vertical scroll view, and pushes that page on the window's
 * navigator. It then creates the engine and language sub-views, whose button clicks call
 * EngineChanged and LanguageChanged to refresh the row text. Manager failures are logged, and the
 * affected row falls back to a generic resource label. OnTerminate deinitializes the manager.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using SettingVoiceControl.VoiceControlSetting;
using SettingVoiceControl.Resource;

namespace SettingVoiceControl
{
    class VoiceSettingView : Widget
    {
        /// <summary>
        /// Tag under which every log line of this widget is written.
        /// </summary>
        internal static string LogTag = "Tizen.VoiceSettingWidget";

        private Tizen.NUI.Window mWindow;
        private Tizen.NUI.Components.Navigator mNavigator;
        /// <summary>
        /// Assigned in OnCreate and never cleared. It stays set even when VcSettingMgrInit throws,
        /// so later calls still reach the manager and rely on their own try blocks.
        /// </summary>
        private VoiceSettingManager mVoiceSettingManager = null;
        private VoiceSettingLanguageConverter mVoiceSettingLanguageConverter = null;
        /// <summary>
        /// Both sub-views are built once at the end of OnCreate and the same instances are pushed
        /// on every row click.
        /// </summary>
        private VoiceSettingEngineView mVoiceSettingEngineView = null;
        private VoiceSettingLanguageView mVoiceSettingLanguageView = null;

        private ScrollableBase verticalScrollableBase = null;
        private VoiceSettingViewItem voiceWakeUp = null;
        private VoiceSettingViewItem preferredEngine = null;
        private VoiceSettingViewItem selectEngine = null;
        /// <summary>
        /// defaultLanguageSetting and preferredEngine are header rows. The text of selectEngine and
        /// selectLanguage is rewritten by EngineChanged and LanguageChanged.
        /// </summary>
        private VoiceSettingViewItem defaultLanguageSetting = null;
        private VoiceSettingViewItem selectLanguage = null;


        public VoiceSettingView()
        {
        }
        /// <summary>
        /// Runs when the switch's selection changes. It writes the new state, then reads it back
        /// and assigns it to the switch, so the switch shows what the manager stored; only a stored
        /// 1 counts as on. If the write throws, the switch keeps the value the user toggled.
        /// </summary>
        private void OnSwitchClicked(object sender, SwitchEventArgs ev)
        {
            Tizen.Log.Debug(LogTag, "Switch Clicked");
            Switch inst = ((Switch)sender);
            try
            {
                mVoiceSettingManager.VcSettingMgrSetVoiceWakeUpSetting(inst.IsSelected);
                inst.IsSelected = mVoiceSettingManager.VcSettingMgrGetVoiceWakeUpSetting()==1;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, $"{e.Message}");
            }
        }
        /// <summary>
        /// Tapping the row instead of the switch inverts the stored value: a stored 1 writes false,
        /// and anything else writes true. The switch is then set from a fresh read. The cast needs
        /// SetSwitchEventHandler to have placed a Switch in the row's Extra.
        /// </summary>
        private void OnVoiceWakeUpClicked(object sender, ClickEventArgs ev)
        {
            Tizen.Log.Debug(LogTag, "Voice wake-up Clicked");
            DefaultLinearItem linearItem = (DefaultLinearItem)sender;
            Switch inst = (Switch)linearItem.Extra;
            try
            {
                mVoiceSettingManager.VcSettingMgrSetVoiceWakeUpSetting(!(mVoiceSettingManager.VcSettingMgrGetVoiceWakeUpSetting()==1));
                inst.IsSelected = mVoiceSettingManager.VcSettingMgrGetVoiceWakeUpSetting()==1;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, $"{e.Message}");
            }
        }
        /// <summary>
        /// Called when the engine sub-view's button is clicked. It derives the row label the same
        /// way OnCreate does, so the row shows the engine now stored by the manager.
        /// </summary>
        private void EngineChanged(object sender, Tizen.NUI.Components.ClickedEventArgs ev)
        {
            try
            {
                List<Dictionary<string, string>> engines = mVoiceSettingManager.VcSettingMgrGetEngineList();
                string engine_name = null;
                string current_engine = mVoiceSettingManager.VcSettingMgrGetCurrentEngine();
                // Scans every engine. Where "engine_appid" equals the current id, it takes
                // "engine_name", and a later match overwrites an earlier one. For example, with
                // current "a" and entries {appid "b"} and {appid "a", name "X"}, the label becomes
                // "X".
                for (int i = 0; i < engines.Count; i++)
                {
                    // An entry without the key leaves engine_id null, so that entry cannot match a
                    // non-null current id.
                    engines[i].TryGetValue("engine_appid", out string engine_id);
                    if (current_engine == engine_id)
                    {
                        engines[i].TryGetValue("engine_name", out engine_name);
                    }
                }
                // No match, or a match without a name, shows the generic engine label.
                if (engine_name == null) engine_name = SettingVoiceControl.Resource.Resources.IDS_ST_OPT_ENGINE;
                selectEngine.Item.Text = engine_name;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, $"{e.Message}");
                selectEngine.Item.Text = SettingVoiceControl.Resource.Resources.IDS_ST_OPT_ENGINE;
            }
        }
        private void EngineClicked(object sender, ClickEventArgs ev)
        {
            Tizen.Log.Debug(LogTag, "Set Voice Control Engine Clicked");
            mNavigator.Push(mVoiceSettingEngineView);
        }
        /// <summary>
        /// With automatic language on, the row shows only the system-language text. Otherwise it
        /// shows the converted name of the current language. OnCreate instead shows the name
        /// followed by that text in parentheses.
        /// </summary>
        private void LanguageChanged(object sender, Tizen.NUI.Components.ClickedEventArgs ev)
        {
            try
            {
                string cur_lang;
                if (mVoiceSettingManager.VcSettingMgrGetAutoLanguage())
                {
                    cur_lang = SettingVoiceControl.Resource.Resources.IDS_ST_BODY_USE_SYSTEM_LANGUAGE;
                }
                else
                {
                    cur_lang = mVoiceSettingLanguageConverter.VoiceSettingLanguageConvertIdToLang(mVoiceSettingManager.VcSettingMgrGetCurrentLanguage());
                }
                selectLanguage.Item.Text = cur_lang;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, $"{e.Message}");
                selectLanguage.Item.Text = SettingVoiceControl.Resource.Resources.IDS_ST_OPT_LANGUAGE;
            }
        }
        private void LanguageClicked(object sender, ClickEventArgs ev)
        {
            Tizen.Log.Debug(LogTag, "Set Voice Control Language Clicked");
            mNavigator.Push(mVoiceSettingLanguageView);
        }

        /// <summary>
        /// Order matters: the manager is set and initialized before any getter runs, and rows are
        /// added to the scroll view in display order.
        /// </summary>
        protected override void OnCreate(string contentInfo, Tizen.NUI.Window window)
        {
            Bundle appBundle = Bundle.Decode(contentInfo);
            window.BackgroundColor = Tizen.NUI.Color.Transparent;
            window.EnableBorder(new SettingView.SettingVoiceControlBorder());
            mWindow = window;
            mNavigator = window.GetDefaultNavigator();

            mVoiceSettingManager = VoiceSettingManager.Instance;
            try
            {
                // An init failure is only logged and construction continues. Each row's own try
                // block then supplies fallback text.
                mVoiceSettingManager.VcSettingMgrInit();
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, $"{e.Message}");
            }
            mVoiceSettingLanguageConverter = new VoiceSettingLanguageConverter();

            verticalScrollableBase = new ScrollableBase()
            {
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                HideScrollbar = false,
                Layout = new LinearLayout() { LinearOrientation = LinearLayout.Orientation.Vertical },
            };

            voiceWakeUp = new VoiceSettingViewItem(Resources.IDS_WAKEUP_BODY_WAKEUP_ENABLE);
            bool current_wakeup;
            try
            {
                // The manager reports wake-up as an integer. Only 1 shows the switch on, and a
                // failed read also shows it off.
                current_wakeup = mVoiceSettingManager.VcSettingMgrGetVoiceWakeUpSetting() == 1;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, $"{e.Message}");
                current_wakeup = false;
            }
            // The switch starts in the stored state and is enabled. Later toggles reach
            // OnSwitchClicked, while taps on the rest of the row reach OnVoiceWakeUpClicked.
            voiceWakeUp.SetSwitchEventHandler(current_wakeup, true, OnSwitchClicked);
            voiceWakeUp.SetClickEventHandler(OnVoiceWakeUpClicked);
            verticalScrollableBase.Add(voiceWakeUp.Item);

            preferredEngine = new VoiceSettingViewItem(Resources.IDS_ST_MBODY_PREFERRED_ENGINE);
            // This header row gets no click handler, so tapping it raises nothing.
            preferredEngine.SetMenuItem();
            verticalScrollableBase.Add(preferredEngine.Item);

            try
            {
                List<Dictionary<string, string>> engines = mVoiceSettingManager.VcSettingMgrGetEngineList();
                string engine_name = null;
                string current_engine = mVoiceSettingManager.VcSettingMgrGetCurrentEngine();
                for (int i = 0; i < engines.Count; i++)
                {
                    engines[i].TryGetValue("engine_appid", out string engine_id);
                    if (current_engine == engine_id)
                    {
                        engines[i].TryGetValue("engine_name", out engine_name);
                    }
                }
                if (engine_name == null) engine_name = Resources.IDS_ST_OPT_ENGINE;
                selectEngine = new VoiceSettingViewItem(engine_name);
                selectEngine.SetClickEventHandler(EngineClicked);
                verticalScrollableBase.Add(selectEngine.Item);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, $"{e.Message}");
                selectEngine = new VoiceSettingViewItem(Resources.IDS_ST_OPT_ENGINE);
                selectEngine.SetClickEventHandler(EngineClicked);
                verticalScrollableBase.Add(selectEngine.Item);
            }

            defaultLanguageSetting = new VoiceSettingViewItem(Resources.IDS_ST_BODY_DEFAULT_LANGUAGE_STATUS);
            defaultLanguageSetting.SetMenuItem();
            verticalScrollableBase.Add(defaultLanguageSetting.Item);

            try
            {
                // The language id from the manager is converted to display text. With auto
                // language on, the text becomes name + "(" + system-language text + ")".
                string cur_lang_id = mVoiceSettingLanguageConverter.VoiceSettingLanguageConvertIdToLang(mVoiceSettingManager.VcSettingMgrGetCurrentLanguage());
                if (mVoiceSettingManager.VcSettingMgrGetAutoLanguage())
                {
                    cur_lang_id = cur_lang_id + "(" + SettingVoiceControl.Resource.Resources.IDS_ST_BODY_USE_SYSTEM_LANGUAGE + ")";
                }
                selectLanguage = new VoiceSettingViewItem(cur_lang_id);
                selectLanguage.SetClickEventHandler(LanguageClicked);
                verticalScrollableBase.Add(selectLanguage.Item);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, $"{e.Message}");
                selectLanguage = new VoiceSettingViewItem(Resources.IDS_ST_OPT_LANGUAGE);
                selectLanguage.SetClickEventHandler(LanguageClicked);
                verticalScrollableBase.Add(selectLanguage.Item);
            }

            // AutoNavigationContent is off so the app bar adds no back button of its own; a themed
            // one is set below.
            var appBar = new AppBar
            {
                Title = Resources.IDS_VOICE_BODY_VOICE_CONTROL_ABB2,
                AutoNavigationContent = false,
            };

            var appBarStyle = Tizen.NUI.ThemeManager.GetStyle(typeof(AppBar).FullName) as AppBarStyle;
            var backButton = new Button(appBarStyle.BackButton);
            // Back does not pop the navigator. It encodes a bundle with WIDGET_ACTION set to POP
            // and publishes it through SetContentInfo for the widget host.
            backButton.Clicked += (o, e) =>
            {
                Bundle b = new Bundle();
                b.AddItem("WIDGET_ACTION", "POP");
                var content_info = b.Encode();
                SetContentInfo(content_info);
            };

            appBar.NavigationContent = backButton;
            var contentPage = new ContentPage()
            {
                AppBar = appBar,
                Content = verticalScrollableBase,
            };
            mNavigator.Push(contentPage);

            // The sub-views get the window, and their button-click callbacks refresh the engine
            // and language rows.
            mVoiceSettingEngineView = new VoiceSettingEngineView(mWindow);
            mVoiceSettingEngineView.SetButtonClickEventHandler(EngineChanged);
            mVoiceSettingLanguageView = new VoiceSettingLanguageView(mWindow);
            mVoiceSettingLanguageView.SetButtonClickEventHandler(LanguageChanged);
        }
        /// <summary>
        /// OnPause, OnResume, OnResize and OnUpdate only defer to the base widget.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
        }
        protected override void OnResume()
        {
            base.OnResume();
        }
        protected override void OnResize(Tizen.NUI.Window window)
        {
            base.OnResize(window);
        }
        protected override void OnTerminate(string contentInfo, TerminationType type)
        {
            try
            {
                // A deinit failure is logged so base termination still runs.
                mVoiceSettingManager.VcSettingMgrDeinit();
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, $"{e.Message}");
            }
            base.OnTerminate(contentInfo, type);
        }
        protected override void OnUpdate(string contentInfo, int force)
        {
            base.OnUpdate(contentInfo, force);
        }
    }
}
