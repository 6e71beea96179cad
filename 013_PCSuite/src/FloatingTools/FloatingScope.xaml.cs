/*
 * Shows a ScopeControl as the window's content, connects it to an axis and keeps it across closes.
 * When the user closes the window, the scope is asked whether it may stop. An error text keeps the
 * window open and is passed to the scope; otherwise the scope is disconnected and the window
 * hidden. ForceClose saves the position and the on-top setting, then closes for real.
 */
using System;
using System.ComponentModel;
using DataRecLib.Scope;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingScope.xaml
    /// </summary>
    public partial class FloatingScope : StyledWindow, IFloatingWindow, IModalDlgOwnerWnd
    {
        public const string WindowStr = "FloatingScope";
        public System.Windows.Thickness ModalDialogMargin => WindowPositionHelper.MarginScope(this.WindowState);

        #region vars

        private readonly ScopeControl _Scope;

        private bool _RealClose;

        #endregion

        #region properties

        public string WindowTitle => WindowStr;

        public bool NotForSingleAxis => false;

        public string Axis { get; set; }

        #endregion

        public FloatingScope()
        {
            InitializeComponent();
            _Scope = new ScopeControl(false);
            this.CC_Main.Content = _Scope;

            // load settings
            CHECKB_StayOnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingScope_IsOnTop");

            this.Loaded += (s, e) =>
            {
                WindowPositionHelper.RestoreWindowPosition(this, WindowStr);
            };
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // There is no connected or visibility check here, so every call passes the axis to the
            // scope again; connectionName is appended to Local.Scope with no separator.
            this.Title = Local.Scope + connectionName;
            Axis = axis;
            _Scope.Connect(axis);
        }

        /// <summary>
        /// Returns an error text; null or empty means the scope may close.
        /// </summary>
        public string IsCanClose()
        {
            return _Scope.IsCanClose();
        }

        public void Disconnect()
        {
            _Scope.Disconnect();
        }

        /// <summary>
        /// is called on main close - actually closes floating window
        /// makes sure all our state effects (eg settings) works
        /// </summary>
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingScope_IsOnTop", CHECKB_StayOnTop.IsChecked.GetValueOrDefault().ToString());
            _RealClose = true;
            this.Close();
        }

        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_RealClose) return;

            var errorStr = IsCanClose();
            if (!String.IsNullOrEmpty(errorStr))
            {
                _Scope.OnError(errorStr);
                e.Cancel = true;
            }
            else
            {
                // Disconnecting before hiding leaves the scope without a connection while hidden,
                // so the next Connect must run before it shows data again.
                Disconnect();
                e.Cancel = true;
                Hide();
            }
        }
    }
}
