namespace SettingWiFiDirect
{
    internal class ResourceManager
    {
        /// <summary>
        /// Set in MainPage.OnCreate; the page's texts and the popups' are read through it.
        /// </summary>
        public static MainPage TextResourceManager;
    }
}
