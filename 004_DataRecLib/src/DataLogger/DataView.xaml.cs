/*
 * Drives the controller's data recorder from a WPF panel and mirrors its state into bindable
 * properties. A status handler pushes LoggerOn and LoggerStatus values into SmartIntTextBoxes, and
 * their change events turn the raw numbers into display strings. Connect, and every start command
 * that succeeds, runs a bulk query of recorder settings. If the recorder is on, that query opens a
 * polling chain: each LoggerUpload reply is appended to LogData and re-arms a one-shot 10 ms timer
 * for the next upload. Stop breaks the chain through _Stopped, and recordings are saved to or
 * loaded from files through LogData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo.Services;
using SyvaZo;
using GeneralServices;
using GeneralComms;
using PCSuiteCommons.CustomControls;
using StatusesLib;

namespace DataRecLib.DataLogger
{
    public partial class DataView : INotifyPropertyChanged
    {
        private bool _LoggerOn;
        private string _LogElapsedTime;
        private string _TimeFromStart;
        private bool _IsConnected;
        private string _ActualGapStr;
        private string _ActualPofStr;
        private string _PacketSize;
        private string _LoggerState;
        /// <summary>
        /// Records whether the recorder was already on at the first status after Connect;
        /// StartLogging clears it.
        /// </summary>
        private bool _LoggerWasRunning;
        private int _NumOfLoggedPackets;
        private bool _LogSpaceExceeded;
        private string _LogStartTime;
        private bool _DynamicGap;
        /// <summary>
        /// Number of parameter slots; the stats query asks for NumOfParams + 3 ALoggerAbout
        /// entries, and three of those are settings rather than CAN codes.
        /// </summary>
        public const int NumOfParams = 40;
        private readonly List<GeneralComms.MsgToControlArgs> _StatusCommands;
        private readonly List<string> _LoggerStatsQuery;
        /// <summary>
        /// Sampling gap in milliseconds, or -1 when the controller reports a dynamic gap; it is
        /// passed into LogData and written into the CSV header on save.
        /// </summary>
        private double _ActualGapMs;
        private int _ActualPOF;
        private int _ActualStartTime;
        private int _ControllerTime;
        private readonly Window _Parent;
        /// <summary>
        /// Set by Connect so that the next LoggerOn value is copied into LoggerWasRunning exactly
        /// once.
        /// </summary>
        private bool _FirstStat;
        private readonly SmartIntTextBox SITB_LoggerGap;
        /// <summary>
        /// Set by Stop and cleared by Start and Connect; GotLogData checks it before appending, so a reply that
        /// arrives after Stop is dropped and the timer is not re-armed.
        /// </summary>
        private bool _Stopped;

        public Action<string> OnError { get; set; }
        public Action RequestStartLogging { get; set; }
        public Action<bool> LoggerOnChanged { get; set; }
        public bool LoggerOn
        {
            get { return _LoggerOn; }
            set
            {
                if (_FirstStat)
                {
                    LoggerWasRunning = value;
                    _FirstStat = false;
                }
                _LoggerOn = value;
                OnPropertyChanged("LoggerOn");
                LoggerOnChanged?.Invoke(value);
            }
        }
        public string LogElapsedTime
        {
            get { return _LogElapsedTime; }
            set { _LogElapsedTime = value; OnPropertyChanged("LogElapsedTime"); }
        }
        public string TimeFromStart
        {
            get { return _TimeFromStart; }
            set { _TimeFromStart = value; OnPropertyChanged("TimeFromStart"); }
        }
        public bool IsConnected
        {
            get { return _IsConnected; }
            set { _IsConnected = value; OnPropertyChanged("IsConnected"); }
        }
        public string ActualGapStr
        {
            get { return _ActualGapStr; }
            set { _ActualGapStr = value; OnPropertyChanged("ActualGapStr"); }
        }
        public string ActualPofStr
        {
            get { return _ActualPofStr; }
            set
            {
                // Only the exact string "0" maps to the pause policy; any other value shows the
                // overwrite policy.
                _ActualPofStr = value == "0"
                    ? "Pause logging until FIFO is not full"
                    : "Overwrite oldest packet in the FIFO";
                OnPropertyChanged("ActualPofStr");
            }
        }
        public string PacketSize
        {
            get { return _PacketSize; }
            set
            {
                // The raw size counts one leading ID or time column plus the parameters, so 4
                // shows as "1 x Time + 3 x parameters" (or ID), and 0 blanks the text; a value
                // that is not numeric makes int.Parse throw.
                int intPktSize = int.Parse(value);
                _PacketSize = (intPktSize == 0) ? "" : string.Format("1 x {0} + {1} x parameters",
                    (CommAPIWrapper.IdentityContainer.DataLoggerByTime ? "Time" : "ID"), (intPktSize - 1));
                OnPropertyChanged("PacketSize");
            }
        }
        public string LoggerState
        {
            get { return _LoggerState; }
            set
            {
                // Codes 0 to 2 map to fixed labels; every other code falls to the Unknown label.
                switch (value)
                {
                    case "0": _LoggerState = "Not logging"; break;
                    case "1": _LoggerState = "Logging"; break;
                    case "2": _LoggerState = "Paused (full)"; break;
                    default: _LoggerState = string.Format("Unknown ({0})", _SITB_LoggerState.Value); break;
                }
                OnPropertyChanged("LoggerState");
            }
        }
        public bool LoggerWasRunning
        {
            get { return _LoggerWasRunning; }
            set { _LoggerWasRunning = value; OnPropertyChanged("LoggerWasRunning"); }
        }
        public int MaxPacketsToLog => LogData.MaxPacketsToLog;

        public int NumOfLoggedPackets
        {
            get { return _NumOfLoggedPackets; }
            set
            {
                _NumOfLoggedPackets = value;
                OnPropertyChanged("NumOfLoggedPackets");
                // Recomputed on every count change, so LogSpaceExceeded turns true once the count
                // reaches the LogData cap; MaxPacketsToLog is announced again because it is a
                // computed pass-through with no setter of its own.
                LogSpaceExceeded = value >= MaxPacketsToLog;
                OnPropertyChanged("MaxPacketsToLog");
            }
        }
        public bool LogSpaceExceeded
        {
            get { return _LogSpaceExceeded; }
            set { _LogSpaceExceeded = value; OnPropertyChanged("LogSpaceExceeded"); }
        }
        public string LogStartTime
        {
            get { return _LogStartTime; }
            set { _LogStartTime = value; OnPropertyChanged("LogStartTime"); }
        }
        public bool DynamicGap
        {
            get { return _DynamicGap; }
            set { _DynamicGap = value; OnPropertyChanged("DynamicGap"); }
        }
        public LoggerData LogData { get; } = new LoggerData();

        private readonly StatusHandler _StatusHandler = new StatusHandler("AlwaysUpdate");
        /// <summary>
        /// These boxes are never placed in the layout; they only receive pushed status values so
        /// that their DataChangedEvent can feed the properties above.
        /// </summary>
        private readonly SmartIntTextBox _SITB_LoggerOn = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_PacketSize = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_LoggerState = new SmartIntTextBox();
        private readonly APISendWrapper _SendStartLogger = new APISendWrapper(true);
        private readonly APISendWrapper _SendEndLogger = new APISendWrapper(true);
        private readonly BulkSender _GetLoggerStats = new BulkSender(true);
        private readonly CanDescriptionBuilder _CDB = new CanDescriptionBuilder();
        private readonly int[] _LoggedCANCodes = new int[NumOfParams];
        /// <summary>
        /// One-shot 10 ms timer: AutoReset is off, so each Elapsed fires a single upload, and
        /// GotLogData must call Start again to keep polling.
        /// </summary>
        private readonly Timer _Timer = new Timer(10) { AutoReset = false };
        private readonly APISendWrapper _GetLogData = new APISendWrapper(true);
        //ctor
        public DataView(SmartIntTextBox loggerGapSITB, Window parent)
        {
            InitializeComponent();
            DataContext = this;
            //create status commands
            SITB_LoggerGap = loggerGapSITB;
            _Parent = parent;
            // Each entry binds a controller variable to a text box that the status handler
            // updates; LoggerStatus indices 1 to 5 feed packet size, free space, state, last
            // packet ID and lost packets.
            _StatusCommands = new List<MsgToControlArgs>()
            {
                new MsgToControlArgs("LoggerOn", _SITB_LoggerOn, null),
                new MsgToControlArgs("LoggerStatus[1]", _SITB_PacketSize, null),
                new MsgToControlArgs("LoggerStatus[2]", SITB_FreeSpace, null),
                new MsgToControlArgs("LoggerStatus[3]", _SITB_LoggerState, null),
                new MsgToControlArgs("LoggerStatus[4]", SITB_LastPacketID, null),
                new MsgToControlArgs("LoggerStatus[5]", SITB_NumOfLostPackets, null)
            };
            //create logger stats query
            _LoggerStatsQuery = new List<string>
            {
                "ALoggerOn", "ALoggerGap", "ATime"
            };
            // Builds ALoggerAbout[1..43]; together with the three leading queries that makes 46
            // requests, which GotLoggerStats reads back by position.
            for (int i = 1; i <= NumOfParams + 3; i++)
            {
                _LoggerStatsQuery.Add(string.Format("ALoggerAbout[{0}]", i));
            }
            //bind GotLoggerStats
            _GetLoggerStats.OnDone += GotLoggerStats;
            //bind send events
            _SendStartLogger.ServiceEndedEvent += (s, e) => { UploadAboutData(); };
            // On a failed start the panel is re-enabled here, because the stats query that would
            // normally re-enable it is never sent.
            _SendStartLogger.ErrorEvent += EnableThis;
            //bind timer elapsed
            _Timer.Elapsed += (s, e) => GetLogData();
            _GetLogData.ServiceEndedEvent += GotLogData;
            //defines
            _SITB_LoggerOn.DataChangedEvent += sitb => LoggerOn = _SITB_LoggerOn.Value != 0;
            _SITB_PacketSize.DataChangedEvent += sitb => PacketSize = _SITB_PacketSize.Value.ToString();
            _SITB_LoggerState.DataChangedEvent += sitb => LoggerState = _SITB_LoggerState.Value.ToString();
            //log data events
            LogData.OnError += err => OnError?.Invoke(err);
        }

        public void Connect()
        {
            Clear();
            IsEnabled = false;
            _FirstStat = true;
            _Stopped = false;
            IsConnected = true;
            // Elapsed time is derived from the last packet ID, so it is hidden when the controller
            // records by time.
            SP_ElapsedTime.Visibility = CommAPIWrapper.IdentityContainer.DataLoggerByTime
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            _StatusHandler.Connect("A", _StatusCommands);
            // The panel stays disabled until this query completes; GotLoggerStats re-enables it on
            // both success and failure.
            UploadAboutData();
        }
        public void StartLogging()
        {
            LoggerWasRunning = false;
            // When this command ends, the start handler re-reads the settings, and that starts the
            // upload chain once the recorder reports on.
            _SendStartLogger.SendMessage("A", "LoggerOn=1");
        }
        public void Disconnect()
        {
            IsConnected = false;
            _StatusHandler.Disconnect(true);
        }
        private void UploadAboutData()
        {
            LogStartTime = "";
            _GetLoggerStats.Send(_LoggerStatsQuery);
        }
        private void GotLoggerStats(List<SyvaZoEventArgs> results, string state)
        {
            // A non-empty state means the bulk query failed; the panel is still re-enabled so the
            // user is not locked out.
            if (!string.IsNullOrEmpty(state))
            {
                EnableThis(null, null);
                return;
            }
            // MsgRecevied: {"ALoggerOn", "ALoggerGap", "ATime" ...
            int i = 0;
            // Results are read in query order: 0 to 2 are ALoggerOn, ALoggerGap and ATime, 3 to 5
            // are ALoggerAbout[1..3] (gap in samples, POF, start time), and the remainder are CAN
            // codes for the parameter slots.
            bool isLoggedDown = results[i++].MsgReceived != "0";
            int loggerGap = int.Parse(results[i++].MsgReceived);
            _ControllerTime = int.Parse(results[i++].MsgReceived);
            int intGap = int.Parse(results[i++].MsgReceived);
            ActualPofStr = results[i++].MsgReceived; //POF
            _ActualStartTime = int.Parse(results[i++].MsgReceived);
            string[] logParams = new string[NumOfParams];
            // Runs results.Count - 6 times, so the full 46 replies give 40 iterations, one per
            // slot; a code of 0 leaves that slot's name empty.
            for (int j = 0; j < results.Count - i; j++)
            {
                _LoggedCANCodes[j] = int.Parse(results[i + j].MsgReceived);
                logParams[j] = (_LoggedCANCodes[j] == 0) ? ""
                    : _CDB.GetParameterFromCanDescription(_LoggedCANCodes[j], CommAPIWrapper.MessagesContainer);
            }
            // -1 marks a dynamic gap with no fixed sample interval, so the configured ALoggerGap
            // value is written into the shared gap box on the UI thread instead.
            if (intGap == -1)
            {
                _ActualGapMs = -1;
                DynamicGap = true;
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    SITB_LoggerGap.Value = loggerGap;
                    SITB_LoggerGap.SetNormalForeground();
                }));
            }
            else
            {
                DynamicGap = false;
                // Converts the gap from samples to milliseconds; a gap of 4 samples becomes 4 ×
                // SamplesToMsec, shown with three decimals.
                _ActualGapMs = intGap * ConfigView.SamplesToMsec;
                ActualGapStr = _ActualGapMs.ToString("F3");
            }
            LogData.Initialize(logParams, _ActualGapMs);
            if (isLoggedDown)
            {
                // get start time
                DateTime startDT = DateTime.Now - TimeSpan.FromSeconds((_ControllerTime - _ActualStartTime));
                LogStartTime = startDT.ToDisplayDT();
                // Starts the upload chain only when the recorder is on.
                GetLogData();
            }
            EnableThis(null, null);
        }
        private void GetLogData()
        {
            // Stopping first cancels any pending tick, so a direct call cannot overlap a
            // timer-driven upload.
            _Timer?.Stop();
            _GetLogData.SendMessage("A", "LoggerUpload");
        }
        private void GotLogData(object o, SyvaZoEventArgs e)
        {
            if (_Stopped) return;
            LogData.AppendData(e.MsgReceived);
            NumOfLoggedPackets = LogData.NumOfLoggedPackets;
            if (!CommAPIWrapper.IdentityContainer.DataLoggerByTime)
            {
                int lastPacketId = 0;
                // The box belongs to the UI thread, so its value is read through a blocking
                // Dispatcher.Invoke before the elapsed time is computed.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { lastPacketId = SITB_LastPacketID.Value; }));
                LogElapsedTime = LogEntry.MsecToTimeStr(LogEntry.CalcElapsedMsec((uint)lastPacketId));
            }
            // TimeFromStart uses the last packet ID held by LogData, not the controller's status
            // value.
            TimeFromStart = LogEntry.MsecToTimeStr(LogEntry.CalcElapsedMsec(LogData.LastPacketId));
            // Re-arms the one-shot timer, so the next upload follows 10 ms after this reply is
            // processed.
            _Timer.Start();
        }
        private void BTN_Start_OnClick(object sender, RoutedEventArgs e)
        {
            // Polling stops and the display is cleared before the host is asked to start; the
            // panel stays disabled until the stats query re-enables it.
            _Timer.Stop();
            IsEnabled = false;
            TempDisableBtns(BTN_Start);
            _Stopped = false;
            Clear();
            RequestStartLogging?.Invoke();
        }
        /// <summary>
        /// Resets every displayed value and the recorded data, so a new recording or connection
        /// starts from zero packets.
        /// </summary>
        private void Clear()
        {
            _SITB_PacketSize.Value = 0;
            LoggerState = "";
            LogElapsedTime = "";
            TimeFromStart = "";
            ActualGapStr = "";
            ActualPofStr = "";
            LogStartTime = "";
            NumOfLoggedPackets = 0;
            LogData.Clear();
        }
        private void BTN_Stop_OnClick(object sender, RoutedEventArgs e)
        {
            _Stopped = true;
            TempDisableBtns(BTN_Stop);
            _Timer.Stop();
            // The stop flag and the timer are handled before LoggerOn=0 is sent, so no further
            // upload gets scheduled.
            _SendEndLogger.SendMessage("A", "LoggerOn=0");
        }
        /// <summary>
        /// Disables the clicked button for one second to absorb repeated clicks; a background task
        /// re-enables it through the dispatcher on the UI thread.
        /// </summary>
        private void TempDisableBtns(Button btn)
        {
            btn.IsEnabled = false;
            new Task(() =>
            {
                System.Threading.Thread.Sleep(1000);
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { btn.IsEnabled = true; }));
            }).Start();
        }

        private void BTN_SaveLog_OnClick(object sender, RoutedEventArgs e)
        {
            if (LogData.NumOfLoggedPackets == 0)
            {
                OnError?.Invoke("Log is empty..");
                return;
            }
            string filePath = BrowseDlgHelper.GetFileSave("Graph file|*.agf|Comma separated values|*.csv", "SLowLogger_SaveLogStartDirectory");
            if (string.IsNullOrEmpty(filePath)) return;
            try
            {
                // The chosen extension picks the format: .csv in any case writes CSV with the gap,
                // the POF text and the start time, and anything else writes the graph format with
                // the parent window's position.
                if (filePath.ToLower().EndsWith(".csv"))
                    LogData.SaveCSV(filePath, _ActualGapMs, ActualPofStr, LogStartTime);
                else
                {
                    LogData.SaveAGF(filePath, _Parent.Left, _Parent.Top);
                }
            }
            catch (Exception ex)
            {
                OnError?.Invoke("Failed saving file: " + ex.Message);
            }
        }

        private void BTN_LoadCSV_OnClick(object sender, RoutedEventArgs e)
        {
            // Confirmation is asked for only when existing data would be replaced.
            if (LogData.NumOfLoggedPackets > 0 &&
                MessageBox.Show("All logged data will be overwritten.\nContinue?", "Data Logger", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                return;
            string filePath = BrowseDlgHelper.GetFileOpen("Comma separated values|*.csv", "SLowLogger_SaveLogStartDirectory");
            if (string.IsNullOrEmpty(filePath)) return;
            try
            {
                string[] lines = File.ReadAllLines(filePath).Where(d => !string.IsNullOrEmpty(d)).ToArray();
                // By-time files carry one extra header line, so they need at least 10 non-empty
                // lines instead of 9.
                if (lines.Length < (CommAPIWrapper.IdentityContainer.DataLoggerByTime ? 10 : 9))
                    throw new Exception("invalid CSV file");
                int i = 4;
                // Going by the error messages, element 4 (after blank lines are dropped) starting
                // with "Logger Version" marks the by-time format, and each format is accepted only
                // by a matching controller.
                bool isCsvById = lines[i].StartsWith("Logger Version");
                if (CommAPIWrapper.IdentityContainer.DataLoggerByTime)
                {
                    if (!isCsvById)
                        throw new Exception("The CSV file is a result of older Data Logger recording (packets by ID), and is not supported by connected Controller");
                    // By-time files skip that version line, so their header fields start one
                    // element later.
                    i = 5;
                }
                else if (isCsvById)
                {
                    throw new Exception("The CSV file is a result of new Data Logger recording (packets by Samples), and is not supported by connected Controller");
                }
                //                                                 { Gap (ms): , |String ms value|
                string[] parts = lines[i++].Split(':');         // { Gap (ms)  ,  String ms value }
                // For example, "Gap (ms):\t12.500" splits to "\t12.500" and parses as 12.5; a
                // missing colon or a value that is not numeric throws and is reported as a failed
                // load.
                _ActualGapMs = double.Parse(parts[1].TrimStart('\t'));
                ActualGapStr = _ActualGapMs.ToString("F3");
                //                                                 { POF: , |Pause or stop| }
                parts = lines[i++].Split(':');                  // { POF  ,  Pause or stop }
                // Any text containing Pause maps to 0, which the ActualPofStr setter turns back
                // into the pause label; everything else maps to 1.
                _ActualPOF = parts[1].Contains("Pause") ? 0 : 1;
                ActualPofStr = _ActualPOF.ToString();
                //                                                 { Logging start time = |Date|Time| }
                LogStartTime = lines[i++].Replace("Logging start time:\t", "");
                // LoadCSV starts at the element after the header and returns the parameter count;
                // adding one restores the leading column, so a result of 3 shows as "1 x ... + 3 x
                // parameters".
                int packetSize = LogData.LoadCSV(lines, i, _ActualGapMs);
                PacketSize = (packetSize + 1).ToString();
                NumOfLoggedPackets = LogData.NumOfLoggedPackets;
                // The elapsed times are cleared because they describe a live recording, not a
                // loaded file.
                LogElapsedTime = "";
                TimeFromStart = "";
            }
            catch (Exception ex)
            {
                OnError?.Invoke("Failed loading file: " + ex.Message);
            }
        }

        //enable this
        private void EnableThis(object o, SimpleEvent_EventArgs e)
        {
            // Marshalled through the dispatcher so that callers on any thread, such as the send
            // error callback, can re-enable the panel.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
            }));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
