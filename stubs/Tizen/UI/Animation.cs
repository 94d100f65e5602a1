// Stand-in for the animations of the platform's UI toolkit (Tizen.UI). Nothing is drawn here, so Play() sets each
// animated property to its end value at once.
using System;
using System.Collections.Generic;

namespace Tizen.UI
{
    public enum AnimationEndAction { BakeFinal }

    public enum BuiltinAlphaFunctions { EaseInOut }

    public class AlphaFunction
    {
        public AlphaFunction(BuiltinAlphaFunctions builtin) => Builtin = builtin;

        internal BuiltinAlphaFunctions Builtin { get; }
    }

    public class Animation
    {
        readonly List<Action> ends = new();

        public AnimationEndAction EndAction { get; set; }

        public ViewAnimation Animate(View view) => new(view, ends);

        public void AnimateTo(View view, AnimatablePropertyValue value) => ends.Add(() => value.Apply(view));

        public void Play()
        {
            foreach (var end in ends)
                end();
        }

        public void Clear() => ends.Clear();
    }

    /// <summary>A property's end value, for AnimateTo.</summary>
    public class AnimatablePropertyValue
    {
        internal Action<View> Apply { get; private init; }

        public static AnimatablePropertyValue CreateCornerRadiusValue(CornerRadius radius) => new() { Apply = v => v.CornerRadius = radius };

        public static AnimatablePropertyValue CreatePositionValue(float x, float y) => new()
        {
            Apply = v =>
            {
                v.X = x;
                v.Y = y;
            },
        };

        public static AnimatablePropertyValue CreateBackgroundColorValue(Color color) => new() { Apply = v => v.BackgroundColor = color };
    }

    /// <summary>The animated properties of one view.</summary>
    public class ViewAnimation
    {
        readonly View view;
        readonly List<Action> ends;

        internal ViewAnimation(View view, List<Action> ends)
        {
            this.view = view;
            this.ends = ends;
        }

        /// <summary>
        /// durationMs and alpha are ignored: the scale is only queued, and Play sets it at once,
        /// while the toolkit eases it over that many milliseconds.
        /// </summary>
        public ViewAnimation ScaleTo(Size scale, int durationMs, AlphaFunction alpha)
        {
            ends.Add(() => view.Scale = scale);
            return this;
        }
    }
}
