/*
 * Holds the control-loop design panel: per-set integer boxes for position gain, acceleration and
 * velocity feed forward, and velocity PI gain and integral, plus position and velocity filter
 * editors, a sampling frequency and an active-set choice. Values move between the UI and the
 * active DesignControlSet of the "Design" graph through FillUIFromParameters and
 * FillParametersFromUI. Edits go through DataChanged, which turns the recalc button red until
 * SaveParamsAndInvokeRecalcEvent stores the data and raises RecalculateTransformEvent. Connect
 * rebuilds the boxes and filter counts from the controller's mnemonic table. Uploads and downloads
 * run as event-handler chains wired once in DefineUploadDownloadLogic, and the whole control stays
 * disabled from the start of a chain until its last handler or an error handler re-enables it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using AlgorithmsWrapper;
using Charter;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using PCSuiteCommons.CustomControls;
using TuningLib.PIV;

namespace DesignLib
{
    public partial class Design_ControlParams
    {
        /// <summary>
        /// Raised after the UI has been saved into the active set data, so listeners can redraw
        /// from the stored parameters.
        /// </summary>
        public Action RecalculateTransformEvent { get; set; }
        public Action UndoEvent { get; set; }
        public Action RedoEvent { get; set; }
        /// <summary>
        /// Raised when a write to the controller has ended: empty on success, else why not.
        /// </summary>
        public Action<string> DownloadEndedEvent { get; set; }

        /// <summary>
        /// Axis name passed to every upload, download and message call; Connect sets it.
        /// </summary>
        public string Axis { get; set; }
        /// <summary>
        /// Set by DataChanged on any user edit and cleared whenever data is loaded, saved or the
        /// panel disconnects; OnUnloaded reads it to decide whether to save.
        /// </summary>
        public bool IsDataChanged { get; private set; }
        /// <summary>
        /// Write-only switches for the undo and redo buttons.
        /// </summary>
        public bool UndoEnabled { set { BTN_Undo.IsEnabled = value; } }
        public bool RedoEnabled { set { BTN_Redo.IsEnabled = value; } }
        /// <summary>
        /// A valid box holding zero is rejected as well, which keeps the 1 / frequency step in
        /// GetCurrParamsForCalculation from dividing by zero.
        /// </summary>
        public bool IsSampleFreqValid { get { return SITB_SampleFreq.IsValid && SITB_SampleFreq.Value > 0; } }
        /// <summary>
        /// Created last in the constructor, after the filter managers and boxes it may read from
        /// this control exist.
        /// </summary>
        internal UndoRedoHandler UndoRedo { get; }

        public const int NumOfControlSets = 5;
        /// <summary>
        /// Suffix appended to the count-mismatch messages.
        /// </summary>
        private const string NotSupportedStr = " aren't supported by the connected controller!";
        private const string ParamsStr = "Design Parameters";
        /// <summary>
        /// The recalc button's original brush, captured in the constructor before anything turns it
        /// red; both buttons are reset to it.
        /// </summary>
        private readonly Brush _ButtonBackground;

        /// <summary>
        /// While true, DataChanged does nothing; Connect sets it around its programmatic
        /// filter-count changes so they are not taken as user edits.
        /// </summary>
        private bool _IgnoreDataChange;
        /// <summary>
        /// One entry per parameter box, in group order PosGain, AccFFW, VelFFW, VelGain, VelKi and
        /// set order inside each group; StartDownloadingData indexes into it by that layout.
        /// </summary>
        private readonly List<MsgToControlArgs> _ControlParamsList = new List<MsgToControlArgs>();
        /// <summary>
        /// Same group order as _ControlParamsList; used when clearing, copying and resetting
        /// colours across all groups.
        /// </summary>
        private readonly List<Canvas> _ParamsCanvases;
        /// <summary>
        /// Four chart buttons; button i shows filter i of whichever filter type is currently shown.
        /// </summary>
        private readonly List<Button> _BodeButtons;
        private readonly List<RadioButton> _ActiveSetRBs;
        private readonly DataControlsUL _ControlParamsUploader = new DataControlsUL();
        private readonly DataControlsDL _ControlParamsDownloader = new DataControlsDL();
        /// <summary>
        /// Asks the controller for "MotorOn" after the parameters are written, to decide whether
        /// filters may be downloaded.
        /// </summary>
        private readonly APISendWrapper _GetMotorOnSOM = new APISendWrapper(true);
        /// <summary>
        /// Sends "CalcFilters" after both filter sets have been downloaded.
        /// </summary>
        private readonly APISendWrapper _CalcFiltersSOM = new APISendWrapper(true);
        /// <summary>
        /// Scratch managers that are never shown: when the motor is on they receive the
        /// controller's current filters so they can be compared with the design.
        /// </summary>
        private readonly FiltersManager _GetPosFilters = new FiltersManager(true);
        private readonly FiltersManager _GetVelFilters = new FiltersManager(false);
        /// <summary>
        /// The visible filter editors whose contents are saved, validated and downloaded.
        /// </summary>
        internal readonly FiltersManager PosFilters = new FiltersManager(true);
        internal readonly FiltersManager VelFilters = new FiltersManager(false);

        public Design_ControlParams()
        {
            InitializeComponent();
            // Read before any handler can colour the button, so the stored brush is the default
            // one.
            _ButtonBackground = BTN_RecalcGraph.Background;
            SITB_SampleFreq.DataChangedEvent += (box) => DataChanged();
            _ActiveSetRBs = new List<RadioButton> { RB_1, RB_2, RB_3, RB_4, RB_5 };
            // Choosing another active set counts as an edit.
            _ActiveSetRBs.ForEach(d => d.Checked += new RoutedEventHandler((object sender, RoutedEventArgs args) => DataChanged()));

            _BodeButtons = new List<Button>{ BTN_Bode1, BTN_Bode2, BTN_Bode3, BTN_Bode4 };
            for (int i = 0; i < _BodeButtons.Count; i++)
            {
                // Each handler gets its own copy of the index; capturing i directly would give
                // every button the loop's final value of 4.
                int tmp = i;
                _BodeButtons[i].Click += new RoutedEventHandler((object sender, RoutedEventArgs args) => ShowFilterChart(tmp));
            }

            // Items are the numbers 0 to 4 in order, so a combo's SelectedIndex equals the filter
            // count it shows; the rest of the class relies on this.
            for (int i = 0; i <= 4; i++)
            {
                CBOX_PosFilters.Items.Add(i);
                CBOX_VelFilters.Items.Add(i);
            }

            // Wired once here; every later upload or download reuses these handlers.
            DefineUploadDownloadLogic();
            // Any failing step of an upload or download re-enables the panel, which
            // EnableForULDL(false) disabled at the start.
            _GetMotorOnSOM.ErrorEvent += (sender, args) => EnableForULDL(true);
            PosFilters.ErrorEvent += (sender, args) => EnableForULDL(true);
            VelFilters.ErrorEvent += (sender, args) => EnableForULDL(true);
            _CalcFiltersSOM.ErrorEvent += (sender, args) => EnableForULDL(true);
            _GetPosFilters.ErrorEvent += (sender, args) => EnableForULDL(true);
            _GetVelFilters.ErrorEvent += (sender, args) => EnableForULDL(true);
            _ParamsCanvases = new List<Canvas> { CANVAS_PosGain, CANVAS_AccFFW, CANVAS_VelFFW, CANVAS_VelGain, CANVAS_VelKi };

            // Builds the boxes with the default count when nothing is connected, since
            // MnemonicToData may still be missing.
            InitControlParams();
            CC_PosFilters.Content = PosFilters;
            CC_VelFilters.Content = VelFilters;
            PosFilters.DataChangedEvent += DataChanged;
            PosFilters.RecalculateTransformEvent += SaveParamsAndInvokeRecalcEvent;
            VelFilters.DataChangedEvent += DataChanged;
            VelFilters.RecalculateTransformEvent += SaveParamsAndInvokeRecalcEvent;
            // Shows the position filters first; the Checked handler also updates the Bode buttons.
            FiltersPosRB.IsChecked = true;
            UndoRedo = new UndoRedoHandler(this);
        }

        /// <summary>
        /// Matches the panel to a newly connected controller: the boxes are rebuilt to the
        /// controller's array sizes and the filter counts are taken from it, warning when the
        /// design uses more filters than the controller has. If a filter-count mnemonic is missing,
        /// that count becomes 0.
        /// </summary>
        public void Connect(string axis)
        {
            Axis = axis;
            InitControlParams();
            string posCountMnemonic = Filter.GetFiltOnMessage(true).ToUpper();
            string velCountMnemonic = Filter.GetFiltOnMessage(false).ToUpper();
            int controllerNumOfPosFilt = 0, controllerNumOfVelFilt = 0;
            if (CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(posCountMnemonic))
            {
                // MaxArrayIndex is used as the number of filters; SelectedIndex still holds the
                // design's count here, because it is overwritten only below.
                controllerNumOfPosFilt = CommAPIWrapper.MessagesContainer.MnemonicToData[posCountMnemonic].MaxArrayIndex;
                if(controllerNumOfPosFilt < CBOX_PosFilters.SelectedIndex)
                {
                    ShowBadParamMsg("Connected controller Position Filters count (" + controllerNumOfPosFilt + ") differs from" +
                        " the one at Design parameters (" + CBOX_PosFilters.SelectedIndex +")");
                }
            }
            if (CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(velCountMnemonic))
            {
                controllerNumOfVelFilt = CommAPIWrapper.MessagesContainer.MnemonicToData[velCountMnemonic].MaxArrayIndex;
                if (controllerNumOfVelFilt < CBOX_VelFilters.SelectedIndex)
                {
                    ShowBadParamMsg("Connected controller Velocity Filters count (" + controllerNumOfVelFilt + ") differs from" +
                        " the one at Design parameters (" + CBOX_VelFilters.SelectedIndex + ")");
                }
            }
            // The mnemonic table holds lowercase names, so the lookup key is lowercased.
            bool isVelTrackFactInUse = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("VELTRACKFACT".ToLower());
            TBLOCK_FfwNote.Text = @"Note: Assuming Vel. FFW filter is off (dPosRefFilt >= 8000)" +
                (isVelTrackFactInUse ? " and VelTrackFact = 100%" : "");

            // Setting SelectedIndex fires the combo handlers, which update NumOfFilters and the
            // Bode buttons; the flag keeps their DataChanged call from marking the data as edited.
            _IgnoreDataChange = true;
            CBOX_PosFilters.SelectedIndex = controllerNumOfPosFilt;
            CBOX_VelFilters.SelectedIndex = controllerNumOfVelFilt;
            _IgnoreDataChange = false;

            // Unsaved edits made before connecting are shown as not yet written to the controller.
            BTN_WriteToController.Background = IsDataChanged ? Commons.CLR_RedDark : _ButtonBackground;
            EnableControls(true);
        }

        public void Disconnect()
        {
            EnableControls(false);
            IsDataChanged = false;
        }

        /// <summary>
        /// Writes the parameter boxes to the controller: every entry when "write all sets" is
        /// checked, else only the selected set's box from each of the five groups. Finishing or
        /// failing is reported through the handlers set up in DefineUploadDownloadLogic.
        /// </summary>
        public void StartDownloadingData()
        {
            EnableForULDL(false);
            List<MsgToControlArgs> toDL = _ControlParamsList;
            if (CHECKB_WriteAllSets.IsChecked == false)
            {
                int selectedActiveSetIdx = GetSelectedActiveSetIndex();
                // The list is group-major, so with 5 boxes per group and 25 entries numOfSets is
                // 5. The arithmetic relies on every group having the same number of boxes.
                int numOfSets = _ControlParamsList.Count / _ParamsCanvases.Count;
                if (selectedActiveSetIdx >= numOfSets)
                {
                    ModalDialogHandler.Instance.Show(ParamsStr, "Invalid control set selected...");
                    EnableForULDL(true);
                    return;
                }
                // Picks one entry per group at stride numOfSets; for the third set (index 2) with
                // 5 sets these are entries 2, 7, 12, 17 and 22.
                toDL = new List<MsgToControlArgs>{ _ControlParamsList[selectedActiveSetIdx], _ControlParamsList[numOfSets + selectedActiveSetIdx],
                    _ControlParamsList[2 * numOfSets + selectedActiveSetIdx], _ControlParamsList[3 * numOfSets + selectedActiveSetIdx],
                    _ControlParamsList[4 * numOfSets + selectedActiveSetIdx] };
            }
            _ControlParamsDownloader.StartDownloading(toDL, Axis);
        }

        /// <summary>
        /// Runs on the UI thread so the comm callbacks can call it. Red marks unsaved design
        /// changes, and the write button turns red as well, but only while connected. Passing false
        /// resets only the recalc button.
        /// </summary>
        public void SetRecalcButtonColorAndIsEnabled(bool setRed, bool isEnabled)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                BTN_RecalcGraph.IsEnabled = isEnabled;
                BTN_RecalcGraph.Background = setRed ? Commons.CLR_RedDark : _ButtonBackground;
                if (setRed && CommAPIWrapper.Instance.IsConnected)
                    BTN_WriteToController.Background = Commons.CLR_RedDark;
            })
            );
        }

        /// <summary>
        /// Checks each visible design set by loading it into the UI, because the calculation
        /// getters read from the UI boxes. The active set is first saved from the UI and is
        /// reloaded into the UI on every exit, so the screen ends showing it again.
        /// </summary>
        public bool AreAllEnabledDesignsParametersValid()
        {
            GraphData graphDesign = GraphsHandler.Instance["Design"];
            FillParametersFromUI(graphDesign.ControlSets.ActiveSetData);
            DesignControlSets controlSetsParams = graphDesign.ControlSets;
            ALS_InParams alsInput = new ALS_InParams();

            // Visits indices 0 through NumOfControlSets, skipping those whose IsSetVisible entry
            // is false.
            for (int i = 0; i < NumOfControlSets + 1; i++)
            {
                if (!controlSetsParams.IsSetVisible[i])
                    continue;
                DesignControlSet thisSetParams = controlSetsParams.ControlSets[i];
                FillUIFromParameters(thisSetParams);
                // Both checks read the set that was just loaded into the UI; alsInput is only a
                // scratch target.
                if (!GetCurrParamsForCalculation(alsInput.Params) || !GetCurrFiltersForCalculation(alsInput.Filters))
                {
                    FillUIFromParameters(controlSetsParams.ActiveSetData);
                    return false;
                }
            }
            FillUIFromParameters(controlSetsParams.ActiveSetData);
            return true;
        }

        /// <summary>
        /// Asks velocity filter 0 only.
        /// </summary>
        public double GetFiltFreqIfLPF2AndEnabled()
        {
            return VelFilters.GetFiltFreqIfLPF2AndEnabled(0);
        }

        /// <summary>
        /// filterNum is 1-based, so filter 1 goes to index 0. The result is saved into the active
        /// set data straight away, without raising DataChanged or a recalculation.
        /// </summary>
        public void SetFilterFromALS(bool isPosition, int filterNum, List<double> filtDefParams)
        {
            FiltersManager thisFilter = isPosition ? PosFilters : VelFilters;
            thisFilter.SetFilterByFiltDef(filterNum - 1, true, filtDefParams);
            FillParametersFromUI(GraphsHandler.Instance["Design"].ControlSets.ActiveSetData);
        }

        /// <summary>
        /// Writes the five values into the selected active set's boxes. A value of -1 leaves a box
        /// unchanged, and an invalid box is first set to 0. The result is then saved into the
        /// active set data and marked as an edit.
        /// </summary>
        public void SetCurrentParamsSet(int posGain, int velGain, int velKi, int accFFW, int velFFW)
        {
            int selActiveSetIdx = GetSelectedActiveSetIndex();
            SetValueToSITB(CANVAS_PosGain.Children[selActiveSetIdx], posGain);
            SetValueToSITB(CANVAS_VelGain.Children[selActiveSetIdx], velGain);
            SetValueToSITB(CANVAS_VelKi.Children[selActiveSetIdx], velKi);
            SetValueToSITB(CANVAS_AccFFW.Children[selActiveSetIdx], accFFW);
            SetValueToSITB(CANVAS_VelFFW.Children[selActiveSetIdx], velFFW);
            FillParametersFromUI(GraphsHandler.Instance["Design"].ControlSets.ActiveSetData);
            DataChanged();
        }

        /// <summary>
        /// Adds a velocity notch filter in the first free slot from index 1 up, switching the view
        /// to velocity filters. Offline, the velocity filter count is first raised to 4 so that
        /// free slots exist. It throws when the frequency repeats an existing notch or no slot is
        /// free. On valid parameters it saves and recalculates.
        /// </summary>
        public void AddNotchFilter(double freq, double depth, double width)
        {
            FiltersVelRB.IsChecked = true;
            if (!CommAPIWrapper.Instance.IsConnected)
                CBOX_VelFilters.SelectedIndex = 4;
            int filtIdx;
            for (filtIdx = 0; filtIdx < VelFilters.NumOfFilters; filtIdx++)
            {
                if (!VelFilters.GetIsFilterUsed(filtIdx))
                    continue;
                List<double> filtDef = VelFilters.GetFiltDefParams(filtIdx, false);
                // Only entries whose first definition value equals the 8d this method writes for a
                // new filter are compared.
                if (filtDef[0] != 8d)
                    continue;
                // Frequencies closer than 0.01 Hz are duplicates: with 150.000 already present,
                // 150.005 differs by 0.005 and is rejected.
                if (Math.Abs(filtDef[1] - freq) >= 0.01)
                    continue;
                throw new Exception(string.Format("A Velocity Notch filter at {0:F3} Hz already defined", freq));
            }
            // The search starts at 1, so slot 0 is never filled here. On exit filtIdx is the first
            // unused slot, or NumOfFilters when all are used.
            for (filtIdx = 1; filtIdx < VelFilters.NumOfFilters; filtIdx++)
            {
                if (!VelFilters.GetIsFilterUsed(filtIdx))
                    break;
            }
            if (filtIdx >= VelFilters.NumOfFilters)
                throw new Exception("No available Velocity filters");
            VelFilters.SetFilterByFiltDef(filtIdx, true, new List<double>{ 8d, freq, depth, width, 0 });
            if(AreParamsGoodShowMessageIfBad())
                SaveParamsAndInvokeRecalcEvent();
        }

        /// <summary>
        /// Reads the selected active set's box from each group; an invalid box yields -1, the
        /// marker GetCurrParamsForCalculation and SetCurrentParamsSet test for.
        /// </summary>
        public void GetCurrentParamsSet(out int posGain, out int velGain, out int velKi, out int accFFW, out int velFFW)
        {
            int selActiveSetIdx = GetSelectedActiveSetIndex();
            SmartIntTextBox tbox;
            tbox = (SmartIntTextBox) CANVAS_PosGain.Children[selActiveSetIdx];
            posGain = tbox.IsValid ? tbox.Value : -1;
            tbox = (SmartIntTextBox) CANVAS_VelGain.Children[selActiveSetIdx];
            velGain = tbox.IsValid ? tbox.Value : -1;
            tbox = (SmartIntTextBox)CANVAS_VelKi.Children[selActiveSetIdx];
            velKi = tbox.IsValid ? tbox.Value : -1;
            tbox = (SmartIntTextBox)CANVAS_AccFFW.Children[selActiveSetIdx];
            accFFW = tbox.IsValid ? tbox.Value : -1;
            tbox = (SmartIntTextBox)CANVAS_VelFFW.Children[selActiveSetIdx];
            velFFW = tbox.IsValid ? tbox.Value : -1;
        }

        /// <summary>
        /// AreFiltersValid returns an empty text when a set is valid, so the joined text is empty
        /// only when both sets are. Only position filter 1 and velocity filters 1 to 4 are passed
        /// to the calculation.
        /// </summary>
        public bool GetCurrFiltersForCalculation(CLI_Filters inFilters)
        {
            if (!string.IsNullOrEmpty(VelFilters.AreFiltersValid() + PosFilters.AreFiltersValid()))
                return false;
            inFilters.PosFilt1 = PosFilters.GetForCalculation(0);
            inFilters.VelFilt1 = VelFilters.GetForCalculation(0);
            inFilters.VelFilt2 = VelFilters.GetForCalculation(1);
            inFilters.VelFilt3 = VelFilters.GetForCalculation(2);
            inFilters.VelFilt4 = VelFilters.GetForCalculation(3);
            return true;
        }

        /// <summary>
        /// Fills the calculation input from the selected active set and the sampling frequency. It
        /// fails on any -1 marker or an invalid frequency.
        /// </summary>
        public bool GetCurrParamsForCalculation(CLI_ControlParams inParams)
        {
            GetCurrentParamsSet(out inParams.PosGain, out inParams.VelGain, out inParams.VelKi, out inParams.AccFFW, out inParams.VelFFW);
            if (inParams.PosGain == -1 || inParams.VelGain == -1 || inParams.VelKi == -1 || inParams.AccFFW == -1 || inParams.VelFFW == -1)
                return false;
            if (!IsSampleFreqValid)
                return false;
            // Converts frequency to sampling period: 16000 Hz gives 1 / 16000 = 0.0000625 s.
            inParams.SamplingTime = 1 / (double)SITB_SampleFreq.Value;
            return true;
        }

        /// <summary>
        /// Loads a stored design set into the UI and then clears the changed marks. Each group
        /// takes only as many values as both the boxes and the stored list allow, and the rest are
        /// ignored. Combo and radio changes made here raise DataChanged, but ClearChangedStatus at
        /// the end undoes their marks.
        /// </summary>
        public void FillUIFromParameters(DesignControlSet designParams)
        {
            if (designParams.IsEmpty)
            {
                // An empty set resets the UI instead, and returns before the changed marks are
                // reset.
                ClearAllParameters();
                return;
            }
            for (int i = 0; i < Math.Min(CANVAS_PosGain.Children.Count, designParams.PosGainList.Count); i++)
                ((SmartIntTextBox)CANVAS_PosGain.Children[i]).Text = designParams.PosGainList[i];
            for (int i = 0; i < Math.Min(CANVAS_AccFFW.Children.Count, designParams.AccFFWList.Count); i++)
                ((SmartIntTextBox)CANVAS_AccFFW.Children[i]).Text = designParams.AccFFWList[i];
            for (int i = 0; i < Math.Min(CANVAS_VelFFW.Children.Count, designParams.VelFFWList.Count); i++)
                ((SmartIntTextBox)CANVAS_VelFFW.Children[i]).Text = designParams.VelFFWList[i];
            for (int i = 0; i < Math.Min(CANVAS_VelGain.Children.Count, designParams.VelGainList.Count); i++)
                ((SmartIntTextBox)CANVAS_VelGain.Children[i]).Text = designParams.VelGainList[i];
            for (int i = 0; i < Math.Min(CANVAS_VelKi.Children.Count, designParams.VelKiList.Count); i++)
                ((SmartIntTextBox)CANVAS_VelKi.Children[i]).Text = designParams.VelKiList[i];

            int loadNumPosFilts, loadNumVelFilts;
            // Connected, the filter counts stay as Connect set them from the controller, so stored
            // filters beyond them are dropped and reported. Offline, the stored data decides the
            // counts, up to 4, and the sample frequency.
            if (CommAPIWrapper.Instance.IsConnected)
            {
                loadNumPosFilts = Math.Min(CBOX_PosFilters.SelectedIndex, designParams.PosFiltList.Count);
                loadNumVelFilts = Math.Min(CBOX_VelFilters.SelectedIndex, designParams.VelFiltList.Count);
                PosFilters.NumOfFilters = CBOX_PosFilters.SelectedIndex;
                VelFilters.NumOfFilters = CBOX_VelFilters.SelectedIndex;
                ShowMsgIfBadParamsWhenConnected(designParams);
            }
            else
            {
                loadNumPosFilts = Math.Min(4, designParams.PosFiltList.Count);
                loadNumVelFilts = Math.Min(4, designParams.VelFiltList.Count);
                CBOX_PosFilters.SelectedIndex = loadNumPosFilts;
                CBOX_VelFilters.SelectedIndex = loadNumVelFilts;
                int frequency;
                // A stored frequency that does not parse leaves 0, which IsSampleFreqValid then
                // rejects.
                int.TryParse(designParams.Frequency, out frequency);
                SITB_SampleFreq.Value = frequency;
            }
            for (int i = 0; i < loadNumPosFilts; i++)
                PosFilters.Deserialize(i, designParams.PosFiltList[i]);
            for (int i = 0; i < loadNumVelFilts; i++)
                VelFilters.Deserialize(i, designParams.VelFiltList[i]);

            // ActiveSet is stored 1-based; SelectActiveSet falls back to the first set when it is
            // out of range.
            SelectActiveSet(designParams.ActiveSet-1);
            CHECKB_WriteAllSets.IsChecked = designParams.IsWriteAllControlSets;
            UpdateBodeButtonsEnabled();
            ClearChangedStatus();
        }

        /// <summary>
        /// Saves the UI into a design set, replacing its lists, and marks the graph's loaded data
        /// as changed. Box values are stored as text, and filters only up to each combo's count.
        /// The UI is read on the dispatcher thread, so it can be called from non-UI callbacks.
        /// </summary>
        public void FillParametersFromUI(DesignControlSet designParams)
        {
            designParams.ClearLists();
            designParams.IsEmpty = false;
            GraphsHandler.Instance["Design"].ControlSets.LoadedDataChanged = true;
            
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                foreach (SmartIntTextBox tbox in CANVAS_PosGain.Children)
                    designParams.PosGainList.Add(tbox.Value.ToString());
                foreach (SmartIntTextBox tbox in CANVAS_AccFFW.Children)
                    designParams.AccFFWList.Add(tbox.Value.ToString());
                foreach (SmartIntTextBox tbox in CANVAS_VelFFW.Children)
                    designParams.VelFFWList.Add(tbox.Value.ToString());
                foreach (SmartIntTextBox tbox in CANVAS_VelGain.Children)
                    designParams.VelGainList.Add(tbox.Value.ToString());
                foreach (SmartIntTextBox tbox in CANVAS_VelKi.Children)
                    designParams.VelKiList.Add(tbox.Value.ToString());
                for (int i = 0; i < CBOX_PosFilters.SelectedIndex; i++)
                    designParams.PosFiltList.Add(PosFilters.Serialize(i));
                for (int i = 0; i < CBOX_VelFilters.SelectedIndex; i++)
                    designParams.VelFiltList.Add(VelFilters.Serialize(i));
                // Stored 1-based, matching what FillUIFromParameters expects.
                designParams.ActiveSet = GetSelectedActiveSetIndex() + 1;
                designParams.Frequency = SITB_SampleFreq.Value.ToString();
                designParams.IsWriteAllControlSets = CHECKB_WriteAllSets.IsChecked == true;
            }));
            ClearChangedStatus();
        }

        /// <summary>
        /// Empties every box and filter and selects the first set. When connected, the filter-count
        /// combos and sample frequency are kept, because they reflect the controller.
        /// </summary>
        public void ClearAllParameters()
        {
            PosFilters.NumOfFilters = 0;
            PosFilters.ClearAllFilters();
            VelFilters.NumOfFilters = 0;
            VelFilters.ClearAllFilters();
            UpdateBodeButtonsEnabled();
            foreach (Canvas canvas in _ParamsCanvases)
            {
                foreach (SmartIntTextBox tbox in canvas.Children.Cast<SmartIntTextBox>())
                    tbox.Text = "";
            }
            SelectActiveSet(0);
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                CBOX_PosFilters.SelectedIndex = 0;
                CBOX_VelFilters.SelectedIndex = 0;
                SITB_SampleFreq.Text = "";
            }

            IsDataChanged = false;
        }

        /// <summary>
        /// Resets the edit marks: foregrounds, filter-editor marks and the recalc button. The write
        /// button keeps its colour, because the data may still differ from the controller.
        /// </summary>
        private void ClearChangedStatus()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                PosFilters.ClearChangedStatus();
                VelFilters.ClearChangedStatus();
                foreach (Canvas canvas in _ParamsCanvases)
                {
                    foreach (SmartIntTextBox tbox in canvas.Children)
                        tbox.SetNormalForeground();
                }
                SITB_SampleFreq.SetNormalForeground();
                SetRecalcButtonColorAndIsEnabled(false, true);
                InvalidateVisual();
            }));
            IsDataChanged = false;
        }

        /// <summary>
        /// Shows a dialog for each kind of stored data the connected controller can't hold. For
        /// example, 4 PosGain boxes against 5 stored values gives "from: 5 to: 5".
        /// </summary>
        private void ShowMsgIfBadParamsWhenConnected(DesignControlSet dp)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (dp.ActiveSet > NumOfControlSets)
                    ShowBadParamMsg("Loaded Active Set (" + dp.ActiveSet + ") exceeds connected controller allowed Active Set (" + NumOfControlSets + ")!");
                if (CANVAS_PosGain.Children.Count < dp.PosGainList.Count)
                    ShowBadParamMsg("Loaded Gain parameters from: " + (CANVAS_PosGain.Children.Count + 1) + " to: " + dp.PosGainList.Count + NotSupportedStr);
                if (CANVAS_AccFFW.Children.Count < dp.AccFFWList.Count)
                    ShowBadParamMsg("Loaded Accel. FFW parameters from: " + (CANVAS_AccFFW.Children.Count + 1) + " to: " + dp.AccFFWList.Count + NotSupportedStr);
                if (CANVAS_VelFFW.Children.Count < dp.VelFFWList.Count)
                    ShowBadParamMsg("Loaded Vel. FFW parameters from: " + (CANVAS_VelFFW.Children.Count + 1) + " to: " + dp.VelFFWList.Count + NotSupportedStr);
                if (CANVAS_VelGain.Children.Count < dp.VelGainList.Count)
                    ShowBadParamMsg("Loaded PI, gain parameters from: " + (CANVAS_VelGain.Children.Count + 1) + " to: " + dp.VelGainList.Count + NotSupportedStr);
                if (CANVAS_VelKi.Children.Count < dp.VelKiList.Count)
                    ShowBadParamMsg("Loaded PI, integral parameters from: " + (CANVAS_VelKi.Children.Count + 1) + " to: " + dp.VelKiList.Count + NotSupportedStr);
                if (CBOX_PosFilters.SelectedIndex < dp.PosFiltList.Count)
                    ShowBadParamMsg("Loaded Position Filters from: " + (CBOX_PosFilters.SelectedIndex + 1) + " to: " + dp.PosFiltList.Count + NotSupportedStr);
                if (CBOX_VelFilters.SelectedIndex < dp.VelFiltList.Count)
                    ShowBadParamMsg("Loaded Velocity Filters from: " + (CBOX_VelFilters.SelectedIndex + 1) + " to: " + dp.VelFiltList.Count + NotSupportedStr);
            }));
        }

        private void ShowBadParamMsg(string bad)
        {
            ModalDialogHandler.Instance.Show(ParamsStr, bad);
        }

        /// <summary>
        /// Rebuilds all five groups and the download list; the group order here sets the layout
        /// that StartDownloadingData indexes into.
        /// </summary>
        private void InitControlParams()
        {
            _ControlParamsList.Clear();
            CreateGroup("PosGain", "The gain of the Position's control filter", CANVAS_PosGain);
            CreateGroup("AccFFW", "Acceleration Feed Forward", CANVAS_AccFFW);
            CreateGroup("VelFFW", "Velocity Feed Forward", CANVAS_VelFFW);
            CreateGroup("VelGain", "The gain of the Velocity's PI control filter", CANVAS_VelGain);
            CreateGroup("VelKi", "The integral term of the Velocity's PI control filter", CANVAS_VelKi);
        }

        /// <summary>
        /// Recreates one group's boxes, one per controller array element when the mnemonic is
        /// known, else NumOfControlSets. Existing values and foregrounds carry over by position, so
        /// shrinking drops the tail and growing adds empty boxes. Each new box is appended to
        /// _ControlParamsList.
        /// </summary>
        private void CreateGroup(string mnemonic, string toolTip, Canvas parentCanvas)
        {
            // Boxes sit 75 units apart: 65 width plus 10 gap.
            const double width = 65;
            const double space = 10;
            int numOfParams = NumOfControlSets;
            if (CommAPIWrapper.MessagesContainer.MnemonicToData != null && CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(mnemonic.ToUpper()))
                    numOfParams = CommAPIWrapper.MessagesContainer.MnemonicToData[mnemonic.ToUpper()].MaxArrayIndex;

            if (numOfParams < parentCanvas.Children.Count)
                ShowBadParamMsg("Loaded " + mnemonic + " parameters from: " + (numOfParams + 1) + " to: " + NumOfControlSets + NotSupportedStr);

            // Kept before Clear so values can be copied into the new boxes.
            List<SmartIntTextBox> oldBoxes = parentCanvas.Children.Cast<object>().Select(tbox => (SmartIntTextBox)tbox).ToList();

            parentCanvas.Children.Clear();
            double left = 0;
            for (int i = 0; i < numOfParams; i++)
            {
                // Controller element names are 1-based, for example "PosGain[1]" for the first
                // box.
                string fullMnemonic = mnemonic + "[" + (i + 1) + "]";
                SmartIntTextBox ctrl = new SmartIntTextBox { Width = width, ToolTip = fullMnemonic + "; " + toolTip };
                if (i < oldBoxes.Count)
                {
                    ctrl.Value = oldBoxes[i].Value;
                    ctrl.Foreground = oldBoxes[i].Foreground;
                }

                ctrl.SetValue(Canvas.LeftProperty, left);
                parentCanvas.Children.Add(ctrl);
                left += width + space;
                // Applying a field saves and recalculates at once; plain typing only marks the
                // data as changed.
                ctrl.ApplyFieldEvent += box => SaveParamsAndInvokeRecalcEvent();
                ctrl.DataChangedEvent += box => DataChanged();
                _ControlParamsList.Add(new MsgToControlArgs(fullMnemonic, ctrl));
            }
        }

        private void DataChanged()
        {
            if (_IgnoreDataChange)
                return;
            IsDataChanged = true;
            SetRecalcButtonColorAndIsEnabled(true, true);
        }

        /// <summary>
        /// Because items are 0 to 4, the selected index is the filter count.
        /// </summary>
        private void CBOX_PosFilters_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PosFilters.NumOfFilters = CBOX_PosFilters.SelectedIndex;
            UpdateBodeButtonsEnabled();
            DataChanged();
        }

        private void CBOX_VelFilters_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            VelFilters.NumOfFilters = CBOX_VelFilters.SelectedIndex;
            UpdateBodeButtonsEnabled();
            DataChanged();
        }

        /// <summary>
        /// Offline, only the shown filter type's count combo is editable. When connected the combos
        /// are hidden by EnableControls, so they are left alone here.
        /// </summary>
        private void FiltersPosRB_OnChecked(object sender, RoutedEventArgs e)
        {
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                CBOX_PosFilters.IsEnabled = true;
                CBOX_VelFilters.IsEnabled = false;
            }
            UpdateBodeButtonsEnabled();
        }

        private void FiltersVelRB_OnChecked(object sender, RoutedEventArgs e)
        {
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                CBOX_VelFilters.IsEnabled = true;
                CBOX_PosFilters.IsEnabled = false;
            }
            UpdateBodeButtonsEnabled();
        }

        /// <summary>
        /// Enables the first NumOfFilters chart buttons of the shown filter type; with 2 velocity
        /// filters shown, only buttons 1 and 2 work.
        /// </summary>
        private void UpdateBodeButtonsEnabled()
        {
            FiltersManager currFilt = FiltersPosRB.IsChecked == true ? PosFilters : VelFilters;
            for (int i = 0; i < _BodeButtons.Count; i++)
                _BodeButtons[i].IsEnabled = i < currFilt.NumOfFilters;
        }

        /// <summary>
        /// Copies each group's first-set value into all its other sets.
        /// </summary>
        private void BTN_CopyFromFirstToAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (Canvas parentCanvas in _ParamsCanvases)
            {
                for(int i = 1; i < parentCanvas.Children.Count; i++)
                    ((SmartIntTextBox)parentCanvas.Children[i]).Value = ((SmartIntTextBox)parentCanvas.Children[0]).Value;
            }
            DataChanged();
        }

        /// <summary>
        /// Validates the selected set and the filters, saves and recalculates, then starts the
        /// write chain; invalid input stops before anything is saved or sent.
        /// </summary>
        private void BTN_WriteAndCalc_OnClick(object sender, RoutedEventArgs e)
        {
            if (!AreParamsGoodShowMessageIfBad())
                return;
            SaveParamsAndInvokeRecalcEvent();
            StartDownloadingData();
        }

        /// <summary>
        /// After confirmation, uploads the boxes, then position and then velocity filters, through
        /// the chain in DefineUploadDownloadLogic, which saves and recalculates at the end.
        /// </summary>
        private void BTN_Load_OnClick(object sender, RoutedEventArgs e)
        {
            if (!ModalDialogHandler.Instance.Show(ParamsStr, "Uploading data from controller will overwrite all design parameters.", 
                EDialogTheme.OkCancel, "Continue", "Cancel"))
                return;
            EnableForULDL(false);
            _ControlParamsUploader.StartUploading(_ControlParamsList, Axis);
        }

        private void BTN_RecalcGraph_OnClick(object sender, RoutedEventArgs e)
        {
            if (!AreParamsGoodShowMessageIfBad())
                return;
            SaveParamsAndInvokeRecalcEvent();
        }

        /// <summary>
        /// The handler restores the data first, then listeners are told.
        /// </summary>
        private void BTN_Undo_OnClick(object sender, RoutedEventArgs e)
        {
            UndoRedo.Undo();
            UndoEvent?.Invoke();
        }

        private void BTN_Redo_OnClick(object sender, RoutedEventArgs e)
        {
            UndoRedo.Redo();
            RedoEvent?.Invoke();
        }

        /// <summary>
        /// Adds the current state to the undo history before the active set data is overwritten
        /// from the UI, then raises the recalculation.
        /// </summary>
        internal void SaveParamsAndInvokeRecalcEvent()
        {
            UndoRedo.AddActiveDesignToHistory();
            FillParametersFromUI(GraphsHandler.Instance["Design"].ControlSets.ActiveSetData);
            RecalculateTransformEvent?.Invoke();
        }

        /// <summary>
        /// Checks only the selected set's boxes plus both filter sets, and shows one dialog listing
        /// every problem. For example, a bad gain and a bad filter give "Invalid
        /// parameters:\nGain\nInvalid filters:\n" followed by the filter text, with the trailing
        /// newline removed.
        /// </summary>
        private bool AreParamsGoodShowMessageIfBad()
        {
            string bad = "";
            int i = GetSelectedActiveSetIndex();
            if (!((SmartIntTextBox) CANVAS_PosGain.Children[i]).IsValid)
                bad += "Gain\n";
            if (!((SmartIntTextBox)CANVAS_AccFFW.Children[i]).IsValid)
                bad += "Accel. FFW\n";
            if (!((SmartIntTextBox)CANVAS_VelFFW.Children[i]).IsValid)
                bad += "Vel. FFW\n";
            if (!((SmartIntTextBox)CANVAS_VelGain.Children[i]).IsValid)
                bad += "PI, gain\n";
            if (!((SmartIntTextBox)CANVAS_VelKi.Children[i]).IsValid)
                bad += "PI, integral\n";
            if (!string.IsNullOrEmpty(bad))
                bad = "Invalid parameters:\n" + bad;
            string badFilt = PosFilters.AreFiltersValid() + VelFilters.AreFiltersValid();
            if (!string.IsNullOrEmpty(badFilt))
                bad += "Invalid filters:\n" + badFilt;

            if (string.IsNullOrEmpty(bad))
                return true;
            bad = bad.TrimEnd('\n');
            ModalDialogHandler.Instance.Show(ParamsStr, bad);
            return false;
        }

        /// <summary>
        /// Without a "Design" graph the whole panel is disabled and left unfilled.
        /// </summary>
        private void Design_ControlParams_OnLoaded(object sender, RoutedEventArgs e)
        {
            GraphData graphDesign = GraphsHandler.Instance["Design"];
            IsEnabled = graphDesign != null;
            EnableControls(CommAPIWrapper.Instance.IsConnected);
            IsDataChanged = false;
            if (graphDesign != null)
                FillUIFromParameters(graphDesign.ControlSets.ActiveSetData);
        }

        /// <summary>
        /// Saves unsaved edits back to the active set so they survive the panel being unloaded.
        /// </summary>
        private void Design_ControlParams_OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (!IsDataChanged)
                return;
            GraphData graphDesign = GraphsHandler.Instance["Design"];
            if(graphDesign!= null)
                FillParametersFromUI(graphDesign.ControlSets.ActiveSetData);
        }

        /// <summary>
        /// Connected: buttons work, the sample frequency is read-only and the count combos are
        /// hidden, as these come from the controller. Offline, this is reversed. In both cases only
        /// the shown filter type's combo is enabled.
        /// </summary>
        private void EnableControls(bool isConnected)
        {
            CANVAS_Buttons.IsEnabled = isConnected;
            SITB_SampleFreq.IsReadOnly = isConnected;
            CBOX_PosFilters.Visibility = isConnected ? Visibility.Hidden : Visibility.Visible;
            CBOX_VelFilters.Visibility = isConnected ? Visibility.Hidden : Visibility.Visible;
            CBOX_PosFilters.IsEnabled = FiltersPosRB.IsChecked == true;
            CBOX_VelFilters.IsEnabled = FiltersVelRB.IsChecked == true;
        }

        /// <summary>
        /// Enables or disables the whole panel on the UI thread, since comm callbacks call it
        /// during uploads and downloads.
        /// </summary>
        private void EnableForULDL(bool isEnabled)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = isEnabled;
            }));
        }

        /// <summary>
        /// Indexes outside 0 to NumOfControlSets - 1 select the first set.
        /// </summary>
        private void SelectActiveSet(int index)
        {
            if (index < 0 || index >= NumOfControlSets)
                index = 0;
            _ActiveSetRBs[index].IsChecked = true;
        }

        /// <summary>
        /// -1 when no set's radio button is checked.
        /// </summary>
        private int GetSelectedActiveSetIndex()
        {
            return _ActiveSetRBs.FindIndex(d => d.IsChecked == true);
        }

        /// <summary>
        /// Accepts a canvas child and ignores anything that is not a SmartIntTextBox.
        /// </summary>
        private void SetValueToSITB(object tbox, int value)
        {
            SmartIntTextBox sTbox = tbox as SmartIntTextBox;
            if (sTbox == null)
                return;
            if (!sTbox.IsValid)
                sTbox.Value = 0;
            if (value != -1)
                sTbox.Value = value;
        }

        /// <summary>
        /// Shows the chart for filter btnIdx of the shown type, numbered from 1 in the title.
        /// </summary>
        private void ShowFilterChart(int btnIdx)
        {
            string title = string.Format("Control Parameters: {0} Filter #{1}",
                FiltersPosRB.IsChecked == true ? "Position" : "Velocity", btnIdx + 1);
            FiltersManager thisFilter = FiltersPosRB.IsChecked == true ? PosFilters : VelFilters;
            List<double> filtDef = thisFilter.GetFiltDefParams(btnIdx, true);
            ModalFilterChart.ShowFilterChartNoScale(title, filtDef);
        }

        /// <summary>
        /// Upload chain: boxes, then position filters, then velocity filters, then save,
        /// recalculate, reset the write button and re-enable. Write chain: boxes, then a "MotorOn"
        /// query. A reply of "0" leads to downloading position then velocity filters and sending
        /// "CalcFilters". Any other reply leaves the filters unwritten and instead reads the
        /// controller's filters into the scratch managers and compares them with the design.
        /// </summary>
        private void DefineUploadDownloadLogic()
        {
            // The uploader's result argument is not inspected; the chain always goes on to the
            // filters.
            _ControlParamsUploader.OnDone += _ => PosFilters.StartUploading(Axis);
            PosFilters.UploadEndedEvent += (sender, args) => VelFilters.StartUploading(Axis);
            VelFilters.UploadEndedEvent += (sender, args) =>
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    SaveParamsAndInvokeRecalcEvent();
                    BTN_WriteToController.Background = _ButtonBackground;
                }));
                EnableForULDL(true);
            };

            // A non-empty error ends the chain and is passed on through DownloadEndedEvent;
            // success moves to the motor query.
            _ControlParamsDownloader.OnDone += (err) => { if (!string.IsNullOrEmpty(err)) { EnableForULDL(true); DownloadEndedEvent?.Invoke(err); } else _GetMotorOnSOM.SendMessage(Axis, "MotorOn"); } ;
            // The scratch manager's filter count is set on the UI thread to match the design
            // before reading, so the comparison covers the same filters.
            _GetMotorOnSOM.ServiceEndedEvent += (object sender, SyvaZoEventArgs args) => { if (args.MsgReceived == "0") { PosFilters.StartDownloading(Axis); return; }
                                                      Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {_GetPosFilters.NumOfFilters = PosFilters.NumOfFilters;}));
                                                      _GetPosFilters.StartUploading(Axis); };
            PosFilters.DownloadEndedEvent += (sender, args) => VelFilters.StartDownloading(Axis);
            VelFilters.DownloadEndedEvent += (sender, args) => _CalcFiltersSOM.SendMessage(Axis, "CalcFilters");
            // End of a full write: write button reset, panel re-enabled, and an empty message
            // reported as success.
            _CalcFiltersSOM.ServiceEndedEvent += (object sender, SyvaZoEventArgs args) => Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => 
                {BTN_WriteToController.Background = _ButtonBackground; EnableForULDL(true); DownloadEndedEvent?.Invoke("");}));
            
            // When the controller's position filters match the design, the velocity filters are
            // read next; otherwise the write ends with a motor-on failure.
            _GetPosFilters.UploadEndedEvent += (sender, args) => Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (AreFiltersTheSame(_GetPosFilters, PosFilters))
                {
                    _GetVelFilters.NumOfFilters = VelFilters.NumOfFilters;
                    _GetVelFilters.StartUploading(Axis);
                }
                else
                {
                    ModalDialogHandler.Instance.Show(ParamsStr, "'" + Axis + "'" + AxisHelper.AxisPostfix + " motor is ON\nFilter parameters NOT downloaded to controller.");
                    EnableForULDL(true);
                    DownloadEndedEvent?.Invoke("Motor is ON: filter parameters not downloaded");
                }
            }));

            // Matching velocity filters count as a successful write even though nothing was sent,
            // so the write button is reset only then.
            _GetVelFilters.UploadEndedEvent += (sender, args) => Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (AreFiltersTheSame(_GetVelFilters, VelFilters))
                {
                    BTN_WriteToController.Background = _ButtonBackground;
                }
                else
                {
                    ModalDialogHandler.Instance.Show(ParamsStr, "'" + Axis + "'" + AxisHelper.AxisPostfix + " motor is ON\nFilter parameters NOT downloaded to controller.");
                }
                EnableForULDL(true);
                DownloadEndedEvent?.Invoke(AreFiltersTheSame(_GetVelFilters, VelFilters) ? "" : "Motor is ON: filter parameters not downloaded");
            }));
        }

        /// <summary>
        /// Compares the first actual.NumOfFilters filters value by value with exact equality,
        /// walking each of actual's definitions; any difference returns false.
        /// </summary>
        private static bool AreFiltersTheSame(FiltersManager actual, FiltersManager toDl)
        {
            for (int i = 0; i < actual.NumOfFilters; i++)
            {
                List<double> filtDef1 = actual.GetFiltDefParams(i, false);
                List<double> filtDef2 = toDl.GetFiltDefParams(i, false);
                for (int j = 0; j < filtDef1.Count; j++)
                {
                    if (filtDef1[j] != filtDef2[j])
                        return false;
                }
            }
            return true;
        }
    }
}
