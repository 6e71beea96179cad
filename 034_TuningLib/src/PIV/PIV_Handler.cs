/*
 * Owns the pages of one PIV tool (main gains page, position, velocity and feed-forward filters,
 * scheduling and the motion command page) and runs connect, refresh and apply over all of them,
 * one page after the other, raising one end event when the last page is done.
 */
using System;
using System.Collections.Generic;
using GeneralComms;
using GeneralServices;
using DataRecLib.Models;
using MotionLib.PTP;
using StatusesLib;
using TuningLib.PIV.Gantry;
using TuningLib.PIV.Scheduling;

namespace TuningLib.PIV
{
    public class PIV_Handler : ISnapshotPage
    {
        public event SimpleEvent UploadEndedEvent, DownloadEndedEvent, ErrorEvent;

        /// <summary>
        /// These callbacks may be left null; each is invoked with ?. and skipped when unset.
        /// </summary>
        public Action<RecDataSetup> SetRecordingDataEvent { get; set; }
        public Action StartAutoRecordingEvent { get; set; }
        public Action StopRecordingEvent { get; set; }
        public Action ApplyCommandStarted { get; set; }
        public Action ApplyCommandEnded { get; set; }
        public Action RequestSnapshot { get; set; }

        public MainToolType.Types ToolType { get; }
        public IMainToolPIV MainTool { get; }
        public Filters PosFilters { get; } = new Filters(FilterTypes.Pos);
        public Filters VelFilters { get; } = new Filters(FilterTypes.Vel);
        public Filters FFFiltersAct { get; } = new Filters(FilterTypes.FFW);
        public SchedulingMain Scheduling { get; }
        public PointToPoint Command { get; } = new PointToPoint();

        public bool ExternalGraphicsEnabled { get; set; }
        public string EstimatedBW { get; private set; } = "";
        public string EstimatedBWToolTip { get; private set; } = "";

        /// <summary>
        /// True when any page, including Command, holds changes not yet uploaded or downloaded.
        /// </summary>
        public bool IsDataChanged => MainTool.IsDataChanged || PosFilters.IsDataChanged || VelFilters.IsDataChanged
                                     || FFFiltersAct.IsDataChanged || Scheduling.IsDataChanged || Command.IsDataChanged;

        private string _Axis;

