/*
 * The motion column of one axis in the multi-axis views: the motion profile (CommonCommands),
 * the move fields (MoveParams) and either the point-to-point move buttons or the jog buttons.
 * Refresh and Apply carry the fields to and from the controller; the host hears of the end of
 * each through UploadEndedEvent / DownloadEndedEvent, and of a fault through ErrorEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using MotionLib.PTP;

namespace MotionLib.MultiAxes
{
    /// <summary>
    /// Drives one axis in either point-to-point or jog mode, chosen by SetPTP_or_Jog. Connect
    /// builds the command list from CommonCommands and MoveParams, gives it to DataControlsSync and
    /// uploads it. In point-to-point mode a finished download goes straight to DownloadEndedEvent,
    /// and PtpMotionHandler starts the moves. A jog button runs StartJog, which asks
    /// JogMotionHandler for its preliminary check. OnPrelimFinished then makes the speed's sign
    /// match the direction and downloads the profile. That download's end starts the jog, and
    /// OnBeginSent raises DownloadEndedEvent, so the host gets the same signal in both modes.
    /// </summary>
    public class AxisMotions : UserControl
    {
        public Action UploadEndedEvent { get; set; }
        public Action DownloadEndedEvent { get; set; }
        public Action<string> ErrorEvent { get; set; }
        /// <summary>
        /// A field was edited since the last Refresh or Apply.
        /// </summary>
        public bool DataChanged { get; private set; }

        private readonly CommonCommands _CommonCommands = new CommonCommands { IsParamsOnly = true };
        private readonly MoveParams _MoveParams = new MoveParams();
        private readonly MoveButtonsView _MoveButtons = new MoveButtonsView();
        private readonly ControlButtonsView _ControlButtons = new ControlButtonsView();
        /// <summary>
        /// Created in the constructor, because its change callback and end handlers refer to this
        /// instance.
        /// </summary>
        private readonly DataControlsSync _DataControlsSync;
        private readonly PtpMotionHandler _PtpMotionHandler;
        private readonly JogMotionHandler _JogMotionHandler = new JogMotionHandler();
        /// <summary>
        /// Reused across connections: Connect clears and refills it, so connecting again does not
        /// duplicate entries.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        /// <summary>
        /// Decides what the end of a download means (report it or start a jog); true matches the
        /// constructor's SetPTP_or_Jog(true).
        /// </summary>
        private bool _IsPtp = true;
        /// <summary>
        /// Keeps the direction from StartJog until the asynchronous preliminary reply arrives.
        /// </summary>
        private bool _JogForward;
        private string _Axis;

        /// <summary>
        /// Only forwards the letter to the buttons and the motion handler; it does not refresh, so
        /// set it before Connect, RefreshAll or ApplyAll, which all use it.
        /// </summary>
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                _ControlButtons.Axis = value;
                _PtpMotionHandler.Axis = value;
            }
        }

        public bool IsShowMotionButtons
        {
            set
            {
                // The move buttons need both this flag and point-to-point mode; e.g. true while
                // jogging still leaves them collapsed.
                _MoveButtons.Visibility = value && _IsPtp ? Visibility.Visible : Visibility.Collapsed;
                _ControlButtons.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public AxisMotions()
        {
            _DataControlsSync = new DataControlsSync("Multi axes motion", () => DataChanged = true);
            _DataControlsSync.UploadEndedEvent += (s, e) => { DataChanged = false; UploadEndedEvent?.Invoke(); };
            _DataControlsSync.DownloadEndedEvent += (s, e) =>
            {
                // Any finished download clears DataChanged, including the one a jog makes before
                // it starts.
                DataChanged = false;
                // A jog downloads its profile first and then starts the motion.
                if (_IsPtp)
                    DownloadEndedEvent?.Invoke();
                else
                    _JogMotionHandler.StartJogMotion(Axis);
            };
            // Only the message reaches the host; DataChanged stays as it was.
            _DataControlsSync.ErrorEvent += (s, e) => ErrorEvent?.Invoke(e.Message);

            _PtpMotionHandler = new PtpMotionHandler(_CommonCommands, _MoveButtons, _MoveParams, this);
            _PtpMotionHandler.OnMotionStarted += () => DownloadEndedEvent?.Invoke();
            _PtpMotionHandler.ErrorEvent += (s, e) => ErrorEvent?.Invoke(e.Message);

            // Runs through the Dispatcher because it reads and writes the speed box and starts the
            // sync.
            _JogMotionHandler.OnPrelimFinished += isReady => Dispatcher.Invoke(() =>
            {
                if (!isReady)
                {
                    ErrorEvent?.Invoke("The axis is in motion");
                    return;
                }
                // Examples: forward with speed -500 becomes 500; backward with 300 becomes -300.
                // StartJog has already rejected zero.
                if ((_JogForward && _CommonCommands.SITB_Speed.Value < 0) || (!_JogForward && _CommonCommands.SITB_Speed.Value > 0))
                    _CommonCommands.SITB_Speed.Value *= -1;
                // Sends the whole profile with the corrected speed; the DownloadEndedEvent handler
                // above then starts the jog, because _IsPtp is false.
                _DataControlsSync.StartDownloading(Axis);
            });
            _JogMotionHandler.OnBeginSent += () => DownloadEndedEvent?.Invoke();
            _JogMotionHandler.OnError += err => ErrorEvent?.Invoke(err);

            _ControlButtons.OnJogForward += () => StartJog(true);
            _ControlButtons.OnJogBackward += () => StartJog(false);

            StackPanel panel = new StackPanel();
            panel.Children.Add(_CommonCommands);
            panel.Children.Add(_MoveParams);
            panel.Children.Add(_MoveButtons);
            panel.Children.Add(_ControlButtons);
            Content = panel;
            SetPTP_or_Jog(true);
        }

        /// <summary>
        /// Shows the move buttons in point-to-point mode even if IsShowMotionButtons hid them
        /// earlier, so set that property after this call.
        /// </summary>
        public void SetPTP_or_Jog(bool isPtp)
        {
            _IsPtp = isPtp;
            _MoveParams.Visibility = isPtp ? Visibility.Visible : Visibility.Collapsed;
            _MoveButtons.Visibility = isPtp ? Visibility.Visible : Visibility.Collapsed;
            _ControlButtons.SetView(isPtp);
        }

        /// <summary>
        /// Copies the axis's current position (Pos) into target 1 or 2.
        /// </summary>
        public void SetTargetByController(int target)
        {
            APISendWrapper getPos = new APISendWrapper();
            getPos.ServiceEndedEvent += (s, e) =>
            {
                // An error or a non-integer reply leaves the target unchanged; any target other
                // than 1 writes Target 2. E.g. a reply of "12000" with target 1 sets Target 1 to
                // 12000.
                if (!e.IsError && int.TryParse(e.MsgReceived, out int pos))
                    Dispatcher.Invoke(() => (target == 1 ? _MoveParams.SITB_Target1 : _MoveParams.SITB_Target2).Value = pos);
            };
            getPos.SendMessage(Axis, "Pos");
        }

        public void Connect()
        {
            _CommonCommands.RefreshSmoothData();
            _Commands.Clear();
            _CommonCommands.AddToCommandsList(_Commands);
            // Rebuilt on each connect, because MoveParams.Commands adds the Targets entries only
            // when the connected controller lists "Targets".
            _Commands.AddRange(_MoveParams.Commands);
            _DataControlsSync.InitCommands(_Commands);
            RefreshAll();
        }

        public void Disconnect()
        {
            // Leaves DataChanged as it is.
            _DataControlsSync.ClearControls();
        }

        public void RefreshAll() => _DataControlsSync.StartUploading(Axis);

        public void ApplyAll() => _DataControlsSync.StartDownloading(Axis);

        private void StartJog(bool isForward)
        {
            // At zero speed the sign gives no direction, so no preliminary check is sent.
            if (_CommonCommands.SITB_Speed.Value == 0)
            {
                ErrorEvent?.Invoke("Can’t perform motion at zero speed.");
                return;
            }
            _JogForward = isForward;
            // The reply arrives through OnPrelimFinished; if it is not ready, the host gets "The
            // axis is in motion".
            _JogMotionHandler.GetJogMotionPrelim(Axis);
        }
    }
}
