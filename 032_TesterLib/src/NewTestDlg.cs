/*
 * A WPF dialog for choosing a new test type through radio buttons and, optionally, a reference
 * setup file. The constructor attaches it to the main window and collects the type buttons.
 * Checking a type enables the file panel. Create then builds TestDesc from the checked button's
 * Tag and clears IsCanceled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GeneralServices;
using QualaTix;
using TesterLib.Models;

namespace TesterLib
{
    public partial class NewTestDlg
    {
        #region Fields

        private readonly List<System.Windows.Controls.RadioButton> _Types;

        #endregion // Fields

        #region const

        /// <summary>
        /// Filter string for the file-open dialog: display text, then pattern.
        /// </summary>
        public const string TestFile = "Tester setup file|*.atf";

        #endregion // const

        #region public

        public string RefFile { get; private set; }

        public TestDescriptionBase TestDesc { get; private set; }

        /// <summary>
        /// Starts true, so every way of closing except Create reports cancellation.
        /// </summary>
        public bool IsCanceled { get; private set; } = true;

        #endregion // public

        #region Ctor

        public NewTestDlg()
        {
            InitializeComponent();
            
            Owner = Application.Current.MainWindow;
            // Places the dialog 100 units below and right of the main window's top-left corner.
            Top = Application.Current.MainWindow.Top + 100;
            Left = Application.Current.MainWindow.Left + 100;

            _Types = new List<System.Windows.Controls.RadioButton>
            {
                RB_PTP, RB_Jitter, RB_Ident,RB_ConstVelRipple
            };
        }

        #endregion // Ctor

        #region Event handlers

        private void RB_Test_OnChecked(object sender, RoutedEventArgs e)
        {
            TBLOCK_Please.Visibility = Visibility.Collapsed;
            SP_File.IsEnabled = true;
        }

        private void BTN_BrowseRefFile_OnClick(object sender, RoutedEventArgs e)
        {
            RefFile = BrowseDlgHelper.GetFileOpen(TestFile, "Test_RefOpenFile_BrowseFolder");
            TBOX_RefFile.Text = RefFile;
        }

        private void BTN_Create_OnClick(object sender, RoutedEventArgs e)
        {
            // First throws if no listed button is checked; each Tag must hold the description's
            // XML name as a string.
            object selectedTag = _Types.First(d => d.IsChecked == true).Tag;
            TestDesc = TestDescriptionBase.DescriptionByXmlName((string)selectedTag);
            IsCanceled = false;
            Close();
        }

        private void BTN_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion // Event handlers
    }
}
