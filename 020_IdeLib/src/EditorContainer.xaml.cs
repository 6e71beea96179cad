/*
 * Keeps a tab strip of open script files and shows the selected file's Scintilla editor in a
 * single Windows Forms host. OpenFiles is bound to the tabs and OpenFile to the selected tab, so
 * every open, close or switch passes through the OpenFile setter. LoadFile wires each FileData
 * once to this container's callbacks, so saves, tab switches and edit notifications raised inside
 * an editor come back here. Any edit clears every breakpoint and line mark, and closing a file or
 * all files asks first whether to save, discard or cancel unsaved changes.
 */
using ChromeTabs;
using ChromeTabs.Converters;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GeneralServices;
using PCSuiteControls;

using Font = System.Drawing.Font;
using Keys = System.Windows.Forms.Keys;
using System.Windows.Media;
using PCSuiteCommons;
using UserControl = System.Windows.Controls.UserControl;

namespace IdeLib
{
    public partial class EditorContainer : INotifyPropertyChanged
    {
        public Action FileModifiedEvent { get; set; }
        public Action<Keys> ShortcutPressedEvent { get; set; }
        public Func<int, bool> IsCanSetBP_AtLine { get; set; }
        public Action BP_ModifiedEvent { get; set; }
        public Func<int> GetActiveThreadNum { get; set; }
        public Action RequestRefreshAutocomplete { get; set; }
        public Action RequestOpenLowLevel { get; set; }
        public Action<string, int> RequestAddToWatch { get; set; }

        public ICommand CloseTabCommand { get; }

        /// <summary>
        /// Total breakpoint count across all open files, recomputed on every read.
        /// </summary>
        public int NumOfBPs => OpenFiles.Select(d => d.BP_HighLevelLines_List.Count).Sum();

        public ObservableCollection<FileData> OpenFiles { get; } = new();

        public int TextZoom { get; set; }
        private FileData _OpenFile;
        public FileData OpenFile
        {
            get => _OpenFile;
            set
            {
                // Saves the outgoing editor's zoom before switching and applies it to the incoming
                // one, so the zoom carries across tabs: zoom 3 in file A stays 3 after moving to
                // file B.
                TextZoom = _OpenFile?.Scintilla.Zoom ?? TextZoom;
                _OpenFile = value;

                if (value == null)
                {
                    // With no file selected the host is only hidden; its child stays attached.
                    WFH_Scintilla.Visibility = Visibility.Hidden;
                }
                else
                {
                    WFH_Scintilla.Child = value.Scintilla;
                    value.Scintilla.Zoom = TextZoom;
                    value.Scintilla.Focus();
                    WFH_Scintilla.Visibility = Visibility.Visible;
                }

                OnPropertyChanged(nameof(OpenFile));
            }
        }

        private bool _InDebugSession;
        public bool InDebugSession
        {
            get => _InDebugSession;
            set
            {
                _InDebugSession = value;
                // Pushes the flag into every file that is open at this moment.
                foreach (FileData d in OpenFiles)
                {
                    d.InDebugSession = value;
                }
            }
        }

        public EditorContainer()
        {
            InitializeComponent();
            DataContext = this;

            CloseTabCommand = new CommandCloseTab(this);
        }

        public void SetFocus()
        {
            OpenFile?.Scintilla.Focus();
        }

        /// <summary>
        /// Returns true when nothing is modified or the user picks Yes or No; only Cancel returns
        /// false. Choosing No reloads modified files from disk, dropping their in-memory edits.
        /// </summary>
        public bool IsCanDiscardChanges()
        {
            if (OpenFiles.All(d => !d.IsModified))
            {
                return true;
            }

            EButtons choice = ModalDialogHandler.Instance.ShowYesNoCancel("IDE+", "Some IDE+ project files were modified.\nSave all changes made to User Program?", EDialogTheme.Error, "Yes", "No", "Cancel");
            switch (choice)
            {
                case EButtons.First: //Yes
                    SaveAllFiles();
                    break;

                case EButtons.Second: //No
                    //Restore file content to last save
                    foreach (FileData d in OpenFiles.Where(d => d.IsModified))
                    {
                        d.ReadFromDisk(true);
                    }
                    break;

                case EButtons.Third: //Cancel
                    return false;
            }
            return true;
        }

