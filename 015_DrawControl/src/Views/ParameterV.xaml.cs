/*
 * Backs a view with one free-text value box inside a stack panel; the constructor only loads that
 * XAML.
 */
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System.Windows;
using System.Windows.Controls;

namespace DrawControl.Views
{
    /// <summary>
    /// Interaction logic for ParameterV.xaml
    /// </summary>
    public partial class ParameterV : StyledUserControl
    {
        public ParameterV()
        {
            InitializeComponent();
        }
    }
}
