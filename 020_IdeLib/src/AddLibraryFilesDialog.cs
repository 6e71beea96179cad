/*
 * Hosts the library picker in a window placed relative to the main window. On Add it copies the
 * checked files into the project directory and closes, leaving the copied target paths in
 * CopiedFiles for the caller. A failed copy keeps the window open and shows the exception message
 * below the buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PCSuiteCommons;

namespace IdeLib
{
    public partial class AddLibraryFilesDialog
    {
        public List<string> CopiedFiles { get; private set; } = new List<string>();
        private readonly ProjectData _ProjectData;

        public AddLibraryFilesDialog(ProjectData projectData)
        {
            _ProjectData = projectData;

            InitializeComponent();
            Owner = Application.Current.MainWindow;

            // Runs once the window is loaded and places it at a fixed offset from the main
            // window's top-left corner.
            Loaded += (s, e) =>
            {
                Window i = Application.Current.MainWindow;
                if (i != null)
                {
                    Top = i.Top + 160;
                    Left = i.Left + 390;
                }
            };
            BTN_Add.Click += AddAndClose;
            BTN_Cancel.Click += (s, e) => { Close(); };
        }

        private void AddAndClose(object s, RoutedEventArgs e)
        {
            try
            {
                // An unset checkbox counts as no overwrite. CopiedFiles is replaced only when the
                // copy succeeds, so it stays empty when the window is cancelled.
                CopiedFiles = CTRL_LibFiles.CopyFilesToProjectDir(_ProjectData, CHECKB_Overwrite.IsChecked.GetValueOrDefault(false));
                Close();
            }
            catch(Exception ex)
            {
                TBLOCK_Error.Visibility = Visibility.Visible;
                TBLOCK_Error.Text = ex.Message;
            }
        }
    }
}
