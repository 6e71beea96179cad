/*
 * The main page of the generic PIV tool: the position and velocity loop gains and the
 * feed-forwards of one axis, uploaded and downloaded through a DataControlsSync.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;

namespace TuningLib.PIV
{
    public class PIVMain : StyledUserControl, IMainToolPIV
    {
        public event SimpleEvent UploadEndedEvent, DownloadEndedEvent, ErrorEvent;

        /// <summary>
        /// Each name serves as both the row label and the command name given to MsgToControlArgs.
        /// The array order sets the row order.
        /// </summary>
        private static readonly string[] Gains = { "PosGain", "VelGain", "VelKi", "AccFFW", "VelFFW" };

        /// <summary>
        /// Filled in the constructor with one entry per gain. The same list is handed to the sync
        /// on Connect and to snapshots.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        private readonly DataControlsSync _DataControlsSync;
        private readonly APISendWrapper _SendCommand = new APISendWrapper(true);
        private readonly StackPanel _Buttons = new StackPanel { Orientation = Orientation.Horizontal };

        /// <summary>
        /// Both setters drive the same motor button panel, one with a Visibility value and one with
        /// a bool.
        /// </summary>
        public Visibility ButtonsVisibility { set => _Buttons.Visibility = value; }
        public bool ButtonsVisible { set => _Buttons.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        /// <summary>
        /// Set by the sync's change callback. Cleared when an upload or download ends, and on
        /// Disconnect.
        /// </summary>
        public bool IsDataChanged { get; private set; }
        public string Axis { get; set; }

        public PIVMain()
        {
            var page = new StackPanel { Margin = new Thickness(5) };
            foreach (var gain in Gains)
            {
                var box = new SmartIntTextBox { Width = 100 };
                var row = new StackPanel { Orientation = Orientation.Horizontal };
                row.Children.Add(new Label { Content = gain, Width = 100 });
                row.Children.Add(box);
                page.Children.Add(row);
                _Commands.Add(new MsgToControlArgs(gain, box));
            }

            var motorOn = new Button { Content = "Motor On", Width = 90, Margin = new Thickness(2) };
            var motorOff = new Button { Content = "Motor Off", Width = 90, Margin = new Thickness(2) };
            motorOn.Click += (s, e) => MotorOn();
            motorOff.Click += (s, e) => MotorOff();
            _Buttons.Children.Add(motorOn);
            _Buttons.Children.Add(motorOff);
            page.Children.Add(_Buttons);
            Content = page;

            // The callback fires when a bound box changes, marking the page as changed.
            _DataControlsSync = new DataControlsSync("PIV", () => IsDataChanged = true);
            // The flag is cleared before forwarding, so a handler of the end event sees the page
            // as unchanged.
            _DataControlsSync.UploadEndedEvent += (s, e) => { IsDataChanged = false; UploadEndedEvent?.Invoke(this, e); };
            _DataControlsSync.DownloadEndedEvent += (s, e) => { IsDataChanged = false; DownloadEndedEvent?.Invoke(this, e); };
            // Errors from the sync and from the motor commands both reach callers through the one
            // ErrorEvent, with this page as sender.
            _DataControlsSync.ErrorEvent += (s, e) => ErrorEvent?.Invoke(this, e);
            _SendCommand.ErrorEvent += (s, e) => ErrorEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Sets the axis used by later refresh, apply and motor commands, then hands the gain
        /// commands to the sync.
        /// </summary>
        public void Connect(string axis)
        {
            Axis = axis;
            _DataControlsSync.InitCommands(_Commands);
        }

        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            IsDataChanged = false;
        }

        /// <summary>
        /// Refresh starts an upload and apply a download for the current Axis. Each finishes
        /// through UploadEndedEvent or DownloadEndedEvent, or fails through ErrorEvent.
        /// </summary>
        public void RefreshAll() => _DataControlsSync.StartUploading(Axis);

        public void ApplyAll() => _DataControlsSync.StartDownloading(Axis);

        public void SetSchedulingMode(int index)
        {
        }

        /// <summary>
        /// Sent as a text assignment to the current Axis; failures surface as ErrorEvent.
        /// </summary>
        public void MotorOn() => _SendCommand.SendMessage(Axis, "MotorOn=1");

        public void MotorOff() => _SendCommand.SendMessage(Axis, "MotorOn=0");

        /// <summary>
        /// Adds the same gain commands the page uploads and downloads.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p) => p.AppendParams(_Commands);
    }
}
