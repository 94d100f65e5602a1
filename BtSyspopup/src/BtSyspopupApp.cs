/*
 * Runs a system popup as a NUI application. On creation it reads the device profile through a
 * native system-info call, makes the window transparent, and builds one handler: a mobile handler
 * for mobile and TV, or a wearable handler. Later app-control requests and termination are passed
 * to whichever handler was built, so nothing reaches a handler before OnCreate has run.
 * GetTizenProfile always ends on a concrete profile, so one of the two handlers is created.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;


namespace BtSyspopup
{
    public class BtSyspopupApp : NUIApplication
    {
        /// <summary>
        /// At most one of these two handler fields is set; the lifecycle methods check the mobile
        /// one first.
        /// </summary>
        private BtSyspopupM _mobileHandler;
        private BtSyspopupW _wearableHandler;
        private TizenProfile _profile = TizenProfile.Unknown;

        protected override void OnCreate()
        {
            base.OnCreate();
            Log.Info("OnCreate()");

            // Get Tizen profile
            GetTizenProfile();

            // Clearing both the background colour and the window transparency lets what lies
            // behind the window show around the popup's own views.
            Window window = Window.Instance;
            window.BackgroundColor = Color.Transparent;
            window.SetTransparency(true);

            // TV uses the same handler as mobile.
            if (_profile == TizenProfile.Mobile || _profile == TizenProfile.Tv)
            {
                _mobileHandler = new BtSyspopupM(this);
                _mobileHandler.Create(window);
            }
            else if (_profile == TizenProfile.Wearable)
            {
                _wearableHandler = new BtSyspopupW(this);
                _wearableHandler.Create(window);
            }
        }

        protected override void OnTerminate()
        {
            Log.Info("OnTerminate()");

            if (_mobileHandler != null)
                _mobileHandler.Terminate();
            else if (_wearableHandler != null)
                _wearableHandler.Terminate();

            base.OnTerminate();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Log.Info("OnAppControlReceived()");

            // DangerousGetHandle does not add a reference to the SafeHandle, so the raw pointer is
            // meant for use only while this call runs.
            IntPtr appControlHandle = e.ReceivedAppControl.SafeAppControlHandle.DangerousGetHandle();

            if (_mobileHandler != null)
                _mobileHandler.HandleAppControl(appControlHandle);
            else if (_wearableHandler != null)
                _wearableHandler.HandleAppControl(appControlHandle);
        }

        /// <summary>
        /// Because this uses `new`, it replaces the base Exit only when called through a
        /// BtSyspopupApp reference.
        /// </summary>
        public new void Exit()
        {
            Log.Info("Exit()");
            base.Exit();
        }

        private void GetTizenProfile()
        {
            try {
                int ret = Interop.NativeMethods.system_info_get_platform_string(
                    "http://tizen.org/feature/profile",
                    out string profile);

                // A nonzero return code, or a null or empty string, falls back to Mobile.
                if (ret == 0 && !string.IsNullOrEmpty(profile)) {
                    // Only the first letter decides the profile, in any case. For example,
                    // "wearable" gives 'w' and so Wearable, while "common" gives 'c' and falls to
                    // Mobile.
                    char profileChar = char.ToLower(profile[0]);
                    switch (profileChar) {
                        case 'm':
                            _profile = TizenProfile.Mobile;
                            Log.Info("Mobile profile detected");
                            break;
                        case 'w':
                            _profile = TizenProfile.Wearable;
                            Log.Info("Wearable profile detected");
                            break;
                        case 't':
                            _profile = TizenProfile.Tv;
                            Log.Info("TV profile detected");
                            break;
                        default:
                            _profile = TizenProfile.Mobile;
                            Log.Info($"Default to mobile profile (detected: {profile})");
                            break;
                    }
                } else {
                    _profile = TizenProfile.Mobile;
                    Log.Info("Default to mobile profile (detection failed)");
                }
            } catch (Exception ex) {
                Log.Err($"Failed to get profile: {ex.Message}");
                _profile = TizenProfile.Mobile;
            }
        }

        enum TizenProfile
        {
            /// <summary>
            /// Unknown is only the field's starting value.
            /// </summary>
            Unknown = 0,
            Mobile = 1,
            Wearable = 2,
            Tv = 4,
        }

        /// <summary>
        /// Sends every log message with one fixed tag.
        /// </summary>
        static class Log
        {
            private const string Tag = "BLUETOOTH_SYSPOPUP";
            public static void Info(string msg) => Tizen.Log.Info(Tag, msg);
            public static void Err(string msg) => Tizen.Log.Error(Tag, msg);
        }
    }
}
