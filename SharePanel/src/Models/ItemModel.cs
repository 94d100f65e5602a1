/*
 * Bindable model for one share target: icon path, label and click command raise change
 * notifications through SetProperty, while AppID is a plain field with none. Clicking runs the
 * CloseApplication subscribers first, then asks AppLauncher to launch AppID.
 */
using System;
using System.Windows.Input;
using SharePanel.Common;
using SharePanel.Core;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.NUI.Binding;

namespace SharePanel.Models
{
    class ItemModel : PropertyNotifier
    {
        private string iconURL;
        private string label;
        private string appID;
        private ICommand iconClicked;

        public event Action CloseApplication;

        // IconURL
        public string IconURL
        {
            get => iconURL;
            set => SetProperty(ref iconURL, value, nameof(IconURL));
        }
        // Label
        public string Label
        {
            get => label;
            set => SetProperty(ref label, value, nameof(Label));
        }
        public string AppID
        {
            get
            {
                return appID;
            }
            set
            {
                appID = value;
            }
        }
        public ICommand IconClicked
        {
            get => iconClicked;
            set => SetProperty(ref iconClicked, value, nameof(IconClicked));
        }
        public ItemModel(string iconURL, 
                         string label, 
                         string appID)
        {
            IconURL = iconURL;
            Label = label;
            AppID = appID;
            // Built here so SharePanelView can bind the item button's command to IconClicked.
            IconClicked = new Command(OnIconClicked);
        }

        public void OnIconClicked()
        {
            Logger.Info(label + " button clicked, Launching: " + appID);
            // Null-conditional, so a model with no subscribers still launches; SharePanelViewModel
            // subscribes its close handler.
            CloseApplication?.Invoke();
            AppLauncher.LaunchApplication(appID);
        }
    }
}
