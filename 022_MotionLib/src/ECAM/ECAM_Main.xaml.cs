/*
 * Drives one axis's ECAM page: it reads the active table, loads its parameters into CTRL_ECAM,
 * writes them back, can start ECAM motion and redraws ECAM_Graph. Reading starts in RefreshAll
 * with an ECAMTableNum query; the reply selects that table in the combo box, whose
 * SelectionChanged starts the upload, and UploadEnded draws the graph. Applying writes
 * ECAMTableNum for the chosen table, and the reply to that write starts the download, after which
 * the graph is redrawn or motion starts. The control is disabled at the start of each chain and
 * re-enabled by its last or error event.
 */
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace MotionLib.ECAM
{
    public partial class ECAM_Main : UserControl
    {
        public const string ECAM_Str = "ECAM";

        #region Private members

        private string _Axis;
        private bool _IsMoving;
        private bool _IgnoreComboChange;
        /// <summary>
        /// The command list last built for the selected table and handed to _DataControlsSync
        /// before each upload or download.
        /// </summary>
        private List<MsgToControlArgs> _Commands;

        private readonly APISendWrapper _ECAM_TableSOM = new APISendWrapper(true);
        private readonly MotionGeneralServices _MotionGeneralServices = new MotionGeneralServices();
        private readonly MotionGeneralServices _GetMotionStat = new MotionGeneralServices();
        private readonly MoveHandling _MoveHandling = new MoveHandling();
        private readonly DataControlsSync _DataControlsSync;

        private readonly StatusesLib.StatusHandler _StatusHandler = new StatusesLib.StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly List<MsgToControlArgs> _StatusCommands = new List<MsgToControlArgs>();
        #endregion
        public bool IsDataChanged { get; private set; }

        public ECAM_Main()
        {
            InitializeComponent();

            // This callback is the only place IsDataChanged becomes true; upload end, download end
            // and Disconnect set it back to false.
            _DataControlsSync = new DataControlsSync(ECAM_Str, () => IsDataChanged = true);
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            _ECAM_TableSOM.ErrorEvent += ErrorEventHandler;
            _ECAM_TableSOM.ServiceEndedEvent += ECAM_TableServiceEndedEvent;

            _MotionGeneralServices.ErrorEvent += ErrorEventHandler;

            _GetMotionStat.ServiceEndedEvent += GotMotionStat;
            _GetMotionStat.ErrorEvent += ErrorEventHandler;

            _MoveHandling.MotionStartedEvent += MoveStartedEventHandler;
            _MoveHandling.ErrorEvent += ErrorEventHandler;

            CTRL_ECAM.IsGapReadOnly = false;
        }

        public string Axis 
        { 
            get { return _Axis; }
            // Each assignment, even of the same value, triggers a full RefreshAll for the new
            // axis.
            set  
            { 
                _Axis = value;
                _StatusHandler.Axis = value;
                CTRL_ECAM.Axis = value;
                RefreshAll();
            }
        }

        public ECAM_Graph ECAM_Graph { get; } = new ECAM_Graph();

        public void Connect(string axis)
        {
            // The field is assigned instead of the Axis property so the setter's RefreshAll does
            // not run here as well as at the end of Connect.
            _Axis = axis;

            // While the items are rebuilt, SelectionChanged events are ignored so they start
            // neither status polling nor a table upload.
            _IgnoreComboChange = true;
            InitActiveTableCombo(CBOX_ActiveECAMTable);
            _IgnoreComboChange = false;

            _StatusHandler.Connect(Axis, _StatusCommands);
            CTRL_ECAM.Connect(axis);
            RefreshAll();
        }

        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);
            CTRL_ECAM.Disconnect();
            _DataControlsSync.ClearControls();
            IsDataChanged = false;
        }

        public void RefreshAll()
        {
            this.IsEnabled = false;
            _ECAM_TableSOM.SendMessage(Axis, "ECAMTableNum");
        }

        public void ApplyAll()
        {
            StartApplyAll(false);
        }

        public static void InitActiveTableCombo(ComboBox cbox)
        {
           
            // Without an ECAMStart entry in the message table, only table 1 is offered.
            int maxValue = 1;
            if (SyvaZo.CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("ECAMStart".ToUpper()))
            {
                maxValue = SyvaZo.CommAPIWrapper.MessagesContainer.MnemonicToData["ECAMStart".ToUpper()].MaxArrayIndex;
            }

            cbox.Items.Clear();

            // This is in order to prevent auto selection of the first item (0) when the combobox ItemSource is updated
            cbox.Items.Add(new ComboBoxItem() { Visibility = Visibility.Hidden });

            // Because item 0 is the hidden placeholder, SelectedIndex equals the table number:
            // with MaxArrayIndex 4 the items are placeholder, 1, 2, 3, 4 and selecting 3 gives
            // index 3.
            for (int i = 1; i <= maxValue; i++)
            {
                cbox.Items.Add(i.ToString());
            }
        }

        private void StartApplyAll(bool isMoving)
        {
            // DownloadEndedEventHandler reads this later to choose between starting motion and
            // drawing the graph.
            _IsMoving = isMoving;

            // When the master parameter selection is invalid, nothing is sent and the control
            // stays enabled.
            if (!CTRL_ECAM.IsParamValid())
            {
                ModalDialogHandler.Instance.Show(ECAM_Str, "Invalid Master array index", EDialogTheme.Information);
                return;
            }

            this.IsEnabled = false;

            if (isMoving) // Need to turn of ECAM and then restart it (in order to load the changes made to the table).
            {
                // Motion status is checked first; GotMotionStat continues with the table write
                // only when it reads 0.
                _GetMotionStat.GetMotionStat(Axis);
            }
            else
            {
                // The '=' in this message is what ECAM_TableServiceEndedEvent uses to recognise a
                // write and start the download.
                _ECAM_TableSOM.SendMessage(Axis, $"ECAMTableNum={CBOX_ActiveECAMTable.SelectedIndex}");
            }
        }

        private void StartUploadingTableData()
        {
            // The command list reads the combo box and CTRL_ECAM's controls, so it is built on the
            // UI thread; Invoke is synchronous, so _Commands is ready before StartUploading runs.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _Commands = CTRL_ECAM.GetCommandList(CBOX_ActiveECAMTable.SelectedIndex);
                _DataControlsSync.InitCommands(_Commands);
                this.IsEnabled = false;
            }));
            _DataControlsSync.StartUploading(Axis);
        }

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal,
                               new Action(() =>
                               {
                                   this.IsEnabled = true;
                                   // SetMasterText turns the uploaded master value back into the
                                   // parameter selection shown in CTRL_ECAM.
                                   CTRL_ECAM.SetMasterText();
                               }));

            IsDataChanged = false;
            DrawGraph();
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            CTRL_ECAM.SetSrcNotModified();
            IsDataChanged = false;

            // In the moving case the control stays disabled until MoveStartedEventHandler or
            // ErrorEventHandler enables it.
            if (_IsMoving)
            {
                _MoveHandling.Start(Axis, EMotionMode.ECAM_Direct);
            }
            else
            {
                DrawGraph();
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.IsEnabled = true;
                }));
            }
        }

        private void DrawGraph()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // GetDownloadedTable returns null when any start, end or cycle index is invalid or
                // 0, and it leaves Gap unset, so the gap is copied from CTRL_ECAM here. A null
                // table makes the graph show its unavailable message.
                var e = CTRL_ECAM.GetDownloadedTable();
                if (e != null)
                {
                    e.Gap = CTRL_ECAM.MasterGap;
                }

                ECAM_Graph.DrawGraph(e);
            }));
        }

        private void MoveStartedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
            }));
        }

        /// <summary>
        /// Every error source shares this handler; it only re-enables the control and leaves
        /// _IsMoving and IsDataChanged as they were.
        /// </summary>
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal,
                               new Action(() =>
                               {
                                   this.IsEnabled = true;
                               }));
        }

        private void GotMotionStat(object sender, SyvaZoEventArgs e)
        {
            // Any status other than "0" stops Begin Motion with a dialog before the table number
            // is written.
            if (e.MsgReceived != "0")
            {
                ModalDialogHandler.Instance.Show(ECAM_Str, MoveHandling.GetErrStr(ECAM_Str));
                ErrorEventHandler(this, new SimpleEvent_EventArgs());
                return;
            }
            int index = 0;
            // The selected index is read on the UI thread; the synchronous Invoke sets it before
            // the write is sent.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                index = CBOX_ActiveECAMTable.SelectedIndex;
            }));
            _ECAM_TableSOM.SendMessage(Axis, $"ECAMTableNum={index}");
        }

        private void ECAM_TableServiceEndedEvent(object sender, SyvaZoEventArgs e)
        {
            // Replies to both the ECAMTableNum query and the ECAMTableNum= write arrive here; the
            // sent text tells them apart.
            if (e.MsgSent.Contains("="))
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    _Commands = CTRL_ECAM.GetCommandList(CBOX_ActiveECAMTable.SelectedIndex);
                    _DataControlsSync.InitCommands(_Commands);
                }));
                _DataControlsSync.StartDownloading(Axis);
            }
            else
            {
                // An unparsable reply leaves selectedTableIndex at 0, which selects the hidden
                // placeholder item.
                int.TryParse(e.MsgReceived, out int selectedTableIndex);

                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // Either branch leads to one upload: changing SelectedIndex raises
                    // SelectionChanged, which calls StartUploadingTableData.
                    if (CBOX_ActiveECAMTable.SelectedIndex == selectedTableIndex)
                    {
                        StartUploadingTableData();
                    }
                    else
                    {
                        CBOX_ActiveECAMTable.SelectedIndex = selectedTableIndex;
                    }
                }));
            }
        }

        #region Buttons/CBOX Handling

        private void CBOX_ActiveECAMTable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IgnoreComboChange)
            {
                return;
            }

            // The cycle counter status is pointed at the newly selected table, and the status
            // handler is reconnected so it polls the new list.
            _StatusCommands.Clear();
            _StatusCommands.Add(new MsgToControlArgs($"ECAMCycCount[{CBOX_ActiveECAMTable.SelectedIndex}]", TBOX_CycleCounter));

            _StatusHandler.Disconnect(true);
            _StatusHandler.Connect(_Axis, _StatusCommands);

            StartUploadingTableData();
        }

        private void BTN_MotorOn_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.MotorOn(Axis);
        }

        private void BTN_MotorOff_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.MotorOff(Axis);
        }

        private void BTN_Stop_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.Stop(Axis);
        }

        private void BTN_StopECAM_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.StopECAM(Axis);
        }

        private void BTN_Abort_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.Abort(Axis);
        }

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }

        private void BTN_BeginMotion_Click(object sender, RoutedEventArgs e)
        {
            // Begin Motion runs the same apply chain with isMoving true, so motion starts after
            // the download ends.
            StartApplyAll(true);
        }
        #endregion
    }
}
