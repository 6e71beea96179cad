/*
 * Lets the user pick a file under a root folder. When the root has subfolders, the whole folder
 * tree below it is read up front into Folders for the tree view; otherwise the root's own files go
 * straight into the list box. The caller reads SelectedFile after the window closes: Select and
 * double-click keep the current selection, and Cancel or closing the window clears it to null.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using GeneralServices;

namespace PCSuiteControls
{
    /// <summary>
    /// Interaction logic for SelectFileDialog.xaml
    /// </summary>
    public partial class SelectFileDialog : Window
    {
        public FileExplorerItem SelectedFile { get; set; }

        public ObservableCollection<FileExplorerItem> Folders { get; } = new ObservableCollection<FileExplorerItem>();

        /// <summary>
        /// Set by Select and double-click; a window closed any other way clears SelectedFile.
        /// </summary>
        private bool _IsChosen;

        public SelectFileDialog()
        {
            InitializeComponent();

            // Both controls bind to this window, which supplies Folders and SelectedFile.
            folderTreeView.DataContext = this;
            fileListBox.DataContext = this;
        }

        public SelectFileDialog(string rootFolderPath, string filter) : this()
        {
            InitSourceFolder(rootFolderPath, filter);
        }

        /// <summary>
        /// Fills the dialog from the root folder; a dialog built without a folder needs this call
        /// before it is shown.
        /// </summary>
        public void InitSourceFolder(string rootFolderPath, string filter)
        {
            // Filter is static, so every dialog shares it; it is set here before any item is
            // built.
            FileExplorerItem.Filter = filter;

            if (Directory.GetDirectories(rootFolderPath).Length > 0)
            {
                folderTreeView.Visibility = Visibility.Visible;
                LoadSubfolders(rootFolderPath, null);
            }
            else
            {
                folderTreeView.Visibility = Visibility.Hidden;
                fileListBox.ItemsSource = FileExplorerItem.GetFiles(rootFolderPath);
            }
        }
        
        /// <summary>
        /// Walks the folders depth first, and a null parentItem puts the item at the top level in
        /// Folders. An exception is caught at the level where it happens, so only that folder's
        /// remaining subfolders are skipped, and an error dialog is shown for each such folder.
        /// </summary>
        private void LoadSubfolders(string folderPath, FileExplorerItem parentItem)
        {
            try
            {
                string[] subfolders = Directory.GetDirectories(folderPath);

                foreach (string subfolder in subfolders)
                {
                    FileExplorerItem subfolderItem = new FileExplorerItem(subfolder);
                    if (parentItem == null)
                    {
                        Folders.Add(subfolderItem);
                    }
                    else
                    {
                        parentItem.SubFolders.Add(subfolderItem);
                    }
                    
                    LoadSubfolders(subfolder,subfolderItem);
                }
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(@"File selection dialog",$"Access denied: {e.Message}",EDialogTheme.ERROR);
            }
        }
        
        private void BTN_Select_OnClick(object sender, RoutedEventArgs e)
        {
            _IsChosen = true;
            Close();
        }

        private void BTN_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Clearing before closing lets the caller tell a cancel from a choice.
            SelectedFile = null;
            Close();
        }

        private void LBOX_Files_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _IsChosen = true;
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            if (!_IsChosen)
                SelectedFile = null;
            base.OnClosed(e);
        }
    }
}
