/*
 * Runs the FIFO position tracking page: it checks whether the controller supports the feature,
 * keeps a per-axis setup file in the settings directory, and syncs parameters with the controller
 * through a DataControlsSync. Pressing Begin starts a chain of completion callbacks: download
 * parameters, send clear/mode/enable commands, send the first table batch with MotorOn, optionally
 * set up and start recording, then send Begin. While the motion runs, every status cycle reads the
 * FIFO free space and streams the next table batch, and _SendingBuff keeps only one batch in
 * flight. EnableControls disables the whole page during each asynchronous step and re-enables it
 * when the step completes or fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib.CNC;
using MotionLib.FPOS;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Motion_FPOS.xaml
    /// </summary>
    public partial class Motion_FPOS : UserControl, IMainTool, IRecordingTool, IPageWithStatus, INotifyPropertyChanged
    {
        private bool _NoStatuses;

        /// <summary>
        /// Set from the status handler's refresh-enable event: true while status refresh is
        /// disabled.
        /// </summary>
        public bool NoStatuses
        {
            get => _NoStatuses;
            set
            {
                _NoStatuses = value;
                OnPropertyChanged("NoStatuses");
            }
        }

        private bool _InFposMotion;
        /// <summary>
        /// Recomputed on every status cycle and cleared on disconnect; streaming of further batches
        /// only happens while it is true.
        /// </summary>
        public bool InFposMotion
        {
            get => _InFposMotion;
            set
            {
                _InFposMotion = value;
                OnPropertyChanged("InFposMotion");
            }
        }

        private double _FPOS_Progress;
        /// <summary>
        /// Percentage of the controller FIFO that is free, relative to MaxFPOS_Size, so 100 means
        /// empty rather than finished.
        /// </summary>
        public double FPOS_Progress
        {
            get => _FPOS_Progress;
            set
            {
                _FPOS_Progress = value;
                OnPropertyChanged("FPOS_Progress");
            }
        }
        private string _FPOS_ProgressTxt;
        public string FPOS_ProgressTxt
        {
            get => _FPOS_ProgressTxt;
            set
            {
                _FPOS_ProgressTxt = value;
                OnPropertyChanged("FPOS_ProgressTxt");
            }
        }

        /// <summary>
        /// Set in Connect from the Identity array length; every public operation returns early
        /// while it is false.
        /// </summary>
        private bool _Supported;
        /// <summary>
        /// Set by ApplyAll so that OnDownloadEnded knows whether to continue into the Begin
        /// sequence or just finish.
        /// </summary>
        private bool _StartFPOS;
        /// <summary>
        /// Axis prefix prepended to every command string; it is empty until the first AxisChanged,
        /// which is why saving checks it first.
        /// </summary>
        private string _Axis;
        /// <summary>
        /// True while a buffer send is outstanding, so status cycles don't start an overlapping
        /// send.
        /// </summary>
        private bool _SendingBuff;

        private readonly FposView _FposView = new FposView();
        private readonly StatusesLib.StatusHandler _StatusHandler = new StatusesLib.StatusHandler("AlwaysUpdate");
        private GraphicViewerControl _GraphicViewerControl;

        /// <summary>
        /// These boxes act as value holders that the status handler fills; the code reads their
        /// Value or Text rather than showing them in the layout.
        /// </summary>
        private readonly SmartIntTextBox _MotionMode = new SmartIntTextBox();
        private readonly SmartIntTextBox _MotionStat = new SmartIntTextBox();
        private readonly SmartIntTextBox _FIFOPosTrgt = new SmartIntTextBox();
        private readonly SmartIntTextBox _FifoPosStat_5 = new SmartIntTextBox();
        private readonly SmartIntTextBox _FifoPosStat_7 = new SmartIntTextBox();
        private readonly SmartIntTextBox _FifoPosStat_10 = new SmartIntTextBox();
        /// <summary>
        /// Marked DontDownload, so it is only uploaded; its value becomes MaxFPOS_Size.
        /// </summary>
        private readonly SmartIntTextBox _Identity_55 = new SmartIntTextBox();

        private readonly EasyDataRecView _EasyDataRec = new EasyDataRecView(EasyDataRecView.EDRTypes.FPOS);
        private readonly ToolDisabledNotice _DisabledNotice = new ToolDisabledNotice() { DisabledText = "The connected controller\ndoesn't support the\n'FIFO Position Tracking' feature." };

        /// <summary>
        /// One sender per stage of the Begin chain; each completion handler wired in the
        /// constructor starts the next stage.
        /// </summary>
        private readonly BulkSender _SendPreBegin = new BulkSender(ignoreBusyState: true);
        private readonly BulkSender _Send_1stBuff = new BulkSender(ignoreBusyState: true);
        private readonly APISendWrapper _SendBeginFPOS = new APISendWrapper(true);
        private readonly BulkSender _SendNextBuff = new BulkSender(ignoreBusyState: true);
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        private readonly string _SettingsPath;
        private const string FPosStr = "FIFO Position Tracking";
        private const string Fpos_LastTab = "FPOS_LastTab";
        private const string XmlRoot = "FPOS_Setup";
        private const string Filter = "XML file|*.xml|Table only data|*.csv";
        private const string EasyDataRecTab = "Easy Data Recording";
        /// <summary>
        /// MotionMode value written before Begin and compared against the polled MotionMode to
        /// detect tracked motion.
        /// </summary>
        private const int FposMotionMode = 19;

        private readonly List<MsgToControlArgs> _StatusCommands;
        private readonly DataControlsSync _DCS;
        private readonly List<MsgToControlArgs> _Commands;

        /// <summary>
        /// For axis "A" this gives PCSuiteDir + "FPOS_Setup\FPOS_SetupAxis_A.xml".
        /// </summary>
        private string AxisSetupFile => _SettingsPath + "\\FPOS_SetupAxis_" + _Axis + ".xml";

        /// <summary>
        /// Set by the DataControlsSync change callback and cleared after a completed upload or
        /// download; IsCanExitPage asks before discarding it.
        /// </summary>
        private bool DataChanged { get; set; }

        /// <summary>
        /// FIFO capacity read from Identity[55] during upload; it stays zero until the first upload
        /// ends, and the progress then shows 0.
        /// </summary>
        private int MaxFPOS_Size { get; set; }

        public Motion_FPOS()
        {
            InitializeComponent();
            // The page stays disabled until Connect and the first upload re-enable it.
            EnableControls(false);

            TAB_AllTabs.AddButton(FPosStr);
            TAB_AllTabs.AddButton(EasyDataRecTab);
            TAB_AllTabs.ButtonClickedEvent += AllTabsOnButtonClickedEvent;

            // Both the page and the parameter view bind to this object's properties.
            this.DataContext = this;
            _FposView.DataContext = this;

            _DCS = new DataControlsSync(FPosStr, () => { DataChanged = true; });
            _DCS.UploadEndedEvent += OnUploadEnded;
            _DCS.DownloadEndedEvent += OnDownloadEnded;
            // A failed upload or download only re-enables the page; DataChanged is left as it was.
            _DCS.ErrorEvent += delegate { EnableControls(true); };

            _SendPreBegin.OnDone += SentPreBegin;
            _Send_1stBuff.OnDone += Sent_1stBuffer;

            _SendBeginFPOS.ServiceEndedEvent += delegate { EnableControls(true); };
            // If Begin fails after recording was auto-started, the recording is stopped as well.
            _SendBeginFPOS.ErrorEvent += delegate { EnableControls(true); if (_EasyDataRec.IsAutoStartRec) _GraphicViewerControl.StopExtAutoRecording(); };

            // Cleared whatever the outcome, so the next status cycle may send another batch.
            _SendNextBuff.OnDone += delegate { _SendingBuff = false; };

            BTN_RefreshAll.Click += delegate { RefreshAll(); };
            BTN_ApplyAll.Click += delegate { ApplyAll(false); };
            BTN_BeginFPOS.Click += delegate { BeginFPOS(); };

            _StatusHandler.CommandsCycleEnded += StatusCycleEnded;
            _StatusHandler.StatusRefreshEnableChanged += delegate (bool isEnabled) { NoStatuses = !isEnabled; };

            // Polled cyclically by the status handler; the values feed StatusCycleEnded and the
            // ApplyAll guard.
            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("MotionMode", _MotionMode ),
                new MsgToControlArgs("MotionStat", _MotionStat ) { UserStatInst = new MsgToControlArgs.UserStatusInstructions(1d, 0d, "N0") },
                new MsgToControlArgs("FIFOPosTrgt", _FIFOPosTrgt ),
                new MsgToControlArgs("FIFOPosStatus[5]", _FifoPosStat_5 ),
                new MsgToControlArgs("FIFOPosStatus[7]", _FifoPosStat_7 ),
                new MsgToControlArgs("FIFOPosStatus[10]", _FifoPosStat_10 ),
            };

            _Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("Identity[55]", _Identity_55 ) { DontDownload = true },
            };
            // The view appends its own parameter commands here, which must happen before Connect
            // passes the list to InitCommands.
            _FposView.FillCommands(_Commands);

            // A failure is reported, but construction continues.
            try
            {
                _SettingsPath = SettingsHandler.Instance.PCSuiteDir + XmlRoot;
                if (!Directory.Exists(_SettingsPath))
                    Directory.CreateDirectory(_SettingsPath);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Force(FPosStr, "Failed creating Setup directory at: " + _SettingsPath + "\nException: " + ex.Message);
            }
        }

        public void Connect(string axis)
        {
            var identityFromController = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("Identity");
            // The feature counts as supported only when the controller's Identity array reaches
            // index 55.
            _Supported = identityFromController.MaxArrayIndex >= 55;
            if (!_Supported)
            {
                CC_1.Content = _DisabledNotice;
                return;
            }

            // Re-runs the layout now, because CC_1Content depends on _Supported, which was just
            // set.
            OnSizeChanged(null, null);

            // Sample period in microseconds; for example, a loop rate of 16000 gives 1 / 16000 *
            // 1e6 = 62.5, shown as "62.5 us".
            var st = 1d / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate * 1e6;
            _FposView.FIFOPosCycle.ToolTip = $"Defines the time period, in samples, between two consecutive position target values\n(sample time in the connected controller is {st:F1} us)";

            _StatusHandler.Connect(axis, _StatusCommands);

            _DCS.InitCommands(_Commands);

            // AxisChanged loads the axis setup and starts the first upload, so the command lists
            // must be initialised before it.
            AxisChanged(axis);
        }

        public void Disconnect()
        {
            EnableControls(false);

            InFposMotion = false;
            _StatusHandler.Disconnect(true);
            _FposView.SetStatuses("", "", "");

            // Keeps the current table and recording settings for this axis across sessions.
            if (!string.IsNullOrEmpty(_Axis))
                SaveToFile(AxisSetupFile);
        }

        public bool IsCanExitPage()
        {
            // Returns true when nothing changed or the user confirms losing the changes.
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(FPosStr, "Are you sure you wish to lose your changes?", default(EDialogTheme), "Yes", "No");
        }

        public bool IsDataChanged()
        {
            return DataChanged;
        }

        public bool IsAllowedConnected()
        {
            return true;
        }

        public bool DoShowCommunicationCombo()
        {
            return true;
        }

        public bool DoShowGeneralButtons()
        {
            return true;
        }

        public bool DoShowAxisCombo()
        {
            return true;
        }

        public void AxisChanged(string axis)
        {
            if (!_Supported)
                return;

            // Saves the outgoing axis before switching; on the first call _Axis is empty, so
            // nothing is saved.
            if (!string.IsNullOrEmpty(_Axis))
                SaveToFile(AxisSetupFile);

            _Axis = axis;
            _FposView.Axis = axis;
            _StatusHandler.Axis = axis;

            // An axis without a file starts with an empty table and default recording settings,
            // written at once so the next visit loads them.
            if (!File.Exists(AxisSetupFile))
            {
                CTRL_Table.Clear();
                _EasyDataRec.SetFPosDefaults();
                SaveToFile(AxisSetupFile);
            }
            else
                LoadFromFile(AxisSetupFile);

            // One flag per servo axis, true only at the index ToAxisIdx returns; with 4 axes and
            // index 2 this gives false, false, true, false.
            var axisIdx = axis.ToAxisIdx();
            var members = new List<bool>();
            for (int t = 0; t < CommAPIWrapper.IdentityContainer.NumOfServoAxes; t++)
                members.Add(t == axisIdx);
            _EasyDataRec.SetMemberAxes(members);

            // Uploads the controller's values for the new axis and disables the page until that
            // ends.
            RefreshAll();
        }

        public void ViewChanged(string newView)
        {
        }

        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }

        public void ForfeitGraphicControl(bool doForfeit)
        {
            // While the viewer is used elsewhere, a placeholder text takes its place.
            if (doForfeit)
                CC_DataRec.Content = _FloatingDataRecUsed;
            else
                CC_DataRec.Content = _GraphicViewerControl;
        }

        /// <summary>
        /// The public overload only downloads parameters; it never starts motion.
        /// </summary>
        public void ApplyAll()
        {
            if (!_Supported)
                return;
            ApplyAll(false);
        }

        public void RefreshAll()
        {
            if (!_Supported)
                return;

            EnableControls(false);

            _DCS.StartUploading(_Axis);
        }

        private void ApplyAll(bool startFPOS)
        {
            // Uses the last polled MotionStat; any nonzero value blocks both applying and
            // starting.
            if (_MotionStat.Value != 0)
            {
                ModalDialogHandler.Instance.Show(FPosStr, "Can't apply/start motion if already in-motion (MotionStat != 0).\nPlease finish/stop the current motion and try again.", default(EDialogTheme), "", "");
                return;
            }

            // Stored before the download starts, because OnDownloadEnded reads it when the
            // download completes.
            _StartFPOS = startFPOS;
            EnableControls(false);

            _DCS.StartDownloading(_Axis, false);
        }

        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }

        private void OnUploadEnded(object sender, SimpleEvent_EventArgs e)
        {
            // Reads the box on the UI thread; Invoke blocks, so MaxFPOS_Size is set before the
            // page is re-enabled.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                MaxFPOS_Size = _Identity_55.Value;
            }));

            DataChanged = false;
            EnableControls(true);
        }

        private void OnDownloadEnded(object sender, SimpleEvent_EventArgs e)
        {
            DataChanged = false;

            // A plain apply ends here; only Begin continues into the motion sequence.
            if (!_StartFPOS)
            {
                EnableControls(true);
                return;
            }

            // For axis "A" this sends "AFIFOPosClear", "AMotionMode=19" and "AFIFOPosFIFOEn=1" as
            // one bulk send.
            _SendPreBegin.Send(new List<string>
            {
                _Axis+"FIFOPosClear",
                $"{_Axis}MotionMode={FposMotionMode}",
                _Axis+"FIFOPosFIFOEn=1"
            });
        }

        private void SentPreBegin(List<SyvaZoEventArgs> results, string state)
        {
            // A non-empty state means the send failed; the chain stops and the page is re-enabled.
            if (!string.IsNullOrEmpty(state))
            {
                EnableControls(true);
                return;
            }

            // The FIFO was cleared in the previous step, so the capacity is passed where
            // GetNextBatch later receives the reported free space.
            var buff = CTRL_Table.GetFirstBatch(_Axis, MaxFPOS_Size, MaxFPOS_Size);
            // MotorOn goes after the targets, in the same bulk send.
            buff.Add(_Axis + "MotorOn=1");
            // Keeps the status cycle from streaming a batch while the first one is still being
            // sent.
            _SendingBuff = true;
            _Send_1stBuff.Send(buff);
        }

        private void Sent_1stBuffer(List<SyvaZoEventArgs> results, string state)
        {
            // Cleared before the state check, so a failed first send doesn't block streaming
            // later.
            _SendingBuff = false;

            if (!string.IsNullOrEmpty(state))
            {
                EnableControls(true);
                return;
            }

            // Set Data Recording
            if (_EasyDataRec.IsAutoSetupRec)
            {
                RecDataSetup data = null;
                // The recording setup is built on the UI thread, then handed to the viewer.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { data = _EasyDataRec.GetRecordingDataContainer(_Axis); }));
                _GraphicViewerControl.SetRecordingData(data);
            }

            // Start FPOS
            if (_EasyDataRec.IsAutoStartRec)
            {
                // Begin is sent only after the recorder confirms it started, so the recording
                // covers the start of the motion.
                _GraphicViewerControl.RecStartReplyReceived += delegate
                {
                    Thread.Sleep(_EasyDataRec.FivePercentOfRecTimeMs); // A few 'FIFOPosTrgt's must be defined in the controller for the 'Begin'-command to be accepted...
                    _SendBeginFPOS.SendMessage(_Axis, "Begin");
                };
                _GraphicViewerControl.RecProcessFinished += delegate (bool isSuccess)
                {
                    // Both handlers are removed when the recording process ends, so a later Begin
                    // doesn't fire them again.
                    _GraphicViewerControl.RecStartReplyReceived = null;
                    _GraphicViewerControl.RecProcessFinished = null;
                    if (!isSuccess) EnableControls(true);
                };
                // Returns here so Begin is not also sent directly below; the start-reply handler
                // sends it.
                _GraphicViewerControl.StartRecordingWithSequentialUpload();
                return;
            }
            // Without auto-start recording, Begin follows the first buffer immediately.
            _SendBeginFPOS.SendMessage(_Axis, "Begin");
        }

        private void BeginFPOS()
        {
            // Checks that the table is not empty and that the recording setup is valid before
            // anything is downloaded.
            if (CTRL_Table.PosTargets.Count==0)
            {
                ModalDialogHandler.Instance.Force(FPosStr, "Can't start motion - Targets list is empty...");
                return;
            }
            var errStr = _EasyDataRec.IsDefinedDataRecValid(6); // 6 entries to be used from the Ident-array...
            if (string.IsNullOrEmpty(errStr))
            {
                ApplyAll(true);
                return;
            }
            ModalDialogHandler.Instance.Force(FPosStr, "Easy Data Recording: " + errStr);
        }

        // On-Update statuses-values

        private void StatusCycleEnded()
        {
            // Runs after each status poll cycle; the work is marshalled to the UI thread because
            // it touches bound properties and the table.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                InFposMotion = _MotionMode.Value==FposMotionMode && _MotionStat.Value!=0;
                // For example, a capacity of 1000 with 250 free gives 25, shown as "25% free".
                FPOS_Progress = MaxFPOS_Size == 0 ? 0d : _FifoPosStat_7.Value / (double)MaxFPOS_Size * 100; // _FifoPosStat_7 is 'FIFOPosFreeSpace'
                FPOS_ProgressTxt = $"{FPOS_Progress:N0}% free";
                _FposView.SetStatuses(_FIFOPosTrgt.Text, _FifoPosStat_5.Text, _FifoPosStat_10.Text); // _FifoPosStat_5 is 'FIFOPosResult', _FifoPosStat_10 is 'FIFOPosMove'

                // Refills the FIFO during motion: the next batch is sized by the reported free
                // space, and an empty batch sends nothing and leaves the flag clear.
                if (InFposMotion && !_SendingBuff)
                {
                    var buff = CTRL_Table.GetNextBatch(_Axis, MaxFPOS_Size, _FifoPosStat_7.Value);
                    if (buff.Count > 0)
                    {
                        _SendingBuff = true;
                        _SendNextBuff.Send(buff);
                    }
                }
            }));
        }

        private void AllTabsOnButtonClickedEvent(object sender, SimpleEvent_EventArgs args)
        {
            // Remembers the chosen tab; OnSizeChanged restores it when the page switches to the
            // tabbed layout.
            SettingsHandler.Instance.SetSettingsData(Fpos_LastTab, args.Message);

            switch (args.Message)
            {
                case FPosStr:
                    CC_1.Content = CC_1Content;
                    break;
                case EasyDataRecTab:
                    CC_1.Content = _EasyDataRec;
                    break;
            }
        }
        /// <summary>
        /// Switches layout by height: above 920 the parameter view and recording panel are stacked,
        /// and at 920 or less they share one area through tabs.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Skips the layout while the height is not yet defined.
            if (double.IsNaN(ActualHeight))
                return;

            if (ActualHeight > 920)
            {
                TAB_AllTabs.Visibility = Visibility.Collapsed;
                TAB_FPOS.Visibility = Visibility.Visible;
                DP_2.Visibility = Visibility.Visible;
                CC_1.Content = CC_1Content;
                CC_2.Content = _EasyDataRec;
            }
            else
            {
                TAB_AllTabs.Visibility = Visibility.Visible;
                TAB_FPOS.Visibility = Visibility.Collapsed;
                DP_2.Visibility = Visibility.Collapsed;
                CC_2.Content = null;
                // Clicking the saved tab runs AllTabsOnButtonClickedEvent, which fills CC_1 and
                // saves the choice again.
                TAB_AllTabs.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(Fpos_LastTab, FPosStr));
            }
        }

        /// <summary>
        /// Shows the parameter view when supported or not connected, and the disabled notice only
        /// when connected to a controller without the feature.
        /// </summary>
        private object CC_1Content => _Supported || !CommAPIWrapper.Instance.IsConnected ? (object)_FposView : _DisabledNotice;

        // Overall

        private void EnableControls(bool isEnable)
        {
            // Called from communication callbacks, so it goes through the dispatcher; pending cell
            // edits are committed before the page is disabled.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CTRL_Table.CommitIfEditing();
                IsEnabled = isEnable;
            }));
        }

        private void BTN_Clear_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the table doesn't set DataChanged.
            if (ModalDialogHandler.Instance.Show(FPosStr, "Are you sure you wish to clear the table?", default(EDialogTheme), "Yes", "Cancel"))
                CTRL_Table.Clear();
        }

        private void BTN_Load_Click(object sender, RoutedEventArgs e)
        {
            // LoadFromFile ignores a null or empty path.
            LoadFromFile(BrowseDlgHelper.GetFileOpen(Filter, "FPOS_LoadDirectory"));
        }
        private void BTN_SaveAs_Click(object sender, RoutedEventArgs e)
        {
            SaveToFile(BrowseDlgHelper.GetFileSave(Filter, "FPOS_SaveDirectory"));
        }

        private void LoadFromFile(string fn)
        {
            if (string.IsNullOrEmpty(fn))
                return;

            // Commits a cell still being edited so the load doesn't collide with it.
            CTRL_Table.CommitIfEditing();

            try
            {
                // Only a ".xml" extension (in any case) reads the full setup; any other extension
                // is read as CSV, which fills the table only and leaves the recording settings
                // unchanged.
                if (Path.GetExtension(fn).ToLower() == ".xml")
                {
                    var xmlReader = new XmlHandler(fn);
                    CTRL_Table.ReadFromXml(XmlRoot, xmlReader);
                    _EasyDataRec.ReadFromXml(XmlRoot, xmlReader);
                }
                else
                {
                    var csvText = File.ReadAllText(fn);
                    CTRL_Table.FillFromCSV(csvText);
                }
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(FPosStr, "Failed reading FIFO Position Tracking Setup file:\n" + ex.Message, default(EDialogTheme), "", "");
            }
        }

        private void SaveToFile(string fn)
        {
            if (string.IsNullOrEmpty(fn))
                return;

            CTRL_Table.CommitIfEditing();

            // Declared outside the try so the finally block can end the document even when writing
            // throws.
            XmlTextWriterExt xmlWriter = null;
            try
            {
                if (Path.GetExtension(fn).ToLower() == ".xml")
                {
                    xmlWriter = new XmlTextWriterExt(fn, XmlRoot);
                    CTRL_Table.WriteToXml(xmlWriter);
                    _EasyDataRec.WriteToXml(xmlWriter);
                }
                else
                {
                    // CSV output holds only the table; recording settings are saved only in XML.
                    var csv = CTRL_Table.GetCSV_Table();
                    File.WriteAllText(fn, csv.ToString());
                }
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(FPosStr, "Failed writing FIFO Position Tracking Setup file:\n" + ex.Message, default(EDialogTheme), "", "");
            }
            finally
            {
                // Runs on both success and failure, and only when an XML writer was created.
                xmlWriter?.EndDocument();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
