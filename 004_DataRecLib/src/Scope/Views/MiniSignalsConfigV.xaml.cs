/*
 * Code-behind for the mini signals configuration list; it only loads its XAML.
 */
using PCSuiteCommons;
using System.Windows;

namespace DataRecLib.Scope.Views
{
    public partial class MiniSignalsConfigV : StyledUserControl
    {
        public MiniSignalsConfigV()
        {
            InitializeComponent();
        }
    }
}
