/*
 * Hosts a Table tab and an ECAM parameters tab, and moves cam table data between them and a
 * controller axis. Uploads and downloads of the ECAM parameters go through DataControlsSync. When
 * one ends, the table rows are read back or written as AGenData elements one message at a time,
 * and each reply in GenDataMessageReceived triggers the next send. The control stays disabled for
 * the whole exchange and is re-enabled when it ends or on any error event. The handlers share the
 * command list, the reply list, the command index and the refresh flag, and StartSendingGenData
 * resets the list and index, so a second pass started before the first ends would overwrite them.
 */
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using MotionLib;
using MotionLib.ECAM;
using PCSuiteControls;
using QualaTix;
using System.Collections.Generic;
using System.Windows.Controls;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Threading;

namespace DrawLib
{
    /// <summary>
    /// Interaction logic for ControllerData.xaml
    /// </summary>
    public partial class ControllerData : UserControl
    {
        #region Fields

        /// <summary>
        /// Axis name passed to the DataControlsSync and MotionGeneralServices calls; it is set only
        /// through the write-only Axis property, which also forwards it to _ECAM_Master.
        /// </summary>
        private string _Axis;
        /// <summary>
        /// Local copy of the gap, written back into _ECAM_Master after an upload of a non-ECAM
        /// table.
        /// </summary>
        private int _MasterGap;
        /// <summary>
        /// Command list taken from _ECAM_Master and handed to DataControlsSync; it is rebuilt on
        /// Connect and before every upload or download, so it reflects the parameters as they are
        /// at that moment.
        /// </summary>
        private List<MsgToControlArgs> _Commands;
        private readonly DataControlsSync _DataControlsSync;
        private const string _TableStr = "Table";
        /// <summary>
        /// Combo selection saved on Disconnect and restored on the next Connect, but only when it
        /// is above zero and still within the item count.
        /// </summary>
        private int _PrevTableIdx;
        /// <summary>
        /// Set by DownloadAll when the index range length differs from the table row count; after
        /// the AGenData writes finish, it triggers one read-back pass and then clears itself.
        /// </summary>
        private bool _NeedRefreshTable;
        /// <summary>
        /// Position in _GenDataCommands of the message whose reply is awaited; each reply advances
        /// it.
        /// </summary>
        private int _CommandListIndex;
        #endregion

        public static string ToolNameL
        {
            get { return MenuIcons.S_ToolsEcam; }
        }
        public Action TableRefreshed { get; set; }
        /// <summary>
        /// Set by any edit of the synchronized controls; a finished upload or download and
        /// Disconnect clear it.
        /// </summary>
        public bool DataChanged { get; private set; }
        /// <summary>
        /// True while the AGenData elements are being read or written one by one, until the table
        /// is refreshed or an error ends the pass.
        /// </summary>
        public bool RefreshingTable { get; private set; }
        /// <summary>
        /// The axis to communicate to
        /// </summary>
        public string Axis
        {
            set
            {
                _Axis = value;
                _ECAM_Master.Axis = value;
            }
        }

        /// <summary>
        /// End condition
        /// </summary>
        public int MasterGap
        {
            get { return _MasterGap; }
            set
            {
                _MasterGap = value;
                _ECAM_Master.MasterGap = value;
            }
        }

        public bool IsECAM_Table { set; get; }

        private readonly ECAM_Master _ECAM_Master = new ECAM_Master { IsEnabled = false };
        private readonly Table _Table = new Table();
        private readonly MotionGeneralServices _MotionGeneralServices = new MotionGeneralServices();

        /// <summary>
        /// Sends the AGenData messages as is. _GenDataCommands holds the current pass's messages,
        /// and _GenDataResults holds the parsed read replies in the same order as the read
        /// commands.
        /// </summary>
        private readonly APISendWrapper _GenDataSOM = new APISendWrapper(true);
        private readonly List<string> _GenDataCommands = new List<string>();
        private readonly List<double> _GenDataResults = new List<double>();


        #region Main

