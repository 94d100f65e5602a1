// Stand-in for the application layer of the platform's UI toolkit (Tizen.UI): the application class the host loop
// runs, its configuration, and the display's scale factors behind Dp() and Spx().
using Tizen.Applications;

namespace Tizen.UI
{
    public class UIApplication : CoreApplication
    {
    }

    public class UIConfig
    {
    }

    public class FocusManager
    {
        public static FocusManager Instance { get; } = new();

        /// <summary>Nothing is drawn here, so there is no indicator to show.</summary>
        public void EnableFocusIndicator(bool enable)
        {
        }
    }

    public static class UIConfigManager
    {
        public static void Init(UIConfig config)
        {
        }
    }

    /// <summary>Scale factors from design units to pixels: Spx() uses the first, Dp() the second.</summary>
    public static class DisplayMetrics
    {
        static float spxScale = 1, dpScale = 1;

        public static void SetScaleFactors(float spx, float dp)
        {
            spxScale = spx;
            dpScale = dp;
        }

        public static float Dp(this float value) => value * dpScale;

        public static float Dp(this int value) => value * dpScale;

        public static float Spx(this int value) => value * spxScale;
    }
}
