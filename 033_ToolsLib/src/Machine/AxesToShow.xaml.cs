/*
 * Exposes the twelve axis selectors declared in the markup as one list, ordered A through L, so
 * they can be handled by index.
 */
using MotionLib.MultiAxes;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ToolsLib.Machine
{
    public partial class AxesToShow : UserControl
    {
        public List<AxisSelector> SelectorsList { get; }
         
        public AxesToShow()
        {
            this.InitializeComponent();
            
            SelectorsList = new List<AxisSelector>() { Selector_A, Selector_B, Selector_C, Selector_D, Selector_E, Selector_F, Selector_G, Selector_H, Selector_I, Selector_J, Selector_K, Selector_L };
        }
    }
}
