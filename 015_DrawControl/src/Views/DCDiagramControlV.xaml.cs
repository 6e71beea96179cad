/*
 * Shows the diagram view of the current hierarchy level of the current scheme (bound through the
 * DCControl data context); the constructor only loads that XAML through InitializeComponent.
 */
using MindFusion.Diagramming.Wpf;
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;

namespace DrawControl.Views
{
    /// <summary>
    /// Interaction logic for DCDiagramControlV.xaml
    /// </summary>
    public partial class DCDiagramControlV : StyledUserControl
    {
        public DCDiagramControlV()
        {
            InitializeComponent();
        }
    }
}
