/*
 * Builds the selector's bottom sheet: a title, a horizontally scrolling row of app items, and the
 * Always and Just Once buttons. All of it is driven by an AppSelectorViewModel that the page
 * creates for itself over a new AppService. Changes to the view model's Apps collection or
 * LayoutConfig rebuild the whole row, while SelectedApp and HasExtraList changes only refresh the
 * buttons. Each item restyles itself when its AppInfo's IsSelected changes, through a handler
 * recorded in _itemHandlers so the next rebuild can detach it. Taps on an item and clicks on
 * either button are passed on to the view model's commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Tizen.UI;
using Tizen.UI.Internal;
using Tizen.UI.Layouts;
using Tizen.UI.Components.Material;
using AppSelectorGadget.ViewModels;
using AppSelectorGadget.Models;
using AppSelectorGadget.Services;

namespace AppSelectorGadget.Views
{
    /// <summary>
    /// A Scaffold whose Content is the sheet stack; it also exposes its own view model as
    /// BindingContext so the hosting gadget can reach its commands and events.
    /// </summary>
    public class AppSelectorPage : Scaffold
    {
        private AppSelectorViewModel? _viewModel;
        private ScrollView? _scrollView;
        private HStack? _appListContainer;
        private View? _buttonContainer;
        /// <summary>
        /// Both buttons start disabled and are enabled or disabled together by UpdateButtons.
        /// </summary>
        private Button? _alwaysButton;
        private Button? _justOnceButton;
        private TextView? _titleLabel;
        // The handlers each item view put on its app, taken off when the row is rebuilt.
        private readonly List<(AppInfo App, PropertyChangedEventHandler Handler)> _itemHandlers = new();

        public AppSelectorPage()
        {
            // The view model must exist first, because UpdateUI at the end of InitializeUI
            // dereferences it with the null-forgiving operator.
            InitializeViewModel();
            InitializeUI();
        }

        private void InitializeViewModel()
        {
            _viewModel = new AppSelectorViewModel(new AppService());
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
            // This listens to the collection present now; if Apps is replaced, the Apps branch of
            // OnViewModelPropertyChanged attaches the handler to the new collection.
            _viewModel.Apps.CollectionChanged += OnAppsCollectionChanged;
            
        }

        private void InitializeUI()
        {
            WidthResizePolicy = ResizePolicy.FillToParent;
            // Fit height lets the sheet take only the height that its title, row and buttons need.
            HeightResizePolicy = ResizePolicy.Fit;
            BackgroundColor = Color.White;
            // Two corners get a 28 dp radius and two stay square, so only one edge of the sheet is
            // curved.
            CornerRadius = new CornerRadius(28.Dp(),  28.Dp(), 0, 0);
            
            // 그림자 효과 추가 (웹의 sheet 컨테이너와 유사)
            SetShadow(new Shadow()
            {
                BlurRadius = 16.Dp(),
                Color = new Color(0, 0, 0, 0.2f),
                Extends = new Size(0, -4.Dp())
            });

            // 타이틀 라벨
            _titleLabel = new TextView
            {
                Text = "Select Application",
                FontSize = 38.Dp(),
                TextColor = new Color(0.1f, 0.1f, 0.1f, 1.0f),  // 더 진한 색상
                HorizontalAlignment = TextAlignment.Center,
                VerticalAlignment = TextAlignment.Center,
                HeightResizePolicy = ResizePolicy.Fit
            };
            _titleLabel.SetPadding(new Thickness(0, 32.Dp(), 0, 16.Dp()));

            // 앱 목록 컨테이너 (더 넓은 간격)
            _appListContainer = new HStack()
            {
                WidthResizePolicy = ResizePolicy.Fit,
                HeightResizePolicy = ResizePolicy.Fit,
                BackgroundColor = Color.Transparent,
                Spacing = 32.Dp()  // 앱 간격 증가
            };

            // 스크롤 가능한 앱 목록 (더 넓은 패딩)
            _scrollView = new ScrollView()
            {
                WidthResizePolicy = ResizePolicy.FillToParent,
                HeightResizePolicy = ResizePolicy.Fit,
                Content = _appListContainer,
                ScrollDirection = ScrollDirection.Horizontal,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(48.Dp(), 16.Dp(), 48.Dp(), 24.Dp())
            };

            // Always 버튼
            _alwaysButton = new Button
            {
                Text = "Always",
                DesiredWidth = 180.Dp(),
                DesiredHeight = 64.Dp(),
                IsEnabled = false,
                CornerRadius = new CornerRadius(30.Dp()),
                BackgroundColor = new Color(0.35f, 0.25f, 0.75f, 1.0f),  // 보라색
                TextColor = Color.White,
                FontSize = 24.Dp()
            };

            // JustOnce 버튼 추가
            _justOnceButton = new Button
            {
                Text = "Just Once",
                DesiredWidth = 180.Dp(),
                DesiredHeight = 64.Dp(),
                IsEnabled = false,
                CornerRadius = new CornerRadius(30.Dp()),
                BackgroundColor = new Color(0.35f, 0.25f, 0.75f, 1.0f),  // 보라색
                TextColor = Color.White,
                FontSize = 24.Dp()
            };

            // 버튼 이벤트
            _alwaysButton.Clicked += OnAlwaysButtonClicked;
            // Each click handler only forwards to one view-model command.
            _justOnceButton.Clicked += OnJustOnceButtonClicked;

            // 버튼 컨테이너
            _buttonContainer = new HStack()
            {
                WidthResizePolicy = ResizePolicy.FillToParent,
                HeightResizePolicy = ResizePolicy.Fit,
                ItemAlignment = LayoutAlignment.Center,
                BackgroundColor = Color.White,
                Spacing = 24.Dp(),
                Padding = new Thickness(32.Dp(), 16.Dp(), 32.Dp(), 32.Dp())
            };

            (_buttonContainer as ViewGroup)?.Children.Add(_alwaysButton);    // 먼저 Always
            (_buttonContainer as ViewGroup)?.Children.Add(_justOnceButton);  // 다음 JustOnce

            // 메인 콘텐츠 (VStack으로 변경)
            var mainContent = new VStack()
            {
                HeightResizePolicy = ResizePolicy.Fit
            };
            
            // Title, scrolling row and buttons stack top to bottom in this order.
            mainContent.Children.Add(_titleLabel);
            mainContent.Children.Add(_scrollView);
            mainContent.Children.Add(_buttonContainer);
            
            // Both buttons exist by now, which UpdateButtons in the closing UpdateUI call relies
            // on.
            Content = mainContent;

            // 초기 UI 업데이트
            UpdateUI();
        }

        /// <summary>
        /// The view model is created in the constructor, so this is non-null for any constructed
        /// page; App uses it to reach commands, events and the current request.
        /// </summary>
        public AppSelectorViewModel? BindingContext => _viewModel;

        private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            Tizen.Log.Info("AppSelector", "PropertyChanged: " + e.PropertyName);
            
            // The handler is taken off before it is added, so a collection assigned more than once
            // still calls UpdateApps once per change.
            if (e.PropertyName == nameof(AppSelectorViewModel.Apps))
            {
                // Apps 속성이 변경될 때마다 CollectionChanged 이벤트 핸들러를 다시 등록
                Tizen.Log.Info("AppSelector", $"Apps changed: Count={_viewModel?.Apps?.Count ?? 0}");
                
                if (_viewModel?.Apps != null)
                {
                    _viewModel.Apps.CollectionChanged -= OnAppsCollectionChanged;
                    _viewModel.Apps.CollectionChanged += OnAppsCollectionChanged;
                }
                
                UpdateApps();
            }
            else if (e.PropertyName == nameof(AppSelectorViewModel.LayoutConfig))
            {
                Tizen.Log.Info("AppSelector", $"LayoutConfig changed: PanelWidth={_viewModel?.LayoutConfig?.PanelWidth}");
                // A new LayoutConfig changes item and icon sizes, so the row is rebuilt rather
                // than restyled.
                UpdateApps();
            }
            else if (e.PropertyName == nameof(AppSelectorViewModel.IsLoading))
            {
                // IsLoading 제거
            }
            else if (e.PropertyName == nameof(AppSelectorViewModel.SelectedApp))
            {
                // Selection and the extra-list flag only affect the buttons, so the row is left as
                // it is.
                UpdateButtons();
            }
            else if (e.PropertyName == nameof(AppSelectorViewModel.HasExtraList))
            {
                UpdateButtons();
            }
        }

        private void OnAppsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            Tizen.Log.Info("AppSelector", "CollectionChanged event fired");
            // Any change to the collection, of whatever kind, rebuilds the whole row.
            UpdateApps();
        }

        /// <summary>
        /// This full refresh runs once, at the end of construction.
        /// </summary>
        private void UpdateUI()
        {
            UpdateApps();
            UpdateButtons();
        }

        private void UpdateApps()
        {
            Tizen.Log.Info("AppSelector", $"UpdateApps called: Apps.Count={_viewModel?.Apps?.Count ?? 0}, LayoutConfig={(_viewModel?.LayoutConfig != null ? "set" : "null")}");
            
            // An empty or missing list clears the row and detaches old item handlers, even when
            // LayoutConfig is null.
            if (_viewModel?.Apps == null || _viewModel.Apps.Count == 0)
            {
                Tizen.Log.Warn("AppSelector", "Apps is null or empty, clearing app list");
                RemoveItemHandlers();
                _appListContainer?.Children.Clear();
                return;
            }

            // LayoutConfig가 null일 수 있으므로 체크 추가
            if (_viewModel.LayoutConfig == null)
            {
                // Without a layout no item size is known, so the row keeps whatever items it
                // showed before; a later LayoutConfig change notification rebuilds it.
                Tizen.Log.Warn("AppSelector", "LayoutConfig is null, skipping UpdateApps");
                return;
            }

            Tizen.Log.Info("AppSelector", $"Creating app list: ItemsPerRow={_viewModel.LayoutConfig.ItemsPerRow}, PanelWidth={_viewModel.LayoutConfig.PanelWidth}");
            // Handlers come off before the views are cleared, so AppInfo objects still held by the
            // view model no longer restyle views that have left the row.
            RemoveItemHandlers();
            _appListContainer?.Children.Clear();

            foreach (var app in _viewModel.Apps)
            {
                // Items are added in the order of Apps.
                var appItemView = CreateAppItemView(app);
                _appListContainer?.Add(appItemView);
            }
            
            Tizen.Log.Info("AppSelector", $"UpdateApps completed: {_appListContainer?.Children.Count ?? 0} apps added");
        }

        private View CreateAppItemView(AppInfo app)
        {
            // The only caller, UpdateApps, returns early when LayoutConfig is null, so the
            // null-forgiving access holds here.
            int itemWidth = _viewModel!.LayoutConfig.ItemWidth;
            int itemHeight = _viewModel.LayoutConfig.ItemHeight;

            // 앱 아이템 컨테이너
            var itemView = new VStack()
            {
                Width = itemWidth,
                Height = itemHeight,
                Padding = new Thickness(10.Dp(), 20.Dp(), 10.Dp(), 20.Dp()),
                BackgroundColor = app.IsSelected ? new Color(0.92f, 0.88f, 1.0f, 1.0f) : Color.Transparent,
                CornerRadius = new CornerRadius(16.Dp())
            }.Center<VStack>();

            // The initial look mirrors the selection state; later changes are applied by
            // onAppChanged below.
            if (app.IsSelected)
            {
                itemView.BorderlineWidth = 2.Dp();
                itemView.BorderlineColor = new Color(0.35f, 0.25f, 0.75f, 1.0f);
            }

            // AppInfo.PropertyChanged 이벤트는 CreateAppItemView 끝에서만 등록
            
            Tizen.Log.Info("AppSelector", $"AppItemView created for {app.Name}: Size={itemWidth}x{itemHeight}");

            // 아이콘 경로 정리
            string? iconPath = app?.IconPath;
            
            // file:// 프로토콜 제거
            if (!string.IsNullOrEmpty(iconPath) && iconPath.StartsWith("file://"))
            {
                iconPath = iconPath.Substring(7);
            }
            
            // 빈 경로면 기본 아이콘 사용
            if (string.IsNullOrEmpty(iconPath))
            {
                iconPath = "/usr/share/icons/A01-1_icon_Menu.png";
            }

            // 아이콘 컨테이너
            var iconContainer = new VStack()
            {
                Width = _viewModel.LayoutConfig.ItemIconWidth + 16.Dp(),
                Height = _viewModel.LayoutConfig.ItemIconHeight + 16.Dp(),
                BackgroundColor = new Color(0.95f, 0.95f, 0.95f, 1.0f),
                CornerRadius = new CornerRadius((_viewModel.LayoutConfig.ItemIconWidth + 16.Dp()) / 2)
            };

            // ImageView 생성
            var iconView = new ImageView()
            {
                ResourceUrl = iconPath,
                Width = _viewModel.LayoutConfig.ItemIconWidth,
                Height = _viewModel.LayoutConfig.ItemIconHeight,
                CornerRadius = _viewModel.LayoutConfig.ItemIconWidth / 2f
            };

            // The backing circle is 16 dp wider and taller than the icon, and its radius is half
            // its width, so it is round when the icon is square. For example, with one dp equal to
            // one pixel, a 64 by 64 icon gives an 80 by 80 container with radius 40, leaving an 8
            // pixel ring on each side.
            iconContainer.Add(iconView);
            
            itemView.Add(iconContainer);

            // 앱 이름
            var nameLabel = new TextView
            {
                Text = app.Name,
                FontSize = 18.Dp(),  // 폰트 크기 증가
                TextColor = app.IsSelected ? (new Color(0.35f, 0.25f, 0.75f, 1.0f)) : new Color(0.3f, 0.3f, 0.3f, 1.0f),
                IsMultiline = true,
                WidthResizePolicy = ResizePolicy.FillToParent,
                HeightResizePolicy = ResizePolicy.Fit
            }.Center<TextView>();

            nameLabel.SetPadding(new Thickness(0, 0, 8.Dp(), 0));

            itemView.Add(nameLabel);

            // 이벤트 핸들러 등록 추가
            PropertyChangedEventHandler onAppChanged = (sender, e) =>
            {
                // The handler captures this item's itemView and nameLabel, so it restyles in place
                // without a rebuild; it ignores every property except IsSelected.
                if (e.PropertyName == nameof(AppInfo.IsSelected))
                {
                    itemView.BackgroundColor = app.IsSelected ? (new Color(0.92f, 0.88f, 1.0f, 1.0f)) : Color.Transparent;
                    // Deselecting sets the border width to 0 and the border color to transparent,
                    // undoing what a selected item got at creation.
                    itemView.BorderlineWidth = app.IsSelected ? 2.Dp() : 0;
                    itemView.BorderlineColor = app.IsSelected ? (new Color(0.35f, 0.25f, 0.75f, 1.0f)) : Color.Transparent;
                    nameLabel.TextColor = app.IsSelected ? (new Color(0.35f, 0.25f, 0.75f, 1.0f)) : (new Color(0.3f, 0.3f, 0.3f, 1.0f));
                }
            };
            app.PropertyChanged += onAppChanged;
            // Recording the pair lets RemoveItemHandlers detach exactly this delegate, which could
            // not be removed later without the reference.
            _itemHandlers.Add((app, onAppChanged));

            // 클릭 이벤트 - 선택/해제 토글
            itemView.TouchEvent += (sender, e) =>
            {
                // Down and motion also arrive here; one tap selects once, when it is released.
                if (e.Touch[0].State != TouchState.Up)
                {
                    return;
                }

                Tizen.Log.Info("AppSelector", "App item clicked: " + app.Name);
                
                // 이전에 선택된 앱 해제
                if (_viewModel.SelectedApp != null && _viewModel.SelectedApp != app)
                {
                    // Only a different, previously selected app is cleared, so tapping the
                    // selected item again leaves it selected rather than toggling it off.
                    _viewModel.SelectedApp.IsSelected = false;
                }
                
                // 현재 앱 선택
                app.IsSelected = true;
                // SelectedApp is set directly here, and the same app is then passed to
                // SelectAppCommand.
                _viewModel.SelectedApp = app;
                _viewModel.SelectAppCommand.Execute(app);
            };

            return itemView;
        }

        private void RemoveItemHandlers()
        {
            // A second call in a row finds the list empty and does nothing.
            foreach (var (app, handler) in _itemHandlers)
            {
                app.PropertyChanged -= handler;
            }
            _itemHandlers.Clear();
        }

        /// <summary>
        /// The buttons are enabled only when there is a selection and no extra list. HasExtraList
        /// true with an app selected, or false with none selected, both leave the buttons disabled
        /// at half opacity.
        /// </summary>
        private void UpdateButtons()
        {
            // 버튼 활성화 조건: SelectedApp이 있고, HasExtraList가 false
            bool shouldEnable = !_viewModel!.HasExtraList && _viewModel.SelectedApp != null;
            Tizen.Log.Info("AppSelector", $"UpdateButtons: HasExtraList={_viewModel.HasExtraList}, SelectedApp={_viewModel.SelectedApp?.Name ?? "null"}, shouldEnable={shouldEnable}");

            // The null-forgiving operators rely on InitializeUI having created both buttons before
            // the first call.
            _alwaysButton!.IsEnabled = shouldEnable;
            _justOnceButton!.IsEnabled = shouldEnable;  // JustOnce 버튼 활성화

            // 비활성화된 버튼도 보라색으로 표시하되 투명도 조절
            _alwaysButton.Opacity = shouldEnable ? 1.0f : 0.5f;
            _justOnceButton.Opacity = shouldEnable ? 1.0f : 0.5f;
            
            Tizen.Log.Info("AppSelector", $"Buttons enabled: {shouldEnable}");
        }

        private void OnAlwaysButtonClicked(object? sender, Tizen.UI.Components.InputEventArgs e)
        {
            Tizen.Log.Info("AppSelector", "Always button clicked!");
            _viewModel!.AlwaysButtonCommand.Execute(null);
        }

        private void OnJustOnceButtonClicked(object? sender, Tizen.UI.Components.InputEventArgs e)
        {
            Tizen.Log.Info("AppSelector", "Just Once button clicked!");
            _viewModel!.JustOnceButtonCommand.Execute(null);
        }

        protected override void Dispose(bool disposing)
        {
            // The view-model handler is detached on an explicit dispose, and the base is disposed
            // on both paths.
            if (disposing)
            {
                // Dispose 코드에서 PropertyChanged 이벤트 참조 제거
                if (_viewModel != null)
                {
                    _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
                }
            }
            base.Dispose(disposing);
        }
    }
}
