// Stand-in for the easing curve of the platform's UI toolkit (Tizen.UI.Components.Animations): a cubic Bezier from
// (0, 0) to (1, 1) through two control points, as an easing function of x.
namespace Tizen.UI.Components.Animations
{
    public class Bezier
    {
        readonly Point first, second;

        public Bezier(Point first, Point second)
        {
            this.first = first;
            this.second = second;
        }

        /// <summary>The curve's y where its x is <paramref name="x"/>, found by halving the curve's parameter.</summary>
        public float Ease(float x)
        {
            float low = 0, high = 1, t = x;
            for (int i = 0; i < 32; i++)
            {
                t = (low + high) / 2;
                if (At(t, first.X, second.X) < x)
                    low = t;
                else
                    high = t;
            }
            return At(t, first.Y, second.Y);
        }

        static float At(float t, float p1, float p2) => 3 * (1 - t) * (1 - t) * t * p1 + 3 * (1 - t) * t * t * p2 + t * t * t;
    }
}
