/*
 * Asks for the name of a new snapshot. The name is bound to the view model's NewSnapshotName;
 * Canceled stays true unless the window is closed with OK.
 */
using PCSuiteCommons;
using System.Windows;

namespace PCSuite.SnapshotsManager
{
    public partial class SnapshotNameWnd : StyledWindow
    {
        public bool Canceled { get; private set; } = true;

        public SnapshotNameWnd()
        {
            InitializeComponent();
            Loaded += (s, e) => TBOX_Name.Focus();
        }

        private void BTN_OK_Click(object sender, RoutedEventArgs e)
        {
            Canceled = false;
            Close();
        }
    }
}
