/*
 * Hands the files received by Program to another app. It reads the static Program.fileList, builds
 * an AppControl addressed to the given app id with the single or multi share operation, and puts
 * one path in Uri or the whole list in extra data under KEY_PATH. SendLaunchRequest then sends it
 * and logs any exception instead of letting it reach the caller.
 */
using System;
using System.Collections.Generic;
using SharePanel.Views;
using SharePanel.Common;
using Tizen.Applications;
using Tizen.Applications.Exceptions;

namespace SharePanel.Core
{
    class AppLauncher
    {
        public static void LaunchApplication(string id)
        {
            // Program.OnAppControlReceived must have filled this before a share target is tapped;
            // there is no null check here.
            List<string> fileList = Program.fileList;
            foreach (string file in fileList)
            {
                Logger.Debug("Filename in bluetooth launcher is " + file);
            }
            
            AppControl appControl = new AppControl
            {
                ApplicationId = id,
                Operation = AppControlOperations.Default
            };
            // One file gives SINGLE_SHARE with the path in Uri; three give MULTI_SHARE with the
            // list in extra data; zero gives SINGLE_SHARE and takes the else branch with an empty
            // list.
            string share = (fileList.Count > 1) ? AppConstants.MULTI_SHARE : AppConstants.SINGLE_SHARE;
            appControl.Operation = share;  

            // adding filenames to app control
            if (fileList.Count == 1)
            {
                appControl.Uri = fileList[0];
            }
            else
            {
                appControl.ExtraData.Add(AppConstants.KEY_PATH, fileList);
            }

            // try launching application
            SendLaunchRequest(appControl);
        }

        private static void SendLaunchRequest(AppControl appControl)
        {
            // Specific launch exceptions are caught before the final Exception catch, which must
            // stay last; nothing is rethrown.
            try
            {
                AppControl.SendLaunchRequest(appControl);
                Logger.Info("App Launched Successfully");
            }
            catch (LaunchRejectedException exception)
            {
                Logger.Error("Launch Exception" + exception.Message);
            }
            catch (ArgumentException exception)
            {
                Logger.Error("Argument is invalid" + exception.Message);
            }
            catch (AppNotFoundException exception)
            {
                Logger.Error("App not found" + exception.Message);
            }
            catch (LaunchFailedException exception)
            {
                Logger.Error("Launch failed" + exception.Message);
            }
            catch (OutOfMemoryException exception)
            {
                Logger.Error("Out of memory" + exception.Message);
            }
            catch (PermissionDeniedException exception)
            {
                Logger.Error("Permission denied" + exception.Message);
            }
            catch (TimeoutException exception)
            {
                Logger.Error("App timeout" + exception.Message);
            }
            catch (Exception exception)
            {
                Logger.Error("Unknown exception" + exception.Message);
            }
        }
    }
}
