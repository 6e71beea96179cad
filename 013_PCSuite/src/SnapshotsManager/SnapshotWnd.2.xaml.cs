/*
 * Persists two window options across sessions. When the window loads, the show-parameters and
 * on-top checkboxes take their stored values, defaulting to true and false. When it closes, their
 * current state is written back as text.
 */
using System.Windows;

namespace PCSuite.SnapshotsManager
{
    public partial class SnapshotWnd : Window
    {
        public SnapshotWnd()
        {
            InitializeComponent();
            
            this.Loaded += (s, e) =>
            {
                CHECKB_ShowParams.IsChecked = GeneralServices.SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("SnapshotShowParameters", true);
                CHECKB_OnTop.     IsChecked = GeneralServices.SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("SnapshotIsOnTop",        false);
            };
            
            this.Closing += (s, e) =>
            {
                // IsChecked is a nullable bool, so ToString gives "True", "False", or an empty
                // string for an indeterminate box.
                GeneralServices.SettingsHandler.Instance.SetSettingsData("SnapshotShowParameters", CHECKB_ShowParams.IsChecked.ToString());
                GeneralServices.SettingsHandler.Instance.SetSettingsData("SnapshotIsOnTop",        CHECKB_OnTop.IsChecked.ToString());
            };
        }
    }
}
