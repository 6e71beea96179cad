/*
 * Runs the queue-based position tracking page for one axis at a time: loading and saving its
 * target table, writing settings to the controller and starting motion. Each axis has its own
 * setup file, which is saved when the axis changes or the page disconnects. Begin is a chain of
 * callbacks: download settings, send the pre-begin commands, send the first batch of targets,
 * optionally start recording, then send Begin. After that, each status poll cycle updates the
 * progress display and sends the next batch of targets whenever the queue has room. The page stays
 * disabled from the start of each step until its end or error callback re-enables it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib;
using MotionLib.FPOS;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using SyvaZo;
using SyvaZo.Services;
using QualaTix;
using StatusesLib;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Motion_FPOS.xaml
    /// </summary>
    public partial class Motion_FPOS : INotifyPropertyChanged, IMainTool, IRecordingTool, IPageWithStatus
    {
        #region Fields

        /// <summary>
        /// Used as the dialog title, the sync name, a tab key and the default last tab, so the tab
        /// switch in AllTabsOnButtonClickedEvent must keep the same string.
        /// </summary>
        private const string FPosStr = "FIFO Position Tracking";
        /// <summary>
        /// Settings key holding the last clicked tab; the vertical layout reads it back to restore
        /// that tab.
        /// </summary>
        private const string Fpos_LastTab = "FPOS_LastTab";
        /// <summary>
        /// Also the name of the settings folder under PCSuiteDir and the root element of the XML
        /// setup files.
        /// </summary>
        private const string XmlRoot = "FPOS_Setup";
        /// <summary>
        /// Load and save choose the format by file extension: .xml carries the table plus recording
        /// setup, any other extension carries the table only as CSV.
        /// </summary>
        private const string Filter = "XML file|*.xml|Table only data|*.csv";

        private bool _NoStatuses;

        /// <summary>
        /// Recomputed on every status cycle; only while it is true are further target batches sent.
        /// </summary>
        private bool _InFposMotion;

        private double _FPOS_Progress;

        private string _FPOS_ProgressTxt;

        private bool _Supported;
        /// <summary>
        /// Set by ApplyAll so OnDownloadEnded can tell a plain Apply from the download that starts
        /// the Begin sequence.
        /// </summary>
        private bool _StartFPOS;
        private string _Axis;
        /// <summary>
        /// True while a batch of targets is in flight, so StatusCycleEnded cannot queue a second
        /// batch before the first is done.
        /// </summary>
        private bool _SendingBuff;

        private GraphicViewerControl _GraphicViewerControl;

        private readonly FposView _FposView = new FposView();
        private readonly StatusHandler _StatusHandler = new StatusHandler("AlwaysUpdate");

        /// <summary>
        /// These controls are never placed in the visual tree; they only receive the polled status
        /// values that StatusCycleEnded reads.
        /// </summary>
        private readonly SmartIntTextBox _SITB_MotionMode = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_MotionStat = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_FifoPosStat_7 = new SmartIntTextBox();
        private readonly TextBox _TBOX_FIFOPosTrgt = new TextBox();
        private readonly TextBox _TBOX_FifoPosStat_5 = new TextBox();
        private readonly TextBox _TBOX_FifoPosStat_10 = new TextBox();

        private readonly EasyDataRecView _EasyDataRec = new EasyDataRecView(EasyDataRecView.EDRTypes.FIFOPositionTracking);

        private readonly ToolDisabledNotice _DisabledNotice = new ToolDisabledNotice
        {
            DisabledText = Local.Format(Local.ControllerFeatureNotSupported, FPosStr)
        };

        private readonly string _SettingsPath;
        private readonly List<MsgToControlArgs> _StatusCommands;
        private readonly DataControlsSync _DCS;
        private readonly List<MsgToControlArgs> _Commands;

        /// <summary>
        /// The first three senders run in sequence: pre-begin commands, first target batch, then
        /// Begin; _SendNextBuff feeds the rest during motion.
        /// </summary>
        private readonly BulkSender _SendPreBegin = new BulkSender(true);
        private readonly BulkSender _Send_1stBuff = new BulkSender(true);
        private readonly APISendWrapper _SendBeginFPOS = new APISendWrapper(true);
        private readonly BulkSender _SendNextBuff = new BulkSender(true);
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        /// <summary>
        /// Depends on the current _Axis, so the old axis file must be saved before _Axis is
        /// reassigned.
        /// </summary>
        private string AxisSetupFile
        {
            get { return _SettingsPath + "\\FPOS_SetupAxis_" + _Axis + ".xml"; }
        }

        private bool DataChanged { get; set; }
        /// <summary>
        /// Queue capacity reported by the controller; it stays 0 until Connect finds support, and 0
        /// makes the progress 0 instead of dividing by zero.
        /// </summary>
        private int MaxFPOS_Size { get; set; }
      
        #endregion Fields

        #region CTOR

        public Motion_FPOS()
        {
            InitializeComponent();
            // The page stays disabled until Connect and the first upload finish.
            EnableControls(false);

            // tabs

            TAB_AllTabs.AddButton(FPosStr, Local.Tab_FPOS);
            TAB_AllTabs.AddButton("Easy Data Recording", Local.Tab_EasyDataRecording);
            TAB_AllTabs.ButtonClickedEvent += AllTabsOnButtonClickedEvent;
            TAB_FPOS.AddButton(FPosStr, Local.Tab_FPOS);
            TAB_FPOS.AddButton("Easy Data Recording", Local.Tab_EasyDataRecording);
            
            // set DataContexts

            DataContext = this;
            _FposView.DataContext = this;

            // DCS

            _DCS = new DataControlsSync(FPosStr, () => { DataChanged = true; });
            // Both upload and download end by clearing DataChanged; an error only re-enables the
            // page.
            _DCS.UploadEndedEvent += OnUploadEnded;
            _DCS.DownloadEndedEvent += OnDownloadEnded;
            _DCS.ErrorEvent += (s, e) => { EnableControls(true); };

            // bulk sender

            _SendPreBegin.OnDone += SentPreBegin;
            _Send_1stBuff.OnDone += Sent_1stBuffer;
            // The page stays disabled until Begin has been sent; on error, a recording started
            // automatically for this run is stopped too.
            _SendBeginFPOS.ServiceEndedEvent += (s, e) => { EnableControls(true); };
            _SendBeginFPOS.ErrorEvent += (s, e) =>
            {
                EnableControls(true);
                if (_EasyDataRec.IsAutoStartRec) _GraphicViewerControl.StopExtAutoRecording();
            };
            // The flag is cleared whatever the result, so the next status cycle may send again.
            _SendNextBuff.OnDone += (s, e) => { _SendingBuff = false; };

            // buttons

            BTN_RefreshAll.Click += (s, e) => RefreshAll();
            BTN_ApplyAll.Click += (s, e) => ApplyAll(false);
            BTN_BeginFPOS.Click += (s, e) => BeginFPOS();

            // status handler

            _StatusHandler.CommandsCycleEnded += StatusCycleEnded;

            _StatusHandler.StatusRefreshEnableChanged += isEnabled => { NoStatuses = !isEnabled; };

            // Polled on each status cycle; their values land in the hidden controls above.
            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("MotionMode", _SITB_MotionMode),
                new MsgToControlArgs("MotionStat", _SITB_MotionStat) {SkipStatusHandling = true},
                new MsgToControlArgs("FIFOPosTrgt", _TBOX_FIFOPosTrgt),
                new MsgToControlArgs("FIFOPosStatus[5]", _TBOX_FifoPosStat_5),
                new MsgToControlArgs("FIFOPosStatus[7]", _SITB_FifoPosStat_7),
                new MsgToControlArgs("FIFOPosStatus[10]", _TBOX_FifoPosStat_10)
            };

            // commands

            _Commands = new List<MsgToControlArgs>();
            _FposView.FillCommands(_Commands);

            // setup path

            try
            {
                // If this fails, the error is only shown and construction continues.
                _SettingsPath = SettingsHandler.Instance.PCSuiteDir + XmlRoot;

                if (!Directory.Exists(_SettingsPath))
                {
                    Directory.CreateDirectory(_SettingsPath);
                }
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Force(FPosStr, Local.Format(Local.FPOS_DirectoryCreateFailed, _SettingsPath, ex.Message));
            }
        }

        #endregion CTOR

        #region Control Handlers
        private object CC_1Content
        {
            // The disabled notice appears only when connected to a controller that lacks the
            // feature; while disconnected, the normal view is shown.
            get { return _Supported || !CommAPIWrapper.Instance.IsConnected ? _FposView : (object)_DisabledNotice; }
        }

        public void Connect(string axis)
        {
            // A reported queue size of 0 means the feature is absent: the notice is shown and
            // nothing else is connected.
            _Supported = CommAPIWrapper.IdentityContainer.FIFOPositionTrackingSize > 0;

            if (!_Supported)
            {
                CC_1.Content = _DisabledNotice;
                return;
            }

            // Lays out the tabs for the current height now that _Supported is known, since
            // CC_1Content depends on it.
            OnSizeChanged(null, null);
            MaxFPOS_Size = CommAPIWrapper.IdentityContainer.FIFOPositionTrackingSize;
            // Cycle time in microseconds, e.g. a rate of 20000 gives 1 / 20000 * 1000000 = 50.0.
            double cycleMS = 1d / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate * 1000000; // microseconds
            _FposView.FIFOPosCycle.ToolTip = Local.Format(Local.FIFOPosCycleToolTip, cycleMS.ToString("F1"));

            // status handler

            _StatusHandler.Connect(axis, _StatusCommands);

            // Commands must be set up before AxisChanged, which loads the file and starts an
            // upload.
            _DCS.InitCommands(_Commands);

            AxisChanged(axis);
        }

        public void Disconnect()
        {
            EnableControls(false);

            InFposMotion = false;

            _StatusHandler.Disconnect(true);

            _FposView.SetStatuses("", "", "");

            // Saves the current axis file so table edits survive the disconnect.
            if (!string.IsNullOrEmpty(_Axis)) SaveToFile(AxisSetupFile);
        }

        public bool IsCanExitPage()
        {
            // Returns true when nothing changed, or when the user accepts losing the changes.
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(FPosStr, CommonStrings.LooseChanges, EDialogTheme.Default,
                Local.Yes, Local.No);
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
            // Does nothing when unsupported, so no file is read or written.
            if (!_Supported) return;

            // save prev Setup file

            if (!string.IsNullOrEmpty(_Axis)) SaveToFile(AxisSetupFile);

            // change axes

            _Axis = axis;
            _FposView.Axis = axis;
            _StatusHandler.Axis = axis;

            // The first visit to an axis creates its file from an empty table and default
            // recording settings; later visits load the file.
            if (!File.Exists(AxisSetupFile))
            {
                CTRL_Table.Clear();
                _EasyDataRec.SetFPosDefaults();
                SaveToFile(AxisSetupFile);
            }
            // Load FPOS and EDR
            else
            {
                LoadFromFile(AxisSetupFile);
            }

            // axes options
            int idx = SyvaZoAxisHelper.ToAxisIdx(axis);
            // One flag per motor axis, true only for the selected one; e.g. 4 axes with index 1
            // gives false, true, false, false.
            List<bool> axesOptions = new List<bool>();
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumOfMotorAxes; i++)
                axesOptions.Add(i==idx);
            _EasyDataRec.SetMemberAxes(axesOptions);

            // Reads the controller's current values for the new axis.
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
            // While another view uses the graphic control, a placeholder takes its place here.
            if (doForfeit)
                CC_DataRec.Content = _FloatingDataRecUsed;
            else
                CC_DataRec.Content = _GraphicViewerControl;
        }

        /// <summary>
        /// Public Apply only downloads the settings and never starts motion.
        /// </summary>
        public void ApplyAll()
        {
            if (_Supported) ApplyAll(false);
        }

        #endregion // Control Handlers

        #region Public API

        public void RefreshAll()
        {
            if (!_Supported) return;
            
            // Re-enabled by OnUploadEnded or by the sync ErrorEvent.
            EnableControls(false);
            _DCS.StartUploading(_Axis);
        }

        private void ApplyAll(bool startFPOS)
        {
            // Refused while MotionStat is nonzero, both for Apply and for Begin.
            if (_SITB_MotionStat.Value != 0)
            {
                ModalDialogHandler.Instance.Show(FPosStr, Local.FPOS_CantStartMotion);
                return;
            }

            _StartFPOS = startFPOS;
            EnableControls(false);
            // Continues in OnDownloadEnded once the settings are written.
            _DCS.StartDownloading(_Axis, false);
        }

        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }

        #endregion Public API

        #region Implementation

        private void OnUploadEnded(object sender, SimpleEvent_EventArgs e)
        {
            DataChanged = false;
            EnableControls(true);
        }

        private void OnDownloadEnded(object sender, SimpleEvent_EventArgs e)
        {
            DataChanged = false;

            // A plain Apply ends here; the Begin path keeps the page disabled and goes on.
            if (!_StartFPOS)
            {
                EnableControls(true);
                return;
            }

            // Clears the queue, sets motion mode 19 (the mode StatusCycleEnded checks) and enables
            // the FIFO, in this order, before any targets are sent.
            var cmds = new List<string>
            {
                // stop FPOS in case it is running
                _Axis + "FIFOPosClear",

                // Set motion mode
                string.Format("{0}{1}={2}", _Axis, "MotionMode", 19),

                // Enable FPOS FIFO
                _Axis + "FIFOPosFIFOEn=1",
            };

            _SendPreBegin.Send(cmds);
        }

        private void SentPreBegin(List<SyvaZoEventArgs> results, string state)
        {
            // A non-empty state marks a failed send; the chain stops and the page is re-enabled.
            if (!string.IsNullOrEmpty(state)) // error occured
            {
                EnableControls(true);
                return;
            }

            // The first batch is limited by the full queue capacity, since the queue was just
            // cleared.
            List<string> cmds = CTRL_Table.GetFirstBatch(_Axis, MaxFPOS_Size, MaxFPOS_Size);
            
            // Appended to the same bulk so the motor is enabled only after the targets are queued.
            cmds.Add(_Axis + "MotorOn=1");

            _SendingBuff = true;
            _Send_1stBuff.Send(cmds);
        }

        private void Sent_1stBuffer(List<SyvaZoEventArgs> results, string state)
        {
            _SendingBuff = false;
            
            if (!string.IsNullOrEmpty(state)) // error occured
            {
                EnableControls(true);
                return;
            }

            // set recording data
            if (_EasyDataRec.IsAutoSetupRec)
            {
                RecDataSetup data = null;
                // Reads the recording setup on the dispatcher thread, since this callback uses the
                // UI-owned view.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() => { data = _EasyDataRec.GetRecordingDataContainer(_Axis); }));
                _GraphicViewerControl.SetRecordingData(data);
            }

            // start recording / start FPOS
            if (_EasyDataRec.IsAutoStartRec)
            {
                // Begin waits until recording has started plus five percent of the recording time,
                // so the recording captures the start of motion.
                _GraphicViewerControl.RecStartReplyReceived += () =>
                {
                    Thread.Sleep(_EasyDataRec.FivePercentOfRecTimeMs); // allow recording buffer to fill
                    _SendBeginFPOS.SendMessage(_Axis, "Begin");
                };
                _GraphicViewerControl.RecProcessFinished += isSuccess =>
                {
                    // Both handlers are cleared when recording finishes, so they do not pile up
                    // over later runs; a failed recording re-enables the page.
                    _GraphicViewerControl.RecStartReplyReceived = null;
                    _GraphicViewerControl.RecProcessFinished = null;
                    if (!isSuccess) EnableControls(true);
                };
                _GraphicViewerControl.StartRecordingWithSequentialUpload();
            }
            else
            {
                _SendBeginFPOS.SendMessage(_Axis, "Begin");
            }
        }

        private void BeginFPOS()
        {
            // check fpos table validity
            if (CTRL_Table.PosTargets.Count == 0)
            {
                ModalDialogHandler.Instance.Force(FPosStr, Local.FPOS_EmptyTargets);
                return;
            }

            // check EDR validity
            var invalidMessage = _EasyDataRec.IsDefinedDataRecValid(6);
            // An empty message means the recording setup is valid; only then does the download
            // with start follow.
            if (string.IsNullOrEmpty(invalidMessage))
                ApplyAll(true);
            else
                ModalDialogHandler.Instance.Force(FPosStr, Local.Format(Local.FPOS_DataRecInvalid,
                    "Easy Data Recording", invalidMessage));
        }

        private void StatusCycleEnded()
        {
            // Runs after each status poll cycle and moves to the dispatcher thread to update bound
            // properties and views.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // Motion counts as running only in mode 19 with a nonzero MotionStat.
                InFposMotion = _SITB_MotionMode.Value == 19 && 
                    _SITB_MotionStat.Value != 0;

                // calc progress
                FPOS_Progress = MaxFPOS_Size == 0 ? 0 : (double)_SITB_FifoPosStat_7.Value / MaxFPOS_Size * 100;
                FPOS_ProgressTxt = string.Format("{0:N0}% free", FPOS_Progress);

                _FposView.SetStatuses(_TBOX_FIFOPosTrgt.Text, _TBOX_FifoPosStat_5.Text, _TBOX_FifoPosStat_10.Text);

                // if needed - send next buffer
                if (InFposMotion && !_SendingBuff)
                {
                    // Given the capacity and the free count, the table returns the next targets
                    // that fit; an empty list leaves the flag false so later cycles retry.
                    List<string> cmds = CTRL_Table.GetNextBatch(_Axis, MaxFPOS_Size, _SITB_FifoPosStat_7.Value);
                    if (cmds.Count > 0)
                    {
                        _SendingBuff = true;
                        _SendNextBuff.Send(cmds);
                    }
                }
            }));
        }

        private void AllTabsOnButtonClickedEvent(object sender, SimpleEvent_EventArgs args)
        {
            // Saves the chosen tab so the vertical layout can restore it.
            SettingsHandler.Instance.SetSettingsData(Fpos_LastTab, args.Message);

            switch (args.Message)
            {
                case FPosStr:
                    CC_1.Content = CC_1Content;
                    break;

                case "Easy Data Recording":
                    CC_1.Content = _EasyDataRec;
                    break;
            }
        }

        /// <summary>
        ///     Tabs logic
        ///     This way, no matter how large ActualSize will get we only have 2 options that fit:
        ///     Horizontal ==> TAB_AllTabs Hidden  + TAB_FPOS Visible
        ///     Vertical   ==> TAB_AllTabs Visible + TAB_FPOS Hidden
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Uses 1015 as the threshold: at greater heights both panels show side by side,
            // otherwise one tab shows at a time.
            if (double.IsNaN(ActualHeight)) return;

            // Horizontal
            if (ActualHeight > 1015)
            {
                TAB_AllTabs.Visibility = Visibility.Collapsed;
                TAB_FPOS.Visibility = Visibility.Visible;
                DP_2.Visibility = Visibility.Visible;
                CC_1.Content = CC_1Content;
                CC_2.Content = _EasyDataRec;
            }
            // Vertical
            else
            {
                TAB_AllTabs.Visibility = Visibility.Visible;
                TAB_FPOS.Visibility = Visibility.Collapsed;
                DP_2.Visibility = Visibility.Collapsed;
                CC_2.Content = null;
                // Restores the last saved tab, defaulting to the position tracking tab.
                string tabName = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(Fpos_LastTab, FPosStr);
                TAB_AllTabs.ClickButton(tabName);
            }
        }

        private void EnableControls(bool isEnable)
        {
            // Marshalled to the dispatcher because senders call it from their callbacks; any open
            // cell edit is committed before the table is locked.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                CTRL_Table.CommitIfEditing();
                IsEnabled = isEnable;
            }));
        }

        private void BTN_Clear_Click(object sender, RoutedEventArgs e)
        {
            if (ModalDialogHandler.Instance.Show(FPosStr, Local.FPOS_ClearTableConfirm, EDialogTheme.Default,
                Local.Yes, Local.Cancel))
                CTRL_Table.Clear();
        }

        private void BTN_Load_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled dialog gives an empty name, which LoadFromFile ignores.
            LoadFromFile(BrowseDlgHelper.GetFileOpen(Filter, "FPOS_LoadDirectory"));
        }

        private void BTN_SaveAs_Click(object sender, RoutedEventArgs e)
        {
            SaveToFile(BrowseDlgHelper.GetFileSave(Filter, "FPOS_SaveDirectory"));
        }

        private void LoadFromFile(string fn)
        {
            if (string.IsNullOrEmpty(fn)) return;

            // Commits an open cell edit first so it is not left over the loaded data.
            CTRL_Table.CommitIfEditing();

            try
            {
                // XML loads both the table and the recording setup from the same file; any other
                // extension replaces only the table from CSV text.
                if (MnemonicHelper.EqualsOIC(Path.GetExtension(fn), ".xml"))
                {
                    var xd = new XmlHandler(fn);

                    CTRL_Table.ReadFromXml(XmlRoot, xd);
                    _EasyDataRec.ReadFromXml(XmlRoot, xd);
                }
                else
                {
                    string tableAsCSV = File.ReadAllText(fn);
                    CTRL_Table.FillFromCSV(tableAsCSV);
                }
            }
            catch (Exception ex)
            {
                // Read errors are only shown, not rethrown, so axis switches and Load continue.
                ModalDialogHandler.Instance.Show(FPosStr,
                    Local.Format(Local.FPOS_ReadFailed, FPosStr, ex.Message));
            }
        }

        private void SaveToFile(string fn)
        {
            if (string.IsNullOrEmpty(fn)) return;

            CTRL_Table.CommitIfEditing();

            XmlTextWriterExt xmlTextWriterExt = null;

            try
            {
                if (MnemonicHelper.EqualsOIC(Path.GetExtension(fn), ".xml"))
                {
                    // XML holds both the table and the recording setup; other extensions get the
                    // table alone as CSV.
                    xmlTextWriterExt = new XmlTextWriterExt(fn, XmlRoot);

                    CTRL_Table.WriteToXml(xmlTextWriterExt);
                    _EasyDataRec.WriteToXml(xmlTextWriterExt);
                }
                else
                {
                    StringBuilder tableAsCSV = CTRL_Table.GetCSV_Table();

                    File.WriteAllText(fn, tableAsCSV.ToString());
                }
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(FPosStr,
                    Local.Format(Local.FPOS_WriteFailed, FPosStr, ex.Message));
            }
            finally
            {
                // The XML document is ended even when writing threw, as long as the writer was
                // created.
                if (xmlTextWriterExt != null) xmlTextWriterExt.EndDocument();
            }
        }

        #endregion Implementation

        #region Notify Data

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(String propertyName)
        {
            // Copies the handler first so a subscriber leaving between the check and the call
            // cannot cause a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region 

        /// <summary>
        /// Set to the inverse of the status handler's refresh-enabled flag.
        /// </summary>
        public bool NoStatuses
        {
            get { return _NoStatuses; }
            set
            {
                _NoStatuses = value;
                OnPropertyChanged("NoStatuses");
            }
        }

        public bool InFposMotion
        {
            get { return _InFposMotion; }
            set
            {
                _InFposMotion = value;
                OnPropertyChanged("InFposMotion");
            }
        }

        /// <summary>
        /// Percent of the queue that is free, 0 to 100, recomputed each status cycle.
        /// </summary>
        public double FPOS_Progress
        {
            get { return _FPOS_Progress; }
            set
            {
                _FPOS_Progress = value;
                OnPropertyChanged("FPOS_Progress");
            }
        }

        public string FPOS_ProgressTxt
        {
            get { return _FPOS_ProgressTxt; }
            set
            {
                _FPOS_ProgressTxt = value;
                OnPropertyChanged("FPOS_ProgressTxt");
            }
        }

        #endregion

        #endregion INotifyPropertyChanged Members

        #endregion
    }
}
