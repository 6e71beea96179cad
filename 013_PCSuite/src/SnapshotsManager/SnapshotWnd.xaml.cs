/*
 * Restores the two checkbox states from settings once the window has loaded and saves them while
 * it closes, so they persist between sessions. Show-parameters defaults to checked and on-top to
 * unchecked.
 */
using GeneralServices;
using PCSuiteCommons;
using System.Windows;

namespace PCSuite.SnapshotsManager
{
    public partial class SnapshotWnd : StyledWindow
    {
        public SnapshotWnd()
        {
            InitializeComponent();

            Loaded += (s, e) =>
            {
                CHECKB_ShowParams.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("SnapshotShowParameters", true);
                CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("SnapshotIsOnTop", false);
            };
            Closing += (s, e) => 
            {
                SettingsHandler.Instance.SetSettingsData("SnapshotShowParameters", CHECKB_ShowParams.IsChecked.ToString());
                SettingsHandler.Instance.SetSettingsData("SnapshotIsOnTop", CHECKB_OnTop.IsChecked.ToString());
            };
        }        
    }
}
