// Stand-in for the slider style of the platform's Material controls (Tizen.UI.Components.Material).
namespace Tizen.UI.Components.Material
{
    public class SliderVariables
    {
        public static SliderVariables Default { get; } = new();

        public Thickness Padding { get; set; }
        public Color TrackColor { get; set; } = new(0.9f, 0.88f, 0.93f, 1);
        public Color TrailColor { get; set; } = new(0.4f, 0.31f, 0.64f, 1);
    }
}
