/*
 * Edits the discrete input settings for a low and a high group of inputs, each input shown as an
 * InputItem row. UpdateLayout builds or reuses the item lists from the IO counts and places the
 * supported items into their panels. UpdateParameters then loads device values into the text boxes
 * and items and clears the modified markers. Bit masks in the SmartIntTextBox controls drive the
 * port, logic and direction LEDs and combos through their change events; LED clicks and direction
 * combo changes toggle bits back into those masks. Mode changes mark the data as changed and rerun
 * the duplicate and Hall sensor checks.
 */
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using ConfigurationLib.Centrali;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ConfigurationLib.Discrete
{
    public partial class Inputs : UserControl
    {
        public const string DInStr = "Discrete Inputs";
        /// <summary>
        /// Set to true by any edit handler (including SetLogLeds during programmatic loads) and
        /// reset only by ClearDataChanged.
        /// </summary>
        internal bool DataChanged { get; private set; }
        internal string Axis { get; set; }

        /// <summary>
        /// Last descriptor applied by UpdateLayout, used to skip a rebuild when the same descriptor
        /// arrives again.
        /// </summary>
        private NumOfIOs _nIOs;
        /// <summary>
        /// True while values are pushed in by code rather than by the user, so handlers skip
        /// duplicate checks and items can tell the two apart.
        /// </summary>
        private bool _Updating;
        /// <summary>
        /// Guards against a feedback loop: while combos are set from SITB_BiDirConfig, their
        /// selection events must not toggle bits back into it.
        /// </summary>
        private bool _SettingBiDirByValue;
        /// <summary>
        /// Built anew on every access; items beyond the current input count stay in the backing
        /// list but are flagged unsupported.
        /// </summary>
        private List<InputItem> SupportedLI => _InputsL.Where(d => d.Supported).ToList();
        private List<InputItem> SupportedHI => _InputsH.Where(d => d.Supported).ToList();
        /// <summary>
        /// Items are only ever added, never removed, so they and their event handlers are reused
        /// across layout changes.
        /// </summary>
        private readonly List<InputItem> _InputsL = new List<InputItem>();
        private readonly List<InputItem> _InputsH = new List<InputItem>();

        internal Inputs()
        {
            InitializeComponent();

            //Subsribe to data changed events for leds
            SITB_DInPort.DataChangedEvent += (box) => SetPortLeds(SupportedLI, box.Value);
            // Each mask change recolours the LEDs of the matching group.
            SITB_DInPortHigh.DataChangedEvent += (box) => SetPortLeds(SupportedHI, box.Value);
            SITB_DInLog.DataChangedEvent += (box) => SetLogLeds(SupportedLI, box.Value);
            SITB_DInLogHigh.DataChangedEvent += (box) => SetLogLeds(SupportedHI, box.Value);
            SITB_BiDirConfig.DataChangedEvent += SetBiDirCombos;
            // The filter value has no LEDs, so a change only raises the flag.
            SITB_DInFilt.DataChangedEvent += (box) => DataChanged = true;
        }

        /// <summary>
        /// A null descriptor hides the controls; otherwise the high and direction panels are shown
        /// or collapsed even when the layout itself is reused.
        /// </summary>
        internal void UpdateLayout(NumOfIOs nIOs, ProductIOsInfo hwInfo)
        {
            //Hide
            if (nIOs == null)
            {
                SV_Controls.Visibility = Visibility.Hidden;
                return;
            }

            //Show 
            SV_Controls.Visibility = Visibility.Visible;
            SP_HighStats.Visibility = (nIOs.InHigh > 0) ? Visibility.Visible : Visibility.Collapsed;
            SP_BiDir.Visibility = (nIOs.BidirIOs > 0) ? Visibility.Visible : Visibility.Collapsed;

            // When the descriptor equals the last one applied, the items and panels already match
            // it.
            if (_nIOs == nIOs)
            {
                return;
            }

            //Update All
            RefreshInputsGroup(nIOs.InLow, this._InputsL, nIOs.NumOfBiDirLow, 0, true);
            RefreshInputsGroup(nIOs.InHigh, this._InputsH, nIOs.NumOfBiDirHigh, nIOs.NumOfBiDirLow, false);

            // RefreshUI only appends, so the panels are emptied first to avoid adding the same
            // item twice.
            WP_OptIso.Children.Clear();
            WP_Diff.Children.Clear();
            WP_BiDir.Children.Clear();
            WP_High.Children.Clear();

            //Low
            GBOX_OptIso.Visibility = (nIOs.InIso > 0) ? Visibility.Visible : Visibility.Collapsed;
            // The low list is laid out as InIso items, then InDiff, then NumOfBiDirLow; for 4, 2
            // and 2 the ranges are 0-3, 4-5 and 6-7. GetRange throws if the list is shorter than
            // these counts.
            RefreshUI(this._InputsL.GetRange(0, nIOs.InIso), this.WP_OptIso, true);

            GBOX_Diff.Visibility = (nIOs.InDiff > 0) ? Visibility.Visible : Visibility.Collapsed;
            RefreshUI(this._InputsL.GetRange(nIOs.InIso, nIOs.InDiff), this.WP_Diff, true);

            GBOX_BiDir.Visibility = (nIOs.NumOfBiDirLow > 0) ? Visibility.Visible : Visibility.Collapsed;
            RefreshUI(this._InputsL.GetRange(nIOs.InIso + nIOs.InDiff, nIOs.NumOfBiDirLow), this.WP_BiDir, true);

            //High
            GBOX_High.Visibility = (nIOs.InHigh > 0) ? Visibility.Visible : Visibility.Collapsed;
            RefreshUI(_InputsH, this.WP_High, false);

            // Stored only after the layout has been applied without an exception.
            _nIOs = nIOs;

            // High items get the number of supported low items as offset, so their hardware index
            // continues after the low ones.
            var supportedL = SupportedLI;
            foreach (var i in supportedL)
            {
                i.SetHwInfo(hwInfo, 0);
            }
            foreach (var i in SupportedHI)
            {
                i.SetHwInfo(hwInfo, supportedL.Count);
            }
        }

        /// <summary>
        /// Values are written with _Updating set so the change handlers know the change came from
        /// the device. The modified markers those handlers set are then cleared, and the checks run
        /// once on the loaded state.
        /// </summary>
        internal void UpdateParameters(IOsParams ip)
        {
            _Updating = true;

            SITB_DInLog.Value = ip.DInLog;
            SITB_DInFilt.Value = ip.DInFilt;
            SITB_DInLogHigh.Value = ip.DInLogHigh;

            foreach (InputItem item in SupportedLI)
            {
                item.RefreshData(ip);
            }
            foreach (InputItem item in SupportedHI)
            {
                item.RefreshData(ip);
            }

            _Updating = false;
            ClearDataChanged();
            CheckDuplicatesAndHalls();
        }

        /// <summary>
        /// Appends one mode per supported low input, in index order, to ip.DInMode; high inputs
        /// contribute only their logic mask.
        /// </summary>
        internal void FillParamsForApplyAll(IOsParams ip)
        {
            ip.DInLog = SITB_DInLog.Value;
            ip.DInLogHigh = SITB_DInLogHigh.Value;
            ip.DInFilt = SITB_DInFilt.Value;

            foreach (InputItem item in SupportedLI)
            {
                ip.DInMode.Add((int)InputsOutputsHelper.GetModeValByCombos(item.CBOX_Mode, item.CBOX_Axis));
            }
        }

        /// <summary>
        /// Uses the same combo-to-mode encoding as FillParamsForApplyAll.
        /// </summary>
        internal List<uint> GetAllLowDInModes()
        {
            List<uint> modes = new List<uint>();
            foreach (InputItem item in SupportedLI)
            {
                modes.Add(InputsOutputsHelper.GetModeValByCombos(item.CBOX_Mode, item.CBOX_Axis));
            }
            return modes;
        }

        /// <summary>
        /// Resets the blue "modified" look on the text boxes and every supported item.
        /// </summary>
        internal void ClearDataChanged()
        {
            SITB_DInLog.SetNormalForeground();
            SITB_DInFilt.SetNormalForeground();
            SITB_DInLogHigh.SetNormalForeground();
            SITB_BiDirConfig.SetNormalForeground();
            foreach (InputItem item in SupportedLI)
            {
                item.SetNotModified();
            }
            foreach (InputItem item in SupportedHI)
            {
                item.SetNotModified();
            }
            DataChanged = false;
        }

        /// <summary>
        /// The duplicate and Hall warnings are collapsed too, so none remain visible while the
        /// controls are hidden.
        /// </summary>
        internal void HideUI()
        {
            SV_Controls.Visibility = Visibility.Hidden;
            SP_DupDef.Visibility = Visibility.Collapsed;
            SP_BadHalls.Visibility = Visibility.Collapsed;
            TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;
        }

        #region Private Methods
        /// <summary>
        /// Refresh View
        /// </summary>
        private void RefreshInputsGroup(int nInputs, List<InputItem> items, int nBiDir,
            int biDirOffset, bool isLow)
        {
            // Each index up to MaxIOs falls into one case: an existing item past nInputs is
            // disabled, an existing item within nInputs is re-enabled with a new direction bit,
            // and a missing index below nInputs gets a new item; indices past both counts are
            // skipped.
            int itemsCount = items.Count;
            for (int i = 0; i < DiscreteIOs.MaxIOs; i++)
            {
                //Check Already Supported
                if ((i >= nInputs) && (i < itemsCount))
                {
                    items[i].Supported = false;
                    continue;
                }

                // Direction inputs are the last nBiDir of the group. For nInputs 8 and nBiDir 2:
                // i=6 gives bit 0, i=7 gives bit 1, and i=5 gives -1, meaning no direction bit;
                // the offset is then added to non-negative bits.
                int nBiDirIdx = (i - nInputs) + nBiDir;
                nBiDirIdx = (nBiDirIdx >= 0) ? (nBiDirIdx + biDirOffset) : -1;

                //Updating...
                if (i < itemsCount)
                {
                    //Currently Supported
                    items[i].Supported = true;
                    items[i].BiDirBit = nBiDirIdx;

                    // Rebuilding the combos raises selection events; _Updating keeps them from
                    // running the duplicate checks.
                    _Updating = true;
                    items[i].ReInitCombos();
                    _Updating = false;

                    continue;
                }

                //New Inputs
                if (i < nInputs)
                {
                    // Handlers are attached only here, once per item, and capture isLow and the
                    // item for the reused lifetime of that item.
                    var item = new InputItem(i, nBiDirIdx, isLow);
                    item.CBOX_Mode.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(
                        (object s, SelectionChangedEventArgs e) => ComboBox_ModeSelectionChanged(s, isLow));
                    item.CBOX_Axis.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(
                        (object s, SelectionChangedEventArgs e) => ComboBox_ModeSelectionChanged(s, isLow));
                    item.CBOX_BiDir.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(
                        (object s, SelectionChangedEventArgs e) => ComboBox_BiDirSelectionChanged(s, item));
                    item.OnLogicLedClick += OnLogicLedClick;
                    //WP_? will be filled by RefreshUI()
                    items.Add(item);
                }
            }
        }

        /// <summary>
        /// Shows Supported Only
        /// </summary>
        private void RefreshUI(List<InputItem> items, WrapPanel wp, bool isLow)
        {
            // Positions are counted within the passed slice, so the first item and every
            // MaxIOsInRow-th item carry the column labels.
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (item.Supported)
                {
                    if ((i % DiscreteIOs.MaxIOsInRow) == 0)
                    {
                        item.LabelsVisible = true;
                        item.TBLOCK_Mode.Visibility = isLow ? Visibility.Visible : Visibility.Collapsed;
                        item.TBLOCK_Axis.Visibility = isLow ? Visibility.Visible : Visibility.Collapsed;
                        // The axis label reads as a port label when the device is a CI master.
                        item.TBLOCK_Axis.Text = CommAPIWrapper.IdentityContainer.IsCiMaster ? "Applied on Port:" : "Applied on Axis:";
                        item.TBLOCK_Dir.Visibility = item.HasBiDir ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else
                    {
                        item.LabelsVisible = false;
                    }
                    wp.Children.Add(items[i]);
                }
            }
        }

        /// <summary>
        /// XOR flips only the clicked input's bit in the mask of its group, and the new mask is
        /// written back to the text box.
        /// </summary>
        private void OnLogicLedClick(InputItem input)
        {
            if (input.IsLow)
            {
                SITB_DInLog.Value = SITB_DInLog.Value ^ (1 << input.InputNum);
            }
            else
            {
                SITB_DInLogHigh.Value = SITB_DInLogHigh.Value ^ (1 << input.InputNum);
            }
        }

        /// <summary>
        /// In CI master mode a port is identified by the first character of Axis, so Axis must be
        /// non-empty; a disconnected port passes -1 to every item.
        /// </summary>
        private void SetPortLeds(List<InputItem> inputs, int val)
        {
            if (CommAPIWrapper.IdentityContainer.IsCiMaster
                && !CiInfoHandler.Instance.IsPortConnected(Axis[0]))
            {
                val = -1;
            }
            for (int i = 0; i < inputs.Count; i++)
            {
                inputs[i].SetPortColor(val);
            }
        }

        /// <summary>
        /// The Hall check reads the logic LED colours, so it must run after they are updated.
        /// </summary>
        private void SetLogLeds(List<InputItem> inputs, int val)
        {
            for (int i = 0; i < inputs.Count; i++)
            {
                inputs[i].SetLogColor(val, _Updating);
            }
            CheckHallsValidity();
            DataChanged = true;
        }

        private void SetBiDirCombos(SmartIntTextBox sitb)
        {
            _SettingBiDirByValue = true;
            foreach (var item in SupportedLI)
            {
                item.SetBiDirCombo(sitb.Value, _Updating);
            }
            foreach (var item in SupportedHI)
            {
                item.SetBiDirCombo(sitb.Value, _Updating);
            }
            _SettingBiDirByValue = false;
        }

        private void ComboBox_ModeSelectionChanged(object sender, bool isLow)
        {
            ((ComboBox)sender).Foreground = Commons.CLR_Blue;
            DataChanged = true;
            if (isLow && !_Updating)
            {
                CheckDuplicatesAndHalls();
            }
        }

        /// <summary>
        /// Flips this item's direction bit so the mask text box follows the user's combo choice.
        /// </summary>
        private void ComboBox_BiDirSelectionChanged(object sender, InputItem item)
        {
            ((ComboBox)sender).Foreground = Commons.CLR_Blue;
            DataChanged = true;
            if (!_SettingBiDirByValue)
            {
                SITB_BiDirConfig.Value = SITB_BiDirConfig.Value ^ (1 << item.BiDirBit);
            }
        }

        /// <summary>
        /// Only mode indexes of 2 and above take part. Two low inputs with the same such mode that
        /// share any axis character are both marked; for example, modes 3 and 3 with axes A,B and B
        /// share B and are flagged.
        /// </summary>
        private void CheckDuplicatesAndHalls()
        {
            SP_DupDef.Visibility = Visibility.Collapsed;
            var axesChar = new List<char[]>();
            var items = SupportedLI;
            foreach (var item in items)
            {
                item.BRDR_Duplicate.Visibility = Visibility.Hidden;
                axesChar.Add(InputsOutputsHelper.ParseAxisComboBox((string)item.CBOX_Axis.SelectedItem));
            }

            for (int i = 0; i < items.Count - 1; i++)
            {
                int modeIdx = items[i].CBOX_Mode.SelectedIndex;
                if (modeIdx >= 2)
                {
                    var iAxes = axesChar[i];
                    for (int j = i + 1; j < items.Count; j++)
                    {
                        int modeJdx = items[j].CBOX_Mode.SelectedIndex;
                        if ((modeJdx >= 2) && (modeIdx == modeJdx))
                        {
                            if (axesChar[j].Any(d => iAxes.Contains(d)))
                            {
                                SP_DupDef.Visibility = Visibility.Visible;
                                items[i].BRDR_Duplicate.Visibility = Visibility.Visible;
                                items[j].BRDR_Duplicate.Visibility = Visibility.Visible;
                            }
                        }
                    }
                }
            }
            CheckHallsValidity();
        }

        /// <summary>
        /// An input in Hall mode needs the next two inputs as Hall B and C with mode index 0, and
        /// their logic LEDs must match its own initial or non-initial state. With 8 inputs, a Hall
        /// input at index 6 or 7 has no room for two followers and is marked bad.
        /// </summary>
        private void CheckHallsValidity()
        {
            SP_BadHalls.Visibility = Visibility.Collapsed;
            var items = SupportedLI;
            foreach (var item in items)
            {
                item.BRDR_Halls.Visibility = Visibility.Hidden;
                item.TBLOCK_Hall.Text = "";
            }
            for (int i = 0; i < items.Count; i++)
            {
                //Hall Sensor Analog ABCM
                if (items[i].CBOX_Mode.SelectedIndex == InputItem.HallsIdx)
                {
                    if (i >= items.Count - 2)
                    {
                        SetBadHall(items[i]);
                        continue;
                    }

                    CheckNextHall(items[i + 1], "B");
                    CheckNextHall(items[i + 2], "C");

                    bool isOk1 = object.Equals(items[i].LED_Log.LedColor, GeneralLed.InitialLedColor);
                    bool isOk2 = object.Equals(items[i + 1].LED_Log.LedColor, GeneralLed.InitialLedColor);
                    bool isOk3 = object.Equals(items[i + 2].LED_Log.LedColor, GeneralLed.InitialLedColor);
                    if (isOk1 != isOk2)
                    {
                        SetBadHall(items[i + 1]);
                    }
                    if (isOk1 != isOk3)
                    {
                        SetBadHall(items[i + 2]);
                    }
                }
            }
        }

        private void SetBadHall(InputItem input)
        {
            SP_BadHalls.Visibility = Visibility.Visible;
            input.BRDR_Halls.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Labels the follower input and marks it bad in red unless its mode index is 0.
        /// </summary>
        private void CheckNextHall(InputItem input, string axis)
        {
            input.TBLOCK_Hall.Text = "Hall " + axis;
            if (input.CBOX_Mode.SelectedIndex != 0)
            {
                SP_BadHalls.Visibility = Visibility.Visible;
                input.BRDR_Halls.Visibility = Visibility.Visible;
                input.TBLOCK_Hall.Foreground = Commons.CLR_RedDark;
            }
            else
            {
                input.TBLOCK_Hall.Foreground = Commons.CLR_Blue;
            }
        }
        #endregion
    }
}
