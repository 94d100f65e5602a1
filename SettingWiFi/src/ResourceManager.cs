/*
 * Holds one static MainPage reference through which pages read localized strings.
 */
namespace SettingWiFi
{
    internal class ResourceManager
    {
        public static MainPage TextResourceManager;

        public ResourceManager()
        {
        }
    }
}
