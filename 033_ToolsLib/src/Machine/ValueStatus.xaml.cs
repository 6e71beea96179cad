using System.Windows.Controls;

namespace ToolsLib.Machine
{
    /// <summary>
    /// One value status of the machine screen: label, value and units.
    /// </summary>
    public partial class ValueStatus : UserControl
    {
        public ValueStatus()
        {
            InitializeComponent();
        }
    }
}
