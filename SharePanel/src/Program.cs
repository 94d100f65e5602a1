/*
 * Application entry point: OnCreate makes the default window transparent, hooks key handling and
 * adds MainView, and a Back or Escape key-down exits. OnAppControlReceived rebuilds the static
 * fileList from each incoming request, taking the URI if present and otherwise the KEY_PATH extra
 * data. AppLauncher reads that list when a share target is tapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using SharePanel.Common;
using SharePanel.Views;

namespace SharePanel
{
    class Program : NUIApplication
    {
        Window defaultWindow;
        /// <summary>
        /// Shared with AppLauncher; replaced, not appended to, on each app-control request.
        /// </summary>
        public static List<string> fileList;

        protected override void OnCreate()
        {
            Logger.Debug("OnCreate()");
            base.OnCreate();
            defaultWindow = NUIApplication.GetDefaultWindow();
            Initialize();
        }

        private void Initialize()
        {
            Logger.Debug("Initialize()");
            defaultWindow.KeyEvent += OnKeyEvent;
            defaultWindow.SetTransparency(true);
            defaultWindow.BackgroundColor = Color.Transparent;
            MainView v = new MainView();
            defaultWindow.Add(v);
        }

        public void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            // Only the Down state is checked, so the key's release does not call Exit a second
            // time.
            if (e.Key.State == Key.StateType.Down && (e.Key.KeyPressedName.Equals(AppConstants.KEY_BACK) || e.Key.KeyPressedName.Equals(AppConstants.KEY_ESCAPE)))
            {
                Exit();
            }
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            ReceivedAppControl receivedAppControl = e.ReceivedAppControl;
            string applicationId = receivedAppControl.ApplicationId;
            fileList = new List<string>();  // clear file list

            // to launch from command line
            if (receivedAppControl.Uri != null)
            {
                string fileName = receivedAppControl.Uri.ToString();
                fileList.Add(fileName);
                Logger.Debug("Filename is " + fileName);
            }
            else if (receivedAppControl.ExtraData != null)
            {
                try
                {
                    // If Get or the cast throws, the assignment is skipped and fileList stays the
                    // empty list made above.
                    fileList = (List<string>)receivedAppControl.ExtraData.Get(AppConstants.KEY_PATH);
                }
                catch (Exception exception)
                {
                    Logger.Error(exception.ToString());
                }
                for (int i = 0; i < fileList.Count; ++i)
                {
                    Logger.Debug("Filename is " + fileList[i]);
                }
            }
        }

        static void Main(string[] args)
        {
            Program app = new Program();
            app.Run(args);
            // Runs once Run returns, after the main loop ends.
            Logger.Info("Share Panel Closed");
        }
    }
}
