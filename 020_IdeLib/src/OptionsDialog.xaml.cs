/*
 * Dialog that edits five editor feature flags, each two-way bound to a checkbox. The caller sets
 * the properties, shows the dialog, and afterwards reads IsSaved and the properties. The dialog
 * opens 50 pixels right of and below the main window.
 */
using System.ComponentModel;
using System.Windows;

namespace IdeLib
{
    public partial class OptionsDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Only Save and Close sets this. Cancel and the title-bar close leave it false, but the
        /// properties still hold any checkbox edits, so callers must check it before using them.
        /// </summary>
        public bool IsSaved { get; private set; }

        private bool _AutocompleteEnabled;
        public bool AutocompleteEnabled
        {
            get { return _AutocompleteEnabled; }
            // Raising the change lets values the caller sets after construction reach the
            // checkboxes.
            set { _AutocompleteEnabled = value; OnPropertyChanged("AutocompleteEnabled"); }
        }
        
        private bool _ExtendedAutocompleteInfo;
        public bool ExtendedAutocompleteInfo
        {
            get { return _ExtendedAutocompleteInfo; }
            set { _ExtendedAutocompleteInfo = value; OnPropertyChanged("ExtendedAutocompleteInfo"); }
        }
        
        private bool _WarnOnAllocatedDefinevarUse;
        public bool WarnOnAllocatedDefinevarUse
        {
            get { return _WarnOnAllocatedDefinevarUse; }
            set { _WarnOnAllocatedDefinevarUse = value; OnPropertyChanged("WarnOnAllocatedDefinevarUse"); }
        }
        
        private bool _AllowRedefinition;
        public bool AllowRedefinition
        {
            get { return _AllowRedefinition; }
            set { _AllowRedefinition = value; OnPropertyChanged("AllowRedefinition"); }
        }
        
        private bool _AllowLowLevel;
        public bool AllowLowLevel
        {
            get { return _AllowLowLevel; }
            set { _AllowLowLevel = value; OnPropertyChanged("AllowLowLevel"); }
        }

        public OptionsDialog()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Owner = Application.Current.MainWindow;

            this.Loaded += new RoutedEventHandler((s, e) =>
            {
                //Get the location of the Main Window
                Window mainWin = Application.Current.MainWindow;
                if (mainWin == null)
                    return;
                
                // The XAML uses a manual startup location, so the window is placed here: a main
                // window at Top 100, Left 200 puts the dialog at Top 150, Left 250.
                this.Top = mainWin.Top + 50.0;
                this.Left = mainWin.Left + 50.0;
            });
        }

        private void BTN_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BTN_SaveAndClose_OnClick(object sender, RoutedEventArgs e)
        {
            this.IsSaved = true;
            this.Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
