/*
 * Loads a plant or design file into the shared "Design" graph data and saves that design back out
 * as a design file, an Excel sheet or a script file. On load, an identification file is relabelled
 * as a plant design with a "default" set. The model and lines table are then rebuilt, the six-row
 * set grid is refilled, and OnFileLoaded is raised last. Each grid row index maps to the same
 * index in GraphsHandler["Design"].ControlSets, and the handlers write choices straight back
 * there. The flags IgnoreRefreshRequest and HandleCH keep programmatic updates from triggering
 * refreshes or visibility writes.
 */
using Charter;
using DesignIdentCommon;
using DesignIdentCommon.ViewModels;
using DesignLib.ViewModels;
using GeneralServices;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;

namespace DesignLib
{
    /// <summary>
    /// Interaction logic for Design_Management.xaml
    /// </summary>
    public partial class Design_Management : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Key into GraphsHandler for Excel export and for the chart zoom, marker and rider data
        /// written into a design file; any value other than "Design" means those are borrowed from
        /// another graph.
        /// </summary>
        public string GraphParent { get; set; } = "Design";

        #region Action events
        /// <summary>
        /// Raised as the final step of LoadPlantOrDesignFile with the path, the file's chart order
        /// and its ShowModel flag.
        /// </summary>
        public Action<string, ChartsOrder, bool> OnFileLoaded { get; set; }

        /// <summary>
        /// Raised with the active row's name text when the grid is refilled, when the active row
        /// changes, and when the active row is renamed.
        /// </summary>
        public Action<string> ActiveSetNameChangedEvent { get; set; }

        /// <summary>
        /// The argument is true when the lines table selection changes and false when a set is
        /// chosen, shown, hidden or saved.
        /// </summary>
        public Action<bool> RequestRefresh { get; set; }
        #endregion

        #region Data
        /// <summary>
        /// Copied into About.TransferFunctionType on the Excel and design-file save paths.
        /// </summary>
        public string SelectedTransformFunc { private get; set; }

        /// <summary>
        /// True only while LoadPlantOrDesignFile rebuilds the model, table and grid, so the events
        /// those programmatic changes raise do not request refreshes.
        /// </summary>
        public bool IgnoreRefreshRequest { get; private set; }

        public LinesTableMngVM TableVM { get; }

        public Design_ControlParams ParamsTab { get; }

        public ICommand OpenFileCommand { get; }
        public ICommand ReloadFileCommand { get; }
        public ICommand SaveFileCommand { get; }
        public ICommand SaveAsFileCommand { get; }

        /// <summary>
        /// FileName is derived from the path, so both change notifications are raised here.
        /// </summary>
        public string FilePath
        {
            get => _FilePath;
            set
            {
                _FilePath = value;
                OnPropertyChanged("FilePath");
                OnPropertyChanged("FileName");
            }
        }
        public string FileName => Path.GetFileName(FilePath);
        public string FreqRespFT
        {
            get => _FreqRespFT;
            set
            {
                _FreqRespFT = value;
                OnPropertyChanged("FreqRespFT");
            }
        }
        public string FreqRespT
        {
            get => _FreqRespT;
            set
            {
                _FreqRespT = value;
                OnPropertyChanged("FreqRespT");
            }
        }

        /// <summary>
        /// Set when the loaded file was an identification file, and cleared after a successful
        /// design-file save.
        /// </summary>
        public bool IdentFileLoaded { get; set; }
        #endregion


        private readonly ALS_ViewModel _AlsVM;
        private readonly ModelTabVM _ModelVM;
        private readonly Action<XmlTextWriter> _WriteTimeResponseDataCallback;
        /// <summary>
        /// Shared with the model and table view models; it strips hidden lines on load and wraps
        /// every design-file save.
        /// </summary>
        private readonly RemovedLinesMgr _RemovedLines = new RemovedLinesMgr();

        /// <summary>
        /// A typed character passes only if it contains a letter, digit or underscore, so "a" or
        /// "7" is accepted and "-" or a space is blocked.
        /// </summary>
        private readonly Regex TextBoxRegex = new Regex(@"\w", RegexOptions.Compiled);

