/*
 * User control that loads its XAML, a dock panel hosting a NodeListView, and has no logic.
 */
using PCSuiteCommons;

namespace DrawControl.Views
{
    /// <summary>
    /// BlocksExplorerV.xaml
    /// </summary>
    public partial class BlocksExplorerV : StyledUserControl
    {
        public BlocksExplorerV()
        {
            InitializeComponent();
        }
    }
}
