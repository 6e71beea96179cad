/*
 * Binds a force or current command-source panel to drive parameters. Initialize picks the Force or
 * Curr mnemonic prefix from the sensor flag, builds a segment table sized by the CmdVal array
 * length, and registers each control with its mnemonic in Parameters. The command-source combo box
 * decides which panel is shown and where the first hold-time box lives: inside the table, or as a
 * standalone time-to-stay field. For the analog-input source, the AInMode index is read through
 * _GetAInMode, whose OnDone callback connects the status handler so the matching AInPort value is
 * polled into an internal text box and mirrored on screen. Table edits refresh a summary of which
 * segments run and their estimated duration.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using StatusesLib;
using GeneralComms;
using PCSuiteControls;
using SyvaZo;
using SyvaZo.Services;
using System;
using PCSuiteCommons.CustomControls;
using GeneralServices;

namespace TuningLib.Force
{
    /// <summary>
    /// Interaction logic for CommandSource.xaml
    /// </summary>
    public partial class CommandSource
    {
        #region ==================== Init & Dispose ====================
        /// <summary>
        /// Mnemonic-to-control bindings filled by InitCommands, which clears and rebuilds the list
        /// on each call, so Initialize must run before callers read it.
        /// </summary>
        public List<MsgToControlArgs> Parameters { get; } = new List<MsgToControlArgs>();

        /// <summary>
        /// Target control for the polled AInPort value; its TextChanged handler copies the text and
        /// tooltip into TBOX_InPort.
        /// </summary>
        readonly TextBox _TBOX_AInPort = new TextBox();

        readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        /// <summary>
        /// Reused list holding the single AInPort binding; it is cleared before each Connect so
        /// only the current port is polled.
        /// </summary>
        readonly List<MsgToControlArgs> _StatusCommands = new List<MsgToControlArgs>();
        readonly GetAInModeIdxWithMode _GetAInMode = new GetAInModeIdxWithMode();

        /// <summary>
        /// Wires the AInMode callback, the port mirror and the table status refresh, and hides the
        /// analog, schedule and info panels until a command source is chosen.
        /// </summary>
        public CommandSource()
        {
            InitializeComponent();
            _GetAInMode.OnDone += GotAInMode;
            _TBOX_AInPort.TextChanged += TBOX_AInPortOnTextChanged;
            CTRL_Table.DataChangedEvent += TableDataChangedEvent;
            SP_Analog.Visibility = Visibility.Collapsed;
            DP_Schedule.Visibility = Visibility.Collapsed;
            SP_MoreInfo.Visibility = Visibility.Collapsed;
        }

        string ModePrefix
        {
            // Mnemonic prefix; for example, with a force sensor the row 1 value binds to
            // ForceCmdVal[1], and without one it binds to CurrCmdVal[1].
            get { return _NoForceSensor ? "Curr" : "Force"; }
        }

        string ModeType
        {
            get { return _NoForceSensor ? "Current" : "Force"; }
        }

        string ModeUnits
        {
            get { return "[" + (_NoForceSensor ? "mA" : "force-units") + "/sec]"; }
        }

        /// <summary>
        /// Order matters here: the fields are set before ChangeAxis and the mode properties read
        /// them, and the table must exist before InitCommands reads its cells.
        /// </summary>
        public void Initialize(string axis, bool noForceSensor)
        {
            _Axis = axis;
            _NoForceSensor = noForceSensor;

            // ChangeAxis needs _Axis set first, and it may start the AInMode read if the combo box
            // already selects index 0.
            ChangeAxis(_Axis);
            Services.InitCurrCmdSrcAndCurrRefMaster(CBOX_ForceCmdSrc, CBOX_CurrRefMaster, noForceSensor);

            // Create the Commands table, using the actual max array index
            MessageData dataObj = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(ModePrefix + "CmdVal");

            // One header per array element, 1-based: a MaxArrayIndex of 4 gives [1] to [4].
            GridTable.RowsData rows = new GridTable.RowsData();
            for (int i = 1; i <= dataObj.MaxArrayIndex; i++)
                rows.Headers.Add(string.Format("[{0}]", i));

            // The column order fixes the TableData indices used elsewhere: 0 is slope, 1 is hold
            // time, 2 is value.
            List<GridTable.ColumnData> cols = new List<GridTable.ColumnData>()
                                              {
                                                  new GridTable.ColumnData() {Header = "Slope " + ModeUnits, Width = 160},
                                                  new GridTable.ColumnData() {Header = "Hold Time [msec]", Width = 100, IsAllowNegative = true},
                                                  new GridTable.ColumnData() {Header = "Value", Width = 80, IsAllowNegative = true}
                                              };

            CTRL_Table.CreateTable(cols, rows, false);

            SetModeTexts();
            // InitCommands reads CTRL_Table.TableData, so the table must be created first.
            InitCommands(dataObj.MaxArrayIndex);
        }

        public void Disconnect()
        {
            // Stops status polling for the AInPort value.
            _StatusHandler.Disconnect(true);
        }

        #endregion

        #region ==================== Init & Dispose ====================

        string _Axis;
        /// <summary>
        /// Set while the code updates the checkbox from the first hold time, so the
        /// Checked/Unchecked handlers don't write back into the box.
        /// </summary>
        bool _UpdatingCheckbox;
        bool _NoForceSensor;
        public bool IsTableDataValid { get { return CTRL_Table.IsDataValid; } }

        /// <summary>
        /// Retargets the status handler and restarts the AInPort lookup for the new axis.
        /// </summary>
        public void ChangeAxis(string axis)
        {
            _Axis = axis;
            _StatusHandler.Axis = axis;
            HandleAInPortStatus();
        }

        void HandleAInPortStatus()
        {
            // Polling of the previous port always stops here; it resumes only when source 0
            // (analog input) is selected and GotAInMode connects the new port.
            _StatusHandler.Disconnect(true);
            if (CBOX_ForceCmdSrc.SelectedIndex == 0)
                _GetAInMode.Start(_Axis, 4);
        }

        /// <summary>
        /// An error or an index of -1 only updates the texts and leaves polling off; otherwise
        /// index 0 maps to AInPort and, for example, 2 maps to AInPort[2].
        /// </summary>
        void GotAInMode(int aInModeIdx, string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                SetInPortTexts("", "Error reading AInMode", error);
                return;
            }

            if (aInModeIdx == -1)
            {
                SetInPortTexts("", ModeType + " Command isn't assigned at any AInMode");
                return;
            }

            string aInPort = aInModeIdx == 0 ? "AInPort" : string.Format("AInPort[{0}]", aInModeIdx);

            // Dispatcher.Invoke runs the UI and status-handler updates on the control's thread,
            // whichever thread raised OnDone.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
            {
                TBLOCK_AnalogInputAxis.Text = aInModeIdx.ToString();
                _StatusCommands.Clear();
                _StatusCommands.Add(new MsgToControlArgs(aInPort, _TBOX_AInPort));
                _StatusHandler.Connect(_Axis, _StatusCommands);
            }));
        }

        /// <summary>
        /// Marshals to the UI thread for the same reason; passing no tooltip clears any previous
        /// one.
        /// </summary>
        void SetInPortTexts(string axis, string text, string tooltip = null)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
            {
                TBLOCK_AnalogInputAxis.Text = axis;
                TBOX_InPort.Text = text;
                TBOX_InPort.ToolTip = tooltip;
            }));
        }

        /// <summary>
        /// Rewrites the labels for the Force or Current mode; it expects the combo box to hold at
        /// least three ComboBoxItem entries.
        /// </summary>
        void SetModeTexts()
        {
            LBL_Src.Content = ModeType + " command source:";
            CBOX_ForceCmdSrc.ToolTip = "Defines the source of the " + ModeType + " command";
            (CBOX_ForceCmdSrc.Items[1] as ComboBoxItem).Content = "1 - Scheduled " + ModeType + " Command values";
            (CBOX_ForceCmdSrc.Items[2] as ComboBoxItem).Content = "2 - Scheduled " + ModeType + " Command values (interpolated)";

            LBL_Time.Content = "Time to stay in " + ModeType + " Control Operation Mode:";
            CHECKB_UnlimitedTime.ToolTip = ModePrefix + "CmdHTime[1]; Defines the time to stay at " + ModeType + " Control Operation Mode";
            TBLOCK_Note1.Text = "In " + ModeType + " Control Operation Mode, the time to stay within\n" +
                                "this mode is counted only once and when the motor is enabled.";
            TBLOCK_Note2.Text = "This table of time/values sets will be used to evaluate a series of " +
                                ModeType + " commands (segment value), with each value provided for a time in msec defined by the segment slope and hold time. Once a segment time ends, " +
                                "the command moves to the next segment. Segment time is the time required for the slope to reach the segment command value plus the Hold time. " +
                                 "If a given segment hold time is 0, the Operation Mode will switch to Position Operation Mode upon reaching this segment. " +
                                "If a given segment Hold Time is -1, it will stay in that segment forever. " +
                                "If the last segment is reached, it will remain active forever. " +
                                "The " + ModePrefix + "CmdIndex and " + ModePrefix + "CmdCntr can be used to record this process.";
        }

        /// <summary>
        /// Each row i adds three bindings with a 1-based mnemonic index; for example, row 0 gives
        /// ForceCmdSlope[1], ForceCmdHTime[1] and ForceCmdVal[1].
        /// </summary>
        void InitCommands(int maxArrIdx)
        {
            string modePrefix = ModePrefix;

            // Add all commands to Parameters
            Parameters.Clear();
            // The command-source binding comes first, followed by the optional CurrRefMaster and
            // then the table rows.
            Parameters.Add(new MsgToControlArgs(modePrefix + "CmdSrc", CBOX_ForceCmdSrc));
            // Add CurrRefMaster only if it is available
            if (_NoForceSensor && CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("CurrRefMaster") != null)
                Parameters.Add(new MsgToControlArgs("CurrRefMaster", CBOX_CurrRefMaster));

            List<SmartTextBox> slopes = CTRL_Table.TableData[0];
            List<SmartTextBox> holdTimes = CTRL_Table.TableData[1];
            List<SmartTextBox> values = CTRL_Table.TableData[2];
            
            // Keep the unlimited time checkbox in sync with the first hold time
            ((SmartIntTextBox)holdTimes[0]).DataChangedEvent += box =>
            {
                // A negative first hold time means stay forever, so the checkbox follows its sign;
                // the flag stops the resulting Checked/Unchecked event from writing -1 or 0 back
                // into the box.
                _UpdatingCheckbox = true;
                CHECKB_UnlimitedTime.IsChecked = box.Value < 0;
                _UpdatingCheckbox = false;
            };

            // Covers maxArrIdx rows, matching the table built from the same MaxArrayIndex.
            for (int i = 0; i < maxArrIdx; i++)
            {
                slopes[i].ToolTip = "Slope, in " + ModeUnits + ", to be used when building a new " + ModeType + " command (at the beginning of each segment)";
                holdTimes[i].ToolTip = "Defines the time to stay at this segment, applying the requested " + ModeType + " command value";
                values[i].ToolTip = "Defines the desired " + ModeType + " command to apply during this segment";
                
                Parameters.Add(new MsgToControlArgs(string.Format("{0}CmdSlope[{1}]", modePrefix, i + 1), slopes[i]));
                Parameters.Add(new MsgToControlArgs(string.Format("{0}CmdHTime[{1}]", modePrefix, i + 1), holdTimes[i]));
                Parameters.Add(new MsgToControlArgs(string.Format("{0}CmdVal[{1}]", modePrefix, i + 1), values[i]));
            }
        }

        void CBOX_ForceCmdSrc_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            HandleAInPortStatus();

            // First hold-time cell (CmdHTime[1]); it moves between the table and CC_TimeToStay
            // depending on the source.
            SmartTextBox unlimitedTimeBox = CTRL_Table.TableData[1][0];
            switch (CBOX_ForceCmdSrc.SelectedIndex)
            {
                // Analog input (0) and master-follow (3) use no schedule, so the first hold time
                // is shown alone as the time to stay, styled as a standalone box that is
                // positive-only and accepts the mouse wheel.
                case 0:
                case 3:
                    {
                        TBLOCK_Desc.Text = CBOX_ForceCmdSrc.SelectedIndex == 0
                            ? "The " + ModeType + " command is a user defined analog input (including the analog input deadband, offset, filter and gain). " +
                              "Use the I/O Analog Inputs tool to select and define the parameters of an analog input to be used as " + ModeType + " command."
                            : "The current command is equal and following the CurrRef of the selected Master axis.\n" +
                              "The goal of this mode is for two motors to equally drive the same mechanical\u00A0axis.";

                        DP_Schedule.Visibility = Visibility.Collapsed;
                        SP_Analog.Visibility = Visibility.Visible;

                        CTRL_Table.RemoveControlFromGrid(unlimitedTimeBox);
                        CC_TimeToStay.Content = unlimitedTimeBox;
                        unlimitedTimeBox.BorderThickness = new Thickness(1);
                        unlimitedTimeBox.TextAlignment = TextAlignment.Left;
                        unlimitedTimeBox.IsAllowWheel = true;
                        unlimitedTimeBox.IsPosOnly = true;
                        break;
                    }
                case 1:
                    {
                        TBLOCK_Desc.Text = "The " + ModeType + " command is a user defined series of values " +
                                           "as defined by the " + ModePrefix + "CmdSlope[], " + ModePrefix + "CmdHTime[] and " + ModePrefix + "CmdVal[] arrays.";
                        break;
                    }
                case 2:
                    {
                        TBLOCK_Desc.Text = "This mode is not supported at the moment. It will behave like the 'Scheduled " + ModeType + " Command values' mode. Please avoid using it.";
                        break;
                    }
                // Other indices hide both panels and leave the first hold-time box wherever it
                // currently is.
                default:
                    {
                        TBLOCK_Desc.Text = "Unknown command source";
                        SP_Analog.Visibility = Visibility.Collapsed;
                        DP_Schedule.Visibility = Visibility.Collapsed;
                        break;
                    }
            }

            // Scheduled sources put the box back into the table with cell styling, where negative
            // values such as -1 for forever are allowed again.
            if (CBOX_ForceCmdSrc.SelectedIndex == 1 || CBOX_ForceCmdSrc.SelectedIndex == 2)
            {
                SP_Analog.Visibility = Visibility.Collapsed;
                DP_Schedule.Visibility = Visibility.Visible;

                CC_TimeToStay.Content = null;
                unlimitedTimeBox.TextAlignment = TextAlignment.Center;
                unlimitedTimeBox.IsAllowWheel = false;
                unlimitedTimeBox.IsPosOnly = false;
                unlimitedTimeBox.BorderThickness = new Thickness(0, 0, 1, 1);
                CTRL_Table.AddControlToGrid(unlimitedTimeBox);
            }

            // Index 3 swaps the analog-input panel for the master-axis selector.
            DP_AnalogInput.Visibility = CBOX_ForceCmdSrc.SelectedIndex == 3 ? Visibility.Collapsed : Visibility.Visible;
            DP_CurrRefMaster.Visibility = CBOX_ForceCmdSrc.SelectedIndex == 3 ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        /// <summary>
        /// Summarises the schedule in LBL_TableStatus: which segments run before a stop, and their
        /// estimated time.
        /// </summary>
        void TableDataChangedEvent()
        {
            List<SmartTextBox> holdTimes = CTRL_Table.TableData.Count > 1 ? CTRL_Table.TableData[1] : null;
            if (holdTimes == null || holdTimes.Count == 0)
            {
                LBL_TableStatus.Content = "undefined";
                return;
            }

            // A zero first hold time means no segments run; a negative one keeps segment 1
            // forever, matching the checkbox handlers.
            if (holdTimes[0].GetDoubleValue() == 0)
            {
                LBL_TableStatus.Content = "none (0 msec)";
                return;
            }

            if (holdTimes[0].GetDoubleValue() < 0)
            {
                LBL_TableStatus.Content = "1 (forever)";
                return;
            }

            int lastValidIdx;
            // Scans to the first valid row whose hold time is zero or negative; every earlier row
            // must be valid in all three columns and have a nonzero slope, or its 1-based index is
            // reported instead.
            for (lastValidIdx = 0; lastValidIdx < holdTimes.Count; lastValidIdx++)
            {
                if (holdTimes[lastValidIdx].IsValid && holdTimes[lastValidIdx].GetDoubleValue() <= 0)
                    break;
                if (!CTRL_Table.TableData[0][lastValidIdx].IsValid || !CTRL_Table.TableData[1][lastValidIdx].IsValid || !CTRL_Table.TableData[2][lastValidIdx].IsValid)
                {
                    LBL_TableStatus.Content = string.Format("Invalid value at index [{0}]", lastValidIdx + 1);
                    return;
                }

                if (CTRL_Table.TableData[0][lastValidIdx].GetDoubleValue() == 0)
                {
                    LBL_TableStatus.Content = string.Format("Slope[{0}] can't be zero", lastValidIdx + 1);
                    return;
                }
            }

            // calc estimated total time
            double totalTime = holdTimes[0].GetDoubleValue();

            // If no row stopped the scan, the last row is treated as the forever segment and left
            // out of the time sum.
            int lastSeg = lastValidIdx == holdTimes.Count ? lastValidIdx - 1 : lastValidIdx;
            // Worked example: hold times 100, 200, 0, slopes 10, 20, 30 and values 5, 9, 1 stop
            // the scan at index 2, so lastSeg is 2 and only i=1 runs; the total is 100 + 200 + 200
            // = 500.
            for (int i = 1; i < lastSeg; i++)
            {
                double curSlope = CTRL_Table.TableData[0][i].GetDoubleValue();
                // Slope is checked as non-zero by the loop above for every row before
                // lastValidIdx, so this division never divides by zero.
                double diff = CTRL_Table.TableData[2][i].GetDoubleValue() - CTRL_Table.TableData[2][i - 1].GetDoubleValue();
                // Slope is per second, so slope/1000 is per msec; values 5 then 9 at slope 20 take
                // 4/0.02 = 200 msec, plus that row's hold time. Segment 1 contributes only its
                // hold time.
                totalTime += Math.Abs(diff) / (curSlope / 1000) + holdTimes[i].GetDoubleValue();
            }

            // Build text
            string text;
            // Three rows, all positive, give "1 - 2 (~t msec) + seg. 3 forever"; a -1 stop adds
            // its own segment as forever; a 0 stop ends the list there, as in "1 - 2 (~500 msec)".
            if (lastValidIdx == holdTimes.Count)
                text = string.Format("1 - {0} (~{1} msec) + seg. {2} forever", lastValidIdx - 1, (int)totalTime, lastValidIdx);
            else if (holdTimes[lastValidIdx].GetDoubleValue() < 0)
                text = string.Format("1 - {0} (~{1} msec) + seg. {2} forever", lastValidIdx, (int)totalTime, lastValidIdx + 1);
            else
                text = string.Format("1 - {0} (~{1} msec)", lastValidIdx, (int)totalTime);

            LBL_TableStatus.Content = text;
        }

        void TBOX_AInPortOnTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs textChangedEventArgs)
        {
            // Mirrors the polled value and prefixes the tooltip with the one taken from the status
            // binding.
            TBOX_InPort.Text = _TBOX_AInPort.Text;
            TBOX_InPort.ToolTip = string.Format("{0} the value of the analog input that is defined as the {1} Feedback input for this axis", _TBOX_AInPort.ToolTip, ModeType);
        }

        private void CHECKB_UnlimitedTime_OnChecked(object sender, RoutedEventArgs e)
        {
            // Checked writes -1 (forever) into the first hold time; unchecked writes 0, which the
            // status shows as none.
            if (!_UpdatingCheckbox)
                CTRL_Table.TableData[1][0].SetDoubleValue(-1);
        }

        private void CHECKB_UnlimitedTime_OnUnchecked(object sender, RoutedEventArgs e)
        {
            if (!_UpdatingCheckbox)
                CTRL_Table.TableData[1][0].SetDoubleValue(0);
        }

        private void BTN_ShowMoreInfo_OnClick(object sender, RoutedEventArgs e)
        {
            // Swaps the table for the info panel; the close button reverses this.
            DP_Table.Visibility = Visibility.Collapsed;
            SP_MoreInfo.Visibility = Visibility.Visible;
        }

        private void BTN_CloseMoreInfo_OnClick(object sender, RoutedEventArgs e)
        {
            SP_MoreInfo.Visibility = Visibility.Collapsed;
            DP_Table.Visibility = Visibility.Visible;
        }


    }
}
