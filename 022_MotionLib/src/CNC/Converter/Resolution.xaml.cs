/*
 * A WPF control that keeps an axis name and shows it in its label as "<name> axis".
 */
using System.Windows.Controls;

namespace MotionLib.CNC.Converter
{
    /// <summary>
    /// Interaction logic for Resolution.xaml
    /// </summary>
    public partial class Resolution : UserControl
    {
        private string _Axis;
        public string Axis
        {
            get => _Axis;
            set { _Axis = value; LBL_Axis.Content = (value + " axis"); }
        }

        public Resolution()
        {
            // The Axis setter writes to LBL_Axis, which exists only after this call loads the
            // XAML.
            InitializeComponent();
        }
    }
}
