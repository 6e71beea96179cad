/*
 * Configures position events for one axis. An EventControl holds the main event parameters, and a
 * grid pages through the position events table 16 rows at a time. Connect checks support and sets
 * the mnemonic flags. It then reaches RefreshAll, which reloads the event parameters and, in table
 * mode (EventType 2), uploads the visible table page. ApplyAll downloads parameters and table
 * together and can follow up with an EventCorrect message and a read-back of the corrected values.
 * Two BulkSenders move the whole table between the controller and .aef or .xls files. Every long
 * operation disables the page through EnableConnectedControl, and its completion handler
 * re-enables it, so the start/end indexes and the changed and correcting flags are shared across
 * these asynchronous callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using SyvaZo.Services;
using FeedbackLib;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using GeneralComms;
using GeneralServices;
using CommAPIWrapper = SyvaZo.CommAPIWrapper;
using DataRecLib;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for feedback_event.xaml
    /// Can assume that all non-daisy comm-devices are connected to the same controller! (or controllers with the same firmware version, to be a little bit more general
    /// </summary>
    public partial class Event : GeneralServices.Interfaces.IMainTool, GeneralServices.Interfaces.IRecordingTool, GeneralServices.Interfaces.IApplyOrRefreshData, GeneralServices.Interfaces.IPageWithStatus, ISnapshotPage
    {
        /// <summary>
        /// The pulse width column and the EventTableWid commands are used only on a master identity
        /// whose mnemonics include EventTableWid. Before Connect has set _EventTableWidExists, this
        /// is false.
        /// </summary>
        private bool UseEventTableWid { get { return CommAPIWrapper.IdentityContainer.IsCiMaster && _EventTableWidExists; } }

        /// <summary>
        /// The extension the user picks here decides which branch OnReadTable and
        /// LoadFromFileToController take. Any other extension produces no file and no commands.
        /// </summary>
        private static readonly string _Filter = "Cynevex Events File|*.aef|Excel file|*.xls";

        private DataRecLib.GraphicViewerControl _GraphicViewerControl;

        private readonly FeedbackLib.EventControl _Event = new FeedbackLib.EventControl();

        /// <summary>
        /// Number of rows shown per page, and the step used by the Previous and Next buttons.
        /// </summary>
        private const int _NumOfTableItems = 16;
        /// <summary>
        /// Holds 16 until Connect replaces it with the MaxArrayIndex of EventTable, so a grid built
        /// in the constructor is limited to indexes 1..16.
        /// </summary>
        private int _MaxTableIdx = _NumOfTableItems;

        /// <summary>
        /// Minimum FPGA version needed when the identity is not a master.
        /// </summary>
        private const int _MinEventFPGA_Ver = 3033;

        private readonly ToolDisabledNotice _DisabledNotice = new ToolDisabledNotice { Width = PCSuiteCommons.Commons.FixedToolWidth, DisabledText = "This function requires firmware that recognizes the EventPulseWid parameter and suitable FPGA version.\nConsult Cynevex." };

        private string _Axis;

        /// <summary>
        /// Set by the grid's DataChangedEvent. Cleared only after a successful table upload or
        /// download, and used to ask before discarding edits.
        /// </summary>
        private bool _IsTableChanged;
        private bool _IsSupported;

        #region upload/download/read variables
        /// <summary>
        /// Uploads the visible page into the grid. Per the comment in LoadFromFileToController,
        /// upload is the path that refreshes the table view.
        /// </summary>
        private readonly DataControlsUL _TableUploader = new DataControlsUL();
        private readonly DataControlsDL _Downloader = new DataControlsDL();
        /// <summary>
        /// The reader and writer move the whole table, all indexes, for file save and load, and
        /// report progress item by item.
        /// </summary>
        private readonly BulkSender _TableReader = new BulkSender(true);
        private readonly BulkSender _TableWriter = new BulkSender(true);

        /// <summary>
        /// True while the EventControl refresh runs, so that EventTypeChanged does not start a
        /// table upload that EventUploadEnded will start anyway.
        /// </summary>
        private bool _IsUploadingEvent;
        private bool _EventTableSrcExists;
        private bool _EventTableWidExists;

        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
        /// <summary>
        /// Inclusive 1-based controller indexes of the rows on screen. Grid row r corresponds to
        /// index _TableStartIdx + r.
        /// </summary>
        private int _TableStartIdx;
        private int _TableEndIdx;

        /// <summary>
        /// Set by the Correct button so that DownloadEnded sends EventCorrect after a successful
        /// download. It is reset when validation fails or when the controls are re-enabled.
        /// </summary>
        private bool _CorrectingTable;

        private readonly APISendWrapper _SendEventCorrect = new APISendWrapper(true);
        /// <summary>
        /// Kept in a field because the read that supplies the file contents completes later, in
        /// OnReadTable.
        /// </summary>
        private string _WriteFileName;
        #endregion

        private readonly MnemonicHelper _MH = new MnemonicHelper();

        public Event()
        {
            InitializeComponent();

            _Event.UploadEndedEvent += EventUploadEnded;
            // An event control error clears the uploading flag, so later event type changes can
            // reload the table again.
            _Event.ErrorEvent += ((s, e) => { _IsUploadingEvent = false; EnableConnectedControl(true); });
            _Event.OnEventTypeChanged += EventTypeChanged;
            _Event.OnEventPulseResChanged += EventPulseResChanged;

            _TableUploader.OnDone += TableUploadEnded;
            _Downloader.OnDone += DownloadEnded;
            _SendEventCorrect.ErrorEvent += ((s, e) => { EnableConnectedControl(true); });
            _SendEventCorrect.ServiceEndedEvent += SentEventCorrect;

            #region reading/writing table
            // Progress is marshalled through the Dispatcher so the progress bar is updated on the
            // UI thread.
            _TableReader.OnProgress += p => { Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { CTRL_Progress.Value = p; })); };
            _TableReader.OnDone += OnReadTable;

            _TableWriter.OnProgress += p => { Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { CTRL_Progress.Value = p; })); };
            // After a file's contents are written: on error the page is re-enabled; on success the
            // visible page is uploaded, and the page stays disabled until TableUploadEnded.
            _TableWriter.OnDone += (r, e) =>
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { CTRL_Progress.Visibility = Visibility.Collapsed; }));
                if (!string.IsNullOrEmpty(e))
                    EnableConnectedControl(true);
                else
                    UploadTable();
            };
            #endregion

            TAB_MainEvent.AddButton("Main Position Event");
            TAB_MainEvent.ClickButton("Main Position Event");

            CC_Main.Content = _Event;

            // The start index is restored from settings, defaulting to 1. The grid built now has
            // no optional columns, because the mnemonic flags are still false.
            SITB_TblStartIdx.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("FeedbackEventTableStartIdx", 1);
            CreateTable(SITB_TblStartIdx.Value);
            EventTable.DataChangedEvent += () => { _IsTableChanged = true; };

            CTRL_Progress.Visibility = Visibility.Collapsed;

            // Starts disabled with the table collapsed, until a connection and refresh happen.
            EnableConnectedControl(false, true);
        }

        #region GeneralToolsUtils methods

        /// <summary>
        /// The order matters. _MaxTableIdx and both mnemonic flags must be set before AxisChanged
        /// triggers RefreshAll, because building and uploading the table reads them.
        /// </summary>
        public void Connect(string axis)
        {
            TAB_EventTable.ClearButtons();
            TAB_EventTable.SetSingleButtonText = @"Position Events Table";

            // Supported means the EventPulseWid mnemonic exists and the identity is either a
            // master or has an FPGA version of at least _MinEventFPGA_Ver.
            _IsSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("EventPulseWid".ToLower()) &&
                           (CommAPIWrapper.IdentityContainer.IsCiMaster || CommAPIWrapper.IdentityContainer.FPGAVersion >= _MinEventFPGA_Ver);

            if (!_IsSupported)
            {
                // An unsupported controller shows only the disabled notice and returns, leaving
                // the table flags and the event control unconnected.
                CC_Main.Content = _DisabledNotice;
                return;
            }

            _MaxTableIdx = CommAPIWrapper.MessagesContainer.MnemonicToData["EventTable".ToUpper()].MaxArrayIndex;
            _EventTableSrcExists = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("EventTableSrc".ToLower());
            _EventTableWidExists = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("EventTableWid".ToLower());
            // The Correct button depends on EventTableSrc, just as the Corrected Value column
            // does. The correction path reads grid column 2, which exists only then.
            BTN_CorrectEventTable.Visibility = _EventTableSrcExists ? Visibility.Visible : Visibility.Collapsed;

            CC_Main.Content = _Event;

            _Event.Connect(axis);

            AxisChanged(axis);
        }

        public void Disconnect()
        {
            // Nothing was connected on the event control when the tool is unsupported, so there is
            // nothing to undo.
            if (!_IsSupported)
                return;

            _Event.Disconnect();
            _IsTableChanged = false;
            EnableConnectedControl(false, true);
        }

        public bool IsCanExitPage()
        {
            // Leaving is free when nothing changed; otherwise the Yes/No dialog result decides.
            return (!IsDataChanged() || ModalDialogHandler.Instance.Show("Main Position Event", "Are you sure you wish to lose your changes?", EDialogTheme.Info, "Yes", "No"));
        }

        public bool IsDataChanged()
        {
            return (_IsTableChanged || _Event.IsDataChanged);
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
            // The axis is stored even when unsupported, but a refresh happens only on a supported
            // connection.
            _Axis = axis;
            if (!_IsSupported)
                return;

            _Event.Axis = axis;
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

        /// <summary>
        /// While another page holds the graphic viewer, a floating placeholder text is shown in its
        /// place.
        /// </summary>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
                CC_DataRec.Content = _FloatingDataRecUsed;
            else
                CC_DataRec.Content = _GraphicViewerControl;
        }

        public void ApplyAll()
        {
            // Validation applies only in table mode. Each failure clears _CorrectingTable, because
            // no download follows to reach DownloadEnded.
            if (_Event.EventType == 2)
            {
                if (!_Event.IsTableDataValid)
                {
                    ModalDialogHandler.Instance.Show("Position Events Table", "Invalid table data");
                    _CorrectingTable = false;
                    return;
                }
                if (!EventTable.IsDataValid)
                {
                    ModalDialogHandler.Instance.Show("Position Events Table", "Invalid table start/end indexes");
                    _CorrectingTable = false;
                    return;
                }
            }

            // Disabled here; DownloadEnded re-enables on error, and otherwise re-enables or first
            // runs the correction step.
            EnableConnectedControl(false);

            List<MsgToControlArgs> commands = _Event.GetDownloadCommands();

            if (_Event.EventType != 2)
                _Downloader.StartDownloading(commands, _Axis);
            else
            {
                // EventTableCor is left out because the corrected values are read-only and are
                // never downloaded.
                List<MsgToControlArgs> tableCommands = GetTableCommands(false);
                // With the event enabled, the table entries are sent before the event parameters.
                // With it disabled, the event parameters go first and the table follows.
                if (_Event.IsEventEnabled)
                {
                    tableCommands.AddRange(commands);
                    _Downloader.StartDownloading(tableCommands, _Axis);
                }
                else 
                {
                    commands.AddRange(tableCommands);
                    _Downloader.StartDownloading(commands, _Axis);
                }
            }
        }

        /// <summary>
        /// The uploading flag keeps the type change raised during the refresh from uploading the
        /// table, so EventUploadEnded uploads it exactly once.
        /// </summary>
        public void RefreshAll()
        {
            EnableConnectedControl(false);
            _IsUploadingEvent = true;
            _Event.RefreshAll();
        }

        #endregion

        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            _Event.AppendSnapshotParams(p);
        }

        #region buttons
        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }

        private void BTN_RefreshTable_OnClick(object sender, RoutedEventArgs e)
        {
            CreateAndUploadTable();
        }

        private void BTN_CorrectEventTable_OnClick(object sender, RoutedEventArgs e)
        {
            _CorrectingTable = true;
            ApplyAll();
        }

        private void BTN_Previous_OnClick(object sender, RoutedEventArgs e)
        {
            // Already on the first page. Otherwise the start moves back one page, clamped at 1: 17
            // becomes 1, and 5 becomes max(1, -11) = 1.
            if (_TableStartIdx == 1)
                return;

            if (_IsTableChanged && !ModalDialogHandler.Instance.Show("Position Events Table", "Table changes will be lost.\nContinue?", EDialogTheme.Info, "Yes", "Cancel"))
                return;

            SITB_TblStartIdx.Value = Math.Max(1, _TableStartIdx - _NumOfTableItems);
            CreateAndUploadTable();
        }

        private void BTN_Next_OnClick(object sender, RoutedEventArgs e)
        {
            // The last page already ends at the maximum index. Otherwise, for example, start 1
            // with max 64 moves to min(64, 17) = 17.
            if (_TableEndIdx == _MaxTableIdx)
                return;

            if (_IsTableChanged && !ModalDialogHandler.Instance.Show("Position Events Table", "Table changes will be lost.\nContinue?", EDialogTheme.Info, "Yes", "Cancel"))
                return;

            SITB_TblStartIdx.Value = Math.Min(_MaxTableIdx, _TableStartIdx + _NumOfTableItems);
            CreateAndUploadTable();
        }

        private void BTN_LoadFromFileToController_OnClick(object sender, RoutedEventArgs e)
        {
            if (_IsTableChanged && !ModalDialogHandler.Instance.Show("Position Events Table", "Table has been modified.\nChanges at the table will be overwritten by the values from the file.\nContinue?", EDialogTheme.Info, "Yes", "Cancel"))
                return;

            // An empty name means the dialog was cancelled.
            string fileName = BrowseDlgHelper.GetFileOpen(_Filter, "FeedbackEvent_LoadFile_StartDirectory");
            if (!string.IsNullOrEmpty(fileName))
                LoadFromFileToController(fileName);
        }

        private void BTN_SaveFromControllerToFile_OnClick(object sender, RoutedEventArgs e)
        {
            // Saving reads the controller's values, not the grid, so unsaved edits are not written
            // to the file.
            if (_IsTableChanged && !ModalDialogHandler.Instance.Show("Position Events Table", "Table has been modified.\nChanges at the table will be ignored.\nContinue?", EDialogTheme.Info, "Yes", "Cancel"))
                return;

            string fileName = BrowseDlgHelper.GetFileSave(_Filter, "FeedbackEvent_SaveFile_StartDirectory");
            if (!string.IsNullOrEmpty(fileName))
                SaveFromControllerToFile(fileName);
        }
        #endregion

        #region message handlers
        private void EventTypeChanged()
        {
            // A table upload is started only when no event refresh is in flight. During a refresh,
            // EventUploadEnded does it.
            if (_Event.EventType == 2) //Table
            {
                SP_EventTable.Visibility = Visibility.Visible;

                if (!_IsUploadingEvent)
                    CreateAndUploadTable();
            }
            else
                SP_EventTable.Visibility = Visibility.Collapsed;
        }

        private void EventPulseResChanged(int eventPulseRes)
        {
            // A resolution of 1 labels widths in ns and 0 in us. Any other value adds no unit
            // text.
            string units = eventPulseRes == 1 ? " (width in [ns])" : eventPulseRes == 0 ? " (width in [us])" : "";
            TAB_EventTable.ClearButtons();
            TAB_EventTable.SetSingleButtonText = @"Position Events Table" + units;
        }

        private void EventUploadEnded(object sender, SimpleEvent_EventArgs args)
        {
            // The table upload goes through the Dispatcher because it touches UI controls. The
            // page stays disabled until TableUploadEnded.
            _IsUploadingEvent = false;
            if (_Event.EventType == 2) //Table
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(CreateAndUploadTable));
            else
                EnableConnectedControl(true);
        }

        private void TableUploadEnded(string err)
        {
            // Always re-enabled. The changed flag stays set on error, so edits are not treated as
            // matching the controller.
            EnableConnectedControl(true);

            if (string.IsNullOrEmpty(err))
                _IsTableChanged = false;
        }

        private void DownloadEnded(string err)
        {
            if (!string.IsNullOrEmpty(err))
            {
                EnableConnectedControl(true);
                return;
            }

            // A successful download means the controller holds the grid and event values, so both
            // changed states are cleared.
            _IsTableChanged = false;
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate { _Event.ClearChangedStatus(); });

            // In correction mode the page stays disabled. SentEventCorrect then uploads the
            // corrected entries, and TableUploadEnded re-enables.
            if (_CorrectingTable)
                _SendEventCorrect.SendMessage(_Axis, @"EventCorrect");
            else
                EnableConnectedControl(true);
        }

        private void SentEventCorrect(object o, SyvaZoEventArgs args)
        {
            // Builds EventTableCor commands for the visible indexes, paired with grid column 2,
            // the Corrected Value column, and hands them to the uploader. For example, start 17
            // and index 20 use cell 3.
            List<MsgToControlArgs> commands = new List<MsgToControlArgs>();
            for (int i = _TableStartIdx; i <= _TableEndIdx; i++)
                commands.Add(new MsgToControlArgs(string.Format("EventTableCor[{0}]", i), EventTable.TableData[2][i - _TableStartIdx]));

            _TableUploader.StartUploading(commands, _Axis);
        }

        #endregion

        #region event table methods
        private void CreateAndUploadTable()
        {
            // A start index that is invalid, zero, or above the maximum is reset to 1 with a
            // message; with max 64, the value 70 becomes 1.
            if (!SITB_TblStartIdx.IsValid || SITB_TblStartIdx.Value == 0 || SITB_TblStartIdx.Value > _MaxTableIdx)
            {
                ModalDialogHandler.Instance.Show("Position Events Table", string.Format("Invalid Position Events Table start index: {0}\nSetting to 1", SITB_TblStartIdx.Value));
                SITB_TblStartIdx.Value = 1;
            }

            CreateTable(SITB_TblStartIdx.Value);
            EnableConnectedControl(false);
            UploadTable();
        }

        private void CreateTable(int startIdx)
        {
            _TableStartIdx = startIdx;
            // Inclusive end of the page: start 1 gives 16, and start 57 with max 64 gives min(64,
            // 72) = 64. The start is saved to settings for the next session.
            _TableEndIdx = Math.Min(_MaxTableIdx, startIdx + _NumOfTableItems - 1);
            SettingsHandler.Instance.SetSettingsData("FeedbackEventTableStartIdx", startIdx.ToString());

            GridTable.RowsData rowsData = new GridTable.RowsData();

            for (int i = startIdx; i <= _TableEndIdx; i++)
                rowsData.Headers.Add(string.Format("[{0}]", i));

            List<GridTable.ColumnData> columnsData = new List<GridTable.ColumnData>
            {
                new GridTable.ColumnData { Header = "Value [user-units]", Width=100, IsAllowNegative=true, Tooltip = "Event position value in user-units" },
                new GridTable.ColumnData { Header = "Select", Width=50, Tooltip = "Selects which of the events (#1 to #3) to be used for this event,\r\nincluding bit-wise combinations (i.e. '5' for #1 and #3)"},
            };
            // Column order is fixed: 0 value, 1 select, 2 corrected if EventTableSrc exists, then
            // width at 2 or 3. GetTableCommands indexes the grid by this layout.
            if (_EventTableSrcExists) //Civision master X, and also file support
                columnsData.Add(new GridTable.ColumnData { Header = "Corrected Value", IsReadOnly = true, Width=100, IsAllowNegative=true, Tooltip = "Corrected event position value in user-units (read-only)"});

            // The "[us]" unit is added only when EventPulseRes is absent. When it is present,
            // EventPulseResChanged puts the unit in the tab header instead.
            string us = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("EventPulseRes".ToLower()) ? "" : " [us]";

            if (UseEventTableWid) //Civision master X, and also file support
                columnsData.Add(new GridTable.ColumnData { Header = "Pulse Width" + us, Width = 100, IsAllowNegative = true, Tooltip = "The pulse width of the event triggered at EventTable[n].\r\nSetting a value of -1 will ignore this pulse width setting and instead use the setting of EventTableWid[n - 1].\r\nIf this is the starting trigger point and this pulse width is ignored, it will default to the setting in EventPulseWid." });

            EventTable.CreateTable(columnsData, rowsData, true);
        }

        private void UploadTable()
        {
            List<MsgToControlArgs> commands = GetTableCommands(true);
            _TableUploader.StartUploading(commands, _Axis);
        }

        private List<MsgToControlArgs> GetTableCommands(bool withEventTableCor)
        {
            List<MsgToControlArgs> commands = new List<MsgToControlArgs>();

            // An empty grid yields an empty list, so an upload or download then carries no table
            // entries.
            if (EventTable.TableData.Count == 0 || EventTable.TableData[0].Count == 0)
                return commands;

            for (int i = _TableStartIdx; i <= _TableEndIdx; i++)
            {
                // Cell index i - _TableStartIdx maps the controller index to the grid row.
                commands.Add(new MsgToControlArgs(string.Format("EventTable[{0}]", i), EventTable.TableData[0][i - _TableStartIdx]));
                commands.Add(new MsgToControlArgs(string.Format("EventTableSel[{0}]", i), EventTable.TableData[1][i - _TableStartIdx]));

                if (_EventTableSrcExists && withEventTableCor)
                    commands.Add(new MsgToControlArgs(string.Format("EventTableCor[{0}]", i), EventTable.TableData[2][i - _TableStartIdx]));
                if (UseEventTableWid)
                    commands.Add(new MsgToControlArgs(string.Format("EventTableWid[{0}]", i), EventTable.TableData[_EventTableSrcExists ? 3 : 2][i - _TableStartIdx]));
            }

            return commands;
        }

        #region Read/Write table
        private void SaveFromControllerToFile(string fileName)
        {
            _WriteFileName = fileName;

            //Read table from controller (format needed by _TableReader):
            List<string> readCommands = new List<string>();

            // Reads every index 1.._MaxTableIdx, whatever page is shown: all EventTable entries
            // first, then all EventTableSel entries. OnReadTable relies on this order.
            for (int i = 1; i <= _MaxTableIdx; i++)
                readCommands.Add(string.Format("{0}EventTable[{1}]", _Axis, i));
            for (int i = 1; i <= _MaxTableIdx; i++)
                readCommands.Add(string.Format("{0}EventTableSel[{1}]", _Axis, i));

            PrepareToReadWriteTable(readCommands.Count, "Reading from controller...");
            _TableReader.Send(readCommands);
        }

        private void OnReadTable(List<SyvaZoEventArgs> results, string error)
        {
            // The progress bar is hidden even on error, before the page is re-enabled.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { CTRL_Progress.Visibility = Visibility.Collapsed; }));

            if (!string.IsNullOrEmpty(error))
            {
                EnableConnectedControl(true);
                return;
            }

            switch (Path.GetExtension(_WriteFileName)?.ToLower())
            {
                case ".aef":
                    // With max 64, results 0..63 are EventTable[1..64] and results 64..127 are
                    // EventTableSel[1..64], hence the offset _MaxTableIdx + i - 1 below.
                    List<int> rawData = results.Select(d => int.Parse(d.MsgReceived)).ToList();

                    //first item is mnemonic, second is the int value
                    ParametersFileWriter writer = new ParametersFileWriter("Event Table Parameters", _WriteFileName);
                    for (int i = 1; i <= _MaxTableIdx; i++)
                        writer.AddParameter(string.Format("{0}EventTable[{1}]", _Axis, i), rawData[i - 1]);
                    for (int i = 1; i <= _MaxTableIdx; i++)
                        writer.AddParameter(string.Format("{0}EventTableSel[{1}]", _Axis, i), rawData[_MaxTableIdx + i - 1]);

                    string err = writer.WriteFile();
                    if (!string.IsNullOrEmpty(err))
                        ModalDialogHandler.Instance.Show("Position Events Table", err);

                    break;

                // Row 0 holds the headers and row i + 1 holds index i + 1 with its EventTable and
                // EventTableSel values, the same layout ReadXLS parses back.
                case ".xls":
                    ExcelHandler excelFile = new ExcelHandler();
                    try
                    {
                        excelFile.OpenFile(_WriteFileName, false, false);
                        //Writing list of column names
                        excelFile.WriteRowToFile(new List<string> { "Index", "EventTable", "EventTableSel" }, 0);

                        for (int i = 0; i < _MaxTableIdx; i++)
                            excelFile.WriteRowToFile(new List<string> { string.Format("{0}", i + 1), results[i].MsgReceived, results[_MaxTableIdx + i].MsgReceived }, i + 1);

                        excelFile.Save();
                    }
                    catch (Exception e)
                    {
                        ModalDialogHandler.Instance.Show("Position Events Table", "Failed saving MS Office file\nRunning MS Office installation repair may fix this issue\n" + e.Message);
                    }
                    finally
                    {
                        // The workbook is closed whether or not saving failed.
                        excelFile.CloseFile();
                    }

                    break;
            }

            // Reached for every extension, including ones with no branch, so the page is always
            // re-enabled.
            EnableConnectedControl(true);
        }

        private void LoadFromFileToController(string fileName)
        {
            List<string> commands = null;

            switch (Path.GetExtension(fileName)?.ToLower())
            {
                case ".aef":
                    commands = ReadAEF(fileName);
                    break;

                case ".xls":
                    CTRL_Progress.Value = 0;
                    CTRL_Progress.Visibility = Visibility.Visible;
                    CTRL_Progress.Text = "Reading table file...";
                    EnableConnectedControl(false);

                    // The .xls read runs on a task while a nested dispatcher frame keeps the UI
                    // processing. The continuation ends the frame, and the Wait after PushFrame
                    // makes sure the task has finished before commands is read.
                    DispatcherFrame nestedFrame = new DispatcherFrame();
                    Task task = new Task(() => { commands = ReadXLS(fileName); });
                    task.ContinueWith(_ => nestedFrame.Continue = false);
                    task.Start();
                    Dispatcher.PushFrame(nestedFrame);
                    task.Wait();
                    break;
            }

            // Unknown extensions, parse failures and files with no matching rows all end here. The
            // page is restored and nothing is sent.
            if (commands == null || commands.Count == 0)
            {
                CTRL_Progress.Visibility = Visibility.Collapsed;
                EnableConnectedControl(true);
                return;
            }

            //write table from file, and then upload it to table view
            //list of command in format for _TableWriter
            PrepareToReadWriteTable(commands.Count, "Downloading to controller...");
            _TableWriter.Send(commands);
        }

        /// <summary>
        /// A failure to read the parameters file shows the message and returns null, which the
        /// caller treats as nothing to load.
        /// </summary>
        private List<string> ReadAEF(string fileName)
        {
            ParametersFileReader reader = new ParametersFileReader();

            List<string> commands;
            try
            {
                commands = reader.ReadAllParameters(fileName, _Axis, true);
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show("Position Events Table", "Invalid parameter: " + e.Message);
                return null;
            }

            //filtering relvant lines from the entire aef file
            string eventTableStr = (_Axis + "EventTable[").ToLower();
            string eventTableSelStr = (_Axis + "EventTableSel[").ToLower();
            List<string> list = new List<string>();

            foreach (string command in commands)
            {
                string lowerCommand = command.ToLower();
                if ((lowerCommand.StartsWith(eventTableStr) || lowerCommand.StartsWith(eventTableSelStr)))
                    if (_MH.GetArrayIndex(command) <= _MaxTableIdx)
                        list.Add(command);
            }

            return list;
        }

        private List<string> ReadXLS(string fileName)
        {
            ExcelHandler excelHandler = new ExcelHandler();
            ArrayList excelList;
            try
            {
                excelHandler.OpenFile(fileName, false, false);
                excelList = excelHandler.ReadFromFile();
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show("Position Events Table", "Failed opening MS Office file\nRunning MS Office installation repair may fix this issue\n" + e.Message);
                return null;
            }
            finally
            {
                // The workbook is closed even when reading failed.
                excelHandler.CloseFile();
            }

            List<string> commands = new List<string>();

            //skipping the first row (headers)
            for (int i = 1; i < excelList.Count; i++)
            {
                ArrayList dataLine = (ArrayList)excelList[i];
                // A single row without exactly three cells rejects the whole file.
                if (dataLine.Count != 3)
                {
                    ModalDialogHandler.Instance.Show("Position Events Table", "Invalid XLS file");
                    return null;
                }

                int idx;
                // TryParse leaves 0 on failure, so a row with an unreadable index is skipped, and
                // unreadable values are sent as 0. A row "3","1000","5" produces
                // {axis}EventTable[3]=1000 and {axis}EventTableSel[3]=5.
                int.TryParse(dataLine[0].ToString(), out idx);
                if (idx >= 1 && idx <= _MaxTableIdx)
                {
                    int val1;
                    int.TryParse(dataLine[1].ToString(), out val1);
                    int val2;
                    int.TryParse(dataLine[2].ToString(), out val2);
                    commands.Add(string.Format("{0}EventTable[{1}]={2}", _Axis, idx, val1));
                    commands.Add(string.Format("{0}EventTableSel[{1}]={2}", _Axis, idx, val2));
                }
            }

            return commands;
        }

        private void PrepareToReadWriteTable(int count, string text)
        {
            EnableConnectedControl(false);
            CTRL_Progress.Text = text;
            CTRL_Progress.Value = 0;
            // The maximum equals the command count, so the BulkSender progress is a count of items
            // processed.
            CTRL_Progress.Maximum = count;
            CTRL_Progress.Visibility = Visibility.Visible;
        }
        #endregion
        #endregion

        private void EnableConnectedControl(bool isEnabled, bool isCollapseTable = false)
        {
            // Re-enabling ends any correction sequence. This assignment runs on the calling
            // thread, before the UI update.
            if (isEnabled)
                _CorrectingTable = false;

            // Dispatcher.Invoke lets completion callbacks call this from any thread. Collapsing
            // the table is only requested at start-up and on Disconnect.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                _Event.IsEnabled = isEnabled;
                BTN_RefreshAll.IsEnabled = isEnabled;
                BTN_ApplyAll.IsEnabled = isEnabled;
                SP_EventTable.IsEnabled = isEnabled;

                if (isCollapseTable)
                    SP_EventTable.Visibility = Visibility.Collapsed;
            }));
        }
    }
}
