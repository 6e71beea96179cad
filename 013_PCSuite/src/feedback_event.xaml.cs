/*
 * Hosts the event settings control and, when events are driven by a table, a paged grid showing up
 * to 16 consecutive entries of the controller's event table. Refresh reads the settings first, and
 * when that read finishes in table mode, the visible page of table entries is read next. Apply All
 * first runs an encoder check through ApplyAllHelper, then ContinueApplyAll downloads the settings
 * and the visible table page, and a Correct Table request adds an EventCorrect message and a
 * re-read of the corrected column. Loading and saving files write or read the whole table range
 * through BulkSender. EnableConnectedControl locks the page while any of these operations runs,
 * and each completion or error callback unlocks it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using QualaTix;
using PCSuiteCommons;
using GeneralServices;
using GeneralServices.Interfaces;
using GeneralComms;
using PCSuiteControls;
using FeedbackLib;
using SyvaZo;
using SyvaZo.Services;
using PCSuiteCommons.CustomControls;
using DataRecLib;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Event.xaml
    /// </summary>
    public partial class Event : IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
    {

        #region Constructor, Public, Protected
        /// <summary>
        /// Wires the completion and error callbacks that chain the multi-step operations. It then
        /// builds an initial grid and leaves the page locked until a connection refreshes it.
        /// </summary>
        public Event()
        {
            InitializeComponent();

            // When reading the settings ends in table mode, EventUploadEnded goes on to read the
            // table page, so the controls stay disabled through both reads.
            _Event.UploadEndedEvent += EventUploadEnded;
            // An error from the settings control unlocks the page, so a failed read or write never
            // leaves the controls disabled.
            _Event.ErrorEvent += delegate { _IsUploadingEvent = false; EnableConnectedControl(true); };
            _Event.OnEventTypeChanged += EventTypeChanged;
            _Event.OnEventPulseResChanged += EventPulseResChanged;
            // ApplyAllHelper reports its encoder-check decision as a string, and ContinueApplyAll
            // acts on it.
            _ApplyAllHelper = new ApplyAllHelper(ContinueApplyAll);

            _TableUploader.OnDone += TableUploadEnded;
            _Downloader.OnDone += DownloadEnded;

            _SendEventCorrect.ErrorEvent += delegate { EnableConnectedControl(true); };
            _SendEventCorrect.ServiceEndedEvent += SentEventCorrect;

            // Progress callbacks can arrive from outside the UI thread, so the bar is set through
            // the Dispatcher.
            _TableReader.OnProgress += delegate(int p) { Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { PBAR_Progress.Value = p; })); };
            _TableReader.OnDone += OnReadTable;

            _TableWriter.OnProgress += delegate(int p) { Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { PBAR_Progress.Value = p; })); };
            // After a file's commands are written to the controller, the visible page is read back
            // so the grid shows the new values. On error, the page is only unlocked.
            _TableWriter.OnDone += delegate(List<SyvaZoEventArgs> r, string e)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { GRID_Progress.Visibility = Visibility.Collapsed; }));

                if (!String.IsNullOrEmpty(e))
                {
                    EnableConnectedControl(true);
                } 
                else
                {
                    UploadTable();
                }
            };


            CC_Main.Content = _Event;

            // The start index from the last session is restored, with 1 as the default. The grid
            // is built before connecting, so _MaxTableIdx still holds its default of 16 at this
            // point.
            SITB_TblStartIdx.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(TableStartKey, 1);
            CreateTable(SITB_TblStartIdx.Value);
            // Any grid edit sets the flag that IsDataChanged, the paging buttons and the file
            // buttons use to ask before discarding edits.
            EventTable.DataChangedEvent += delegate { _IsTableChanged = true; };

            GRID_Progress.Visibility = Visibility.Collapsed;
            // Starts locked with the table hidden. Connect and the refresh it starts later unlock
            // the page, and EventTypeChanged decides whether the table is shown.
            EnableConnectedControl(false, true);
        }

        public void Connect(string axis)
        {
            // The tab gets its base text here, and EventPulseResChanged later adds the width unit
            // to it.
            TAB_EventTable.ClearButtons();
            TAB_EventTable.SetSingleButtonText = Local.FeedbackEvent_PositionEventsTable;

            // The page is supported only when the controller defines EventPulseWid and is either a
            // CI master or has an FPGA version of at least 3033. Otherwise the disabled notice
            // replaces the content and nothing else is connected.
            _IsSupported = CommAPIWrapper.MessagesContainer.Contains("EventPulseWid") &&
                           (CommAPIWrapper.IdentityContainer.IsCiMaster || (CommAPIWrapper.Versions.FPGAVersion >= MinEventFPGA_Ver));
            if (!_IsSupported)
            {
                CC_Main.Content = _DisabledNotice;
                return;
            }
            // The table length and the optional columns come from the message definitions. They
            // set the paging limit, the corrected-value column with its button, and the
            // pulse-width column.
            _MaxTableIdx = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("EventTable").MaxArrayIndex;
            _EventTableSrcExists = CommAPIWrapper.MessagesContainer.Contains("EventTableSrc");
            _EventTableWidExists = CommAPIWrapper.MessagesContainer.Contains("EventTableWid");
            BTN_CorrectEventTable.Visibility = _EventTableSrcExists ? Visibility.Visible : Visibility.Collapsed;

            // Puts the settings control back in case an earlier connection showed the disabled
            // notice.
            CC_Main.Content = _Event;

            _Event.Connect(axis);
            // AxisChanged starts the full refresh that eventually unlocks the page.
            AxisChanged(axis);
        }

        public void Disconnect()
        {
            if (!_IsSupported)
                return; //Notice was already Disconnected

            _Event.Disconnect();
            // Unsent grid edits are dropped on disconnect, so leaving the page afterwards does not
            // ask about them.
            _IsTableChanged = false;
            EnableConnectedControl(false, true);
        }

        public bool IsCanExitPage()
        {
            // Returns true at once when nothing changed. Otherwise the user's Yes/No answer
            // decides whether the page may be left.
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(EventControl.EventStr, CommonStrings.LooseChanges, EDialogTheme.Error,
                                                                        Local.Yes, Local.No);
        }

        public bool IsDataChanged()
        {
            return _IsTableChanged || _Event.DataChanged;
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
            // The axis is stored even when the page is unsupported.
            _Axis = axis;

            if (!_IsSupported)
                return;//Nothing to refresh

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

        public void ForfeitGraphicControl(bool doForfeit)
        {
            // While the viewer is forfeited, a placeholder text is shown in its place, and the
            // stored viewer is put back when it is not forfeited.
            CC_DataRec.Content = doForfeit ? (object)_FloatingDataRecUsed : _GraphicViewerControl;
        }
        #endregion

        #region IApplyOrRefreshData Members
        public void ApplyAll()
        {
            // In table mode, both the settings control's table check and the grid's own validity
            // check must pass before anything is sent. On failure a message is shown and the
            // controls stay enabled.
            if (_Event.ByTable)
            {
                if (!_Event.IsTableDataValid)
                {
                    ModalDialogHandler.Instance.Show(EventControl.TableStr, Local.Feedback_Event_InvalidTableData);
                    _CorrectingTable = false;
                    return;
                }
                if (!EventTable.IsDataValid)
                {
                    ModalDialogHandler.Instance.Show(EventControl.TableStr, Local.Feedback_Event_InvalidTableIndexes);
                    _CorrectingTable = false;
                    return;
                }
            }

            // From here the page stays locked until ContinueApplyAll stops, the download ends, or
            // a correction sequence finishes.
            EnableConnectedControl(false);

            //The encoder should be checked only while sending all the params - The rest are checked after the controller responds
            _ApplyAllHelper.StartCheck(_Event.EncSinCosHWEn, _Axis);
        }

        public void RefreshAll()
        {
            EnableConnectedControl(false);
            // This flag stops EventTypeChanged from starting its own table read while the settings
            // are being read. EventUploadEnded clears it and then does the table read itself.
            _IsUploadingEvent = true;
            _Event.RefreshAll();
        }

        #endregion

        #region IPageWithStatus Members
        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }
        #endregion

        #region ISnapshotPage
        public void AppendSnapshotParams(SnapshotParams p)
        {
            _Event.AppendSnapshotParams(p);
        }
        #endregion

        #region Private
        /// <summary>
        /// Number of grid rows per page. It is also the value _MaxTableIdx holds before a
        /// connection supplies the real table length.
        /// </summary>
        private const int NumOfTableItems = 16;
        private const int MinEventFPGA_Ver = 3033;
        private const string TableStartKey = "FeedbackEventTableStartIdx";
        private GraphicViewerControl _GraphicViewerControl;
        private readonly EventControl _Event = new EventControl();
        private readonly ApplyAllHelper _ApplyAllHelper;
        private string _Axis;
        private bool _IsTableChanged = false;
        private bool _IsSupported = false;
        private bool _IsUploadingEvent;
        private readonly ToolDisabledNotice _DisabledNotice =
            new ToolDisabledNotice
            {
                Width = Commons.FixedToolWidth,
                DisabledText = Local.Format(Local.ToolDisabledNotice_DisabledText, VersionProvider.CompanyStr)
            };
        /// <summary>
        /// The pulse-width column and the EventTableWid commands are used only on a CI master whose
        /// controller defines EventTableWid.
        /// </summary>
        private bool UseEventTableWid => CommAPIWrapper.IdentityContainer.IsCiMaster && _EventTableWidExists;

        private int _MaxTableIdx = NumOfTableItems;
        private bool _EventTableSrcExists;
        private bool _EventTableWidExists;
        private readonly DataControlsUL _TableUploader = new DataControlsUL();
        private readonly DataControlsDL _Downloader = new DataControlsDL();
        /// <summary>
        /// The first and last controller indexes on the current page, both 1-based and inclusive.
        /// Grid row r holds index _TableStartIdx + r.
        /// </summary>
        private int _TableStartIdx;
        private int _TableEndIdx;
        private readonly BulkSender _TableReader = new BulkSender(true);
        /// <summary>
        /// Set by Correct Table and read by DownloadEnded to decide whether to send EventCorrect.
        /// Every unlock of the controls clears it.
        /// </summary>
        private bool _CorrectingTable;
        private readonly BulkSender _TableWriter = new BulkSender(true);
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
        private readonly APISendWrapper _SendEventCorrect = new APISendWrapper(true);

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
            // Correct Table runs the normal Apply All with this flag set, so the correction
            // happens only after a successful download.
            _CorrectingTable = true;
            ApplyAll();
        }

        private void BTN_Previous_OnClick(object sender, RoutedEventArgs e)
        {
            // Already on the first page.
            if (_TableStartIdx == 1)
                return;

            // Moving to another page rebuilds the grid and drops unsent edits, so the user must
            // confirm first.
            if (_IsTableChanged && ModalDialogHandler.Instance.Show(EventControl.TableStr, Local.Feedback_Event_TableChangesLost, EDialogTheme.Error,
                                                                    Local.Yes, Local.Cancel) == false)
            {
                return;
            }

            // Steps back one page without going below 1. For example, start 33 becomes 17 and
            // start 10 becomes 1.
            SITB_TblStartIdx.Value = Math.Max(1, _TableStartIdx - NumOfTableItems);
            CreateAndUploadTable();
        }

        private void BTN_Next_OnClick(object sender, RoutedEventArgs e)
        {
            // The last index is already shown.
            if (_TableEndIdx == _MaxTableIdx)
                return;

            if (_IsTableChanged && ModalDialogHandler.Instance.Show(EventControl.TableStr, Local.Feedback_Event_TableChangesLost, EDialogTheme.Error,
                                                                    Local.Yes, Local.Cancel) == false)
            {
                return;
            }

            // Steps forward one page without going past the table length. For example, with a
            // maximum of 40, start 17 becomes 33 and that page shows 33..40.
            SITB_TblStartIdx.Value = Math.Min(_MaxTableIdx, _TableStartIdx + NumOfTableItems);
            CreateAndUploadTable();

        }

        
        /// <summary>
        /// Two filter entries, a parameter file (.aef) and a spreadsheet (.xlsx). Loading and
        /// saving choose their format from the chosen file's extension.
        /// </summary>
        private readonly static string _Filter = VersionProvider.CompanyStr + " Events File|*.aef|Excel file|*.xlsx";
        
        private void BTN_LoadFromFileToController_OnClick(object sender, RoutedEventArgs e)
        {
            // Loading a file writes to the controller and then reloads the page, so unsent grid
            // edits would be overwritten.
            if (_IsTableChanged && ModalDialogHandler.Instance.Show(EventControl.TableStr, Local.Feedback_Event_TableModifiedOverwrite, EDialogTheme.Error,
                                                                    Local.Yes, Local.Cancel) == false)
            {
                return;
            }            

            var fileName = BrowseDlgHelper.GetFileOpen(_Filter, "FeedbackEvent_LoadFile_StartDirectory");
            if (!String.IsNullOrEmpty(fileName))
            {
                LoadFromFileToController(fileName);
            }
        }

        private void BTN_SaveFromControllerToFile_OnClick(object sender, RoutedEventArgs e)
        {
            // Saving reads the table from the controller, not from the grid, so unsent edits are
            // not written to the file.
            if (_IsTableChanged && ModalDialogHandler.Instance.Show(EventControl.TableStr, Local.Feedback_Event_TableModifiedIgnored, EDialogTheme.Error,
                                                                    Local.Yes, Local.Cancel) == false)
            {
                return;
            }            

            //Save a param file with the current parameters
            var fileName = BrowseDlgHelper.GetFileSave(_Filter, "FeedbackEvent_SaveFile_StartDirectory");
            if (!String.IsNullOrEmpty(fileName))
            {
                SaveFromControllerToFile(fileName);
            }
        }

        private void ContinueApplyAll(string state)
        {
            // Runs on the UI thread. "Skip" leaves the encoder sin/cos setting out of the download
            // and continues, "Prohibit" shows a warning and stops, "WriteAll" continues, and any
            // other state stops with the page unlocked.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(
                                                                     () =>
                                                                     {
                                                                         if (state == "Skip")
                                                                         {
                                                                             _Event.EncSinCosHWEn_Args.DontDownload = true;
                                                                             _Event.EncSinCosHWEn_Args.SetControlColorNotModified();
                                                                         }
                                                                         else if (state == "Prohibit")
                                                                         {
                                                                             ModalDialogHandler.Instance.Force(EventControl.EventStr,
                                                                                                               "The Lock/Event source should not be modified while Lock or Event are enabled.\nPlease disable both of them first");
                                                                             EnableConnectedControl(true);
                                                                             return;
                                                                         }
                                                                         else if (state != "WriteAll")
                                                                         {
                                                                             EnableConnectedControl(true);
                                                                             return;
                                                                         }

                                                                         var downloadCommands = _Event.GetDownloadCommands();
                                                                         // In table mode, EventSelect stays in the command
                                                                         // list but is marked not to be downloaded.
                                                                         downloadCommands.First(c => c.Message == "EventSelect").DontDownload = _Event.ByTable;
                                                                         if (!_Event.ByTable)
                                                                         {
                                                                                // Not in table mode, so only the settings are
                                                                                // downloaded and DownloadEnded finishes the
                                                                                // sequence.
                                                                                _Downloader.StartDownloading(downloadCommands, _Axis, false);
                                                                         }
                                                                         else
                                                                         {
                                                                             // The corrected-value column is left out because it
                                                                             // is read-only in the grid.
                                                                             var tableCommands = GetTableCommands(false);
                                                                             // The order depends on whether events are enabled.
                                                                             // When enabled, the table entries go before the
                                                                             // settings; when disabled, the settings go first and
                                                                             // the table after.
                                                                             if (_Event.IsEventEnabled)
                                                                             {
                                                                                 tableCommands.AddRange(downloadCommands);
                                                                                 _Downloader.StartDownloading(tableCommands, _Axis, false);
                                                                             }
                                                                             else
                                                                             {
                                                                                 downloadCommands.AddRange(tableCommands);
                                                                                 _Downloader.StartDownloading(downloadCommands, _Axis, false);
                                                                             }
                                                                         }
                                                                     }));
        }

        /// <summary>
        /// Shows the table only in table mode. The table read is skipped during RefreshAll, because
        /// EventUploadEnded does it once the settings have arrived.
        /// </summary>
        private void EventTypeChanged()
        {
            if (_Event.ByTable)
            {
                SP_EventTable.Visibility = Visibility.Visible;
                if (!_IsUploadingEvent)
                {
                    CreateAndUploadTable();
                }
            }
            else
            {
                SP_EventTable.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Adds the pulse-width unit to the tab title. A resolution of 1 gives ns, 0 gives us, and
        /// any other value gives no unit.
        /// </summary>
        private void EventPulseResChanged(int eventPulseRes)
        {
            TAB_EventTable.ClearButtons();
            var unit = eventPulseRes switch
            {
                1 => " (width in [ns])",
                0 => " (width in [us])",
                _ => ""
            };
            TAB_EventTable.SetSingleButtonText = Local.FeedbackEvent_PositionEventsTable + unit;
        }

        /// <summary>
        /// In table mode the page stays locked while the table page is read, and TableUploadEnded
        /// unlocks it. The read goes through the Dispatcher because it rebuilds grid controls.
        /// </summary>
        private void EventUploadEnded(object sender, SimpleEvent_EventArgs args)
        {
            _IsUploadingEvent = false;
            if (_Event.ByTable)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action)CreateAndUploadTable);
            }
            else
            {
                EnableConnectedControl(true);
            }
        }

        /// <summary>
        /// Always unlocks the page. The changed flag is cleared only when the read succeeded, so
        /// edits on a failed read stay marked.
        /// </summary>
        private void TableUploadEnded(string err)
        {
            EnableConnectedControl(true);
            if (String.IsNullOrEmpty(err))
            {
                _IsTableChanged = false;
            }
        }

        /// <summary>
        /// On error, the page is unlocked and the changed flags are kept. On success, the flags are
        /// cleared, and during a correction EventCorrect is sent while the page stays locked.
        /// </summary>
        private void DownloadEnded(string err)
        {
            if (!String.IsNullOrEmpty(err))
            {
                EnableConnectedControl(true);
                return;
            }

            _IsTableChanged = false;
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                                                                  {
                                                                      _Event.ClearChangedStatus();
                                                                  }));
            if (_CorrectingTable)
            {
                _SendEventCorrect.SendMessage(_Axis, "EventCorrect");
            }
            else
            {
                EnableConnectedControl(true);
            }
        }

        /// <summary>
        /// Runs once EventCorrect has been answered. It reads the corrected-value column for the
        /// visible range, and TableUploadEnded then unlocks the page.
        /// </summary>
        private void SentEventCorrect(object o, SyvaZoEventArgs args)
        {
            var commands = new List<MsgToControlArgs>();
            for (var i = _TableStartIdx; i <= _TableEndIdx; i++)
            {
                // Each read is bound to the grid's corrected-value cell for its row. For example,
                // with start 17, index 20 maps to row 3.
                commands.Add(new MsgToControlArgs($"EventTableCor[{i}]", EventTable.TableData[2][i - _TableStartIdx], null));
            }
            _TableUploader.StartUploading(commands, _Axis);
        }

        private void CreateAndUploadTable()
        {
            // A start index that is invalid, zero or above the table length is reported and reset
            // to 1 before the grid is built.
            if (!SITB_TblStartIdx.IsValid || SITB_TblStartIdx.Value == 0 || SITB_TblStartIdx.Value > _MaxTableIdx)
            {
                ModalDialogHandler.Instance.Show(EventControl.TableStr, Local.Format(Local.Feedback_Event_InvalidStartIndex, SITB_TblStartIdx.Value));
                SITB_TblStartIdx.Value = 1;
            }

            CreateTable(SITB_TblStartIdx.Value);
            EnableConnectedControl(false);
            UploadTable();
        }

        private void CreateTable(int startIdx)
        {
            _TableStartIdx = startIdx;
            // The page ends 15 entries after the start, or at the table length if that comes
            // first. For example, start 33 with a maximum of 40 gives 33..40, which is 8 rows.
            _TableEndIdx = Math.Min(_MaxTableIdx, startIdx + NumOfTableItems - 1);
            // The start index is saved so the next session opens on the same page.
            SettingsHandler.Instance.SetSettingsData(TableStartKey, startIdx.ToString());

            //Create Rows Mnemonics
            GridTable.RowsData tableRows = new GridTable.RowsData();
            for (var i = startIdx; i <= _TableEndIdx; i++)
            {
                 tableRows.Headers.Add($"[{i}]");
            }

            //Create Columns Data
            var colsData = new List<GridTable.ColumnData>()
                {
                    new GridTable.ColumnData { Header = Local.TableHeader_Value, Width = 100, IsAllowNegative = true, Tooltip = Local.Tooltip_Value},
                    new GridTable.ColumnData { Header = Local.TableHeader_Select, Width = 50, Tooltip = Local.Tooltip_Select}
                };
            // Columns are always Value, then Select, then the optional corrected and pulse-width
            // columns. GetTableCommands and SentEventCorrect reach the columns by these positions.
            if (_EventTableSrcExists)
            {
                colsData.Add(new GridTable.ColumnData { Header = Local.TableHeader_CorrectedValue, IsReadOnly = true, Width = 100, IsAllowNegative = true, Tooltip = Local.Tooltip_CorrectedValue});
            }
            if (UseEventTableWid)
            {
                // When EventPulseRes exists, the unit can change, so the column header carries no
                // unit and the tab title shows it instead.
                var unit = CommAPIWrapper.MessagesContainer.Contains("EventPulseRes") ? "" : " [us]";
                colsData.Add(new GridTable.ColumnData { Header = Local.TableHeader_PulseWidth + unit, Width = 100, IsAllowNegative = true, Tooltip = Local.Feedback_Event_PulseWidthTooltip});
            }

            EventTable.CreateTable(colsData, tableRows, true);
        }

        private void UploadTable()
        {
            // The read includes the corrected values so the whole visible page is filled.
            var commands = GetTableCommands(true);
            _TableUploader.StartUploading(commands, _Axis);
        }

        private List<MsgToControlArgs> GetTableCommands(bool withEventTableCor)
        {
            var commands = new List<MsgToControlArgs>();
            // An empty command list means the uploader or downloader is given nothing to send.
            if (EventTable.TableData.Count == 0 || EventTable.TableData[0].Count == 0)   //Just in case we are at shutdown process;
                return commands;

            for (var i = _TableStartIdx; i <= _TableEndIdx; i++)
            {
                // Grid rows are 0-based, while the message indexes are the controller's 1-based
                // table indexes.
                commands.Add(new MsgToControlArgs($"EventTable[{i}]", EventTable.TableData[0][i - _TableStartIdx], null));
                commands.Add(new MsgToControlArgs($"EventTableSel[{i}]", EventTable.TableData[1][i - _TableStartIdx], null));
                if (_EventTableSrcExists && withEventTableCor)     //We Do not send the source. the module corrects it anyway
                {
                    commands.Add(new MsgToControlArgs($"EventTableCor[{i}]", EventTable.TableData[2][i - _TableStartIdx], null));
                }
                if (UseEventTableWid)
                {
                    commands.Add(new MsgToControlArgs($"EventTableWid[{i}]", EventTable.TableData[_EventTableSrcExists ? 3 : 2][i - _TableStartIdx], null));
                }
            }
            return commands;
        }

        private string _WriteFileName;

        private void SaveFromControllerToFile(string fileName)
        {
            _WriteFileName = fileName;
            // Reads the whole table, not just the visible page. All EventTable values come first,
            // then all EventTableSel values, and OnReadTable splits the results by that order. For
            // example, a maximum of 40 gives 80 reads.
            var mnemonics = new List<string>();     //Start with the EventTable
            for (var i = 1; i <= _MaxTableIdx; i++)
            {
                mnemonics.Add($"{_Axis}EventTable[{i}]");
            }
            for (var i = 1; i <= _MaxTableIdx; i++)
            {
                mnemonics.Add($"{_Axis}EventTableSel[{i}]");
            }

            PrepareToReadWriteTable(mnemonics.Count, "Reading from controller...");
            _TableReader.Send(mnemonics);
        }

        private void OnReadTable(List<SyvaZoEventArgs> results, string error)
        {
            // The progress bar is hidden whether the read succeeded or failed.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { GRID_Progress.Visibility = Visibility.Collapsed; }));

            if (!String.IsNullOrEmpty(error))
            {
                EnableConnectedControl(true);
                return;
            }

            // Result k (0-based) is EventTable[k+1] when k is below _MaxTableIdx, and
            // EventTableSel[k+1-_MaxTableIdx] otherwise.
            switch (Path.GetExtension(_WriteFileName)?.ToLower())
            {
                case ".aef":
                    var events = results.Select(d => int.Parse(d.MsgReceived)).ToList();
                    var writer = new ParametersFileWriter("Event Table Parameters", _WriteFileName);

                    // Writes name/value parameters in the same two blocks, all table values and
                    // then all selections, with names prefixed by the axis.
                    for (var i = 1; i <= _MaxTableIdx; i++)
                    {
                        writer.AddParameter($"{_Axis}EventTable[{i}]", events[i - 1].ToString());
                    }
                    for (var i = 1; i <= _MaxTableIdx; i++)
                    {
                        writer.AddParameter($"{_Axis}EventTableSel[{i}]", events[_MaxTableIdx + i - 1].ToString());
                    }

                    var err = writer.WriteFile(false);
                    if (!String.IsNullOrEmpty(err))
                    {
                        ModalDialogHandler.Instance.Show(EventControl.TableStr, err);
                    }

                    break;
                case ".xlsx":
                try
                {
                    // Writes a header row and then one row per index with index, value and
                    // selection. This is the three-column layout ReadExcel expects.
                    var scale = new List<List<string>> { new List<string> { "Index", "EventTable", "EventTableSel" } };

                    for (var i = 0; i < _MaxTableIdx; i++)
                    {
                        scale.Add( new List<string> {(i + 1).ToString(), results[i].MsgReceived, results[_MaxTableIdx + i].MsgReceived });
                    }

                    OpenXmlHandler.WriteTable(_WriteFileName, scale);
                }
                catch (Exception e)
                {
                    ModalDialogHandler.Instance.Show(EventControl.TableStr, 
                        Local.Format(Local.Feedback_Event_FailedProcessingFile, ".xlsx", e.Message));
                }
                break;
            }

            // An extension other than .aef or .xlsx writes nothing, and the page is unlocked in
            // every case.
            EnableConnectedControl(true);
        }

        /// <summary>
        /// An .aef file is parsed directly. An .xlsx file is read on a background task while a
        /// nested dispatcher frame keeps the UI running. The resulting commands are then written
        /// through _TableWriter, whose completion reads the visible page back.
        /// </summary>
        private void LoadFromFileToController(string fileName)
        {
            List<string> commands = null;
            switch (Path.GetExtension(fileName)?.ToLower())
            {
                case ".aef":
                    commands = ReadAEF(fileName);
                    break;
                case ".xlsx":
                    PBAR_Progress.Value = 0;
                    GRID_Progress.Visibility = Visibility.Visible;
                    TBLOCK_Text.Text = Local.ReadingTableFile;
                    EnableConnectedControl(false);

                    // PushFrame returns once the task's continuation sets Continue to false. Wait
                    // then makes sure the task has finished before commands is used.
                    var nestedFrame = new DispatcherFrame();
                    var readExcelTask = new System.Threading.Tasks.Task(() => {commands = ReadExcel(fileName);});
                    readExcelTask.ContinueWith(_ => nestedFrame.Continue = false);
                    readExcelTask.Start();
                    Dispatcher.PushFrame(nestedFrame);
                    readExcelTask.Wait();
                    break;
            }
            // Null means the file could not be used, and its message was already shown. Empty
            // means no matching entries were found. In both cases the progress bar is hidden and
            // the page unlocked.
            if (commands == null || commands.Count == 0)
            {
                GRID_Progress.Visibility = Visibility.Collapsed;
                EnableConnectedControl(true);
                return;
            }

            PrepareToReadWriteTable(commands.Count, Local.DownloadingToController);
            _TableWriter.Send(commands);
        }

        private List<string> ReadAEF(string fileName)
        {
            // Keeps only this axis's EventTable and EventTableSel entries whose index is within
            // the table length, and drops all other parameters. A read exception shows a message
            // and returns null.
            var reader = new ParametersFileReader();
            List<string> fileSettings;
            try
            {
                fileSettings = reader.ReadAllParameters(fileName, _Axis);
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(EventControl.TableStr, Local.Format(Local.Feedback_Event_InvalidParameter, e.Message));
                return null;
            }

            // The opening bracket keeps the EventTable prefix from matching EventTableSel,
            // EventTableCor or EventTableWid names.
            var tablePrefix = $"{_Axis}EventTable[";
            var selPrefix = $"{_Axis}EventTableSel[";

            var result = new List<string>();
            foreach (var command in fileSettings)
            {
                if (command.StartsWithOIC(tablePrefix) || command.StartsWithOIC(selPrefix))
                {
                    if (command.ArrayIndex() <= _MaxTableIdx)
                    {
                        result.Add(command);
                    }
                }
            }
            return result;
        }


        private List<string> ReadExcel(string fileName)
        {
            try
            {
                // The first row is a header that must have exactly three cells. Every later row
                // needs an integer index in 1.._MaxTableIdx and integer value and selection. The
                // first bad row stops the whole load, and null is returned after a message.
                var table = OpenXmlHandler.ReadTable(fileName);

                // An empty sheet or a header with another column count is rejected before any rows
                // are read.
                if (table.Count == 0 || table[0].Count != 3)
                {
                    throw new Exception(Local.Feedback_Event_Expecting3Columns);
                }

                var rv = new List<string>();
                for (var i = 1; i < table.Count; i++)
                {
                    if (!int.TryParse(table[i][0], out var index) || index < 1 || index > _MaxTableIdx || 
                        !int.TryParse(table[i][1], out var eventTable) ||
                        !int.TryParse(table[i][2], out var eventSelect))
                    {
                        throw new Exception( Local.Format(Local.Feedback_Event_InvalidDataAtRow, i, table[i][0], table[i][1], table[i][2]));
                    }

                    // Each row becomes two name=value commands. For example, a row "5, 1200, 1"
                    // gives EventTable[5]=1200 and EventTableSel[5]=1, each prefixed by the axis.
                    rv.Add($"{_Axis}EventTable[{index}]={eventTable}");
                    rv.Add($"{_Axis}EventTableSel[{index}]={eventSelect}");
                }

                return rv;
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(EventControl.TableStr, 
                    Local.Format(Local.Feedback_Event_FailedProcessingFile, ".xlsx", e.Message));
            }

            return null;
        }

        /// <summary>
        /// The count sets the bar's maximum, because BulkSender reports progress as a plain count
        /// that is assigned directly to the bar.
        /// </summary>
        private void PrepareToReadWriteTable(int count, string text)
        {
            EnableConnectedControl(false);
            TBLOCK_Text.Text = text;
            PBAR_Progress.Value = 0;
            PBAR_Progress.Maximum = count;
            GRID_Progress.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// Locks or unlocks the page. Unlocking also ends any Correct Table sequence. The work goes
        /// through the Dispatcher because this is called from communication callbacks.
        /// </summary>
        private void EnableConnectedControl(bool isEnabled, bool isCollapseTable = false)
        {
            if (isEnabled)
            {
                _CorrectingTable = false;
            }
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(
                                                                      () =>
                                                                      {
                                                                          _Event.IsEnabled = isEnabled;
                                                                          BTN_RefreshAll.IsEnabled = isEnabled;
                                                                          BTN_ApplyAll.IsEnabled = isEnabled;
                                                                          SP_EventTable.IsEnabled = isEnabled;
                                                                          // Hiding the table here leaves it hidden until
                                                                          // EventTypeChanged sees table mode and shows it.
                                                                          if (isCollapseTable)
                                                                              SP_EventTable.Visibility = Visibility.Collapsed;
                                                                      }));
        }
        #endregion
    }
}
