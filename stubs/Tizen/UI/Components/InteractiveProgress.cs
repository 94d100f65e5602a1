// Stand-in for the slider base of the platform's UI toolkit (Tizen.UI.Components): a value between a minimum and a
// maximum, changed in code or by a touch, raising the start, change and finish events a drag raises.
using System;
using Tizen.Stubs;

namespace Tizen.UI.Components
{
    public enum KeyDeviceClass { None, Touch }

    public class InputEventArgs : EventArgs
    {
        internal InputEventArgs()
        {
        }
    }

    public class InteractiveProgress : View, IScreenSlider
    {
        readonly float minimum, maximum;
        float value;

        public InteractiveProgress(float minimumValue, float maximumValue)
        {
            minimum = minimumValue;
            maximum = maximumValue;
            value = minimumValue;
            TouchEvent += OnTouch;
        }

        public event EventHandler<InputEventArgs> ValueChangeStarted;
        public event EventHandler<InputEventArgs> ValueChanged;
        public event EventHandler<InputEventArgs> ValueChangeFinished;

        /// <summary>The value, kept within the range; a change made in code raises ValueChanged too.</summary>
        public float Value
        {
            get => value;
            set => SetValue(value, KeyDeviceClass.None);
        }

        public float ValueRatio => maximum > minimum ? (value - minimum) / (maximum - minimum) : 0;

        /// <summary>Where the handle points, as a share of the range; it follows the value.</summary>
        public float PointRatio => ValueRatio;

        /// <summary>The control's own view tree, drawn as the control.</summary>
        public View Body
        {
            get => body;
            set
            {
                body = value;
                if (value != null)
                    value.Parent = this;
            }
        }
        View body;

        /// <summary>The value a slide moves to at its motion, as a finger's position would give it.</summary>
        float? slideTarget;

        internal override string State => $"[value {Host.Number(value)}]" + (IsEnabled ? "" : " [disabled]");

        protected virtual Rect GetVisualRangeBounds() => new(X, Y, Width, Height);

        protected virtual void OnPointRatioChanged(bool valueUpdated, KeyDeviceClass device)
        {
        }

        protected virtual void OnTouch(object sender, TouchEventArgs e)
        {
            var args = new InputEventArgs();
            switch (e.Touch[0].State)
            {
                case TouchState.Down:
                    ValueChangeStarted?.Invoke(this, args);
                    break;
                case TouchState.Motion when slideTarget is float target:
                    SetValue(target, KeyDeviceClass.Touch);
                    break;
                case TouchState.Up:
                case TouchState.Interrupted:
                case TouchState.Leave:
                    ValueChangeFinished?.Invoke(this, args);
                    break;
            }
        }

        protected virtual string GetAccessibilityValueText() => Host.Number(value);

        protected virtual bool OnAccessibilityActionReceived(AccessibilityAction actionType) => false;

        protected virtual float GetKeyStep() => 1;

        float? IScreenSlider.SlideTarget
        {
            set => slideTarget = value;
        }

        void SetValue(float newValue, KeyDeviceClass device)
        {
            newValue = Math.Clamp(newValue, minimum, maximum);
            if (newValue == value)
                return;
            value = newValue;
            OnPointRatioChanged(true, device);
            ValueChanged?.Invoke(this, new InputEventArgs());
        }
    }
}
