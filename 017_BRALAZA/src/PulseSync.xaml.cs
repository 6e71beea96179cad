/*
 * Drives a device page for pulse channels A to D. It binds the cycle controls and four PulseConfig
 * panels to device variables through a DataControlsSync, reads them on connect or refresh,
 * validates and writes them on apply, and redraws a stepped chart after each transfer. Each pulse
 * is drawn as a two-level trace in its own band of a 0 to 12 Y axis, and the band offsets are
 * indexed in the same order as the PulseConfig list. Pressing a pulse's Active button sends a
 * force-active message and flattens that pulse's trace. Every colour change repaints existing
 * traces and saves all four colours to settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using GeneralComms;
using PCSuiteCommons;
using Steema.TeeChart.WPF;
using Steema.TeeChart.WPF.Drawing;
using System.Windows.Threading;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls;
using System.Runtime.CompilerServices;
using QualaTix;
using SyvaZo;
using StatusesLib;
using Steema.TeeChart.WPF.Styles;

namespace BRALAZA
{
    public partial class PulseSync : StyledUserControl, IMainTool, INotifyPropertyChanged ,IApplyOrRefreshData
    {
        /// <summary>
        /// Each colour setter raises its own change notification and then calls
        /// OnPulseColorChanged, which repaints and saves all four colours, not just the one that
        /// changed.
        /// </summary>
        private Color _PulseAColor = Colors.Red;
        public Color PulseAColor
        {
            get => _PulseAColor;
            set
            {
                _PulseAColor = value;
                OnPropertyChanged(nameof(PulseAColor));
                OnPulseColorChanged();
            }
        }

        private Color _PulseBColor = Colors.Blue;
        public Color PulseBColor
        {
            get => _PulseBColor;
            set
            {
                _PulseBColor = value;
                OnPropertyChanged(nameof(PulseBColor));
                OnPulseColorChanged();
            }
        }

        private Color _PulseCColor = Colors.Green;
        public Color PulseCColor
        {
            get => _PulseCColor;
            set
            {
                _PulseCColor = value;
                OnPropertyChanged(nameof(PulseCColor));
                OnPulseColorChanged();
            }
        }

        private Color _PulseDColor = Colors.Violet;
        public Color PulseDColor
        {
            get => _PulseDColor;
            set
            {
                _PulseDColor = value;
                OnPropertyChanged(nameof(PulseDColor));
                OnPulseColorChanged();
            }
        }

        /// <summary>
        /// The left axis runs 0 to 12, and TChart_AfterDraw splits the plot area into this many
        /// cells in each direction, so each horizontal dashed line falls on a whole Y value.
        /// </summary>
        private const int NumOfGridLines = 12;
        private const string PSPulseAColorStr = "PS_PulseAColor";
        private const string PSPulseBColorStr = "PS_PulseBColor";
        private const string PSPulseCColorStr = "PS_PulseCColor";
        private const string PSPulseDColorStr = "PS_PulseDColor";
        private readonly List<PulseConfig> _PulseConfigs;
        /// <summary>
        /// Low levels of pulses A, B, C and D, in the order of _PulseConfigs. Each trace moves only
        /// between its offset and offset + 1, so the bands 10-11, 7-8, 4-5 and 1-2 never overlap.
        /// </summary>
        private readonly List<int> _PulseGraphYOffsets = new List<int>() { 10, 7, 4, 1 };
        private readonly TChart _TChart;
        /// <summary>
        /// Only the DataControlsSync callback sets this to true, and a finished transfer or
        /// Disconnect clears it. IsCanExitPage reads it to decide whether to warn about unsaved
        /// changes.
        /// </summary>
        private bool _DataChanged = false;
        public bool DataChanged
        {
            get => _DataChanged;
            set
            {
                _DataChanged = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Maps a pulse letter to its current trace. DrawGraph clears it together with the chart
        /// series, so it holds only pulses drawn since the last redraw, and a missing key means
        /// that pulse has no trace.
        /// </summary>
        private readonly Dictionary<char, FastLine> _PulseToLine = new Dictionary<char, FastLine>();
        private readonly APISendWrapper _SetForceActive = new APISendWrapper(true);

        private bool _Enabled = false;
        public bool Enabled
        {
            get
            {
                return _Enabled;
            }

            set 
            {
                _Enabled = value;
                OnPropertyChanged();
            }
        }
        public PulseSync()
        {
            this.InitializeComponent();
            // The colour pickers bind to the Pulse*Color properties through this DataContext.
            this.DataContext = this;
            // The order here must match _PulseGraphYOffsets and the letter arithmetic in
            // OnActiveBtnChange, which turns 'A' into index 0.
            _PulseConfigs = new List<PulseConfig>() { PConfig_A, PConfig_B, PConfig_C, PConfig_D };
            var onDown = new Action<char>((char p) => OnActiveBtnChange(p, true));
            var onUp = new Action<char>((char p) => OnActiveBtnChange(p, false));
            foreach (var pulseConfig in _PulseConfigs)
            {
                pulseConfig.OnActiveBtnDown += onDown;
                pulseConfig.OnActiveBtnUp += onUp;
            }
           
            // Pairs device variable names with the controls that show them, and each panel adds
            // its own pairs. Connect hands the full list to InitCommands before the first
            // transfer.
            _Commands = new List<MsgToControlArgs>()
            {
                new MsgToControlArgs("PSOn", CBOX_IsCyclic),
                new MsgToControlArgs("PSCycle", SITB_CycleLength)
            };
            foreach (var pulseConfig in _PulseConfigs)
                _Commands.AddRange(pulseConfig.GetCommandsForUpload());

            _DataControlsSync = new DataControlsSync(ToolStr, () => DataChanged = true);
            _DataControlsSync.UploadEndedEvent += (s, e) => OnTransferEnded();
            _DataControlsSync.DownloadEndedEvent += (s, e) => OnTransferEnded();
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            CBOX_IsCyclic.Checked += CBOX_IsCyclic_Checked;
            CBOX_IsCyclic.Unchecked += CBOX_IsCyclic_Checked;
            // Field initializers run before the constructor body, so the hidden _PSOnTextBox
            // already exists here. It never appears on screen and only receives the PSOn status
            // value that Connect subscribes to.
            _PSOnTextBox.TextChanged += PSOnTextBox_TextChanged;
            //LOCALIZATION
            CBOX_IsCyclic.ToolTip = Local.CyclicModeToolTip;
            SITB_CycleLength.ToolTip = Local.CycleLengthToolTip;
            // The chart is built last. Its AfterDraw handler reads _TChart, which is assigned in
            // this same statement.
            TC_Chart.Content = _TChart = InitializeTChart();
        }

        private int _CycleLength => SITB_CycleLength.Value;
        private readonly List<MsgToControlArgs> _Commands;
        private readonly DataControlsSync _DataControlsSync;
        /// <summary>
        /// All four stored strings are read before any property is assigned. Each setter saves all
        /// four current colours, so assigning A first would overwrite the stored B, C and D values
        /// before they were read. A stored string that isn't a colour makes ColorConverter throw.
        /// </summary>
        private void LoadPulsesColor()
        {
            var pulseAColor = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(PSPulseAColorStr, Colors.Red.ToString());
            var pulseBColor = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(PSPulseBColorStr, Colors.Blue.ToString());
            var pulseCColor = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(PSPulseCColorStr, Colors.Green.ToString());
            var pulseDColor = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(PSPulseDColorStr, Colors.Violet.ToString());
            PulseAColor = (Color)ColorConverter.ConvertFromString(pulseAColor);
            PulseBColor = (Color)ColorConverter.ConvertFromString(pulseBColor);
            PulseCColor = (Color)ColorConverter.ConvertFromString(pulseCColor);
            PulseDColor = (Color)ColorConverter.ConvertFromString(pulseDColor);
        }


        #region GRAPH
        private TChart InitializeTChart()
        {
            var chart = new TChart();
            chart.Legend.Visible = false;
            chart.Header.Visible = false;
            chart.Axes.Top.AxisPen.Visible = false;
            chart.Axes.Right.AxisPen.Visible = false;
            chart.Axes.Left.AxisPen.Visible = false;
            chart.Axes.Bottom.AxisPen.Visible = false;

            chart.Axes.Bottom.Title.Text = "Time [ns]";
            chart.Axes.Bottom.Title.Visible = true;
            chart.Axes.Bottom.Title.Font.Size = 8;
            chart.Axes.Left.SetMinMax(0, 12);
            chart.Axes.Left.Increment = 1;
            chart.Axes.Left.Grid.Visible = false;
            // AddCustomYAxisLabels below turns the left labels back on, so only its four custom
            // labels show.
            chart.Axes.Left.Labels.Visible = false;
            chart.AfterDraw += TChart_AfterDraw;
            chart.Panel.MarginLeft = 1;
            chart.Panel.MarginRight = 1;
            chart.Panel.MarginTop = 0;
            chart.Panel.MarginBottom = 0;

            AddCustomYAxisLabels(chart);

            return chart;
        }

        private void AddCustomYAxisLabels(TChart chart)
        {
            var axis = chart.Axes.Left;

            axis.Labels.Items.Clear();

            foreach (int yValue in _PulseGraphYOffsets)
            {
                // Each label reads "0" and marks a pulse's low level at its band offset.
                axis.Labels.Items.Add(yValue, "0");
            }

            axis.Labels.Visible = true;
        }

        /// <summary>
        /// Draws 13 dashed lines in each direction, i = 0 through 12, to form the 12 by 12 grid.
        /// For example, a 240-pixel-high plot area gives stepY = 20, so a horizontal line falls
        /// every 20 pixels. Positions are rounded to whole pixels.
        /// </summary>
        private void TChart_AfterDraw(object sender, Graphics3D g)
        {
            var chartRect = _TChart.Chart.ChartRect;

            if (chartRect.Width <= 0 || chartRect.Height <= 0)
                return;

            double width = chartRect.Right - chartRect.Left;
            double height = chartRect.Bottom - chartRect.Top;

            double stepX = width / NumOfGridLines;
            double stepY = height / NumOfGridLines;

            g.Pen.Style = System.Windows.Media.DashStyles.Dash;
            g.Pen.Color = Colors.Gray;
            for (int i = 0; i <= NumOfGridLines; i++)
            {
                double chartX = chartRect.Left + (i * stepX);
                double chartY = chartRect.Top + (i * stepY);

                g.HorizontalLine(chartRect.Left, chartRect.Right, Math.Round(chartY));
                g.VerticalLine(Math.Round(chartX), chartRect.Top, chartRect.Bottom);
            }
        }

        #endregion

        #region GRAPH ACTION_EVENTS
        public void DrawGraph()
        {
            // Dispatcher.Invoke with Send priority runs the redraw synchronously on the control's
            // thread. Series and the line map are rebuilt from scratch each time, so
            // AddPulseSeries can add dictionary keys without meeting duplicates.
            Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
            {
                _PulseToLine.Clear();
                _TChart.Axes.Bottom.SetMinMax(0, _CycleLength);
                _TChart.Axes.Bottom.Increment = _CycleLength / 4;
                _TChart.Series.Clear();

                for (int i = 0; i < _PulseConfigs.Count; i++)
                {
                    var yOffset = _PulseGraphYOffsets[i];
                    var pulseConfig = _PulseConfigs[i];
                    // Disabled pulses get no series and no map entry, so force-active toggles and
                    // colour changes skip them.
                    if (_PulseConfigs[i].Enable)
                        AddPulseSeries(pulseConfig, yOffset);
                }
            }));
        }

        private readonly TextBox _PSOnTextBox = new TextBox();

        private void PSOnTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
            {
                // Text that doesn't parse as an integer leaves the Active buttons as they are. Any
                // other integer than 0 disables them.
                if (int.TryParse(_PSOnTextBox.Text, out var value))
                {
                    foreach (PulseConfig pulse in _PulseConfigs)
                        pulse.BTN_Active.IsEnabled = value == 0;
                }
            }));
        }

        private void CBOX_IsCyclic_Checked(object sender, RoutedEventArgs e)
        {
            foreach (PulseConfig pulseConfig in _PulseConfigs)
                pulseConfig.IsCyclicSignals = CBOX_IsCyclic.IsChecked.Value;
            DrawGraph();
        }

        private void OnActiveBtnChange(char pulse, bool isActive)
        {
            // Converts the letter to the 1-based device index. For example, 'C' gives 3, sends
            // "PSForceActive[3]=1" on press, and uses list index 2 with band offset 4.
            int pulseNum = pulse - 'A' + 1;
            //PulseA => PSForceActive[1]=1, PulseB=> PSForceActive[2]=1
            string value = isActive ? "1" : "0";

            _SetForceActive.SendMessage("A", string.Format("{0}[{1}]={2}", "PSForceActive", pulseNum, value));
            var pulseConfig = _PulseConfigs[pulseNum - 1];
            var yValue = _PulseGraphYOffsets[pulseNum - 1];
            // The trace is redrawn only if DrawGraph drew this pulse. The force-active message is
            // sent either way.
            if (_PulseToLine.ContainsKey(pulseConfig.Pulse))
                ChangeGraphPulseVals(pulseConfig, _PulseToLine[pulseConfig.Pulse], yValue);
        }

        /// <summary>
        /// Replaces the whole trace with one constant level, the same one the non-cyclic branch of
        /// AddPulseSeries computes. For example, pulse A (offset 10) with Polarity 0 draws 11
        /// across the cycle while its button is held and 10 once it is released.
        /// </summary>
        private void ChangeGraphPulseVals(PulseConfig pulseConfig, FastLine line, int yOffset)
        {
            // Clear existing points
            line.Clear();

            // For stairs mode:
            // polarity=0 (original 1) → yOffset + 1
            // polarity=1 (original 0) → yOffset + 0
            int baseValue = (pulseConfig.Polarity == 0) ? yOffset + 1 : yOffset;

            // During active (original 1) → baseValue
            // During inactive (original 0) → polarity + yOffset
            int activeValue = pulseConfig.IsActiveBtnDown ? baseValue : pulseConfig.Polarity + yOffset;

            // Add points for the entire cycle
            for (int i = 0; i < _CycleLength; i++)
            {
                line.Add(activeValue);
            }

        }

        #endregion

        #region COLORS
        private void OnPulseColorChanged()
        {
            SetPulseColor('A', PulseAColor, PSPulseAColorStr);
            SetPulseColor('B', PulseBColor, PSPulseBColorStr);
            SetPulseColor('C', PulseCColor, PSPulseCColorStr);
            SetPulseColor('D', PulseDColor, PSPulseDColorStr);
        }

        /// <summary>
        /// Pulses without a trace only have their colour saved. The trace's colour changes the next
        /// time DrawGraph builds it from PulseToColor.
        /// </summary>
        private void SetPulseColor(char pulse, Color color, string settingKey)
        {
            if (_PulseToLine.TryGetValue(pulse, out var line) && line != null)
            {
                line.Color = color;
            }

            if (!string.IsNullOrEmpty(settingKey))
            {
                SettingsHandler.Instance.SetSettingsData(settingKey, color.ToString());
            }
        }
        #endregion

        #region Graph Creations

        private FastLine CreateFastLine(PulseConfig pulseConfig)
        {
            var fastLine = new FastLine();
            fastLine.Color = PulseToColor(pulseConfig.Pulse);
            // Stairs draws each sample as a flat step with vertical edges, so the per-sample
            // values look like a square wave.
            fastLine.Stairs = true;
            fastLine.LinePen.Width = 3;
            fastLine.HorizAxis = HorizontalAxis.Bottom;
            fastLine.DrawAllPoints = false;
            fastLine.Title = $"Pulse {pulseConfig.Pulse}";

            return fastLine;
        }

        private Color PulseToColor(char pulse)
        {
            switch (pulse)
            {
                case 'A': return PulseAColor;
                case 'B': return PulseBColor;
                case 'C': return PulseCColor;
                case 'D': return PulseDColor;
                default: return PulseAColor;
            }
        }

        /// <summary>
        /// Builds one value per sample of the cycle. In cyclic mode a pulse is idle for Delay
        /// samples, at baseValue for PulseWidth samples, then idle again. For example, pulse B
        /// (offset 7) with Polarity 0, Delay 2, PulseWidth 3 and cycle 8 gives 7,7,8,8,8,7,7,7.
        /// </summary>
        private void AddPulseSeries(PulseConfig pulseConfig, int yOffset)
        {
            bool isCyclic = CBOX_IsCyclic.IsChecked.Value;

            int baseValue = (pulseConfig.Polarity == 0) ? yOffset + 1 : yOffset;
            // Create full cycle data
            int[] values = new int[_CycleLength];

            if (!isCyclic)
            {
                int activeValue = pulseConfig.IsActiveBtnDown ? baseValue : pulseConfig.Polarity + yOffset;
                for (int i = 0; i < _CycleLength; i++)
                {
                    values[i] = activeValue;
                }
            }
            else
            {
                // A pulse that would run past the cycle end is left out of the chart entirely, and
                // no map entry is added for it.
                if (pulseConfig.Delay + pulseConfig.PulseWidth > _CycleLength)
                {
                    return;
                }
                for (int i = 0; i < pulseConfig.Delay; i++)
                    values[i] = pulseConfig.Polarity + yOffset;

                for (int i = pulseConfig.Delay; i < (pulseConfig.Delay + pulseConfig.PulseWidth); i++)
                    values[i] = baseValue;

                for (int i = pulseConfig.Delay + pulseConfig.PulseWidth; i < _CycleLength; i++)
                    values[i] = pulseConfig.Polarity + yOffset;
            }

            var fastLine = CreateFastLine(pulseConfig);
            fastLine.Add(values);
            _TChart.Series.Add(fastLine);
            _PulseToLine.Add(pulseConfig.Pulse, fastLine);
        }



        #endregion

        public void StartUploading()
        {
            // Controls stay disabled until OnTransferEnded, which runs when the upload or download
            // ends.
            Enabled = false;
            _DataControlsSync.StartUploading("A");
        }

        public void StartDownloading()
        {
            try
            {
                Enabled = false;
                // Each panel checks its settings against the cycle length and throws on the first
                // bad one. The exception skips the download, and the catch shows its message and
                // re-enables the page.
                foreach (PulseConfig pulseConfig in _PulseConfigs)
                    pulseConfig.CheckIfValid(_CycleLength);
                _DataControlsSync.StartDownloading("A", false);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolStr, ex.Message);
                Enabled = true;
            }
        }
        /// <summary>
        /// Both transfer directions end here. Values on screen then match the device, so the change
        /// flag is cleared and the chart is rebuilt from them.
        /// </summary>
        private void OnTransferEnded()
        {
            DataChanged = false;
            Enabled = true;
            DrawGraph();
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            ModalDialogHandler.Instance.Show(ToolStr, e.Message);
        }

        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");

        #region IMainTool Interface Implementation

        internal const string ToolStr = "BRALAZA Pulse Sync";
        public void Connect(string axis)
        {
            // For any other product type, nothing is initialised or read, and the page keeps its
            // current state.
            if (!ProductsContainer.IsPulseSync(CommAPIWrapper.IdentityContainer.ProductType)) return;
            _DataControlsSync.InitCommands(_Commands);
            StartUploading();
            var statusMsg = new List<MsgToControlArgs>()
            {
                new MsgToControlArgs("PSOn", _PSOnTextBox, "A")
            };
            _StatusHandler.Connect("A", statusMsg);
            LoadPulsesColor();
        }

        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            Enabled = false;
            DataChanged = false;
            _TChart.Series.Clear();
            _StatusHandler.Disconnect(true);
        }

        public void AxisChanged(string axis)
        {
        }

        public bool DoShowAxisCombo()
        {
            return false;
        }
        public bool DoShowCommunicationCombo()
        {
            return true;
        }
        public bool DoShowGeneralButtons()
        {
            return true;
        }

        public bool IsAllowedConnected()
        {
            return true;
        }
        public bool IsCanExitPage()
        {
            // The dialog is shown only when there are unsaved changes, and its result then decides
            // whether the page may be left.
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(ToolStr, CommonStrings.LooseChanges, EDialogTheme.Default, QualaTix.Local.Yes, QualaTix.Local.No);
        }

        public bool IsDataChanged()
        {
            return DataChanged;
        }
        public void ViewChanged(string newView)
        {
        }

        #endregion IMainTool Interface Implementation


        #region INotifyPropertyChanged Interface Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so DataChanged and Enabled raise
        /// notifications under their own names.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion // INotifyPropertyChanged Interface


        #region IApplyOrRefreshData Interface Implementation

        /// <summary>
        /// Apply writes to the device through StartDownloading, which validates first. Refresh
        /// reads through StartUploading.
        /// </summary>
        public void ApplyAll()
        {
            this.StartDownloading();
        }

        public void RefreshAll()
        {
            this.StartUploading();
        }
        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            this.StartDownloading();
        }

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            this.StartUploading();
        }
        #endregion // IApplyOrRefreshData Interface Implementation
    }
}
