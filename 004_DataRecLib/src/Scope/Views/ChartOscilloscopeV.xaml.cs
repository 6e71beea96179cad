/*
 * Code-behind for the oscilloscope chart view; it only loads its XAML layout.
 */
using PCSuiteCommons;
using System.Windows;

namespace DataRecLib.Scope.Views
{
    public partial class ChartOscilloscopeV : StyledUserControl
    {
        public ChartOscilloscopeV()
        {
            InitializeComponent();
        }
    }
}