        public void LoadNonProjectFile(string filePath)
        {
            // Matches paths without regard to case, so reopening a file already open selects its
            // tab instead of adding a second one.
            FileData fileData = OpenFiles.FirstOrDefault(d => d.FullPath.Equals(filePath, StringComparison.InvariantCultureIgnoreCase));

            LoadFile(fileData ?? new FileData(filePath, true, false));
        }
        /// <summary>
        /// Each delegate is stored in the file as it stands now, so the container's callback
        /// properties should be set before the first file is loaded.
        /// </summary>
        public void LoadFile(FileData fileData)
        {
            //Basic configs - needed only when not yet initialized
            if (!fileData.IsInitialized)
            {
                fileData.ReadFromDisk(false);
                fileData.BP_ModifiedEvent = BP_ModifiedEvent;
                fileData.FileModifiedEvent = OnFileModified;
                fileData.ShortcutPressedEvent = ShortcutPressedEvent;
                fileData.IsCanSetBP_AtLine = IsCanSetBP_AtLine;
                fileData.RequestSave = SaveOpenedFile;
                fileData.RequestSaveAll = SaveAllFiles;
                fileData.RequestNextTab = RequestNextTab;
                fileData.RequestPrevTab = RequestPrevTab;
                fileData.RequestAddToWatch = RequestAddToWatch;
                fileData.RequestOpenLowLevel = RequestOpenLowLevel;
                fileData.GetActiveThreadNum = GetActiveThreadNum;
            }

            //First time open
            if (!OpenFiles.Contains(fileData))
            {
                // Autocomplete is refreshed only when the file first joins the tab list; switching
                // back to an open tab skips it.
                fileData.RefreshAutocomplete();
                OpenFiles.Add(fileData);
            }

            OpenFile = fileData;
        }

