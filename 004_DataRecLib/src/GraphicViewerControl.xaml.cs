/*
 * Runs a data-recording cycle on a controller and shows the result as charts. The recording setup
 * is downloaded, a stop command is sent, and its reply triggers the start command. The code then
 * waits for the recording to end, uploads the recorded values, writes them to an .agf graph file
 * and loads that file into the chart handler. Progress and results come back through events from
 * the recording model, the end-of-recording waiter and the uploader. Shared flags such as
 * _IsError, _IsCanExitPage, _IsRecording, _IsUploadData and _IsUploadOnly carry the cycle's state
 * between those handlers, and EndProcess resets them. In auto-recording mode a one-shot timer
 * restarts the cycle after each processed upload, and a bandwidth estimate can be computed from
 * the loaded graph.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Timers;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using AlgorithmsWrapper;
using Charter;
using CharterLib;
using DataRecLib.DataRecControl;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

namespace DataRecLib
{
    public partial class GraphicViewerControl
    {
        #region public members
        /// <summary>
        /// Builds the path as directory + "\RecordingData_" + timestamp + optional "_Auto_{index}"
        /// + "_" + axis + ".agf". For example, an auto recording with index 3 on axis X ends in
        /// "_Auto_3_X.agf". Getting the directory may create folders and store a setting.
        /// </summary>
        public static string GetRecFilePath(DateTime currTime, string axis, bool isAutoRecording = false, int autoFileIdx = 0)
        {
            try
            {
                return GetRecordingFilesDirectory() + "\\RecordingData_" + CommonStrings.ToFileNameDT(currTime) + (isAutoRecording ? $"_Auto_{autoFileIdx}" : "") + "_" + axis + ".agf";
            }
            catch (Exception e)
            {
                // Null tells the caller that no file name is available; the dialog has already
                // reported why.
                ModalDialogHandler.Instance.Show(GVStr, "Failed generating rec. file name.\nEx: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Turns an upload result into a saved and displayed graph. It first picks the file name,
        /// then builds the graph, writes the file, loads the chart, optionally appends reference
        /// data, and finally may arm the next auto recording. It runs on a background task, so
        /// every UI-bound step goes through Dispatcher.Invoke.
        /// </summary>
        private void PostHandling(RecUploadResult res)
        {
            // One timestamp feeds both the file name and the graph's RecordingTime, so the two
            // always match.
            var now = DateTime.Now;
            var newFile = HandleRecFileAndAutoDataRec(now);
            if (newFile == null)
            {
                return;//error happened, message already displayed
            }
            GraphData newGD = null;
            try
            {
                newGD = BuildGraphData(now, res.Lines, res.RecHeader);
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(GVStr, "Failed processing recorded data.\nEx: " + e.Message);
                return;
            }
            // If the file can't be written, the chart is not loaded and no next auto recording is
            // scheduled.
            if (!new GraphFileHandler().WriteFile(newFile, newGD, true)) return;

            // The currently loaded file name is read before the new chart replaces it, so prevFile
            // still names the previous recording.
            string prevFile = "";
            Dispatcher.Invoke(DispatcherPriority.Normal, () =>
            {
                prevFile = LoadedFileName;
                
                // The load must run on the UI thread because the chart handler is a WPF control.
                _ChartHandler.LoadChartFromGraphData(newFile, newGD);
            });
            if (_DataRecording.GeneralDataM.IsUseReference)
            {
                if (_DataRecording.GeneralDataM.UseLastAsReference)
                {
                    // With 'use last as reference', each new recording is compared against the
                    // recording loaded just before it.
                    Dispatcher.Invoke(DispatcherPriority.Normal, () => { _DataRecording.GeneralDataM.ReferenceFilePath = prevFile; });
                }
                try
                {
                    // A reference failure only shows a dialog; the new recording stays saved and
                    // loaded.
                    AppendReferenceData.Append(_DataRecording.GeneralDataM.ReferenceFilePath, GraphParent);
                    ReloadChart();
                }
                catch (Exception e)
                {
                    ModalDialogHandler.Instance.Show(GVStr, "Failed using 'Reference Data':\n" + e.Message + ".\nConsider unchecking the 'Reference' option");
                }
            }

            // The next auto cycle is armed only when still connected, auto mode is still checked,
            // and this cycle recorded with upload rather than being an upload-only pass.
            if (IsConnected && _DataRecControlVM.IsAutoRecChecked && _IsUploadData && !_IsUploadOnly)//start next auto rec
            {
                // The setting is in seconds, defaults to 0.5 if it can't be read, and is floored
                // at 0.1. For example, a setting of 2.5 gives a 2500 ms interval.
                var dRand = Math.Max(0.1, SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("WaitTimeBetweenAutoRecordings", 0.5));
                _AutoRecordingTimer.Interval = dRand * 1000;
                _AutoRecordingTimer.Start();
                _DataRecControlVM.ProgressBarValue = 0;
                // For waits over one second, a helper timer fills the bar in about 100 steps. A
                // 2500 ms wait, for example, ticks every 25 ms and adds 1 each time.
                if (_AutoRecordingTimer.Interval > 1000)
                {
                    // This one-shot timer re-arms itself only while the auto-recording timer is
                    // still enabled. Once that timer fires (AutoReset is false) or is stopped, the
                    // helper closes itself.
                    var pbarTimer = new Timer(){Interval = _AutoRecordingTimer.Interval / 100, AutoReset = false};
                    pbarTimer.Elapsed += (s, e) =>
                    {
                        pbarTimer?.Stop();
                        _DataRecControlVM.ProgressBarValue += 1d;
                        if (_AutoRecordingTimer.Enabled)
                        {
                            pbarTimer.Start();
                        }
                        else
                        {
                            pbarTimer.Close();
                            return;
                        }
                        
                    };
                    pbarTimer.Start();
                }
            }
        }

        /// <summary>
        /// Picks the file name for a finished recording. In auto mode it also keeps a bounded list
        /// of auto files on disk. An empty list restarts numbering at 1; EndProcess empties it on
        /// error, on explicit clear, or when auto mode is off. Otherwise the counter grows by one
        /// per recording.
        /// </summary>
        private string HandleRecFileAndAutoDataRec(DateTime now)
        {
            if (!_DataRecControlVM.IsAutoRecChecked)
            {
                return GetRecFilePath(now, _DataRecording.GeneralDataM.Axis);//normal non-auto rec
            }

            if (_AutoRecFiles.Count == 0)
            {
                _AutoRecCounter = 1;
            }
            else
            {
                ++_AutoRecCounter;
            }
            // In auto mode the counter goes into the file name, so successive auto recordings get
            // distinct names even with the same timestamp format.
            var newFileAppendix = GetRecFilePath(now, _DataRecording.GeneralDataM.Axis, _DataRecControlVM.IsAutoRecChecked, _AutoRecCounter);
            _AutoRecFiles.Add(newFileAppendix);
            // At most 1000 auto files are kept when 'SaveAllAutoDataRecFiles' is set, otherwise
            // only 1. With a limit of 1, the second auto file causes the first to be deleted.
            var maxAutoFilesSaved = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("SaveAllAutoDataRecFiles", false) ? 1000 : 1;
            if (_AutoRecFiles.Count > maxAutoFilesSaved)
            {
                // The list is oldest-first, so index 0 is the file to drop.
                var delFile = _AutoRecFiles[0];
                _AutoRecFiles.RemoveAt(0);
                try
                {
                    System.IO.File.Delete(delFile);
                }
                catch (Exception e)
                {
                    // A failed delete also turns auto mode off, and the null return makes
                    // PostHandling stop before processing the data.
                    ModalDialogHandler.Instance.Show(GVStr, "Failed deleting auto-rec file from circular buffer.\nEx: " + e.Message + "\n\nAuto-rec halted");
                    _DataRecControlVM.IsAutoRecChecked = false;
                    return null;//error, auto-rec halted
                }
            }
            return newFileAppendix;
        }

        /// <summary>
        /// CreateChartsList rewrites recDataSources in place, so the Lines stored in the graph are
        /// the renamed copies plus recording time, not the raw uploaded list.
        /// </summary>
        private GraphData BuildGraphData(DateTime currTime, List<ChartLine> recDataSources, DataRecHeader dataRecHeader)
        {
            var newCharts = CreateChartsList(recDataSources, dataRecHeader);
            var newGraphAboutData = new GraphAboutData()
            {
                RecordingTime = CommonStrings.ToDisplayDT(currTime)
            };
            newGraphAboutData.SetDefaultIfEmpty("data recording");
            var newGraph = new GraphData()
            {
                RecHeader = dataRecHeader,
                Charts = newCharts, Lines = recDataSources, About = newGraphAboutData
            };
            // Markers are carried over only after the charts are final, because they are set per
            // chart index.
            HandleNewGraphMarkers(newGraph);
            return newGraph;
        }

        /// <summary>
        /// When axes are frozen and the parent graph has an equal recording header, the new graph
        /// takes the shown markers and riders of the parent's chart at the same index. Equal
        /// headers are the only condition checked before matching charts by index.
        /// </summary>
        private void HandleNewGraphMarkers(GraphData newGraph)
        {
            if (!_ChartHandler.IsFreezAxes) return;
            var parentGraph = GraphsHandler.Instance[GraphParent];
            if (parentGraph == null || !parentGraph.RecHeader.IsEqual(newGraph.RecHeader)) return;
            var charts = newGraph.Charts;
            for (int i = 0; i < charts.Count; i++)
            {
                // Each marker and rider object is built anew from the parent's data, not assigned
                // by reference.
                if (parentGraph.Charts[i].GraphMarkerData.IsShow) charts[i].GraphMarkerData = new Charter.ZGraphWrapper.MarkerData(parentGraph.Charts[i].GraphMarkerData);
                if (parentGraph.Charts[i].GraphRidersData.IsShow) charts[i].GraphRidersData = new Charter.ZGraphWrapper.RidersData(parentGraph.Charts[i].GraphRidersData);
            }
        }

        /// <summary>
        /// Builds the chart list from the six chart setups and the uploaded lines. A chart is
        /// skipped if it is disabled or has no enabled vector. Each enabled or x-axis vector gets a
        /// deep copy of its source line, renamed with "_!#!_" and a count that runs across all
        /// charts. For example, vectors A and B in chart 1 and A again in chart 3 give A_!#!_1,
        /// B_!#!_2 and A_!#!_3, so a parameter used twice still gets distinct line titles.
        /// </summary>
        private List<ChartData> CreateChartsList(List<ChartLine> recDataSources, DataRecHeader dataRecHeader)
        {
            int totalNumOfVals = 1;
            var newGraphCharts = new List<ChartData>();
            var newRecSources = new List<ChartLine>();

            // The time line is located by its fixed title, "Recording Time".
            var recordingTime = recDataSources.FirstOrDefault(d => d.Title == "Recording Time");
            // The setup model is indexed for exactly six chart slots.
            for (int chartIdx = 0; chartIdx < 6; chartIdx++)
            {
                var chartM = _DataRecording.GeneralDataM.DataRecChartMs[chartIdx];
                if (!chartM.IsChartEnabled) continue;
                if (chartM.Vectors.All(d => !d.IsEnabled)) continue;//at least one of the vectors should be loaded
                // Chart numbers are 1-based, so slot 0 becomes chart 1.
                var chartData = new ChartData(chartIdx+1, chartM.BgColor, chartM.GridColor)
                {
                    ChartTitle = chartM.Title,
                    GridLinesHorizontal = chartM.NumOfHorizontalGridLines,
                    GridLinesVertical = chartM.NumOfVerticalGridLines,
                    GridLinesVisible = chartM.NumOfHorizontalGridLines != 0 || chartM.NumOfVerticalGridLines != 0,
                    IsShowMeasurements = chartM.IsShowMeasurements,
                    IsEqualScale = chartM.IsEqualScale,
                    ChartLines = new List<ChartLine>(),
                    ChartXAxis = new ChartLine()
                    {
                        Title = "Recording Time", Data = recordingTime.Data
                    },
                    RecordingGap = dataRecHeader.RecordingGap
                };
                
                // A vector marked as x-axis is taken even when it isn't enabled as a plotted line.
                foreach (var requestedDS in chartM.Vectors.Where(d => d.IsEnabled || d.IsXAxis))//only one of the vectors should be x-axis
                {
                    var xAxis = recDataSources.Find(d => d.Title == requestedDS.FullMessage);//no need to compare to recordingTime, there can't be such vector in the recorded sources
                    // A requested parameter missing from the upload is only logged to the history.
                    // The chart is still built without that line.
                    if (xAxis == null)
                    {
                        ModalDialogHandler.Instance.AddToHistory(GeneralDataM.DataRecStr, "Unexpected error: Failed recording " + requestedDS.FullMessage);
                        continue;
                    }

                    var d1 = new ChartLine(xAxis, true)//i.e. deep copy
                    {
                        Title = requestedDS.FullMessage + "_!#!_" + totalNumOfVals,//append value count, to be discarded and used to connect to data source
                        Color = requestedDS.Color,
                        IsScatter = requestedDS.IsScatter,
                        Measurement1Idx = requestedDS.Measurement1Idx,
                        Measurement2Idx = requestedDS.Measurement2Idx,
                        Offset = requestedDS.Offset,
                        Gain = requestedDS.Gain,
                        BitsM = new Charter.BitsSelection.BitsSelectionM(requestedDS.BitsSelectM)
                    };
                    // The x-axis copy is not added to ChartLines, so it isn't plotted as a curve,
                    // but it still joins newRecSources.
                    if (requestedDS.IsXAxis) chartData.ChartXAxis = d1;//only one of the vectors should be x-axis   
                    else chartData.ChartLines.Add(d1);

                    // One compensated vector is enough to enable compensation for the whole chart.
                    if (requestedDS.IsCompensationDefined) chartData.IsApplyCompensations = true;
                    newRecSources.Add(d1);
                    // The count advances only for lines that were actually found and copied.
                    ++totalNumOfVals;
                }
                newGraphCharts.Add(chartData);
            }
            //not discarding recTime in 'recDataSources' is required because this is the source for recorded values
            recDataSources.Clear();
            // Recording time goes first, then the renamed copies in chart order. The bandwidth
            // code later looks lines up in this list.
            if (recordingTime != null) recDataSources.Add(recordingTime);
            recDataSources.AddRange(newRecSources);
            return newGraphCharts;
        }

        /// <summary>
        /// Returns the configured recording folder when one is set. Otherwise it creates
        /// AppDataDir\RecordingOutput, with its parent if needed, and stores that path in settings
        /// so later calls return it directly. A configured folder is returned without checking that
        /// it exists.
        /// </summary>
        private static string GetRecordingFilesDirectory()
        {
            var filesDir = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("RecordingData_FileDirectory", "");
            if (!string.IsNullOrEmpty(filesDir))
            {
                return filesDir;
            }

            filesDir = SettingsHandler.Instance.AppDataDir;
            if (!System.IO.Directory.Exists(filesDir)) System.IO.Directory.CreateDirectory(filesDir);
            filesDir += "\\RecordingOutput";
            if (!System.IO.Directory.Exists(filesDir)) System.IO.Directory.CreateDirectory(filesDir);
            SettingsHandler.Instance.SetSettingsData("RecordingData_FileDirectory", filesDir);
            return filesDir;
        }
        public Action<string, string> UpdateEstimateBW { get; set; }//(BW value, Error message)
        public Action ChartDataLoadedEvent { get; set; }
        public Action RecStartReplyReceived { get; set; }
        /// <summary>
        /// Invoked with true after a recording's data has been processed, and with false on stop,
        /// on errors and when a cycle ends early.
        /// </summary>
        public Action<bool> RecProcessFinished { get; set; }//param: isError

        public Action<bool> IsInProgressChanged { get; set; } //param: isInProgress

        /// <summary>
        /// Exposes the chart line palette to users of this control.
        /// </summary>
        public static readonly List<System.Windows.Media.Color> ColorsList = ChartLine.ColorsList;
        #endregion //public members

        #region private const
        /// <summary>
        /// Caption used for every dialog this control shows.
        /// </summary>
        private static string GVStr => "Data Recording";
        #endregion //private const

        #region private fields
        /// <summary>
        /// Paths of auto-recording files still on disk, oldest first. HandleRecFileAndAutoDataRec
        /// trims the list and EndProcess clears it.
        /// </summary>
        private readonly List<string> _AutoRecFiles = new List<string>();
        private readonly ChartHandler _ChartHandler = new ChartHandler();
        /// <summary>
        /// Repeating timer that counts the upload progress bar down from 100 by _UploadingPBarStep
        /// on each tick. It is not used when the upload reports its own packet progress.
        /// </summary>
        private readonly Timer _UploadingPBarTimer = new Timer() {AutoReset = true, Interval = 0.5};
        /// <summary>
        /// One-shot delay between auto recordings. Its interval is set in PostHandling and its
        /// Elapsed handler calls StartAutoRecording.
        /// </summary>
        private readonly Timer _AutoRecordingTimer = new Timer(){AutoReset = false};
        /// <summary>
        /// Number used in the name of the latest auto file; reset to 1 when _AutoRecFiles is empty.
        /// </summary>
        private int _AutoRecCounter = 0;
        private readonly DataRecording _DataRecording;
        private readonly DataRecordingControlViewModel _DataRecControlVM;
        private readonly UploadRecParams _RecParams;
        private readonly WaitForRecordingToEnd _WaitForRecordingToEnd;
        private readonly DataUploading _DataUploading;
        /// <summary>
        /// When non-empty, the axis that gets "MotorOn=0" once recording ends; set per cycle in
        /// StartRecordingInternal.
        /// </summary>
        private string _TurnMotorOffAfterRecordingAxis;
        /// <summary>
        /// Sends controller commands. Replies arrive through ServiceEndedEvent and go to
        /// HandleReceivedMessage.
        /// </summary>
        private APISendWrapper _SOM = new APISendWrapper(false);
        /// <summary>
        /// Progress decrement per timer tick: one over the estimated upload time in seconds.
        /// </summary>
        private double _UploadingPBarStep;
        /// <summary>
        /// Reused output buffer for each bandwidth calculation.
        /// </summary>
        private BWCalc_ReturnParams _BW_RetParams = new BWCalc_ReturnParams();
        private string _GraphParent; //used to connect graph from DataRec to AA results: the graph's name in Charter.GraphsHandler of the 'parent' control
        /// <summary>
        /// Suffix added to the page name to form the default settings file path.
        /// </summary>
        private const string _DefaultDataRecFileExt = "_DataRecDefaults.ars";
        /// <summary>
        /// Holds the full settings file path built by the property setter, not the raw page name.
        /// </summary>
        private string _FatherControl;
        /// <summary>
        /// True while no cycle is running. Set false when recording or uploading starts and true
        /// again by EndProcess, Disconnect and confirmed exits.
        /// </summary>
        private bool _IsCanExitPage = true;
        /// <summary>
        /// Set by EndProcess. Together with _IsCanExitPage it makes late events from an aborted
        /// cycle be ignored.
        /// </summary>
        private bool _IsError;
        /// <summary>
        /// Whether the current cycle uploads data after recording; it also decides whether an auto
        /// recording may follow.
        /// </summary>
        private bool _IsUploadData;
        /// <summary>
        /// True when the upload reads data already in the controller without recording first. This
        /// blocks scheduling an auto recording afterwards.
        /// </summary>
        private bool _IsUploadOnly;
        private bool _IsRecording; //indicates that there's a recording in progress, i.e. it calls 'RecStop' when stopped
        /// <summary>
        /// Marks that the stop command sent before a recording is awaiting its reply, which is the
        /// cue to send the start command.
        /// </summary>
        private bool _IsSendingPreRecStop;
        private bool _IsInProgress;
        private bool _IsConnected; //from ProtocolStateChanged event (via GraphDataViewerHandler)
        private readonly int _RecSysID;
        private RecParamsResolver _RecResolver;
        /// <summary>
        /// Total values expected in this upload; the denominator for packet-based progress.
        /// </summary>
        private int _NumOfValsToUpload;
        public double RecDurationSec => _DataRecording.GeneralDataM.Duration;
        public string LoadedFileName => _ChartHandler.LoadedFileName;

        /// <summary>
        /// Assigning a page name stores AppDataDir + name + "_DataRecDefaults.ars", and the getter
        /// returns that full path. For example, "Tuning" is read back as the AppDataDir path ending
        /// in "Tuning_DataRecDefaults.ars".
        /// </summary>
        public string FatherPageNameForDefaultDataRecSettingsFile
        {
            get => _FatherControl;
            set => _FatherControl = SettingsHandler.Instance.AppDataDir + value + _DefaultDataRecFileExt;
        }
        /// <summary>
        /// The setter also passes the name to the chart handler, so both look up the same graph in
        /// GraphsHandler.
        /// </summary>
        public string GraphParent
        {
            get => _GraphParent;
            set
            {
                _GraphParent = value;
                _ChartHandler.GraphParent = value;
            }
        } //used to connect Charter.GraphsHandler to the 'parent' control
        /// <summary>
        /// True when the cycle has failed or none is running; the progress and end-of-stage
        /// handlers use it to drop stale events.
        /// </summary>
        private bool IsDumbError => _IsError || _IsCanExitPage;

        /// <summary>
        /// The setter can be called from any thread. It updates the view model, locks the preview
        /// checkbox during work, raises IsInProgressChanged and clears the status text when work
        /// stops. Because of that last step, any status meant to outlast IsInProgress = false has
        /// to be set afterwards.
        /// </summary>
        public bool IsInProgress
        {
            get => _IsInProgress; 
            set
            {
                _IsInProgress = value;
                Dispatcher.Invoke(DispatcherPriority.Normal, () =>
                {
                    _DataRecControlVM.IsInProgress = value;
                    CTRL_Preview.CHECKB_PreviewMode.IsEnabled = !value;
                    IsInProgressChanged?.Invoke(value);
                    if (!value) _DataRecControlVM.StatusText = "";
                });
            }
        }
        /// <summary>
        /// The setter enables or disables the recording setup view on the UI thread to follow the
        /// connection state.
        /// </summary>
        public bool IsConnected
        {
            get => _IsConnected;
            private set
            {
                _IsConnected = value;
                Dispatcher.Invoke(DispatcherPriority.Normal, () =>
                {
                    _DataRecording.IsEnabled = value;
                });
            }
        }
        #endregion //private fields

        #region ctor & init
        /// <summary>
        /// Creates the helpers for one recording system ID and wires their events into a chain. The
        /// downloaded setup leads to the stop/start commands, the start reply starts the
        /// end-of-recording wait, and its end starts the upload. The upload end leads to
        /// PostHandling. Upload-only passes enter through _RecParams.OnDone or through
        /// ReadFromControllerFinishedEvent.
        /// </summary>
        public GraphicViewerControl(int recSysID = 1)
        {
            _RecSysID = recSysID;
            _DataRecControlVM = new DataRecordingControlViewModel(this);
            _DataRecording = new DataRecording(recSysID);
            InitializeComponent();
            
            _RecParams = new UploadRecParams();
            _WaitForRecordingToEnd = new WaitForRecordingToEnd(recSysID);
            _DataUploading = new DataUploading(recSysID);
            CTRL_Preview.MsgStr = GVStr;
            CTRL_Preview.Filter = "Graph file|*.agf";
            CTRL_Preview.FileExt = ".agf";
            CTRL_Preview.LastDir = "DataRecordingPreviewMode_LoadDirectory";
            CTRL_Preview.CollapseMe = DATAREC_RecordingControl;
            // If the loaded graph was modified and the user chooses Yes, it is saved first, and
            // the new file loads only if the save succeeds. Choosing No, or having no changes,
            // loads the new file straight away.
            CTRL_Preview.OnLoad += fileToLoad =>
            {
                if (GraphsHandler.Instance.Contains(GraphParent) && GraphsHandler.Instance[GraphParent].Modified
                    && ModalDialogHandler.Instance.Show(GVStr, "Data recording file was modified.\nSave changes?", EDialogTheme.Info, "Yes", "No"))
                {
                    if (new GraphFileHandler().WriteFile(LoadedFileName, GraphsHandler.Instance[GraphParent], false))
                    {
                        _ChartHandler.LoadChartFromFile(fileToLoad);
                    }
                }
                else
                {
                    _ChartHandler.LoadChartFromFile(fileToLoad);
                }
            };
            
            DATAREC_RecordingControl.DataContext = _DataRecControlVM;//no event? since only one control uses this model
            
            // A failure in the recording setup model ends the cycle as an error.
            _DataRecording.ErrorEvent += (sender, args) =>
            {
                EndProcess(true);
                RecProcessFinished?.Invoke(false);
            };
            _DataRecording.DataDownloadEndedEvent += DataDownloadEndedEventHandler;
            _ChartHandler.NavigateToTabEvent += (tabStr) =>
            {
                TAB_Buttons.ClickButton(tabStr);
            };
            _SOM.ServiceEndedEvent += (sender, args) => { if (!_IsError && !_IsCanExitPage) HandleReceivedMessage(args); };//otherwise, command sent from here

            // Counts the simulated progress bar down; see StartUploading for the step size.
            _UploadingPBarTimer.Elapsed += (s, e) => { _DataRecControlVM.ProgressBarValue -= _UploadingPBarStep; };
            _AutoRecordingTimer.Elapsed += (s, e) => StartAutoRecording();

            // Starts with the chart tab collapsed and two empty charts until a graph is loaded.
            _ChartHandler.CollapseTab();
            _ChartHandler.SetEmptyCharts(2);
            // After any graph load, the preview shows the file name, the setup model remembers it,
            // and the bandwidth estimate is refreshed if connected and someone is listening.
            _ChartHandler.ChartDataLoadedEvent += () =>
            {
                CTRL_Preview.SetPreviewModeFileData(_ChartHandler.LoadedFileName);
                ChartDataLoadedEvent?.Invoke();
                _DataRecording.GeneralDataM.LoadedFileName = _ChartHandler.LoadedFileName;
                if (IsConnected && UpdateEstimateBW != null) UpdateEstimateBWHandler();
            };
            
            _DataRecording.GeneralDataM.ReadFromControllerFinishedEvent += (n) =>//start upload of recorded data
            {
                StartUploading(false, n);
            };
            _DataRecording.GeneralDataM.GetFatherDataRecName += () => FatherPageNameForDefaultDataRecSettingsFile;
            _RecParams.OnDone += StartUploadOnly;
            // A failure while waiting for the recording to end ends the cycle as an error.
            _WaitForRecordingToEnd.ErrorEvent += err =>
            {
                ModalDialogHandler.Instance.Show(GVStr, err);
                EndProcess(true);
                RecProcessFinished?.Invoke(false);
            };
            _WaitForRecordingToEnd.NumberOfPointsSavedReceivedEvent += NumberOfPointsSavedReceivedEventHandler;
            _WaitForRecordingToEnd.StateReceivedEvent += StateReceivedEventHandler;
            _WaitForRecordingToEnd.RecordingEndedEvent += RecordingEndedEventHandler;
            // Upload failures end the cycle as an error here without raising RecProcessFinished.
            _DataUploading.ErrorEvent += (err) =>
            {
                ModalDialogHandler.Instance.Show(GVStr, err);
                EndProcess(true);
            };
            _DataUploading.UploadingEndedEvent += UploadingEndedEventHandler;
            _DataUploading.NextPacketReceived += NextPacketReceived;
            Loaded += (s, e) => SetNBUploadUsedVis();
            // These captions must match the cases in TabButtonsOnButtonClickedEvent and the saved
            // tab setting.
            TAB_Buttons.AddButton("General, Trigger");
            TAB_Buttons.AddButton("Charts Setup");
            TAB_Buttons.AddButton("Graphs");
            TAB_Buttons.AddButton("Analysis");
            TAB_Buttons.AddButton("Manage");
            TAB_Buttons.ButtonClickedEvent += TabButtonsOnButtonClickedEvent;
        }

        /// <summary>
        /// Shows the upload-next indicator only when DataUploading reports that mode in use.
        /// </summary>
        public void SetNBUploadUsedVis()
        {
            _DataRecControlVM.NBUploadUsed = DataUploading.UseRecUploadNext ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Turns the control into a viewer only: the setup tabs and recording controls are removed
        /// and the Manage tab opens.
        /// </summary>
        public void SetOfflineView()
        {
            TAB_Buttons.ClearButtons();
            TAB_Buttons.AddButton("Graphs");
            TAB_Buttons.AddButton("Analysis");
            TAB_Buttons.AddButton("Manage");
            TAB_Buttons.ClickButton("Manage");
            DATAREC_RecordingControl.Visibility = Visibility.Hidden;
        }
        #endregion //ctor & init

        #region public methods
        public void LoadChartFromFile(string filePath)
        {
            _ChartHandler.LoadChartFromFile(filePath);
        }

        /// <summary>
        /// Runs on the UI thread, so it can be called from background tasks such as PostHandling. A
        /// reset happens after the reload.
        /// </summary>
        public void ReloadChart(bool isReset = false)
        {
            Dispatcher.Invoke((DispatcherPriority.Normal), () =>
            {
                _ChartHandler.ReloadChart();
                if(isReset) _ChartHandler.ResetAllCharts();
            });
        }

        public void RefreshMUI()
        {
            _DataRecording.GeneralDataM.RefreshMUI_Used();
        }
        
        /// <summary>
        /// Must run before any command is sent, because it creates _RecParamsResolver;
        /// StopRecording, ForceTrigger, TryUploadOnly and reply handling read its command strings.
        /// The saved default setup for this page is loaded here.
        /// </summary>
        public void Connect(string axis)
        {
            _RecResolver = new RecParamsResolver(_RecSysID);
            _DataRecording.GeneralDataM.Connect(axis);
            _DataRecording.GeneralDataM.LoadFromXML(FatherPageNameForDefaultDataRecSettingsFile);
            _DataRecControlVM.IsDataRecControlEnabled = true;
            IsConnected = true;
            // Without advanced recording, only a single trigger is offered.
            if (RecParamsResolver.NoAdvancedRec)
            {
                _DataRecording.GeneralDataM.AdvancedTriggersModel.NumOfTriggers = 1;
                _DataRecording.GeneralDataM.AdvancedTriggersModel.UpdateAdvancedTriggersBtnVisibility(true);
            }
            
            // The tooltip shows the auto-recording settings as read at connect time; PostHandling
            // and HandleRecFileAndAutoDataRec read them again on each recording.
            var saveAllFiles = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("SaveAllAutoDataRecFiles", false);
            var autoRecDelay = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("WaitTimeBetweenAutoRecordings", 0.5);
            DATAREC_RecordingControl.CHECKB_AutoRec.ToolTip = $"Specifies whether to perform 'auto-recordings'\n" +
                                                              $"Delay between Auto-rec.: {autoRecDelay:F2} sec;\n" +
                                                              $"{(saveAllFiles ? $"Up to {1000} Auto-rec. files saved" : "Only last file is saved")};\n" +
                                                              $"(Modify these settings at Manage/Preferences)";
        }

        /// <summary>
        /// Stops an active recording, ends the cycle while clearing the auto file list, and saves
        /// the setup to the default file before disconnecting the model.
        /// </summary>
        public void Disconnect()
        {
            if (_IsRecording) StopRecording();
            EndProcess(false, true);

            _ChartHandler.Disconnect();

            _DataRecControlVM.IsDataRecControlEnabled = false;
            _WaitForRecordingToEnd.Stop();
            _DataRecording.GeneralDataM.SaveToXML(FatherPageNameForDefaultDataRecSettingsFile);
            _DataRecording.GeneralDataM.Disconnect();
            _IsRecording = false;
            IsConnected = false;
            _IsCanExitPage = true;
            _AutoRecordingTimer.Stop();
            _DataRecControlVM.StatusText = "";
        }

        /// <summary>
        /// Returns true at once when idle with no auto wait pending. Otherwise it asks the user,
        /// and a Yes stops the recording and marks the page as free to leave.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (_IsCanExitPage && !_AutoRecordingTimer.Enabled) return true;
            else if(!ModalDialogHandler.Instance.Show(GVStr, "Are you sure you wish to cancel the recording?", EDialogTheme.Info, "Yes", "No")) return false;
            StopRecording();
            _IsCanExitPage = true;
            return true;
        }

        public void AxisChanged(string axis)
        {
            _DataRecording.GeneralDataM.Axis = axis;
            // The bandwidth estimate depends on the axis prefix, so it is recomputed when the axis
            // changes.
            if (UpdateEstimateBW != null) UpdateEstimateBWHandler();
        }

        /// <summary>
        /// F5 starts a single, non-auto recording with upload.
        /// </summary>
        public void HandleShortcut(Key key)
        {
            if (key == Key.F5)
            {
                StartRecordingByShortcut(false);
            }
        }
        #endregion public methods

        #region data recording
        /// <summary>
        /// Ignored while disconnected or while a cycle is in progress.
        /// </summary>
        private void StartRecordingByShortcut(bool isAuto)
        {
            if (!IsConnected || IsInProgress) return;
            _DataRecControlVM.IsAutoRecChecked = isAuto;
            StartRecording(true);
        }

        /// <summary>
        /// The saved-points value goes straight into the progress bar.
        /// </summary>
        private void NumberOfPointsSavedReceivedEventHandler(double value)
        {
            if (IsDumbError) return;
            _DataRecControlVM.ProgressBarValue = value;
        }
        public void FreezAxesChanged(bool isFreeze)
        {
            _ChartHandler.IsFreezAxes = isFreeze;
        }
        private void StateReceivedEventHandler(string state)
        {
            if (IsDumbError) return;
            _DataRecControlVM.StatusText = state;
        }

        /// <summary>
        /// Sequential upload is forced on all channels except Ethernet; the other start methods set
        /// the flag back to false.
        /// </summary>
        public void StartRecordingWithSequentialUpload()
        {
            if (CommAPIWrapper.Instance.CurrentConnectionData.CommChannelType != ChannelType.Ethernet)//sequential upload not allowed for Ethernet
            {
                DataUploading.ForceRecUploadNext = true;
            }
            StartRecordingInternal(true);
        }
        public void StartRecording(bool isUploadData)
        {
            DataUploading.ForceRecUploadNext = false;
            StartRecordingInternal(isUploadData);
        }
        /// <summary>
        /// recLen and recGap go to the setup download; the internal defaults of -1 are used when
        /// they aren't given.
        /// </summary>
        public void StartRecordingExt(bool isUploadData, int recLen, int recGap, string turnMotorOffAfterRecordingAxis)
        {
            DataUploading.ForceRecUploadNext = false;
            StartRecordingInternal(isUploadData, recLen, recGap, turnMotorOffAfterRecordingAxis);
        }

        /// <summary>
        /// Stops all local waiting and uploading, then sends RecStop. Its reply ends the cycle in
        /// HandleReceivedMessage only while a cycle is still flagged as running and not failed.
        /// </summary>
        public void StopRecording()
        {
            _AutoRecordingTimer.Stop();
            _WaitForRecordingToEnd.Stop();
            _DataUploading.Stop();
            _SOM.SendMessage("A", _RecResolver.RecStop); 
            IsInProgress = false;
            RecProcessFinished?.Invoke(false);
        }
        
        public void ForceTrigger()
        {
            // Asks the controller to trigger the recording now instead of waiting for the trigger
            // condition.
            _SOM.SendMessage("A", _RecResolver.RecTrigForce);
        }

        /// <summary>
        /// Validates the chart titles first; a non-empty result is the error text to show. Reading
        /// the controller's recording parameters completes later through _RecParams.OnDone, which
        /// calls StartUploadOnly.
        /// </summary>
        public void TryUploadOnly()
        {
            var duplicateNames = _DataRecording.GeneralDataM.AreChartsTitlesValid();
            if (!string.IsNullOrEmpty(duplicateNames))
            {
                ModalDialogHandler.Instance.Show(GVStr, duplicateNames);
                return;
            }

            _RecParams.UploadRecordingParameters(_DataRecording.GeneralDataM.Axis, _RecResolver);
        }

        /// <summary>
        /// Estimates under 20 s always pass. Longer ones are refused in auto mode and when over 120
        /// s; in between, the user decides. For example, 60 s asks for confirmation, while 180 s is
        /// refused and reported as 3 minutes.
        /// </summary>
        private bool IsAllowLongRecUpload(int nPoints)
        {
            var estimatedTime = EstimateUploadTimeSec(nPoints);
            if (estimatedTime < 20)
            {
                return true;
            }
            if (_DataRecControlVM.IsAutoRecChecked)
            {
                ModalDialogHandler.Instance.Force(GVStr, $"Auto-data recording isn't allowed for such a long recording.\n(RecUpload time exceeding {estimatedTime:N0} seconds)\nPlease consider decreasing the rec. length or # of recorded parameters.");
                return false;
            }
            if (estimatedTime > 120)
            {
                ModalDialogHandler.Instance.Force(GVStr, $"Uploading this data recording will exceed {estimatedTime / 60:N0} minutes, and not allowed.");
                return false;
            }
            if (!ModalDialogHandler.Instance.Show(GVStr, $"Uploading this data recording will exceed {estimatedTime:N0} seconds.\nContinue?", EDialogTheme.Info, "Yes", "Cancel"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Zero duration and overlong uploads are rejected before any state changes, so a refusal
        /// leaves the control idle. Otherwise the cycle flags are set, the setup view is locked,
        /// the minimal gap is applied if chosen, and the setup is downloaded. Completion arrives in
        /// DataDownloadEndedEventHandler.
        /// </summary>
        private void StartRecordingInternal(bool isUploadData, int recLen = -1, int recGap = -1, string  turnMotorOffAfterRecordingAxis = null)
        {
            if (_DataRecording.GeneralDataM.Duration == 0)
            {
                ModalDialogHandler.Instance.Show(GVStr, "Invalid 'Duration' value");
                return;
            }

            if (isUploadData && !IsAllowLongRecUpload(_DataRecording.GeneralDataM.CalculateTotalNumOfPoints()))
            {
                return;
            }

            _IsCanExitPage = false;
            _IsError = false;
            _IsUploadData = isUploadData;
            _TurnMotorOffAfterRecordingAxis = turnMotorOffAfterRecordingAxis;
            IsInProgress = true;
            _DataRecControlVM.StatusText = "Downloading...";
            Dispatcher.Invoke(DispatcherPriority.Normal, () =>
            {
                CTRL_Preview.CHECKB_PreviewMode.IsChecked = false;
                _DataRecording.IsEnabled = false;
                if (_DataRecording.GeneralDataM.IsUseMinGap) _DataRecording.GeneralDataM.SetMinimalGapValue();
            });
            _DataRecording.GeneralDataM.DownloadDataToController(recLen, recGap);
        }

        /// <summary>
        /// Receives the controller's recording parameters. It uploads directly only if every
        /// non-zero parameter ID maps to an enabled vector with the same FullMessage. On a
        /// mismatch, the user may read the controller's setup instead; its
        /// ReadFromControllerFinishedEvent then starts the upload.
        /// </summary>
        private void StartUploadOnly(string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                ModalDialogHandler.Instance.Show(GVStr, "Failed uploading recording data: " + error);
                return;
            }

            if (!IsAllowLongRecUpload(_RecParams.NumOfDataPoints))
            {
                return;
            }
            var dataRecChartParams = _DataRecording.GeneralDataM.GetAllEnabledVectors();
            bool requestedParamsMatch = true;
            // Entries equal to 0 are skipped and not compared.
            foreach (var requestedParamIdx in _RecParams.RecParams.Where(d => d != 0))
            {
                ParameterData pData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(requestedParamIdx);
                if (pData == null || dataRecChartParams.FirstOrDefault(d => d.FullMessage == pData.FullMessage) == null)
                {
                    requestedParamsMatch = false;
                    break;
                }
            }

            if (requestedParamsMatch)
            {
                IsInProgress = true;
                StartUploading(true, _RecParams.NumOfDataPoints);
            }
            else if (ModalDialogHandler.Instance.Show(GVStr,"Recorded data in the controller does not match the data recording setup. Overwrite PCSuite data recording setup?", EDialogTheme.Info, "Yes", "Cancel"))
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, () =>
                {
                    _DataRecording.GeneralDataM.ReadFromController(true);
                });
            }
        }

        private void EndProcess(bool isError, bool clearAutoRec = false)
        {
            // Clearing the list restarts auto file numbering at 1. It is kept only on a successful
            // cycle while auto mode stays on, so the circular buffer continues.
            if (isError || clearAutoRec || !_DataRecControlVM.IsAutoRecChecked)
            {
                _AutoRecFiles.Clear();
            }
            _UploadingPBarTimer.Stop();
            _AutoRecordingTimer.Stop();
            _IsError = isError;
            _IsCanExitPage = true;
            // If the link has dropped, the control is marked disconnected instead of re-enabling
            // the setup view.
            if (CommAPIWrapper.Instance.IsConnected)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, () =>
                {
                    _DataRecording.IsEnabled = true;
                });
            }
            else
            {
                IsConnected = false;
            }
            
            IsInProgress = false;
            _WaitForRecordingToEnd.Stop();
            _IsRecording = false;
        }
        
        /// <summary>
        /// After the setup download, RecStop is sent before recording starts. Its reply, flagged by
        /// _IsSendingPreRecStop, triggers RecStart. _IsRecording is set here so Disconnect and
        /// StopExtAutoRecording know to send a stop.
        /// </summary>
        private void DataDownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            if (IsDumbError) return;
            _IsRecording = true;
            _IsSendingPreRecStop = true;
            _SOM.SendMessage("A", _RecResolver.RecStop);//can't call '_SOM.SendCommandByAPI' because this is not OnCommand.Execute, returned. For more info: gT AACOMMM_TAG
        }

        /// <summary>
        /// Ends the waiting stage. If the cycle was aborted or failed, it only reports and leaves.
        /// Otherwise it may switch a motor off, then uploads or ends the cycle.
        /// </summary>
        private void RecordingEndedEventHandler(string state)
        {
            _WaitForRecordingToEnd.Stop();
            _IsRecording = false;
            if (IsDumbError)
            {
                IsInProgress = false;
                if (_IsError)
                {
                    ModalDialogHandler.Instance.AddToHistory(GVStr, "Recording complete with unknown error. Please try again.");
                }
                RecProcessFinished?.Invoke(false);
                return;
            }

            if (!string.IsNullOrEmpty(_TurnMotorOffAfterRecordingAxis))//for RT_Wheel new graph
            {
                // Switches the motor off on the given axis once the recording is finished.
                _SOM.SendMessage(_TurnMotorOffAfterRecordingAxis, "MotorOn=0");
            }

            if (_IsUploadData)
            {
                // The expected value count comes from the current setup, not from the controller.
                StartUploading(false, _DataRecording.GeneralDataM.CalculateTotalNumOfPoints());
            }
            else
            {
                // A record-only cycle ends here and clears the auto file list.
                EndProcess(false, true);
            }
        }

        /// <summary>
        /// Shows the progress bar at 100 and counts down to 0. Without upload-next mode, a timer
        /// simulates progress: an estimate of 4 s gives a step of 0.25 per tick, and an estimate of
        /// 0 gives a step of 0, so the bar stays put. With upload-next, NextPacketReceived drives
        /// the bar instead.
        /// </summary>
        private void StartUploading(bool isUploadOnly, int numOfDataPoints)
        {
            _NumOfValsToUpload = numOfDataPoints;
            _IsUploadOnly = isUploadOnly;
            _IsCanExitPage = false;
            _IsError = false;
            _DataRecControlVM.ProgressBarValue = 100;
            if (!DataUploading.UseRecUploadNext)//pBar simulation is inconvenient if recUploadNext is used
            {
                _UploadingPBarStep = EstimateUploadTimeSec(numOfDataPoints) > 0 ? 1.0 / EstimateUploadTimeSec(numOfDataPoints) : 0;
                _UploadingPBarTimer.Start();
            }
            

            Dispatcher.Invoke(DispatcherPriority.Normal, () =>
            {
                if (numOfDataPoints > 1000000)//line is about to pop out ...
                    _ChartHandler.ClearAllCharts(_DataRecording.GeneralDataM.EnabledCharts.Count);
            });
            _DataRecControlVM.StatusText = "Uploading...";
            _DataUploading.Start();
        }

        /// <summary>
        /// Divides the point count by values per message: bulk size with upload-next, 1500 on
        /// Ethernet, 4 on RS-232, otherwise 1. The result, in integer messages, is divided by 1000.
        /// For example, 60000 points on RS-232 give 15000 messages, or 15 s; 3 points on RS-232
        /// give 0.
        /// </summary>
        private static double EstimateUploadTimeSec(int nPoints)
        {
            var valsPerMsg = DataUploading.UseRecUploadNext ? CommAPIWrapper.MsgsInBulk :
                        CommAPIWrapper.Instance.CurrentConnectionData.CommChannelType == ChannelType.Ethernet ? 1500 :
                        CommAPIWrapper.Instance.CurrentConnectionData.CommChannelType == ChannelType.RS_232 ? 4 : 1;
            var mst = nPoints / valsPerMsg;
            const double factor = 1000;//just corrected to match practice
            return mst / factor;
        }

        private void NextPacketReceived(int recValsUploaded)
        {
            // Shows the remaining share; for example, 25000 of 100000 values uploaded gives 75.
            _DataRecControlVM.ProgressBarValue = 100d - (recValsUploaded * 100d / _NumOfValsToUpload);
        }

        /// <summary>
        /// On success it ends the cycle but keeps the auto file list, then runs PostHandling on a
        /// background task. After processing, IsInProgress stays true only if an auto wait was
        /// armed. The wait text is set after IsInProgress because that setter clears the status
        /// when false.
        /// </summary>
        private void UploadingEndedEventHandler(RecUploadResult e)
        {
            _UploadingPBarTimer.Stop();
            if (IsDumbError)
            {
                IsInProgress = false;
                RecProcessFinished?.Invoke(false); 
                return;
            }
            EndProcess(false, false);
            Dispatcher.Invoke(DispatcherPriority.Normal, () =>
            {
                _DataRecControlVM.StatusText = "Processing...";
            });
            new System.Threading.Tasks.Task((() =>
            {
                System.Threading.Thread.Sleep(100); //let the widgets process:
                PostHandling(e);
                RecProcessFinished?.Invoke(true);
                IsInProgress = _AutoRecordingTimer.Enabled;
                if (_AutoRecordingTimer.Enabled) _DataRecControlVM.StatusText = $"Waiting {(_AutoRecordingTimer.Interval / 1000):F2} sec...";
            })).Start();
        }

        /// <summary>
        /// Picks a heading by checking which command string the failed message contained, then adds
        /// the formatted error. It ends the cycle as an error.
        /// </summary>
        private void HandleError(SyvaZoEventArgs e)
        {
            var msg = "";
            if (e.MsgSent.Contains(_RecResolver.RecStart))
            {
                msg = "Start recording command failed:\n";
            }else if (e.MsgSent.Contains(_RecResolver.RecStop))
            {
                msg = "Stop recording command failed:\n";
            }
            msg += CommAPIWrapper.GetFormattedErrorText(e);
            ModalDialogHandler.Instance.Show(GVStr, msg);
            RecProcessFinished?.Invoke(false);
            EndProcess(true);
        }
        /// <summary>
        /// Routes command replies. The first reply after the pre-recording stop sends RecStart
        /// whatever its result. After that, errors are reported. A RecStart reply begins waiting
        /// for the recording to end, and a RecStop reply ends the cycle and clears the auto file
        /// list.
        /// </summary>
        private void HandleReceivedMessage(SyvaZoEventArgs e)
        {
            if (_IsSendingPreRecStop)
            {
                _IsSendingPreRecStop = false;
                _SOM.SendMessage("A", _RecResolver.RecStart); 
            }
            else if (e.IsError)
            {
                HandleError(e);
            }
            else if (e.MsgSent.Contains(_RecResolver.RecStart))
            {
                RecStartReplyReceived?.Invoke();
                _WaitForRecordingToEnd.Start();
            }else if (e.MsgSent.Contains(_RecResolver.RecStop))
            {
                _IsRecording = false;
                EndProcess(false, true);
            }
        }

        /// <summary>
        /// Runs on the timer thread when the auto delay ends. A new recording with upload starts
        /// only if still connected.
        /// </summary>
        private void StartAutoRecording()
        {
            _AutoRecordingTimer?.Stop();
            if (IsConnected)
            {
                StartRecording(true);
            }
        }
        #endregion //data recording

        #region BW
        /// <summary>
        /// Picks reference and response vectors and a filter frequency from the parent graph's
        /// name, and checks the recording gap for that case. Each PerformEstimateBW that returns
        /// true has already reported a result. If none does, the final "NA" message is sent.
        /// </summary>
        private void UpdateEstimateBWHandler()
        {
            if (!GraphsHandler.Instance.Contains(_GraphParent))
            {
                UpdateEstimateBW.Invoke("NA", "No Data");
                return;
            }
            var gap = GraphsHandler.Instance[_GraphParent].RecHeader.RecordingGap;
            if (_GraphParent.Contains("PIV"))
            {
                // PIV graphs allow a gap up to 32 and try position first, then velocity.
                if (gap > 32)
                {
                    UpdateEstimateBW.Invoke("NA", "Recorded data gap is too big");
                    return;
                }
                if (PerformEstimateBW("PosRef", "Pos", 200)) return;
                if (PerformEstimateBW("VelRef", "Vel[3]", 450)) return;
            }else if (_GraphParent == "Tuning_CurrentControl")
            {
                if (gap != 1)
                {
                    UpdateEstimateBW.Invoke("NA", "Recorded data gap is too big");
                    return;
                }
                if (PerformEstimateBW("CurrRef", "MotorCurr", 5000)) return;
            }else if (_GraphParent == "Tuning_ForceControl")
            {
                // For force control, the gap limit and the vectors depend on whether the setup has
                // no force sensor: gap 1 with current vectors, or gap up to 4 with force vectors.
                var isNoFs = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Force_NoForceSensor", false);
                if ((isNoFs && gap != 1) || (!isNoFs && gap > 4))
                {
                    UpdateEstimateBW.Invoke("NA", "Recorded data gap is too big");
                    return;
                }
                var refParam = isNoFs ? "CurrRef" : "ForceRef";
                var responseParam = isNoFs ? "MotorCurr" : "Force";
                var filtVal = isNoFs ? 5000 : 1000;
                if (PerformEstimateBW(refParam, responseParam, filtVal)) return;
            }
            UpdateEstimateBW.Invoke("NA", "Recorded data does not include the required parameters, or not for the active axis");
        }

        /// <summary>
        /// Both parameters must appear in the recording header with the current axis prefix. The
        /// lines are then matched by their string form without its first character. If the time,
        /// reference or response line is missing, it returns false so the caller can try another
        /// pair.
        /// </summary>
        private bool PerformEstimateBW(string refParam, string responseParam, int filtVal)
        {
            if (!CheckIfCorrectAxis(refParam) || !CheckIfCorrectAxis(responseParam)) return false;

            var parentGraph = GraphsHandler.Instance[_GraphParent];
            var tVec = parentGraph.Lines.FirstOrDefault(d => d.Title == "Recording Time");//first axis is always recordingTime and parameter range was already verified
            var invInput = parentGraph.Lines.FirstOrDefault(d => d.ToString().Substring(1) == refParam);
            var resp = parentGraph.Lines.FirstOrDefault(d => d.ToString().Substring(1) == responseParam);
                
            if (tVec != null && invInput != null && resp != null)
            {
                Algorithms.Instance.BW_Calculation(tVec.Data, invInput.Data, resp.Data, filtVal, _BW_RetParams);
                var bwStr = "";
                string toolTip;
                if (_BW_RetParams.ErrorCode == 0)
                {
                    // Results above 80% of the filter frequency get a "~" prefix; with a 200 Hz
                    // filter, for example, 170 Hz is shown as "~170 Hz".
                    if (_BW_RetParams.BW > filtVal*0.8) bwStr = "~";
                    bwStr += _BW_RetParams.BW.ToDisplayIntStr() + " Hz";
                    toolTip = $"Calculated using vectors (RecordingTime, {refParam}, {responseParam}), {tVec.Data.Count} points, filter: {filtVal} Hz";
                }
                else
                {
                    bwStr = $"ERR ({_BW_RetParams.ErrorCode})";
                    toolTip = $"Calculated using vectors (RecordingTime, {refParam}, {responseParam}), {tVec.Data.Count} points, filter: {filtVal} Hz, ERR: {GetBW_ErrorDescription(_BW_RetParams.ErrorCode)}";
                }
                UpdateEstimateBW.Invoke(bwStr, toolTip);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Converts a bandwidth calculation error code to text for the tooltip; codes not listed
        /// get "unknown error".
        /// </summary>
        private static string GetBW_ErrorDescription(int errCode)
        {
            switch (errCode)
            {
                case -1: return "Input length is wrong";
                case -2: return "Input time series is wrong";
                case -4: return "Reference signal does not include a rising edge step";
                case -7: return $"Input invReference is not squarewave";
                case -11: return $"FilterLPCutoffHz must be smaller than (RecordingRate / 2)";
                case -14: return $"Input data is too short (< 100) or too long (> 5000)";
                case -24: return $"Vector length after interpolation is too long (> 1000000)";
                case -25: return $"Response does not have time to rise, use smaller frequency";
                case -26: return $"Response does not have time to rise to 0.9 of Reference, use smaller frequency";
                case -27: return $"Response does not have time to rise to 0.98 of Reference, use smaller frequency";
                case -666: return $"Bad input parameters";
                case -667: return $"Input data length exceeds {30000} points";
                default: return "unknown error";
            }
        }

        private bool CheckIfCorrectAxis(string requiredParam)
        {
            // Prefixes the parameter with the active axis, for example "X" + "Pos" gives "XPos",
            // and compares it case-insensitively with the header mnemonics.
            var need = _DataRecording.GeneralDataM.Axis + requiredParam;
            return GraphsHandler.Instance[_GraphParent].RecHeader.Params.Any((d => string.Equals(d.Mnemonic, need, StringComparison.InvariantCultureIgnoreCase)));
        }
        #endregion //BW

        #region TABS
        /// <summary>
        /// The setup tabs show the recording model and the chart tabs show the chart handler, each
        /// opened on the chosen tool. The chosen tab is saved per GraphParent so UserControl_Loaded
        /// can restore it.
        /// </summary>
        private void TabButtonsOnButtonClickedEvent(object s, SimpleEvent_EventArgs e)
        {
            switch (e.Message)
            {
                case "General, Trigger":
                    CC_Main.Content = _DataRecording;
                    _DataRecording.NavigateToRequiredTool(e.Message);
                    break;
                case "Charts Setup":
                    CC_Main.Content = _DataRecording;
                    _DataRecording.NavigateToRequiredTool(e.Message);
                    break;
                case "Graphs":
                    CC_Main.Content = _ChartHandler;
                    _ChartHandler.ClickTabExternal(e.Message);
                    break;
                case "Analysis":
                    CC_Main.Content = _ChartHandler;
                    _ChartHandler.ClickTabExternal(e.Message);
                    break; 
                case "Manage":
                    CC_Main.Content = _ChartHandler;
                    _ChartHandler.ClickTabExternal(e.Message);
                    break;
                
            }
            SettingsHandler.Instance.SetSettingsData(GraphParent + "_GraphicsTab", e.Message);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Restores the last tab saved for this parent, or "General, Trigger" if none was
            // saved.
            TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(GraphParent + "_GraphicsTab", "General, Trigger"));
        }
        #endregion //TABS

        #region ExternalCommunication
        /// <summary>
        /// Adds the parameter with CAN description ccc to chart chartIdx (from 0) of the setup.
        /// </summary>
        public void AddVectorFromDraw(int chartIdx, int ccc)
        {
            // A CAN description that resolves to no parameter adds nothing.
            var pd = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(ccc);
            if (pd != null)
                _DataRecording.GeneralDataM.DataRecChartMs[chartIdx].AddVector(new DataRecVectorM(pd.ParameterAxis, pd.ParameterFullData.Mnemonic, pd.ParameterIndex), true);
        }

        /// <summary>
        /// The first trigger watches the parameter with CAN description ccc.
        /// </summary>
        public void SetTriggerFromDraw(int ccc)
        {
            // Nothing changes when the CAN description doesn't resolve to a parameter.
            var pd = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(ccc);
            if (pd != null)
                _DataRecording.GeneralDataM.AdvancedTriggersModel.Triggers[0].SetTrigger(pd.ParameterAxis, pd.ParameterFullData.Mnemonic, pd.ParameterIndex);
        }

        /// <summary>
        /// Shows a recording uploaded elsewhere as if this control had uploaded it.
        /// </summary>
        public void SetRecUploadResult(RecUploadResult res)
        {
            // Runs the same saving and loading as a normal upload on a background task. With the
            // flags left by earlier cycles, it may also arm an auto recording.
            System.Threading.Tasks.Task.Run(() => PostHandling(res));
        }

        public void SaveCurrentSettingsToDefaultFile()
        {
            _DataRecording.GeneralDataM.SaveToXML(FatherPageNameForDefaultDataRecSettingsFile);
        }

        public void LoadFromXMLFile(string file)
        {
            _DataRecording.GeneralDataM.LoadFromXML(file);
        }

        public void SetRecordingData(RecDataSetup data)
        {
            // The setup model is bound to the UI, so it is updated on the dispatcher thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, () =>
            {
                _DataRecording.GeneralDataM.SetRecordingData(data);
            });
        }
        /// <summary>
        /// Stops any current cycle first, then turns auto mode on and starts recording with upload;
        /// later cycles come from the auto timer.
        /// </summary>
        public void StartExtAutoRecording()
        {
            StopExtAutoRecording();
            _DataRecControlVM.IsAutoRecChecked = true;
            StartRecording(true);
        }
        public void StopExtAutoRecording()
        {
            // Auto mode is turned off first, so a PostHandling still running won't arm another
            // cycle. An active recording is then stopped by command; otherwise the cycle state and
            // auto file list are reset directly.
            _DataRecControlVM.IsAutoRecChecked = false;
            if (_IsRecording)
            {
                StopRecording();
            }
            else
            {
                EndProcess(false, true);
            }
        }
        #endregion //ExternalCommunication
    }
}
