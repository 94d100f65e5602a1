namespace SettingWiFiDirect
{
    /// <summary>
    /// The gadget's resource folder, from which the pages make the paths of their images.
    /// </summary>
    public class TextResources
    {
        public static class Resources
        {
            private static string mPath;

            /// <summary>
            /// Kept without its closing slash, since the paths add "/images/...".
            /// </summary>
            public static void SetPath(string path)
            {
                mPath = path.TrimEnd('/');
            }

            public static string GetPath()
            {
                return mPath;
            }
        }
    }
}
