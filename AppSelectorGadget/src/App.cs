/*
 * Hosts an app selector as a gadget. On create it opens a transparent window, lays a dimming scrim
 * and a navigator over it, and returns an AppSelectorPage whose view model does the selection
 * work. App control requests are passed to that view model. A launched app, the back key or loss
 * of window focus each end the gadget through Finish. OnDestroy completes the pending request,
 * sending a cancel result when no app was started, and then disposes the page and the window.
 */
using System;
using Tizen.Applications;
using Tizen.UI;
using AppSelectorGadget.Services;
using AppSelectorGadget.ViewModels;
using AppSelectorGadget.Views;
using AppSelectorGadget.Interop;
using Tizen.UI.Components;
using Tizen.UI.Layouts;

namespace AppSelectorGadget
{
    public class App : UIGadget
    {
        /// <summary>
        /// These are set in Initialize and released in OnDestroy, so every use checks them for
        /// null.
        /// </summary>
        private Window? _window;
        private AppSelectorPage? _mainPage;
        private View? _scrimView;

        public App() : base(UIGadgetType.Normal)
        {
        }

        public App(UIGadgetType type, ILoaderFactory loaderFactory, bool autoClose = true)
            : base(type, loaderFactory, autoClose)
        {
        }

        protected override void OnPreCreate()
        {
            base.OnPreCreate();
        }

        protected override object? OnCreate()
        {
            base.OnCreate();
            // The page built here is the object the gadget returns as its content.
            return Initialize();
        }

        private View Initialize()
        {
            // This is a fallback size, replaced by the window's own size as soon as the window
            // exists.
            Size screenResolution = new Size(720, 1280);
            
            // Gadget Window 생성
            _window = new Window("App Selector Gadget Window");
            if (_window != null)
            {
                screenResolution = _window.GetSize();
                
                // 배경을 투명하게 설정
                _window.SetBackgroundColor(Color.Transparent);
                // With a transparent window, only the scrim's 40 percent black and the sheet are
                // drawn over what lies behind.
                _window.SetTransparency(true);
                // Both handlers are removed in OnDestroy before the window is disposed.
                _window.KeyEvent += OnKeyEvent;
                _window.FocusChanged += OnWindowFocusChanged;
            }

            // 하단에 Sheet를 고정
            int sheetHeight = (int)(screenResolution.Height * 0.4f);

            // Scrim View (화면 터치 시 Cancel) - 상단 영역
            _scrimView = new View
            {
                WidthResizePolicy = ResizePolicy.FillToParent,
                HeightResizePolicy = ResizePolicy.FillToParent,
                BackgroundColor = new Color(0f, 0f, 0f, 0.4f),
                X = 0,
                Y = 0
            };
            _window?.DefaultLayer.Add(_scrimView);

            // Main Page - Sheet 영역
            _mainPage = new AppSelectorPage();

            // TaskBar 레이아웃: 스크림 영역 + Sheet 영역
            var taskBarLayout = new VStack()
            {
                WidthResizePolicy = ResizePolicy.FillToParent,
                HeightResizePolicy = ResizePolicy.FillToParent,
                BackgroundColor = Color.Transparent
            };

            // 상단 스크림 영역 (남은 공간 모두 차지)
            var scrimArea = new View()
            {
                BackgroundColor = Color.Transparent
            }.Expand<View>();
            
            // The expanded empty view takes all the height the page does not need, which pushes
            // the page, added next, to the bottom edge.
            taskBarLayout.Add(scrimArea);

            // 하단 Sheet 영역 (고정 높이)
            taskBarLayout.Add(_mainPage);
            
            // Navigation 설정
            var navigator = new Navigator()
            {
                WidthResizePolicy = ResizePolicy.FillToParent,
                HeightResizePolicy = ResizePolicy.FillToParent
            };

            navigator.PushAsync(taskBarLayout);
            // The navigator goes on the layer after the scrim view and holds the stacked layout as
            // its first page.
            _window?.DefaultLayer.Add(navigator);

            // 이벤트 핸들러 등록
            if (_mainPage.BindingContext != null)
            {
                // Once the view model reports a launch, the gadget only finishes; the request
                // itself is completed in OnDestroy.
                _mainPage.BindingContext.AppLaunchedEvent += () =>
                {
                    Tizen.Log.Info("AppSelector", "App launched, finishing gadget");
                    Finish();  // Finish만 호출 - OnDestroy에서 정리됨
                };
            }

            return _mainPage;
        }


        private void OnWindowFocusChanged(object? sender, WindowFocusChangedEventArgs e)
        {
            // Losing focus is handled like a cancel: the view model cancels first, then the gadget
            // finishes.
            if (!e.HasFocus)
            {
                Tizen.Log.Info("AppSelector", "Window lost focus - finishing gadget");
                _mainPage?.BindingContext?.CancelCommand.Execute(null);
                Finish();
            }
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            if (_mainPage?.BindingContext != null)
            {
                // Handling is not awaited. The continuation only logs a fault, and the window is
                // raised and shown at once, possibly before the request has been handled.
                _mainPage.BindingContext.HandleAppControlAsync(e)
                    .ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            Tizen.Log.Error("AppSelector", $"Failed to handle app control: {task.Exception}");
                        }
                    });

                _window?.Raise();
                _window?.Show();
            }
        }
        
        protected override void OnPause()
        {
            if (_mainPage != null)
            {
                // The page is hidden before the base pause runs and, in OnResume, shown only after
                // the base resume.
                _mainPage.IsVisible = false;
            }
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_mainPage != null)
            {
                _mainPage.IsVisible = true;
            }
        }
        

        protected override void OnDestroy()
        {
            // Completing the request sits in a try so that any failure is logged and the page and
            // window are still disposed below.
            try
            {
                if (_mainPage?.BindingContext != null)
                {
                    var vm = _mainPage.BindingContext;
                    
                    // 요청 완료 처리 - exportedBundle이 있으면
                    if (vm.CurrentRequest?.ExportedBundle != null)
                    {
                        var bundle = vm.CurrentRequest.ExportedBundle;
                        // A bundle holding this key is taken to mean an app was started for the
                        // request; otherwise a cancel result goes back through InteropHelper.
                        bool hasBeenLaunched = bundle.Contains("__APP_SVC_START_INFO__");
                        
                        if (!hasBeenLaunched)
                        {
                            Tizen.Log.Info("AppSelector", "OnTerminate: no app launched, sending cancel");
                            InteropHelper.SendCancelResult(bundle);
                        }
                        
                        // The request is disposed whether or not a cancel was sent.
                        vm.CurrentRequest.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Tizen.Log.Error("AppSelector", "OnTerminate error: " + ex.Message);
            }

            base.OnDestroy();
            _mainPage?.Dispose();
            _mainPage = null;
            
            // 윈도우 정리
            if (_window != null)
            {
                _window.KeyEvent -= OnKeyEvent;
                _window.FocusChanged -= OnWindowFocusChanged;
                _window.Dispose();
                _window = null;
            }
        }

        private void OnKeyEvent(object? sender, KeyEventArgs e)
        {
            // Only the key-down state of the back key counts, so one press cancels and finishes
            // once.
            if (e.KeyEvent.State == KeyState.Down && e.KeyEvent.KeyPressedName == "XF86Back")
            {
                _mainPage?.BindingContext?.CancelCommand.Execute(null);
                Finish();
            }
        }
    }
}
