/*
 * Code-behind for a styled panel of labels for FPGA and remote firmware versions; it only builds
 * the XAML, and nothing in it fills the labels.
 */
using PCSuiteCommons;
using System.Resources;
using System.Windows.Controls;
using System.Runtime;

namespace PCSuite.HelperClasses
{
    /// <summary>
    /// Interaction logic for RemoteFPGAVersions.xaml
    /// </summary>
    public partial class RemoteFPGAVersions : PCSuiteCommons.StyledUserControl
    {
        public RemoteFPGAVersions()
        {
            InitializeComponent();
        }
    }
}