        public void CloseFileIfOpen(string fileName)
        {
            // Runs on the UI thread, since OpenFiles is bound to the tab control; it removes the
            // tab without asking about unsaved changes and does not change OpenFile.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                FileData file = OpenFiles.FirstOrDefault(d => d.FullPath.Equals(fileName, StringComparison.InvariantCultureIgnoreCase));
                if (file is not null)
                {
                    OpenFiles.Remove(file);
                }
            }));
        }

        public bool CloseAllFiles()
        {
            if (!IsCanDiscardChanges())
            {
                return false;
            }
            
            // Marks and breakpoints are cleared before the list is emptied, because both loops run
            // over OpenFiles and would find nothing afterwards.
            ClearAllLineMarks();
            ClearAllBreakPoints();

            OpenFiles.Clear();

            return true;
        }

        public void MarkLineInOpenFile(int line, FileData.LineMarkTypes type) => OpenFile?.MarkLine(line, type);

        public void ClearAllLineMarks()
        {
            foreach (FileData d in OpenFiles)
            {
                d.ClearLineMark();
            }
        }

        public void ClearAllBreakPoints()
        {
            // Returning early avoids raising BP_ModifiedEvent when there was nothing to clear.
            if (NumOfBPs == 0)
            {
                return;
            }

            foreach (FileData d in OpenFiles)
            {
                d.ClearAllBreakPoints();
            }

            BP_ModifiedEvent();
        }

        //Event triggered by inner menu
        public void SaveOpenedFile()
        {
            OpenFile?.WriteToDisk();
            RequestRefreshAutocomplete?.Invoke();
        }

        public void SaveAllFiles()
        {
            foreach (FileData d in OpenFiles)
            {
                d.WriteToDisk();
            }
            RequestRefreshAutocomplete?.Invoke();
        }

        public void SaveAsFile()
        {
	        if (OpenFile is null)
            {
                return;
            }

            string pathToSaveAs = BrowseDlgHelper.GetFileSave("Script File (*.pup2)|*.pup2|Header File (*.puh2)|*.puh2|All Files|*.*", "IDE_UPL_FileSaveAs_StartDirectory");
            if (string.IsNullOrEmpty(pathToSaveAs))
            {
                return;
            }

            try
            {
                // Writes only the text to the new path; the tab stays bound to its original path.
                File.WriteAllText(pathToSaveAs, OpenFile.Scintilla.Text);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show("IDE+", "Failed saving file: " + pathToSaveAs + "\nEx: " + ex.Message, EDialogTheme.Error, "", "");
            }
        }

        public void CloseTab(FileData fileToClose)
        {
            if (fileToClose.IsModified)
            {
                EButtons choice = ModalDialogHandler.Instance.ShowYesNoCancel("IDE+", "File was modified.\nSave changes?", EDialogTheme.Error, "Yes", "No", "Cancel");
                switch (choice)
                {
                    case EButtons.First: //Yes
                        fileToClose.WriteToDisk();
                        RequestRefreshAutocomplete?.Invoke();
                        break;

                    case EButtons.Second: //No
                        //Restore file content to last save
                        fileToClose.ReadFromDisk(true);
                        break;

                    case EButtons.Third: //Cancel
                        return;
                }
            }

            //Set different focused file
            if (fileToClose == OpenFile)
            {
                // Moves the selection one tab to the left before removing, e.g. closing the tab at
                // index 2 selects index 1; closing the first tab selects the next one, if any.
                int closingIndex = OpenFiles.IndexOf(OpenFile);
                int index = (closingIndex > 0) ? closingIndex - 1 : closingIndex + 1; //-1 to show the previously open file
                OpenFile = (index < OpenFiles.Count) ? OpenFiles[index] : null;
            }

            OpenFiles.Remove(fileToClose);
        }

        /// <summary>
        /// Every file's edit notification is routed here through LoadFile.
        /// </summary>
        private void OnFileModified()
        {
            //Cannot make sure BPs will be set on the line they were intended to,
            //    and cannot support current debug session, so clear BPs
            ClearAllLineMarks();
            ClearAllBreakPoints();

            FileModifiedEvent();
        }

        //Proper manual tab switch (CTRL + TAB / SHIFT + CTRL + TAB)
        private void RequestNextTab()
        {
            if (OpenFile is null)
            {
                return;
            }

            // Wraps forward: with three tabs, index 2 goes to (2 + 1) % 3 = 0.
            int index = (OpenFiles.IndexOf(OpenFile) + 1) % OpenFiles.Count;
            OpenFile = OpenFiles[index];
        }
        private void RequestPrevTab()
        {
            if (OpenFile is null)
            {
                return;
            }

            int index = OpenFiles.IndexOf(OpenFile) - 1;
            // Wraps backward from the first tab to the last.
            if (index == -1)
            {
                index = OpenFiles.Count - 1;
            }

            OpenFile = OpenFiles[index];
        }

        private void TabItem_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Middle)
            {
                return;
            }

            ChromeTabItem tabItem = (ChromeTabItem)sender;
            string fileName = tabItem.Header.ToString();
            // A leading asterisk on the header is stripped before matching against the file name.
            if (fileName.StartsWith("*"))
            {
                fileName = fileName.Remove(0, "*".Length);
            }
            
            // Matches by name and extension only, so the first open file with that name is the one
            // closed.
            FileData fileData = OpenFiles.FirstOrDefault(f => f.NameWithExt.Equals(fileName, StringComparison.InvariantCultureIgnoreCase));
            if (fileData is not null)
            {
                CloseTab(fileData);
            }
        }

        #region Basic Text Editor stuff

        public void Menu_Edit_Cut_Click()
        {
            OpenFile?.Scintilla.Cut();
        }

        public void Menu_Edit_Copy_Click()
        {
            OpenFile?.Scintilla.Copy();
        }

        public void Menu_Edit_Past_Click()
        {
            OpenFile?.Scintilla.Paste();
        }

        public void Menu_Edit_Select_All_Click()
        {
            OpenFile?.Scintilla.SelectAll();
        }


        public void Menu_Edit_Undo_Click()
        {
            OpenFile?.Scintilla.Undo();
        }

        public void Menu_Edit_Redo_Click()
        {
            OpenFile?.Scintilla.Redo();
        }

        public void Menu_Edit_Find_Click()
        {
            OpenFile?.ShowFindDlg();
        }
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
