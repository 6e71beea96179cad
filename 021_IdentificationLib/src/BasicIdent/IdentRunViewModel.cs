/*
 * The sine-sweep identification setup as a page edits it: saves and loads it as an .ais file and
 * restores the defaults (after asking, when the user asked for it).
 */
using GeneralServices;
using PCSuiteControls;

namespace IdentificationLib.BasicIdent
{
    public class IdentRunViewModel : ViewModelBase
    {
        const string AisFilter = "Identification setup (*.ais)|*.ais";
        const string AisDirKey = "IdentSetupDir";

        public IdentSetup Setup { get; }
        public SetupButtonsData SetupButtons { get; }

        public IdentRunViewModel(IdentSetup setup)
        {
            Setup = setup;
            SetupButtons = new SetupButtonsData(this);
        }

        public void SaveParams()
        {
            string file = BrowseDlgHelper.GetFileSave(AisFilter, AisDirKey);
            if (!string.IsNullOrEmpty(file))
                WriteReadAisFile.Write(file, Setup);
        }

        public void LoadParams()
        {
            string file = BrowseDlgHelper.GetFileOpen(AisFilter, AisDirKey);
            if (string.IsNullOrEmpty(file))
                return;
            WriteReadAisFile.Read(file, Setup);
            OnPropertyChanged(nameof(Setup));
        }

        public void LoadDefaults(bool ask)
        {
            if (ask && !ModalDialogHandler.Instance.Show(DesignIdentCommon.DI_Str.IdentStrL, "Load the default identification setup?", EDialogTheme.INFO, "Yes", "Cancel"))
                return;
            Setup.LoadDefaults();
            OnPropertyChanged(nameof(Setup));
        }
    }
}
