/*
 * Slider without a focus rectangle that runs a bindable command when the left mouse button is
 * released. The base class handles the release first, and the slider itself is passed as the
 * command parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IdentificationLib
{
    public class CustomSlider : Slider
    {
        /// <summary>
        /// Registered with a null default, so no command runs until one is bound.
        /// </summary>
        public static readonly DependencyProperty PreviewMouseLeftButtonUpCommandProperty =
            DependencyProperty.Register("PreviewMouseLeftButtonUpCommand",
                typeof(ICommand), typeof(CustomSlider), new PropertyMetadata(null));

        public ICommand PreviewMouseLeftButtonUpCommand
        {
            get { return (ICommand)GetValue(PreviewMouseLeftButtonUpCommandProperty); }
            set { SetValue(PreviewMouseLeftButtonUpCommandProperty, value); }
        }

        public CustomSlider() 
          {
            FocusVisualStyle = null;
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            PreviewMouseLeftButtonUpCommand?.Execute(this);
        }
    }
}
