/*
 * A small modal-style window that edits a name: the constructor fills the text box, and the
 * buttons record the choice in IsOk before closing. Closing by any other route leaves IsOk at
 * false, so false also means "cancelled".
 */
using System.Windows;
using System.Windows.Controls;

namespace IdeLib
{
    /// <summary> Interaction logic for RenameDialog.xaml </summary>
    public partial class RenameDialog : Window
    {
        #region Properties

        public bool IsOk { get; set; }
        #endregion

        #region Constructor

        public RenameDialog(string projectName)
        {
            InitializeComponent();
            TBOX_Name.Text = projectName;

            Owner = Application.Current.MainWindow;
            // Placement is done in Loaded because the window uses manual startup location; it is
            // offset 50 units down and right of the main window.
            this.Loaded += (sender, args) =>
            {
                TBOX_Name.Focus();

                var owner = Application.Current.MainWindow;
                if (owner == null)
                    return;

                Top = owner.Top + 50;
                Left = owner.Left + 50;
            };
        }

        #endregion // Constructor

        #region Events handlers

        private void BTN_OK_Click(object sender, RoutedEventArgs e)
        {
            IsOk = true;
            Close();
        }

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            IsOk = false;
            Close();
        }

        #endregion // Events handlers
    }
}
