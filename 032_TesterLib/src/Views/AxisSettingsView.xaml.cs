using System.Windows.Controls;

namespace TesterLib.Views
{
    /// <summary>
    /// The motion settings of one axis (an AxisModel): a global axis row and a motion test's tested axis.
    /// </summary>
    public partial class AxisSettingsView : UserControl
    {
        public AxisSettingsView()
        {
            InitializeComponent();
        }
    }
}
