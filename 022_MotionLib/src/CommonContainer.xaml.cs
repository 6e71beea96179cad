/*
 * A WPF user control that hosts three caller-supplied pieces, a tool panel, a status panel and a
 * graphics viewer, and sets the tool tab's caption. All four properties are write-only and hand
 * their value to XAML-named elements.
 */
using Microsoft.Win32;
using System.Windows; 
using System.Windows.Controls;
	

using System.IO.Ports;


using SyvaZo;


namespace MotionLib {
    /// <summary>
    /// Interaction logic for CommonContainer.xaml
    /// </summary>
    public partial class CommonContainer : UserControl {

        public CommonContainer() {
            // Creates the named XAML elements, so it must run before any property setter.
            InitializeComponent();
        }

        public string ToolName {
            set { TAB_Tool.SetSingleButtonText = value; }
        }

        public UserControl Tool {
            set { CC_Tool.Content = value; }
        }

        public UserControl Status {
            set { CC_Status.Content = value; }
        }

        public UIElement GraphicViewerControl {
            set { CC_DataRec.Content = value; }
        }
        }
}
