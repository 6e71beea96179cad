/*
 * Loads the project's editor, warning and compiler flags, and the user library folder from user
 * settings, into bindable properties, then makes itself the dialog's data context. Edits stay in
 * this model until the save command writes every flag back to the project data, refreshes the
 * static compiler options, stores the folder in user settings and closes. Cancel closes without
 * writing anything.
 */
using GeneralServices;

namespace IdeLib
{
    internal class OptionsModel : ViewModelBase
    {
        /// <summary>
        /// Serves both as the user-settings key for the folder and as the identifier passed to the
        /// folder browse helper.
        /// </summary>
        public const string UserLibFolderKey = "IDE_UPL_UserLibFolder";

        private bool _AutocompleteEnabled;
        private bool _ExtendedAutocompleteInfo;

        private bool _WarnOnAllocatedDefinevarUse;

        // UPL options
        private bool _AllowRedefinition;
        private bool _AllowLowLevel;
        private bool _AllowLegacyFuncs;
        private bool _NoImpCast;
        private bool _AllowImpCast;
        private bool _AllowImpCastLossy;

        // UL IDE Options
        private string _UserLibFolder;

        //========================================================================

        private readonly ProjectData _ProjectData;
        private readonly OptionsDialog _Wnd;

        //========================================================================

        public bool AutocompleteEnabled
        {
            get { return _AutocompleteEnabled;}
            set { SetProperty(ref _AutocompleteEnabled, value); }
        }

        public bool ExtendedAutocompleteInfo
        {
            get { return _ExtendedAutocompleteInfo;}
            set { SetProperty(ref _ExtendedAutocompleteInfo, value); }
        }

        public bool WarnOnAllocatedDefinevarUse
        {
            get { return _WarnOnAllocatedDefinevarUse;}
            set { SetProperty(ref _WarnOnAllocatedDefinevarUse, value); }
        }

        // UPL options --------------------------------

        public bool AllowRedefinition
        {
            get { return _AllowRedefinition; }
            set { SetProperty(ref _AllowRedefinition, value); }
        }

        public bool AllowLowLevel
        {
            get { return _AllowLowLevel; }
            set { SetProperty(ref _AllowLowLevel, value); }
        }

        public bool AllowLegacyFuncs
        {
            get { return _AllowLegacyFuncs; }
            set { SetProperty(ref _AllowLegacyFuncs, value); }
        }

        public bool NoImpCast
        {
            get { return _NoImpCast; }
            set { SetProperty(ref _NoImpCast, value); }
        }
        public bool AllowImpCast
        {
            get { return _AllowImpCast; }
            set { SetProperty(ref _AllowImpCast, value); }
        }
        public bool AllowImpCastLossy
        {
            get { return _AllowImpCastLossy; }
            set { SetProperty(ref _AllowImpCastLossy, value); }
        }

        // UL IDE Options -----------------------------

        public string UserLibFolder
        {
            get { return _UserLibFolder; }
            set { SetProperty(ref _UserLibFolder, value); }
        }

        //========================================================================

        public System.Windows.Input.ICommand BrowseUserLibCommand { get; }

        public System.Windows.Input.ICommand SaveAndCloseCommand { get; }
        public System.Windows.Input.ICommand CancelCommand { get; }

        //========================================================================

        public OptionsModel(ProjectData pd, OptionsDialog wnd)
        {
            _ProjectData = pd;
            _Wnd = wnd;

            AutocompleteEnabled = pd.AutocompleteEnabled;
            ExtendedAutocompleteInfo = pd.ExtendedAutocompleteInfo;

            WarnOnAllocatedDefinevarUse = pd.WarnOnAllocatedDefinevarUse;

            AllowRedefinition = pd.AllowRedefinition;
            AllowLowLevel = pd.AllowLowLevel;
            AllowLegacyFuncs = pd.AllowLegacyFuncs;
            // NoImpCast is forced on whenever neither cast permission is set, so one of the three
            // cast choices always shows as selected. For example, project values false/false/false
            // load as NoImpCast=true, AllowImpCast=false, AllowImpCastLossy=false, and saving then
            // writes NoImpCast=true back even though the project held false.
            NoImpCast = pd.NoImpCast || (!pd.AllowImpCast && !pd.AllowImpCastLossy) ;
            AllowImpCast = pd.AllowImpCast;
            AllowImpCastLossy = pd.AllowImpCastLossy;

            // An empty string is the fallback when the setting can't be read, so UserLibFolder
            // starts empty rather than null.
            UserLibFolder = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(UserLibFolderKey, "");

            SaveAndCloseCommand = new RelayCommand(_ => SaveAndClose());
            // Closing without SaveAndClose discards the loaded copies and leaves the project data
            // and settings untouched.
            CancelCommand = new RelayCommand(_ => _Wnd.Close());

            BrowseUserLibCommand = new RelayCommand(_ =>
            {
                // A null or empty result, such as a cancelled browse, keeps the current folder.
                string folderLocation = BrowseDlgHelper.BrowseForFolder(UserLibFolderKey, false);
                if (!string.IsNullOrEmpty(folderLocation))
                {
                    UserLibFolder = folderLocation;
                }
            });

            // Assigned last, so the dialog's bindings first read values that are already loaded.
            wnd.DataContext = this;
        }

        //========================================================================

        private void SaveAndClose()
        {
            _ProjectData.AutocompleteEnabled = AutocompleteEnabled;
            _ProjectData.ExtendedAutocompleteInfo = ExtendedAutocompleteInfo;

            _ProjectData.WarnOnAllocatedDefinevarUse = WarnOnAllocatedDefinevarUse;

            _ProjectData.AllowRedefinition = AllowRedefinition;
            _ProjectData.AllowLowLevel = AllowLowLevel;
            _ProjectData.AllowLegacyFuncs = AllowLegacyFuncs;
            _ProjectData.NoImpCast = NoImpCast;
            _ProjectData.AllowImpCast = AllowImpCast;
            _ProjectData.AllowImpCastLossy = AllowImpCastLossy;

            // Runs only after every flag is assigned, so whatever it derives from the project data
            // sees the complete new set.
            _ProjectData.UpdateStaticUPL_Options();

            // Unlike the flags above, the folder is stored in the user settings, not in the
            // project data.
            SettingsHandler.Instance.SetSettingsData(UserLibFolderKey, UserLibFolder);

            _Wnd.Close();
        }
    }
}