        internal Design_Management(Design_ControlParams paramsTab, ALS_ViewModel alsVM, ModelTabVM modelVM, Action<XmlTextWriter> writeTimeResponseDataCallback)
        {
            InitializeComponent();

            // XAML bindings to the commands and file properties resolve against this control, and
            // ParamsTab is pointed at the same object below.
            DataContext = this;

            OpenFileCommand = new OpenFileCommand(this);
            ReloadFileCommand = new ReloadFileCommand(this);
            SaveFileCommand = new SaveFileCommand(this);
            SaveAsFileCommand = new SaveAsFileCommand(this);
            ParamsTab = paramsTab;
            ParamsTab.DataContext = this;
            _AlsVM = alsVM;

            _ModelVM = modelVM;
            // The model view model reuses these command objects, so saving from the model side
            // goes through this control.
            _ModelVM.SaveDesignCommand = SaveFileCommand;
            _ModelVM.SaveAsDesignCommand = SaveAsFileCommand;
            _ModelVM.InitModelManageVM(_RemovedLines);

            _WriteTimeResponseDataCallback = writeTimeResponseDataCallback;

            TableVM = new LinesTableMngVM("Design", _RemovedLines);
            // Selection changes made while a file is loading are ignored here.
            TableVM.OnLinesSelectionChanged += () => { if (!IgnoreRefreshRequest) { RequestRefresh?.Invoke(true); } return; };

            /////////////////////// 
            // Set handlers
            ///////////////////////
            _SetsActive = new List<RadioButton>() { RB_Set_0, RB_Set_1, RB_Set_2, RB_Set_3, RB_Set_4, RB_Set_5 };
            _SetsShow = new List<CheckBox>() { CHECKB_Set_0, CHECKB_Set_1, CHECKB_Set_2, CHECKB_Set_3, CHECKB_Set_4, CHECKB_Set_5 };
            _SetsName = new List<TextBox>() { TB_Name_0, TB_Name_1, TB_Name_2, TB_Name_3, TB_Name_4, TB_Name_5 };
            _SetsDesc = new List<TextBox>() { TB_Desc_0, TB_Desc_1, TB_Desc_2, TB_Desc_3, TB_Desc_4, TB_Desc_5 };
            for(int i = 0; i < _SetsActive.Count; i++)
            {
                // The loop variable is copied so that each lambda captures its own row index
                // instead of a shared counter.
                var tmp = i;
                _SetsActive[i].Checked += (sender, args) => RB_Set_OnChecked(tmp);
                _SetsShow[i].Checked += (sender, args) => CHECKB_Set_OnChecked(tmp, true);
                _SetsShow[i].Unchecked += (sender, args) => CHECKB_Set_OnChecked(tmp, false);
                // Validation runs before focus leaves the box; marking the event handled keeps
                // focus in the box until the name is valid.
                _SetsName[i].PreviewLostKeyboardFocus += (sender, args) => TB_Name_OnPreviewLostKeyboardFocus(tmp, args);
                _SetsName[i].PreviewTextInput += (sender, args) => TB_Name_OnPreviewTextInput(tmp, args);
                _SetsDesc[i].LostKeyboardFocus += (sender, args) => TB_Description_OnLostKeyboardFocus(tmp);
            }
            BTN_Set_0.Click += (sender, args) => BTN_SaveSet_OnClick(0);
            BTN_Set_1.Click += (sender, args) => BTN_SaveSet_OnClick(1);
            BTN_Set_2.Click += (sender, args) => BTN_SaveSet_OnClick(2);
            BTN_Set_3.Click += (sender, args) => BTN_SaveSet_OnClick(3);
            BTN_Set_4.Click += (sender, args) => BTN_SaveSet_OnClick(4);
            BTN_Set_5.Click += (sender, args) => BTN_SaveSet_OnClick(5);
        }

