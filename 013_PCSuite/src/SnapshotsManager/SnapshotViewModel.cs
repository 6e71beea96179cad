/*
 * Drives the snapshot feature for the active tool page. It reads the page's parameter list from
 * the controller into a named snapshot for the current axis, and writes a selected snapshot back.
 * Per-tool ToolSnapshots are kept in a dictionary and switched by SetActiveTool, then given their
 * default parameters on Connect or ConnectActiveTool. Every controller exchange goes through a
 * BulkSender whose OnDone handler runs the next step: a write may first read MotorOn and
 * MotionStat, then read back the restricted parameters, and only then send the values. The
 * _InProgress flag allows one read or write in flight at a time.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuite.HelperClasses;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace PCSuite.SnapshotsManager
{
    /// <summary>
    /// Serves as the DataContext for both the snapshot manager window and the snapshot name prompt.
    /// </summary>
    public class SnapshotViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Localized snapshot names. SaveSnapshotAs refuses AutoSave and AutoSaveOnLoad, and
        /// SetAxis uses AutoSaveOnAxis.
        /// </summary>
        private static readonly string AutoSave = Local.AutoSave;
        private static readonly string AutoSaveOnLoad = Local.AutoSaveOnLoad;
        private static readonly string AutoSaveOnAxis = Local.AutoSaveOnAxis;

        private bool _SnapshotSupported;
        private bool _Connected;
        private string _Axis;
        private string _AxisTxt;
        private string _NewSnapshotName;
        private string _ReadingSnapshotName;
        private ToolSnapshots _ToolSnaps;
        private string _ToolNote;
        /// <summary>
        /// Holds one ToolSnapshots per tool, keyed by the tool's Description.Name. Entries are
        /// created in SetActiveTool and never removed, so snapshots survive switching between
        /// tools.
        /// </summary>
        private readonly Dictionary<string, ToolSnapshots> _ToolsSnaps = new Dictionary<string, ToolSnapshots>();
        /// <summary>
        /// Each sender carries one kind of exchange. Its OnDone handler, wired in the constructor,
        /// is the next step of that flow.
        /// </summary>
        private readonly BulkSender _ReadParams = new BulkSender(true);
        private readonly BulkSender _WriteParams = new BulkSender(true);
        private readonly BulkSender _GetPrereqs = new BulkSender(true);
        private readonly BulkSender _GetCompare = new BulkSender(true);
        /// <summary>
        /// Order matters: GotPrereqs reads results[0] as the motor-on state and results[1] as the
        /// motion state.
        /// </summary>
        private readonly List<string> _PrereqParams = new List<string>() { "MotorOn", "MotionStat" };
        private ToolContainer _CurrentTool;
        private SnapshotWnd _SnapshotWnd;
        internal static HashSet<Key> Shortcuts { get; } = new HashSet<Key>() { Key.F6, Key.F7, Key.F8 };
        /// <summary>
        /// Set when a read or write starts, and cleared by the completion handlers or on an error.
        /// A request that arrives in between is dropped without notice by ReadSnapshot and
        /// WriteSnapshot.
        /// </summary>
        private bool _InProgress;
        private readonly MainWindow _PcSuiteWnd;
        private const string WndStr = "SnapshotsWnidow";
        private const string MgeStr = "Snapshot Manager";


        public bool SnapshotSupported
        {
            get => _SnapshotSupported;
            private set { _SnapshotSupported = value; OnPropertyChanged(nameof(SnapshotSupported)); }
        }
        public bool Connected
        {
            get => _Connected;
            set { _Connected = value; OnPropertyChanged(nameof(Connected)); }
        }
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                OnPropertyChanged(nameof(Axis));
                // Switches the shown snapshot list to the one for the new axis, creating it on
                // first use.
                ToolSnaps?.SetAxis(value);
            }
        }
        public string AxisTxt
        {
            get => _AxisTxt;
            set { _AxisTxt = value; OnPropertyChanged(nameof(AxisTxt)); }
        }
        public string NewSnapshotName
        {
            get => _NewSnapshotName;
            set { _NewSnapshotName = value; OnPropertyChanged(nameof(NewSnapshotName)); }
        }
        public ToolSnapshots ToolSnaps
        {
            get => _ToolSnaps;
            set { _ToolSnaps = value; OnPropertyChanged(nameof(ToolSnaps)); }
        }
        public string ToolNote
        {
            get => _ToolNote;
            // ToolNoteVisible has no notifying setter of its own, so its change is raised here
            // together with ToolNote.
            set { _ToolNote = value; ToolNoteVisible = !string.IsNullOrEmpty(value); OnPropertyChanged(nameof(ToolNote)); OnPropertyChanged(nameof(ToolNoteVisible)); }
        }
        public bool ToolNoteVisible { get; set; }

        public ICommand SaveCmd { get; }
        public ICommand SaveAsCmd { get; }
        public ICommand ShowCmd { get; }
        public ICommand LoadCmd { get; }
        public ICommand DeleteCmd { get; }
        public ICommand PrevCmd { get; }
        public ICommand NextCmd { get; }




        internal SnapshotViewModel(MainWindow pcSuiteWnd)
        {
            _PcSuiteWnd = pcSuiteWnd;
            SaveCmd = new CommandSave(this);
            SaveAsCmd = new CommandSaveAs(this);
            ShowCmd = new CommandShow(this);
            LoadCmd = new CommandLoad(this);
            DeleteCmd = new CommandDelete(this);
            PrevCmd = new CommandPrev(this);
            NextCmd = new CommandNext(this);

            _ReadParams.OnDone += DoneReading;
            _WriteParams.OnDone += DoneWriting;
            _GetPrereqs.OnDone += GotPrereqs;
            _GetCompare.OnDone += GotCompare;
        }

        /// <summary>
        /// Must run after SetActiveTool, which sets _CurrentTool and creates the dictionary entry
        /// indexed here. Default parameters are captured before Axis is set, and the auto snapshot
        /// is taken last so it reads the new axis.
        /// </summary>
        internal void Connect(string axis)
        {
            // IsCiMaster selects the wording of the axis selector label.
            AxisTxt = CommAPIWrapper.IdentityContainer.IsCiMaster ? "port" : "axis";
            Connected = true;
            ISnapshotPage isp = _CurrentTool.Tool as ISnapshotPage;
            if (isp != null)
            {
                _ToolsSnaps[_CurrentTool.Description.Name].SetDefaultParams(isp);
            }

            Axis = axis;
            if (isp != null)
            {
                ReadAutoSnapshot();
            }
        }

        /// <summary>
        /// Unlike Connect, this does not refresh the default parameters. It only retargets the
        /// per-axis list and reads a fresh snapshot.
        /// </summary>
        internal void SetAxis(string axis)
        {
            Axis = axis;
            if (SnapshotSupported)
            {
                ReadSnapshot(AutoSaveOnAxis); // Although not exactly an Auto-Save, to Test as quickly as possible it's actually better if we keep the Axis up to date.. and it's not like the operation is time consuming anyway.
            }
        }

        /// <summary>
        /// A tool that is not an ISnapshotPage closes the manager window and leaves ToolSnaps null.
        /// A tool seen for the first time while disconnected starts on axis "A"; while connected it
        /// starts on the current Axis, e.g. "B".
        /// </summary>
        internal void SetActiveTool(ToolContainer tc)
        {
            _CurrentTool = tc;
            SnapshotSupported = tc.Tool is ISnapshotPage;
            if (!SnapshotSupported)
            {
                _SnapshotWnd?.Close();
                ToolSnaps = null;
            }
            else
            {
                string key = tc.Description.Name;
                if (!_ToolsSnaps.ContainsKey(key))
                {
                    ToolSnapshots ts = new ToolSnapshots(key);
                    ts.SetAxis(Connected ? Axis : "A");
                    _ToolsSnaps.Add(key, ts);
                }
                ToolSnaps = _ToolsSnaps[key];
            }
        }

        /// <summary>
        /// Expects SetActiveTool to have run for the same tool, since ToolSnaps is used here
        /// without a lookup.
        /// </summary>
        internal void ConnectActiveTool(ToolContainer tc)
        {
            if (!(tc.Tool is ISnapshotPage isp))
            {
                return;
            }
            ToolSnaps.SetDefaultParams(isp);
            ToolSnaps.SetAxis(Axis);
            ReadAutoSnapshot();
        }
        /// <summary>
        /// Nothing happens while the controller is disconnected. Each key honours its command's
        /// CanExecute, so a shortcut can do no more than the matching button.
        /// </summary>
        internal void HandleShortcut(Key key)
        {
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                return;
            }

            switch (key)
            {
                case Key.F6:
                    if (SaveCmd.CanExecute(null))
                    {
                        SaveCmd.Execute(null);
                    }
                    break;
                case Key.F7:
                    if (SaveAsCmd.CanExecute(null))
                    {
                        SaveAsCmd.Execute(null);
                    }
                    break;
                case Key.F8:
                    if (ShowCmd.CanExecute(null))
                    {
                        ShowCmd.Execute(null);
                    }
                    break;
            }
        }

        /// <summary>
        /// Keeps every tool entry and its default parameters but empties the snapshots of all axes,
        /// so the next connection starts with no snapshots.
        /// </summary>
        internal void Disconnect()
        {
            Connected = false;
            _SnapshotWnd?.Close();
            foreach (KeyValuePair<string, ToolSnapshots> kvp in _ToolsSnaps)
            {
                kvp.Value.Clear();
            }
        }

        internal void SaveSnapshot()
        {
            ReadSnapshot(AutoSave);
        }

        /// <summary>
        /// Uses a fixed name that, unlike in SaveSnapshotAs, is not checked against existing names.
        /// </summary>
        internal void SaveSnapshotAutoTune()
        {
            ReadSnapshot(@"pre-Auto-Tune");
        }

        /// <summary>
        /// NewSnapshotName is cleared first so the prompt, which uses this view model as
        /// DataContext, starts empty. The prompt is placed 100 and 400 pixels from the main
        /// window's top-left corner.
        /// </summary>
        internal void SaveSnapshotAs()
        {
            NewSnapshotName = "";
            SnapshotNameWnd nw = new SnapshotNameWnd()
            {
                DataContext = this,
                Left = _PcSuiteWnd.Left + 100, 
                Top = _PcSuiteWnd.Top + 400
            };
            // Validation runs once the modal prompt closes. A canceled prompt, an empty name, a
            // reserved name, or a name already on the current axis (compared with EqualsOIC) stops
            // with a message. Only a name that passes every check starts the read.
            nw.Closed += (s, e) =>
            {
                if (nw.Canceled)
                {
                    return;
                }
                if (string.IsNullOrEmpty(NewSnapshotName))
                {
                    ModalDialogHandler.Instance.Show(MgeStr, Local.SnapshotNameEmptyError);
                    return;
                }
                if (NewSnapshotName.EqualsOIC(AutoSave) || NewSnapshotName.EqualsOIC(AutoSaveOnLoad))
                {
                    ModalDialogHandler.Instance.Show(MgeStr, Local.Format(Local.SnapshotNameReservedError, NewSnapshotName));
                    return;
                }
                if (ToolSnaps.AxisSnaps.Snapshots.Any(d => d.Name.EqualsOIC(NewSnapshotName)))
                {
                    ModalDialogHandler.Instance.Show(MgeStr, Local.Format(Local.SnapshotNameExistsError, NewSnapshotName));
                    return;
                }
                ReadSnapshot(NewSnapshotName);
            };
            nw.ShowDialog();
        }

        /// <summary>
        /// Keeps a single manager window. The Closed handler nulls the field so the next call
        /// builds a new window, and a call while the window is open only restores it from
        /// minimized. Its position is saved on Closing and restored right after Show.
        /// </summary>
        internal void ShowManager()
        {
            if (_SnapshotWnd == null)
            {
                _SnapshotWnd = new SnapshotWnd()
                {
                    DataContext = this
                };
                _SnapshotWnd.Closing += (s, e) =>
                {
                    WindowPositionHelper.SaveWindowPosition(_SnapshotWnd, WndStr);
                };
                _SnapshotWnd.Closed += (s, e) =>
                {
                    _SnapshotWnd = null;
                };
                _SnapshotWnd.Show();
                WindowPositionHelper.RestoreWindowPosition(_SnapshotWnd, WndStr, null);
            }
            else
            {
                _SnapshotWnd.WindowState = System.Windows.WindowState.Normal;
            }
        }

        /// <summary>
        /// Restores the selected snapshot of the current axis. Unsaved edits on the page need a Yes
        /// in the confirm dialog. When the tool has restricted parameters, the controller state is
        /// read first and the flow continues in GotPrereqs; otherwise the values are written at
        /// once.
        /// </summary>
        internal void WriteSnapshot()
        {
            if (_InProgress)
            {
                return;
            }

            if (_CurrentTool.BaseInterface.IsDataChanged() && !ModalDialogHandler.Instance.Show(MgeStr, Local.Confirm_OverwriteChanges, default, Local.Yes, Local.Cancel))
            {
                return;
            }

            _InProgress = true;

            if (ToolSnaps.RequireCheck)
            {
                // Each prerequisite is prefixed with the axis, e.g. Axis "A" gives "AMotorOn" and
                // "AMotionStat".
                _GetPrereqs.Send(_PrereqParams.Select(d => Axis + d).ToList());
            }
            else
            {
                ContinueWriteParams();
            }
        }
        /// <summary>
        /// Any reply other than "0" counts as true, and motion is only checked when the motor is
        /// on. Motor on and moving collects both restricted lists, motor on and stopped collects
        /// only MotorOnParams, and motor off collects none and writes at once. The collected
        /// parameters are read from the controller for GotCompare.
        /// </summary>
        private void GotPrereqs(List<SyvaZoEventArgs> results, string state)
        {
            if (!CheckStateShowErrIfBad(state))
            {
                return;
            }

            List<string> mn = new List<string>();
            if (results[0].MsgReceived != "0")
            {
                mn.AddRange(ToolSnaps.MotorOnParams);
                if (results[1].MsgReceived != "0")
                {
                    mn.AddRange(ToolSnaps.InMotionParams);
                }
            }
            if (mn.Count > 0)
            {
                _GetCompare.Send(mn.Select(d => Axis + d).ToList());
            }
            else
            {
                ContinueWriteParams();
            }
        }

        /// <summary>
        /// A null result stops the write and clears _InProgress. In that case mnem names the
        /// blocking parameter, and whether it is in MotorOnParams chooses between the motor-on and
        /// in-motion wording.
        /// </summary>
        private void GotCompare(List<SyvaZoEventArgs> results, string state)
        {
            if (!CheckStateShowErrIfBad(state))
            {
                return;
            }

            string mnem;
            List<string> writeParams = ToolSnaps.AxisSnaps.SelectedSnap.GetWriteParamsIfNotDiff(results, out mnem);
            if (writeParams is null)
            {
                _InProgress = false;
                bool isMotorOn = ToolSnaps.MotorOnParams.Contains(mnem);
                string condition = isMotorOn ? Local.MotorOn : Local.InMotion;
                string action = isMotorOn ? Local.TurnMotorOff : Local.StopMotion;
                ModalDialogHandler.Instance.Show(MgeStr, Local.Format(Local.CannotApplySnapshotError, mnem, condition, action));
                return;
            }
            if (ToolSnaps.RequireCalcFilt)
            {
                writeParams.Add(Axis + "CalcFilters");
            }
            _PcSuiteWnd.StartSnapshotOperation();
            _WriteParams.Send(writeParams);
        }

        /// <summary>
        /// Starts the progress display and sends the snapshot's values. CalcFilters is appended
        /// after them when the tool's parameters include a filter setting, e.g. "BCalcFilters" on
        /// axis B.
        /// </summary>
        private void ContinueWriteParams()
        {
            _PcSuiteWnd.StartSnapshotOperation();
            List<string> writeParams = ToolSnaps.AxisSnaps.SelectedSnap.GetWriteParams();
            if (ToolSnaps.RequireCalcFilt)
            {
                writeParams.Add(Axis + "CalcFilters");
            }
            _WriteParams.Send(writeParams);
        }

        /// <summary>
        /// An empty or null state means the exchange succeeded. Any other text clears _InProgress
        /// so later requests are accepted, and is shown inside the error message.
        /// </summary>
        private bool CheckStateShowErrIfBad(string state)
        {
            if (string.IsNullOrEmpty(state))
            {
                return true;
            }
            _InProgress = false;
            ModalDialogHandler.Instance.Show(MgeStr, Local.Format(Local.FailedReadingControllerStateError, state));
            return false;
        }

        /// <summary>
        /// Takes the AutoSaveOnLoad snapshot only when the AutoSnapshotOnNav setting is on
        /// (defaulting to true), SaveCmd can execute, and the channel is Ethernet or the emulator.
        /// On any other channel nothing is read.
        /// </summary>
        private void ReadAutoSnapshot()
        {
            ConnectionData settings = CommAPIWrapper.Instance.CurrentConnectionData;
            if (SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("AutoSnapshotOnNav", true) && SaveCmd.CanExecute(null))
            {
                if (settings.CommChannelType == SyvaZo.Shared.ChannelType.Ethernet || settings.CommChannelType == SyvaZo.Shared.ChannelType.Simulator) // Don't do it on USB - Too Slow! :)
                {
                    ReadSnapshot(AutoSaveOnLoad);
                }
            }
        }


        /// <summary>
        /// Dropped while another exchange runs. A tool that supplies no parameters is treated as
        /// not supporting snapshots from then on. The name is stored here because
        /// DoneReading names the new snapshot from it when the reply arrives.
        /// </summary>
        private void ReadSnapshot(string newSnapshotName)
        {
            if (_InProgress)
            {
                return;
            }
            SnapshotParams sParams = new SnapshotParams();
            (_CurrentTool.Tool as ISnapshotPage).AppendSnapshotParams(sParams);
            if (!sParams.ParamsExist)
            {
                SnapshotSupported = false;
                _SnapshotWnd?.Close();
                ToolSnaps = null;
                return;
            }

            ToolNote = sParams.ToolNote;
            NewSnapshotName = newSnapshotName;
            _ReadingSnapshotName = newSnapshotName;
            _InProgress = true;
            _PcSuiteWnd.StartSnapshotOperation();
            // GetParameters receives Axis so the request addresses the current axis.
            _ReadParams.Send(sParams.GetParameters(Axis));
        }


        /// <summary>
        /// The UI work runs through Dispatcher.Invoke, so the snapshot list and main window are
        /// updated on the window's thread. A failed read still ends the progress display with an
        /// empty message and adds nothing. The snapshot goes to the tool's axis list that is
        /// current when the reply arrives.
        /// </summary>
        private void DoneReading(List<SyvaZoEventArgs> results, string state)
        {
            _InProgress = false;
            bool good = string.IsNullOrEmpty(state);
            _PcSuiteWnd?.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                _PcSuiteWnd?.CompleteSnapshotOperation(good ? Local.SnapshotTaken : "");
                if (good)
                {
                    SnapshotInfo si = new SnapshotInfo(_ReadingSnapshotName, _CurrentTool?.Description?.Name, results);
                    ToolSnaps?.AxisSnaps?.Add(si);
                }
            }));
        }

        /// <summary>
        /// After a successful write, a page that implements IApplyOrRefreshData is told to
        /// RefreshAll. A failed write only ends the progress display.
        /// </summary>
        private void DoneWriting(List<SyvaZoEventArgs> results, string state)
        {
            _InProgress = false;
            bool good = string.IsNullOrEmpty(state);
            _PcSuiteWnd.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                _PcSuiteWnd.CompleteSnapshotOperation(good ? Local.SnapshotRestored : "");
                if (good && _CurrentTool.Tool is IApplyOrRefreshData ai)
                {
                    ai.RefreshAll();
                }
            }));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
