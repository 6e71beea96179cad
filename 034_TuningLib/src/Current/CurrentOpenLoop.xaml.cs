using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using GeneralServices;
using SyvaZo;

namespace TuningLib.Current
{
    /// <summary>
    /// The current open-loop page: a fixed current at the commutation angle for a set time.
    /// CurrentHandler is its DataContext and sends the current itself (OpenLoopCurr) when the
    /// command starts, then stops it after SITB_StopAfter milliseconds.
    /// </summary>
    public partial class CurrentOpenLoop : UserControl
    {
        private bool _MaxErrOLSup;

        public CurrentOpenLoop()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the open-loop error limits only where the controller has them, and restores the
        /// current and the duration, which live in the settings, not in the controller.
        /// </summary>
        internal void Connect()
        {
            var mc = CommAPIWrapper.MessagesContainer;
            var olSup = mc.GetDataFromMnemonic("OpenLoopCurr") != null;
            TBLOCK_NotSupported.Visibility = olSup ? Visibility.Collapsed : Visibility.Visible;
            BTN_Apply.IsEnabled = olSup;

            _MaxErrOLSup = mc.AllMnemonicsHashLow.Contains("MaxPosErrOL".ToLower());
            var vis = _MaxErrOLSup ? Visibility.Visible : Visibility.Collapsed;
            TBLOCK_MaxPosErrOL.Visibility = SITB_MaxPosErrOL.Visibility = vis;
            TBLOCK_MaxVelErrOL.Visibility = SITB_MaxVelErrOL.Visibility = vis;

            SITB_OpenLoopCurr.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("Current_OpenLoopCurr", 0);
            SITB_StopAfter.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("Current_OpenLoopStopAfter", 1000);
            SITB_OpenLoopCurr.SetNormalForeground();
            SITB_StopAfter.SetNormalForeground();
        }

        internal void Disconnect()
        {
            SettingsHandler.Instance.SetSettingsData("Current_OpenLoopCurr", SITB_OpenLoopCurr.IsValid ? SITB_OpenLoopCurr.Text : "0");
            SettingsHandler.Instance.SetSettingsData("Current_OpenLoopStopAfter", SITB_StopAfter.IsValid ? SITB_StopAfter.Text : "1000");
            TBOX_ElectAngle.Text = "";
        }

        /// <summary>
        /// The page's controller parameters; call after Connect, which finds out whether the
        /// open-loop error limits exist.
        /// </summary>
        internal List<MsgToControlArgs> GetParams()
        {
            var res = new List<MsgToControlArgs>();
            if (_MaxErrOLSup)
            {
                res.Add(new MsgToControlArgs("MaxPosErrOL", SITB_MaxPosErrOL));
                res.Add(new MsgToControlArgs("MaxVelErrOL", SITB_MaxVelErrOL));
            }
            return res;
        }

        /// <summary>
        /// Read on the view's thread, since the send callbacks that ask for it run elsewhere.
        /// </summary>
        internal int GetOpenLoopCurr()
        {
            var res = 0;
            Dispatcher.Invoke(() => res = SITB_OpenLoopCurr.Value);
            return res;
        }
    }
}