        public ControllerData()
        {
            InitializeComponent();

            _ECAM_Master.IsGapReadOnly = true;

            // Any edit of a synchronized control runs this callback and marks the data as changed.
            _DataControlsSync = new DataControlsSync("ECAM", () => DataChanged = true);

            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            // For an ECAM table, DownloadAll first sets the table number on the controller; when
            // that service ends, the download continues from here.
            _MotionGeneralServices.ServiceEndedEvent += (sender, args) => StartDownloading();
            _MotionGeneralServices.ErrorEvent += ErrorEventHandler;

            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
            TAB_Buttons.AddButton(_TableStr);
            TAB_Buttons.AddButton("ECAM");
            // Clicking the Table tab first makes the table the content shown initially.
            TAB_Buttons.ClickButton(_TableStr);
            
            // Each reply feeds the send loop: it is stored if needed, the index advances, and the
            // next command goes out.
            _GenDataSOM.ServiceEndedEvent += (sender, args) => GenDataMessageReceived(args);
            _GenDataSOM.ErrorEvent += ErrorEventHandler;
            
            try
            {
                this._ECAM_Master.Style = (Style)this.TryFindResource("EmbeddedUserControl");
            }
            catch (Exception)
            {
                
            }
        }

        #endregion Main

        #region Public Functionality

        /// <summary>
        /// Connect to the controller
        /// </summary>
        /// <param name="axis"></param>
        public void Connect(string axis)
        {
            ECAM_Main.InitActiveTableCombo(this.CBOX_ActiveECAMTable);
            if (_PrevTableIdx > 0 && _PrevTableIdx < CBOX_ActiveECAMTable.Items.Count)
            {
                CBOX_ActiveECAMTable.SelectedIndex = _PrevTableIdx;
            }
            _ECAM_Master.Connect(axis);
            _ECAM_Master.IsEnabled = true;

            // The command list is built only after the master is connected and enabled; the axis
            // is assigned last, which also pushes it into _ECAM_Master.
            _Commands = _ECAM_Master.GetCommandList(1);
            _DataControlsSync.InitCommands(_Commands);

            Axis = axis;
        }

        /// <summary>
        /// Disconnect from controller
        /// </summary>
        public void Disconnect()
        {
            // Saved before disconnecting so that Connect can restore the same table choice.
            _PrevTableIdx = CBOX_ActiveECAMTable.SelectedIndex;
            _ECAM_Master.Disconnect();
            _ECAM_Master.IsEnabled = false;

            _DataControlsSync.ClearControls();
            DataChanged = false;
        }
        public void UploadAll()
        {
            // An index of -1 means no ECAM table is selected.
            if (-1 == this.CBOX_ActiveECAMTable.SelectedIndex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Can't upload!\nPlease select ECAM table", EDialogTheme.Info);
                return;
            }
            else
            {
                StartUploadingData();
            }
        }

        /// <summary>
        /// Send commands to the controller
        /// </summary>
        public void DownloadAll()
        {
            if (-1 == this.CBOX_ActiveECAMTable.SelectedIndex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Can't download!\nPlease select ECAM table", EDialogTheme.Info);
                return;
            }

            // Both indexes must be set (not -1) and in order; for example, start 10 and end 14
            // give a range of 5 rows.
            int startI = _ECAM_Master.StartIndex;
            int endI = _ECAM_Master.EndIndex;
            if (-1 == startI || -1 == endI || endI < startI)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Invalid start/end indexes", EDialogTheme.Info);
                return;
            }

