/*
 * The code-behind only loads the layout, a horizontal panel holding one text block, and adds no
 * behavior of its own.
 */
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;

namespace DrawControl.BlockDialogWindows.SpecialAreas.Filters
{
    /// <summary>
    /// Interaction logic for SFilterCalParameterV.xaml
    /// </summary>
    public partial class SFilterCalParameterV : StyledUserControl
    {
        public SFilterCalParameterV()
        {
            InitializeComponent();
        }
    }
}
