/*
 * Edits a controller's error-mapping table for the selected axis in a WPF page, with a grid that
 * shows one window of the table. Refreshing runs as a chain: _DataControlsSync uploads the setup
 * controls, then _TableCore uploads the table values, and DoneUpload builds the grid. ApplyAll
 * runs the chain the other way: it validates, may first query MotorOn and MotionStat, copies the
 * grid cells into the core values, downloads the table and then the control values, and
 * UiDownloadEnded closes the chain. Pending changes live in four separate flags that IsDataChanged
 * combines to guard axis switches, reloads, bulk operations and leaving the page. The table can
 * also be copied, pasted, loaded or saved as comma-separated values or XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using FeedbackLib.ErrorMapping;
using Encoder = FeedbackLib.ErrorMapping.Encoder;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Feedback_ErrMap.xaml
    /// </summary>
    public partial class FeedbackErrMap : UserControl, IMainTool, IApplyOrRefreshData
    {
        /// <summary>
        /// View model used as the page's DataContext. It carries the encoder count, the per-encoder
        /// settings and ranges, the toolbar commands and the TableStructModified flag.
        /// </summary>
        public EncodersViewModel EncVM { get; } = new EncodersViewModel();

        private static string ToolNameL => MenuIcons.S_FdbkError;

        /// <summary>
        /// Axis passed to every send, upload and download. It changes only in AxisChanged, after
        /// any prompt about unsaved changes has been accepted.
        /// </summary>
        private string _Axis;

        /// <summary>
        /// Fixed order: index 0, 1 and 2 are Encoder_1, Encoder_2 and Encoder_3, which the bulk
        /// operations read by index.
        /// </summary>
        private readonly List<Encoder> _Encoders;
        /// <summary>
        /// Set from the start of an upload until DoneUpload or OnError. BuildTable returns at once
        /// while it is set, so the grid is never built from a half-finished upload.
        /// </summary>
        private bool _Uploading;

        /// <summary>
        /// Links controller mnemonics to the setup controls. It is rebuilt on every Connect and
        /// handed to _DataControlsSync.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        private readonly APISendWrapper _SendSave = new APISendWrapper(true);

        /// <summary>
        /// Set only while Init3dLayerCombo refills the layer combo, so the combo's selection-change
        /// handler does not rebuild the table for each added item.
        /// </summary>
        private bool _Init3d;

        /// <summary>
        /// Holds the full value arrays for the axis, including undownloaded bulk edits. The
        /// progress panel binds to it.
        /// </summary>
        private readonly TableCore _TableCore = new TableCore();

        private readonly DataControlsSync _DataControlsSync;
        /// <summary>
        /// Set by any edit in the grid. The edit stays in the grid cells and reaches _TableCore
        /// only in ContinueApplyAll.
        /// </summary>
        private bool _UiTableDataChanged;

        private bool _DataChanged;
        /// <summary>
        /// Clearing this flag also clears TableStructModified and _UiTableDataChanged.
        /// _TableCore.DataChanged is left as it is.
        /// </summary>
        private bool DataChanged
        {
            get { return _DataChanged; }
            set
            {
                _DataChanged = value;
                if (!value)
                {
                    EncVM.TableStructModified = false;
                    _UiTableDataChanged = false;
                }
            }
        }

        private readonly APISendWrapper _GetMotorOn = new APISendWrapper(true);
        private readonly APISendWrapper _GetMotionStat = new APISendWrapper(true);

        /// <summary>
        /// The chosen file's extension picks the format: ".xml" in any letter case means XML, and
        /// anything else is read or written as comma-separated text.
        /// </summary>
        private const string Filter = "XML file|*.xml|Flat table data|*.csv";

        #region Initializations

        /// <summary>
        /// Only wires events. The page stays disabled until Connect has started an upload and that
        /// upload has finished.
        /// </summary>
        public FeedbackErrMap()
        {
            InitializeComponent();
            EnableThis(false);

            // Both the configure and the update-view commands use CommandConfigTable.
            EncVM.ConfigTableCommand      = new CommandConfigTable(this);
            EncVM.UpdateVisTableCommand   = new CommandConfigTable(this);
            EncVM.InvertEncodersCommand   = new CommandInvertEncoders(this);
            EncVM.NegateTableCommand      = new CommandNegateTable(this);
            EncVM.ClearTableCommand       = new CommandClearTable(this);

            DataContext = EncVM;

            SP_Progress.DataContext = _TableCore;
            _Encoders = new List<Encoder> { Encoder_1, Encoder_2, Encoder_3 };

            // Changing the start index or any encoder setting marks the structure as modified.
            // ApplyAll refuses to run until the table is configured again.
            SITB_MapStartIndex.DataChangedEvent += (q) => SetTableStructureChanged(true);
            foreach (var encoder in _Encoders)
            {
                encoder.OnDataChanged += () => SetTableStructureChanged(true);
            }

            BTN_ApplyAll.Click   += (s, e) => ApplyAll();
            BTN_RefreshAll.Click += (s, e) => RefreshAll();

            // Any control value changed through the sync marks the page as changed.
            _DataControlsSync = new DataControlsSync(ToolNameL, () => DataChanged = true);
            // Upload order: the control values arrive first, then the table values. The table
            // upload ends in DoneUpload.
            _DataControlsSync.UploadEndedEvent += (s, e) => _TableCore.Upload(_Axis);
            _DataControlsSync.DownloadEndedEvent += UiDownloadEnded;
            _DataControlsSync.ErrorEvent += OnError;

            _TableCore.OnDoneUpload += DoneUpload;
            // Download order is the reverse: the table is sent first, then the control values, and
            // the chain ends in UiDownloadEnded.
            _TableCore.OnDoneDownload += () => _DataControlsSync.StartDownloading(_Axis, false);
            _TableCore.OnError += (err) => OnError(null, new SimpleEvent_EventArgs(err));

            _SendSave.ServiceEndedEvent += (s, e) => EnableThis(true);
            _SendSave.ErrorEvent += OnError;

            _GetMotorOn.ServiceEndedEvent += GotMotorOn;
            _GetMotorOn.ErrorEvent += OnError;

            _GetMotionStat.ServiceEndedEvent += GotMotionStat;
            _GetMotionStat.ErrorEvent += OnError;

            GT_Table.DataChangedEvent += () => _UiTableDataChanged = true;
        }

        /// <summary>
        /// The order matters. The map-type items must exist before the command that binds
        /// CBOX_MapType is registered, and the commands must be set before AxisChanged starts the
        /// upload.
        /// </summary>
        public void Connect(string axis)
        {
            InitMapTypeCombo();

            _TableCore.Initialize();
            // Cleared so that reconnecting does not register each control twice.
            _Commands.Clear();
            _Commands.AddRange(CTRL_MapErrOnStep.Initialize());
            _Commands.Add(new MsgToControlArgs("MapStartIndex", SITB_MapStartIndex));
            _Commands.Add(new MsgToControlArgs("MapType", CBOX_MapType));
            foreach (var encoder in _Encoders)
            {
                _Commands.AddRange(encoder.Initialize());
            }

            _DataControlsSync.InitCommands(_Commands);

            AxisChanged(axis);
        }

        /// <summary>
        /// Setting the encoder count to zero makes BuildTable a no-op until a new upload sets it
        /// again.
        /// </summary>
        public void Disconnect()
        {
            EnableThis(false);
            _DataControlsSync.ClearControls();
            EncVM.NumOfEncoders = 0;
            DataChanged = false;
            _TableCore.InProgress = false;
        }

        #endregion


        #region IMainTool implementations
        /// <summary>
        /// Returns true when nothing is pending or the user answers "Yes".
        /// </summary>
        public bool IsCanExitPage()
        {
            return !IsDataChanged() ||
                ModalDialogHandler.Instance.Show(ToolNameL, "Are you sure you wish to lose your changes?",
                    EDialogTheme.Regular, "Yes", "No");
        }

        public bool IsDataChanged()
        {
            return DataChanged || _UiTableDataChanged || _TableCore.DataChanged || EncVM.TableStructModified;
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

        /// <summary>
        /// If the user cancels, the old axis stays selected and no upload starts.
        /// </summary>
        public void AxisChanged(string axis)
        {
            if (IsDataChanged() &&
                !ModalDialogHandler.Instance.Show(ToolNameL, "Are you sure you wish to lose your changes?",
                    EDialogTheme.Regular, "Yes", "Cancel"))
            {
                return;
            }

            _Axis = axis;
            _Uploading = true;
            EnableThis(false);
            _DataControlsSync.StartUploading(_Axis);
        }

        public void ViewChanged(string newView)
        {
            // Not relevant for this page
        }
        #endregion // IMainTool implementations


        #region MultiAxes mode

        /// <summary>
        /// Any validation failure is shown in a dialog and nothing is sent. The structure check
        /// comes first because the grid may no longer match the encoder settings.
        /// </summary>
        public void ApplyAll()
        {
            try
            {
                if (EncVM.TableStructModified)
                {
                    throw new ArgumentException("Table structure modified. Please 'Configure Table' before performing 'Apply All'");
                }
                // Passing false checks only the start index and each encoder, not the ranges or
                // the controller's capacity.
                TryValidateTableStructure(false);
                if (!GT_Table.IsDataValid)
                {
                    throw new ArgumentException("Invalid Table value(s)");
                }

                CTRL_MapErrOnStep.TryValidate();
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, ex.Message);
                return;
            }

            // The page stays disabled until a refused state check, OnError or UiDownloadEnded
            // enables it again.
            EnableThis(false);
            // The MapTable entry's OKMotorOn and OKInMotion flags decide whether the controller's
            // state must be queried first. When a flag is false, applying resumes in the matching
            // reply handler.
            var md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("MapTable");
            if (!md.OKMotorOn)
            {
                _GetMotorOn.SendMessage(_Axis, "MotorOn");
                return;
            }
            if (!md.OKInMotion)
            {
                _GetMotionStat.SendMessage(_Axis, "MotionStat");
                return;
            }

            ContinueApplyAll();
        }

        /// <summary>
        /// Any reply other than "0" stops the apply with a message. After a "0" reply, the motion
        /// check from ApplyAll is still required before continuing.
        /// </summary>
        private void GotMotorOn(object sender, SyvaZoEventArgs e)
        {
            if (e.MsgReceived != "0")
            {
                EnableThis(true);
                ModalDialogHandler.Instance.Show(ToolNameL, "Connected controller doesn't allow modifying Error Mapping setup while motor is ON.\nPlease turn the motor off and try again.");
                return;
            }

            var md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("MapTable");
            if (!md.OKInMotion)
            {
                _GetMotionStat.SendMessage(_Axis, "MotionStat");
                return;
            }

            // ContinueApplyAll reads and writes grid cells, so it is run through the page's
            // dispatcher.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => ContinueApplyAll()));
        }

        /// <summary>
        /// Last state check before the download. Any reply other than "0" re-enables the page and
        /// stops.
        /// </summary>
        private void GotMotionStat(object sender, SyvaZoEventArgs e)
        {
            if (e.MsgReceived != "0")
            {
                EnableThis(true);
                ModalDialogHandler.Instance.Show(ToolNameL, "Connected controller doesn't allow modifying Error Mapping setup while 'in motion'.\nPlease stop motion and try again.");
                return;
            }

            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => ContinueApplyAll()));
        }

        /// <summary>
        /// Writes every grid cell whose Tag is a TableValue back into that value, then downloads
        /// the whole table. Only the displayed window, at most 15 rows by 10 columns, can have been
        /// edited in the grid.
        /// </summary>
        private void ContinueApplyAll()
        {
            foreach (var col in GT_Table.TableData)
            {
                foreach (var cell in col)
                {
                    if (cell.Tag is TableValue tv)
                    {
                        tv.ApplySTB(cell);
                    }
                }
            }

            _TableCore.Download(_Axis);
        }

        #endregion //MultiAxes mode


        #region Upload & Download

        /// <summary>
        /// Same reload as an axis change, but it keeps the current axis.
        /// </summary>
        public void RefreshAll()
        {
            if (IsDataChanged() &&
                !ModalDialogHandler.Instance.Show(ToolNameL, "Are you sure you wish to lose your changes?",
                    EDialogTheme.Regular, "Yes", "Cancel"))
            {
                return;
            }

            _Uploading = true;
            EnableThis(false);

            _DataControlsSync.StartUploading(_Axis);
        }

        private void DoneUpload()
        {
            // Cleared before the grid is built, because BuildTable returns early while an upload
            // is in progress.
            _Uploading = false;
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                EncVM.SetInitialPositions(Encoder_1, Encoder_2, Encoder_3);
                CTRL_MapErrOnStep.PostRefreshAll();
                // Rebuilds the layer combo and skips validation, since the structure has just come
                // from the controller.
                BuildTable(true, false, false);
            }));

            DataChanged = false;
            EnableThis(true);
        }

        /// <summary>
        /// End of the ApplyAll download chain. It clears the structure flag and the grid's change
        /// marks, and clearing DataChanged also clears _UiTableDataChanged.
        /// </summary>
        private void UiDownloadEnded(object sender, SimpleEvent_EventArgs e)
        {
            SetTableStructureChanged(false); // Need main thread
            DataChanged = false;
            EnableThis(true);
        }

        #endregion // Upload & Download


        #region Table processing

        /// <summary>
        /// The full table has Encoder_1.TableLength rows and, except in 1D, Encoder_2.TableLength
        /// columns. A third encoder adds layers, not columns.
        /// </summary>
        private int ActualRows => Encoder_1.TableLength;
        private int AactualCols => NumOfEnc == 1 ? 1 : Encoder_2.TableLength;

        /// <summary>
        /// The grid shows at most a 15 by 10 window. For example, a 100 by 40 table shows 15 rows
        /// and 10 columns.
        /// </summary>
        private int UiRows => Math.Min(15, ActualRows);
        private int UiCols => Math.Min(10, AactualCols);

        private int NumOfEnc => EncVM.NumOfEncoders;

        /// <summary>
        /// isInit3d refills the layer combo, needValidate runs the full structure check, and
        /// resetRangeFrom resets range starts after a structure change. Any exception is shown as a
        /// dialog, and the change flags then stay as they were.
        /// </summary>
        internal void BuildTable(bool isInit3d, bool needValidate, bool resetRangeFrom)
        {
            if (_Uploading || NumOfEnc == 0)
            {
                return;
            }

            if (resetRangeFrom && EncVM.TableStructModified)
            {
                EncVM.SetRangeFrom(Encoder_1, Encoder_2, Encoder_3);
            }

            try
            {
                if (needValidate)
                {
                    TryValidateTableStructure(true); // Encoders info changed
                }

                var columns = new List<GridTable.ColumnData>();
                var rows = new GridTable.RowsData();

                // Row headers are encoder positions in counts, starting from the first encoder's
                // range start and stepping by PositionGap. A start of 1000 with a gap of 50 gives
                // 1000, 1050, 1100 and so on.
                int startPosition = Encoder_1.CalcStartPositionCounts(EncVM.Enc_1.RangeFrom);
                for (int row = 0; row < UiRows; row++)
                {
                    rows.Headers.Add((startPosition + Encoder_1.PositionGap * row).ToDisplayIntStr());
                }

                if (NumOfEnc == 1)
                {
                    var col = new GridTable.ColumnData
                    {
                        Header = "Error",
                        IsAllowNegative = true,
                        Width = 80
                    };
                    columns.Add(col);
                }
                else
                {
                    startPosition = Encoder_2.CalcStartPositionCounts(EncVM.Enc_2.RangeFrom);
                    for (int col = 0; col < UiCols; col++)
                    {
                        var gtc = new GridTable.ColumnData
                        {
                            Header = (startPosition + Encoder_2.PositionGap * col).ToDisplayIntStr(),
                            IsAllowNegative = true,
                            Width = 80
                        };
                        columns.Add(gtc);
                    }
                }

                GT_Table.CreateTable(columns, rows, true);

                if (isInit3d)
                {
                    Init3dLayerCombo();
                }

                // Absolute table index of the first shown row: the start index plus the first
                // encoder's index nearest its RangeFrom.
                int iStartIndex = SITB_MapStartIndex.Value + Encoder_1.ClosestIdxByEncRange(EncVM.Enc_1.RangeFrom, EncVM.Enc_1);
                if (NumOfEnc == 1) // 1D
                {
                    var tableData = _TableCore.GetValuesRange(iStartIndex, UiRows);
                    var uiList = GT_Table.TableData[0];
                    for (int row = 0; row < UiRows; row++)
                    {
                        tableData[row].InitSTB(uiList[row]);
                    }
                }
                else // 2D, 3D
                {
                    // The table is stored layer by layer, and each layer holds ActualRows *
                    // AactualCols values.
                    int b3dOffset;
                    if (NumOfEnc == 2)
                    {
                        b3dOffset = 0;
                    }
                    else
                    {
                        // The selected item's Tag holds an encoder position, and dividing it by
                        // PositionGap gives the layer number. For example, 10 rows, 8 columns, a
                        // gap of 100 and a tag of 300 give layer 3 and an offset of 240.
                        int idx3dEnc = (int)((ComboBoxItem)CBOX_3D_Layer.SelectedItem).Tag;
                        int idx3D = idx3dEnc / Encoder_3.PositionGap;
                        b3dOffset = ActualRows * AactualCols * idx3D;
                    }

                    // Columns are stored one after another with ActualRows values each, so
                    // skipping to the first shown column means skipping ActualRows values per
                    // column.
                    int b2dOffset = ActualRows * Encoder_2.ClosestIdxByEncRange(EncVM.Enc_2.RangeFrom, EncVM.Enc_2);

                    int iTableDataStartIndex = b3dOffset + SITB_MapStartIndex.Value;
                    // Fetches the whole layer, then indexes into it with the column offset, the
                    // row offset, col * ActualRows and row. With 10 rows, a first-encoder index of
                    // 2 and a second-encoder index of 3, cell (column 1, row 0) maps to 30 + 2 +
                    // 10 + 0 = 42.
                    var tableData = _TableCore.GetValuesRange(iTableDataStartIndex, ActualRows * AactualCols);
                    for (int col = 0; col < UiCols; col++)
                    {
                        var uiList = GT_Table.TableData[col];
                        for (int row = 0; row < UiRows; row++)
                        {
                            tableData[b2dOffset + iStartIndex - SITB_MapStartIndex.Value + col * ActualRows + row].InitSTB(uiList[row]);
                        }
                    }
                }

                // Only after a successful build are the structure, range and grid-edit flags
                // reset.
                SetTableStructureChanged(false);
                EncVM.SetNeedRanges(Encoder_1, Encoder_2, Encoder_3);
                EncVM.TableRangeModified = false;
                _UiTableDataChanged = false;
                CTRL_EncRangeView.ClearRangeChanged();
                // Core values not yet downloaded are shown by marking every cell as changed.
                if (_TableCore.DataChanged)
                {
                    GT_Table.SetAllAsChanged();
                }
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Error building table: " + ex.Message);
            }
        }
        
        #endregion // Table processing
        

        #region UI Events

        private void CBOX_MappingType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo items are listed in order, so the selected index equals the encoder count.
            // Index 0 ("No Error map") and the final unknown item do not build a table.
            EncVM.NumOfEncoders = CBOX_MapType.SelectedIndex;
            if (NumOfEnc <= 0 || NumOfEnc == CBOX_MapType.Items.Count - 1)
            {
                return;
            }

            GT_Table.TopLeftText = NumOfEnc == 1 ? "1'st Enc." : "First\nEncoder";
            GT_Table.ColumnsHeader = NumOfEnc == 1 ? "" : "Second Encoder";

            BuildTable(true, true, false);
        }

        /// <summary>
        /// Rebuilds for the newly selected layer without refilling the layer combo. Selection
        /// changes made during the refill are ignored.
        /// </summary>
        private void CBOX_3D_Layer_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_Init3d)
            {
                return;
            }

            BuildTable(false, true, false);
        }

        /// <summary>
        /// Sends "Save" to the axis. The page is enabled again when the request ends or fails.
        /// </summary>
        private void BTN_SaveToFlash_Click(object sender, RoutedEventArgs e)
        {
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(ToolNameL,
                    "Some changes were not downloaded to the controller.\nTo save anyway, press OK\nTo cancel press Cancel",
                    EDialogTheme.Regular, "OK", "Cancel"))
            {
                return;
            }
            EnableThis(false);
            _SendSave.SendMessage(_Axis, "Save");
        }

        /// <summary>
        /// Only grid edits need a confirmation here, because the rebuild discards them. Structure
        /// edits are exactly what this applies.
        /// </summary>
        internal void ConfigureTable()
        {
            if (_UiTableDataChanged &&
                !ModalDialogHandler.Instance.Show(ToolNameL, "'Configuring' the table will discard all changes.\nContinue?",
                    EDialogTheme.Regular, "Discard", "Cancel"))
            {
                return;
            }

            BuildTable(true, true, true);
        }

        /// <summary>
        /// The controller's OKMotorOn and OKInMotion flags are not checked here. This changes only
        /// the local core values, which still need Apply All.
        /// </summary>
        internal void InvertEncoders()
        {
            if (!IsCanModifyCoreTable())
            {
                return;
            }

            try
            {
                // An encoder counts only if it is both enabled and checked. At least one must
                // qualify.
                bool invertE1 = EncVM.Enc_1.Enabled && EncVM.Enc_1.InvertChecked;
                bool invertE2 = EncVM.Enc_2.Enabled && EncVM.Enc_2.InvertChecked;
                bool invertE3 = EncVM.Enc_3.Enabled && EncVM.Enc_3.InvertChecked;

                if (!invertE1 && !invertE2 && !invertE3)
                {
                    throw new Exception("Please select encoders to reverse");
                }

                TryValidateTableStructure(false);
                // A disabled second or third encoder counts as length 1, so a 1D table of 200
                // values is passed as 200 x 1 x 1.
                _TableCore.Invert(SITB_MapStartIndex.Value - 1,
                    _Encoders[0].TableLength,
                    EncVM.Enc_2.Enabled ? _Encoders[1].TableLength : 1,
                    EncVM.Enc_3.Enabled ? _Encoders[2].TableLength : 1,
                    invertE1,
                    invertE2,
                    invertE3);

                RefreshTableFromCore();
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Error reversing table values: " + ex.Message);
            }
        }

        /// <summary>
        /// Negates every value of the defined table in the core, then redisplays it. The change is
        /// not sent until Apply All.
        /// </summary>
        internal void NegateTable()
        {
            if (!IsCanModifyCoreTable())
            {
                return;
            }

            _TableCore.Negate(SITB_MapStartIndex.Value -1,
                _Encoders[0].TableLength,
                EncVM.Enc_2.Enabled ? _Encoders[1].TableLength : 1,
                EncVM.Enc_3.Enabled ? _Encoders[2].TableLength : 1);

            RefreshTableFromCore();
        }

        /// <summary>
        /// Zeroes the whole defined table in the core. Like Negate, it goes through the same guard
        /// and confirmation.
        /// </summary>
        internal void ClearTable()
        {
            if (!IsCanModifyCoreTable())
            {
                return;
            }

            _TableCore.SetToZero(SITB_MapStartIndex.Value - 1,
                _Encoders[0].TableLength,
                EncVM.Enc_2.Enabled ? _Encoders[1].TableLength : 1,
                EncVM.Enc_3.Enabled ? _Encoders[2].TableLength : 1);
            
            RefreshTableFromCore();
        }

        /// <summary>
        /// After a bulk change the core differs from the controller, so every rebuilt cell is
        /// marked changed.
        /// </summary>
        private void RefreshTableFromCore()
        {
            BuildTable(false, false, false);
            GT_Table.SetAllAsChanged();
        }

        #endregion // UI Events


        #region CSV & XML files

        private void BTN_LoadFromFile_Click(object sender, RoutedEventArgs e)
        {
            // Loading overwrites pending changes, so the user must confirm first.
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(ToolNameL, "All changes will be lost.\nContinue?",
                    EDialogTheme.Regular, "Yes", "Cancel"))
            {
                return;
            }

            var fileName = BrowseDlgHelper.GetFileOpen(Filter, "ErrorMapping_SavingFile_StartDirectory");
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            try
            {
                string csvData;
                if (Path.GetExtension(fileName).ToLower() == ".xml") //.XML file
                {
                    // The XML reader is given the encoder controls, the map-type combo and the
                    // start-index box, and it returns the value text as comma-separated data.
                    csvData = XmlFileHandler.ReadFromFile(fileName, _Encoders, CBOX_MapType, SITB_MapStartIndex);
                }
                else // CSV file
                {
                    csvData = File.ReadAllText(fileName);
                }

                TrySetCSV_Data(csvData, "Loaded");
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Failed loading Error Mapping file: " + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same guard as the bulk operations, because a paste replaces core values across
        /// the table.
        /// </summary>
        private void BTN_PasteTableData_Click(object sender, RoutedEventArgs e)
        {
            if (!IsCanModifyCoreTable())
            {
                return;
            }

            try
            {
                string csvData = Clipboard.GetText();
                TrySetCSV_Data(csvData, "Pasted");
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Failed pasting data: " + ex.Message);
            }
        }


        /// <summary>
        /// The copied values come from _TableCore only. Grid edits that have not been applied are
        /// left out, which is why IsCanCopyOrSave warns about them.
        /// </summary>
        private void BTN_CopyToCB_Click(object sender, RoutedEventArgs e)
        {
            if (!IsCanCopyOrSave("copied"))
            {
                return;
            }

            var sb = GetTableCSV_Data();
            Clipboard.SetData(DataFormats.Text, sb.ToString());

            ModalDialogHandler.Instance.AddToHistory(ToolNameL,
                String.Format("{0} Error Mapping values copied to clipboard in CSV format", GetTableLength()),
                EDialogTheme.Blue);
        }

        /// <summary>
        /// Writes the core values, never unapplied grid edits. An XML file also stores the start
        /// index text, the map-type label and the encoder controls.
        /// </summary>
        private void BTN_SaveToFile_Click(object sender, RoutedEventArgs e)
        {
            if (!IsCanCopyOrSave("saved"))
            {
                return;
            }

            var fileName = BrowseDlgHelper.GetFileSave(Filter, "ErrorMapping_SavingFile_StartDirectory");
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            try
            {
                var sb = GetTableCSV_Data();

                if (Path.GetExtension(fileName).ToLower() == ".xml") // XML file
                {
                    XmlFileHandler.SaveToFile(fileName, SITB_MapStartIndex.Text,
                        (CBOX_MapType.SelectedItem as ComboBoxItem)?.Content as string, _Encoders, sb.ToString());
                }
                else // CSV file
                {
                    File.WriteAllText(fileName, sb.ToString());
                }
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Failed saving Error Mapping file: " + ex.Message);
            }
        }

        /// <summary>
        /// Emits GetTableLength values starting at the map start index, each followed by a comma.
        /// Three values give "5,-3,0," on one line.
        /// </summary>
        private StringBuilder GetTableCSV_Data()
        {
            int tableLength = GetTableLength();
            var values = _TableCore.GetValuesRange(SITB_MapStartIndex.Value, tableLength);

            var sb = new StringBuilder();
            foreach (var tv in values)
            {
                sb.Append(tv.Value).Append(',');
            }

            return sb;
        }
       
        private void TrySetCSV_Data(string csvData, string who)
        {
            // Empty entries are dropped, so a trailing comma or ",," adds no value. "5,-3,0,"
            // yields three items.
            var splitData = csvData.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);

            int tableLength = GetTableLength();
            // On a length mismatch the shorter length is used if the user agrees. 120 values for a
            // 100-cell table keep the first 100, and 80 values overwrite only the first 80 cells.
            if (splitData.Length != tableLength &&
                !ModalDialogHandler.Instance.Show(ToolNameL,
                    String.Format("{0} data length ({1}) doesn't match defined table size ({2}).\nProceed according to 'shorter' length?", who, splitData.Length, tableLength),
                    EDialogTheme.Regular, "Yes", "Cancel"))
            {
                return;
            }

            tableLength = Math.Min(tableLength, splitData.Length);

            var ints = new List<int>();
            // Every item is parsed before anything is stored. A non-integer item throws, the
            // caller shows the message, and the core is left unchanged.
            for (int idx = 0; idx < tableLength; idx++)
            {
                ints.Add(Int32.Parse(splitData[idx].Trim()));
            }

            _TableCore.SetValuesRange(SITB_MapStartIndex.Value, ints);
            RefreshTableFromCore();
        }

        /// <summary>
        /// Multiplies the lengths of the encoders in use. Encoders of 50, 20 and 4 give 4000 values
        /// in 3D, and 50 in 1D.
        /// </summary>
        private int GetTableLength()
        {
            int tableLength = Encoder_1.TableLength;
            if (NumOfEnc > 1)
            {
                tableLength *= Encoder_2.TableLength;
            }
            if (NumOfEnc > 2)
            {
                tableLength *= Encoder_3.TableLength;
            }

            return tableLength;
        }

        /// <summary>
        /// Undownloaded core changes block the operation outright. Grid-only edits are allowed
        /// after confirmation because they are simply left out.
        /// </summary>
        private bool IsCanCopyOrSave(string what)
        {
            if (_TableCore.DataChanged)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Can't perform operation on a modified table.\nPlease 'Apply All' or 'Refresh All'");
                return false;
            }

            if (_UiTableDataChanged &&
                !ModalDialogHandler.Instance.Show(ToolNameL, String.Format("The modified table values will NOT be {0}.\nContinue?", what),
                    EDialogTheme.Regular, "Discard", "Cancel"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any pending change blocks the operation. When no encoder needs a range, it proceeds
        /// without asking; otherwise the user confirms the full table size.
        /// </summary>
        private bool IsCanModifyCoreTable()
        {
            if (IsDataChanged())
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Can't perform operation on a modified table.\nPlease 'Apply All' or 'Refresh All'");
                return false;
            }

            if (!EncVM.Enc_Any_NeedRange)
            {
                return true;
            }

            // This sizing uses the encoders' Enabled flags, not the map type. Two encoders of 100
            // and 20 read "100 x 20 = " followed by 2000 in display form, then " items".
            string tableLengthStr = Encoder_1.TableLength.ToString();
            if (EncVM.Enc_2.Enabled)
            {
                int tableLength = Encoder_1.TableLength * Encoder_2.TableLength;
                tableLengthStr += string.Format(" x {0}", Encoder_2.TableLength);
                if (EncVM.Enc_3.Enabled)
                {
                    tableLengthStr += string.Format(" x {0}", Encoder_3.TableLength);
                    tableLength *= Encoder_3.TableLength;
                }
                tableLengthStr += $" = {tableLength.ToDisplayIntStr()}";
            }
            tableLengthStr += " items";

            return ModalDialogHandler.Instance.Show(ToolNameL,
                String.Format("This operation will affect the entire defined table:\n{0}\nContinue?", tableLengthStr),
                EDialogTheme.Regular, "Yes", "Cancel");
        }

        #endregion // CSV files


        #region Infrastructure & Utilities

        /// <summary>
        /// Throws an ArgumentException at the first problem, which each caller turns into a dialog.
        /// Passing false skips the range and capacity checks.
        /// </summary>
        private void TryValidateTableStructure(bool validateRanges)
        {
            if (!SITB_MapStartIndex.IsValid)
            {
                throw new ArgumentException("Invalid 'Start index'");
            }

            foreach (var encoder in _Encoders)
            {
                encoder.TryValidate();
            }

            if (!validateRanges) return;

            CTRL_EncRangeView.TryValidate(EncVM.NumOfEncoders);

            int tableLength = Encoder_1.TableLength;
            var sb = new StringBuilder();
            if (EncVM.NumOfEncoders > 1)
            {
                tableLength *= Encoder_2.TableLength;
                sb.Append($"{Encoder_1.TableLength}x{Encoder_2.TableLength}");
            }

            if (EncVM.NumOfEncoders > 2)
            {
                tableLength *= Encoder_3.TableLength;
                sb.Append($"x{Encoder_3.TableLength}");
            }

            if (sb.Length > 0)
            {
                sb.Append(" = ");
            }
            
            // The table's last index, start - 1 + length, must fit within TotalLen. With 1000
            // values, start 1 and TotalLen 1000 pass, but start 2 fails.
            if (SITB_MapStartIndex.Value - 1 + tableLength > _TableCore.TotalLen)
            {
                // The wording depends on whether the controller's capacity spans more than one
                // array.
                string s = _TableCore.NumOfTables > 1 ? ", MapTableB[],.. combined arrays" : " array";
                throw new ArgumentException(
                    string.Format("The connected controller supports up to {0} values in the MapTable[]{1}\nThe defined table is of size {2}{3} values, starting from index {4}\nThe connected controller is not suitable to hold this table.",
                        _TableCore.TotalLen.ToDisplayIntStr(), s,
                        sb, tableLength.ToDisplayIntStr(),
                        SITB_MapStartIndex.Value.ToDisplayIntStr()));
            }
        }

        /// <summary>
        /// Clearing the flag also clears the grid's per-cell change marks.
        /// </summary>
        private void SetTableStructureChanged(bool isChanged)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => // needed because call may come from a different thread
            {
                EncVM.TableStructModified = isChanged;
                if (!isChanged)
                {
                    GT_Table.ClearChangedStatus();
                }
            }));
        }

        /// <summary>
        /// Any failure in a transfer or query ends the upload state and enables the page again.
        /// Change flags are left as they are.
        /// </summary>
        private void OnError(object sender, SimpleEvent_EventArgs e)
        {
            _Uploading = false;
            EnableThis(true);
        }

        private void EnableThis(bool enable)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => IsEnabled = enable)); // Needed because method may be called from different thread
        }

        /// <summary>
        /// If the controller has no MapType entry, the combo stays empty. The 3D option is added
        /// only when the entry's MaxValue exceeds 2, and the unknown item always comes last.
        /// </summary>
        private void InitMapTypeCombo()
        {
            CBOX_MapType.Items.Clear();

            var md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("MapType");
            if (md == null)
            {
                return;
            }

            CBOX_MapType.Items.Add(new ComboBoxItem { Content = "0 - No Error map" });
            CBOX_MapType.Items.Add(new ComboBoxItem { Content = "1 - 1D Error map" });
            CBOX_MapType.Items.Add(new ComboBoxItem { Content = "2 - 2D Error map" });
            if (md.MaxValue > 2)
            {
                CBOX_MapType.Items.Add(new ComboBoxItem { Content = "3 - 3D Error map" });
            }

            CBOX_MapType.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });
        }

        /// <summary>
        /// Lists one layer per PositionGap from the third encoder's RangeFrom, with at most 21
        /// layers. A length of 8 and a start index of 2 give min(20, 5) = 5, so six items.
        /// </summary>
        private void Init3dLayerCombo()
        {
            if (NumOfEnc != 3)
            {
                return;
            }

            var index = Encoder_3.ClosestIdxByEncRange(EncVM.Enc_3.RangeFrom, EncVM.Enc_3);
            var startE = EncVM.Enc_3.RangeFrom;
            var cnt = Math.Min(20, Encoder_3.TableLength - index - 1);
            var endE = startE + cnt * Encoder_3.PositionGap;

            _Init3d = true;
            CBOX_3D_Layer.Items.Clear();
            while (startE <= endE)
            {
                CBOX_3D_Layer.Items.Add(new ComboBoxItem {Content = startE.ToDisplayIntStr(), Tag = startE});
                startE += Encoder_3.PositionGap;
            }

            // Selecting the first layer raises SelectionChanged, but it is ignored because _Init3d
            // is still set.
            CBOX_3D_Layer.SelectedIndex = 0;
            _Init3d = false;
        }

        #endregion // Infrastructure & Utilities
    }
}