            // For a plain table, the range must match the row count exactly: 5 rows need end -
            // start = 4.
            if (false == IsECAM_Table && (endI - startI + 1) != _Table.GetNumberOfRows())
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Table indexes range doesn't match the table length", EDialogTheme.Info);
                return;
            }
            if (false == _ECAM_Master.IsParamValid())
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Invalid Master array index", EDialogTheme.Info);
                return;
            }

            this.IsEnabled = false;
            // A plain table has already passed the equality check above, so this can be true only
            // for an ECAM table. In that case the range is read back after the writes, so the
            // shown table matches the controller.
            _NeedRefreshTable = endI - startI + 1 != _Table.GetNumberOfRows();

            // For an ECAM table the download does not start here; it starts from the
            // ServiceEndedEvent of SetECAMTableNum.
            if (IsECAM_Table)
            {
                _MotionGeneralServices.SetECAMTableNum(_Axis, CBOX_ActiveECAMTable.SelectedIndex);
            }
            else
            {
                StartDownloading();
            }

        }

        /// <summary>
        /// Clear commands and table from values
        /// </summary>
        public void Clear()
        {
            _Table.ClearTable();
            _ECAM_Master.NumOfTableElements = "";
            _DataControlsSync.ClearControls();
        }

        /// <summary>
        /// Set table values
        /// </summary>
        /// <param name="masterSubs">Master subscripts</param>
        /// <param name="slaveValues">Slave values</param>
        public void SetValues(List<double> masterSubs, List<double> slaveValues)
        {
            _Table.SetValues(masterSubs, slaveValues);
            _ECAM_Master.NumOfTableElements = String.Format("(Table elements: {0})", _Table.GetNumberOfRows());
        }

        /// <summary>
        /// Fills master and slave lists from the table
        /// </summary>
        /// <param name="master">List to be filled with Master Subscripts</param>
        /// <param name="slave">List to be filled with Slave Values</param>
        /// <returns>True if filling is successful</returns>
        public bool GetMasterSlaveFromTable(List<double> master, List<double> slave)
        {
            return _Table.FillMasterSlaveFromTable(master, slave);
        }

        #endregion Public Functionality

        #region Private Functions

        private void StartUploadingData()
        {
            this.IsEnabled = false;

            _Commands = _ECAM_Master.GetCommandList(1);
            _DataControlsSync.InitCommands(_Commands);
            _DataControlsSync.StartUploading(_Axis);
        }
        private void StartDownloading()
        {
            ECAM_TableDataEvent_Args downloadedTable = null;
            // Dispatcher.Invoke runs the lambda on the control's thread and returns only after it
            // finishes, so downloadedTable is already assigned when it is tested below; the same
            // pattern is used throughout this class.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { downloadedTable = _ECAM_Master.GetDownloadedTable(); }));

            if (null == downloadedTable)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Invalid parameter at Table tab: The start and end indexes can't be zero", EDialogTheme.Info);
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { IsEnabled = true; }));
                return;
            }
            
            // Set commands
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => 
            {
                _Commands = _ECAM_Master.GetCommandList(1);
                _DataControlsSync.InitCommands(_Commands);
            }));

            _DataControlsSync.StartDownloading(_Axis);
        }

        #endregion Private Functions

        #region Event Functions

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            DataChanged = false;
            ECAM_TableDataEvent_Args downloadedTable = null;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // For a non-ECAM table, the locally held MasterGap is written back into
                // _ECAM_Master before the master text is set.
                if (!IsECAM_Table)
                    _ECAM_Master.MasterGap = MasterGap;

                _ECAM_Master.SetMasterText();
                downloadedTable = _ECAM_Master.GetDownloadedTable();
            }));

            // With no table range there is nothing to read, so the control is re-enabled and
            // listeners are notified at once; otherwise the range is read element by element.
            if (downloadedTable == null)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    IsEnabled = true;
                    TableRefreshed?.Invoke();
                }));
            }
            else
            {
                RefreshGenData(downloadedTable);
            }
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            DataChanged = false;
            ECAM_TableDataEvent_Args downloadedTable = null;
            List<double> master = new List<double>();
            List<double> slave = new List<double>();

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                                                   {
                                                                       _ECAM_Master.SetSrcNotModified();
                                                                       _Table.FillMasterSlaveFromTable(master, slave);
                                                                       downloadedTable = _ECAM_Master.GetDownloadedTable();
                                                                   }));

            // An empty table or a missing range ends the download without any AGenData writes.
            if (0 == master.Count || (null == downloadedTable))
            {
                // Nothing to draw
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { IsEnabled = true; }));
                return;
            }

            _GenDataCommands.Clear();
            // Writes one slave value per index from StartIndex to EndIndex and stops early if the
            // slave values run out: start 10, end 14 with 3 slaves gives AGenData[10] to
            // AGenData[12].
            for (int i = downloadedTable.StartIndex; i <= downloadedTable.EndIndex && (i - downloadedTable.StartIndex < slave.Count); i++)
            {
                int index = i - downloadedTable.StartIndex;
                _GenDataCommands.Add(String.Format("AGenData[{0}]={1}", i, slave[index]));
            }

            StartSendingGenData();
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Wired to the error events of all three services, so any failure ends the current
            // pass and gives the control back to the user.
            RefreshingTable = false;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { this.IsEnabled = true; }));
        }

        private void CBOX_ActiveECAMTable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking a new table reloads its parameters from the controller only when this is an
            // ECAM table.
            if (IsECAM_Table)
            {
                StartUploadingData();
            }
        }

        #region Val Table

        private void RefreshGenData(ECAM_TableDataEvent_Args downloadedTable)
        {
            _GenDataCommands.Clear();
            // One read command per index, with both ends included: start 0 and end 3 give
            // AGenData[0] to AGenData[3], four reads.
            for (int i = downloadedTable.StartIndex; i <= downloadedTable.EndIndex; i++)
            {
                _GenDataCommands.Add(String.Format("AGenData[{0}]", i));
            }

            StartSendingGenData();
        }

        private void StartSendingGenData()
        {
            _GenDataResults.Clear();
            // Raised before the first send and lowered only at the end of the loop or by an error
            // event.
            RefreshingTable = true;

            _CommandListIndex = 0;
            SendNextGenDataCommand();
        }

        private void SendNextGenDataCommand()
        {
            // Sends only the current command. The reply handler advances the index and calls back
            // here, so messages go out strictly one at a time and the loop ends only through
            // replies or an error.
            if (_CommandListIndex < _GenDataCommands.Count)
            {
                _GenDataSOM.SendMessageAsIs(_GenDataCommands[_CommandListIndex]);
                return;
            }

            if (_NeedRefreshTable)
            {
                // The flag is cleared first, so when the read-back pass below finishes, it falls
                // through to the final step instead of starting another read.
                _NeedRefreshTable = false;
                ECAM_TableDataEvent_Args downloadedTable = null;
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { downloadedTable = _ECAM_Master.GetDownloadedTable(); }));
                RefreshGenData(downloadedTable);
                return;
            }

            RefreshingTable = false;
            int masterGap = 0;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;

                masterGap = _ECAM_Master.MasterGap;
            }));

            int i = 0;
            List<double> master = new List<double>();
            // Master positions start at 0 and are spaced by the gap: three results with gap 5 give
            // 0, 5, 10.
            for (int j = 0; j < _GenDataResults.Count; j++)
            {
                master.Add(i);

                i += masterGap;
            }
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                                                   {
                                                                       // Only a read pass (first command without '=')
                                                                       // replaces the table rows. After a write-only pass,
                                                                       // the table already holds the values that were
                                                                       // written from it, so listeners are just notified.
                                                                       if (_GenDataCommands.Count == 0 || !_GenDataCommands[0].Contains("="))
                                                                       {
                                                                           _Table.SetValues(master, _GenDataResults);
                                                                           _ECAM_Master.NumOfTableElements = String.Format("(Table elements: {0})", _Table.GetNumberOfRows());
                                                                       }
                                                                       TableRefreshed?.Invoke();
                                                                   }));
        }

        private void GenDataMessageReceived(SyvaZoEventArgs e)
        {
            // Replies to assignments are not stored. A read reply that doesn't parse as a number is
            // stored as 0.
            if (!e.MsgSent.Contains("="))
            {
                double res;
                double.TryParse(e.MsgReceived, NumberStyles.Float, CultureInfo.InvariantCulture, out res);
                _GenDataResults.Add(res);
            }

            // The index advances on every reply, for reads and writes alike.
            ++_CommandListIndex;
            SendNextGenDataCommand();
        }

        #endregion Val Table

        #endregion Event Functions

        #region Handle TABs Buttons

        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            // The messages are the button captions added in the constructor; any other caption
            // leaves the content unchanged.
            switch (e.Message)
            {
                case _TableStr:
                    CC_Main.Content = _Table;
                    break;
                case "ECAM":
                    CC_Main.Content = _ECAM_Master;
                    break;
            }
        }



        #endregion Handle TABs Buttons
    }
}
