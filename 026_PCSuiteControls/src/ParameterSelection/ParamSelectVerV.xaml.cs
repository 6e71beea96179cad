/*
 * Code-behind for a vertical parameter-selection control; its constructor only loads the XAML
 * markup through InitializeComponent.
 */
using System.Windows.Controls;
using PCSuiteCommons;

namespace PCSuiteControls.ParameterSelection
{
    /// <summary>
    /// Interaction logic for ParamSelectVerV.xaml
    /// </summary>
    public partial class ParamSelectVerV : UserControl
    {
        public ParamSelectVerV()
        {
            InitializeComponent();
        }
    }
}
