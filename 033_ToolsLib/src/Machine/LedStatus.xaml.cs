using System.Windows.Controls;

namespace ToolsLib.Machine
{
    /// <summary>
    /// One bit status of the machine screen: a LED and its label.
    /// </summary>
    public partial class LedStatus : UserControl
    {
        public LedStatus()
        {
            InitializeComponent();
        }
    }
}
