/*
 * View model behind the share panel: the constructor creates the close command and builds the item
 * list once, publishing it through ItemModelList, which SharePanelView binds to. The close button,
 * a tap outside the panel and a tap on a share target all end in onCloseClicked, which exits the
 * application.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using Tizen.Applications;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using SharePanel.Common;
using SharePanel.Models;
using SharePanel.Core;


namespace SharePanel.ViewModels
{
    class SharePanelViewModel : PropertyNotifier
    {
        private ICommand closeClicked;
        private IEnumerable itemModelList;

        public SharePanelViewModel()
        {
            CloseClicked = new Command(onCloseClicked);
            GetItemList();
        }

        public ICommand CloseClicked
        {
            get => closeClicked;
            set => SetProperty(ref closeClicked, value, nameof(CloseClicked));
        }

        public IEnumerable ItemModelList
        {
            get
            {
                return itemModelList;
            }
            set
            {
                SetProperty(ref itemModelList, value, nameof(ItemModelList));
            }
        }

        public void onCloseClicked()
        {
            Logger.Info("Closing Share Panel");
            // Every close path exits the whole application rather than hiding the panel.
            Application.Current.Exit();
        }

        private void GetItemList()
        {
            List<ItemModel> itemModelList = new List<ItemModel>();

            // Looking up the installed Bluetooth app supplies its icon and label; if no such app
            // is installed, this constructor call throws and the panel shows no target.
            try
            {
                using ApplicationInfo info = new ApplicationInfo("ug-bluetooth-efl");
                // The icon path, label and id are copied out before the using declaration disposes
                // info at the end of the try block.
                ItemModel itemModel = new ItemModel(info.IconPath, info.Label, info.ApplicationId);
                // Tapping this target closes the panel as well as launching the app.
                itemModel.CloseApplication += onCloseClicked;
                itemModelList.Add(itemModel);
            }
            catch (ArgumentException e)
            {
                Logger.Error("Bluetooth app not found: " + e.Message);
            }

            // Assigned through the property so the change notification reaches the bound view;
            // when the lookup failed, an empty list is published.
            ItemModelList = itemModelList;
        }
    }
}
