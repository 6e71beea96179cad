/*
 * Drives a slow-logger panel for a connected controller and keeps its bound properties up to date.
 * A status handler pushes controller status values into hidden SmartIntTextBox instances, and
 * their change events feed the formatted properties that the XAML binds to. Connect and every
 * logger start send a fixed bulk query, and GotLoggerStats parses the results by position,
 * initializes LogData and, if the logger is on, starts an upload loop. In that loop GetLogData
 * sends a request, GotLogData appends the reply and restarts a one-shot timer, and the timer calls
 * GetLogData again until Stop sets _Stopped. CSV loading parses the header written by SaveCSV and
 * passes the packet lines to LogData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using AlgorithmsWrapper;
using GeneralComms;
using DataRecLib.DataLogger;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using StatusesLib;
using Timer = System.Timers.Timer;

namespace DataRecLib.SlowDataLogger
{
    public partial class DataView : INotifyPropertyChanged
    {
        /// <summary>
        /// Sizes _LoggedCANCodes and the code-name array in GotLoggerStats: 46 stats results minus
        /// the 6 read first leaves exactly 40 codes.
        /// </summary>
        public const int NumOfParams = 40;

        private readonly StatusHandler _StatusHandler = new StatusHandler("AlwaysUpdate");
        /// <summary>
        /// Maps controller status variable names to text boxes; the handler writes each received
        /// value into its box.
        /// </summary>
        private readonly List<MsgToControlArgs> _StatusCommands;
        private readonly List<string> _LoggerStatsQuery;

        public LoggerData LogData { get; } = new LoggerData();
        public Action<string> OnError { get; set; }

        public Action RequestStartLogging { get; set; }
        public Action<bool> LoggerOnChanged { get; set; }

        /// <summary>
        /// Not part of the visual tree: only receives status values, and its DataChangedEvent
        /// drives a formatted property.
        /// </summary>
        private readonly SmartIntTextBox _SITB_LoggerOn = new SmartIntTextBox();
        private bool _LoggerOn;
        private string _LogElapsedTime;
        private string _TimeFromStart;
        private bool _IsConnected;
        private string _ActualGapStr;
        private string _ActualPofStr;
        private string _PacketSize;
        private readonly SmartIntTextBox _SITB_PacketSize = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_LoggerState = new SmartIntTextBox();
        private string _LoggerState;
        private bool _LoggerWasRunning;
        private int _NumOfLoggedPackets;
        private bool _LogSpaceExceeded;

        private readonly APISendWrapper _SendStartLogger = new APISendWrapper(true);
        private readonly APISendWrapper _SendEndLogger = new APISendWrapper(true);
        /// <summary>
        /// Sends the whole query list and reports every reply at once through OnDone, with a state
        /// string that is empty on success.
        /// </summary>
        private readonly BulkSender _GetLoggerStats = new BulkSender(true);
        private readonly CanDescriptionBuilder _CDB = new CanDescriptionBuilder();
        private double _ActualGapMs;
        private int _ActualPOF;
        /// <summary>
        /// Entry i holds the code read from ALoggerAbout[i + 4].
        /// </summary>
        private readonly int[] _LoggedCANCodes = new int[NumOfParams];
        private int _ActualStartTime;
        private string _LogStartTime;
        private int _ControllerTime;
        private readonly Window _Parent;
        /// <summary>
        /// Set by Connect so that only the first LoggerOn update after connecting records whether
        /// the logger was already running.
        /// </summary>
        private bool _FirstStat;

        private readonly SmartIntTextBox SITB_LoggerGap;

        /// <summary>
        /// Fires once per Start, because AutoReset is false; GotLogData restarts it only after a
        /// reply is handled, so uploads never overlap.
        /// </summary>
        private readonly Timer _Timer = new Timer(10) { AutoReset = false };

        private readonly APISendWrapper _GetLogData = new APISendWrapper(true);

        /// <summary>
        /// Set by Stop and cleared by Start; while set, GotLogData drops replies and does not
        /// restart the timer, which ends the upload loop.
        /// </summary>
        private bool _Stopped;
        private bool _DynamicGap;


        public DataView(SmartIntTextBox loggerGapSITB, Window parent)
        {
            InitializeComponent();
            // Lets the XAML bindings resolve to this control's own properties.
            DataContext = this;

            SITB_LoggerGap = loggerGapSITB;
            _Parent = parent;

            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("LoggerOn", _SITB_LoggerOn),
                new MsgToControlArgs("LoggerStatus[1]", _SITB_PacketSize),
                new MsgToControlArgs("LoggerStatus[2]", SITB_FreeSpace),
				new MsgToControlArgs("LoggerStatus[3]", _SITB_LoggerState),
				new MsgToControlArgs("LoggerStatus[4]", SITB_LastPacketID),
                new MsgToControlArgs("LoggerStatus[5]", SITB_NumOfLostPackets),
            };

            // GotLoggerStats reads results by position, so this order (3 names, then
            // ALoggerAbout[1..43], 46 in all) must not change.
            _LoggerStatsQuery = new List<string> { "ALoggerOn", "ALoggerGap", "ATime", };
            for (var i = 1; i <= 43; i++)
                _LoggerStatsQuery.Add($"ALoggerAbout[{i}]");

            _GetLoggerStats.OnDone += GotLoggerStats;
			// Re-reading the stats after a start picks up the new gap, FIFO mode, start time and
			// codes, and starts the upload loop when the logger is on.
			_SendStartLogger.ServiceEndedEvent += (s, e) => UploadAboutData();
            _SendStartLogger.ErrorEvent += EnableThis;
            _Timer.Elapsed += (s, e) => GetLogData();

            _GetLogData.ServiceEndedEvent += GotLogData;

            // Any nonzero LoggerOn value counts as on.
            _SITB_LoggerOn.DataChangedEvent += sitb => LoggerOn = _SITB_LoggerOn.Value != 0;
            _SITB_PacketSize.DataChangedEvent += sitb => PacketSize = _SITB_PacketSize.Value.ToString();
            _SITB_LoggerState.DataChangedEvent += sitb => LoggerState = _SITB_LoggerState.Value.ToString();

            // Forwards LogData errors to whoever handles this control's errors.
            LogData.OnError += err => OnError?.Invoke(err);
        }



        public string LogElapsedTime
        {
            get => _LogElapsedTime;
            set
            {
                _LogElapsedTime = value;
                OnPropertyChanged();
            }
        }

        public string TimeFromStart
        {
            get => _TimeFromStart;
            set
            {
                _TimeFromStart = value;
                OnPropertyChanged();
            }
        }

        public bool IsConnected
        {
            get => _IsConnected;
            set
            {
                _IsConnected = value;
                OnPropertyChanged();
            }
        }

        public string ActualGapStr
        {
            get => _ActualGapStr;
            set
            {
                _ActualGapStr = value;
                OnPropertyChanged();
            }
        }

        public string ActualPofStr
        {
            get => _ActualPofStr;
            set
            {
                // Stores a description, not the raw value: "0" means pause, and anything else,
                // including the "" passed by Clear, means overwrite. SaveCSV receives this text,
                // and LoadCSV looks for "Pause" in it.
                _ActualPofStr = (value == "0") ? "Pause logging until FIFO is not full" : "Overwrite oldest packet in the FIFO";
                OnPropertyChanged();
            }
        }


        public string PacketSize
        {
            get => _PacketSize;
            set
            {
                // n counts the ID or time field plus the parameters: 5 gives "1 x ID + 4 x
                // parameters", 0 gives an empty string, and text that is not a number throws.
                var n = int.Parse(value);
                _PacketSize = n == 0
                    ? ""
                    : $"1 x {(CommAPIWrapper.IdentityContainer.SlowLoggerByTime ? "Time" : "ID")} + {n - 1} x parameters";
                OnPropertyChanged();
            }
        }

        public string LoggerState
        {
            get => _LoggerState;
            set
            {
                // Any other text, including the "" passed by Clear, shows Unknown with the hidden
                // state box's current value.
                switch (value)
                {
                    case "0": _LoggerState = "Not logging"; break;
                    case "1": _LoggerState = "Logging"; break;
                    case "2": _LoggerState = "Paused (full)"; break;
                    default: _LoggerState = $"Unknown ({_SITB_LoggerState.Value})"; break;
                }

                OnPropertyChanged();
            }
        }
        public int MaxPacketsToLog => LogData.MaxPacketsToLog;

        public bool LoggerWasRunning
        {
            get => _LoggerWasRunning;
            set
            {
                _LoggerWasRunning = value;
                OnPropertyChanged();
            }
        }

        public int NumOfLoggedPackets
        {
            get => _NumOfLoggedPackets;
            set
            {
                _NumOfLoggedPackets = value;
                OnPropertyChanged();
                // MaxPacketsToLog has no setter of its own, so its change is raised here along
                // with the count it is compared against.
                LogSpaceExceeded = value >= MaxPacketsToLog;
                OnPropertyChanged(nameof(MaxPacketsToLog));
            }
        }

        public bool LogSpaceExceeded
        {
            get => _LogSpaceExceeded;
            set
            {
                _LogSpaceExceeded = value;
                OnPropertyChanged();
            }
        }

        public string LogStartTime
        {
            get => _LogStartTime;
            set
            {
                _LogStartTime = value;
                OnPropertyChanged();
            }
        }


		public bool LoggerOn
        {
            get => _LoggerOn;
            set
            {
                // LoggerWasRunning is taken only from the first update after Connect; later
                // updates leave it as it is.
                if (_FirstStat)
                {
                    LoggerWasRunning = value;
                    _FirstStat = false;
                }

                _LoggerOn = value;
                OnPropertyChanged();

                // Raised on every update, even when the value is unchanged.
                LoggerOnChanged?.Invoke(value);
            }
        }

        public bool DynamicGap
        {
            get => _DynamicGap;
            set
            {
                _DynamicGap = value;
                OnPropertyChanged();
            }
        }



        /// <summary>
        /// The control stays disabled until GotLoggerStats or a failed query calls EnableThis.
        /// _FirstStat is set before the status handler connects so that the first LoggerOn value is
        /// captured.
        /// </summary>
        public void Connect()
        {
            Clear();
            IsEnabled = false;
            _FirstStat = true;
            _Stopped = false;
            IsConnected = true;

            // The elapsed-time row is shown only for ID-based loggers, because only they compute
            // it from the last packet ID.
            SP_ElapsedTime.Visibility = CommAPIWrapper.IdentityContainer.SlowLoggerByTime ? Visibility.Collapsed : Visibility.Visible;

            _StatusHandler.Connect("A", _StatusCommands);
            UploadAboutData();
        }

        public void StartLogging()
        {
            // Cleared so the new run is not flagged as already running; the reply to the send
            // triggers UploadAboutData.
            LoggerWasRunning = false;
            _SendStartLogger.SendMessage("A", "LoggerOn=1");
        }

        public void Disconnect()
        {
            IsConnected = false;
            _StatusHandler.Disconnect(true);
        }

        private void UploadAboutData()
        {
            // Set again only if the stats show the logger is on.
            LogStartTime = "";
            _GetLoggerStats.Send(_LoggerStatsQuery);
        }

        private void GotLoggerStats(List<SyvaZoEventArgs> results, string state)
        {
            // On a failed query the control is re-enabled and LogData keeps its previous layout.
            if (!string.IsNullOrEmpty(state))
            {
                EnableThis(null, null);
                return;
            }

            // Positional cursor into results, matching the order of _LoggerStatsQuery.
            var n = 0;
            var loggerOn = results[n++].MsgReceived != "0";
            var loggerGap = int.Parse(results[n++].MsgReceived);
            _ControllerTime = int.Parse(results[n++].MsgReceived);
            var actualGapSamples = int.Parse(results[n++].MsgReceived);
            ActualPofStr = results[n++].MsgReceived;
            _ActualStartTime = int.Parse(results[n++].MsgReceived);
            var codes = new string[NumOfParams];
            // Runs results.Count - 6 times: 40 for the full 46-item query. A code of 0 marks an
            // unused slot and gets an empty name.
            for (var i = 0; i < results.Count - n; i++)
            {
                _LoggedCANCodes[i] = int.Parse(results[n + i].MsgReceived); 
				codes[i] = _LoggedCANCodes[i] == 0 ? "" : _CDB.GetParameterFromCanDescription(_LoggedCANCodes[i], CommAPIWrapper.MessagesContainer);
            };

            // With a dynamic gap there is no gap in ms; the configured gap is written back into
            // the host's gap box on the UI thread instead.
            if (actualGapSamples == -1)     // during logging using dynamic gap - we don't know the actual gap
            {
                _ActualGapMs = -1;
                DynamicGap = true;
                Dispatcher.Invoke(() =>
                {
                    SITB_LoggerGap.Value = loggerGap;
                    SITB_LoggerGap.SetNormalForeground();
                });
            }
            else
            {
                DynamicGap = false;
                // The gap in samples is converted to ms and shown with three decimals.
                _ActualGapMs = actualGapSamples * ConfigView.SamplesToMsec;
                ActualGapStr = _ActualGapMs.ToString("F3");
            }

            // Receives -1 as the gap when the gap is dynamic.
            LogData.Initialize(codes, _ActualGapMs);

            if (loggerOn)
            {
				// At this point we have 2 different reference to Time:
				// 1. Host		2. Controller

				// Controller is initially updated when the LoggerStatus is updated
				// actual start time is the Controller time of the first logging to be recorded
				// Controller time (now) is the Controller time after Stats request was catched
				// Host Time (now) is the Host time after Stats request was catched

				// EXAMPLE:
				// TX STATS (Host Time Now)
				// RX
				//		Controller Time
				//		Actual Start Time
				// RX STATS (Host Time Now)

				// Because the comm is attached we assume there is no time lag between the TX and the RX
				// Using the TX RX time frame we can calculate the host start logging time with a non-zero error
				// this error cannot be calculated nor known.


				var sec = _ControllerTime - _ActualStartTime;
                // The difference is taken as seconds back from the host's clock: controller time
                // 1000 and start time 940 give a start 60 s before now, formatted with the
                // invariant short date and time pattern.
                var t = DateTime.Now - TimeSpan.FromSeconds(sec);
                LogStartTime = t.ToString("g", CultureInfo.InvariantCulture);
                // The first upload is sent directly; later uploads come from the timer.
                GetLogData();
            }

            EnableThis(null, null);
        }

        private void GetLogData()
        {
            // Stops any pending tick so that a direct call and a timer tick do not both send a
            // request.
            _Timer?.Stop();
            _GetLogData.SendMessage("A", "LoggerUpload");
        }

        private void GotLogData(object o, SyvaZoEventArgs e)
        {
            // After Stop, the reply is discarded and the timer is not restarted.
            if (_Stopped)
                return;

            LogData.AppendData(e.MsgReceived);
            NumOfLoggedPackets = LogData.NumOfLoggedPackets;

            if (!CommAPIWrapper.IdentityContainer.SlowLoggerByTime)
            {
                var lastPacketId = 0;
                // SITB_LastPacketID is a UI control, so it is read through the dispatcher.
                Dispatcher.Invoke(() => { lastPacketId = SITB_LastPacketID.Value; });
                // Controller-side elapsed time comes from the last packet ID shown in the status
                // box, while TimeFromStart uses the last packet stored in LogData.
                LogElapsedTime = LogEntry.MsecToTimeStr(LogEntry.CalcElapsedMsec((uint)lastPacketId));
            }

            TimeFromStart = LogEntry.MsecToTimeStr(LogEntry.CalcElapsedMsec(LogData.LastPacketId));

            // The next upload starts 10 ms after this reply has been handled.
            _Timer.Start();
        }

        private void BTN_Start_OnClick(object sender, RoutedEventArgs e)
        {
            // Stops the timer first so that no upload runs while the log is cleared; the host
            // decides how logging actually starts.
            _Timer.Stop();
            IsEnabled = false;
            TempDisableBtns(BTN_Start);
            _Stopped = false;
            Clear();
            RequestStartLogging?.Invoke();
        }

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
            // Set before sending LoggerOn=0 so that any upload reply still in flight is dropped.
            _Stopped = true;
            TempDisableBtns(BTN_Stop);
            _Timer.Stop();
            _SendEndLogger.SendMessage("A", "LoggerOn=0");
        }

        /// <summary>
        /// Disables the button for one second on a background task, then re-enables it through the
        /// dispatcher, which blocks repeated clicks.
        /// </summary>
        private void TempDisableBtns(Button btn)
        {
            btn.IsEnabled = false;
            new Task(() =>
            {
                Thread.Sleep(1000);
                Dispatcher.Invoke(() => btn.IsEnabled = true);
            }).Start();
        }

        #region CSV

        private void BTN_SaveLog_OnClick(object sender, RoutedEventArgs e)
        {
            if (LogData.NumOfLoggedPackets == 0)
            {
                OnError?.Invoke("Log is empty..");
                return;
            }

            var fileName = BrowseDlgHelper.GetFileSave(
                "Graph file|*.agf|Comma separated values|*.csv",
                "SLowLogger_SaveLogStartDirectory");
            if (string.IsNullOrEmpty(fileName))
                return;
            try
            {
                // The extension check ignores case; any other name is saved as a graph file,
                // together with the parent window's position.
                if (fileName.ToLower().EndsWith(".csv"))
                    LogData.SaveCSV(fileName, _ActualGapMs, ActualPofStr, LogStartTime);
                else
                    LogData.SaveAGF(fileName, _Parent.Left, _Parent.Top);
            }
            catch (Exception ex)
            {
                OnError?.Invoke($"Failed saving file: {ex.Message}");
            }
        }

        private void BTN_LoadCSV_OnClick(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation only when there is logged data to lose.
            if (LogData.NumOfLoggedPackets > 0)
            {
                if (MessageBox.Show("All logged data will be overwritten.\nContinue?", "Slow Data Logger", MessageBoxButton.OKCancel) !=
                    MessageBoxResult.OK)
                {
                    return;
                }
            }

            var fileName = BrowseDlgHelper.GetFileOpen("Comma separated values|*.csv",
                "SLowLogger_SaveLogStartDirectory");

            if (string.IsNullOrEmpty(fileName)) 
                return;

            try
            {
                // Blank lines are removed, so the fixed header indices below count only non-empty
                // lines.
                var lines = File.ReadAllLines(fileName).Where(d => !string.IsNullOrEmpty(d)).ToArray();

                // By-time files have one extra header line, so they need 10 lines instead of 9.
                if (lines.Length < (CommAPIWrapper.IdentityContainer.SlowLoggerByTime ? 10 : 9))
					throw new Exception("invalid CSV file");

                var idx = 4;        // Version line
				
				var isVersionByTime = lines[idx].StartsWith("Logger Version");

                if (CommAPIWrapper.IdentityContainer.SlowLoggerByTime)
                {
                    if (!isVersionByTime)
						throw new Exception("The CSV file is a result of older Slow Logger recording (packets by ID), and is not supported by connected Controller");
					idx = 5;        // Skip Version line
                }
                else
                {
					if (isVersionByTime)
						throw new Exception("The CSV file is a result of new Slow Logger recording (packets by Samples), and is not supported by connected Controller");
				}

                // Each header line is "label:value"; the text after the first colon, with leading
                // tabs trimmed, is parsed.
                var tokens = lines[idx++].Split(':');
                _ActualGapMs = double.Parse(tokens[1].TrimStart('\t'));
                ActualGapStr = _ActualGapMs.ToString("F3");

                tokens = lines[idx++].Split(':');
                // Turned back into "0" or "1" so that the ActualPofStr setter rebuilds the same
                // description the live view shows.
                _ActualPOF = tokens[1].Contains("Pause") ? 0 : 1;
                ActualPofStr = _ActualPOF.ToString();

                tokens = lines[idx++].Split(new[] { ':' }, 2);
                LogStartTime = tokens[1].TrimStart('\t');

                // Adds one for the ID or time field, so PacketSize reads the same as it does for a
                // live recording.
                var numOfParams = LogData.LoadCSV(lines, idx, _ActualGapMs);
                PacketSize = (numOfParams + 1).ToString();

                NumOfLoggedPackets = LogData.NumOfLoggedPackets;
                // No live controller data backs a loaded file, so both elapsed-time fields are
                // left blank.
                LogElapsedTime = "";
                TimeFromStart = "";
            }
            catch (Exception ex)
            {
                OnError?.Invoke($"Failed loading file: {ex.Message}");
            }
        }

        private void EnableThis(object o, SimpleEvent_EventArgs e)
        {
            // Marshalled to the UI thread, because this is also called from communication
            // callbacks.
            Dispatcher.Invoke(() => IsEnabled = true);
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName supplies the name of the calling property.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
