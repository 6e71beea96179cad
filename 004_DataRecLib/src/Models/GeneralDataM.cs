/*
 * Holds the settings behind a data recording setup and moves them between the screen, the
 * controller and XML files. Six chart models supply the enabled vectors; those vectors, the
 * duration, the gap and the trigger model are turned into a list of text commands. The commands
 * are sent strictly one at a time, each reply starting the next. Reading back runs through
 * UploadRecParams, whose OnDone callback converts the uploaded gap and length into milliseconds
 * and seconds, then fills chart 1 and the triggers on the UI dispatcher. Connect must run before a
 * download or read-back, because only it creates the resolver those paths use.
 */
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using CharterLib;
using Charter;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using PCSuiteControls.ParameterSelection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using System.IO;
using System.ComponentModel;
using System.Xml;
using DataRecLib.Views;
using DataRecLib.Commands;

namespace DataRecLib.Models
{
    public class GeneralDataM : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Position in _DownloadCommandsList of the command now in flight. DownloadDataToController
        /// resets it to 0, and each successful reply advances it by one.
        /// </summary>
        private int _CurrentCommandIndex;

        /// <summary>
        /// Sender whose ServiceEndedEvent drives the command chain; see
        /// DownloadCommandsSOM_OnServiceEndedEvent.
        /// </summary>
        private readonly GeneralComms.APISendWrapper _DownloadCommandsSOM = new GeneralComms.APISendWrapper(false);
        /// <summary>
        /// Commands in send order: length, gap, one line per recording slot, then the trigger
        /// commands.
        /// </summary>
        private readonly List<string> _DownloadCommandsList = new List<string>();
        /// <summary>
        /// Dispatcher of the thread that built this model. Completion callbacks use it to update
        /// charts and triggers, so the model should be created on the UI thread.
        /// </summary>
        private readonly Dispatcher _UIDispatcher;
        /// <summary>
        /// Uploads the controller's current recording setup; its OnDone callback is
        /// ReadFromControllerFinished.
        /// </summary>
        private readonly UploadRecParams _RecParams;
        /// <summary>
        /// Sends the repeated PosRef queries that the Positions template averages into a trigger
        /// value.
        /// </summary>
        private readonly APISendWrapper _GetPosRef = new APISendWrapper(true);

        /// <summary>
        /// Number of PosRef replies received so far in the current template run; reset to 0 before
        /// the first query.
        /// </summary>
        private int _BuiltInPosRefCounter;
        /// <summary>
        /// Running sum of the parsed PosRef replies; it is divided by NumOfPosRefQuerries once all
        /// of them have arrived.
        /// </summary>
        private int _BuiltInPosRefAccumulate;
        /// <summary>
        /// Set by LoadFromXML. While false, SaveToXML writes nothing, so a file is never
        /// overwritten with settings that were never loaded.
        /// </summary>
        private bool _ContentWasLoaded;

        /// <summary>
        /// Created only in Connect. It supplies the names written after "A" in the length, gap and
        /// parameter commands, and it is passed to the upload.
        /// </summary>
        private CharterLib.RecParamsResolver _RecResolver;
        /// <summary>
        /// Number of PosRef samples averaged before the Positions template sets its trigger value.
        /// </summary>
        private const int NumOfPosRefQuerries = 10;

        private string _Axis;
        private bool _IsConnected;
        private double _Duration;
        private double _Gap;
        private double _ActualGap;
        private double _MinimalGap;
        private bool _IsUseMinGap;
        private bool _IsUseReference;
        private bool _UseLastAsReference;
        private string _ReferenceFilePath;
        private string _ReferenceFileName;
        /// <summary>
        /// Startup text; the Axis setter rewrites it for every new axis.
        /// </summary>
        private string _SetAllButtonText = "Set all to A axis";
        /// <summary>
        /// Divisor applied to the recording point budget while the minimal gap is in use; larger
        /// values give a larger minimal gap.
        /// </summary>
        private double _GapSliderValue = 5;
        /// <summary>
        /// Set by ReadFromController; decides whether ReadFromControllerFinishedEvent is raised
        /// after the upload completes.
        /// </summary>
        private bool _InvokeReadFinishedEvent;
        #endregion

        #region Events
        /// <summary>
        /// Raised with a readable message when a validation check fails or a controller reply
        /// reports an error.
        /// </summary>
        internal event SimpleEvent ErrorEvent;
        /// <summary>
        /// Raised with the text "General Data" after the last download command has been
        /// acknowledged.
        /// </summary>
        internal event SimpleEvent DataDownloadEndedEvent;
        #endregion

        #region Properties
        #region To View Models
        internal List<DataRecVectorsChartM> DataRecChartMs { get; } = new List<DataRecVectorsChartM>();
        /// <summary>
        /// Called with the uploaded number of data points, only when the read-back was started with
        /// invokeReadFinishedEvent set.
        /// </summary>
        internal Action<int> ReadFromControllerFinishedEvent { get; set; }
        /// <summary>
        /// Shared parameter selector. Selecting a vector in any chart pushes that vector's axis,
        /// mnemonic and index into it.
        /// </summary>
        internal ParameterSelectionM ChartsParameterSelectionM { get; } = new ParameterSelectionM("Selection:", true) { IsSetModifiedFG = false };
        /// <summary>
        /// Supplies the name used to find a default settings file when the requested XML file does
        /// not exist.
        /// </summary>
        internal Func<string> GetFatherDataRecName { get; set; }
        #endregion

        #region Constants
        /// <summary>
        /// Caption used for every dialog this model shows.
        /// </summary>
        internal static string DataRecStr => "Data Recording";

        /// <summary>
        /// Element names of the settings XML. DurationS, GapS and GapSliderValueS also serve as
        /// property-changed names, so renaming them changes both the file format and the change
        /// notifications.
        /// </summary>
        private const string DataRecordingParameters = "DataRecordingParameters";
        private const string Parameters = "Parameters";
        private const string DurationS = "Duration";
        private const string GapS = "Gap";
        private const string GapSliderValueS = "GapSliderValue";
        private const string ReferenceFilePathS = "ReferenceFilePath";
        #endregion

        #region Properties


