/*
 * The point-to-point page of one axis: the motion profile (CommonCommands), the move fields
 * (MoveParams) and the move and control buttons. Refresh and Apply carry the fields to and from
 * the controller; the move buttons start absolute or relative moves through PtpMotionHandler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using GeneralServices;
using PCSuiteControls;

namespace MotionLib.PTP
{
    /// <summary>
    /// Gives one axis a point-to-point page that can be used only while it is idle. Each upload,
    /// download or move start disables the page, and Finish enables it again when the sync or the
    /// motion handler reports an end or an error. Connect rebuilds the command list and then sets
    /// Axis, and that setter starts the upload. Only a successful Finish clears IsDataChanged, so
    /// an error keeps the edits marked. Snapshots read the same command list.
    /// </summary>
    public class PointToPoint : UserControl, ISnapshotPage
    {
        public const string PtpStr = "Point to Point";

        /// <summary>
        /// Set by the sync's change callback; cleared by a successful Finish and by Disconnect.
        /// </summary>
        public bool IsDataChanged { get; private set; }

        /// <summary>
        /// Write-only: the host can hide the Refresh All and Apply All buttons.
        /// </summary>
        public Visibility ApplyCancelButtonsVisibility { set => _RefreshApply.Visibility = value; }

        private readonly CommonCommands _CommonCommands = new CommonCommands();
        private readonly MoveParams _MoveParams = new MoveParams();
        private readonly MoveButtonsView _MoveButtons = new MoveButtonsView();
        private readonly ControlButtonsView _ControlButtons = new ControlButtonsView();
        private readonly StackPanel _RefreshApply = new StackPanel { Orientation = Orientation.Horizontal };
        /// <summary>
        /// Holds the motion profile and the move panel; SetView switches its orientation.
        /// </summary>
        private readonly StackPanel _Main = new StackPanel { Orientation = Orientation.Horizontal };
        private readonly DataControlsSync _DataControlsSync;
        private readonly PtpMotionHandler _PtpMotionHandler;
        /// <summary>
        /// Filled in the constructor, so AppendSnapshotParams has entries before the first Connect;
        /// Connect clears and rebuilds it.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        private string _Axis;

        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                _ControlButtons.Axis = value;
                _PtpMotionHandler.Axis = value;
                // Each change of axis uploads at once; an empty axis makes RefreshAll do nothing.
                RefreshAll();
            }
        }

        public PointToPoint()
        {
            _DataControlsSync = new DataControlsSync(PtpStr, () => IsDataChanged = true);
            // Every upload or download end, successful or not, goes through Finish, so the page is
            // enabled again.
            _DataControlsSync.UploadEndedEvent += (s, e) => Finish(true);
            _DataControlsSync.DownloadEndedEvent += (s, e) => Finish(true);
            _DataControlsSync.ErrorEvent += (s, e) => Finish(false);

            _PtpMotionHandler = new PtpMotionHandler(_CommonCommands, _MoveButtons, _MoveParams, this);
            _PtpMotionHandler.OnMotionStarted += () => Finish(true);
            // Two handlers in order: CommonCommands handles the smoothing error first, then
            // Finish(false) enables the page without clearing IsDataChanged.
            _PtpMotionHandler.ErrorEvent += _CommonCommands.HandleSmoothError;
            _PtpMotionHandler.ErrorEvent += (s, e) => Finish(false);

            Button refresh = new Button { Content = "Refresh All", Width = 90, Margin = new Thickness(2) };
            Button apply = new Button { Content = "Apply All", Width = 90, Margin = new Thickness(2) };
            refresh.Click += (s, e) => RefreshAll();
            apply.Click += (s, e) => ApplyAll();
            _RefreshApply.Children.Add(refresh);
            _RefreshApply.Children.Add(apply);

            StackPanel moves = new StackPanel();
            moves.Children.Add(_MoveParams);
            moves.Children.Add(_MoveButtons);
            _Main.Children.Add(_CommonCommands);
            _Main.Children.Add(moves);

            StackPanel page = new StackPanel();
            page.Children.Add(_Main);
            page.Children.Add(_ControlButtons);
            page.Children.Add(_RefreshApply);
            Content = page;

            _ControlButtons.SetView(true);
            _CommonCommands.AddToCommandsList(_Commands);
            _Commands.AddRange(_MoveParams.Commands);
            // Stays disabled until the first Finish after a connection.
            IsEnabled = false;
        }

        /// <summary>
        /// Wide puts the move fields beside the motion profile; narrow puts them below it.
        /// </summary>
        public void SetView(bool isWide)
        {
            _Main.Orientation = isWide ? Orientation.Horizontal : Orientation.Vertical;
        }

        public void Connect(string axis)
        {
            _CommonCommands.RefreshSmoothData();
            _Commands.Clear();
            _CommonCommands.AddToCommandsList(_Commands);
            _Commands.AddRange(_MoveParams.Commands);
            _DataControlsSync.InitCommands(_Commands);
            // After InitCommands: setting Axis uploads those commands.
            Axis = axis;
        }

        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            // Edits are no longer marked, and the page stays disabled until the next connection's
            // refresh ends.
            IsDataChanged = false;
            IsEnabled = false;
        }

        public void RefreshAll()
        {
            // With no axis it returns without disabling the page, so nothing waits for a Finish.
            if (string.IsNullOrEmpty(Axis))
                return;
            IsEnabled = false;
            _DataControlsSync.StartUploading(Axis);
        }

        public void ApplyAll()
        {
            if (string.IsNullOrEmpty(Axis))
                return;
            IsEnabled = false;
            _DataControlsSync.StartDownloading(Axis);
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            // Uses the list from the last Connect, or from the constructor before any connection.
            p.AppendParams(_Commands);
        }

        private void Finish(bool isOk)
        {
            // The sync and motion callbacks may arrive off the UI thread, so the control's state
            // is changed through the Dispatcher.
            Dispatcher.Invoke(() =>
            {
                if (isOk)
                    IsDataChanged = false;
                IsEnabled = true;
            });
        }
    }
}
