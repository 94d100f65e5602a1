/*
 * Derives every panel, item and text size from the default window's size at first use of this
 * class, scaling figures laid out for a 1920 by 1080 screen. It also holds the key names and
 * app-control strings shared by Program and AppLauncher. Fields initialise in textual order, so
 * each derived field must stay below the fields it reads, or it would see 0.
 */
using Tizen.NUI;


namespace SharePanel.Common
{
    static class AppConstants
    {
        // window size
        private static int WindowWidth = NUIApplication.GetDefaultWindow().Size.Width;
        private static int WindowHeight = NUIApplication.GetDefaultWindow().Size.Height;
        /// <summary>
        /// Integer maths multiplies before dividing, so the result truncates: at height 720, 80 *
        /// 720 / 1080 = 53.
        /// </summary>
        private static int TaskBarHeight = 80 * WindowHeight/1080;
        public static int SharePanelHeight = 368 * WindowHeight/1080;
        public static int SharePanelWidth = WindowWidth;
        public static int SharePanelCornerRadius = 28 * WindowHeight/1080;

        private static int OuterViewWidth = WindowWidth;
        /// <summary>
        /// Space left above the panel and task bar: 1080 - 80 - 368 = 632 at height 1080, the same
        /// value as SharePanelPositionY.
        /// </summary>
        private static int OuterViewHeight = WindowHeight - TaskBarHeight - SharePanelHeight;
        public static Size SharePanelSize = new Size(SharePanelWidth, SharePanelHeight);
        public static int SharePanelPositionY = WindowHeight - SharePanelHeight - TaskBarHeight;
        public static int TopViewWidth = WindowWidth;
        public static int TopViewHeight = 90 * WindowHeight/1080;
        public static int HeaderWidth = (WindowWidth * 9/10);
        /// <summary>
        /// Shrinks as the window grows: 15660 / 1080 = 14.5 points at height 1080.
        /// </summary>
        public static float TextPointSize = 15660f/WindowHeight;
        public static Size OuterViewSize = new Size(OuterViewWidth, OuterViewHeight);

        /// <summary>
        /// HeaderWidth plus this fill the top bar's row: 1728 + 192 = 1920 at width 1920.
        /// </summary>
        public static int CloseButtonWidth = WindowWidth/10;
        public static int CloseButtonHeight = 80 * WindowHeight/1080;
        public static Size CloseButtonSize = new Size(CloseButtonWidth, CloseButtonHeight);

        private static int OptionsViewWidth = WindowWidth;
        /// <summary>
        /// The panel height left under the top bar: 368 - 90 = 278 at height 1080.
        /// </summary>
        private static int OptionsViewHeight = SharePanelHeight - TopViewHeight;

        public static Size OptionsViewSize = new Size(OptionsViewWidth, OptionsViewHeight);

        // item size
        private static int ItemHeight = 116 * SharePanelHeight/368;
        /// <summary>
        /// 116 * 1920/1920 = 116, so at 1920 wide an item is 116 square, matching
        /// BluetoothIconLength at 1080.
        /// </summary>
        private static int ItemWidth = 116 * SharePanelWidth/1920;
        private static int ItemIconSideLength = ItemWidth;
        private static int ItemLabelWidth = ItemWidth;
        private static int ItemLabelHeight = 20 * WindowHeight/1080;
        public static Size ItemSize = new Size(ItemWidth, ItemHeight);
        public static Size ItemIconSize = new Size(ItemIconSideLength, ItemIconSideLength);
        public static Size ItemLabelSize = new Size(ItemLabelWidth, ItemLabelHeight);

        public static int BluetoothIconLength = 116 * WindowHeight/1080;
        public static Size BluetoothIconSize = new Size(BluetoothIconLength, BluetoothIconLength);

        /// <summary>
        /// Compared against KeyPressedName in Program.OnKeyEvent.
        /// </summary>
        public static string KEY_BACK = "XF86Back";
		public static string KEY_ESCAPE = "Escape";
        /// <summary>
        /// Extra-data key that Program reads incoming paths from and AppLauncher writes outgoing
        /// paths to.
        /// </summary>
        public static string KEY_PATH = "http://tizen.org/appcontrol/data/path";
        /// <summary>
        /// AppLauncher picks this when fileList has at most one entry, and MULTI_SHARE when it has
        /// more.
        /// </summary>
        public static string SINGLE_SHARE = "http://tizen.org/appcontrol/operation/share";
        public static string MULTI_SHARE = "http://tizen.org/appcontrol/operation/multi_share";
    }
}
