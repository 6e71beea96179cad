/*
 * The notice a tool shows over itself when it cannot be used: a framed text (DisabledText) with an
 * optional smaller second line (DisabledSmlText). DisableBorder drops the frame;
 * ShowOnlyIfNotApplicable makes the notice read just "not applicable".
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PCSuiteCommons;
using QualaTix;

namespace PCSuiteControls
{
    public class ToolDisabledNotice : UserControl
    {
        private readonly Border _Border = new Border { BorderThickness = new Thickness(1), Padding = new Thickness(10), Background = Brushes.WhiteSmoke };
        private readonly TextBlock _Text = new TextBlock { FontSize = 14, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Center };
        private readonly TextBlock _SmlText = new TextBlock { FontSize = 11, TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Center, Visibility = Visibility.Collapsed };
        private bool _ShowOnlyIfNotApplicable;
        private string _DisabledText = "";

        public ToolDisabledNotice()
        {
            _Border.BorderBrush = Commons.CLR_RedDark;
            _Text.Foreground = Commons.CLR_RedDark;
            StackPanel panel = new StackPanel();
            panel.Children.Add(_Text);
            panel.Children.Add(_SmlText);
            _Border.Child = panel;
            Content = _Border;
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
        }

        public string DisabledText
        {
            get => _DisabledText;
            set
            {
                _DisabledText = value ?? "";
                UpdateText();
            }
        }

        public string DisabledSmlText
        {
            get => _SmlText.Text;
            set
            {
                _SmlText.Text = value;
                _SmlText.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public bool DisableBorder
        {
            get => _Border.BorderThickness == new Thickness(0);
            set => _Border.BorderThickness = new Thickness(value ? 0 : 1);
        }

        public bool ShowOnlyIfNotApplicable
        {
            get => _ShowOnlyIfNotApplicable;
            set
            {
                _ShowOnlyIfNotApplicable = value;
                UpdateText();
            }
        }

        private void UpdateText()
        {
            _Text.Text = _ShowOnlyIfNotApplicable ? Local.NotApplicable : _DisabledText;
            _Text.Visibility = string.IsNullOrEmpty(_Text.Text) ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