        public int RecSysID { get; }
        internal string LoadedFileName { get; set; }
        /// <summary>
        /// Pushes a new axis to the triggers, the parameter selector, the static default axis of
        /// DataRecVectorM and every chart. It then refreshes the usage marks and rewrites the
        /// set-all button text.
        /// </summary>
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                AdvancedTriggersModel.Axis = value;
                ChartsParameterSelectionM.CurrentAxis = value;
                DataRecVectorM.CurrentAxis = value;
                RefreshMUI_Used();
                foreach (var chart in DataRecChartMs)
                {
                    chart.Axis = value;
                }
                SetAllButtonText = $"Set all to {value}{AxisHelper.AxisPostfix}";
                OnPropertyChanged(nameof(Axis));
            }
        }

        public AdvancedTriggersV AdvancedTriggersWindow { get; set; }

        public string SetAllButtonText
        {
            get { return _SetAllButtonText; }
            set { _SetAllButtonText = value; OnPropertyChanged(nameof(SetAllButtonText)); }
        }

        public ICommand AdvancedTriggersBtnCommand { get; }

        public bool IsConnected
        {
            get { return _IsConnected; }
            set { _IsConnected = value; OnPropertyChanged(nameof(IsConnected)); }
        }

        public AdvancedTriggersM AdvancedTriggersModel { get; }

        /// <summary>
        /// Changing the duration changes how many points the enabled vectors need, so the minimal
        /// gap is recalculated on every assignment.
        /// </summary>
        public double Duration
        {
            get { return _Duration; }
            set
            {
                _Duration = value;
                OnPropertyChanged(DurationS);
                SetMinimalGapValue();
            }
        }

        /// <summary>
        /// Gap is in milliseconds. While IsUseMinGap is on, any value assigned here is replaced by
        /// MinimalGap, so callers cannot set a custom gap without first turning that mode off.
        /// </summary>
        public double Gap
        {
            get { return _Gap; }
            set
            {
                if (IsUseMinGap)
                {
                    value = MinimalGap;
                }

                _Gap = value;
                OnPropertyChanged(GapS);

                // Converts the requested gap into the gap the controller will really use. Example:
                // if CalculateActualGapValue returns 4 samples at a rate of 16000 per second,
                // ActualGap = 4 / 16000 * 1000 = 0.25 ms. This happens only while connected.
                if (IsConnected)
                {
                    double actualGap = DataRecParams.CalculateActualGapValue(Gap, CommAPIWrapper.Instance);
                    ActualGap = actualGap / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate * 1000;
                }
            }
        }

        /// <summary>
        /// Only the Gap setter updates this value, and only while connected, so it can be stale
        /// after a disconnect.
        /// </summary>
        public double ActualGap
        {
            get { return _ActualGap; }
            private set
            {
                _ActualGap = value;
                OnPropertyChanged(nameof(ActualGap));
            }
        }



        /// <summary>
        /// When the minimal gap is in use, the new minimum is also forwarded into Gap. There is no
        /// loop, because the Gap setter reads MinimalGap but never assigns it.
        /// </summary>
        public double MinimalGap
        {
            get { return _MinimalGap; }
            set
            {
                _MinimalGap = value;
                OnPropertyChanged(nameof(MinimalGap));

                if (IsUseMinGap)
                {
                    Gap = value;
                }
            }
        }

        /// <summary>
        /// Persisted in the user settings under DataRecording_IsUseMinGap. Turning it on snaps Gap
        /// to MinimalGap; turning it off leaves the current Gap as it is.
        /// </summary>
        public bool IsUseMinGap
        {
            get { return _IsUseMinGap; }
            set
            {
                _IsUseMinGap = value;
                SettingsHandler.Instance.SetSettingsData("DataRecording_IsUseMinGap", value.ToString());
                OnPropertyChanged(nameof(IsUseMinGap));

                if (value)
                {
                    Gap = MinimalGap;
                }
            }
        }

        /// <summary>
        /// Assigning the slider recalculates the minimal gap, which in turn moves Gap while the
        /// minimal gap is in use.
        /// </summary>
        public double GapSliderValue
        {
            get { return _GapSliderValue; }
            set
            {
                _GapSliderValue = value;
                OnPropertyChanged(GapSliderValueS);
                SetMinimalGapValue();
            }
        }

        #region Built In Template Selection Fields
        /// <summary>
        /// Template choices read by ApplyBuiltInTemplate. The main index picks chart 1's contents
        /// (cases 0 to 5 of ContinueApplyTemplate). The additional items are display strings
        /// matched literally in SetAdditionalChart. The time index picks the duration.
        /// </summary>
        public int BI_MainSelectedIdx
        {
            get; set;
        }
        public string BI_AdditionalSelectedItem_1
        {
            get; set;
        }
        public string BI_AdditionalSelectedItem_2
        {
            get; set;
        }
        public string BI_AdditionalSelectedItem_3
        {
            get; set;
        }
        public int BI_TimeSelectedIdx
        {
            get; set;
        }
        #endregion

        #region Reference
        /// <summary>
        /// Persisted in the user settings under DataRecording_IsUseGraphFromFileChecked on every
        /// assignment.
        /// </summary>
        public bool IsUseReference
        {
            get { return _IsUseReference; }
            set
            {
                _IsUseReference = value;
                SettingsHandler.Instance.SetSettingsData("DataRecording_IsUseGraphFromFileChecked", value.ToString());
                OnPropertyChanged(nameof(IsUseReference));
            }
        }

        /// <summary>
        /// Setting this to true also turns IsUseReference on; setting it to false leaves
        /// IsUseReference unchanged.
        /// </summary>
        public bool UseLastAsReference
        {
            get { return _UseLastAsReference; }
            set
            {
                _UseLastAsReference = value;
                OnPropertyChanged(nameof(UseLastAsReference));
                if (value)
                {
                    IsUseReference = true;
                }
            }
        }

        /// <summary>
        /// Raises no change notification of its own; the derived ReferenceFileName does.
        /// </summary>
        public string ReferenceFilePath
        {
            get { return _ReferenceFilePath; }
            set
            {
                _ReferenceFilePath = value;
                ReferenceFileName = Path.GetFileName(_ReferenceFilePath);
            }
        }
        public string ReferenceFileName
        {
            get { return _ReferenceFileName; }
            private set
            {
                _ReferenceFileName = value;
                OnPropertyChanged(nameof(ReferenceFileName));
            }
        }
        #endregion
        #endregion
        #endregion

        #region Public Methods
        /// <summary>
        /// Runs entirely on the creating thread, whose dispatcher is captured for later callbacks.
        /// _Charts is filled here even though it is declared further down, because field
        /// initializers run before the constructor body.
        /// </summary>
        internal GeneralDataM(int recSysID)
        {
            RecSysID = recSysID;
            _RecParams = new UploadRecParams();
            _UIDispatcher = Dispatcher.CurrentDispatcher;
            AdvancedTriggersBtnCommand = new AdvancedTriggersBtnCommand(this);
            AdvancedTriggersModel = new AdvancedTriggersM(this);
            _DownloadCommandsSOM.ServiceEndedEvent += DownloadCommandsSOM_OnServiceEndedEvent;
            _GetPosRef.ServiceEndedEvent += GotPosRef;
            // ApplyBuiltInTemplate sets IsConnected to false while polling PosRef. A failed query
            // restores it, provided the communication link itself is still up.
            _GetPosRef.ErrorEvent += (sender, args) => { if (CommAPIWrapper.Instance.IsConnected) { IsConnected = true; } };

            // Creates exactly six charts, titled Chart_1 to Chart_6. The same names go into
            // _Charts and serve as the XML section names when saving and loading.
            for (int i = 0; i < 6; i++)
            {
                DataRecChartMs.Add(new DataRecVectorsChartM() { ChartIndex = i + 1, Title = $"Chart_{i + 1}" });
                DataRecChartMs[i].VectorSelectedEvent += vector =>
                {
                    if (vector != null)
                    {
                        ChartsParameterSelectionM.SetSelection(vector.Axis, vector.Mnemonic, vector.Index);
                    }
                };
                DataRecChartMs[i].SetAllChartsToAxis += SetAllChartsToAxis;
                _Charts.Add($"Chart_{i + 1}");
            }

            _RecParams.OnDone += ReadFromControllerFinished;
            // Reads the stored setting, default true. Its setter writes the setting back, and
            // because MinimalGap is still 0 at this point, turning the mode on also sets Gap to 0
            // until a minimal gap is calculated.
            IsUseMinGap = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("DataRecording_IsUseMinGap", true);
        }

        /// <summary>
        /// Creates the resolver needed by downloads and read-backs. Reassigning Gap to itself
        /// computes ActualGap now that IsConnected is true, and snaps Gap to MinimalGap if that
        /// mode is on. Axis is set last so the new axis reaches every chart and the trigger model.
        /// </summary>
        internal void Connect(string axis)
        {
            _RecResolver = new RecParamsResolver(RecSysID);
            IsConnected = true;
            ChartsParameterSelectionM.Connect(axis);
            AdvancedTriggersModel.Connect(axis);
            DataRecVectorM.CurrentAxis = axis;
            Gap = _Gap;
            Axis = axis;

            foreach (var chart in DataRecChartMs)
            {
                // Each vector view builds its axis context menu only after connecting.
                foreach (var vectorView in chart.VectorsViews)
                {
                    vectorView.CreateAxisContextMenu();
                }
            }
        }

        /// <summary>
        /// Called from the Axis setter; forwards the refresh to the trigger model and to every
        /// chart.
        /// </summary>
        internal void RefreshMUI_Used()
        {
            AdvancedTriggersModel.RefreshMUI_Used();
            foreach (var chart in DataRecChartMs)
            {
                chart.RefreshMUI_Used();
            }
        }

        /// <summary>
        /// Leaves _RecResolver in place, so the next Connect replaces it with a fresh one.
        /// </summary>
        internal void Disconnect()
        {
            IsConnected = false;
            ChartsParameterSelectionM.Disconnect();
            AdvancedTriggersModel.Disconnect();
        }

        /// <summary>
        /// Every chart is attempted even after one fails, and the flags are ORed together so the
        /// user sees at most one warning.
        /// </summary>
        internal void SetAllChartsToAxis(string axis)
        {
            bool someVectorsCouldntBeChanged = false;
            foreach (var chart in DataRecChartMs)
            {
                chart.SetAllVectorsToAxis(axis, out bool cantBeChanged);
                someVectorsCouldntBeChanged |= cantBeChanged;
            }
            if (someVectorsCouldntBeChanged)
            {
                ModalDialogHandler.Instance.Show(DataRecStr, "Some" + AxisHelper.AxisPostfixPlural + " couldn't be changed due to parameter duplications", EDialogTheme.Warning);
            }
        }

        /// <summary>
        /// Computes the smallest gap, in milliseconds, that keeps the recording within the
        /// controller's point budget. The result is always a whole number of loop intervals, and at
        /// least one. A sample rate of 0 leaves MinimalGap untouched, which avoids dividing by
        /// zero.
        /// </summary>
        internal void SetMinimalGapValue()
        {
            if (CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate == 0)
            {
                return;
            }

            // Length of one control loop in milliseconds, for example 1000 / 20000 = 0.05 ms.
            double loopInterval = 1000.0 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            if (!IsConnected || Duration == 0)
            {
                MinimalGap = loopInterval;
                return;
            }

            int enabledVectorsCount = GetAllEnabledVectors().Count;
            if (enabledVectorsCount == 0)
            {
                MinimalGap = loopInterval;
                return;
            }

            // With the minimal gap in use, the budget is divided by the slider. A budget of 100000
            // with slider 5 leaves 20000 points.
            double maxShareToUse = CommAPIWrapper.IdentityContainer.MaxDataRecordingPoints;
            if (IsUseMinGap)
            {
                maxShareToUse /= GapSliderValue;
            }

            // Example: 1 s with 4 vectors at 20000 per second needs 80000 full-rate samples. 80000
            // / 20000 = 4 loops, so MinimalGap = 4 * 0.05 = 0.2 ms.
            double recordingPeriod = Duration * enabledVectorsCount * CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            double minimalGap = Math.Ceiling(recordingPeriod / maxShareToUse) * loopInterval;
            MinimalGap = Math.Max(minimalGap, loopInterval);
        }

        /// <summary>
        /// X-axis vectors are counted, because GetAllEnabledVectors includes them.
        /// </summary>
        internal int CalculateTotalNumOfPoints()
        {
            int enabledVectorsCount = GetAllEnabledVectors().Count;
            int recLength = DataRecParams.CalculateLengthValue(Gap, Duration, CommAPIWrapper.Instance);
            return enabledVectorsCount * recLength;
        }

        /// <summary>
        /// Replaces the charts, duration, triggers and gap with a template setup. The setup is
        /// ignored when it is null, or when every vector in every chart has CanCode 0. Because All
        /// is true on empty lists, a setup with no vectors at all also counts as invalid.
        /// </summary>
        internal void SetRecordingData(RecDataSetup data)
        {
            bool isParamsDataInvalid = data == null || data.ChartsData.All(d => d.Params.All(e => e.CanCode == 0));
            if (isParamsDataInvalid)
            {
                return;
            }

            ClearAllCharts(false);
            // Only the first six charts of the setup are used; any further charts are dropped.
            int numOfCharts = Math.Min(6, data.ChartsData.Count);
            for (int i = 0; i < numOfCharts; i++)
            {
                DataRecChartMs[i].Title = data.ChartsData[i].Name;
                DataRecChartMs[i].IsShowMeasurements = data.ChartsData[i].IsShowMeasurements;
                DataRecChartMs[i].IsEqualScale = data.ChartsData[i].IsEqualScale;

                foreach (RecDataSetup.Vector v in data.ChartsData[i].Params)
                {
                    // CAN codes with no known parameter return null and are skipped without
                    // warning. With UseActiveAxis, every vector goes onto the current axis instead
                    // of the axis encoded in the code.
                    ParameterData parameterData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(v.CanCode);
                    if (parameterData != null)
                    {
                        DataRecChartMs[i].AddVector(new DataRecVectorM(data.UseActiveAxis ? _Axis : parameterData.ParameterAxis,
                                                                       parameterData.ParameterFullData.Mnemonic,
                                                                       parameterData.ParameterIndex)
                        {
                            Color = v.Color,
                            IsScatter = v.IsScatter,
                            Measurement1Idx = ChartProperties.MeasurementsStrings.IndexOf(v.Measure_1),
                            Measurement2Idx = ChartProperties.MeasurementsStrings.IndexOf(v.Measure_2),
                            Gain = v.Gain
                        }, true);
                    }
                }

                if (data.ChartsData[i].ChartX_Axis != 0)
                {
                    ParameterData xAxisParam = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(data.ChartsData[i].ChartX_Axis);
                    if (xAxisParam != null)
                    {
                        DataRecChartMs[i].AddVector(new DataRecVectorM(data.UseActiveAxis ? _Axis : xAxisParam.ParameterAxis,
                                                                       xAxisParam.ParameterFullData.Mnemonic,
                                                                       xAxisParam.ParameterIndex)
                        {
                            IsXAxis = true
                        }, true);
                    }
                }
            }

            // Duration is set before the gap so that MinimalGap is already computed for the new
            // duration when the minimal gap mode is applied below.
            Duration = (data.Period > 0) ? data.Period : 1;
            AdvancedTriggersModel.SetTriggersData(data.TriggersParamsMgr);

            // A gap of -1 selects minimal gap mode; a Resolution of -1 keeps the current slider
            // value.
            if (data.Gap == -1)
            {
                IsUseMinGap = true;
                if (data.Resolution != -1)
                {
                    GapSliderValue = data.Resolution;
                }
            }
            else
            {
                Gap = data.Gap;
            }
            
            // Caps the automatic recording length. IsUseMinGap is turned off first, because
            // otherwise the Gap setter would discard the scaled value. Example: 300000 points
            // against a 100000 limit triples the gap, and the total returns to about the limit.
            double recLength = DataRecParams.CalculateLengthValue(Gap, Duration, CommAPIWrapper.Instance) * GetAllEnabledVectors().Count;
            if (recLength > Charter.ChartData.MaxAutoRecLength)
            {
                IsUseMinGap = false;
                Gap *= recLength / Charter.ChartData.MaxAutoRecLength;
            }
        }

        /// <summary>
        /// Minimal gap mode is turned off so that the uploaded gap assigned in
        /// ReadFromControllerFinished is not replaced by MinimalGap. The charts are cleared now,
        /// and refilled only if the upload succeeds.
        /// </summary>
        internal void ReadFromController(bool invokeReadFinishedEvent)
        {
            if (IsUseMinGap)
            {
                IsUseMinGap = false;
            }

            _InvokeReadFinishedEvent = invokeReadFinishedEvent;
            ClearAllCharts(false);
            _RecParams.UploadRecordingParameters(Axis, _RecResolver);
        }

        public void OpenAdvancedTriggers()
        {
            AdvancedTriggersWindow = new AdvancedTriggersV(AdvancedTriggersModel) { DataContext = AdvancedTriggersModel };
            AdvancedTriggersWindow.ShowDialog();
        }

        /// <summary>
        /// Callback from the upload. On error it shows a dialog and stops, leaving the charts
        /// empty. RecGap is in samples and RecLength in points. Example: RecGap 2 at 10000 per
        /// second gives a gap of 0.2 ms, and a length of 5000 gives a duration of 1 s.
        /// </summary>
        private void ReadFromControllerFinished(string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                ModalDialogHandler.Instance.Show(DataRecStr, $"Failed uploading recording data: {error}", EDialogTheme.Normal);
                return;
            }

            Gap = (double)_RecParams.RecGap / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate * 1000;
            Duration = Gap * _RecParams.RecLength / 1000;

            // Invoke is synchronous, so the triggers and chart 1 are fully filled before
            // ReadFromControllerFinishedEvent fires.
            _UIDispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                AdvancedTriggersModel.SetTriggersData(_RecParams.TriggerMgr);
                // Trigger i of the model is matched with entry i of the uploaded trigger manager.
                // Sources with no known parameter keep whatever SetTriggersData gave them.
                for (int i = 0; i < _RecParams.TriggerMgr.TriggersParams.Count; i++)
                {
                    ParameterData parameterData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(_RecParams.TriggerMgr.TriggersParams[i].TrigValsContainer.RecTrigSrcCCC);
                    if (parameterData != null)
                    {
                        AdvancedTriggersModel.Triggers[i].SetTrigger(parameterData.ParameterAxis,
                                                                     parameterData.ParameterFullData.Mnemonic,
                                                                     parameterData.ParameterIndex);
                    }
                }

                // Every non-zero recorded parameter goes into chart 1, whatever charts it came
                // from originally.
                foreach (int can in _RecParams.RecParams.Where(d => d != 0))
                {
                    ParameterData parameterData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(can);
                    if (parameterData != null)
                    {
                        DataRecChartMs[0].AddVector(new DataRecVectorM(parameterData.ParameterAxis,
                                                                       parameterData.ParameterFullData.Mnemonic,
                                                                       parameterData.ParameterIndex), true);
                    }
                }

            }));

            if (_InvokeReadFinishedEvent)
            {
                ReadFromControllerFinishedEvent?.Invoke(_RecParams.NumOfDataPoints);
            }
        }

        /// <summary>
        /// Returns an empty string when the titles are valid, otherwise an error message. As a side
        /// effect, it names every untitled enabled chart with the first free DefaultChart_n; if
        /// DefaultChart_1 is taken, an empty title becomes DefaultChart_2. Only enabled charts are
        /// checked, and the duplicate check is case-sensitive.
        /// </summary>
        internal string AreChartsTitlesValid()
        {
            var chartMs = EnabledCharts;
            foreach (DataRecVectorsChartM chartM in chartMs.Where(d => (string.IsNullOrEmpty(d.Title))))
            {
                int i = 1;
                while (true)
                {
                    string defaultTitle = $"DefaultChart_{i}";
                    if (chartMs.All(d => d.Title != defaultTitle))
                    {
                        chartM.Title = defaultTitle;
                        break;
                    }
                    i++;
                }
            }
            var titles = chartMs.Select(d => d.Title);
            var allTitles = new Dictionary<string, int>();
            foreach (string title in titles)
            {
                if (allTitles.ContainsKey(title))
                {
                    return "Chart title must be unique";
                }
                allTitles.Add(title, 0);
            }

            return "";
        }

        /// <summary>
        /// Validates in order — titles, then trigger selections, then the vector set — and raises
        /// ErrorEvent on the first failure without sending anything. Passing -1 for recLen or
        /// recGap derives that value from Gap and Duration.
        /// </summary>
        internal void DownloadDataToController(int recLen, int recGap)
        {
            string error = AreChartsTitlesValid();
            if (string.IsNullOrEmpty(error) && !AdvancedTriggersModel.AreParamsSelectionsValid())
            {
                error = "Invalid trigger index selected";
            }
            if (!string.IsNullOrEmpty(error))
            {
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(error));
                return;
            }

            List<DataRecVectorM> uniqueVectors;
            error = IsParameterCollectionValid(GetAllEnabledVectors(), out uniqueVectors);
            if (!string.IsNullOrEmpty(error))
            {
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(error));
                return;
            }

            _CurrentCommandIndex = 0;
            _DownloadCommandsList.Clear();
            if (recLen == -1)
            {
                recLen = DataRecParams.CalculateLengthValue(Gap, Duration, CommAPIWrapper.Instance);
            }
            if (recGap == -1)
            {
                recGap = DataRecParams.CalculateActualGapValue(Gap, CommAPIWrapper.Instance);
            }

            // Length and gap always come first, so the list is never empty when sending starts.
            _DownloadCommandsList.Add($"A{_RecResolver.RecLength}={recLen}");
            _DownloadCommandsList.Add($"A{_RecResolver.RecGap}={recGap}");
            // Every slot up to MaxNumOfRecVectors is written, 1-based, with 0 in any slot that no
            // unique vector fills. The slot order follows the order in which vectors first appear
            // across the enabled charts.
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors; i++)
            {
                string canCmd;
                if (i >= uniqueVectors.Count)
                {
                    canCmd = $"A{_RecResolver.RecParam}[{i + 1}]=0";
                }
                else
                {
                    MessageData msgData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(uniqueVectors[i].Mnemonic);
                    // A mnemonic the connected controller does not know is logged to the dialog
                    // history, and its slot is written as 0 rather than aborting the download.
                    if (msgData == null)
                    {
                        ModalDialogHandler.Instance.AddToHistory(DataRecStr, $"{uniqueVectors[i].Mnemonic} is not supported by connected controller", EDialogTheme.Normal);
                        canCmd = $"A{_RecResolver.RecParam}[{i + 1}]=0";
                    }
                    else
                    {
                        // A vector whose axis is "?" is recorded on the model's current axis.
                        string currAxis = (uniqueVectors[i].Axis == "?") ? Axis : uniqueVectors[i].Axis;
                        int can = msgData.GetCanMessage(currAxis, uniqueVectors[i].Index);
                        canCmd = $"A{_RecResolver.RecParam}[{i + 1}]={can}";
                    }
                }
                _DownloadCommandsList.Add(canCmd);
            }
            _DownloadCommandsList.AddRange(AdvancedTriggersModel.CreateDownloadCommands());

            // Starts the reply-driven chain; this method returns before the controller has
            // received everything.
            SendMessageToController();
        }

        /// <summary>
        /// Collects vectors that are enabled or serve as an X axis, from enabled charts only. The
        /// same parameter in two charts appears twice here; IsParameterCollectionValid reduces the
        /// list to unique entries.
        /// </summary>
        internal List<DataRecVectorM> GetAllEnabledVectors()
        {
            List<DataRecVectorM> enabledVectors = new List<DataRecVectorM>();
            foreach (DataRecVectorsChartM chart in EnabledCharts)
            {
                enabledVectors.AddRange(chart.Vectors.Where(d => d.IsEnabled || d.IsXAxis).ToList());
            }

            return enabledVectors;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sends the command at _CurrentCommandIndex. The reply handler advances the index and
        /// calls back here, so commands leave strictly in list order. Once the index passes the
        /// end, DataDownloadEndedEvent is raised instead.
        /// </summary>
        private void SendMessageToController()
        {
            if (_CurrentCommandIndex >= _DownloadCommandsList.Count)
            {
                DataDownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs("General Data"));
                return;
            }

            _DownloadCommandsSOM.SendMessageAsIs(_DownloadCommandsList[_CurrentCommandIndex]);
        }

        /// <summary>
        /// An error reply stops the chain at the failing command; the rest of the list is not sent.
        /// </summary>
        private void DownloadCommandsSOM_OnServiceEndedEvent(object sender, SyvaZoEventArgs e)
        {
            if (e.IsError)
            {
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(CommAPIWrapper.GetFormattedErrorText(e)));
                return;
            }

            _CurrentCommandIndex++;
            SendMessageToController();
        }

        /// <summary>
        /// Defaults are applied only for built-in templates; loads and read-backs just empty the
        /// charts.
        /// </summary>
        internal void ClearAllCharts(bool isSetToDefaults)
        {
            foreach (var chart in DataRecChartMs)
            {
                chart.Clear();
                if (isSetToDefaults)
                {
                    chart.SetDefaults();
                }
            }
        }

        /// <summary>
        /// Returns the first error found, or an empty string. It outputs the vectors with duplicate
        /// FullMessage values removed, keeping the first occurrence in order. Example: PosRef of
        /// the same axis in charts 1 and 2 takes one slot.
        /// </summary>
        private static string IsParameterCollectionValid(List<DataRecVectorM> vectors, out List<DataRecVectorM> uniqueVectors)
        {
            uniqueVectors = new List<DataRecVectorM>();
            if (vectors.Count == 0)
            {
                return "No parameters selected for recording";
            }
            foreach (DataRecVectorM vector in vectors)
            {
                if (vector.BitsSelectM.IsUse && vector.BitsSelectM.MarkedBits.Count == 0)
                {
                    return $"{vector.FullMessage}: 'Bits' recording display is checked, but no bits are selected";
                }

                if (uniqueVectors.All(d => d.FullMessage != vector.FullMessage))
                {
                    uniqueVectors.Add(vector);
                }
            }

            // On a CI master, the first character of FullMessage identifies the port. Read-only,
            // axis-related, non-command parameters on ports that are not connected are collected
            // into a single message.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                string unitsNotConnected = "";
                foreach (var vector in uniqueVectors)
                {
                    string fullMessage = vector.FullMessage;
                    if (!StatusesLib.CiInfoHandler.Instance.IsPortConnected(fullMessage[0]))
                    {
                        MessageData msgData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(vector.Mnemonic);
                        if (msgData != null && !msgData.IsCommand && msgData.ReadOnly && msgData.IsAxisRelated)
                        {
                            unitsNotConnected += " " + fullMessage + ",";
                        }
                    }
                }
                if (!string.IsNullOrEmpty(unitsNotConnected))
                {
                    return "Remote unit disconnected.\nRecording the following parameters is meaningless:\n" + unitsNotConnected.TrimEnd(',');
                }
            }

            // A set whose only unique vector is an X-axis source is rejected, since there would be
            // no data to plot against it.
            if (uniqueVectors.Count == 1 && uniqueVectors[0].IsXAxis)
            {
                return "Can't record only x-axis data source";
            }

            if (uniqueVectors.Count > CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors)
            {
                return $"Please select up to {CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors} unique parameters to record.";
            }

            return "";
        }

        /// <summary>
        /// Refuses any force choice when the controller has no ForceRef mnemonic. Duration is 0.1,
        /// 0.5, 1 or 2 s for time indices 0 to 3, and 5 s for any other index. The gap is set so
        /// each vector gets 500 points; 0.5 s gives 0.5 / 500 * 1000 = 1 ms. With minimal gap mode
        /// on, the Gap setter replaces that value with MinimalGap.
        /// </summary>
        internal void ApplyBuiltInTemplate()
        {
            if (!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("ForceRef".ToUpper()))
            {
                if (BI_MainSelectedIdx == 2 || BI_AdditionalSelectedItem_1 == "Forces" || BI_AdditionalSelectedItem_2 == "Forces" || BI_AdditionalSelectedItem_3 == "Forces")
                {
                    ModalDialogHandler.Instance.Show(DataRecStr, "Force Control mode isn't supported by connected controller.", EDialogTheme.Normal);
                    return;
                }
            }

            Duration = (BI_TimeSelectedIdx == 0) ? 0.1 : ((BI_TimeSelectedIdx == 1) ? 0.5 : ((BI_TimeSelectedIdx == 2) ? 1 : (BI_TimeSelectedIdx == 3) ? 2 : 5));
            Gap = Duration / 500 * 1000;

            AdvancedTriggersModel.ApplyBuiltInTemplate(BI_MainSelectedIdx);

            if (BI_MainSelectedIdx == 5)
            {
                ContinueApplyTemplate();
                return;
            }
            // The Positions template first samples PosRef to set its trigger level. IsConnected is
            // set to false for the duration of the polling, and GotPosRef finishes the template.
            if (BI_MainSelectedIdx == 0)
            {
                IsConnected = false;
                _BuiltInPosRefCounter = 0;
                _BuiltInPosRefAccumulate = 0;
                _GetPosRef.SendMessage(Axis, "PosRef");
                return;
            }

            ContinueApplyTemplate();
        }

        /// <summary>
        /// A reply that does not parse adds 0 but still counts as one sample. Fewer than ten
        /// replies schedules the next query after 50 ms on a worker task.
        /// </summary>
        private void GotPosRef(object sender, SyvaZoEventArgs e)
        {
            int.TryParse(e.MsgReceived, out int posRef);
            _BuiltInPosRefAccumulate += posRef;
            _BuiltInPosRefCounter++;
            if (_BuiltInPosRefCounter < NumOfPosRefQuerries)
            {
                new Task(() =>
                {
                    Thread.Sleep(50);
                    _GetPosRef.SendMessage(Axis, "PosRef");
                }).Start();
                return;
            }

            // Integer average: a sum of 1005 over 10 queries gives 100. With several triggers the
            // user is asked first; on Cancel the trigger is left as it was, but the charts are
            // still filled.
            _UIDispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (AdvancedTriggersModel.NumOfTriggers > 1)
                {
                    if (ModalDialogHandler.Instance.Show(DataRecStr, "This will reset the number of triggers to '1'\nContinue?", EDialogTheme.Warning, "OK", "Cancel"))
                    {
                        AdvancedTriggersModel.NumOfTriggers = 1;
                        AdvancedTriggersModel.Triggers[0].TrgrValue = _BuiltInPosRefAccumulate / NumOfPosRefQuerries;
                    }
                }
                else
                {
                    AdvancedTriggersModel.Triggers[0].TrgrValue = _BuiltInPosRefAccumulate / NumOfPosRefQuerries;
                }
            }));

            IsConnected = true;
            _UIDispatcher.Invoke(DispatcherPriority.Normal, new Action(ContinueApplyTemplate));
        }

        /// <summary>
        /// Chart 1 gets the main choice and charts 2 to 4 the additional choices. Charts 5 and 6
        /// only receive their defaults.
        /// </summary>
        private void ContinueApplyTemplate()
        {
            ClearAllCharts(true);
            switch (BI_MainSelectedIdx)
            {
                case 0: // Positions
                    SetPosVectors(DataRecChartMs[0]);
                    break;
                case 1: // Velocities
                    SetVelVectors(DataRecChartMs[0]);
                    break;
                case 2: // Forces
                    SetForceVectors(DataRecChartMs[0]);
                    break;
                case 3: // Currents
                    SetCurrVectors(DataRecChartMs[0]);
                    break;
                case 4: // Voltages
                    SetVoltVectors(DataRecChartMs[0]);
                    break;
                case 5: // Position Error
                    SetPosErrVector(DataRecChartMs[0]);
                    break;
            }
            SetAdditionalChart(1, BI_AdditionalSelectedItem_1);
            SetAdditionalChart(2, BI_AdditionalSelectedItem_2);
            SetAdditionalChart(3, BI_AdditionalSelectedItem_3);
        }

        /// <summary>
        /// Items are matched by their exact display text. "None" disables the chart; any unmatched
        /// text leaves the chart with its defaults.
        /// </summary>
        private void SetAdditionalChart(int chartIdx, string additionalItem)
        {
            switch (additionalItem)
            {
                case "None":
                    DataRecChartMs[chartIdx].IsChartEnabled = false;
                    break;
                case "Velocities":
                    SetVelVectors(DataRecChartMs[chartIdx]);
                    break;
                case "Forces":
                    SetForceVectors(DataRecChartMs[chartIdx]);
                    break;
                case "Currents":
                    SetCurrVectors(DataRecChartMs[chartIdx]);
                    break;
                case "Voltages":
                    SetVoltVectors(DataRecChartMs[chartIdx]);
                    break;
                case "Pos. Error":
                    SetPosErrVector(DataRecChartMs[chartIdx]);
                    break;
                case "Fault Status":
                    DataRecChartMs[chartIdx].Title = additionalItem;
                    DataRecChartMs[chartIdx].AddVector(new DataRecVectorM(Axis, "ConFlt", 0), true);
                    break;
                case "Motion Status":
                    DataRecChartMs[chartIdx].Title = additionalItem;
                    DataRecChartMs[chartIdx].AddVector(new DataRecVectorM(Axis, "MotionStat", 0), true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each template helper titles the chart and adds a reference and an actual signal on the
        /// current axis.
        /// </summary>
        private void SetPosVectors(DataRecVectorsChartM chartM)
        {
            chartM.Title = "Positions";
            chartM.AddVector(new DataRecVectorM(Axis, "PosRef", 0), true);
            chartM.AddVector(new DataRecVectorM(Axis, "Pos", 0), true);
        }

        private void SetVelVectors(DataRecVectorsChartM chartM)
        {
            chartM.Title = "Velocities";
            chartM.AddVector(new DataRecVectorM(Axis, "dPosRef", 0), true);
            chartM.AddVector(new DataRecVectorM(Axis, "Vel", 3), true);
        }

        private void SetForceVectors(DataRecVectorsChartM chartM)
        {
            chartM.Title = "Forces";
            chartM.AddVector(new DataRecVectorM(Axis, "ForceRef", 0), true);
            chartM.AddVector(new DataRecVectorM(Axis, "Force", 0), true);
        }

        private void SetCurrVectors(DataRecVectorsChartM chartM)
        {
            chartM.Title = "Currents";
            chartM.AddVector(new DataRecVectorM(Axis, "CurrRef", 0), true);
            chartM.AddVector(new DataRecVectorM(Axis, "MotorCurr", 0), true);
        }

        private void SetVoltVectors(DataRecVectorsChartM chartM)
        {
            chartM.Title = "Voltages";
            chartM.AddVector(new DataRecVectorM(Axis, "Va", 0), true);
            chartM.AddVector(new DataRecVectorM(Axis, "Vb", 0), true);
        }

        private void SetPosErrVector(DataRecVectorsChartM chartM)
        {
            chartM.Title = "Position Error";
            chartM.AddVector(new DataRecVectorM(Axis, "PosErr", 0), true);
        }

        /// <summary>
        /// Returns true without writing when no content was loaded or the trigger model is not
        /// connected, so callers see success. It returns false only if the writer cannot be
        /// created. Numbers are written with six decimals, followed by one section per chart under
        /// the names in _Charts, which must match what LoadFromXML reads.
        /// </summary>
        internal bool SaveToXML(string filePath)
        {
            if (!_ContentWasLoaded || !AdvancedTriggersModel.IsConnected)
            {
                return true;// nothing was done, sparing the file
            }

            XmlTextWriterExt xmlWriter;
            try
            {
                xmlWriter = new XmlTextWriterExt(filePath, DataRecordingParameters);
            }
            catch (Exception)
            {
                return false;
            }

            xmlWriter.StartSection(Parameters, 1);
            {
                xmlWriter.WriteNode(DurationS, Duration.ToString("F6"), 2);
                xmlWriter.WriteNode(GapS, Gap.ToString("F6"), 2);
                xmlWriter.WriteNode(GapSliderValueS, GapSliderValue.ToString("F6"), 2);
                xmlWriter.WriteNode(ReferenceFilePathS, ReferenceFilePath, 2);
                AdvancedTriggersModel.SaveToXml(xmlWriter, 2);
            }
            xmlWriter.EndSection(1);

            for (int i = 0; i < 6; i++)
            {
                DataRecChartMs[i].WriteChartToXML(xmlWriter, _Charts[i]);
            }
            xmlWriter.EndDocument();

            return true;
        }

        /// <summary>
        /// XML section names, indexed like DataRecChartMs; filled in the constructor.
        /// </summary>
        private readonly List<string> _Charts = new List<string>();
        /// <summary>
        /// Builds a new list on every access, so changes to the returned list do not affect the
        /// charts.
        /// </summary>
        internal List<DataRecVectorsChartM> EnabledCharts => DataRecChartMs.Where(d => d.IsChartEnabled).ToList();

        /// <summary>
        /// Marks the content as loaded first, so a later SaveToXML writes even when defaults were
        /// used. A missing file falls back to a default file, found by name under
        /// PCSuiteData\DefaultDataRecSettings relative to the working directory; its vectors are
        /// moved to the active axis. If no such file exists, hard-coded defaults are loaded.
        /// </summary>
        internal void LoadFromXML(string filePath)
        {
            _ContentWasLoaded = true;
            bool useActiveAxis = false;
            if (!File.Exists(filePath))
            {
                string fileName = GetFatherDataRecName?.Invoke();
                if (!string.IsNullOrEmpty(fileName))
                {
                    string defaultFileFullName = $@"PCSuiteData\DefaultDataRecSettings\{Path.GetFileName(fileName)}";
                    if (File.Exists(defaultFileFullName))
                    {
                        filePath = defaultFileFullName;
                        useActiveAxis = true;
                    }
                }
                if (!useActiveAxis)
                {
                    LoadDefaults();
                    return;
                }
            }

            try
            {
                XmlHandler xml = new XmlHandler(filePath);

                // Charts are read before the parameters section, so a missing or duplicated
                // parameters section still leaves the charts loaded while duration and gap stay
                // unchanged.
                ClearAllCharts(false);
                for (int i = 0; i < 6; i++)
                {
                    ReadChartFromXML(xml, DataRecChartMs[i], _Charts[i], useActiveAxis);
                }

                XmlNodeList parametersList = xml.GetXmlNodeByName($"{DataRecordingParameters}/{Parameters}");
                if (parametersList is null || parametersList.Count != 1)
                {
                    return;
                }
                XmlNodeList advTriggersList = xml.GetXmlNodeByName($"{DataRecordingParameters}/{Parameters}/AdvancedTriggers");
                // A file without an AdvancedTriggers element is loaded into the first trigger
                // only.
                bool loadToFirstTriggerOnly = advTriggersList is null || advTriggersList.Count == 0;
                AdvancedTriggersModel.LoadFromXml(parametersList[0].ChildNodes, loadToFirstTriggerOnly);   
                
                // Nodes are applied in file order. A Gap read while minimal gap mode is on is
                // replaced by MinimalGap, and the slider read afterwards can move it again.
                foreach (XmlNode node in parametersList[0].ChildNodes)
                {
                    switch (node.Name)
                    {
                        case DurationS:
                            double.TryParse(node.InnerText, out double duration);
                            // A zero or unparsable duration becomes 1 s; an unparsable gap or
                            // slider value becomes 0.
                            if (duration == 0)
                            {
                                Duration = 1;
                            }
                            else
                            {
                                Duration = duration;
                            }
                            break;
                        case GapS:
                            double.TryParse(node.InnerText, out double gap);
                            Gap = gap;
                            break;
                        case GapSliderValueS:
                            double.TryParse(node.InnerText, out double gSliderValue);
                            GapSliderValue = gSliderValue;
                            break;
                        case ReferenceFilePathS:
                            ReferenceFilePath = node.InnerText;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any read error is shown in a dialog; whatever was already loaded before the
                // error is kept.
                ModalDialogHandler.Instance.Show(DataRecStr, $"Failed reading file {filePath} :\n{ex.Message}", EDialogTheme.Normal);
            }
        }

        /// <summary>
        /// Chart properties are read only when exactly one section carries the chart's name. Each
        /// stored vector is rebuilt in a temporary object, moved to the active axis when required,
        /// and dropped when the connected controller does not know its mnemonic. Mnemonics are
        /// looked up in upper case.
        /// </summary>
        private void ReadChartFromXML(XmlHandler xml, DataRecVectorsChartM chartM, string chartName, bool useActiveAxis)
        {
            XmlNodeList chartList = xml.GetXmlNodeByName($"{DataRecordingParameters}/{chartName}");
            if (chartList != null && chartList.Count == 1)
            {
                chartM.ReadChartFromXML(chartList[0].ChildNodes);
            }

            XmlNodeList vectorsList = xml.GetXmlNodeByName($"{DataRecordingParameters}/{chartName}/Vector");
            if (vectorsList == null)
            {
                return;
            }

            foreach (XmlNode node in vectorsList)
            {
                DataRecVectorM tempVector = new DataRecVectorM("", "", 0);
                tempVector.ReadVectorFromXML(node);
                if (useActiveAxis)
                {
                    tempVector.Axis = Axis;
                }
                if (CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(tempVector.Mnemonic.ToUpper()) != null)
                {
                    chartM.AddVector(tempVector, false);
                    tempVector.Refresh();
                }
            }
        }

        /// <summary>
        /// Fallback setup: 1 s duration, 1 ms gap (replaced by MinimalGap if minimal gap mode is
        /// on), default triggers, and PosRef and Pos on axis "A" in chart 1, whatever the current
        /// axis.
        /// </summary>
        private void LoadDefaults()
        {
            Duration = 1;
            Gap = 1;
            AdvancedTriggersModel.LoadDefaults();
            ClearAllCharts(false);
            DataRecChartMs[0].AddVector(new DataRecVectorM("A", "PosRef", 0), true);
            DataRecChartMs[0].AddVector(new DataRecVectorM("A", "Pos", 0), true);
        }
        #endregion

        #region PropertyChange Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers pass either nameof or the XML name constants; both equal the property names.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
