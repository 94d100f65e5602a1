/*
 * Builds the main TalkBack settings screen as a vertical scrollable list of rows: screen reader,
 * an info text, voice, volume, speech rate, several feedback switches and a link to status bar
 * options. Each switch row reads a vconf boolean when it is created and writes the new value back
 * whenever it is toggled. The TTS settings interop is initialised in OnCreate and finalised in
 * OnDestroy, so the speed writes from the slider happen between those two calls. Most row builders
 * post their UI work to the main loop through CoreApplication.Post, and CreateContent starts them
 * in the order the rows should appear.
 */
using System;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.Uix.Tts;
using SettingCore;
using SettingCore.Views;
using System.Collections.Generic;

namespace SettingAccessibility
{
    public class SettingAccessibility : MainMenuGadget
    {
        /// <summary>
        /// Each vconf key holds one boolean, which a switch reads when its row is built and
        /// overwrites on every toggle.
        /// </summary>
        private static readonly string VCONFKEY_SETAPPL_ACCESSIBILITY_TTS = "db/setting/accessibility/tts";
        private static readonly string VCONFKEY_SETAPPL_ACCESSIBILITY_SCREEN_READER_KEYBOARD_FEEDBACK = "db/setting/accessibility/screen_reader/keyboard_feedback";
        private static readonly string VCONFKEY_SETAPPL_ACCESSIBILITY_SCREEN_READER_DESCRIPTION = "db/setting/accessibility/screen_reader/description";
        private static readonly string VCONFKEY_SETAPPL_ACCESSIBILITY_SCREEN_READER_HAPTIC = "db/setting/accessibility/screen_reader/haptic";
        private static readonly string VCONFKEY_SETAPPL_ACCESSIBILITY_SCREEN_READER_SOUND_FEEDBACK = "db/setting/accessibility/screen_reader/sound_feedback";
        /// <summary>
        /// Maps voice types to string resource keys for their display names. GetName falls back to
        /// the voice's ToString for any type missing here.
        /// </summary>
        private static Dictionary<Voice, string> voiceTypeResourceKeys = new Dictionary<Voice, string>
        {
            { Voice.Auto, "IDS_ST_TTS_VOICE_AUTO" },
            { Voice.Male, "IDS_ST_TTS_VOICE_MALE" },
            { Voice.Female, "IDS_ST_TTS_VOICE_FEMALE" },
            { Voice.Child, "IDS_ST_TTS_VOICE_CHILD" },
        };

        /// <summary>
        /// Every Create* method appends to this container. It is assigned in OnCreate before
        /// CreateContent runs, so no row can be added before then.
        /// </summary>
        private View scrollableContent;

        /// <summary>
        /// The icon colour depends on whether the light theme is active.
        /// </summary>
        public override Color ProvideIconColor() => new Color(IsLightTheme ? "#205493" : "#2560A8");

        public override string ProvideIconPath() => GetResourcePath("accessibility-icon.svg");

        public override string ProvideTitle() => NUIGadgetResourceManager.GetString("IDS_ST_HEADER_TALK_BACK");
        
        protected override View OnCreate()
        {
            base.OnCreate();

            // This must run before the speech rate slider calls SetSpeed. OnDestroy pairs it with
            // Finalize.
            Interop.TTS.Setting.Initialize();

            this.scrollableContent = new ScrollableBase
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                HideScrollbar = false,
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical
                }
            };

            // This call is not awaited. The container is returned at once, and rows are appended
            // as each posted piece of work completes.
            this.CreateContent();

