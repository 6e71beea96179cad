/*
 * Motion parameter editor for acceleration, deceleration, emergency deceleration, acceleration
 * factor, smoothing and an optional speed, which feeds its controls into a caller's list of
 * command-to-control bindings. RefreshSmoothData should run before AddToCommandsList, because it
 * fills the smooth combo, names the smoothing mnemonic and decides whether the jerk bindings from
 * the JerkHandler singleton are added. Smoothing state is shared with that singleton: download
 * suppression and error colouring go to both the local combo and the jerk mode control.
 * HandleSmoothError watches move replies and turns smoothing red on the UI thread.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using PCSuiteCommons;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;

namespace MotionLib
{
    /// <summary>
    /// Interaction logic for CommonCommands.xaml
    /// </summary>
    public partial class CommonCommands : UserControl
    {
        public bool HideSpeed
        {
            get { return _HideSpeed; }
            set
            {
                _HideSpeed = value;
                // The label control gets the same value, so its speed label follows the speed box
                // and units.
                CTRL_Labels.HideSpeed = value;
                SITB_Speed.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
                LBL_SpeedUnits.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Write-only layout switch: true hides the labels and scale rows and reduces the top
        /// margin from 5 to 0.
        /// </summary>
        public bool IsParamsOnly
        {
            set
            {
                CTRL_Labels.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
                SP_Scale.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
                double topMargin = value ? 0 : 5;
                SP_Main.Margin = new Thickness(0, topMargin, 0, 0);
            }
        }
        internal bool IsDownloadSmooth
        {
            set
            {
                // Both bindings are flagged together, so neither smoothing nor jerk mode is
                // downloaded while this is false.
                _SmoothArgs.DontDownload = !value;
                JerkHandler.Instance.JerkMode.DontDownload = !value;
            }
        }
        internal int SmoothValue { get { return CBOX_Smooth.SelectedIndex; } }
        //----------
        private bool _HideSpeed;
        private bool _JerkSupported;
        private readonly MsgToControlArgs _SmoothArgs;

        public CommonCommands()
        {
            InitializeComponent();
            // The mnemonic starts empty; RefreshSmoothData sets it once the controller's messages
            // are known.
            _SmoothArgs = new MsgToControlArgs("", CBOX_Smooth);
            BTN_ShowJerk.Click += (s, e) => JerkHandler.Instance.ShowModal();
        }
        internal void SetSmoothFG(bool isError)
        {
            CBOX_Smooth.Foreground = isError ? Commons.CLR_RedDark : Brushes.Black;
            JerkHandler.Instance.SetSmoothFG(isError);
        }
        internal void RefreshSmoothData()
        {
            _SmoothArgs.SetMessage(JerkHandler.GetSmoothMessage());
            JerkHandler.InitSmoothCombo(CBOX_Smooth);
            // Jerk settings are offered only when the controller's message table knows JerkMode.
            _JerkSupported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("JerkMode") != null;
            BTN_ShowJerk.Visibility = _JerkSupported ? Visibility.Visible : Visibility.Collapsed;
        }
        internal void AddToCommandsList(System.Collections.Generic.List<MsgToControlArgs> commands)
        {
            commands.Add(new MsgToControlArgs("Accel",     SITB_Accel));
            commands.Add(new MsgToControlArgs("Decel",     SITB_Decel));
            commands.Add(new MsgToControlArgs("EmrgDec",   SITB_EmrgDec));
            commands.Add(new MsgToControlArgs("AccelFact", SITB_AccelFact));
            commands.Add(_SmoothArgs);
            if (_JerkSupported) commands.AddRange(JerkHandler.Instance.Commands);
            if (!HideSpeed)     commands.Add(new MsgToControlArgs("Speed", SITB_Speed));
        }
        internal void HandleSmoothError(object sender, SimpleEvent_EventArgs e)
        {
            if ((sender is PTP.MoveAbsolute || sender is PTP.MoveRelative) == false) return;
            string[] tokens = e.Message.Split('=');
            // Expects a reply such as "XJerk=5": it must split on '=' into exactly two parts, and
            // the name without its first character must equal the current smoothing mnemonic.
            if (tokens.Length != 2 || tokens[0].Substring(1) != JerkHandler.GetSmoothMessage()) return;
            Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() => SetSmoothFG(true)));
        }
    }
}
