/*
 * Hosts a data logger control in a floating window. When the user closes the window it is hidden
 * instead, so logging can keep running in the background. Only ForceClose lets the close go
 * through: it sets _RealClose before calling Close. It also saves the window position and the
 * stay-on-top choice under keys built from WindowStr, and the constructor reads them back under
 * the same keys.
 */
using System.Windows;
using System.Windows.Controls;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using ZedGraph;

namespace PCSuite.FloatingTools
{
    public partial class FloatingSlowLogger : Window, IFloatingWindow
    {
        public const string WindowStr = "FloatingSlowDataLogger";
        public string WindowTitle => WindowStr;
        public bool NotForSingleAxis => false;

        public FloatingSlowLogger()
        {
            InitializeComponent();

            _Logger = new DataRecLib.DataLogger.LoggerControl(this);
            CC_Main.Content = _Logger;
            CHECKB_StayOnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowStr + "_IsOnTop", false);
            // The position is restored on Loaded, once the window exists on screen, using the same
            // key that ForceClose saves under.
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowStr);
        }

        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                _Logger.Axis = value;
            }
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = "Data Logger" + connectionName;
            // Sets the field rather than the Axis property, so the logger gets the axis only
            // through its own Connect call below.
            _Axis = axis;
            _Logger.Connect(axis);
        }

        public string IsCanClose() => _Logger.IsCanClose();

        public void Disconnect()
            => _Logger.Disconnect();

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData(WindowStr + "_IsOnTop",
                (CHECKB_StayOnTop.IsChecked == true).ToString());
            _RealClose = true;
            Close();
        }

        private void FloatingWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A forced close skips all handling so that Close actually completes.
            if (_RealClose) return;
            // A running logger is left connected so recording continues while the window is
            // hidden; an idle one is disconnected.
            if (_Logger.LoggerOn)
            {
                MessageBox.Show("Logging still running.\nReopen the floating window to stop/manage logged data", "Data Logger");
            }
            else
            {
                Disconnect();
            }

            // Every user close is cancelled and turned into a hide, so the same instance and its
            // logged data survive to be shown again.
            e.Cancel = true;
            Hide();
        }

        #region Params
        private readonly DataRecLib.DataLogger.LoggerControl _Logger;
        private bool _RealClose;
        private string _Axis;
        #endregion Params
    }
}
