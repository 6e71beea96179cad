/*
 * Picks a range between Minimum and Maximum with two sliders, one for each end. The lower end can
 * not pass the upper one and the other way round.
 */
using System.Windows.Controls;

namespace PCSuiteControls
{
    public class RangeSlider : UserControl
    {
        private readonly Slider _Lower = new Slider();
        private readonly Slider _Upper = new Slider();

        public RangeSlider()
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(_Lower);
            panel.Children.Add(_Upper);
            Content = panel;
            _Lower.ValueChanged += (s, e) => { if (_Lower.Value > _Upper.Value) _Lower.Value = _Upper.Value; };
            _Upper.ValueChanged += (s, e) => { if (_Upper.Value < _Lower.Value) _Upper.Value = _Lower.Value; };
        }

        public double Minimum
        {
            get => _Lower.Minimum;
            set { _Lower.Minimum = value; _Upper.Minimum = value; }
        }

        public double Maximum
        {
            get => _Lower.Maximum;
            set { _Lower.Maximum = value; _Upper.Maximum = value; }
        }

        public double LowerValue
        {
            get => _Lower.Value;
            set => _Lower.Value = value;
        }

        public double UpperValue
        {
            get => _Upper.Value;
            set => _Upper.Value = value;
        }
    }
}
