/*
 * Places the volume popup in the default window and decides when it is visible. Volume key presses
 * move the slider one level, raise and show the window and pause a 2000 ms auto-hide timer that
 * restarts on key release. Touching the popup or dragging its slider pauses the timer until the
 * touch or drag ends, and a touch-down reaching the window's handler lowers the window at once. A
 * timer tick lowers the window and stops the timer.
 */
using Tizen.UI;
using Tizen.UI.Components;
using Tizen.UI.Components.Material;
using VolumeApp.Common;
using VolumeApp.Views;

namespace VolumeApp.Core
{
    public class ViewManager
    {
        MainView mainView;
        Timer volumeAppAutoHideTimer;
        Window window;
        public ViewManager()
        {
            window = Tizen.UI.Window.Default;
            mainView = new MainView();

            window.DefaultLayer.Add(mainView);
            volumeAppAutoHideTimer = new Timer(2000);
            volumeAppAutoHideTimer.Start();
            volumeAppAutoHideTimer.TickHandler += OnTimerTick;
            mainView.TouchEvent += OnMainViewTouched;
            mainView.SliderSlidingStarted += OnSliderSlidingStarted;
            mainView.SliderSlidingFinished += OnSliderSlidingFinished;
            window.KeyEvent += OnKeyEvent;
            window.TouchEvent += OnTouched;
        }
        internal MainView MainView => mainView;
        public void StartTimer()
        {
            volumeAppAutoHideTimer?.Start();
        }
        public void StopTimer()
        {
            volumeAppAutoHideTimer?.Stop();
        }

        private void OnKeyEvent(object sender, KeyEventArgs e)
        {
            if (e.KeyEvent.KeyPressedName == "XF86AudioLowerVolume")
            {
                // Down stops the countdown so the popup stays up while the key is held; only the
                // Up branch restarts it, so the 2000 ms count from release.
                if (e.KeyEvent.State == KeyState.Down)
                {
                    mainView.DecreaseSliderValue();
                    volumeAppAutoHideTimer.Stop();
                    Tizen.UI.Window.Default.Raise();
                    Tizen.UI.Window.Default.Show();
                }
                else if (e.KeyEvent.State == KeyState.Up)
                {
                    volumeAppAutoHideTimer.Start();
                }
            }
            else if (e.KeyEvent.KeyPressedName == "XF86AudioRaiseVolume")
            {
                if (e.KeyEvent.State == KeyState.Down)
                {
                    mainView.IncreaseSliderValue();
                    volumeAppAutoHideTimer.Stop();
                    Tizen.UI.Window.Default.Raise();
                    Tizen.UI.Window.Default.Show();
                }
                else if (e.KeyEvent.State == KeyState.Up)
                {
                    volumeAppAutoHideTimer.Start();

                }
            }
        }
        /// <summary>
        /// A touch-down on the window dismisses the popup at once and stops the timer so it does
        /// not fire on an already lowered window.
        /// </summary>
        private void OnTouched(object sender, TouchEventArgs e)
        {
            if (e.Touch[0].State == TouchState.Down)
            {
                StopTimer();
                window.Lower();
            }

        }
        void OnSliderSlidingFinished()
        {
            StartTimer();
        }
        void OnSliderSlidingStarted()
        {
            StopTimer();
        }
        void OnMainViewTouched(object source, TouchEventArgs e)
        {
            // Up or Interrupted ends a touch on the popup and restarts the countdown; Down, Motion
            // and other states pause it.
            if (e.Touch[0].State == TouchState.Up || e.Touch[0].State == TouchState.Interrupted)
            {
                StartTimer();
            }
            else
                StopTimer();
            e.Handled = true;
        }
        /// <summary>
        /// When the volume launch timer expires, VolumeApp is dismissed.
        /// </summary>
        private bool OnTimerTick()
        {
            StopTimer();
            Tizen.UI.Window.Default.Lower();
            return true;
        }
    }
}
