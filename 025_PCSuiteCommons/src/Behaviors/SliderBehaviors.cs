/*
 * Adds an attached bool property that, when set true on a Slider, hooks its PreviewMouseWheel so
 * each wheel event moves Value by one fiftieth of the slider's range, clamped to Minimum and
 * Maximum. Setting it false unhooks the handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PCSuiteCommons.Behaviors
{
    /// <summary>
    /// Attached properties for Slider behaviors.
    /// </summary>
    public static class SliderBehaviors
    {
        public static readonly DependencyProperty EnableMouseWheelProperty =
            DependencyProperty.RegisterAttached(
                "EnableMouseWheel",
                typeof(bool),
                typeof(SliderBehaviors),
                new PropertyMetadata(false, OnEnableMouseWheelChanged));

        public static bool GetEnableMouseWheel(DependencyObject obj)
            => (bool)obj.GetValue(EnableMouseWheelProperty);

        public static void SetEnableMouseWheel(DependencyObject obj, bool value)
            => obj.SetValue(EnableMouseWheelProperty, value);

        private static void OnEnableMouseWheelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Elements that are not Sliders accept the property but get no behavior.
            if (!(d is Slider slider))
                return;
            if ((bool)e.NewValue)
                slider.PreviewMouseWheel += Slider_PreviewMouseWheel;
            else
                slider.PreviewMouseWheel -= Slider_PreviewMouseWheel;
        }

        private static void Slider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!(sender is Slider slider))
                return;
            double range = slider.Maximum - slider.Minimum;
            // The step depends only on the range, not on SmallChange or wheel speed: Minimum 0 and
            // Maximum 100 give steps of 2, so 99 plus one step up clamps to 100.
            double delta = range / 50.0;
            // Only the sign of Delta counts; a positive Delta moves up, anything else moves down.
            if (e.Delta > 0)
                slider.Value = Math.Min(slider.Maximum, slider.Value + delta);
            else
                slider.Value = Math.Max(slider.Minimum, slider.Value - delta);
            // Marking the preview event handled keeps the wheel from also reaching MouseWheel
            // handlers, such as an enclosing ScrollViewer.
            e.Handled = true;
        }
    }
}
