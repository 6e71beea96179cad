/*
 * Hosts a single coefficient text box bound to its DataContext's ValueStr; the filter panels
 * create one per visible parameter.
 */
using System.Windows.Controls;
using PCSuiteCommons;

namespace DrawControl.BlockDialogWindows.SpecialAreas.Filters
{
    /// <summary>
    /// Interaction logic for ZFilterParameterV.xaml
    /// </summary>
    public partial class ZFilterParameterV : StyledUserControl
    {
        public ZFilterParameterV() : base()
        {
            InitializeComponent();
        }
    }
}
