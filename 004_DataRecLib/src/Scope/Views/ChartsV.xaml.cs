/*
 * Code-behind for the charts view; it only loads its XAML.
 */
using PCSuiteCommons;
using System.Windows;

namespace DataRecLib.Scope.Views
{
    public partial class ChartsV : StyledUserControl
    {
        public ChartsV()
        {
            InitializeComponent();
        }
    }
}
