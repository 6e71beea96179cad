/*
 * Manages the loaded project's file list behind a tree view. OpenProject reads the project data,
 * can create default script and header files from a template, and fills ProjectFiles, which is the
 * tree's item source and mirrors LoadedProject.FilesList. Every add or remove changes both lists,
 * then writes the project. The host is reached through three callbacks: OnRequestFileOpen opens a
 * file in an editor, RequestFillWatchData runs just before each write, and OnProjectModified
 * follows each add (with an empty string) or remove (with the removed path). Most members
 * dereference LoadedProject, so a project must be open.
 */
using GeneralServices;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IdeLib
{
    public partial class ProjectExplorer : UserControl
    {
        /// <summary>
        /// Bound to the root tree item. It gets the same adds and removes as FilesList, in the same
        /// order.
        /// </summary>
        public ObservableCollection<FileData> ProjectFiles { get; } = new ObservableCollection<FileData>();

        public Action<FileData> OnRequestFileOpen { get; set; }
        public Action<string> OnProjectModified { get; set; }
        /// <summary>
        /// Invoked before every write so the host can copy its watch data into LoadedProject first.
        /// </summary>
        public Action RequestFillWatchData { get; set; }

        /// <summary>
        /// Null until OpenProject succeeds, and again after CloseProject.
        /// </summary>
        public ProjectData LoadedProject { get; private set; }
        
        /// <summary>
        /// Built by concatenation: Directory "D:\Proj" and Name "Demo" give "D:\Proj\Demo.cup2".
        /// </summary>
        public string CupFile => this.LoadedProject.Directory + "\\" + this.LoadedProject.Name + ".cup2";
        public string CupBinFile => this.LoadedProject.Directory + "\\" + this.LoadedProject.Name + ".cupb2";
        
        /// <summary>
        /// Settings key holding the last opened project path; CloseProject stores an empty string
        /// in it.
        /// </summary>
        public const string StartupProjectStr = "IDE_UPL_StartupProject";

        public ProjectExplorer()
        {
            InitializeComponent();
            // The tree stays disabled until a project is loaded.
            this.TVIEW_ProjectFiles.IsEnabled = false;
            this.TVI_Root.ItemsSource = this.ProjectFiles;
        }

        public List<string> GetProjectFiles()
        {
            // Reads the project data, not the tree collection.
            return this.LoadedProject.FilesList.Select(item => item.FullPath).ToList();
        }

        public bool OpenProject(string projectFilePath, CreateProjectItem.Templates template)
        {
            try
            {
                // On failure LoadedProject and the startup setting keep their previous values.
                this.LoadedProject = ProjectFileHandler.ReadProjectData(projectFilePath);
                SettingsHandler.Instance.SetSettingsData(StartupProjectStr, projectFilePath);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show("IDE+", "Failed opening project: " + ex.Message);
                return false;
            }

            // Any template other than None marks a new project whose files must be created now.
            if (template != CreateProjectItem.Templates.None)
            {
                //This project is new, and shuold be setup from wizard
                //No files exists yet, lets create them
                string projectBase = LoadedProject.Directory + "\\" + LoadedProject.Name;
                string puhPath = projectBase + ".puh2";
                string pupPath = projectBase + ".pup2";

                // The script file is created first, so it comes first in FilesList. Each creation
                // writes the project, and a failure is only reported, so opening continues.
                CreateDefaultFileAndAddToProject(pupPath, ProjectFileHandler.GetDefaultPupFileText(puhPath, pupPath, template));
                CreateDefaultFileAndAddToProject(puhPath, ProjectFileHandler.GetDefaultPuhFileText(puhPath, template));

                string justPupName = Path.GetFileName(pupPath);
                // Only file names are stored; ReopenLastProjectFiles matches them by NameWithExt.
                this.LoadedProject.OpenFiles = new List<string>() { justPupName };
                this.LoadedProject.ActiveFile = justPupName;
            }

            //Start Population of the Treeview
            ProjectFiles.Clear();
            // The template files were already added to ProjectFiles by AddNewFileAndSave, so the
            // Clear above prevents duplicates.
            foreach (FileData item in this.LoadedProject.FilesList)
            {
                ProjectFiles.Add(item);
            }
            this.TVI_Root.Header = this.LoadedProject.Name;
            this.TVI_Root.ExpandSubtree();
            this.TVIEW_ProjectFiles.IsEnabled = true;

            return true;
        }

        public void ReopenLastProjectFiles()
        {
            if (this.LoadedProject.OpenFiles == null)
                return;

            // Files are opened in stored order; names no longer in the project are skipped without
            // notice.
            foreach (string of in this.LoadedProject.OpenFiles)
            {
                FileData fd = this.LoadedProject.FilesList.FirstOrDefault(d => d.NameWithExt.Equals(of, StringComparison.InvariantCultureIgnoreCase));
                if (fd != null)
                {
                    OnRequestFileOpen?.Invoke(fd);
                }
            }

            //Files are all open at this point, time so set which file to be the active file
            FileData activeFile = this.LoadedProject.FilesList.FirstOrDefault(d => d.NameWithExt.Equals(this.LoadedProject.ActiveFile, StringComparison.InvariantCultureIgnoreCase));
            // The active file is requested again last, so it is the one left in front; a missing
            // or unmatched name opens nothing extra.
            if (activeFile != null)
            {
                OnRequestFileOpen?.Invoke(activeFile);
            }
        }

        public bool TryOpenFileByName(string fileName)
        {
            // Searches the tree collection with a case-insensitive name match.
            FileData found = this.ProjectFiles.FirstOrDefault(d => d.NameWithExt.Equals(fileName, StringComparison.InvariantCultureIgnoreCase));
            if (found != null)
            {
                OnRequestFileOpen?.Invoke(found);
                return true;
            }

            ModalDialogHandler.Instance.Show("IDE+", "Failed opening:\n" + fileName + " isn't part of the project");
            return false;
        }

        public void CreateAndAddFileToProject()
        {
            CreateProjectItem ci = new CreateProjectItem(false) { InitialPath = this.LoadedProject.Directory };
            ci.ShowDialog();
            // An empty path means the dialog was cancelled.
            if (string.IsNullOrEmpty(ci.SelectedPath))
                return;

            // The existing file is deleted and its entry removed first, so adding it again cannot
            // leave a duplicate entry.
            if (File.Exists(ci.SelectedPath))
            {
                if (!ModalDialogHandler.Instance.Show("IDE+", "File already exists:\n" + ci.SelectedPath + "\nOverwrite?\n(All unsaved changes will be lost)", EDialogTheme.NoYes, "Yes", "No"))
                    return;

                if (!TryDeleteAndRemoveProjectFile(ci.SelectedPath))
                    return;
            }

            try
            {
                // Creates an empty file; disposing at once releases the handle before the editor
                // opens it.
                using (File.Create(ci.SelectedPath))
                { }
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show("IDE+", "Failed creating file\n" + ci.SelectedPath + "\nEx: " + ex.Message);
                return;
            }

            FileData newFile = AddNewFileAndSave(ci.SelectedPath);
            this.RequestFileOpen(newFile);
        }

        public void AddExistingFileToProject()
        {
            string selectedFile = BrowseDlgHelper.GetFileOpen("Script File (*.pup2)|*.pup2|Header File (*.puh2)|*.puh2|All Files|*.*", "IDE_UPL_AddExistingFilePath");
            if (string.IsNullOrEmpty(selectedFile))
                return;

            string copyToPath = this.LoadedProject.Directory + "\\" + Path.GetFileName(selectedFile);
            // A file already in the project directory is added where it is, without copying; the
            // path compare ignores case.
            if (!selectedFile.Equals(copyToPath, StringComparison.InvariantCultureIgnoreCase))
            {
                if (File.Exists(copyToPath))
                {
                    if (!ModalDialogHandler.Instance.Show("IDE+", "File with the same name already exists in project directory.\nOverwrite?\n(All unsaved changes will be lost)", EDialogTheme.NoYes, "Yes", "Cancel"))
                        return;

                    if (!TryDeleteAndRemoveProjectFile(copyToPath))
                        return;
                }

                try
                {
                    // File.Copy without overwrite throws if the target exists, which is why an
                    // existing target was deleted above.
                    File.Copy(selectedFile, copyToPath);
                }
                catch (Exception ex)
                {
                    ModalDialogHandler.Instance.Show("IDE+", "Failed copying file\n" + selectedFile + "\nTo " + copyToPath + "\nEx: " + ex.Message);
                    return;
                }
            }

            FileData listedFile = this.LoadedProject.FilesList.FirstOrDefault(d => string.Equals(d.FullPath, copyToPath, StringComparison.InvariantCultureIgnoreCase));
            if (listedFile != null)
            {
                this.RequestFileOpen(listedFile);
                return;
            }

            FileData newFile = AddNewFileAndSave(copyToPath);
            this.RequestFileOpen(newFile);
        }

        /// <summary>
        /// Does nothing when no project is loaded, unlike CloseProject.
        /// </summary>
        public void SaveOnToolClose(List<string> openFiles, string activeFile, int textZoom)
        {
            if (this.LoadedProject != null)
                SaveProject(openFiles, activeFile, textZoom);
        }

        public void CloseProject(List<string> openFiles, string activeFile, int textZoom)
        {
            SaveProject(openFiles, activeFile, textZoom);
            
            // Writes first, then clears the tree and LoadedProject, so the editor state is kept in
            // the project file.
            ProjectFiles.Clear();
            this.TVI_Root.Header = "No project";
            this.TVIEW_ProjectFiles.IsEnabled = false;
            this.LoadedProject = null;
            //This disables auto opening project on startup
            SettingsHandler.Instance.SetSettingsData(StartupProjectStr, "");
        }

        private void SaveProject(List<string> openFiles, string activeFile, int textZoom)
        {
            this.LoadedProject.OpenFiles = openFiles;
            this.LoadedProject.ActiveFile = activeFile;
            this.LoadedProject.TextZoom = textZoom;

            this.SaveProject();
        }

        private FileData AddNewFileAndSave(string filePath)
        {
            // Both flags of a new entry start as false.
            FileData newFile = new FileData(filePath, false, false);
            this.LoadedProject.FilesList.Add(newFile);
            this.ProjectFiles.Add(newFile);

            // An empty argument tells OnProjectModified that a file was added rather than removed.
            this.SaveAndInvokeProjectModified("");
            return newFile;
        }

        private void CreateDefaultFileAndAddToProject(string filePath, string fileText)
        {
            try
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);

                using (StreamWriter sw = new StreamWriter(filePath))
                {
                    // Empty text gives an empty file; otherwise WriteLine adds a trailing newline.
                    if(!string.IsNullOrEmpty(fileText))
                        sw.WriteLine(fileText);
                }

                this.AddNewFileAndSave(filePath);
            }
            catch (Exception ex)
            {
                // The error is shown but not rethrown, so the caller carries on with the next
                // file.
                ModalDialogHandler.Instance.Show("IDE+", "Failed creating file: " + filePath + "\nEx: " + ex.Message);
            }
        }

        private void RequestFileOpen(FileData file)
        {
            if (file != null)
                OnRequestFileOpen?.Invoke(file);
        }

        private void SaveProject()
        {
            if (this.LoadedProject == null)
                return;

            RequestFillWatchData?.Invoke();
            ProjectFileHandler.WriteProjectData(this.LoadedProject);
        }

        private void SaveAndInvokeProjectModified(string arg)
        {
            this.SaveProject();
            this.OnProjectModified?.Invoke(arg);
        }

        private bool TryDeleteAndRemoveProjectFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);

                // The path match ignores case, since FullPath is lowercased; with no match fd is
                // null, and nothing is removed or written.
                FileData fd = this.LoadedProject.FilesList.FirstOrDefault(d => d.FullPath.Equals(filePath, StringComparison.InvariantCultureIgnoreCase));

                this.RemoveFileFromProject(fd);
                return true;
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show("IDE+", "Failed deleting file:\n" + filePath + "\nEx: " + ex.Message);
                return false;
            }
        }

        private void RemoveFileFromProject(FileData projectFile)
        {
            if (projectFile == null)
                return;

            this.LoadedProject.FilesList.Remove(projectFile);
            this.ProjectFiles.Remove(projectFile);

            // The removed file's path is passed so the host can close or drop it.
            SaveAndInvokeProjectModified(projectFile.FullPath);
        }

        #region Context Menu
        private void TVIEW_ProjectFiles_AddNew(object sender, RoutedEventArgs e)
        {
            CreateAndAddFileToProject();
        }

        private void TVIEW_ProjectFiles_AddExisting(object sender, RoutedEventArgs e)
        {
            AddExistingFileToProject();
        }

        private void TVIEW_ProjectFiles_Remove(object sender, RoutedEventArgs e)
        {
            // Removes the entry only; the file stays on disk.
            RemoveFileFromProject(this.TVIEW_ProjectFiles.SelectedItem as FileData);

            //Find a different file to open
            FileData otherFile = this.LoadedProject.FilesList.FirstOrDefault(d => !d.IsHeader) ?? this.LoadedProject.FilesList.FirstOrDefault();
            RequestFileOpen(otherFile);
        }

        private void TVIEW_ProjectFiles_RemoveAndDelete(object sender, RoutedEventArgs e)
        {
            FileData fd = this.TVIEW_ProjectFiles.SelectedItem as FileData;
            if (fd == null)
                return;

            if (ModalDialogHandler.Instance.Show("IDE+", "Are you sure you wish to delete " + fd.NameNoExt + fd.Ext + "?", EDialogTheme.YesNo, "Yes", "No"))
            {
                // Deletion and removal both happen inside TryDeleteAndRemoveProjectFile, which
                // reports its own errors.
                this.TryDeleteAndRemoveProjectFile(fd.FullPath);
            }
        }

        private void TVIEW_ProjectFiles_Rename(object sender, RoutedEventArgs e)
        {
            FileData fd = this.TVIEW_ProjectFiles.SelectedItem as FileData;
            if (fd == null)
                return;

            // Renaming is refused while the file has unsaved edits.
            if (fd.IsModified)
            {
                ModalDialogHandler.Instance.Show("IDE+", "File was modified.\nPlease save before renaming");
                return;
            }

            RenameDialog rd = new RenameDialog(fd.NameWithExt);
            rd.ShowDialog();
            if (!rd.IsOk)
                return;
            // The extension is checked case-insensitively, but the name is passed on exactly as
            // typed.
            string ext = Path.GetExtension(rd.TBOX_Name.Text.ToLower());
            if (string.IsNullOrEmpty(ext) || (ext != ".pup2" && ext != ".puh2"))
            {
                ModalDialogHandler.Instance.Show("IDE+", "File extension must be .pup2 or .puh2");
                return;
            }

            // The project is written so the new name is stored; OnProjectModified is not invoked
            // for a rename.
            fd.RenameOnDisk(rd.TBOX_Name.Text);
            SaveProject();
        }

        private void TVIEW_ProjectFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.RequestFileOpen(this.TVIEW_ProjectFiles.SelectedItem as FileData);
        }
        #endregion
    }
}
