using System.Windows.Controls;

namespace DataRecLib.Views
{
    /// <summary>
    /// The Charts Setup tab of the data recording tool; its data context is the GeneralDataVM.
    /// </summary>
    public partial class ChartsDataV : UserControl
    {
        public ChartsDataV()
        {
            InitializeComponent();
        }
    }
}
