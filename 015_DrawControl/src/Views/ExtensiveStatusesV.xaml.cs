/*
 * Backs a view whose markup holds a single type combo box; the constructor only loads that XAML
 * through InitializeComponent.
 */
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;

namespace DrawControl.Views
{
    /// <summary>
    /// Interaction logic for ExtensiveStatusesV.xaml
    /// </summary>
    public partial class ExtensiveStatusesV : StyledUserControl
    {
        public ExtensiveStatusesV()
        {
            InitializeComponent();
        }
    }
}