        /// <summary>
        /// Stops silently when validation fails or the read returns null, leaving the previously
        /// loaded design in place.
        /// </summary>
        internal void LoadPlantOrDesignFile(string filePath)
        {
            // validate samplingRate is valid
            if (!ManageHelper.ValidateFilePriorToOpenAndGetSampleRate(filePath, out int samplingRate)) { return; }

            // read into GraphsHandler[Design] all the data we need
            var gd = ManageHelper.ReadGraphFileIntoLoadedGraphData(filePath);
            if (gd == null) { return; }

            // save data
            ManageHelper.SetSamplingRateToAllDesigns(samplingRate);
            ParamsTab.SITB_SampleFreq.Value = samplingRate; // for simplicity

            // An identification result becomes a plant design: set 0 is named "default" and made
            // visible, and LoadedDataChanged marks it as unsaved.
            IdentFileLoaded = gd.About.FrequencyResponseFileType == "Identification";
            if (IdentFileLoaded)
            {
                gd.About.SetDefaultIfEmpty("Design");
                gd.About.FrequencyResponseFileType = "Design File";
                gd.About.FrequencyResponseType = "Plant";
                gd.About.TransferFunctionType = DesignIdentHelper.DesignFuncs[0];
                gd.ControlSets.ActiveSetData.Name = "default";
                gd.ControlSets.IsSetVisible[0] = true;
                gd.ControlSets.LoadedDataChanged = true;
            }

            FreqRespFT = gd.About.FrequencyResponseFileType;
            FreqRespT = gd.About.FrequencyResponseType;
            FilePath = filePath;
            TableVM.PlantNotes = gd.About.Design.PlantNotes;

            ////////////////////////////////////
            // Parameters and table handling
            ////////////////////////////////////
            IgnoreRefreshRequest = true;
            _ModelVM.FileLoaded(filePath, true);

            // removeHidden lines before manageTable create lines
            _RemovedLines.RemoveHiddenLinesOnLoad(gd);

            TableVM.PopulateTable();

            SetDataToHistoryTable();

            IgnoreRefreshRequest = false;
            // The grid starts disabled in the XAML and is enabled only after the first successful
            // load.
            GRID_History.IsEnabled = true;

            // Do not add anything below OnFileLoaded!!!
            // Otherwise (N)RMSE might be changed.
            OnFileLoaded(filePath, gd.About.Order, gd.About.Design.ShowModel);
        }

        /// <summary>
        /// Saves to the current FilePath; the identification and changed flags are cleared only if
        /// the write reports success.
        /// </summary>
        internal void SaveDesignFile()
        {
            if (SaveDesignFileInternal(FilePath))
            {
                IdentFileLoaded = false;
                GraphsHandler.Instance["Design"].ControlSets.LoadedDataChanged = false;
            }
        }

        /// <summary>
        /// Chooses the format by extension, ignoring case. "plot.XLS" goes to Excel and "ctrl.m" to
        /// the script writer, and neither changes FilePath. Any other name, such as "x.dof",
        /// becomes the new FilePath and is saved as a design file.
        /// </summary>
        internal void SaveAsDesignFile(string newFile)
        {
            if (newFile.EndsWith(".xls", StringComparison.InvariantCultureIgnoreCase))
            {
                var gd = GraphsHandler.Instance[GraphParent];
                gd.About.TransferFunctionType = SelectedTransformFunc;

                // transform types are overridden upon Parent graphs
                if (GraphParent != "Design") { gd.About.FrequencyResponseFileType = GraphsHandler.Instance["Design"].About.FrequencyResponseFileType; }

                GraphFileHandler.WriteDataSourcesToExcelFile(newFile, GraphParent, FilePath);

                // show dialog only for parents to notify there are no plots for child transform
                if (GraphParent != "Design")
                {
                    ModalDialogHandler.Instance.Force("Design",
                        "Note: Only the displayed chart data is exported to XLS file",
                        EDialogTheme.Info);
                }
            }
            else if (newFile.EndsWith(MExt, StringComparison.InvariantCultureIgnoreCase))
            {
                MFileHandler.SaveAsMFile(newFile, FilePath, _ModelVM);
            }
            else // assume dof file
            {
                FilePath = newFile;
                FreqRespFT = "Design File";
                FreqRespT = "Plant";
                SaveDesignFile();
            }
        }

