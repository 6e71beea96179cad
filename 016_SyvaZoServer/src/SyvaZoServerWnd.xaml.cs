/*
 * Runs the server window: it builds the socket server model, retrying through a dialog until it
 * starts or the user cancels, then wires the model's message, log and client events into bound
 * collections and counters and restores persisted settings. Model and sniffer callbacks reach
 * bound data only through Dispatcher.Invoke on the UI thread. Setting properties push their value
 * into the model or sniffer and write it to the user settings, which are saved only when
 * KillThyself runs. Every close path ends in KillThyself, which kills the process outright.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ZalmeVan;
using SyvaZoSniffer;
using Microsoft.Win32;
using ContextMenuStrip = System.Windows.Forms.ContextMenuStrip;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;
using NotifyIcon = System.Windows.Forms.NotifyIcon;

namespace SyvaZoServer
{
    /// <summary>
    /// Interaction logic for SyvaZoServerWnd.xaml
    /// </summary>
    public partial class SyvaZoServerWnd : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Count of entries in the communication history; it doubles as the position used to index
        /// and trim LogEntries, so it must always be reset together with that collection.
        /// </summary>
        public int NumOfLoggedMsgs
        {
            get => _NumOfLoggedMsgs;
            set { _NumOfLoggedMsgs = value; OnPropertyChanged(nameof(NumOfLoggedMsgs)); }
        }

        /// <summary>
        /// Raised on every received message whether or not logging is on, and never reset here.
        /// </summary>
        public int TotalMsgs
        {
            get => _TotalMsgs;
            set { _TotalMsgs = value; OnPropertyChanged(nameof(TotalMsgs)); }
        }

        public int NumOfDebugMsgs
        {
            get => _NumOfDebugMsgs;
            set { _NumOfDebugMsgs = value; OnPropertyChanged(nameof(NumOfDebugMsgs)); }
        }

        public string TitleText
        {
            get => _TitleText;
            set { _TitleText = value; OnPropertyChanged(nameof(TitleText)); }
        }

        /// <summary>
        /// Persisted setting; when true, minimizing hides the window and the tray icon's
        /// double-click brings it back.
        /// </summary>
        public bool IsMinimizeToTray
        {
            get => _IsMinimizeToTray;
            set { _IsMinimizeToTray = value; OnPropertyChanged(nameof(IsMinimizeToTray)); Properties.Settings1.Default.IsMinimizeToTray = value; }
        }

        /// <summary>
        /// The value goes to the model before notifying, so the server's simulation flag and the
        /// checkbox stay in step; it is also written to user settings.
        /// </summary>
        public bool AllowSim
        {
            get => _AllowSim;
            set { _AllowSim = value; _CommServer.AllowSim = value; OnPropertyChanged(nameof(AllowSim)); Properties.Settings1.Default.AllowSim = value; }
        }

        public string SimParamsFile
        {
            get => _SimParamsFile;
            set { _SimParamsFile = value; _CommServer.SimParamsFile = value; OnPropertyChanged(nameof(SimParamsFile)); Properties.Settings1.Default.SimParamsFile = value; }
        }
        /// <summary>
        /// Starts true to match the checkbox, but LogEntry.MaxMsgLen changes only when the
        /// LimitMsgLen setter runs.
        /// </summary>
        private bool _LimitMsgLen = true;
        private bool _IsSnifferEnabled = true;

        /// <summary>
        /// When on, message text is limited to _ToLeave (1000) characters; -1 turns the limit off.
        /// </summary>
        public bool LimitMsgLen
        {
            get => _LimitMsgLen;
            set { _LimitMsgLen = value; LogEntry.MaxMsgLen = value ? _ToLeave : -1; OnPropertyChanged(nameof(LimitMsgLen)); }
        }

        /// <summary>
        /// No backing field: the model owns the flag, so the checkbox always reads the server's own
        /// state.
        /// </summary>
        public bool IsActivateLog
        {
            get => _CommServer.IsActivateLog;
            set { _CommServer.IsActivateLog = value; OnPropertyChanged(nameof(IsActivateLog)); }
        }

        public bool ShowDebugLog
        {
            get => _ShowDebugLog;
            // Turning it off collapses both the splitter row and the debug row to zero; turning it
            // on sets only the splitter back to 5, and the debug row keeps its current height. It
            // touches named rows, so it needs InitializeComponent to have run.
            set
            {
                _ShowDebugLog = value;
                OnPropertyChanged(nameof(ShowDebugLog));
                Properties.Settings1.Default.ShowDebugLog = value;
                ROW_Separator.Height = new GridLength(value ? 5 : 0);
                if (!value)
                {
                    ROW_Debug.Height = new GridLength(0);
                }
            }
        }

        public bool SaveImplicitLog
        {
            get => _CommServer.SaveImplicitLog;
            set { _CommServer.SaveImplicitLog = value; OnPropertyChanged(nameof(SaveImplicitLog)); Properties.Settings1.Default.SaveImplicitLog = value; }
        }

        /// <summary>
        /// False both before the sniffer exists and when Npcap is missing.
        /// </summary>
        public bool IsSnifferAvailable => _sniffer?.IsNpcapInstalled ?? false;

        public bool IsSnifferEnabled
        {
            get => _IsSnifferEnabled;
            // Updates the sniffer's config and the stored setting first, then resumes or pauses
            // capture to match; with no sniffer only the field and the setting change.
            set
            {
                _IsSnifferEnabled = value;
                if (_sniffer != null) _sniffer.Config.Enabled = value;
                Properties.Settings1.Default.IsSnifferEnabled = value;
                OnPropertyChanged(nameof(IsSnifferEnabled));
                
                if (_sniffer != null)
                {
                    if (value) _sniffer.Resume();
                    else _sniffer.Pause();
                }
            }
        }

        private string _SnifferStatusText = "Unavailable";
        public string SnifferStatusText
        {
            get => _SnifferStatusText;
            private set { _SnifferStatusText = value; OnPropertyChanged(nameof(SnifferStatusText)); }
        }

        private Brush _SnifferStatusColor = Brushes.Gray;
        public Brush SnifferStatusColor
        {
            get => _SnifferStatusColor;
            private set { _SnifferStatusColor = value; OnPropertyChanged(nameof(SnifferStatusColor)); }
        }

        private string _SnifferStats = "0 pkts, 0 B";
        public string SnifferStats
        {
            get => _SnifferStats;
            private set { _SnifferStats = value; OnPropertyChanged(nameof(SnifferStats)); }
        }

        /// <summary>
        /// Called from sniffer events, possibly off the UI thread; Invoke blocks until the UI
        /// thread applies the text and colour. Any status other than Capturing or Paused shows as
        /// grey "Unavailable".
        /// </summary>
        private void UpdateSnifferStatus(SnifferStatus status)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                switch (status)
                {
                    case SnifferStatus.Capturing:
                        SnifferStatusText = "Capturing";
                        SnifferStatusColor = Brushes.Green;
                        break;
                    case SnifferStatus.Paused:
                        SnifferStatusText = "Paused";
                        SnifferStatusColor = Brushes.Orange;
                        break;
                    default:
                        SnifferStatusText = "Unavailable";
                        SnifferStatusColor = Brushes.Gray;
                        break;
                }
                OnPropertyChanged("IsSnifferCapturing");
            }));
        }

        /// <summary>
        /// The shown text comes from the sniffer's own GetStatisticsString, so the packet and byte
        /// arguments only act as the trigger.
        /// </summary>
        private void UpdateSnifferStats(long packets, long bytes)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                SnifferStats = _sniffer?.GetStatisticsString() ?? "0 pkts, 0 B";
            }));
        }

        /// <summary>
        /// Write-only switch passed straight to GlobalLogger.
        /// </summary>
        public bool ExtendedLogEnabled
        {
            set => GlobalLogger.ExtendedLogEnabled = value;
        }




        /// <summary>
        /// Replaced by a trimmed copy when the history grows too large, hence the private setter
        /// and the explicit change notification after each replacement.
        /// </summary>
        public ObservableCollection<LogEntry>        LogEntries      { get; private set; } = new ObservableCollection<LogEntry>();
        public ObservableCollection<DebugLogEntry>   DebugLogEntries { get; private set; } = new ObservableCollection<DebugLogEntry>();
        public ObservableCollection<ActiveClient>    ActiveClients   { get; }              = new ObservableCollection<ActiveClient>();
        /// <summary>
        /// Reuses ActiveClient with Id -1 for one row per channel.
        /// </summary>
        public ObservableCollection<ActiveClient>    ActiveChannels  { get; }              = new ObservableCollection<ActiveClient>();

        public SyvaZoServerWnd()
        {
            InitializeComponent();

            // Retries TryInitSocket until it returns true; false means the user chose to try
            // again, null means they cancelled, which closes the window and returns before any
            // event or setting is wired.
            bool? socketInit;
            while (!(socketInit = TryInitSocket()).GetValueOrDefault())
            {
                if (socketInit == null)
                {
                    RealClose();
                    return;
                }
            }

            // DataContext and subscriptions come only after the model exists, since every handler
            // and bound property reads _CommServer.
            DataContext = this;
            _CommServer.OnMsgReceived  += OnMsgReceived;
            _CommServer.OnLog          += OnLog;
            _CommServer.OnLogDebug     += OnLogDebug;
            _CommServer.OnClientAdded  += AddClientToUI;
            _CommServer.OnClientRemoved+= RemoveClientFromUI;
            _CommServer.OnKillRequest  += KillThyself;
            
            // Initialize sniffer
            InitializeSniffer();

            // The tray icon stays visible for the whole run; double-click restores a window hidden
            // by minimize-to-tray, and Exit goes through RealClose so no confirmation is asked.
            _NotifyIcon = new NotifyIcon { Icon = LoadAppIcon(), Visible = true };
            _NotifyIcon.DoubleClick += (sender, args) =>
            {
                Show();
                WindowState = WindowState.Normal;
            };
            _NotifyIcon.ContextMenuStrip = new ContextMenuStrip();
            var exitItem = new ToolStripMenuItem { Text = "Exit" };
            exitItem.Click += (sender, args) => 
            {
                RealClose();
            };
            _NotifyIcon.ContextMenuStrip.Items.Add(exitItem);
            
            try
            {
                // The title uses this executable's path with ".exe" replaced by "API", plus
                // major.minor.build of the referenced ZalmeVan assembly; for example
                // ...\SyvaZoServer.exe with version 2.3.4 gives "SyvaZoServer (...\ZalmeVan
                // v.2.3.4)". If the reference isn't found, modelAss is null and the catch sets the
                // fallback title.
                var execAss = System.Reflection.Assembly.GetExecutingAssembly();
                var modelAss = System.Array.Find(execAss.GetReferencedAssemblies(), d => d.Name.Equals("ZalmeVan", System.StringComparison.OrdinalIgnoreCase));
                TitleText = $"SyvaZoServer ({execAss.Location.Replace(".exe", "API")} v.{modelAss.Version.Major}.{modelAss.Version.Minor}.{modelAss.Version.Build})";
            }
            catch (System.Exception e)
            {
                GlobalLogger.Log(GlobalLogger.LogTypes.Fault, "SyvaZoServerModel()", e.Message);
                TitleText = "SyvaZoServer (failed loading assembly name/version!!!)";
            }

            try
            {
                // If the stored parameters file no longer exists, simulation is switched back off
                // and a debug entry explains why.
                AllowSim = Properties.Settings1.Default.AllowSim;
                if (AllowSim)
                {
                    var simParamsFile = Properties.Settings1.Default.SimParamsFile;
                    if (!System.IO.File.Exists(simParamsFile))
                    {
                        AllowSim = false;
                        OnLogDebug(new DebugLogEntry("SyvaZoServerWindow", $"Simulation parameters file:\n{simParamsFile}\nDoesn't exist!"));
                    }
                    else
                    {
                        SimParamsFile = Properties.Settings1.Default.SimParamsFile;
                    }
                }

                SaveImplicitLog     = Properties.Settings1.Default.SaveImplicitLog;
                ShowDebugLog        = Properties.Settings1.Default.ShowDebugLog;
                IsMinimizeToTray    = Properties.Settings1.Default.IsMinimizeToTray;
                // Starting hidden relies on the tray icon created above to restore the window.
                if (IsMinimizeToTray)
                {
                    Hide();
                }
            }
            catch
            {
                // Any failure while reading settings is treated as a possibly corrupt user config:
                // opening it raises ConfigurationErrorsException naming the file, which is then
                // deleted. If deletion fails the user is told to delete it and the deletion
                // exception is rethrown; if opening succeeds the original failure is dropped.
                try
                {
                    ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                }
                catch (ConfigurationErrorsException e)
                {
                    GlobalLogger.Log(GlobalLogger.LogTypes.Fault, "SyvaZoServerModel()", e.Message);
                    try
                    {
                        System.IO.File.Delete(e.Filename);
                    }
                    catch (System.Exception deleteEx)
                    {
                        GlobalLogger.Log(GlobalLogger.LogTypes.Fault, "SyvaZoServerModel()", deleteEx.Message);
                        MessageBox.Show($"Failed initializing SyvaZoServer User.Config file: {e.Filename}.\nThe file is corrupt.\nPlease delete it manually and restart the application.");
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the model starts, false when the user picks OK to retry, and null for
        /// Cancel or a closed dialog.
        /// </summary>
        private bool? TryInitSocket()
        {
            try
            {
                _CommServer = new SyvaZoServerModel();
                return true;
            }
            catch (System.Exception e)
            {
                var res = MessageBox.Show("Failed initializing SyvaZoServer.\nEx: " +
                                e.Message +
                                "\n\nPlease make sure only one instance is running, and no 3'rd party app, i.e. Firewall, Anti-virus, Anydesk, ToDesk, TeamViewer, is locking the local host Socket." +
                                "\n\nHit 'OK' to try again after closing the suspicious app, or 'Cancel' to shut down SyvaZoServer.",
                            "SyvaZoServer initialization",
                            MessageBoxButton.OKCancel,
                            MessageBoxImage.Hand);
                GlobalLogger.Log(GlobalLogger.LogTypes.Fault, "TryInitSocket()", e.Message);
                return res != MessageBoxResult.OK ? (bool?)null : false;
            }
        }

        /// <summary>
        /// Returns null when the embedded icon resource is missing, leaving the tray icon without
        /// an image.
        /// </summary>
        private static System.Drawing.Icon LoadAppIcon()
        {
            var resourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SyvaZoServer.AppIcon.ico");
            return resourceStream == null ? null :  new System.Drawing.Icon(resourceStream);
        }

        /// <summary>
        /// The sniffer logs under a Sniffer folder in the debug log directory. Without Npcap it
        /// returns before any subscription, so the status stays Unavailable and the model never
        /// gets the sniffer hook. The backing field is set directly, so restoring the setting
        /// neither calls Resume or Pause nor rewrites the setting.
        /// </summary>
        private void InitializeSniffer()
        {
            var snifferLogDir = Path.Combine(GlobalLogger.DebugLogDir(), "Sniffer");
            _sniffer = new SnifferService(new GlobalSnifferLogger(), snifferLogDir);
            
            if (!_sniffer.IsNpcapInstalled)
            {
                GlobalLogger.LogDebug("InitializeSniffer", "Npcap not installed - sniffer UI disabled");
                return;
            }

            // Subscribe to status updates
            _sniffer.OnStatusChanged += UpdateSnifferStatus;
            _sniffer.OnStatisticsUpdated += UpdateSnifferStats;
            _sniffer.OnSnapshotCreated += OnSnifferSnapshotCreated;

            _IsSnifferEnabled = Properties.Settings1.Default.IsSnifferEnabled;
            _sniffer.Config.Enabled = _IsSnifferEnabled;
            UpdateSnifferStatus(_sniffer.Status);
            OnPropertyChanged(nameof(IsSnifferEnabled));
            OnPropertyChanged(nameof(IsSnifferAvailable));

            // Hook into communication server
            _CommServer.SnifferHook = _sniffer;
            
            GlobalLogger.LogDebug("InitializeSniffer", $"Sniffer initialized. Status: {_sniffer.Status}");
        }

        /// <summary>
        /// Shows only the snapshot's file name, not its full path, in the debug log on the UI
        /// thread.
        /// </summary>
        private void OnSnifferSnapshotCreated(SnifferEventType eventType, string path)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                OnLogDebug(new DebugLogEntry("Sniffer", $"{eventType} snapshot created: {System.IO.Path.GetFileName(path)}"));
            }));
        }

        /// <summary>
        /// Does nothing when no sniffer exists; the result arrives later through
        /// OnSnifferSnapshotCreated.
        /// </summary>
        private void BTN_MarkCapture_OnClick(object sender, RoutedEventArgs e)
        {
            _sniffer?.TriggerSnapshot(SnifferEventType.Marked);
        }

        /// <summary>
        /// Opens the folder only if it already exists; otherwise the message shows the path, or
        /// "(unavailable)" when the sniffer or its file manager is null. Failures are logged, not
        /// shown.
        /// </summary>
        private void BTN_OpenSnifferFolder_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var folder = _sniffer?.FileManager?.SnifferDirectory;
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    System.Diagnostics.Process.Start("explorer.exe", folder);
                }
                else
                {
                    System.Windows.MessageBox.Show($"Sniffer folder does not exist yet:\n{folder ?? "(unavailable)"}",
                        "Sniffer", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
            }
            catch (System.Exception ex)
            {
                GlobalLogger.Log(GlobalLogger.LogTypes.Fault, "BTN_OpenSnifferFolder_OnClick", ex.Message);
            }
        }

        /// <summary>
        /// Bridges SyvaZoSniffer's ISnifferLogger to ZalmeVan.GlobalLogger.
        /// </summary>
        private class GlobalSnifferLogger : ISnifferLogger
        {
            public void LogDebug(string source, string message)
            {
                GlobalLogger.LogDebug(source, message);
            }

            public void LogDebugExt(string source, string message)
            {
                GlobalLogger.LogDebugExt(source, message);
            }

            public void LogFault(string source, string message)
            {
                // Faults go through the general Log call with LogTypes.Fault.
                GlobalLogger.Log(GlobalLogger.LogTypes.Fault, source, message);
            }
        }

        /// <summary>
        /// Final shutdown path for both model kill requests and window closing: settings are saved,
        /// the sniffer and tray icon disposed and the log saved before the process is killed,
        /// because Kill skips any later cleanup.
        /// </summary>
        private void KillThyself()
        {
            Properties.Settings1.Default.Save();
            _sniffer?.Dispose();
            _NotifyIcon?.Dispose();
            _CloseWithoutMsg = true;
            GlobalLogger.Log(GlobalLogger.LogTypes.Event, "KillThyself()", "Terminating process on shut-down");
            GlobalLogger.Save();
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Marks the close as intended so the Closing handler skips the confirmation and goes
        /// straight to KillThyself.
        /// </summary>
        private void RealClose()
        {
            _CloseWithoutMsg = true;
            Close();
        }

        /// <summary>
        /// Counts a message toward the history only while logging is on.
        /// </summary>
        private void OnMsgReceived()
        {
            TotalMsgs += 1;
            if (IsActivateLog)
            {
                NumOfLoggedMsgs += 1; 
            }
        }

        /// <summary>
        /// Index is NumOfLoggedMsgs + 1 at call time. Once the counter reaches _MaxLogEntries
        /// (100000), entries at positions counter-1000 to counter-1 (99000 to 99999) are copied
        /// into a new collection, the counter is set to 1000, and the new collection replaces the
        /// old one with a change notification so the list rebinds.
        /// </summary>
        private void OnLog(LogEntry entry)
        {
            entry.Index = NumOfLoggedMsgs + 1;
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                LogEntries.Add(entry);
                if (NumOfLoggedMsgs < _MaxLogEntries)
                {
                    return;
                }

                var temp = new ObservableCollection<LogEntry>();
                for (var i = NumOfLoggedMsgs - _ToLeave; i < NumOfLoggedMsgs; ++i)
                {
                    temp.Add(LogEntries[i]);
                }
                NumOfLoggedMsgs = _ToLeave;
                LogEntries      = temp;
                OnPropertyChanged(nameof(LogEntries));
            }));
        }

        /// <summary>
        /// Unlike OnLog, this counts the entry itself; when the count reaches 100000 it keeps
        /// entries 99000 to 99999, sets the count to 1000 and rebinds to the new collection.
        /// </summary>
        private void OnLogDebug(DebugLogEntry entry)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                entry.Index = NumOfDebugMsgs + 1;
                DebugLogEntries.Add(entry);
                if (++NumOfDebugMsgs < _MaxLogEntries)
                {
                    return;
                }
                var temp = new ObservableCollection<DebugLogEntry>();
                for (var i = NumOfDebugMsgs - _ToLeave; i < NumOfDebugMsgs; ++i)
                {
                    temp.Add(DebugLogEntries[i]);
                }
                NumOfDebugMsgs  = _ToLeave;
                DebugLogEntries = temp;
                OnPropertyChanged(nameof(DebugLogEntries));
            }));
        }

        /// <summary>
        /// A client row is added only if its UserId isn't listed yet; a channel row with Id -1 is
        /// added every time addChannel is true.
        /// </summary>
        private void AddClientToUI(SocketMessageData msgData, bool addChannel)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                if (ActiveClients.All(d => d.Id != msgData.UserId))
                {
                    ActiveClients.Add(new ActiveClient(msgData.UserId, msgData.Data.GetChannelTypeStr()));
                }
                if (addChannel)
                {
                    ActiveChannels.Add(new ActiveClient(-1, msgData.Data.GetChannelTypeStr()));
                }
            }));
        }

        /// <summary>
        /// The client is removed by UserId; its channel row goes only when numOfUsers is 0, matched
        /// by channel name. The debug entry is written after the UI update, and OnLogDebug does its
        /// own dispatch.
        /// </summary>
        private void RemoveClientFromUI(SocketMessageData msgData, int numOfUsers)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                var user = ActiveClients.FirstOrDefault(d => d.Id == msgData.UserId);
                if (user != null)
                {
                    ActiveClients.Remove(user);
                }

                if (numOfUsers == 0)
                {
                    var channel = ActiveChannels.FirstOrDefault(d => d.Channel == msgData.Data.GetChannelTypeStr());
                    if (channel != null)
                    {
                        ActiveChannels.Remove(channel);
                    }
                }
            }));

            var logStr = numOfUsers == 0 ? "Channel CLOSED" : $"Channel NOT closed, ({numOfUsers} clients remain)";
            OnLogDebug(new DebugLogEntry("RemoveClientFromUI()", $"{logStr}; {msgData.Data.GetChannelTypeStr()}, From: {msgData.Data.Name} (ID={msgData.UserId})"));
        }

        /// <summary>
        /// Hides the window on minimize when minimize-to-tray is on; the tray icon's double-click
        /// undoes it.
        /// </summary>
        protected override void OnStateChanged(System.EventArgs e)
        {
            if (IsMinimizeToTray && WindowState == WindowState.Minimized)
            {
                Hide();
            }

            base.OnStateChanged(e);
        }

        /// <summary>
        /// Asks for confirmation unless the close came from RealClose; declining cancels it.
        /// Otherwise KillThyself ends the process, so the window never finishes closing normally.
        /// </summary>
        private void CommunicatorWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!_CloseWithoutMsg && MessageBoxResult.No == MessageBox.Show("SyvaZoServer may be used by multiple clients to access the communication channels.\nClosing it will prevent any communications.\nAre you sure you want to close the SyvaZoServer?", "Warning", MessageBoxButton.YesNo))
            {
                e.Cancel = true;
                return;
            }

            KillThyself();
        }

        /// <summary>
        /// Counter and collection are reset together because OnLog indexes the collection by the
        /// counter.
        /// </summary>
        private void BTN_ClearHistory_OnClick(object sender, RoutedEventArgs e)
        {
            NumOfLoggedMsgs = 0;
            LogEntries.Clear();
        }

        private void BTN_ClearDebug_OnClick(object sender, RoutedEventArgs e)
        {
            NumOfDebugMsgs = 0;
            DebugLogEntries.Clear();
        }

        private void BTN_CommLogSaveAs_OnClick(object sender, RoutedEventArgs e)
        {
            SaveLog(LogEntries);
        }

        private void BTN_DebugLogSaveAs_OnClick(object sender, RoutedEventArgs e)
        {
            SaveLog(DebugLogEntries);
        }

        /// <summary>
        /// Writes GlobalLogger's implicit log, not the entries in the window, to the chosen file,
        /// starting in the debug log folder.
        /// </summary>
        private void BTN_DebugImpLogSaveAs_OnClick(object sender, RoutedEventArgs e)
        {
            var fileDlg = new SaveFileDialog { Filter = "Log file|*.log", InitialDirectory = GlobalLogger.DebugLogDir() };
            if (fileDlg.ShowDialog().GetValueOrDefault())
            {
                GlobalLogger.SaveExplicit(fileDlg.FileName);
            }
        }

        /// <summary>
        /// Setting SimParamsFile pushes the path to the model and user settings; its existence is
        /// checked only at startup.
        /// </summary>
        private void BTN_Browse_OnClick(object sender, RoutedEventArgs e)
        {
            var fileDlg = new OpenFileDialog { Filter = "Parameters file|*.par"};
            if (fileDlg.ShowDialog().GetValueOrDefault())
            {
                SimParamsFile = fileDlg.FileName;
            }
        }

        /// <summary>
        /// Writes each item's ToString on its own line. The overwrite prompt is off, and
        /// StreamWriter replaces an existing file's contents.
        /// </summary>
        private void SaveLog(IEnumerable<object> logItems)
        {
            var fileDlg = new SaveFileDialog { Filter = "Log file|*.txt", OverwritePrompt = false};
            if (!fileDlg.ShowDialog().GetValueOrDefault())
            {
                return;
            }

            using (var fileStream = new System.IO.StreamWriter(fileDlg.FileName))
            {
                foreach (var logItem in logItems)
                {
                    fileStream.WriteLine(logItem.ToString());
                }
            }
        }

        #region Members
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion




        #region InternalData
        /// <summary>
        /// Entry count at which the history and debug lists are trimmed.
        /// </summary>
        private const int _MaxLogEntries = 100000;
        /// <summary>
        /// Entries kept after trimming; also the message length used when LimitMsgLen is on.
        /// </summary>
        private const int _ToLeave       = 1000; 

        private int    _NumOfLoggedMsgs;
        private int    _TotalMsgs;
        private int    _NumOfDebugMsgs;
        private string _TitleText;
        private bool   _IsMinimizeToTray;
        private bool   _AllowSim;
        private string _SimParamsFile;
        private bool   _ShowDebugLog;
        /// <summary>
        /// Set by RealClose and KillThyself to skip the close confirmation.
        /// </summary>
        private bool   _CloseWithoutMsg;

        private SyvaZoServerModel   _CommServer;
        private SnifferService      _sniffer;
        /// <summary>
        /// Assigned only in the constructor after socket start-up, so it stays null when start-up
        /// is cancelled; hence the null-conditional dispose.
        /// </summary>
        private readonly NotifyIcon _NotifyIcon;
        #endregion
    }
}
