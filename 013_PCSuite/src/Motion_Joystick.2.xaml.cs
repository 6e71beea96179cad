/*
 * Hosts a joystick settings page with two sub-pages, position and velocity, chosen by tab buttons,
 * and keeps both bound to the selected axis. The analog input that feeds the joystick is found
 * through an asynchronous AInMode query. A status handler then polls that input into a hidden text
 * box, and each text change is copied to both sub-pages. The tab choice is saved in settings and
 * restored at construction. Connect, AxisChanged and remote-unit reconnects all restart the same
 * query path.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using static SyvaZo.CommAPIWrapper;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Motion_Joystick.xaml
    /// </summary>
    public partial class Motion_Joystick : UserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus,ISnapshotPage
    {
        private readonly Joystick_Pos _JoystickPos = new Joystick_Pos();
        private readonly Joystick_Vel _JoystickVel = new Joystick_Vel();
        private GraphicViewerControl _GraphicViewerControl;
        private readonly StatusHandler _StatusHandler;
        /// <summary>
        /// Reused command list handed to the status handler; it is cleared and refilled each time
        /// the polled input changes, so it only ever holds one entry.
        /// </summary>
        private readonly List<MsgToControlArgs> _StatusCommands = new List<MsgToControlArgs>();
        private readonly GetAInModeIdxWithMode _GetAInMode = new GetAInModeIdxWithMode();
        private string _Axis;
        /// <summary>
        /// Created in code rather than in XAML; it receives the polled AInPort value from the
        /// status handler, and its TextChanged event forwards that value to both sub-pages.
        /// </summary>
        private readonly TextBox _TBOX_InPort = new TextBox();
        private bool _IsConnected;
        /// <summary>
        /// Settings key that stores the last chosen tab, so the page reopens on the same sub-page.
        /// </summary>
        private const string JoystickSubStr = "Joystick_SubTool";
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed=new FloatingDataRecUsedText();

        public Motion_Joystick()
        {
            InitializeComponent();

            _TBOX_InPort.TextChanged += TboxInPortOnTextChanged;

            _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
            _GetAInMode.OnDone += GotAInMode;

            TAB_Buttons.AddButton("Joystick Position");
            TAB_Buttons.AddButton("Joystick Velocity");
            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
            // Clicking the saved (or default) tab here raises TAB_Buttons_Clicked, so a sub-page
            // is in CC_Main before the control is shown.
            TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(JoystickSubStr, "Joystick Position"));

            // Re-reads the joystick input when the remote unit for this axis reconnects, but only
            // while the page is connected.
            CiInfoHandler.Instance.RemoteUnitConnectionStateChanged += (string port, bool _) =>{
                if (_IsConnected && port == _Axis)RefreshAInModeStatusHandler();
            };
        }

        public void Connect(string axis)
        {
            _Axis = axis;
            _JoystickPos.Connect(axis);
            _JoystickVel.Connect(axis);
            RefreshAInModeStatusHandler();
            // The flag is set after the refresh starts; GotAInMode checks it when it wires the
            // status handler.
            _IsConnected = true;
        }
       
        public void Disconnect()
        {
            _IsConnected = false;
            _StatusHandler.Disconnect(true);
            _JoystickPos.Disconnect();
            _JoystickVel.Disconnect();
        }

        public bool IsCanExitPage()
        {
            // Leaving is refused only when either sub-page has unsaved changes and the user does
            // not confirm.
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(MenuIcons.S_MotionJoy, "Are you sure you wish to lose your changes?", EDialogTheme.NoYes, "Yes", "No"))
            {
                return false;
            }
            return true;
        }

        public bool IsDataChanged()
        {
            return _JoystickPos.IsDataChanged ||_JoystickVel.IsDataChanged;
        }

        public bool IsAllowedConnected()
        {
            return true;
        }

        public bool DoShowCommunicationCombo()
        {
            return true;
        }

        public bool DoShowGeneralButtons()
        {
            return true;
        }

        public bool DoShowAxisCombo()
        {
            return true;
        }

        public void AxisChanged(string axis)
        {
            _Axis = axis;
            _StatusHandler.Axis = axis;
            _JoystickPos.Axis = axis;
            _JoystickVel.Axis = axis;
            RefreshAInModeStatusHandler();
        }

        public void ViewChanged(string newView)
        {
          
        }

        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (GraphicViewerControl) graphicViewerControl;
            // The shared recorder control is shown here until another page takes it through
            // ForfeitGraphicControl.
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }

        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
            {
                // While the recorder is in use elsewhere, a placeholder text control takes its
                // place.
                CC_DataRec.Content = _FloatingDataRecUsed;
            }
            else
            {
                CC_DataRec.Content = _GraphicViewerControl;
            }
        }

        public void ApplyAll()
        {
            // Only the sub-page currently shown is applied; the hidden one keeps its pending
            // edits.
            if (CC_Main.Content is Joystick_Pos)_JoystickPos.ApplyAll();
            else if (CC_Main.Content is Joystick_Vel)_JoystickVel.ApplyAll();
        }

        public void RefreshAll()
        {
            if (CC_Main.Content is Joystick_Pos)_JoystickPos.RefreshAll();
            else if (CC_Main.Content is Joystick_Vel)_JoystickVel.RefreshAll();
        }

        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            // Both sub-pages add their parameters, whichever one is visible.
            _JoystickPos.AppendSnapshotParams(p);
            _JoystickVel.AppendSnapshotParams(p);
        }

        private void RefreshAInModeStatusHandler()
        {

            // Stops any current polling before the input is looked up again.
            _StatusHandler.Disconnect(true);
            // A true result means the query has started and GotAInMode will finish the setup;
            // otherwise the code falls back to the input that matches the axis number.
            if (_GetAInMode.Start(_Axis, 5)) return;

            // Fallback input index: if ToAxisIdx returns 0, the polled command is AInPort[1].
            var inPort = NumbersHelper.ToAxisIdx(_Axis) + 1;
            _JoystickPos.SetInPortIndex(inPort.ToString());
            _JoystickVel.SetInPortIndex(inPort.ToString());

            _StatusCommands.Clear();
            _StatusCommands.Add(new MsgToControlArgs(string.Format("AInPort[{0}]",inPort), _TBOX_InPort));
            _StatusHandler.Connect(_Axis, _StatusCommands);
        }

        private void GotAInMode(int aInModeIdx, string error)
        {
            // Clears the index on both sub-pages first, so the failure paths below leave no stale
            // index showing.
            _JoystickPos.SetInPortIndex("");
            _JoystickVel.SetInPortIndex("");

            // On a master unit, the first character of the axis names the remote port; if that
            // port is down, the message is shown and nothing is polled.
            if (IdentityContainer.IsCiMaster && !CiInfoHandler.Instance.IsPortConnected(_Axis[0]))
            {
                SetInPort("Central-i remote unit disconnected", Commons.CLR_RedDark, null);
                return;
            }
            if (!string.IsNullOrEmpty(error))
            {
                SetInPort("Error reading AInMode", Commons.CLR_Blue, null);
                return;
            }
            // -1 means no AInMode entry names the joystick.
            if (aInModeIdx == -1)
            {
                SetInPort("Joystick isn't assigned at any AInMode", Commons.CLR_Blue, null);
                return;
            }

            string inPort;
            // Index 0 polls the plain AInPort command, with no bracket index and no index shown on
            // the sub-pages.
            if (aInModeIdx == 0)
            {
                inPort = "AInPort";
            }
            else
            {
                _JoystickPos.SetInPortIndex(aInModeIdx.ToString());
                _JoystickVel.SetInPortIndex(aInModeIdx.ToString());
                inPort = "AInPort" + "[" + aInModeIdx + "]";
            }

            // Runs on the UI thread; the _IsConnected check keeps a late reply from restarting
            // polling after Disconnect.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>{
                if (!_IsConnected) return;
                _StatusCommands.Clear();
                _StatusCommands.Add(new MsgToControlArgs(inPort, _TBOX_InPort));
                _StatusHandler.Connect(_Axis, _StatusCommands);
            }));
        }

        private void TboxInPortOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            // Passes the polled value on with a tooltip made from the hidden box's own tooltip
            // plus a fixed explanation.
            SetInPort(_TBOX_InPort.Text, Commons.CLR_Blue, _TBOX_InPort.ToolTip + " the value of the analog input that is defined as the Joystick input for this axis");
        }
        private void SetInPort(string text, System.Windows.Media.SolidColorBrush color, string tt)
        {
            _JoystickPos.SetInPortVal(text, color, tt);
            _JoystickVel.SetInPortVal(text, color, tt);
        }

        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            // Any tab text other than the position label selects the velocity page.
            if (e.Message == "Joystick Position")CC_Main.Content = _JoystickPos;
            else CC_Main.Content = _JoystickVel;
            SettingsHandler.Instance.SetSettingsData(JoystickSubStr, e.Message);
        }

       
    }
}
