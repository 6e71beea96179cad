/*
 * Code-behind for the common scope settings view; after loading its XAML it collapses the SP_Debug
 * panel, so that panel starts hidden.
 */
using PCSuiteCommons;
using DataRecLib.Scope.Models;
using System.Windows;
using System.Windows.Controls;

namespace DataRecLib.Scope.Views
{
    public partial class CommonV : StyledUserControl
    {
        public CommonV()
        {
            InitializeComponent();

            SP_Debug.Visibility = Visibility.Collapsed;
        }
    }
}
