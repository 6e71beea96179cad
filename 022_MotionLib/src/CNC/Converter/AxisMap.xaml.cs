/*
 * A WPF control that shows its Axis name in a label, followed by " axis".
 */
using System.Windows.Controls;

namespace MotionLib.CNC.Converter
{
    /// <summary>
    /// Interaction logic for AxisMap.xaml
    /// </summary>
    public partial class AxisMap : UserControl
    {
        private string _Axis;
        public string Axis
        {
            get => _Axis;
            // The label changes only through this setter, and a null name shows just " axis".
            set { _Axis = value; LBL_Axis.Content = (value + " axis"); }
        }


        public AxisMap()
        {
            InitializeComponent();
        }
    }
}
