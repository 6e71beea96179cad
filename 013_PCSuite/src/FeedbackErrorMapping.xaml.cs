/*
 * Edits one axis's feedback error-mapping table. It reads the controller in three chained stages,
 * each started by the previous stage's completion event: the map type and start index through a
 * DataControlsSync, then the definitions of the active encoders, then the table values. Apply
 * writes the same three stages in the same order, with the table written at the chosen start
 * index. The map-type combo's selected index is the encoder count, and it decides which encoder
 * panels, invert boxes and 3D layer list are used. The flags _IsUploadingMain, _IsCanExitTool,
 * _TableStructureChanged and _MapIdxChanged are shared by the handlers. They hold back side
 * effects during a read and decide whether the page reports unsaved changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using FeedbackLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using MsgToControlArgs = GeneralComms.MsgToControlArgs;

namespace PCSuite
{
    public partial class FeedbackErrorMapping : IMainTool
    {
        /// <summary>
        /// Used as the title of every dialog here and as the name given to the DataControlsSync.
        /// </summary>
        public static string ToolNameL => ErrorMapping_Table.ToolNameL;

        /// <summary>
        /// Reader and writer for the encoder-definition commands, run only after the main
        /// parameters finish; their OnDone passes an error string that is empty on success.
        /// </summary>
        private readonly DataControlsUL _EncodersDataControlsUL = new DataControlsUL();
        private readonly DataControlsDL _EncodersDataControlsDL = new DataControlsDL();
        private readonly APISendWrapper _SaveSOM = new APISendWrapper(true);
        /// <summary>
        /// False while a transfer is running, or after encoder definitions were edited and not yet
        /// written; IsDataChanged treats false as unsaved changes.
        /// </summary>
        private bool _IsCanExitTool = true;
        /// <summary>
        /// Counts toward IsDataChanged; reset after every main read or write and on disconnect.
        /// </summary>
        private bool _MapIdxChanged;

        /// <summary>
        /// Equals the map-type combo's selected index, with 0 meaning no table; compared against 1,
        /// 2 and 3 throughout.
        /// </summary>
        private int _NumOfEncoders;
        /// <summary>
        /// Set for the whole read chain until the table read ends or an error arrives; while set,
        /// selection changes and encoder edits start no reads of their own.
        /// </summary>
        private bool _IsUploadingMain;
        /// <summary>
        /// Set when the encoder count or an encoder definition changes; Apply, Invert and Negate
        /// are refused until the table is rebuilt.
        /// </summary>
        private bool _TableStructureChanged;
        private readonly List<MsgToControlArgs> _Commands;
        private readonly DataControlsSync _DataControlsSync;
        /// <summary>
        /// Index i holds encoder i+1, so the test "i &lt; _NumOfEncoders" picks out the active
        /// encoders.
        /// </summary>
        private readonly List<ErrorMapping_EncoderData> _EncodersDataList;
        private string _Axis;
        private const string TableChangesLostStr = "All table changes will be lost.\nContinue?";
        private const string RefreshTableStr = "The map table length as defined in the encoders data, does not match the actual table\nPlease refresh the table.";
        /// <summary>
        /// Two filter entries; load and save choose the format from the chosen file's extension,
        /// not from the filter.
        /// </summary>
        private const string Filter = "XML file|*.xml|Table only|*.txt";

        public FeedbackErrorMapping()
        {
            InitializeComponent();
            // Stays disabled until the first read chain ends in TableUploadEndedEventHandler.
            IsEnabled = false;

            _EncodersDataList = new List<ErrorMapping_EncoderData>
            {
                FDBK_EncoderData_1, FDBK_EncoderData_2, FDBK_EncoderData_3
            };

            // Starts with the table UI hidden and the encoder count at zero.
            SetNoTable();

            // The callback clears _IsCanExitTool, which only TableUploadEndedEventHandler (after a
            // full read) or TableDataDownloadEndedEventHandler sets back.
            _DataControlsSync = new DataControlsSync(ToolNameL, () =>
            {
                _IsCanExitTool = false; //Make sure no exit is triggered while uploading
            });
            _DataControlsSync.UploadEndedEvent += MainUploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += MainDownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            _EncodersDataControlsUL.OnDone += EncodersUploadEndedEventHandler;
            _EncodersDataControlsDL.OnDone += EncodersDownloadEndedEventHandler;

            _SaveSOM.ErrorEvent += ErrorEventHandler;
            // Re-enables the page once the save-to-flash message ends; the change is marshalled to
            // the UI thread through the Dispatcher.
            _SaveSOM.ServiceEndedEvent += (sender, args) => Dispatcher.Invoke(() => { IsEnabled = true; });

            FDBK_Tables.UploadEndedEvent += TableUploadEndedEventHandler;
            FDBK_Tables.DownloadEndedEvent += TableDataDownloadEndedEventHandler;
            FDBK_Tables.ErrorEvent += ErrorEventHandler;

            FDBK_EasyTableFilling.EasyFillPressedEvent += FillSelectedTableRangePressedEventHandler;

            // Editing any encoder definition marks the table as needing a rebuild.
            foreach (var encoderData in _EncodersDataList)
                encoderData.DataChangedEvent += SetRefreshButtonToRed;

            // Main bindings: the map-type mnemonic to the combo and the start-index mnemonic to
            // its text box.
            _Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("MapType", CBOX_MappingType, null),
                new MsgToControlArgs("MapStartIndex", SITB_StartIndexInMapTable, null)
            };
        }

        public void Connect(string axis)
        {
            // The three-encoder option is enabled only when MAPTYPE's maximum is exactly 3.
            var mapType = CommAPIWrapper.MessagesContainer.MnemonicToData["MAPTYPE"];
            CBOX_ITEM_3D.IsEnabled = mapType.MaxValue == 3;

            foreach (var encoderData in _EncodersDataList)
                encoderData.InitLists();

            // Bindings must be set before AxisChanged starts the read that uses them.
            _DataControlsSync.InitCommands(_Commands, null);

            AxisChanged(axis);
        }

        public void Disconnect()
        {
            // Keeps the easy-fill entries before the controls are cleared, then resets the flags
            // so the page reads as unchanged.
            FDBK_EasyTableFilling.SetValuesToSettings();

            _DataControlsSync.ClearControls();
            IsEnabled = false;
            _IsCanExitTool = true;
            _MapIdxChanged = false;
        }

        public bool IsCanExitPage()
        {
            // Returns true at once when nothing changed; otherwise the answer to the dialog
            // decides.
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(ToolNameL, "Are you sure you wish to lose your changes?", EDialogTheme.Standard, "Yes", "No");
        }

        public bool IsDataChanged()
        {
            // True during a transfer, after unwritten encoder edits, or when table cells were
            // edited.
            return !_IsCanExitTool || _MapIdxChanged || FDBK_Tables.IsDataChanged;
        }
        public bool IsAllowedConnected() { return true; }

        public bool DoShowCommunicationCombo() { return true; }
        public bool DoShowGeneralButtons() { return true; }
        public bool DoShowAxisCombo() { return true; }

        public void AxisChanged(string axis)
        {
            _Axis = axis;

            // Any axis change rereads everything for the new axis.
            StartUploadingData();
        }

        public void ViewChanged(string newView)
        { }

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(ToolNameL, "All changes will be lost.\nContinue?", EDialogTheme.Standard, "Yes", "Cancel"))
                return;

            StartUploadingData();
        }

        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            // A start index of 0 is refused before anything is written.
            if (SITB_StartIndexInMapTable.Value == 0)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "The value of Start index in map table can't be 0");
                return;
            }

            // The table grid no longer matches the encoder definitions, so it must be rebuilt
            // before writing.
            if (_TableStructureChanged)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, RefreshTableStr);
                return;
            }

            StartDownloading();
        }

        private void BTN_SaveToFlash_Click(object sender, RoutedEventArgs e)
        {
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(LABLE_PageName.Content as string, "Some changes were not downloaded to the controller.\nTo save anyway, press OK\nTo cancel press Cancel", EDialogTheme.Standard, "OK", "Cancel"))
                return;

            // Stays disabled until _SaveSOM raises ServiceEndedEvent or ErrorEvent.
            IsEnabled = false;
            _SaveSOM.SendMessage("A", "Save");
        }

        private void CBOX_MappingType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A combo holding a single entry offers no table.
            if (CBOX_MappingType.Items.Count == 1)
            {
                SetNoTable();
                return;
            }
            // The previous count decides which encoders are newly shown and need reading.
            var lastMappingIdx = _NumOfEncoders;

            _NumOfEncoders = CBOX_MappingType.SelectedIndex;
            // Both the first and the last entry mean no table.
            if (_NumOfEncoders <= 0 || _NumOfEncoders == CBOX_MappingType.Items.Count - 1)
            {
                SetNoTable();
                return;
            }

            SP_InvertEnc.Visibility = Visibility.Visible;
            CHECKB_InvertEnc_2.Visibility = _NumOfEncoders > 1 ? Visibility.Visible : Visibility.Collapsed;
            CHECKB_InvertEnc_3.Visibility = _NumOfEncoders > 2 ? Visibility.Visible : Visibility.Collapsed;
            CANVAS_Buttons.Visibility = Visibility.Visible;

            FDBK_EasyTableFilling.NumOfEncoders = _NumOfEncoders;

            LABLE_TableHeader.Text = _NumOfEncoders == 1 ? "Axis Position Correction [counts]" : "Axis Position Correction [counts] = FunctionTable(First encoder readings [counts], Second encoder readings [counts])";
            FDBK_Tables.Visibility = Visibility.Visible;

            for (var i = 0; i < _EncodersDataList.Count; i++)
                _EncodersDataList[i].Visibility = i < _NumOfEncoders ? Visibility.Visible : Visibility.Collapsed;

            // During the main read the chain reads the encoders and the table itself, so the steps
            // below are skipped.
            if (_IsUploadingMain)
                return;

            // Only encoders that just became visible are read: going from 1 to 3 matches (3, 1)
            // and reads encoders 2 and 3. A drop in count, or no change, matches no branch and
            // reads nothing.
            if (_NumOfEncoders == 1 && lastMappingIdx == 0)
                UploadEncoders(true, false, false);
            else if (_NumOfEncoders == 2 && lastMappingIdx == 0)
                UploadEncoders(true, true, false);
            else if (_NumOfEncoders == 2 && lastMappingIdx == 1)
                UploadEncoders(false, true, false);
            else if (_NumOfEncoders == 3 && lastMappingIdx == 0)
                UploadEncoders(true, true, true);
            else if (_NumOfEncoders == 3 && lastMappingIdx == 1)
                UploadEncoders(false, true, true);
            else if (_NumOfEncoders == 3 && lastMappingIdx == 2)
                UploadEncoders(false, false, true);

            // The grid is rebuilt for the new count without reading, and is marked as needing
            // refresh.
            BTN_RefreshTable.Background = Commons.CLR_RedDark;
            _TableStructureChanged = true;
            RefreshTable(false);
        }

        private void CBOX_3D_Layer_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The layer index chooses which layer of the three-encoder table is shown.
            FDBK_Tables.SetTableToDisplay(CBOX_3D_Layer.SelectedIndex);
        }

        private void BTN_ClearTable_Click(object sender, RoutedEventArgs e)
        {
            // The confirmation is asked only when table cells were edited.
            if (!FDBK_Tables.IsDataChanged || ModalDialogHandler.Instance.Show(ToolNameL, TableChangesLostStr, EDialogTheme.Standard, "Yes", "Cancel"))
                FDBK_Tables.SetAllTablesTextsToZero();
        }

        private void BTN_LoadFromFile_Click(object sender, RoutedEventArgs e)
        {
            if (IsDataChanged())
            {
                var res = ModalDialogHandler.Instance.Show(ToolNameL, "All changes will be lost.\nContinue?", EDialogTheme.Standard, "Yes", "Cancel");
                if (!res)
                    return;
            }

            var filePath = BrowseDlgHelper.GetFileOpen(Filter, "ErrorMapping_SavingFile_StartDirectory");
            if (string.IsNullOrEmpty(filePath))
                return;

            var extension = Path.GetExtension(filePath).ToLower();
            if (extension == ".xml")
            {
                // The XML reader also fills the encoder panels, mapping type, easy-fill entries
                // and start index, and returns the table text; an empty result means failure.
                var strTableData = ErrorMapping_XmlFileHandler.ReadFromFile(filePath, _EncodersDataList, CBOX_MappingType, FDBK_EasyTableFilling, SITB_StartIndexInMapTable);
                if (!string.IsNullOrEmpty(strTableData))
                {
                    // Rebuilds the grid from the encoder definitions just loaded before the values
                    // are placed in it.
                    RefreshTable(false);
                    FDBK_Tables.PopulateTable(strTableData);
                }
                else
                {
                    ModalDialogHandler.Instance.Show(ToolNameL, "Failed loading Error Map XML file.");
                    return;
                }
            }
            else if (extension == ".txt")
            {
                string strToFile;
                try
                {
                    using (var reader = new StreamReader(filePath))
                        strToFile = reader.ReadToEnd();
                }
                catch (Exception ex)
                {
                    ModalDialogHandler.Instance.Show(ToolNameL, "Failed loading Error Map Table file: " + ex.Message);
                    return;
                }
                // Plain text fills the current grid as it stands.
                FDBK_Tables.PopulateTable(strToFile);
            }

            // Marks the table as matching the encoder definitions, so Apply, Invert and Negate are
            // allowed again.
            SetRefreshButtonToNormal();
        }

        private void BTN_SaveToFile_Click(object sender, RoutedEventArgs e)
        {
            var filePath = BrowseDlgHelper.GetFileSave(Filter, "ErrorMapping_SavingFile_StartDirectory");
            if (string.IsNullOrEmpty(filePath))
                return;

            var extension = Path.GetExtension(filePath).ToLower();
            // The table is flattened by row, then column, then layer, and written the same way for
            // both formats.
            var outputStr = FDBK_Tables.GetFlatMapTable_RowColumnLayer();
            if (extension == ".xml")
            {
                // XML also stores the start index, the mapping-type text, the encoder definitions
                // and the easy-fill entries.
                ErrorMapping_XmlFileHandler.SaveToFile(filePath, SITB_StartIndexInMapTable.Text, CBOX_MappingType.Text, _EncodersDataList, outputStr, FDBK_EasyTableFilling);
            }
            else if (extension == ".txt")
            {
                try
                {
                    using (var writer = new StreamWriter(filePath))
                        writer.Write(outputStr);
                }
                catch (Exception ex)
                {
                    ModalDialogHandler.Instance.Show(ToolNameL, "Failed saving Error Map Table file: " + ex.Message);
                }
            }
        }

        private void BTN_PasteEXCEL_Click(object sender, RoutedEventArgs e)
        {
            if (FDBK_Tables.IsDataChanged && !ModalDialogHandler.Instance.Show(ToolNameL, TableChangesLostStr, EDialogTheme.Standard, "Yes", "Cancel"))
                return;

            FDBK_Tables.PasteFromEXCEL();
        }

        private void BTN_RefreshTable_Click(object sender, RoutedEventArgs e)
        {
            // Every active encoder needs a nonzero table length and position gap.
            if (!IsDefinedTableValid())
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "The defined table parameters are invalid.");
                return;
            }

            if (FDBK_Tables.IsDataChanged && !ModalDialogHandler.Instance.Show(ToolNameL, TableChangesLostStr, EDialogTheme.Standard, "Yes", "Cancel"))
                return;

            // Rebuilds and then reads the table from the controller.
            RefreshTable();
        }

        private void BTN_NegateTable_OnClick(object sender, RoutedEventArgs e)
        {
            if (IsCanInvertOrNegate())
                FDBK_Tables.NegateAllTablesValues();
        }

        private void BTN_InvertEncoders_OnClick(object sender, RoutedEventArgs e)
        {
            // Encoders 2 and 3 are forced to false when they are not active, so ticks left on
            // hidden boxes have no effect.
            if (IsCanInvertOrNegate())
                FDBK_Tables.InvertTables(CHECKB_InvertEnc_1.IsChecked == true, _NumOfEncoders > 1 && CHECKB_InvertEnc_2.IsChecked == true, _NumOfEncoders > 2 && CHECKB_InvertEnc_3.IsChecked == true);
        }

        /// <summary>
        /// The read chain: main sync, then MainUploadEndedEventHandler, then UploadEncoders for
        /// all, then EncodersUploadEndedEventHandler, then RefreshTable reading the table, then
        /// TableUploadEndedEventHandler.
        /// </summary>
        private void StartUploadingData()
        {
            IsEnabled = false;
            _IsUploadingMain = true;
            _DataControlsSync.StartUploading(_Axis);
        }

        private void MainUploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _MapIdxChanged = false;
            // Asks for all three, but UploadEncoders keeps only the first _NumOfEncoders.
            UploadEncoders(true, true, true);
        }

        private void EncodersUploadEndedEventHandler(string err)
        {
            // A failure is passed to ErrorEventHandler, which ends the chain and re-enables the
            // page.
            if (!string.IsNullOrEmpty(err))
            {
                ErrorEventHandler(this, new SimpleEvent_EventArgs(err));
                return;
            }

            // Only the full read chain goes on to read the table; reads started by a selection
            // change stop here.
            if (_IsUploadingMain)
                RefreshTable();
        }

        private void TableUploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                SetRefreshButtonToNormal();
                IsEnabled = true;
            });

            // _IsCanExitTool is restored only after a full read; after a table-only refresh it
            // stays false, so pending encoder edits still count until they are written.
            if (_IsUploadingMain)
                _IsCanExitTool = true;

            _IsUploadingMain = false;
        }

        /// <summary>
        /// Commands are gathered in encoder order and sent as one batch; each flag also needs the
        /// encoder to be active. Resetting the foreground marks each panel as read.
        /// </summary>
        private void UploadEncoders(bool refresh_1, bool refresh_2, bool refresh_3)
        {
            var commands = new List<MsgToControlArgs>();
            if (refresh_1 && _NumOfEncoders > 0)
            {
                FDBK_EncoderData_1.SetNormalForeground();
                commands.AddRange(FDBK_EncoderData_1.Commands);
            }
            if (refresh_2 && _NumOfEncoders > 1)
            {
                FDBK_EncoderData_2.SetNormalForeground();
                commands.AddRange(FDBK_EncoderData_2.Commands);
            }
            if (refresh_3 && _NumOfEncoders > 2)
            {
                FDBK_EncoderData_3.SetNormalForeground();
                commands.AddRange(FDBK_EncoderData_3.Commands);
            }

            _EncodersDataControlsUL.StartUploading(commands, _Axis);
        }

        /// <summary>
        /// The write chain: main sync, then MainDownloadEndedEventHandler writes the active
        /// encoders, then EncodersDownloadEndedEventHandler writes the table, then
        /// TableDataDownloadEndedEventHandler re-enables the page.
        /// </summary>
        private void StartDownloading()
        {
            IsEnabled = false;
            _DataControlsSync.StartDownloading(_Axis, false);
        }

        private void MainDownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _MapIdxChanged = false;
            var commands = new List<MsgToControlArgs>();
            for (var i = 0; i < _EncodersDataList.Count; i++)
                if (i < _NumOfEncoders)
                    commands.AddRange(_EncodersDataList[i].Commands);
            _EncodersDataControlsDL.StartDownloading(commands, _Axis, false);
        }

        private void EncodersDownloadEndedEventHandler(string err)
        {
            if (!string.IsNullOrEmpty(err))
            {
                ErrorEventHandler(this, new SimpleEvent_EventArgs(err));
                return;
            }

            foreach (var encoderData in _EncodersDataList)
                encoderData.SetNormalForeground();

            var startIndex = 0;
            // The start index is read on the UI thread through the Dispatcher; the value 0 is
            // always overwritten before use.
            Dispatcher.Invoke(() => { startIndex = SITB_StartIndexInMapTable.Value; });
            FDBK_Tables.StartDownloading(startIndex);
        }

        private void TableDataDownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _IsCanExitTool = true;
            Dispatcher.Invoke(() => { IsEnabled = true; });
        }

        /// <summary>
        /// A failure in any stage ends the chain; _IsCanExitTool is not reset, so the page keeps
        /// reporting unsaved changes.
        /// </summary>
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _IsUploadingMain = false;
            Dispatcher.Invoke(() => { IsEnabled = true; });
        }

        /// <summary>
        /// Rebuilds the grid on the UI thread from the start index, the encoder count and the
        /// encoder definitions; the read, when asked for, runs afterwards with the captured index.
        /// </summary>
        private void RefreshTable(bool isUpload = true)
        {
            int startIndex = 0;

            Dispatcher.Invoke(() =>
            {
                startIndex = SITB_StartIndexInMapTable.Value;
                FDBK_Tables.InitTables(_Axis, _NumOfEncoders, startIndex, _EncodersDataList);

                if (_NumOfEncoders > 0 && _NumOfEncoders < 3)
                {
                    FDBK_Tables.SetTableToDisplay(0);
                }
                else if (_NumOfEncoders == 3)
                {
                    // For three encoders, the layer list holds encoder 3's positions:
                    // StartPosition 100, PositionGap 50 and TableLength 3 give 100, 150 and 200.
                    CBOX_3D_Layer.Items.Clear();
                    var startPos = FDBK_EncoderData_3.StartPosition;

                    for (var i = 0; i < FDBK_EncoderData_3.TableLength; i++)
                    {
                        CBOX_3D_Layer.Items.Add(startPos);
                        startPos += FDBK_EncoderData_3.PositionGap;
                    }

                    // Selecting index 0 shows layer 0 through CBOX_3D_Layer_OnSelectionChanged.
                    CBOX_3D_Layer.SelectedIndex = 0;
                }
            });

            if (isUpload)
                FDBK_Tables.StartUploading(startIndex);
        }

        private void SetNoTable()
        {
            SP_InvertEnc.Visibility = Visibility.Hidden;
            LABLE_TableHeader.Text = "";
            CANVAS_Buttons.Visibility = Visibility.Hidden;
            FDBK_Tables.Visibility = Visibility.Hidden;
            FDBK_EasyTableFilling.NumOfEncoders = 0;
            // A count of zero makes every encoder panel collapse below and leaves nothing active.
            _NumOfEncoders = 0;
            foreach (var encoderData in _EncodersDataList)
                encoderData.Visibility = Visibility.Collapsed;

            // During the main read the chain rebuilds the table itself later.
            if (!_IsUploadingMain)
                RefreshTable();
        }

        private void FillSelectedTableRangePressedEventHandler()
        {
            int val, first_start, first_end;
            var second_start = 0;
            var second_end = 0;
            var third_start = 0;
            var third_end = 0;
            try
            {
                // A parse failure throws and is caught below, which ends the fill with nothing
                // changed.
                val = GeneralComms.Services.GetIntNumber(FDBK_EasyTableFilling.ValueToFill, "Value to fill", true, false);
                first_start = GeneralComms.Services.GetIntNumber(FDBK_EasyTableFilling.FirstEncoderStart, "First encoder start", true, false);
                first_end = GeneralComms.Services.GetIntNumber(FDBK_EasyTableFilling.FirstEncoderEnd, "First encoder end", true, false);
                if (!IsFastFillRangeValid(first_start, first_end, "first"))
                    return;

                // With a single encoder the second range stays 0 to 0.
                if (_NumOfEncoders > 1)
                {
                    second_start = GeneralComms.Services.GetIntNumber(FDBK_EasyTableFilling.SecondEncoderStart, "Second encoder start", true, false);
                    second_end = GeneralComms.Services.GetIntNumber(FDBK_EasyTableFilling.SecondEncoderEnd, "Second encoder end", true, false);
                    if (!IsFastFillRangeValid(second_start, second_end, "second"))
                        return;
                }

                if (_NumOfEncoders > 2)
                {
                    third_start = GeneralComms.Services.GetIntNumber(FDBK_EasyTableFilling.ThirdEncoderStart, "Third encoder start", true, false);
                    third_end = GeneralComms.Services.GetIntNumber(FDBK_EasyTableFilling.ThirdEncoderEnd, "Third encoder end", true, false);
                    if (!IsFastFillRangeValid(third_start, third_end, "third"))
                        return;
                }
            }
            catch
            {
                return;
            }

            // With one or two encoders only layer 0 exists.
            if (_NumOfEncoders < 3)
            {
                FDBK_Tables.SetTextToRange(0, first_start, first_end, second_start, second_end, val);
                return;
            }

            var layers = CBOX_3D_Layer.Items.Cast<int>().ToList();
            if (layers.Count == 0)
                return;

            // The third range is compared with layer positions, not indices, and is refused only
            // when it lies wholly outside the first and last layer.
            if (third_start > layers[layers.Count - 1] || third_end < layers[0])
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "The range of the third encoder is invalid.");
                return;
            }

            // With layers 100, 150 and 200 and a range of 120 to 180, only layer index 1 (150) is
            // filled.
            for (var i = 0; i < layers.Count; i++)
                if (layers[i] >= third_start && layers[i] <= third_end)
                    FDBK_Tables.SetTextToRange(i, first_start, first_end, second_start, second_end, val);
        }

        private bool IsFastFillRangeValid(int start, int end, string errStr)
        {
            // An equal start and end is accepted and fills a single point.
            if (start <= end)
                return true;

            ModalDialogHandler.Instance.Show(ToolNameL, "The range of the " + errStr + " encoder is invalid.");
            return false;
        }

        private bool IsDefinedTableValid()
        {
            // Only active encoders are checked, so with zero encoders the table is always valid.
            for (var i = 0; i < _EncodersDataList.Count; i++)
                if (i < _NumOfEncoders)
                    if (_EncodersDataList[i].TableLength == 0 || _EncodersDataList[i].PositionGap == 0)
                        return false;
            return true;
        }

        private bool IsCanInvertOrNegate()
        {
            // A rebuild is required first; after that, a confirmation is asked only if table cells
            // were edited.
            if (_TableStructureChanged)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, RefreshTableStr);
                return false;
            }

            return !FDBK_Tables.IsDataChanged || ModalDialogHandler.Instance.Show(ToolNameL, TableChangesLostStr, EDialogTheme.Standard, "Yes", "Cancel");
        }

        private void SetRefreshButtonToRed()
        {
            // Edits that arrive while the full read runs don't mark the table.
            if (_IsUploadingMain)
                return;

            _IsCanExitTool = false;
            _TableStructureChanged = true;
            BTN_RefreshTable.Background = Commons.CLR_RedDark;
        }

        private void SetRefreshButtonToNormal()
        {
            _TableStructureChanged = false;
            // The normal colour is copied from the Apply button's current background.
            BTN_RefreshTable.Background = BTN_ApplyAll.Background;
        }
    }
}
