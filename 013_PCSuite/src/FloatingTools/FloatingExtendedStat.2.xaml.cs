/*
 * Floating window that shows extended statuses for one axis by passing Connect, Disconnect and
 * axis changes to its CTRL_ExtStat control. _FloatingAxis reports axis changes through
 * SetAxisToControls, and closing only hides the window unless ForceClose asked for a real close.
 */
using System.ComponentModel;
using System.Windows;
using GeneralServices;
using GeneralServices.Interfaces;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingExtendedStat.xaml
    /// </summary>
    public partial class FloatingExtendedStat : IFloatingWindow
    {
        public const string WindowStr = "FloatingExtStat";
        public string WindowTitle { get { return WindowStr; } }
        public bool NotForSingleAxis { get { return false; } }
        private string _Axis;
        /// <summary>
        /// The setter uses _FloatingAxis, which is created in the constructor.
        /// </summary>
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }
        private readonly FloatingAxis _FloatingAxis;

        private bool _IsConnected;
        private bool _RealClose;

        public FloatingExtendedStat()
        {
            InitializeComponent();
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingExtStat_IsOnTop", false);

            Loaded += (s, e) =>
            {
                WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
            };
            
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = "Floating Window - Extended Statuses" + connectionName;
            // A hidden window with connectOnlyIfVisible set stays as it was.
            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
            {
                return;
            }
            // A repeated Connect is ignored, even for a different axis; changing axis needs
            // Disconnect first.
            if (_IsConnected)
            {
                return;
            }

            _FloatingAxis.Connect(axis);
            CTRL_ExtStat.Connect(axis);
            _IsConnected = true;
        }

        public void Disconnect()
        {
            if (!_IsConnected)
            {
                return;
            }
            _FloatingAxis.Clear();
            CTRL_ExtStat.Disconnect();
            _IsConnected = false;
        }

        public void ForceClose()
        {
            // Window position and the on-top choice are saved before the real close, and later
            // constructions read them back.
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingExtStat_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
            _RealClose = true;
            Close();
        }

        private void SetAxisToControls(string axis)
        {
            CTRL_ExtStat.Axis = axis;
        }

        /// <summary>
        /// Disconnects when connected; unless _RealClose is set, cancels the close and hides, so
        /// the same instance can be reused.
        /// </summary>
        private void FloatingExtStatWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_IsConnected)
            {
                Disconnect();
            }
            if (_RealClose)
            {
                return;
            }
            e.Cancel = true;
            Hide();
        }

        
    }
}