        /// <summary>
        /// All the writing happens inside the callback passed to HandleSaveToFile, and success is
        /// captured from WriteDesignIdentFile there.
        /// </summary>
        private bool SaveDesignFileInternal(string fileName)
        {
            var gd = GraphsHandler.Instance["Design"];

            bool success = true;

            _RemovedLines.HandleSaveToFile(gd, () =>
            {
                gd.ControlSets.RelatedAlsNewSettings = _AlsVM.GetXmlStringForDesignFile();
                gd.About.TransferFunctionType = SelectedTransformFunc;
                gd.RecHeader.ControllerSampleRate = ParamsTab.SITB_SampleFreq.Value;

                // for parent graphs the parent's chart props are written and the design's own are restored afterwards
                ChartData[] charts = null;
                // True for a parent such as "Bode". It is false for "Design" or any name
                // containing "Nichols", which keep the design's own chart properties.
                bool saveChartStuff = "Design" != GraphParent && !GraphParent.Contains("Nichols");

                if (saveChartStuff)
                {
                    // Each Design chart is snapshotted with the ChartData copy constructor before
                    // the parent's values overwrite it. The parent must have at least as many
                    // charts as Design.
                    charts = new ChartData[gd.Charts.Count];
                    for (int i = 0; i < gd.Charts.Count; i++)
                    {
                        var curCh = gd.Charts[i];
                        var chInGraphsHandler = GraphsHandler.Instance[GraphParent].Charts[i];
                        charts[i] = new ChartData(curCh);
                        curCh.IsConnectedX = chInGraphsHandler.IsConnectedX;
                        curCh.ZoomType = chInGraphsHandler.ZoomType;
                        curCh.ZoomRect = chInGraphsHandler.ZoomRect;
                        curCh.GraphMarkerData = chInGraphsHandler.GraphMarkerData;
                        curCh.GraphRidersData = chInGraphsHandler.GraphRidersData;
                    }
                }

                var designHdr = new Charter.Design.DesignData(TableVM.PlantNotes, _ModelVM.ModelManage.ShowModel, gd.About.Design.ControllerData)
                {
                    WriteTimeResponseDataCallback = w => _WriteTimeResponseDataCallback(w),
                };

                success = _ModelVM.WriteDesignFile(fileName, gd, designHdr);

                // Restores the snapshot after writing, so the in-memory Design charts keep their
                // own zoom, marker and rider data.
                if (saveChartStuff)
                {
                    for (int i = 0; i < gd.Charts.Count; i++)
                    {
                        var curCh = gd.Charts[i];
                        curCh.IsConnectedX = charts[i].IsConnectedX;
                        curCh.ZoomType = charts[i].ZoomType;
                        curCh.ZoomRect = charts[i].ZoomRect;
                        curCh.GraphMarkerData = charts[i].GraphMarkerData;
                        curCh.GraphRidersData = charts[i].GraphRidersData;
                    }
                }
            });

            return success;
        }
        /// <summary>
        /// Asks for a plant, identification or design file and loads it; the start folder is kept
        /// in the settings under InitialLoadPath.
        /// </summary>
        internal void OpenFile()
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Filter = FileFilter,
                InitialDirectory = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(InitialLoadPath, "")
            };
            if (dlg.ShowDialog() != true) { return; }
            SettingsHandler.Instance.SetSettingsData(InitialLoadPath, Path.GetDirectoryName(dlg.FileName));
            LoadPlantOrDesignFile(dlg.FileName);
        }

        /// <summary>
        /// Asks for the new name; the extension chosen (.afr, .xls or .m) picks the format.
        /// </summary>
        internal void SaveAsFile()
        {
            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                Filter = FileFilter + "|Excel (*.xls)|*.xls|Script (*.m)|*" + MExt,
                FileName = FileName ?? ""
            };
            if (dlg.ShowDialog() != true) { return; }
            SaveAsDesignFile(dlg.FileName);
        }

        /// <summary>
        /// Adds plants of another file to the loaded design, without that file's model: the
        /// plants picked in ImportWindow get the next free line indexes and join the charts that
        /// held them in their own file.
        /// </summary>
        internal void ImportFromFileNoModel()
        {
            var dlg = new Microsoft.Win32.OpenFileDialog { Filter = FileFilter };
            if (dlg.ShowDialog() != true) { return; }
            GraphData src = new GraphFileHandler().ReadFile(dlg.FileName);
            if (src == null) { return; }

            var gd = GraphsHandler.Instance["Design"];
            List<int> own = gd.IndexesNoModel;
            var wnd = new ImportWindow(src.About.IsDual, MaxPlants - own.Count, src);
            wnd.ShowDialog();
            if (wnd.Imports.Count == 0) { return; }

            int next = own.Count == 0 ? 1 : own.Max() + 1;
            foreach (int idx in wnd.Imports)
            {
                foreach (ChartLine line in src.Lines.Where(l => !l.IsModel && ChartData.GetIndexFromLineTitle(l.Title) == idx).ToList())
                {
                    line.Title = IdentHelper.ReplaceLineTitleIndex(line.Title, next);
                    line.IsVisibleOnGraph = true;
                    gd.Lines.Add(line);
                    for (int c = 0; c < src.Charts.Count && c < gd.Charts.Count; c++)
                    {
                        if (src.Charts[c].ChartLines.Contains(line)) { gd.Charts[c].ChartLines.Add(line); }
                    }
                }
                next++;
            }
            gd.ControlSets.LoadedDataChanged = true;
            TableVM.PopulateTable();
            RequestRefresh?.Invoke(true);
        }

        #region History table

        /// <summary>
        /// Indexed 0 to 5 like ControlSets, one entry per grid row.
        /// </summary>
        private readonly List<RadioButton> _SetsActive;
        private readonly List<CheckBox> _SetsShow;
        private readonly List<TextBox> _SetsName;
        private readonly List<TextBox> _SetsDesc;
        /// <summary>
        /// Mirrors ControlSets.ActiveSet and is updated in RB_Set_OnChecked.
        /// </summary>
        private int ActiveHistoryRow;
        private const int MaxNameLength = 10;
        /// <summary>
        /// False while code sets checkboxes, so CHECKB_Set_OnChecked does not write those changes
        /// back to IsSetVisible.
        /// </summary>
        private bool HandleCH;

        /// <summary>
        /// Every checkbox is first reset to unchecked and enabled, and the active row is then
        /// checked and locked visible. Checking its radio button raises Checked when the state
        /// changes, which runs RB_Set_OnChecked with refreshes suppressed during a load. Rows with
        /// no name show "empty design" and get a disabled radio and checkbox, but their name box
        /// stays editable so a set can be created there.
        /// </summary>
        private void SetDataToHistoryTable()
        {
            HandleCH = false;
            foreach (object obj in GRID_History.Children)
            {
                if (obj is CheckBox cb)
                {
                    cb.IsChecked = false;
                    cb.IsEnabled = true;
                }
                else if (obj is Control control)
                {
                    control.IsEnabled = true;
                }
            }

            DesignControlSets designs = GraphsHandler.Instance["Design"].ControlSets;
            ActiveHistoryRow = designs.ActiveSet;
            _SetsActive[ActiveHistoryRow].IsChecked = true;
            _SetsShow[ActiveHistoryRow].IsChecked = true;
            _SetsShow[ActiveHistoryRow].IsEnabled = false; // currently active design is always visible

            // Assumes ControlSets and IsSetVisible hold at least six entries.
            for (int i = 0; i < 6; i++)
            {
                if (string.IsNullOrEmpty(designs.ControlSets[i].Name))
                {
                    _SetsName[i].Text = "empty design";
                    _SetsDesc[i].Text = "";
                    SetRowIsEnabled(i, false);
                    continue;
                }

                _SetsShow[i].IsChecked = designs.IsSetVisible[i];
                _SetsName[i].Text = designs.ControlSets[i].Name;
                _SetsDesc[i].Text = designs.ControlSets[i].Description;
            }

            HandleCH = true;
            ActiveSetNameChangedEvent(_SetsName[ActiveHistoryRow].Text);
        }

        /// <summary>
        /// Rejects an empty name, the "empty design" placeholder and any name matching another
        /// row's box. For example, if rows 0 and 1 hold "a" and "b", typing "a" into row 1 fails.
        /// On success the name is stored into the control set, and the name event fires if this is
        /// the active row.
        /// </summary>
        private bool ValidateDesignName(int idx)
        {
            if (_SetsName[idx].Text.Length == 0 || _SetsName[idx].Text == "empty design")
            {
                ModalDialogHandler.Instance.Show(
                    "Design", "Please enter a unique, non-empty Design Set name",
                    EDialogTheme.Error);
                return false;
            }

            for (int i = 0; i < 6; i++)
            {
                if(i != idx && _SetsName[idx].Text == _SetsName[i].Text)
                {
                    ModalDialogHandler.Instance.Show(
                    "Design", "Please enter a unique, non-empty Design Set name",
                    EDialogTheme.Error);
                    return false;
                }
            }
            
            GraphsHandler.Instance["Design"].ControlSets.ControlSets[idx].Name = _SetsName[idx].Text;
            if (idx == ActiveHistoryRow)
            {
                ActiveSetNameChangedEvent(_SetsName[ActiveHistoryRow].Text);
            }
            return true;
        }

        /// <summary>
        /// Changes only the radio button and checkbox; the name box and save button are left as
        /// they are.
        /// </summary>
        private void SetRowIsEnabled(int row, bool isEnabled)
        {
            _SetsActive[row].IsEnabled = isEnabled;
            _SetsShow[row].IsEnabled = isEnabled;
        }
        #endregion
        #region "FileOps"

        public const string InitialLoadPath = "DesignGraphFile_LoadGraph_StartDirectory";
        public const string MExt = ".m";
        private const string FileFilter = "Frequency response (*.afr)|*.afr";
        private const int MaxPlants = 6;
        private string _FilePath;
        private string _FreqRespFT;
        private string _FreqRespT;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
        #endregion
    }

    #region HANDLERS
    public partial class Design_Management
    {
        /// <summary>
        /// The old active row's checkbox is re-enabled before ActiveHistoryRow moves; otherwise it
        /// would stay locked. The new row is checked with HandleCH off, and its visibility is
        /// written directly. The parameters tab and the ALS active index then follow the new set.
        /// </summary>
        private void RB_Set_OnChecked(int idx)
        {
            var gd = GraphsHandler.Instance["Design"];
            _SetsShow[ActiveHistoryRow].IsEnabled = true;
            ActiveHistoryRow = idx;
            gd.ControlSets.ActiveSet = ActiveHistoryRow;

            HandleCH = false;
            _SetsShow[ActiveHistoryRow].IsChecked = true;
            HandleCH = true;

            _SetsShow[ActiveHistoryRow].IsEnabled = false; // currently active design is always visible
            gd.ControlSets.IsSetVisible[ActiveHistoryRow] = true;
            ParamsTab.FillUIFromParameters(gd.ControlSets.ActiveSetData);
            ActiveSetNameChangedEvent(_SetsName[ActiveHistoryRow].Text);

            _AlsVM.ActiveDesignIdx = idx;

            if (!IgnoreRefreshRequest) { RequestRefresh?.Invoke(false); }
        }

        /// <summary>
        /// Ignored while HandleCH is false, so only user clicks change visibility.
        /// </summary>
        private void CHECKB_Set_OnChecked(int idx, bool isChecked)
        {
            if (!HandleCH) { return; }
            var gd = GraphsHandler.Instance["Design"];
            gd.ControlSets.IsSetVisible[idx] = isChecked;

            if (!IgnoreRefreshRequest) { RequestRefresh?.Invoke(false); }
        }


        /// <summary>
        /// Also blocks any input once the text already has 10 characters, even when a selection
        /// would be replaced. For example, after "abcdefghij" no further key is accepted.
        /// </summary>
        private void TB_Name_OnPreviewTextInput(int idx, TextCompositionEventArgs e)
        {
            e.Handled = !TextBoxRegex.IsMatch(e.Text) || (_SetsName[idx].Text.Length >= MaxNameLength);
        }

        private void TB_Name_OnPreviewLostKeyboardFocus(int idx, KeyboardFocusChangedEventArgs e)
        {
            if(!ValidateDesignName(idx))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Uses the same character filter as names, with no length limit.
        /// </summary>
        private void TB_Description_OnPreviewTextInput(object s, TextCompositionEventArgs e)
        {
            e.Handled = !TextBoxRegex.IsMatch(e.Text);
        }

        /// <summary>
        /// Stored on every focus loss without validation.
        /// </summary>
        private void TB_Description_OnLostKeyboardFocus(int idx)
        {
            var gd = GraphsHandler.Instance["Design"];
            gd.ControlSets.ControlSets[idx].Description = _SetsDesc[idx].Text;
        }

        /// <summary>
        /// Validating also stores the name. Saving into an inactive row enables its radio button
        /// and checkbox, so a previously empty set becomes selectable. The parameters tab's current
        /// values are then copied into that set.
        /// </summary>
        private void BTN_SaveSet_OnClick(int idx)
        {
            if (!ValidateDesignName(idx)) { return; }
            if (ActiveHistoryRow != idx) { SetRowIsEnabled(idx, true); }
            ParamsTab.FillParametersFromUI(GraphsHandler.Instance["Design"].ControlSets.ControlSets[idx]);

            // refresh when the saved set is shown
            if(_SetsShow[idx].IsChecked == true)
            {
                RequestRefresh?.Invoke(false);
            }
        }
    }
    #endregion
}
