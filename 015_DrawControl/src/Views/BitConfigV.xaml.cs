/*
 * User control that only loads its XAML, an empty grid, and holds no state or logic.
 */
using PCSuiteCommons;
using DrawControl.Enums;

namespace DrawControl.Views
{
    /// <summary>
    /// Interaction logic for BitConfig.xaml
    /// </summary>
    public partial class BitConfigV : StyledUserControl
    {
        public BitConfigV()
        {
            InitializeComponent();
        }
    }
}
