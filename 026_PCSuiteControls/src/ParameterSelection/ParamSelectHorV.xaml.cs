/*
 * Code-behind for a horizontal parameter-selection view; it loads its markup and lets a host set
 * the width of its first grid column.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCSuiteControls.ParameterSelection
{
    /// <summary>
    /// Interaction logic for ParamSelectHorV.xaml
    /// </summary>
    public partial class ParamSelectHorV : UserControl
    {
        /// <summary>
        /// A plain write-only property rather than a dependency property, so it can be set from
        /// code but cannot be a binding target.
        /// </summary>
        public GridLength ColOneWidth { set { COL_1.Width = value; } }
        public ParamSelectHorV()
        {
            InitializeComponent();
        }
    }
}
