/*
 * Dialog that edits a DiagramSettingsContainer through XAML bindings, with the window as its own
 * data context so paths such as Settings.ShowGrid reach the container. The bindings change the
 * container in place. Save and close only sets IsSaved and closes, while Cancel and Escape close
 * with IsSaved still false. Choosing the administrator role shows a password panel unless the role
 * was already administrator when the dialog opened. Saving a newly chosen administrator role is
 * blocked until PasswordChecker accepts the password.
 */
using QualaTix;
using MindFusion.Diagramming.Wpf;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrawControl.Enums;
using GeneralServices;

namespace DrawControl.DiagramSettings
{
    public partial class DiagramSettingsWindow : StyledWindow, INotifyPropertyChanged
    {
        public DiagramSettingsWindow(DiagramSettingsContainer settings)
        {
            InitializeComponent();
            this.DataContext = this;
            CB_GridType.ItemsSource = Enum.GetValues(typeof(GridStyle));
            Settings = settings;

            // Captured once from the incoming settings. It only decides whether the password panel
            // can appear, not whether saving needs a password.
            WasAdmin = settings.UserType == Enums.UserTypes.Admin;

            if (WasAdmin)
            {
                SP_UserTypePassword.Visibility = Visibility.Collapsed;
            }

            PB_UserTypePassword.Password = SettingsHandler.Instance.TryGetDrawAutoPassword();

            this.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape) this.Close();
            };

            SetWindowPosition();
        }

        private bool _WasAdmin;

        public bool WasAdmin
        {
            get { return _WasAdmin; }
            set
            {
                _WasAdmin = value;
                OnPropertyChanged("WasAdmin");
            }
        }




        public DiagramSettingsContainer Settings { get; private set; }

        public List<UserTypes> UserTypes
        {
            get { return Enum.GetValues(typeof(UserTypes)).Cast<UserTypes>().ToList(); }
        }


        private void SetWindowPosition()
        {
            Owner = Application.Current.MainWindow;
            // Centering waits for Loaded because the window sizes to its content, so its final
            // size is not known any earlier.
            Loaded += delegate (object sender, RoutedEventArgs args)
            {
                WindowPositionHelper.MoveToScreenCenter(this);
            };
        }

        private void BTN_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BTN_SaveAndClose_OnClick(object sender, RoutedEventArgs e)
        {
            // The check uses the role held in the settings store, not WasAdmin. A stored Normal
            // role with Admin chosen needs a valid password, while a stored Admin or a chosen
            // Normal saves without one. On failure the error text is shown and the window stays
            // open.
            var isRealAdmin = DiagramSettingsManager.Instance.UserType == Enums.UserTypes.Admin;
            var trySetAsAdmin = Settings.UserType == Enums.UserTypes.Admin;

            if (!isRealAdmin && trySetAsAdmin && !PasswordChecker.IsDrawValid(PB_UserTypePassword.Password))
            {
                L_UserTypePasswordError.Text = Local.DiagramSettingsWindow_IncorrectPassword;
                L_UserTypePasswordError.Visibility = Visibility.Visible;
                return;
            }

            IsSaved = true;
            this.Close();
        }

        private void BTN_RestoreDefaults_OnClick(object sender, RoutedEventArgs e)
        {
            // Replaces the container instead of resetting its fields, so afterwards Settings no
            // longer refers to the object passed in. The notification makes the bindings switch to
            // the new object.
            Settings = DiagramSettingsManager.Instance.GetDefaultSettings();
            OnPropertyChanged("Settings");
        }

        private void BTN_Browse_DCC_OutputDir_Click(object sender, RoutedEventArgs e)
        {
            var selectedPath = BrowseDlgHelper.BrowseForFolder("DrawControl_DCCOutput", makeRelative: false);

            // An empty result keeps the previous folder. The text box is refreshed from Settings
            // either way, and focus returns to the dialog.
            if (!String.IsNullOrEmpty(selectedPath))
            {
                Settings.DCCOutputDir = selectedPath;
            }

            TBOX_DCCOutputDir.Text = Settings.DCCOutputDir;
            this.Focus();
        }

        private void BTN_BrowseUserDefineBlocksDir_Click(object sender, RoutedEventArgs e)
        {
            var selectedPath = BrowseDlgHelper.BrowseForFolder("DrawControl_UserDefinedBlocks", makeRelative: false);

            if (!String.IsNullOrEmpty(selectedPath))
            {
                Settings.UserBlocksDir = selectedPath;
            }

            TBOX_UserDefinedDir.Text = Settings.UserBlocksDir;
            this.Focus();
        }

        private void CBOX_UserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Relies on the binding having already written the new choice into Settings.UserType.
            if (Settings.UserType == Enums.UserTypes.Admin)
            {
                if (!WasAdmin)
                {
                    SP_UserTypePassword.Visibility = Visibility.Visible;
                }
            }
            else
            {
                SP_UserTypePassword.Visibility = Visibility.Collapsed;
            }


            
            
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public bool IsSaved { get; private set; }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
