/*
 * A WPF user control whose constructor only loads its XAML layout.
 */
using PCSuiteControls.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PCSuite.HelperClasses {
    public partial class RemoteFPGAVersions : UserControl {
        public RemoteFPGAVersions() {
            // Loads the markup, creating the control's named XAML elements before anything uses
            // them.
            InitializeComponent();
        }
    }
}
