/*
 * Code-behind for the auto-tune wizard's main view; its constructor only loads the XAML-defined
 * layout.
 */
using System.Windows.Controls;
using PCSuiteCommons;

namespace PCSuite.Wizards.AutoTune
{
    /// <summary>
    /// Interaction logic for AutoTuneMainV.xaml
    /// </summary>
    public partial class AutoTuneMainV : StyledUserControl
    {
        public AutoTuneMainV()
        {
            InitializeComponent();
        }
    }
}
