/*
 * Backs the value condition view, which holds one condition-type combo box; construction only
 * loads that XAML.
 */
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;

namespace DrawControl.Views
{
    /// <summary>
    /// Interaction logic for ValueConfigV.xaml
    /// </summary>
    public partial class ValueConfigV : StyledUserControl
    {
        public ValueConfigV()
        {
            InitializeComponent();
        }
    }
}
