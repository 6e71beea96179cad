/*
 * Edits a feedback error-compensation table that one, two or three encoders index. The map type
 * combo sets how many encoders apply, and the encoder controls give each one's start, gap and
 * length. BuildTable shows a window of at most 14 rows by 10 columns of the values held in
 * _TableCore. Reading runs RefreshAll, then the DataControlsSync upload of the setting controls,
 * then _TableCore.Upload, DoneUpload and BuildTable; writing runs ApplyAll, the motor and motion
 * checks, ContinueApplyAll, _TableCore.Download, the DataControlsSync download and
 * UiDownloadEnded. Four flags track unsaved state, and whole-table operations, copy, save, paste
 * and preview refuse or ask first when any of them is set. Values are column-major: the first
 * encoder varies fastest, then the second, then the third-encoder layer.
 */
using GeneralServices;
using GeneralServices.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using SyvaZo.Services;
using FeedbackLib.ErrorMapping;
using GeneralComms;
using System.IO;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Text;
using Encoder = FeedbackLib.ErrorMapping.Encoder;
using PCSuiteCommons;

namespace PCSuite
{
    public partial class FeedbackErrMap : IMainTool, IApplyOrRefreshData
    {
        /// <summary>
        /// Tool title used as the caption of every dialog and as the name handed to
        /// DataControlsSync.
        /// </summary>
        private static string ToolNameL => QualaTix.MenuIcons.S_FdbkError;
        /// <summary>
        /// The three encoder controls in order, so index 0 is the row encoder, 1 the column encoder
        /// and 2 the layer encoder; filled in the constructor after InitializeComponent creates
        /// them.
        /// </summary>
        private readonly List<Encoder> _Encoders;

        /// <summary>
        /// Bound as the page's DataContext; its NumOfEncoders follows the selected map type index,
        /// and its flags record pending structure and range edits.
        /// </summary>
        public EncodersViewModel EncVM { get; } = new EncodersViewModel();

        /// <summary>
        /// Mnemonic-to-control bindings, rebuilt on each Connect and handed to _DataControlsSync,
        /// which reads and writes these controls as a group.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        private readonly DataControlsSync _DataControlsSync;
        /// <summary>
        /// Sends the flash save request; its end or error re-enables the page.
        /// </summary>
        private readonly APISendWrapper _SendSave = new APISendWrapper(true);
        private readonly TableCore _TableCore = new TableCore();
        /// <summary>
        /// These two query the controller before ApplyAll writes, and each answers through
        /// GotMotorOn or GotMotionStat.
        /// </summary>
        private readonly APISendWrapper _GetMotorOn = new APISendWrapper(true);
        private readonly APISendWrapper _GetMotionStat = new APISendWrapper(true);
        private string _Axis;
        /// <summary>
        /// True from RefreshAll until DoneUpload or an error. BuildTable returns at once while it
        /// is set, so change events raised while the controls are being filled don't build a table
        /// from settings that are still arriving.
        /// </summary>
        private bool _Uploading;
        /// <summary>
        /// Set only while Init3dLayerCombo refills the layer combo, so its selection events don't
        /// rebuild the table partway through.
        /// </summary>
        private bool _Init3d;

        /// <summary>
        /// Set by the grid when the user edits a cell, and cleared after each rebuild because the
        /// rebuilt cells are loaded from _TableCore.
        /// </summary>
        private bool _UiTableDataChanged;
        private bool _DataChanged;

        /// <summary>
        /// Clearing this also clears the structure and cell-edit flags, so one assignment of false
        /// marks the page as matching the controller; setting it true leaves the other flags alone.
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

        /// <summary>
        /// Equals the selected map type index: 0 for none, otherwise 1, 2 or 3 encoders.
        /// </summary>
        private int NumOfEnc => EncVM.NumOfEncoders;

        /// <summary>
        /// File dialog filter; the extension the user picks later decides between the XML and CSV
        /// handlers.
        /// </summary>
        private const string Filter = "XML file|*.xml|Comma separated values|*.csv";