        /// <summary>
        /// Setting Axis only renames every page; Connect assigns the field directly and also
        /// connects each page.
        /// </summary>
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                MainTool.Axis = value;
                PosFilters.Axis = value;
                VelFilters.Axis = value;
                FFFiltersAct.Axis = value;
                Scheduling.Axis = value;
                Command.Axis = value;
            }
        }

        /// <summary>Steps still to run in the current refresh or apply; null when idle.</summary>
        private Queue<Action> _Steps;
        private bool _IsApplying;

        public PIV_Handler(MainToolType.Types toolType)
        {
            ToolType = toolType;
            bool gantry = toolType == MainToolType.Types.Gantry || toolType == MainToolType.Types.FloatingGantry;
            // Gantry and FloatingGantry get a GantryMain; every other type gets a PIVMain.
            MainTool = gantry ? new GantryMain(toolType) : (IMainToolPIV)new PIVMain();
            if (MainTool is GantryMain gantryMain)
                gantryMain.BTN_SetDataRec.Command = new CommandSetDataRecSetup(this);
            // A scheduling mode change on the scheduling page is passed on to the main page.
            Scheduling = new SchedulingMain(toolType) { SchedulingModeChanged = index => MainTool.SetSchedulingMode(index) };

            // The main, filter and scheduling pages report into StepEnded and StepFailed. Command
            // is not subscribed, so it is not part of the queued sequence.
            MainTool.UploadEndedEvent += StepEnded;
            MainTool.DownloadEndedEvent += StepEnded;
            MainTool.ErrorEvent += StepFailed;
            foreach (var filters in new[] { PosFilters, VelFilters, FFFiltersAct })
            {
                filters.UploadEndedEvent += StepEnded;
                filters.DownloadEndedEvent += StepEnded;
                filters.ErrorEvent += StepFailed;
            }
            Scheduling.UploadEndedEvent += StepEnded;
            Scheduling.DownloadEndedEvent += StepEnded;
            Scheduling.ErrorEvent += StepFailed;
        }

        public void Connect(string axis)
        {
            _Axis = axis;
            MainTool.Connect(axis);
            PosFilters.Connect(axis);
            VelFilters.Connect(axis);
            FFFiltersAct.Connect(axis);
            Scheduling.Connect(axis);
            Command.Connect(axis);
        }

        public void Disconnect()
        {
            // Dropping the queue makes StepEnded ignore any end event that arrives after
            // disconnecting.
            _Steps = null;
            MainTool.Disconnect();
            PosFilters.Disconnect();
            VelFilters.Disconnect();
            FFFiltersAct.Disconnect();
            Scheduling.Disconnect();
            Command.Disconnect();
        }

        public void RefreshAll()
        {
            _IsApplying = false;
            // Steps run in the order main, position, velocity, feed-forward filters, then
            // scheduling. Command is refreshed on its own right after the first step starts, and
            // its end is not awaited.
            Run(MainTool.RefreshAll, PosFilters.RefreshAll, VelFilters.RefreshAll, FFFiltersAct.RefreshAll, Scheduling.RefreshAll);
            Command.RefreshAll();
        }

        /// <summary>
        /// Asks for a snapshot first, so the values before the apply can be restored from it.
        /// </summary>
        public void ApplyAll()
        {
            // The snapshot is requested before anything is applied, so it holds the values from
            // before the apply.
            RequestSnapshot?.Invoke();
            ApplyCommandStarted?.Invoke();
            _IsApplying = true;
            Run(MainTool.ApplyAll, PosFilters.ApplyAll, VelFilters.ApplyAll, FFFiltersAct.ApplyAll, Scheduling.ApplyAll);
            Command.ApplyAll();
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            MainTool.AppendSnapshotParams(p);
            PosFilters.AppendSnapshotParams(p);
            VelFilters.AppendSnapshotParams(p);
            FFFiltersAct.AppendSnapshotParams(p);
            Scheduling.AppendSnapshotParams(p);
            Command.AppendSnapshotParams(p);
        }

        public void SetEstimatedBW(string result, string tooltip)
        {
            EstimatedBW = result;
            EstimatedBWToolTip = tooltip;
        }

        /// <summary>
        /// Hands the gantry's predefined recording (linear axis) to the recorder.
        /// </summary>
        public void SetGantryDataRecSetup()
        {
            var setup = new PredefinedDataRecording(AutoDataRecTargets.Gantry.ToString()).GetPredefinedData(GantryAxes.LinearAxis(Axis), 0);
            if (setup != null)
                SetRecordingDataEvent?.Invoke(setup);
        }

        /// <summary>
        /// Starts the first step at once; each later step is started by StepEnded. An empty list
        /// would make Dequeue throw, and both callers pass five steps.
        /// </summary>
        private void Run(params Action[] steps)
        {
            _Steps = new Queue<Action>(steps);
            _Steps.Dequeue()();
        }

        private void StepEnded(object sender, SimpleEvent_EventArgs e)
        {
            // End events arriving with no run in progress, such as a page's own refresh, are
            // ignored.
            if (_Steps == null) return;
            if (_Steps.Count > 0)
            {
                _Steps.Dequeue()();
                return;
            }

            // The queue is cleared before the events are raised, so a handler may start a new run.
            _Steps = null;
            if (_IsApplying)
            {
                DownloadEndedEvent?.Invoke(this, e);
                ApplyCommandEnded?.Invoke();
            }
            else
                UploadEndedEvent?.Invoke(this, e);
        }

        private void StepFailed(object sender, SimpleEvent_EventArgs e)
        {
            // The mode is captured before the queue is cleared. ApplyCommandEnded then fires only
            // when a running apply failed, pairing it with the earlier ApplyCommandStarted.
            bool wasApplying = _Steps != null && _IsApplying;
            _Steps = null;
            // Forwards the failing page as sender rather than this handler. No UploadEndedEvent or
            // DownloadEndedEvent follows an error.
            ErrorEvent?.Invoke(sender, e);
            if (wasApplying)
                ApplyCommandEnded?.Invoke();
        }
    }
}
