/*
 * Builds the main speech-to-text settings page as a widget. OnCreate initializes the shared
 * SttSettingManager, adds rows for the preferred engine and the default language, and pushes the
 * page onto the window's navigator. Tapping a row pushes the engine or language sub-view. When a
 * sub-view reports a button click, EngineChanged or LanguageChanged reads the settings again and
 * rewrites that row's text. Every settings read falls back to a generic resource label on any
 * exception. The back button asks the host to pop the widget, and OnTerminate finalizes the
 * manager.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.Components;
using SettingSTT.Resource;
using Tizen.NUI.BaseComponents;

namespace SettingSTT
{
    class SttSettingView : Widget
    {
        private Tizen.NUI.Window mWindow;
        private Navigator mNavigator;
        /// <summary>
        /// The manager, converter and sub-views stay null until OnCreate runs. The click and change
        /// handlers rely on OnCreate having set them.
        /// </summary>
        private SttSettingManager mSttSettingManager = null;
        private SttSettingLanguageConverter mSttSettingLanguageConverter = null;
        private SttSettingEngineView mSttSettingEngineView = null;
        private SttSettingLanguageView mSttSettingLanguageView = null;
        private ScrollableBase verticalScrollableBase = null;
        private SttSettingViewItem preferredEngine = null;
        private SttSettingViewItem selectEngine = null;
        private SttSettingViewItem defaultLanguageSetting = null;
        private SttSettingViewItem selectLanguage = null;

        internal static string LogTag = "Tizen.SttSettingWidget";

        public SttSettingView() : base()
        {
        }

        /// <summary>
        /// Scans the engine list for the entry whose engine_id equals the current engine and shows
        /// that entry's engine_name. For example, with ids a and x and current engine x, the row
        /// shows x's name. If several entries match, the last one wins. If none match, the generic
        /// engine label is used.
        /// </summary>
        private void EngineChanged(object sender, ClickedEventArgs ev)
        {
            try
            {
                List<Dictionary<string, string>> engines = mSttSettingManager.SttSettingMgrGetEngineList();
                string label = null;
                string currentEngine = mSttSettingManager.SttSettingMgrGetEngine();

                for (int i = 0; i < engines.Count; i++)
                {
                    string engineId;
                    // If the key is missing, TryGetValue leaves engineId null, so that entry
                    // matches only when currentEngine is also null.
                    engines[i].TryGetValue("engine_id", out engineId);
                    if (currentEngine == engineId)
                    {
                        engines[i].TryGetValue("engine_name", out label);
                    }
                }

                // The label stays null both when no entry matched and when the matched entry's
                // engine_name was null.
                if (label == null)
                {
                    label = SettingSTT.Resource.Resources.IDS_ST_OPT_ENGINE;
                }

                selectEngine.Item.Text = label;
            }
            catch (Exception e)
            {
                Log.Error(LogTag, e.Message);
                selectEngine.Item.Text = SettingSTT.Resource.Resources.IDS_ST_OPT_ENGINE;
            }
        }

        /// <summary>
        /// Pushes the engine view that was built once in OnCreate. mNavigator is the window's
        /// default navigator.
        /// </summary>
        private void EngineClicked(object sender, ClickEventArgs ev)
        {
            Log.Debug(LogTag, "Set STT Engine Clicked");
            mNavigator.Push(mSttSettingEngineView);
        }

        /// <summary>
        /// With auto language on, the row shows only the system-language text. This differs from
        /// OnCreate, which shows the language name followed by that text in parentheses.
        /// </summary>
        private void LanguageChanged(object sender, ClickedEventArgs ev)
        {
            try
            {
                string selectedLanguage;

                if (mSttSettingManager.SttSettingMgrGetAutoLanguage())
                {
                    selectedLanguage = SettingSTT.Resource.Resources.IDS_ST_BODY_USE_SYSTEM_LANGUAGE;
                }
                else
                {
                    selectedLanguage = mSttSettingLanguageConverter
                        .SttSettingLanguageConvertIdToLang(mSttSettingManager.SttSettingMgrGetDefaultLanguage());
                }

                selectLanguage.Item.Text = selectedLanguage;
            }
            catch (Exception e)
            {
                Log.Error(LogTag, e.Message);
                selectLanguage.Item.Text = SettingSTT.Resource.Resources.IDS_ST_OPT_LANGUAGE;
            }
        }

        /// <summary>
        /// Uses the same default navigator that OnCreate stored in mNavigator.
        /// </summary>
        private void LanguageClicked(object sender, ClickEventArgs ev)
        {
            Log.Debug(LogTag, "Set STT Language Clicked");
            mWindow.GetDefaultNavigator().Push(mSttSettingLanguageView);
        }

        /// <summary>
        /// The manager is initialized before any reads. If initialization fails, creation still
        /// continues, and each later read can throw and fall back to its generic label.
        /// </summary>
        protected override void OnCreate(string contentInfo, Tizen.NUI.Window window)
        {
            Bundle bundle = Bundle.Decode(contentInfo);

            window.BackgroundColor = Color.Transparent;
            mWindow = window;

            mNavigator = window.GetDefaultNavigator();

            mSttSettingManager = SttSettingManager.Instance;

            try
            {
                mSttSettingManager.SttSettingMgrInit();
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, e.Message);
            }

            mSttSettingLanguageConverter = new SttSettingLanguageConverter();

            verticalScrollableBase = new ScrollableBase()
            {
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                HideScrollbar = false,
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                }
            };

            // This is a non-clickable section header. SetMenuItem indents it and dims its text.
            preferredEngine = new SttSettingViewItem(SettingSTT.Resource.Resources.IDS_ST_MBODY_PREFERRED_ENGINE);
            preferredEngine.SetMenuItem();
            verticalScrollableBase.Add(preferredEngine.Item);

            // Uses the same lookup as EngineChanged to turn the current engine id into a display
            // name.
            try
            {
                List<Dictionary<string, string>> engines = mSttSettingManager.SttSettingMgrGetEngineList();
                string label = null;
                string currentEngine = mSttSettingManager.SttSettingMgrGetEngine();
                for (int i = 0; i < engines.Count; i++)
                {
                    string engineId;
                    engines[i].TryGetValue("engine_id", out engineId);
                    if (currentEngine == engineId)
                    {
                        engines[i].TryGetValue("engine_name", out label);
                    }
                }

                if (label == null)
                {
                    label = SettingSTT.Resource.Resources.IDS_ST_OPT_ENGINE;
                }

                selectEngine = new SttSettingViewItem(label);
                selectEngine.SetClickEventHandler(EngineClicked);
                verticalScrollableBase.Add(selectEngine.Item);
            }
            catch (Exception e)
            {
                // Even on failure a clickable engine row is added, so the user can still open the
                // engine view.
                Tizen.Log.Error(LogTag, e.Message);
                selectEngine = new SttSettingViewItem(SettingSTT.Resource.Resources.IDS_ST_OPT_ENGINE);
                selectEngine.SetClickEventHandler(EngineClicked);
                verticalScrollableBase.Add(selectEngine.Item);
            }

            defaultLanguageSetting = new SttSettingViewItem(SettingSTT.Resource.Resources.IDS_ST_BODY_DEFAULT_LANGUAGE_STATUS);
            defaultLanguageSetting.SetMenuItem();
            verticalScrollableBase.Add(defaultLanguageSetting.Item);

            try
            {
                // The label is the converted name of the default language. When auto language is
                // on, the system-language resource text is appended in parentheses.
                string languageLabel = mSttSettingLanguageConverter.SttSettingLanguageConvertIdToLang(mSttSettingManager.SttSettingMgrGetDefaultLanguage());
                if (mSttSettingManager.SttSettingMgrGetAutoLanguage())
                {
                    languageLabel += "(" + SettingSTT.Resource.Resources.IDS_ST_BODY_USE_SYSTEM_LANGUAGE + ")";
                }

                selectLanguage = new SttSettingViewItem(languageLabel);
                selectLanguage.SetClickEventHandler(LanguageClicked);
                verticalScrollableBase.Add(selectLanguage.Item);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, e.Message);
                selectLanguage = new SttSettingViewItem(SettingSTT.Resource.Resources.IDS_ST_OPT_LANGUAGE);
                selectLanguage.SetClickEventHandler(LanguageClicked);
                verticalScrollableBase.Add(selectLanguage.Item);
            }

            AppBar appBar = new AppBar();
            appBar.Title = SettingSTT.Resource.Resources.IDS_VOICE_HEADER_SPEECH_TO_TEXT_HSTT;
            appBar.AutoNavigationContent = false;

            ViewStyle bottomButtonStyle;
            // Reuses the theme's AppBar back-button style for a custom button. The cast assumes
            // the returned style is an AppBarStyle.
            bottomButtonStyle = ThemeManager.GetStyle("Tizen.NUI.Components.AppBar");
            Tizen.NUI.Components.Button appBarButton = new Tizen.NUI.Components.Button((bottomButtonStyle as AppBarStyle).BackButton);
            // Instead of popping locally, the handler encodes a bundle with WIDGET_ACTION set to
            // POP and passes it to the host through SetContentInfo.
            appBarButton.Clicked += (object o, ClickedEventArgs e) => {
                Bundle data = new Bundle();
                data.AddItem("WIDGET_ACTION", "POP");
                string json = data.Encode();

                this.SetContentInfo(json);
            };
            appBar.NavigationContent = appBarButton;

            ContentPage contentPage = new ContentPage();
            contentPage.AppBar = appBar;
            contentPage.Content = verticalScrollableBase;

            mNavigator.Push(contentPage);

            // The sub-views are created after the page is pushed. Their button click handlers call
            // back into EngineChanged and LanguageChanged to refresh the rows.
            mSttSettingEngineView = new SttSettingEngineView(window);
            mSttSettingEngineView.SetButtonClickEventHandler(EngineChanged);

            mSttSettingLanguageView = new SttSettingLanguageView(window);
            mSttSettingLanguageView.SetButtonClickEventHandler(LanguageChanged);
        }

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

        /// <summary>
        /// A finalize failure is only logged, so base.OnTerminate always runs.
        /// </summary>
        protected override void OnTerminate(string contentInfo, TerminationType type)
        {
            Log.Info(LogTag, "Terminate STT setting main view");
            try
            {
                mSttSettingManager.SttSettingMgrFinalize();
            }
            catch (Exception e)
            {
                Log.Error(LogTag, e.Message);
            }

            base.OnTerminate(contentInfo, type);
        }

        protected override void OnUpdate(string contentInfo, int force)
        {
            base.OnUpdate(contentInfo, force);
        }
    }

    /// <summary>
    /// Wraps one DefaultLinearItem row and turns its Clicked event into an event carrying
    /// ClickEventArgs with this item's id.
    /// </summary>
    class SttSettingViewItem
    {
        /// <summary>
        /// The id is write-only through ID and stays null unless set. It is passed to every click
        /// handler.
        /// </summary>
        private string id;

        public string ID
        {
            set{
                id = value;
            }
        }

        private DefaultLinearItem item;
        public DefaultLinearItem Item { get => item; }

        /// <summary>
        /// The row spans the full width and cannot be selected. SubText is set only when a value is
        /// given. Clicks are routed through OnClickedItem.
        /// </summary>
        public SttSettingViewItem(string text, string subText = null)
        {
            item = new DefaultLinearItem()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Text = text,
                IsSelectable = false,
            };

            if (null != subText)
            {
                item.SubText = subText;
            }

            item.Clicked += OnClickedItem;
        }

        public void SetMenuItem()
        {
            // Adds 24 units of left padding and half-transparent dark text, giving header rows a
            // dimmer look than clickable rows.
            item.Padding = new Extents(24, 0, 0, 0);
            item.Label.TextColor = new Color(0.035f, 0.054f, 0.129f, 0.5f);
        }

        private event EventHandler<ClickEventArgs> clickEventHandler;
        /// <summary>
        /// Builds the event args only when a handler exists and forwards the original sender, which
        /// is the DefaultLinearItem.
        /// </summary>
        private void OnClickedItem(object sender, ClickedEventArgs e)
        {
            if (clickEventHandler != null)
            {
                var eventArgs = new ClickEventArgs(id);
                clickEventHandler?.Invoke(sender, eventArgs);
            }
        }

        /// <summary>
        /// Handlers are added with +=, so calling this again stacks handlers, and each one runs on
        /// every click.
        /// </summary>
        public void SetClickEventHandler(EventHandler<ClickEventArgs> handler)
        {
            clickEventHandler += handler;
        }
    }
}