        /// <summary>
        /// Wires commands and events only. The page stays disabled until an upload completes, and
        /// nothing is read until Connect supplies an axis.
        /// </summary>
        public FeedbackErrMap()
        {
            InitializeComponent();

            EnableThis(false);

            EncVM.ConfigTableCommand = new RelayCommand(_ => ConfigureTable());
            EncVM.UpdateVisTableCommand = new RelayCommand(_ => ConfigureTable());
            // 14 and 10 match the UiRows and UiCols caps, so one flip moves the view by a full
            // visible page; the command parameter is the direction as a string and must parse as
            // an int.
            EncVM.Enc_1.FlipCommand = new RelayCommand(p => FlipRange(EncVM.Enc_1, Encoder_1, 14, int.Parse(p as string)));
            EncVM.Enc_2.FlipCommand = new RelayCommand(p => FlipRange(EncVM.Enc_2, Encoder_2, 10, int.Parse(p as string)));

            EncVM.InvertEncodersCommand = new RelayCommand(_ => InvertEncoders());
            EncVM.NegateTableCommand = new RelayCommand(_ => NegateTable());
            EncVM.ClearTableCommand = new RelayCommand(_ => ClearTable());

            DataContext = EncVM;
            // The progress panel binds to _TableCore rather than to EncVM.
            SP_Progress.DataContext = _TableCore;
            CTRL_EncRangeView.CBOX_3D_Layer.SelectionChanged += CBOX_3D_Layer_OnSelectionChanged;

            _Encoders = new List<Encoder> { Encoder_1, Encoder_2, Encoder_3 };
            // Any change to the start index or to an encoder's settings marks the structure
            // modified, and ApplyAll is blocked until the table is rebuilt.
            SITB_MapStartIndex.DataChangedEvent += _ => SetTableStructureChanged(true);

            foreach (Encoder encoder in _Encoders)
            {
                encoder.OnDataChanged += () => SetTableStructureChanged(true);
            }

            BTN_ApplyAll.Click += (s, e) => ApplyAll();
            BTN_RefreshAll.Click += (s, e) => RefreshAll();

            // The callback sets DataChanged whenever a synchronised control is edited.
            _DataControlsSync = new DataControlsSync(ToolNameL, () => DataChanged = true);
            // Read chain: once the setting controls have uploaded, the table values upload for the
            // same axis, and DoneUpload then builds the grid.
            _DataControlsSync.UploadEndedEvent += (s, e) => _TableCore.Upload(_Axis);
            _DataControlsSync.DownloadEndedEvent += UiDownloadEnded;
            _DataControlsSync.ErrorEvent += OnError;

            _TableCore.OnDoneUpload += DoneUpload;
            // Write chain: once the table values are downloaded, the setting controls follow, and
            // UiDownloadEnded clears the change flags.
            _TableCore.OnDoneDownload += () => _DataControlsSync.StartDownloading(_Axis, false);
            _TableCore.OnError += err => OnError(null, new SimpleEvent_EventArgs(err));

            _SendSave.ServiceEndedEvent += (s, e) => EnableThis(true);
            _SendSave.ErrorEvent += OnError;
            _GetMotorOn.ServiceEndedEvent += GotMotorOn;
            _GetMotorOn.ErrorEvent += OnError;
            _GetMotionStat.ServiceEndedEvent += GotMotionStat;
            _GetMotionStat.ErrorEvent += OnError;

            this.GT_Table.DataChangedEvent += () => _UiTableDataChanged = true;
        }

        /// <summary>
        /// The map type items must exist before the MapType control is registered. The command list
        /// is rebuilt from scratch so repeated connects don't duplicate bindings, and AxisChanged
        /// then starts the first upload.
        /// </summary>
        public void Connect(string axis)
        {
            InitMapTypeCombo();
            _TableCore.Initialize();

            _Commands.Clear();
            _Commands.AddRange(CTRL_MapErrOnStep.Initialize());
            _Commands.Add(new MsgToControlArgs("MapStartIndex", SITB_MapStartIndex));
            _Commands.Add(new MsgToControlArgs("MapType", CBOX_MapType));

            foreach (Encoder encoder in _Encoders)
            {
                _Commands.AddRange(encoder.Initialize());
            }

            _DataControlsSync.InitCommands(_Commands);
            AxisChanged(axis);
        }

        /// <summary>
        /// Setting NumOfEncoders to 0 makes BuildTable return at once until a later upload selects
        /// a map type.
        /// </summary>
        public void Disconnect()
        {
            EnableThis(false);
            _DataControlsSync.ClearControls();
            EncVM.NumOfEncoders = 0;
            DataChanged = false;
            _TableCore.InProgress = false;
        }

        /// <summary>
        /// Returns true without asking when nothing is pending; otherwise the user's Yes lets the
        /// page close and drop the changes.
        /// </summary>
        public bool IsCanExitPage()
        {
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(ToolNameL, CommonStrings.LooseChanges, EDialogTheme.Info, QualaTix.Local.Yes, QualaTix.Local.No);
        }

        public bool IsDataChanged()
        {
            // Any one of the four flags counts: setting controls, grid cells, core table values or
            // table structure.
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
        /// Changing axis always re-reads everything, asking first if anything is unsaved.
        /// </summary>
        public void AxisChanged(string axis)
        {
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(ToolNameL, CommonStrings.LooseChanges, EDialogTheme.Info, QualaTix.Local.Yes, QualaTix.Local.Cancel))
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
        }

        /// <summary>
        /// Validation runs first and stops at the first failure with a single message. A modified
        /// structure is rejected outright because the grid would not match the settings about to be
        /// written.
        /// </summary>
        public void ApplyAll()
        {
            try
            {
                if (EncVM.TableStructModified)
                {
                    throw new ArgumentException(QualaTix.Local.Feedback_ErrMap_TableStructureModified);
                }

                TryValidateTableStructure(false);

                if (!GT_Table.IsDataValid)
                {
                    throw new ArgumentException(QualaTix.Local.Feedback_ErrMap_InvalidTableValues);
                }

                CTRL_MapErrOnStep.TryValidate();
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, e.Message);
                return;
            }

            EnableThis(false);
            // Flags on the MapTable message decide which controller checks run: motor state first
            // when OKMotorOn is false, then motion status when OKInMotion is false. Each check
            // answers asynchronously, so the page stays disabled until a reply arrives.
            MessageData data = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("MapTable");

            if (!data.OKMotorOn)
            {
                _GetMotorOn.SendMessage(_Axis, "MotorOn");
            }
            else if (!data.OKInMotion)
            {
                _GetMotionStat.SendMessage(_Axis, "MotionStat");
            }
            else
            {
                ContinueApplyAll();
            }
        }

