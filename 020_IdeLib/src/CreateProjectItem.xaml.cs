/*
 * Runs a modal dialog in one of two modes, chosen once in the constructor: creating a project or
 * naming a new script or header file. In project mode, Create builds the path
 * Location\Name\Name.puj2, creates the folder, writes the project data there and records the
 * chosen template. In file mode it only computes a path from the location and the generated file
 * name, and creates nothing on disk. The caller reads SelectedPath after the window closes; it
 * stays null when the user cancels or a step fails.
 */
using System;
using System.IO;
using System.Windows;
using GeneralServices;
using PCSuiteControls;

namespace IdeLib
{
    /// <summary>
    /// Interaction logic for CreateProjectItem.xaml
    /// </summary>
    public partial class CreateProjectItem
    {
        private bool _IsProject;

        public string  SelectedPath  { get; private set; }
        public Templates TemplateScheme { get; private set; }
        /// <summary>
        /// Setting this swaps the visible panels and decides whether the location may be edited; in
        /// file mode the location is locked, so only InitialPath can supply it.
        /// </summary>
        public bool IsProject
        {
            get => _IsProject;
            private set
            {
                _IsProject = value;

                if (value)
                {
                    Title = "Create new Project";
                    SP_FileType.Visibility = Visibility.Collapsed;
                    SP_Template.Visibility = Visibility.Visible;
                    TBOX_Location.IsEnabled = true;
                    BTN_BrowseFile.IsEnabled = true;
                    // Project mode prefills the location with the last directory stored under this
                    // key.
                    string startPath = SettingsHandler.Instance.GetLastDirectorySetMyDocsOnFail("IDE_UPL_CreateNewProject_StartDirectory");
                    TBOX_Location.Text = startPath;
                }
                else
                {
                    Title = "Create new Project File";
                    SP_Template.Visibility = Visibility.Collapsed;
                    SP_FileType.Visibility = Visibility.Visible;
                    TBOX_Location.IsEnabled = false;
                    BTN_BrowseFile.IsEnabled = false;
                }
            }
        }

        public string InitialPath { set => TBOX_Location.Text = value; }

        public enum Templates { None , Minimal }

        public CreateProjectItem(bool isProject)
        {
            InitializeComponent();

            IsProject = isProject;
            // In file mode the name box stays disabled until a file type radio button is checked,
            // so a name cannot be typed before the extension is known.
            TBOX_Name.IsEnabled = IsProject;
            Owner = Application.Current.MainWindow;

            Loaded += (sender, args) =>
            {
                TBOX_Name.Focus();
                Window mainWin = Application.Current.MainWindow;
                if (mainWin is null)
                {
                    return;
                }

                // Places the dialog 50 units right of and below the main window's top-left corner.
                Top  = mainWin.Top  + 50;
                Left = mainWin.Left + 50;
            };
        }

        private void BTN_BrowseFile_Click(object sender, RoutedEventArgs e)
        {
            // Project and file modes remember their last browsed folder under separate settings
            // keys.
            string path = BrowseDlgHelper.BrowseForFolder(IsProject ? "IDE_UPL_CreateNewProject_StartDirectory" : "IDE_UPL_CreateNew_StartDirectory");
            if (!string.IsNullOrEmpty(path))
            {
                TBOX_Location.Text = path;
            }

            Focus();
        }

        private void BTN_Create_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(TBOX_Name.Text))
            {
                ModalDialogHandler.Instance.Show("IDE+", "Please specify " + (IsProject ? "project" : "file") + " name", EDialogTheme.Error, "", "");
                return;
            }

            if (IsProject)
            {
                // TBOX_File already holds the name plus ".puj2" from UpdateName; with location
                // D:\Work and name Demo the result is D:\Work\Demo\Demo.puj2.
                string fullPath = TBOX_Location.Text + "\\" + TBOX_Name.Text + "\\" + TBOX_File.Text;

                if (File.Exists(fullPath))
                {
                    // Declining also closes the dialog, so SelectedPath stays null and the caller
                    // sees a cancel.
                    if (!ModalDialogHandler.Instance.Show("IDE+", "Specified project file already exists.\nOverwrite all?", EDialogTheme.Error, "Yes", "Cancel"))
                    {
                        Close();
                        return;
                    }

                    try
                    {
                        File.Delete(fullPath);
                    }
                    catch (Exception ex)
                    {
                        ModalDialogHandler.Instance.Force("IDE+", "Failed deleting project file: " + ex.Message, EDialogTheme.Error);
                        Close();
                        return;
                    }
                }

                try
                {
                    // CreateDirectory succeeds when the folder already exists, so only the project
                    // file itself is replaced.
                    Directory.CreateDirectory(TBOX_Location.Text + "\\" + TBOX_Name.Text);
                }
                catch (Exception ex)
                {
                    ModalDialogHandler.Instance.Show("IDE+", "Failed creating directory: " + ex.Message, EDialogTheme.Error, "", "");
                    Close();
                    return;
                }

                ProjectData data = new ProjectData(TBOX_Name.Text, fullPath);
                ProjectFileHandler.WriteProjectData(data);
                SelectedPath = fullPath;
                // The combo index maps straight onto the enum, so the item order in the XAML must
                // match it: index 1 gives Minimal.
                TemplateScheme = (Templates)CBOX_TemplateFiles.SelectedIndex;
            }
            else
            {
                string targetDir = TBOX_Location.Text;

                if (string.IsNullOrEmpty(targetDir))
                {
                    // An empty location falls back to the process working directory.
                    targetDir = Directory.GetCurrentDirectory();
                }

                SelectedPath = targetDir + "\\" + TBOX_File.Text;
            }
            Close();
        }

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TBOX_Name_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            UpdateName();
        }

        private void RADIO_FileType_OnChecked(object sender, RoutedEventArgs e)
        {
            TBLOCK_Please.Visibility = Visibility.Hidden;
            TBOX_Name.IsEnabled = true;
            UpdateName();
        }

        /// <summary>
        /// Rebuilds the read-only file name from the typed name; in file mode, if neither radio
        /// button is checked, the file box is left unchanged.
        /// </summary>
        private void UpdateName()
        {
            if (IsProject)
            {
                TBOX_File.Text = TBOX_Name.Text + ".puj2";
            }
            else
            {
                bool? bIsPup = RADIO_PUP.IsChecked;
                if (bIsPup == true)
                {
                    TBOX_File.Text = TBOX_Name.Text + ".pup2";
                    return;
                }

                bool? bIsPuh = RADIO_PUH.IsChecked;
                if (bIsPuh == true)
                {
                    TBOX_File.Text = TBOX_Name.Text + ".puh2";
                    return;
                }
            }
        }
    }
}
