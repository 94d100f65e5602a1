/*
 * Root view filling the window as a vertical stack: an empty outer view on top and the share panel
 * under it. It creates SharePanelViewModel, makes it the panel's binding context and binds the
 * close button and item list to it by property name. A touch on the outer view calls the same
 * close handler.
 */
using System.Windows.Input;
using Tizen.Applications.Exceptions;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using SharePanel.Common;
using SharePanel.ViewModels;


namespace SharePanel.Views
{
    class MainView : View
    {
        private SharePanelView sharePanelView; 
        private View outerView;
        private SharePanelViewModel viewModel;

        public MainView()
        {
            Logger.Debug("MainView Created");
            Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical };
            // Added first, so the outer view occupies the area above the panel in the vertical
            // layout.
            AddOuterView();
            AddSharePanel();
            Logger.Debug("Share Panel Launched Successfully");
        }


        private void AddOuterView()
        {
            outerView = new View()
            {
                Size = AppConstants.OuterViewSize,
                AllowOnlyOwnTouch = true,
            };
            outerView.TouchEvent += OnOuterViewTouched;
            Add(outerView);
            Logger.Info("Outer View Created");
        }

        private void AddSharePanel()
        {
            viewModel = new SharePanelViewModel();
            sharePanelView = new SharePanelView();

            sharePanelView.BindingContext = viewModel;
            sharePanelView.closeButton.SetBinding(Button.CommandProperty, nameof(viewModel.CloseClicked));
            sharePanelView.SetBinding(SharePanelView.ItemModelListProperty, nameof(viewModel.ItemModelList));
            Add(sharePanelView);
            Logger.Info("Share Panel View Created");
        }

        private bool OnOuterViewTouched(object source, View.TouchEventArgs e)
        {
            Logger.Info("Outer View Touched");
            viewModel.onCloseClicked();
            // Returns true to mark the touch consumed; the handler runs on each touch event the
            // outer view receives, not only on release.
            return true;
        }
    }
}
