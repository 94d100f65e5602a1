/*
 * The white, rounded share panel: a top bar with a "Share" header and a close button, above a
 * horizontal row of share targets. The row is driven by the bindable ItemModelList: when a new,
 * different value arrives, the stored list is updated and UpdateOptions disposes the current
 * ItemViews and builds one per ItemModel, binding icon, command and label by name. closeButton is
 * public so MainView can bind its command.
 */
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using System.Collections;
using System.Collections.Generic;
using SharePanel.Common;
using SharePanel.Models;


namespace SharePanel.Views
{
    class SharePanelView : View
    {
        private View topBar;
        private View headerView;
        public Button closeButton;
        public TextLabel header;
        private View optionView;
        /// <summary>
        /// ItemViews currently in optionView, kept so UpdateOptions can remove and dispose them on
        /// the next change.
        /// </summary>
        private List<ItemView> items;
        public static readonly BindableProperty ItemModelListProperty = BindableProperty.Create(
            propertyName: "ItemModelList",
            returnType: typeof(IEnumerable),
            declaringType: typeof(SharePanelView),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            validateValue: null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                SharePanelView control = bindable as SharePanelView;
                // Runs only when the reference changes; assigning the same list again rebuilds
                // nothing.
                if (oldValue != newValue)
                {
                    // The outgoing collection itself is emptied when it is an IList, so whoever
                    // still holds that list sees it cleared.
                    if (oldValue != null)
                    {
                        (oldValue as IList)?.Clear();
                    }

                    // A null new value rebuilds nothing, leaving the previous ItemViews on screen.
                    if (newValue != null)
                    {
                        control.itemModelList = newValue as IEnumerable;
                        control.UpdateOptions();
                    }
                }
            },
            propertyChanging: null,
            coerceValue: null,
            defaultValueCreator: (bindable) => (bindable as SharePanelView).itemModelList
        );

        private IEnumerable itemModelList;

        // ItemModelList
        public IEnumerable ItemModelList
        {
            // Reads the bindable property's value; UpdateOptions iterates this, not the
            // itemModelList field.
            get => GetValue(SharePanelView.ItemModelListProperty) as IEnumerable;
            set => SetValue(SharePanelView.ItemModelListProperty, value);
        }

        public SharePanelView()
        {
            Size = AppConstants.SharePanelSize;
            // Puts the panel's top at window height minus panel and task bar heights, 632 at
            // height 1080.
            PositionY = AppConstants.SharePanelPositionY;
            BackgroundColor = Color.White;
            CornerRadius = AppConstants.SharePanelCornerRadius;
            Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical, HorizontalAlignment = HorizontalAlignment.Center };
            items = new List<ItemView>();
            AddTopBar();
            AddOptionView();
        }

        public void AddTopBar()
        {
            topBar = new View()
            {
                BackgroundColor = Color.White,
                WidthSpecification = AppConstants.TopViewWidth,
                HeightSpecification = AppConstants.TopViewHeight,
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Center
                },
                CornerRadius = AppConstants.SharePanelCornerRadius
            };
            // Header added before the close button so it sits left of the button in the horizontal
            // bar; the bar joins the panel only after both are in it.
            AddHeaderView();
            AddCloseButton();
            Add(topBar);
        }

        public void AddCloseButton()
        {
            closeButton = new Button()
            {
                IconURL = "*Resource*/Images/close.png",
                Size = AppConstants.CloseButtonSize,
                CornerRadius = (Vector4)(float)AppConstants.SharePanelCornerRadius,
                BackgroundColor = Color.White,
                CellHorizontalAlignment = HorizontalAlignmentType.Right,
            };
            topBar.Add(closeButton);
        }


        public void AddHeaderView()
        {
            headerView = new View()
            {
                WidthSpecification = AppConstants.HeaderWidth,
                HeightSpecification = AppConstants.TopViewHeight,
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                }
            };
            Logger.Debug("height under headerview is " + AppConstants.TopViewHeight.ToString());
            header = new TextLabel()
            {
                Text = "Share",
                PointSize = AppConstants.TextPointSize,
                Margin = new Extents((ushort)AppConstants.CloseButtonWidth, 0, 0, 0)
            };
            Logger.Debug("Header pointsize is " + header.PointSize.ToString());
            headerView.Add(header);

            topBar.Add(headerView);
        }

        public void AddOptionView()
        {
            // Horizontal LinearLayout for the share options
            optionView = new View()
            {
                Layout = new LinearLayout
                {
                    LinearOrientation = LinearLayout.Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    CellPadding = new Size2D(0, 30)
                },
                Size = AppConstants.OptionsViewSize,
                Margin = new Extents(30, 30, 30, 30)
            };
            Add(optionView);
        }

        public void UpdateOptions()
        {
            // Returns without rebuilding when items has not been assigned.
            if (items == null)
            {
                return;
            }

            foreach (ItemView itemView in items)
            {
                // The old model is detached before removal and disposal.
                itemView.BindingContext = null;
                optionView.Remove(itemView);
                itemView.Dispose();
            }
            // Cleared only after the loop, since removing from items inside the foreach would
            // throw InvalidOperationException.
            items.Clear();

            // Each element is cast to ItemModel; any other element type throws
            // InvalidCastException.
            foreach (ItemModel itemModel in ItemModelList)
            {
                ItemView itemView = new ItemView();
                // Context set first so the three bindings below resolve IconURL, IconClicked and
                // Label on this model.
                itemView.BindingContext = itemModel;
                itemView.button.Icon.SetBinding(ImageView.ResourceUrlProperty, nameof(itemModel.IconURL));
                itemView.button.SetBinding(Button.CommandProperty, nameof(itemModel.IconClicked));
                itemView.label.SetBinding(TextLabel.TextProperty, nameof(itemModel.Label));
                items.Add(itemView);
                optionView.Add(itemView);
            }
        }
    }
}
