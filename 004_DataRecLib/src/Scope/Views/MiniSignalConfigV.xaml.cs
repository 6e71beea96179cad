/*
 * Code-behind for a single mini signal configuration row; it only loads its XAML layout.
 */
using DataRecLib.Scope.Models;
using PCSuiteCommons;
using System.Windows.Controls;

namespace DataRecLib.Scope.Views
{
    public partial class MiniSignalConfigV : StyledUserControl
    {
        public MiniSignalConfigV()
        {
            InitializeComponent();
        }
    }
}