        /// <summary>
        /// Only a reply of "0" passes; any other reply re-enables the page and shows an error
        /// without writing. After it passes, the motion check still runs if the MapTable flags call
        /// for it.
        /// </summary>
        private void GotMotorOn(object sender, SyvaZoEventArgs e)
        {
            if (e.MsgReceived != "0")
            {
                EnableThis(true);
                ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Feedback_ErrMap_MotorOnError);
                return;
            }

            MessageData data = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("MapTable");

            if (!data.OKInMotion)
            {
                _GetMotionStat.SendMessage(_Axis, "MotionStat");
            }
            else
            {
                // ContinueApplyAll reads grid controls, so it is run on the UI thread through the
                // dispatcher.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(ContinueApplyAll));
            }
        }

        private void GotMotionStat(object sender, SyvaZoEventArgs e)
        {
            // Same rule as GotMotorOn: "0" continues to the write, and any other reply stops it
            // with a message.
            if (e.MsgReceived != "0")
            {
                EnableThis(true);
                ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Feedback_ErrMap_InMotionError);
            }
            else
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(ContinueApplyAll));
            }
        }

        /// <summary>
        /// Copies each visible cell's text back into the TableValue in its Tag, skipping cells
        /// without one, then starts _TableCore.Download for the axis. Values outside the visible
        /// window stay as they are in _TableCore.
        /// </summary>
        private void ContinueApplyAll()
        {
            foreach (List<SmartTextBox> column in GT_Table.TableData)
            {
                foreach (SmartTextBox child in column)
                {
                    (child.Tag as TableValue)?.ApplySTB(child);
                }
            }

            _TableCore.Download(_Axis);
        }

        public void RefreshAll()
        {
            // Declining the discard prompt leaves everything untouched; otherwise the page is
            // disabled and the read chain starts with the setting controls.
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(ToolNameL, CommonStrings.LooseChanges, EDialogTheme.Info, QualaTix.Local.Yes, QualaTix.Local.Cancel))
            {
                return;
            }

            _Uploading = true;
            EnableThis(false);
            _DataControlsSync.StartUploading(_Axis);
        }

        private void DoneUpload()
        {
            // _Uploading is cleared before the dispatched rebuild because BuildTable returns early
            // while it is set. Dispatcher.Invoke waits for the rebuild, so the flags are cleared
            // and the page enabled only after the grid is filled.
            _Uploading = false;

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                EncVM.SetInitialPositions(Encoder_1, Encoder_2, Encoder_3);
                CTRL_MapErrOnStep.PostRefreshAll();
                BuildTable(isInit3d: true, needValidate: false, resetRangeFrom: false);
            }));

            DataChanged = false;
            EnableThis(true);
        }

        /// <summary>
        /// Last step of the write chain; clears all pending flags so the page reports no unsaved
        /// changes.
        /// </summary>
        private void UiDownloadEnded(object sender, SimpleEvent_EventArgs e)
        {
            SetTableStructureChanged(false);
            DataChanged = false;
            EnableThis(true);
        }

        /// <summary>
        /// Full table dimensions from the encoder settings; with one encoder there is a single
        /// column.
        /// </summary>
        private int ActualRows => Encoder_1.TableLength;
        private int ActualCols => NumOfEnc == 1 ? 1 : Encoder_2.TableLength;

        /// <summary>
        /// The grid shows at most 14 rows by 10 columns of the full table, and FlipRange pages by
        /// these same sizes.
        /// </summary>
        private int UiRows => Math.Min(14, ActualRows);
        private int UiCols => Math.Min(10, ActualCols);

        /// <summary>
        /// isInit3d refills the layer combo, needValidate checks structure and ranges first, and
        /// resetRangeFrom lets modified settings reset the encoders' RangeFrom. Any failure is
        /// caught and shown as a dialog, and the change flags then keep their values.
        /// </summary>
        internal void BuildTable(bool isInit3d, bool needValidate, bool resetRangeFrom)
        {
            // With no encoders selected, or while an upload is running, there is no consistent
            // layout to show.
            if (_Uploading || NumOfEnc == 0)
                return;

            if (resetRangeFrom && EncVM.TableStructModified)
            {
                EncVM.SetRangeFrom(Encoder_1, Encoder_2, Encoder_3);
            }

            try
            {
                if (needValidate)
                {
                    TryValidateTableStructure(true);
                }

                List<GridTable.ColumnData> tableCols = new List<GridTable.ColumnData>();
                GridTable.RowsData tableRows = new GridTable.RowsData();

                // Row headers are encoder 1 positions spaced by PositionGap from the start count
                // for RangeFrom: a start of 1000 with a gap of 50 gives 1000, 1050, 1100 and so on
                // for UiRows rows.
                long enc_1_start = Encoder_1.CalcStartPositionCounts(EncVM.Enc_1.RangeFrom);

                for (int r = 0; r < UiRows; r++)
                {
                    tableRows.Headers.Add((enc_1_start + Encoder_1.PositionGap * r).ToDisplayLongStr());
                }

                if (NumOfEnc == 1)
                {
                    GridTable.ColumnData col = new GridTable.ColumnData
                    {
                        Header = "Error", // only one encoder. shouldn't be any issue with No Translations
                        IsAllowNegative = true,
                        Width = 80
                    };

                    tableCols.Add(col);
                }
                else
                {
                    long enc_2_start = Encoder_2.CalcStartPositionCounts(EncVM.Enc_2.RangeFrom);

                    for (int c = 0; c < UiCols; c++)
                    {
                        GridTable.ColumnData col = new GridTable.ColumnData
                        {
                            Header = (enc_2_start + Encoder_2.PositionGap * c).ToDisplayLongStr(),
                            IsAllowNegative = true,
                            Width = 80,
                        };

                        tableCols.Add(col);
                    }
                }

                // The table must exist before the layer combo is read and before the cells are
                // bound below.
                GT_Table.CreateTable(tableCols, tableRows, true);

                if (isInit3d)
                {
                    Init3dLayerCombo();
                }

                // Flat index of the first visible row: the start index plus the offset
                // ClosestIdxByEncRange returns for encoder 1's RangeFrom.
                int tableStartIdx = this.SITB_MapStartIndex.Value + this.Encoder_1.ClosestIdxByEncRange(this.EncVM.Enc_1.RangeFrom, this.EncVM.Enc_1);

                if (NumOfEnc == 1)
                {
                    // With one column, the UiRows consecutive values from that index fill it from
                    // top to bottom.
                    List<TableValue> values = _TableCore.GetValuesRange(tableStartIdx, UiRows);
                    List<SmartTextBox> rowsInColumn = GT_Table.TableData[0];

                    for (int r = 0; r < UiRows; r++)
                    {
                        values[r].InitSTB(rowsInColumn[r]);
                    }
                }
                else
                {
                    int offset3d = 0;

                    if (NumOfEnc == 3)
                    {
                        // The selected layer's Tag holds its position as a long, set by
                        // Init3dLayerCombo. Subtracting StartPosition and dividing by the gap
                        // gives the layer number, and each layer spans ActualRows × ActualCols
                        // values. Example: start 0, gap 10 and tag 30 give layer 3, and with 30 ×
                        // 20 values per layer the offset is 1800; the product is taken in long
                        // before narrowing to int.
                        long layerIdx = ((long)(this.CTRL_EncRangeView.CBOX_3D_Layer.SelectedItem as ComboBoxItem).Tag - this.Encoder_3.StartPosition) / this.Encoder_3.PositionGap;
                        offset3d = (int)((long)ActualRows * ActualCols * layerIdx);
                    }

                    // Each skipped column adds ActualRows values, because the values are
                    // column-major.
                    int enc2_StartIdx = tableStartIdx + offset3d + ActualRows * Encoder_2.ClosestIdxByEncRange(EncVM.Enc_2.RangeFrom, EncVM.Enc_2);
                    // Fetches one contiguous span from the first visible cell to the last. With
                    // ActualRows 30, UiCols 10 and UiRows 14 that is 9 × 30 + 14 = 284 values, of
                    // which only 140 are shown.
                    int tableLen = (UiCols - 1) * ActualRows + UiRows;
                    List<TableValue> values = _TableCore.GetValuesRange(enc2_StartIdx, tableLen);

                    for (int c = 0; c < UiCols; c++)
                    {
                        List<SmartTextBox> rowsInColumn = GT_Table.TableData[c];

                        for (int r = 0; r < UiRows; r++)
                        {
                            // Column c, row r sits at c × ActualRows + r in that span; for
                            // example, column 2, row 5 with 30 rows is index 65.
                            values[c * ActualRows + r].InitSTB(rowsInColumn[r]);
                        }
                    }
                }

                // A successful build means the grid matches the settings, so the structure, range
                // and cell-edit flags are all cleared.
                SetTableStructureChanged(false);
                EncVM.SetNeedRanges(Encoder_1, Encoder_2, Encoder_3);
                EncVM.TableRangeModified = false;
                _UiTableDataChanged = false;
                CTRL_EncRangeView.ClearRangeChanged();

                // When _TableCore reports changed values, every cell is marked changed again,
                // because the rebuild cleared the grid's change marks.
                if (_TableCore.DataChanged)
                {
                    GT_Table.SetAllAsChanged();
                }
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Format(QualaTix.Local.Feedback_ErrMap_FailedLoadingFile, e.Message));
            }
        }

        /// <summary>
        /// Returns true when Enter was handled. Focus anywhere inside an encoder control or the
        /// range view, or on the start index box, rebuilds the table; any other focus returns
        /// false.
        /// </summary>
        internal bool TryHandleEnter()
        {
            DependencyObject Child = Keyboard.FocusedElement as DependencyObject;

            if (Child == null)
            {
                return false;
            }

            if (IsChildOf(Child, Encoder_1) || IsChildOf(Child, Encoder_2) || IsChildOf(Child, Encoder_3) || Child == SITB_MapStartIndex)
            {
                ConfigureTable();
                return true;
            }

            if (IsChildOf(Child, CTRL_EncRangeView))
            {
                ConfigureTable();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Walks up the visual tree from the focused element, and the element itself counts as a
        /// match.
        /// </summary>
        private static bool IsChildOf(DependencyObject Child, DependencyObject Parent)
        {
            while (Child != null)
            {
                if (Child == Parent)
                {
                    return true;
                }
                Child = System.Windows.Media.VisualTreeHelper.GetParent(Child);
            }

            return false;
        }

        private void CBOX_MappingType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected index is the encoder count. Index 0 (none), -1 after the items are
            // cleared and the last item (unknown) change the count but build nothing.
            EncVM.NumOfEncoders = CBOX_MapType.SelectedIndex;

            if (NumOfEnc <= 0 || NumOfEnc == CBOX_MapType.Items.Count - 1)
            {
                return;
            }

            this.GT_Table.TopLeftText = NumOfEnc == 1 ? "1'st Enc." : "First\nEncoder";
            this.GT_Table.ColumnsHeader = NumOfEnc == 1 ? "" : "Second Encoder";

            BuildTable(isInit3d: true, needValidate: true, resetRangeFrom: false);
        }

        private void CBOX_3D_Layer_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A layer the user picks rebuilds only the grid; while Init3dLayerCombo is refilling
            // the combo, _Init3d suppresses this.
            if (!_Init3d)
            {
                BuildTable(isInit3d: false, needValidate: true, resetRangeFrom: false);
            }
        }

        private void BTN_SaveToFlash_Click(object sender, RoutedEventArgs e)
        {
            // Only the "Save" request is sent, so pending edits are not written by this and the
            // user is warned first. The page stays disabled until _SendSave ends or fails.
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(ToolNameL, CommonStrings.NotSavedToFlash, EDialogTheme.Info, QualaTix.Local.OK, QualaTix.Local.Cancel))
            {
                return;
            }

            EnableThis(false);
            _SendSave.SendMessage("A", "Save");
        }

        internal void ConfigureTable()
        {
            // Rebuilds from the encoder settings, asking first only when grid cells hold unapplied
            // edits; resetRangeFrom lets a modified structure reset the ranges.
            if (!_UiTableDataChanged || ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Feedback_ErrMap_ConfiguringTableDiscardChanges, EDialogTheme.Info, QualaTix.Local.Discard, QualaTix.Local.Cancel))
            {
                BuildTable(isInit3d: true, needValidate: true, resetRangeFrom: true);
            }
        }

        /// <summary>
        /// Moves the visible window one page along one encoder. Example: a gap of 100 and maxUiSize
        /// 14 give an offset of 1400; going back from RangeFrom 500 clamps to 0, and going forward
        /// is capped at TableLength × PositionGap.
        /// </summary>
        private void FlipRange(EncRangeViewModel vm, Encoder encoder, int maxUiSize, int direction)
        {
            if (_UiTableDataChanged && !ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Feedback_ErrMap_ConfiguringTableDiscardChanges, EDialogTheme.Info, QualaTix.Local.Discard, QualaTix.Local.Cancel))
            {
                return;
            }

            long offset = maxUiSize * encoder.PositionGap;

            if (direction < 0)
            {
                vm.RangeFrom = (int)Math.Max(vm.RangeFrom - offset, 0);
            }
            else
            {
                vm.RangeFrom = (int)Math.Min(vm.RangeFrom + offset, encoder.TableLength * encoder.PositionGap);
            }

            BuildTable(isInit3d: true, needValidate: true, resetRangeFrom: true);
        }

        /// <summary>
        /// Only enabled encoders with Invert checked are reversed, and selecting none raises an
        /// error. The structure check skips ranges, and disabled encoders count as length 1, so the
        /// core sees a 1D or 2D shape.
        /// </summary>
        internal void InvertEncoders()
        {
            try
            {
                bool Enc1 = EncVM.Enc_1.Enabled && EncVM.Enc_1.InvertChecked;
                bool Enc2 = EncVM.Enc_2.Enabled && EncVM.Enc_2.InvertChecked;
                bool Enc3 = EncVM.Enc_3.Enabled && EncVM.Enc_3.InvertChecked;

                if (!(Enc1 || Enc2 || Enc3))
                {
                    throw new ArgumentException(QualaTix.Local.Feedback_ErrMap_SelectEncodersToReverse);
                }

                if (!IsCanModifyCoreTable())
                {
                    return;
                }

                TryValidateTableStructure(validateRanges: false);

                this._TableCore.Invert(this.SITB_MapStartIndex.Value - 1, _Encoders[0].TableLength, EncVM.Enc_2.Enabled ? _Encoders[1].TableLength : 1, EncVM.Enc_3.Enabled ? _Encoders[2].TableLength : 1, Enc1, Enc2, Enc3);
                RefreshTableFromCore();
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Format(QualaTix.Local.Feedback_ErrMap_ErrorReversingTableValues, e.Message));
            }
        }
        
        /// <summary>
        /// Runs _TableCore.Negate over the whole table shape, with disabled encoders counted as
        /// length 1, then rebuilds the grid from the core.
        /// </summary>
        internal void NegateTable()
        {
            if (!IsCanModifyCoreTable())
            {
                return;
            }

            this._TableCore.Negate(this.SITB_MapStartIndex.Value - 1, _Encoders[0].TableLength, this.EncVM.Enc_2.Enabled ? _Encoders[1].TableLength : 1, this.EncVM.Enc_3.Enabled ? _Encoders[2].TableLength : 1);
            RefreshTableFromCore();
        }
        
        /// <summary>
        /// Runs _TableCore.SetToZero over the whole table shape, with disabled encoders counted as
        /// length 1, then rebuilds the grid from the core.
        /// </summary>
        internal void ClearTable()
        {
            if (!IsCanModifyCoreTable())
            {
                return;
            }

            this._TableCore.SetToZero(this.SITB_MapStartIndex.Value - 1, _Encoders[0].TableLength, this.EncVM.Enc_2.Enabled ? _Encoders[1].TableLength : 1, this.EncVM.Enc_3.Enabled ? _Encoders[2].TableLength : 1);
            RefreshTableFromCore();
        }

        /// <summary>
        /// The rebuild reads the new core values, and then every cell is marked changed so the grid
        /// shows them as edited.
        /// </summary>
        private void RefreshTableFromCore()
        {
            BuildTable(isInit3d: false, needValidate: false, resetRangeFrom: false);
            this.GT_Table.SetAllAsChanged();
        }

        private void BTN_LoadFromFile_Click(object sender, RoutedEventArgs e)
        {
            // Pending changes are discarded only after confirmation, and an empty path means the
            // file dialog was cancelled.
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Confirm_LossOfChanges, EDialogTheme.Info, QualaTix.Local.Yes, QualaTix.Local.Cancel))
            {
                return;
            }

            string path = GeneralServices.BrowseDlgHelper.GetFileOpen(Filter, "ErrorMapping_SavingFile_StartDirectory");

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            try
            {
                string csvData;

                // The extension is compared case-insensitively; anything other than .xml goes to
                // the CSV handler. The encoders, map type combo and start index box are passed to
                // the handler along with the path.
                if (Path.GetExtension(path).ToLower() == ".xml")
                {
                    csvData = XmlFileHandler.ReadFromFile(path, this._Encoders, CBOX_MapType, this.SITB_MapStartIndex);
                }
                else
                {
                    csvData = CsvFileHandler.ReadFromFile(path, this._Encoders, CBOX_MapType, this.SITB_MapStartIndex);

                    // When the CSV handler returns null, the file's raw text is used as the value
                    // list instead.
                    if (csvData == null)
                    {
                        csvData = File.ReadAllText(path);
                    }
                }

                // Parse failures in TrySetCSV_Data, such as an entry that is not an integer, land
                // in the catch below as the load-failed message.
                TrySetCSV_Data(csvData, "Loaded");
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Format(QualaTix.Local.Feedback_ErrMap_FailedLoadingFile, ex.Message));
            }
        }

        private void BTN_PasteTableData_Click(object sender, RoutedEventArgs e)
        {
            // Needs a page with no pending changes and, when ranges are needed, the user's
            // confirmation before core values are overwritten from the clipboard.
            if (!IsCanModifyCoreTable())
            {
                return;
            }

            try
            {
                string clipboardText = System.Windows.Clipboard.GetText();
                TrySetCSV_Data(clipboardText, "Pasted");
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Format(QualaTix.Local.Feedback_ErrMap_FailedPastingData, ex.Message));
            }
        }

        private void BTN_CopyToCB_Click(object sender, RoutedEventArgs e)
        {
            // Copies every value of the current table shape, comma-separated, from the start
            // index; the count in the history message comes from GetTableLength.
            if (!IsCanCopyOrSave("copied"))
            {
                return;
            }

            StringBuilder data = GetTableCSV_Data();
            System.Windows.Clipboard.SetData(System.Windows.DataFormats.Text, data.ToString());
            ModalDialogHandler.Instance.AddToHistory(ToolNameL, QualaTix.Local.Format(QualaTix.Local.Info_ValuesCopiedToClipboard, this.GetTableLength()), EDialogTheme.Success);
        }

        private void BTN_SaveToFile_Click(object sender, RoutedEventArgs e)
        {
            if (!IsCanCopyOrSave("saved"))
            {
                return;
            }

            string path = GeneralServices.BrowseDlgHelper.GetFileSave(Filter, "ErrorMapping_SavingFile_StartDirectory");

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            try
            {
                // XML output embeds the comma-joined values, while the CSV handler reads
                // _TableCore itself.
                if (Path.GetExtension(path).ToLower() == ".xml")
                {
                    StringBuilder sbData = GetTableCSV_Data();
                    XmlFileHandler.SaveToFile(path, this.SITB_MapStartIndex.Value.ToString(), this.CBOX_MapType.SelectedIndex.ToString(), this._Encoders, sbData.ToString());
                }
                else
                {
                    CsvFileHandler.SaveToFile(path, this.CBOX_MapType.SelectedIndex.ToString(), this.SITB_MapStartIndex.Value, this._Encoders, this.NumOfEnc, _TableCore);
                }
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Format(QualaTix.Local.Feedback_ErrMap_FailedSavingFile, ex.Message));
            }
        }

        private void BTN_Preview_Click(object sender, RoutedEventArgs e)
        {
            // The preview is generated from _TableCore, so it is refused while the core or the
            // grid holds unapplied edits.
            if (this._TableCore.DataChanged || _UiTableDataChanged)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Feedback_ErrMap_PreviewDataMismatch);
                return;
            }

            try
            {
                TryValidateTableStructure(false);
                HtmlPreviewGenerator.GenerateAndOpen(NumOfEnc, _Encoders, _TableCore, this.SITB_MapStartIndex.Value);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, ex.Message);
            }
        }

        /// <summary>
        /// Example: two encoders with lengths 3 and 4 give 12 values read from the start index and
        /// joined as v0,v1,…,v11 with no trailing comma.
        /// </summary>
        private StringBuilder GetTableCSV_Data()
        {
            int len = GetTableLength();
            List<TableValue> values = this._TableCore.GetValuesRange(this.SITB_MapStartIndex.Value, len);
            StringBuilder ret = new StringBuilder();

            for (int i = 0; i < values.Count; i++)
            {
                ret.Append(values[i].Value);

                if (i < values.Count - 1)
                {
                    ret.Append(',');
                }
            }

            return ret;
        }

        private void TrySetCSV_Data(string csvData, string who)
        {
            // Empty entries are dropped, so "1,,2," gives two values, and an empty result does
            // nothing. Each entry must parse as an int after trimming, or int.Parse throws to the
            // caller's catch.
            List<string> clipped = csvData.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            if (clipped.Count == 0)
            {
                return;
            }

            int enc_1_len = this.Encoder_1.TableLength;

            if (this.EncVM.NumOfEncoders == 1)
            {
                // A 1D length mismatch is allowed after confirmation; only the first min(length,
                // count) entries are written, so any extra input is ignored.
                if (enc_1_len != clipped.Count && !ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Format(QualaTix.Local.Feedback_ErrMap_DataLengthMismatch, who, this.Encoder_1.TableLength.ToDisplayIntStr()), EDialogTheme.Info, QualaTix.Local.Yes, QualaTix.Local.Cancel))
                {
                    return;
                }

                List<List<int>> data = new List<List<int>>() { new List<int>() };

                for (int i = 0; i < Math.Min(enc_1_len, clipped.Count); i++)
                {
                    data[0].Add(int.Parse(clipped[i].Trim()));
                }

                this._TableCore.SetValuesRange(this.SITB_MapStartIndex.Value, data, enc_1_len);
            }
            else
            {
                int enc_2_len = this.Encoder_2.TableLength;
                // 2D uses a single layer. Both 2D and 3D need exactly length1 × length2 × length3
                // entries, with no partial load.
                int enc_3_len = this.EncVM.NumOfEncoders == 2 ? 1 : this.Encoder_3.TableLength;

                int oneLayerLen = enc_2_len * enc_1_len;
                int lenOfAll = oneLayerLen * enc_3_len;

                if (lenOfAll != clipped.Count)
                {
                    ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Format(QualaTix.Local.Feedback_ErrMap_DataLengthMismatch, who, lenOfAll.ToDisplayIntStr()));
                    return;
                }

                for (int lay = 0; lay < enc_3_len; lay++)
                {
                    List<List<int>> data = new List<List<int>>();

                    for (int c = 0; c < enc_2_len; c++)
                    {
                        data.Add(new List<int>());

                        for (int r = 0; r < enc_1_len; r++)
                        {
                            // Input is column-major like the table. Example: lengths 3, 2 and 2
                            // give layers of 6, and entry 7 is layer 1, column 0, row 1.
                            data[c].Add(int.Parse(clipped[(lay * oneLayerLen) + (c * enc_1_len) + r].Trim()));
                        }
                    }

                    // Each layer is written at the start index plus its layer offset, as one list
                    // per second-encoder column.
                    this._TableCore.SetValuesRange((lay * oneLayerLen) + this.SITB_MapStartIndex.Value, data, enc_1_len);
                }
            }

            RefreshTableFromCore();
        }

        /// <summary>
        /// Product of the active encoders' lengths; a 3D map of 30 × 20 × 5 gives 3000.
        /// </summary>
        private int GetTableLength()
        {
            int ret = this.Encoder_1.TableLength;

            if (this.NumOfEnc > 1)
            {
                ret *= this.Encoder_2.TableLength;
            }

            if (this.NumOfEnc > 2)
            {
                ret *= this.Encoder_3.TableLength;
            }

            return ret;
        }

        private bool IsCanCopyOrSave(string what)
        {
            // Unapplied core changes block copy and save outright. Unapplied grid edits only need
            // confirmation, because the data copied or saved comes from _TableCore and not from
            // the grid.
            if (this._TableCore.DataChanged)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Feedback_ErrMap_OperationOnModifiedTable);
                return false;
            }

            if (_UiTableDataChanged && !ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Feedback_ErrMap_AllChangesLost, EDialogTheme.Info, QualaTix.Local.Yes, QualaTix.Local.Cancel))
            {
                return false;
            }

            return true;
        }

        private bool IsCanModifyCoreTable()
        {
            // Any pending change blocks the operation. When EncVM reports that a range is needed,
            // the user must confirm, and the prompt shows the affected size as length1 x length2 x
            // length3 = total items, or just length1 items for one encoder.
            if (IsDataChanged())
            {
                ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Feedback_ErrMap_OperationOnModifiedTable);
                return false;
            }

            if (!EncVM.Enc_Any_NeedRange)
            {
                return true;
            }

            string affectLen = this.Encoder_1.TableLength.ToString();

            if (EncVM.Enc_2.Enabled)
            {
                int total = this.Encoder_1.TableLength * this.Encoder_2.TableLength;
                affectLen += $" x {this.Encoder_2.TableLength}";

                if (EncVM.Enc_3.Enabled)
                {
                    affectLen += $" x {this.Encoder_3.TableLength}";
                    total *= Encoder_3.TableLength;
                }

                affectLen += $" = {total.ToDisplayIntStr()}";
            }

            affectLen += " items";
            return ModalDialogHandler.Instance.Show(ToolNameL, QualaTix.Local.Format(QualaTix.Local.Feedback_ErrMap_AffectEntireTable, affectLen), EDialogTheme.Info, QualaTix.Local.Yes, QualaTix.Local.Cancel);
        }

        /// <summary>
        /// Always checks the start index and each encoder. With validateRanges it also checks the
        /// range view and that the table fits in _TableCore: with TotalLen 1000, a 10x50 table of
        /// 500 values fits from start index 501 (ending at 1000) but not from 502.
        /// </summary>
        private void TryValidateTableStructure(bool validateRanges)
        {
            if (!SITB_MapStartIndex.IsValid)
            {
                throw new ArgumentException(QualaTix.Local.Feedback_ErrMap_InvalidStartIndex);
            }

            foreach (Encoder encoder in _Encoders)
            {
                encoder.TryValidate();
            }

            if (!validateRanges)
            {
                return;
            }

            CTRL_EncRangeView.TryValidate(EncVM.NumOfEncoders);

            int tableLen = Encoder_1.TableLength;
            // Builds text such as "30x20x5 = " for the error message; with one encoder it stays
            // empty.
            string description = "";

            if (EncVM.NumOfEncoders > 1)
            {
                tableLen *= Encoder_2.TableLength;
                description += $"{Encoder_1.TableLength}x{Encoder_2.TableLength}";
            }

            if (EncVM.NumOfEncoders > 2)
            {
                tableLen *= Encoder_3.TableLength;
                description += $"x{Encoder_3.TableLength}";
            }

            if (!string.IsNullOrEmpty(description))
            {
                description += " = ";
            }

            if ((SITB_MapStartIndex.Value + tableLen - 1) > _TableCore.TotalLen)
            {
                string andMore = _TableCore.NumOfTables > 1 ? ", MapTableB[],.. combined arrays" : " array";
                throw new ArgumentException(QualaTix.Local.Format(QualaTix.Local.Feedback_ErrMap_ControllerSupportLimit, _TableCore.TotalLen.ToDisplayIntStr(), andMore, description, tableLen.ToDisplayIntStr(), SITB_MapStartIndex.Value.ToDisplayIntStr()));
            }
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher. Clearing the flag also clears the grid's
        /// change marks.
        /// </summary>
        private void SetTableStructureChanged(bool isChanged)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                EncVM.TableStructModified = isChanged;

                if (!isChanged)
                {
                    GT_Table.ClearChangedStatus();
                }
            }));
        }

        /// <summary>
        /// Any service error ends an upload and re-enables the page; nothing else is rolled back.
        /// </summary>
        private void OnError(object sender, SimpleEvent_EventArgs e)
        {
            _Uploading = false;
            EnableThis(true);
        }

        /// <summary>
        /// Called from service callbacks as well as from UI handlers, so the change goes through
        /// the dispatcher.
        /// </summary>
        private void EnableThis(bool enable)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = enable;
            }));
        }

        /// <summary>
        /// Item index equals encoder count: none, 1D, 2D, then 3D only when the MapType MaxValue
        /// exceeds 2, and the unknown item always last. If the controller has no MapType message,
        /// the combo stays empty.
        /// </summary>
        private void InitMapTypeCombo()
        {
            CBOX_MapType.Items.Clear();
            MessageData data = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("MapType");

            if (data == null)
            {
                return;
            }

            CBOX_MapType.Items.Add(new ComboBoxItem { Content = QualaTix.Local.Feedback_ErrMap_NoErrorMap });
            CBOX_MapType.Items.Add(new ComboBoxItem { Content = QualaTix.Local.Feedback_ErrMap_1DErrorMap });
            CBOX_MapType.Items.Add(new ComboBoxItem { Content = QualaTix.Local.Feedback_ErrMap_2DErrorMap });

            if (data.MaxValue > 2)
            {
                CBOX_MapType.Items.Add(new ComboBoxItem { Content = QualaTix.Local.Feedback_ErrMap_3DErrorMap });
            }

            CBOX_MapType.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });
        }

        /// <summary>
        /// Fills the layer combo with up to 21 third-encoder positions starting at RangeFrom.
        /// Example: TableLength 10 and start index 2 give numOf = min(20, 7) = 7, so eight entries
        /// run from RangeFrom to RangeFrom plus seven gaps. Each Tag holds its position as a long,
        /// which BuildTable reads back.
        /// </summary>
        private void Init3dLayerCombo()
        {
            if (NumOfEnc != 3)
                return;

            int start_idx = Encoder_3.ClosestIdxByEncRange(EncVM.Enc_3.RangeFrom, EncVM.Enc_3);
            long endIdx = EncVM.Enc_3.RangeFrom;
            int numOf = Math.Min(20, Encoder_3.TableLength - start_idx - 1);
            long rangeTo = endIdx + (numOf * Encoder_3.PositionGap);
            _Init3d = true; // prevent call build table when item added

            this.CTRL_EncRangeView.CBOX_3D_Layer.Items.Clear();

            while (endIdx <= rangeTo)
            {
                this.CTRL_EncRangeView.CBOX_3D_Layer.Items.Add(new ComboBoxItem { Content = endIdx.ToDisplayLongStr(), Tag = endIdx });
                endIdx += Encoder_3.PositionGap;
            }

            // Selecting the first entry gives BuildTable a layer to read before the user chooses
            // one.
            this.CTRL_EncRangeView.CBOX_3D_Layer.SelectedIndex = 0;
            _Init3d = false;
        }
    }
}