            return this.scrollableContent;
        }

        /// <summary>
        /// Builds the screen reader switch, bound to the main TTS key. The vconf read, the row and
        /// its handler are all created inside the posted lambda. The returned true only gives Post
        /// a value to return.
        /// </summary>
        private async Task CreateScreenReader()
        {
            await CoreApplication.Post(() =>
            {
                Interop.Vconf.GetVconfBool(VCONFKEY_SETAPPL_ACCESSIBILITY_TTS, out bool result);

                var item = new SwitchListItem(this.NUIGadgetResourceManager.GetString("IDS_ST_SCREEN_READER_TTS"), "", result);
                // Each toggle writes straight to vconf and no local copy is kept, so the stored
                // value is the only record of the setting.
                item.Switch.SelectedChanged += (s, e) =>
                {
                    Tizen.Log.Debug("SettingTalkBack", "ScreenReader selection changed");
                    Interop.Vconf.SetVconfBool(VCONFKEY_SETAPPL_ACCESSIBILITY_TTS, e.IsSelected);
                };
                this.scrollableContent.Add(item);

                Tizen.Log.Debug("SettingTalkBack", "CreateScreenReader Created");

                return true;
            });
        }

        private async Task CreateInfo()
        {
            await CoreApplication.Post(() =>
            {
                // This label is a multi-line explanation that takes no input. PixelSize and Margin
                // are given in sp and converted to pixels.
                var label = new TextLabel
                {
                    Text = this.NUIGadgetResourceManager.GetString("IDS_ACCS_BODY_WHILE_SCREEN_READER_IS_ENABLED_YOUR_PHONE_WILL_PROVIDE_VOICE_FEEDBACK_FOR_EXAMPLE_SCREEN_READER_WILL_MSG"),
                    MultiLine = true,
                    PixelSize = 24.SpToPx(),
                    TextColor = new Color("#83868F"),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    Margin = new Extents(16, 16, 8, 8).SpToPx(),
                };
                this.scrollableContent.Add(label);

                Tizen.Log.Debug("SettingTalkBack", "CreateInfo Created");

                return true;
            });
        }

        /// <summary>
        /// Reads the default voice before posting and disposes the client right away. From then on
        /// only the captured voice value is used.
        /// </summary>
        private async Task CreateLanguage()
        {
            var tts = new TtsClient();
            var defaultVoice = tts.DefaultVoice;
            tts.Dispose();

            await CoreApplication.Post(() =>
            {
                // The secondary text is GetName's display name joined with the language. For
                // example, a Female voice with language en_US shows the localized female name
                // followed by ", en_US".
                var item = TextListItem.CreatePrimaryTextItemWithSecondaryText(this.NUIGadgetResourceManager.GetString("IDS_ST_VOICE_TYPE_AND_LANGUAGE"), this.GetName(defaultVoice) + ", " + defaultVoice.Language);
                item.Clicked += (s, e) =>
                {
                    // Opens LanguageMenu through the path registered in MenuProvider.
                    this.NavigateTo(MenuProvider.TalkBack_Language);
                };

                this.scrollableContent.Add(item);

                Tizen.Log.Debug("SettingTalkBack", "CreateLanguage Created");

                return true;
            });
        }

        /// <summary>
        /// The volume row shows a fixed 75% and is disabled, so it has no handler.
        /// </summary>
        private async Task CreateVolume() => await CoreApplication.Post(() =>
        {
            var item = TextListItem.CreatePrimaryTextItemWithSecondaryText(this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_VOICE_VOLUME"), "75%");
            item.IsEnabled = false;
            this.scrollableContent.Add(item);

            Tizen.Log.Debug("SettingTalkBack", "Volume Created");

            return true;
        });

        /// <summary>
        /// Configures the slider before posting, using the engine's speed range. Min and Max set
        /// its bounds, and it starts at the engine's normal speed, not at any stored value.
        /// </summary>
        private async Task CreateSpeechRate()
        {
            var tts = new TtsClient();
            var speedRange = tts.GetSpeedRange();
            var speechRate = new SpeechRateRow();
            speechRate.Slider.MinValue = speedRange.Min;
            speechRate.Slider.MaxValue = speedRange.Max;
            speechRate.Slider.CurrentValue = speedRange.Normal;

            await CoreApplication.Post(() =>
            {
                speechRate.Slider.ValueChanged += (s, e) =>
                {
                    // Converts the slider position to a 0 to 1 fraction of the slider's range,
                    // then maps that onto the engine range. The slider was given the engine's Min
                    // and Max, so the result is the slider value truncated to an int. For example,
                    // with a range of 1 to 15, a value of 8.6 gives 7.6/14 = 0.543, then 0.543·14
                    // + 1 = 8.6, which is cast to 8.
                    var normalRange = (double)(e.CurrentValue - speechRate.Slider.MinValue) / (speechRate.Slider.MaxValue - speechRate.Slider.MinValue);
                    var speed = (int)((speedRange.Max - speedRange.Min) * normalRange + speedRange.Min);
                    Logger.Verbose($"Speech rate {speed}");
                    // Applies the speed through the settings interop initialised in OnCreate.
                    Interop.TTS.Setting.SetSpeed(speed);
                };
                this.scrollableContent.Add(speechRate);

                // The client is disposed only after the row has been added. The handler keeps
                // using the speedRange values it captured, not the client.
                tts.Dispose();

                Tizen.Log.Debug("SettingTalkBack", "SpeechRate Created");

                return true;
            });
        }

        /// <summary>
        /// Unlike its neighbours, this builds and adds the row directly during the call, without
        /// Post. It follows the same read-then-bind pattern on the keyboard feedback key and adds a
        /// subtitle.
        /// </summary>
        private void CreateKeyboardFeedback()
        {
            Interop.Vconf.GetVconfBool(VCONFKEY_SETAPPL_ACCESSIBILITY_SCREEN_READER_KEYBOARD_FEEDBACK, out bool result);

            var item = new SwitchListItem(this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_KEYBOARD_FEEDBACK"), this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_KEYBOARD_INPUT_ALOAD"), result);
            item.Switch.SelectedChanged += (s, e) =>
            {
                Tizen.Log.Debug("SettingTalkBack", "KeyboardFeedback selection changed");
                Interop.Vconf.SetVconfBool(VCONFKEY_SETAPPL_ACCESSIBILITY_SCREEN_READER_KEYBOARD_FEEDBACK, e.IsSelected);
            };
            this.scrollableContent.Add(item);

            Tizen.Log.Debug("SettingTalkBack", "KeyboardFeedback Created");
        }

        /// <summary>
        /// Also runs directly without Post, binding a switch to the usage-hint description key.
        /// </summary>
        private void CreateReadUsageHintsAloud()
        {
            Interop.Vconf.GetVconfBool(VCONFKEY_SETAPPL_ACCESSIBILITY_SCREEN_READER_DESCRIPTION, out bool result);

            var item = new SwitchListItem(this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_READ_USAGE_HINTS_ALOAD"), "", result);
            item.Switch.SelectedChanged += (s, e) =>
            {
                Tizen.Log.Debug("SettingTalkBack", "ReadUsageHintsAloud selection changed");
                Interop.Vconf.SetVconfBool(VCONFKEY_SETAPPL_ACCESSIBILITY_SCREEN_READER_DESCRIPTION, e.IsSelected);
            };
            this.scrollableContent.Add(item);

            Tizen.Log.Debug("SettingTalkBack", "ReadUsageHintsAloud Created");
        }

        /// <summary>
        /// A posted switch bound to the haptic key.
        /// </summary>
        private async Task CreateVibrationFeedback()
        {
            await CoreApplication.Post(() =>
            {
                Interop.Vconf.GetVconfBool(VCONFKEY_SETAPPL_ACCESSIBILITY_SCREEN_READER_HAPTIC, out bool result);

                var item = new SwitchListItem(this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_VIBRATION_FEEDBACK"), "", result);
                item.Switch.SelectedChanged += (s, e) =>
                {
                    Tizen.Log.Debug("SettingTalkBack", "VibrationFeedback selection changed");
                    Interop.Vconf.SetVconfBool(VCONFKEY_SETAPPL_ACCESSIBILITY_SCREEN_READER_HAPTIC, e.IsSelected);
                };
                this.scrollableContent.Add(item);

                Tizen.Log.Debug("SettingTalkBack", "VibrationFeedback Created");

                return true;
            });
        }

        /// <summary>
        /// A posted switch bound to the sound feedback key.
        /// </summary>
        private async Task CreateSoundFeedback()
        {
            await CoreApplication.Post(() =>
            {
                Interop.Vconf.GetVconfBool(VCONFKEY_SETAPPL_ACCESSIBILITY_SCREEN_READER_SOUND_FEEDBACK, out bool result);

                var item = new SwitchListItem(this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_SOUND_FEEDBACK"), "", result);
                item.Switch.SelectedChanged += (s, e) =>
                {
                    Tizen.Log.Debug("SettingTalkBack", "SoundFeedback selection changed");
                    Interop.Vconf.SetVconfBool(VCONFKEY_SETAPPL_ACCESSIBILITY_SCREEN_READER_SOUND_FEEDBACK, e.IsSelected);
                };
                this.scrollableContent.Add(item);

                Tizen.Log.Debug("SettingTalkBack", "SoundFeedback Created");

                return true;
            });
        }

        /// <summary>
        /// Adds a tappable row whose click navigates to StatusBarMenu through its registered path.
        /// </summary>
        private async Task CreateStatusBarInformation()
        {
            await CoreApplication.Post(() =>
            {
                var item = TextListItem.CreatePrimaryTextItemWithSubText(this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_STATUS_BAR_INFO"), this.NUIGadgetResourceManager.GetString("IDS_ST_TTS_STATUS_BAR_INFO_DESCRIPTION"));
                item.Clicked += (s, e) =>
                {
                    this.NavigateTo(MenuProvider.TalkBack_StatusBar);
                };
                this.scrollableContent.Add(item);

                Tizen.Log.Debug("SettingTalkBack", "StatusBarInformation Created");

                return true;
            });
        }

        /// <summary>
        /// The first five builders are awaited, so their rows are added one after another in this
        /// order. The last five are started without awaiting. Of those, the two without Post add
        /// their rows during the call itself.
        /// </summary>
        private async Task CreateContent()
        {
            await this.CreateScreenReader();
            await this.CreateInfo();
            await this.CreateLanguage();
            await this.CreateVolume();
            await this.CreateSpeechRate();
            this.CreateKeyboardFeedback();
            this.CreateReadUsageHintsAloud();
            this.CreateVibrationFeedback();
            this.CreateSoundFeedback();
            this.CreateStatusBarInformation();
        }

        private string GetName(SupportedVoice defaultVoice)
        {
            // Looks up the voice type in voiceTypeResourceKeys and returns the localized name. An
            // unmapped type falls back to ToString of the whole voice, not of the type alone.
            if (voiceTypeResourceKeys.TryGetValue(defaultVoice.VoiceType, out string resourceKey))
            {
                return this.NUIGadgetResourceManager.GetString(resourceKey);
            }
            else
            {
                return defaultVoice.ToString();
            }
        }

        protected override void OnDestroy()
        {
            // Finalize runs before the base teardown and pairs with the Initialize call in
            // OnCreate.
            Interop.TTS.Setting.Finalize();
            base.OnDestroy();
        }
    }
}
