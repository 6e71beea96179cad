/*
 * A user control that shows the name and creation time of a previewed file and steps through the
 * other files with the same extension in that file's folder. The control never loads files itself:
 * the browse and step buttons hand a full path to the host through OnLoad. Stepping works from the
 * state that SetPreviewModeFileData records, namely the file name shown in TBLOCK_PreviewFile and
 * the _PreviewFolder path. Until that call succeeds, the step buttons do nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GeneralServices;
using PCSuiteControls;

namespace DataRecLib
{
    public partial class PreviewMode : UserControl
    {
        /// <summary>
        /// Folder of the current preview file, set by SetPreviewModeFileData. LoadNextPrev
        /// enumerates this folder to find neighbouring files, and a failed load resets it to empty.
        /// </summary>
        private string _PreviewFolder;

        public Action<string> OnLoad { get; set; }

        public string MsgStr { get; set; }

        public string Filter { get; set; }

        /// <summary>
        /// Compared case-insensitively with Path.GetExtension, whose result includes the leading
        /// dot, so this value needs the dot too.
        /// </summary>
        public string FileExt { get; set; }

        public string LastDir { get; set; }

        /// <summary>
        /// Optional element that is collapsed while the preview checkbox is checked and shown again
        /// when it is unchecked. When it is null, toggling the checkbox has no effect.
        /// </summary>
        public UIElement CollapseMe { get; set; }

        public PreviewMode()
        {
            InitializeComponent();
            CHECKB_PreviewMode.Checked += (sender, args) =>
            {
                if (CollapseMe != null) CollapseMe.Visibility = Visibility.Collapsed;
            };
            CHECKB_PreviewMode.Unchecked += (sender, args) =>
            {
                if (CollapseMe != null) CollapseMe.Visibility = Visibility.Visible;
            };
        }

        /// <summary>
        /// On any exception, every displayed field and the folder are cleared. Because LoadNextPrev
        /// returns early when the file text is empty, stepping is disabled until a later load
        /// succeeds.
        /// </summary>
        public void SetPreviewModeFileData(string filePath)
        {
            try
            {
                TBLOCK_PreviewFile.Text = Path.GetFileName(filePath);
                _PreviewFolder = Path.GetDirectoryName(filePath);

                TBLOCK_PreviewCreated.Text = CommonStrings.ToDisplayDT(File.GetCreationTime(filePath));
                TBLOCK_PreviewFile.ToolTip = $"Folder: {_PreviewFolder}";
            }
            catch (Exception ex)
            {
                TBLOCK_PreviewFile.Text = "";
                TBLOCK_PreviewFile.ToolTip = null;
                _PreviewFolder = "";
                TBLOCK_PreviewCreated.Text = "";

                ModalDialogHandler.Instance.Show(MsgStr, $"Failed loading graphics file. Ex:{ex.Message}");
            }
        }

        private void BTN_BrowsePreview_OnClick(object sender, RoutedEventArgs e)
        {
            // A null Filter is passed as an empty string. When the dialog yields no path, OnLoad
            // is not raised.
            string graphFile = BrowseDlgHelper.GetFileOpen(Filter ?? "", LastDir);
            if (!string.IsNullOrEmpty(graphFile))
                OnLoad?.Invoke(graphFile);
        }

        private void BTN_PrevMulti_OnClick(object sender, RoutedEventArgs e)
        {
            LoadNextPrev(-10);
        }

        private void BTN_Prev_OnClick(object sender, RoutedEventArgs e)
        {
            LoadNextPrev(-1);
        }

        private void BTN_Next_OnClick(object sender, RoutedEventArgs e)
        {
            LoadNextPrev(1);
        }

        private void BTN_NextMulti_OnClick(object sender, RoutedEventArgs e)
        {
            LoadNextPrev(10);
        }

        /// <summary>
        /// Moves through the folder's matching files, sorted as chosen in CBOX_SortPreviewBy, by
        /// offset positions: ±1 or ±10 from the buttons.
        /// </summary>
        private void LoadNextPrev(int offset)
        {
            if (string.IsNullOrEmpty(TBLOCK_PreviewFile.Text))
                return;

            var folderFiles = Directory.EnumerateFiles(_PreviewFolder).Where(d => string.Equals(Path.GetExtension(d), FileExt, StringComparison.InvariantCultureIgnoreCase));
            IOrderedEnumerable<string> dirSortedFiles;
            // Combo index 0 sorts by name ascending, 1 by name descending, 2 by creation time
            // ascending and 3 by creation time descending. Any other index throws.
            switch (CBOX_SortPreviewBy.SelectedIndex)
            {
                case 0:
                    dirSortedFiles = folderFiles.OrderBy(filename => filename);
                    break;
                case 1:
                    dirSortedFiles = folderFiles.OrderByDescending(filename => filename);
                    break;
                case 2:
                    dirSortedFiles = folderFiles.OrderBy(filename => File.GetCreationTime(filename));
                    break;
                case 3:
                    dirSortedFiles = folderFiles.OrderByDescending(filename => File.GetCreationTime(filename));
                    break;
                default:
                    throw new ArgumentException("Invalid combo-box selection!");
            }

            var filesList = dirSortedFiles.ToList();
            // The current file is found by rebuilding its full path and matching the enumerated
            // paths exactly. If it is no longer in the folder, the method returns silently.
            int currFileIdx = filesList.IndexOf(_PreviewFolder + "\\" + TBLOCK_PreviewFile.Text);
            if (currFileIdx < 0)
                return;

            // The message appears only when already standing on the first or last file. A larger
            // jump that runs past an end is clamped below instead.
            if ((currFileIdx == 0 && offset < 0) || (currFileIdx == filesList.Count - 1 && offset > 0))
            {
                // Nothing to do, this is the last file in the directory after the sort.
                ModalDialogHandler.Instance.Show(MsgStr, $"Last file in directory reached");
                return;
            }

            // Example with 25 files, the current file at index 20 and offset 10: the result, 30,
            // is clamped to 24, the last file.
            int newFileIdx = currFileIdx + offset;
            if (newFileIdx < 0) newFileIdx = 0;
            else if (newFileIdx >= filesList.Count) newFileIdx = filesList.Count - 1;

            OnLoad?.Invoke(filesList[newFileIdx]);
        }
    }
}
