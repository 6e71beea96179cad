/*
 * Holds the settings and lines of one chart and turns them into flat lists for ZedGraph drawing.
 * ChartData keeps display options, colours and the X axis, while each ChartLine holds one series
 * with optional gain and offset compensation, bit selection and its own X axis. GetZChartData
 * walks the visible, non-empty lines and asks each one for its display name, Y values and X
 * values, filling parallel lists in ChartDataToZData. Colours are stored as System.Drawing colours
 * and converted to and from WPF colours through ChartDataToZData. Static helpers parse line titles
 * by their underscores, interpolate values and size automatic recordings.
 */
using Charter.BitsSelection;
using Charter.ZGraphWrapper;
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using ZedGraph;

namespace Charter
{
    public class ChartData
    {
        public const int DesiredRecLengthForFFT = 8192;
        public const int NumOfCharts = 6;

        public const string RecordingTime = "Recording Time";
        public const string SimulationTime = "Simulation Time";
        public const string FreqStr = "Frequency";
        public const string GainStr = "Gain";
        public const string PhaseStr = "Phase";

        public const string DesignStr = "Design";
        public const string NicholsStr = "Nichols";

        public const string GridLineStr = "grid";

        public const string DesignGP = "Design";
        public const string MultiDesignGP = "Multi_design_graph_parent";
        public const string TimeResponseGP = "Design_TimeResponse";
        public const string NicholsGP = "Design_Nichols";

        /// <summary>
        /// The index of a gain or phase chart in a frequency-response graph.
        /// </summary>
        public enum ChartType { Gain = 1, Phase = 2 }

        /// <summary>
        /// The model line uses index 0, so its titles are the plain names with "_0" appended, such
        /// as "Gain_0".
        /// </summary>
        public const int ModelIdx = 0;
        public const string ModelFreqStr = FreqStr + "_0";
        public const string ModelGainStr = GainStr + "_0";
        public const string ModelPhaseStr = PhaseStr + "_0";

        /// <summary>
        /// The controller's recording capacity, but never more than 30000 points.
        /// </summary>
        public static int MaxAutoRecLength =>
            Math.Min(SyvaZo.CommAPIWrapper.IdentityContainer.MaxDataRecordingPoints,
            30000);

        public int ChartIndex { get; }

        public ChartLine ChartXAxis { get; set; }
        public List<ChartLine> ChartLines { get; set; }
        public ChartZoomTypes ZoomType { get; set; }
        public ChartZoomRect ZoomRect { get; set; }
        public MarkerData GraphMarkerData { get; set; } = new MarkerData();
        public ChartDataExt ExtChartData { get; set; }
        public RidersData GraphRidersData { get; set; } = new RidersData();

        public string ChartTitle { get; set; } = "";
        public bool IsConnectedX { get; set; }
        //extra UI properties:
        public bool IsPropertiesEnabled { get; set; } = true;
        public bool IsShowMeasurements { get; set; }
        public bool IsConnectedX_Enabled { get; set; } = true;
        public bool IsEqualScale { get; set; }
        public bool IsApplyCompensations { get; set; }
        public bool IsRolloverPhase { get; set; }

        public int GridLinesHorizontal { get; set; } = 5;
        public int GridLinesVertical { get; set; } = 3;
        public bool GridLinesVisible { get; set; } = true;

        public System.Drawing.Color FrameBackgroundColor { get; set; }
        public System.Drawing.Color GridLinesColor { get; set; }

        public bool IsXLogarithmic { get; set; }
        public int RecordingGap { get; set; }

        /// <summary>
        /// Only an X axis titled "Recording Time" counts, so a chart over "Simulation Time" is not
        /// time-domain by this test.
        /// </summary>
        public bool IsTimeDomain => ChartXAxis != null && ChartXAxis.Title == RecordingTime;
        /// <summary>
        /// A substring match, so any title containing "Nichols" qualifies.
        /// </summary>
        public bool IsNichols => ChartTitle.Contains(NicholsStr);

        public Color FrameBackgroundColorSWM => ChartDataToZData.DColorToMColor(FrameBackgroundColor);
        public Color GridLinesColorSWM => ChartDataToZData.DColorToMColor(GridLinesColor);

        /// <summary>
        /// ChartLines and ChartXAxis stay null here and must be set before GetZChartData is called.
        /// When the settings read fails, the marker type falls back to None, and both colours come
        /// from the background colour index in the settings.
        /// </summary>
        public ChartData(int index)
        {
            ChartIndex = index;
            GraphMarkerData.Type = SettingsHandler.Instance.GetEnumSettingsDataSetDefaultOnFail("DefaultMarkers",
                MarkersTypes.None);
            FrameBackgroundColor = GetDefaultBG_Color();
            GridLinesColor = GetDefaultGridLineColor();
        }

        /// <summary>
        /// Chains to the index constructor so the settings defaults are applied first; the lines
        /// list is stored by reference, not copied.
        /// </summary>
        public ChartData(string title, int index, List<ChartLine> lines, ChartLine xAxis) : this(index)
        {
            ChartTitle = title;
            ChartLines = lines;
            ChartXAxis = xAxis;
        }

        /// <summary>
        /// Replaces the settings-based default colours with the given WPF colours.
        /// </summary>
        public ChartData(int index, Color bgColor, Color gridColor) : this(index)
        {
            SetBgAndGridClr(bgColor, gridColor);
        }

        /// <summary>
        /// Marker, rider and zoom data get their own copies, but ChartXAxis and ChartLines are
        /// shared with the source, so changing a line changes it in both charts. ExtChartData,
        /// IsEqualScale and IsConnectedX_Enabled are not copied and keep their initial values.
        /// </summary>
        public ChartData(ChartData other)
        {
            GraphMarkerData = new MarkerData(other.GraphMarkerData);
            GraphRidersData = new RidersData(other.GraphRidersData);
            ChartTitle = other.ChartTitle;
            ChartIndex = other.ChartIndex;
            ChartXAxis = other.ChartXAxis;
            ChartLines = other.ChartLines;
            ZoomType = other.ZoomType;
            ZoomRect = new ChartZoomRect(other.ZoomRect);
            FrameBackgroundColor = other.FrameBackgroundColor;
            GridLinesColor = other.GridLinesColor;
            GridLinesHorizontal = other.GridLinesHorizontal;
            GridLinesVertical = other.GridLinesVertical;
            GridLinesVisible = other.GridLinesVisible;
            IsXLogarithmic = other.IsXLogarithmic;
            RecordingGap = other.RecordingGap;
            IsConnectedX = other.IsConnectedX;
            IsPropertiesEnabled = other.IsPropertiesEnabled;
            IsShowMeasurements = other.IsShowMeasurements;
            IsApplyCompensations = other.IsApplyCompensations;
            IsRolloverPhase = other.IsRolloverPhase;
        }

        /// <summary>
        /// Spreads tSec seconds over MaxAutoRecLength points shared by nRecParams parameters: gap
        /// is the sample step, rounded up and at least 1, and recLen is how many stepped samples
        /// fit in tSec. With 30000 points, 3 parameters, 2 s at 20000 Hz: 2 / 10000 × 20000 = 4, so
        /// gap is 4 and recLen is floor(2 / 0.0002) = 10000. With 0.1 s the raw gap 0.2 rounds up
        /// to 1 and recLen is 2000.
        /// </summary>
        public static void CalcGapAndRecLen(
            double tSec,
            int nRecParams,
            out int gap,
            out int recLen)
        {
            gap = (int)Math.Ceiling(tSec / (MaxAutoRecLength / (double)nRecParams) *
                SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate);
            gap = Math.Max(1, gap);
            recLen = (int)Math.Floor(tSec / (gap / (double)SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate));
        }

        public override string ToString() => ChartTitle;

        /// <summary>
        /// Both colours are kept in System.Drawing form, the form the ZedGraph data uses.
        /// </summary>
        internal void SetBgAndGridClr(Color bgColor, Color gridColor)
        {
            FrameBackgroundColor = ChartDataToZData.MColorToDColor(bgColor);
            GridLinesColor = ChartDataToZData.MColorToDColor(gridColor);
        }

        /// <summary>
        /// Every list in the result gets one entry per drawn curve, in the same order, so index k
        /// in each list describes the same curve. Lines that are hidden or have no data are skipped
        /// entirely, and ChartXAxis must be set because the axis units are read from it.
        /// </summary>
        internal ChartDataToZData GetZChartData()
        {
            var ccData = new ChartDataToZData
            {
                XAxisUnits = X_AxisUnits(),
                FrameBgColor = FrameBackgroundColor,
                GridLinesColor = GridLinesColor,
                ValidChartLines = ChartLines.Where(d => d.IsVisibleOnGraph && d.Data.Count > 0).ToList()
            };

            foreach (var chartLine in ccData.ValidChartLines)
            {
                // A bit-selected line expands into one curve per marked bit; a line "Vel" with
                // bits 0 and 3 marked gives curves "Vel_b0" and "Vel_b3", each in its bit's
                // colour.
                if (chartLine.BitsM.IsUse)
                {
                    List<BitM> bitList = chartLine.BitsM.MarkedBits;
                    for (int j = 0; j < bitList.Count; j++)
                    {
                        BitM bm = bitList[j];
                        ccData.LineNames.Add(string.Format("{0}_b{1}", chartLine.GetDisplayName(this), bm.BitIndex));
                        // Bit curves are built from the raw Data, so gain, offset and phase
                        // rollover do not apply to them; j, the bit's position in the marked list,
                        // is passed along with the data.
                        ccData.YAxisArraysList.Add(bm.GetMaskedData(chartLine.Data, j));
                        ccData.XAxisList.Add(chartLine.GetXAxisData(this));
                        ccData.LineColors.Add(ChartDataToZData.MColorToDColor(bm.BitColor));
                        ccData.LineStyles.Add(chartLine.LineStyle);
                        ccData.LineStepTypes.Add(chartLine.LineStepType);
                        ccData.LineSymbolTypes.Add(chartLine.LineSymbolType);
                        ccData.LineIsScatter.Add(chartLine.IsScatter);
                    }
                }
                else
                {
                    // A plain line shows its compensated and possibly phase-rolled values, with
                    // "(*)" added to the name when compensation is active.
                    ccData.LineNames.Add(chartLine.GetDisplayName(this));
                    ccData.YAxisArraysList.Add(chartLine.GetDisplayData(this));
                    ccData.XAxisList.Add(chartLine.GetXAxisData(this));
                    ccData.LineColors.Add(ChartDataToZData.MColorToDColor(chartLine.Color));
                    ccData.LineStyles.Add(chartLine.LineStyle);
                    ccData.LineStepTypes.Add(chartLine.LineStepType);
                    ccData.LineSymbolTypes.Add(chartLine.LineSymbolType);
                    ccData.LineIsScatter.Add(chartLine.IsScatter);
                }
            }

            return ccData;
        }

        /// <summary>
        /// A settings index of 1 gives a black background; any other value, including the fallback
        /// 0, gives white.
        /// </summary>
        private static System.Drawing.Color GetDefaultBG_Color()
        {
            var colorIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("ChartBackgroundColorIndex", 0);
            return colorIndex != 1 ? System.Drawing.Color.White : System.Drawing.Color.Black;
        }

        /// <summary>
        /// A WPF colour other than white or black is a custom choice and is kept; white, black, or
        /// anything that is not a WPF Color falls back to the current default, so default-coloured
        /// charts follow a change of the setting.
        /// </summary>
        internal static System.Drawing.Color GetDefaultBG_ColorIfDefault(object current)
        {
            if (current is Color currentC)
            {
                if (currentC != Colors.White && currentC != Colors.Black)
                    return ChartDataToZData.MColorToDColor(currentC);
            }

            return GetDefaultBG_Color();
        }

        public static Color GetDefaultBG_SWM_ColorIfDefault(object current) =>
            ChartDataToZData.DColorToMColor(GetDefaultBG_ColorIfDefault(current));

        /// <summary>
        /// Grid lines are white on the black background (index 1) and gray otherwise, matching
        /// GetDefaultBG_Color.
        /// </summary>
        private static System.Drawing.Color GetDefaultGridLineColor()
        {
            var colorIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("ChartBackgroundColorIndex", 0);
            return colorIndex != 1 ? System.Drawing.Color.Gray : System.Drawing.Color.White;
        }

        /// <summary>
        /// Same rule as the background version, with white and gray as the colours that count as
        /// default.
        /// </summary>
        internal static System.Drawing.Color GetDefaultGridLineColorIfDefault(object current)
        {
            if (current is Color currentC)
            {
                if (currentC != Colors.White && currentC != Colors.Gray)
                    return ChartDataToZData.MColorToDColor(currentC);
            }

            return GetDefaultGridLineColor();
        }

        public static Color GetDefaultGridLineSWM_ColorIfDefault(object current) =>
            ChartDataToZData.DColorToMColor(GetDefaultGridLineColorIfDefault(current));

        /// <summary>
        /// Returns the integer after the last underscore, or -1: "Gain_0" gives 0, while "Gain",
        /// "Gain_" and "Gain_x" give -1.
        /// </summary>
        public static int GetIndexFromLineTitle(string title)
        {
            var i = title.LastIndexOf('_');
            if (i == -1)
                return -1;
            i += 1;
            if (i >= title.Length)
                return -1;
            // TryParse reuses i as its output, so on success i holds the parsed number, not the
            // position.
            if (!int.TryParse(title.Substring(i), out i))
                return -1;
            return i;
        }

        /// <summary>
        /// Splits on the last two underscores, so the design name may itself contain underscores:
        /// "My_Design_Gain_2" gives "My_Design" and 2. With fewer than two underscores both outputs
        /// stay "" and -1; if the part after the last underscore is not a number, the name is set
        /// but the index stays -1.
        /// </summary>
        public static void GetDesignNameAndLineIndexFromLineTitle(string title, out string designName, out int lineIdx)
        {
            lineIdx = -1;
            designName = "";
            var i = title.LastIndexOf('_');
            if (i == -1)
                return;
            i = title.Substring(0, i).LastIndexOf('_');
            if (i == -1)
                return;
            designName = title.Substring(0, i);
            lineIdx = GetIndexFromLineTitle(title);
        }

        /// <summary>
        /// Extrapolates as well as interpolates, because x is not checked against x0 and x1. For x
        /// = 1.5 between (1, 10) and (2, 20) the result is 15.
        /// </summary>
        public static double LinearInterp(double x, double x0, double x1, double y0, double y1)
        {
            // Equal x positions would divide by zero, so the mean of the two y values is returned
            // instead.
            if (x1 - x0 == 0)
                return (y0 + y1) / 2;
            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }

        /// <summary>
        /// Uses the axis line's display name, so a DesignTitle or a '#' reference prefix would stop
        /// the known names from matching; an unknown axis name is returned as its own label.
        /// </summary>
        private string X_AxisUnits()
        {
            var xName = ChartXAxis.ToString();
            switch (xName)
            {
                case FreqStr:
                    return "[Hz]";
                case RecordingTime:
                    return "[sec]";
                case SimulationTime:
                    return "[msec]";
                default:
                    return xName;
            }
        }
    }

    /// <summary>
    /// Frequency-response figures for a chart; each frequency stays NaN until a value is assigned.
    /// </summary>
    public class ChartDataExt
    {
        public double CrossOverFreq { get; set; } = double.NaN;
        public double BwFreq { get; set; } = double.NaN;
        public double GmPosFreq { get; set; } = double.NaN;
        public double GmNegFreq { get; set; } = double.NaN;
        public bool IsShowMarks { get; set; }
        public bool IsShowResonances { get; set; }
        public List<LineResonances> Resonances { get; set; }
    }

    /// <summary>
    /// Flat drawing data built by ChartData.GetZChartData; the per-curve lists are parallel and
    /// must stay the same length.
    /// </summary>
    internal class ChartDataToZData
    {
        public List<string> LineNames { get; } = new List<string>();
        public List<double[]> YAxisArraysList { get; } = new List<double[]>();
        public List<List<double>> XAxisList { get; } = new List<List<double>>();

        public List<System.Drawing.Color> LineColors { get; } = new List<System.Drawing.Color>();
        public List<System.Drawing.Drawing2D.DashStyle> LineStyles { get; } = new List<System.Drawing.Drawing2D.DashStyle>();
        public List<StepType> LineStepTypes { get; } = new List<StepType>();
        public List<SymbolType> LineSymbolTypes { get; } = new List<SymbolType>();
        public List<bool> LineIsScatter { get; } = new List<bool>();
        public string XAxisUnits { get; set; }
        public System.Drawing.Color FrameBgColor { get; set; }
        public System.Drawing.Color GridLinesColor { get; set; }

        public List<ChartLine> ValidChartLines { get; set; }

        /// <summary>
        /// Copies alpha and RGB channel by channel and returns black if the conversion throws.
        /// </summary>
        public static System.Drawing.Color MColorToDColor(Color color)
        {
            try
            {
                return System.Drawing.Color.FromArgb(
                    color.A,
                    color.R, color.G, color.B);
            }
            catch
            {
                return System.Drawing.Color.Black;
            }
        }

        public static Color DColorToMColor(System.Drawing.Color color) =>
            Color.FromArgb(color.A, color.R, color.G, color.B);
    }

    /// <summary>
    /// One data series. Text after TitleIdxSeparator in the Title is dropped from the displayed
    /// name and from the step-type lookup, and the Title's ending marks the line as a reference
    /// ("_REF") or model ("_0") line.
    /// </summary>
    public class ChartLine
    {
        public const string TitleIdxSeparator = "_!#!_";
        /// <summary>
        /// Reference lines are shown with a leading '#'.
        /// </summary>
        public const string RefPostfix = "_REF";
        /// <summary>
        /// A model line is named after its measured line with the model's index, e.g. "Gain_0".
        /// </summary>
        public const string ModelPostfix = "_0";

        /// <summary>
        /// The kinds of line in a design's frequency-response set; their names are part of the titles.
        /// </summary>
        public enum AxisTypes { Frequency, Gain, Phase }

        /// <summary>
        /// The default line colours, taken in turn.
        /// </summary>
        public static readonly List<Color> ColorsList = new List<Color>
        {
            Colors.Red, Colors.Blue, Colors.Green, Colors.Purple, Colors.Orange, Colors.Black
        };

        /// <summary>
        /// Cycles through the six colours, so index 7 gives Blue; the index must be non-negative.
        /// </summary>
        public static Color GetColor(int index) => ColorsList[index % ColorsList.Count];

        public bool IsReference => Title.EndsWith(RefPostfix);
        public bool IsModel => Title.EndsWith(ModelPostfix);
        public List<double> Data { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// The name shown for the line in design charts; the title when empty.
        /// </summary>
        public string DesignTitle { get; set; }
        /// <summary>
        /// The line has its own X axis but is named without it.
        /// </summary>
        public bool TitleNoAxis { get; set; }
        /// <summary>
        /// When set, this line's X values come from this axis instead of the chart's X axis.
        /// </summary>
        public ChartLine XAxis { get; set; }
        public System.Drawing.Drawing2D.DashStyle LineStyle { get; set; }
        public bool IsScatter { get; set; }
        public BitsSelectionM BitsM { get; set; } = new BitsSelectionM();

        /// <summary>
        /// Mnemonics whose curves are drawn as forward steps rather than joined by sloped segments.
        /// </summary>
        private static readonly HashSet<string> ForwardStepParams = new HashSet<string>
        {
            "Va", "Vb", "Vc", "Vd", "Vq", "PosRef", "VelRef", "CurrRef", "IaRef",
            "IbRef", "IdRef", "IqRef", "ConFlt", "MotionStat", "StatReg",
            "DInPort", "CounterDown", "CounterUp", "MotionReason", "IndexStat",
            "AuxIndexStat", "IndexPos", "AuxIndexPos", "LimitsStat", "InjectedValue",
            "IdenResults", "MotorOn", "AbsTrgt", "MotionMode", "ComtStatus",
            "OpenLoopOn", "OpenLoopCurr", "dPosRef", "RefOffsetSamp", "RefOffsetStep",
            "StopOnIndex", "LockCntr", "LockVal", "AuxLockCntr", "AuxLockVal",
            "EventOn", "EventCntr", "OneOverTOn", "DOutPort", "AOutPort",
            "ScheduleSet", "MotionSamples", "InTargetStat", "ScheduleGains",
            "FIFOStatus", "ECAMCycCount", "HomingStat", "SpeedChgOn", "AutoGStatus",
            "CNCAStatus", "CNCBStatus", "CiStatus", "CiIdentity", "UpmRptState",
            "DebugData", "GenData", "UserParam", "FIFOPosStatus", "FIFOPosTrgt"
        };

        /// <summary>
        /// Whether a mnemonic (an array index is ignored) holds its value until the next sample.
        /// </summary>
        internal static bool IsForwardStep(string mnemonic)
        {
            // "Va[2]" is looked up as "Va"; a '[' at position 0 is not stripped, because i must be
            // above 0.
            var i = mnemonic.IndexOf('[');
            return ForwardStepParams.Contains(i > 0 ? mnemonic.Substring(0, i) : mnemonic);
        }

        public SymbolType LineSymbolType { get; set; } = SymbolType.None;

        public Color Color { get; set; }

        public System.Drawing.Color ColorSD
        {
            get => ChartDataToZData.MColorToDColor(Color);
            set => Color = ChartDataToZData.DColorToMColor(value);
        }

        /// <summary>
        /// Strips the separator suffix, then any array index, then the first character before the
        /// lookup: "xVq[0]_!#!_2" becomes "xVq[0]", then "xVq", then "Vq", which is a forward-step
        /// name. An empty Title makes Substring(1) throw.
        /// </summary>
        public StepType LineStepType
        {
            get
            {
                var i = Title.IndexOf(TitleIdxSeparator, StringComparison.InvariantCulture);
                var name = i > 0 ? Title.Substring(0, i) : Title;
                i = name.IndexOf('[');
                if (i > 0)
                    name = name.Substring(0, i);
                return ForwardStepParams.Contains(name.Substring(1)) ? StepType.ForwardStep : StepType.NonStep;
            }
        }

        //Extra:
        public double Gain { get; set; } = 1;
        public double Offset { get; set; }
        public int Measurement1Idx { get; set; }
        public int Measurement2Idx { get; set; }
        /// <summary>
        /// Hidden lines are left out by GetZChartData.
        /// </summary>
        public bool IsVisibleOnGraph { get; set; } = true;

        public ChartLine()
        {
        }

        public ChartLine(string title)
        {
            Title = title;
        }

        /// <summary>
        /// With isCopyData the values go into a new list; otherwise both lines share one list.
        /// XAxis stays shared, BitsM is copied, and DesignTitle, TitleNoAxis and IsVisibleOnGraph
        /// are not copied.
        /// </summary>
        public ChartLine(ChartLine other, bool isCopyData)
        {
            if (isCopyData)
            {
                Data = new List<double>();
                foreach (var i in other.Data)
                {
                    Data.Add(i);
                }
            }
            else
            {
                Data = other.Data;
            }

            Color = other.Color;
            Title = other.Title;
            XAxis = other.XAxis;
            LineStyle = other.LineStyle;
            IsScatter = other.IsScatter;
            LineSymbolType = other.LineSymbolType;
            Gain = other.Gain;
            Offset = other.Offset;
            Measurement1Idx = other.Measurement1Idx;
            Measurement2Idx = other.Measurement2Idx;
            BitsM = new BitsSelectionM(other.BitsM);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal double GetDataAt(int idx) =>
            IsCompensationDefined()
                ? (Data[idx] + Offset) * Gain
                : Data[idx];

        /// <summary>
        /// Without compensation this returns the line's own list, so changes to the result change
        /// the line; with compensation it builds a new list.
        /// </summary>
        internal List<double> GetData()
        {
            if (!IsCompensationDefined())
                return Data;
            var data = new List<double>();
            foreach (var d in Data)
                data.Add((d + Offset) * Gain);
            return data;
        }

        /// <summary>
        /// Compensation is applied only when the chart has it switched on.
        /// </summary>
        internal List<double> GetData(ChartData chartData) =>
            chartData.IsApplyCompensations ? GetData() : Data;

        internal List<double> GetXAxisData(ChartData chartData) =>
            XAxis != null ? XAxis.Data : chartData.ChartXAxis.Data;

        /// <summary>
        /// Truncates each sample to an int and tests one bit, giving 2×height when it is clear and
        /// 2×height+1 when it is set, so each bit trace sits on its own band. For bit 3 and height
        /// 1, a sample of 8 gives 3 and a sample of 7 gives 2.
        /// </summary>
        internal double[] GetBitMaskedData(int bitIndex, int height)
        {
            var mask = 1 << bitIndex;
            double[] res = new double[Data.Count];
            for (var i = 0; i < Data.Count; i++)
                res[i] = ((int) Data[i] & mask) == 0 ? height * 2 : height * 2 + 1;
            return res;
        }

        /// <summary>
        /// Always returns a new array. Phase rollover applies only when the option is on and the
        /// chart title contains "Phase", and compensation, when enabled, is applied before the
        /// value is rolled.
        /// </summary>
        internal double[] GetDisplayData(ChartData chartData)
        {
            var res = new double[Data.Count];
            if (chartData.IsRolloverPhase && chartData.ChartTitle.Contains("Phase"))
            {
                if (chartData.IsApplyCompensations)
                {
                    for (var i = 0; i < Data.Count; i++)
                        res[i] = GetRolledValue(GetDataAt(i));
                }
                else
                {
                    for (var i = 0; i < Data.Count; i++)
                        res[i] = GetRolledValue(Data[i]);
                }
            }
            else
            {
                if (chartData.IsApplyCompensations)
                {
                    for (var i = 0; i < Data.Count; i++)
                        res[i] = GetDataAt(i);
                }
                else
                {
                    for (var i = 0; i < Data.Count; i++)
                        res[i] = Data[i];
                }
            }
                
            return res;
        }

        /// <summary>
        /// Marks a line with "(*)" only when the chart applies compensation and this line has a
        /// non-default gain or offset.
        /// </summary>
        internal string GetDisplayName(ChartData chartData) =>
            chartData.IsApplyCompensations && IsCompensationDefined() ? ToString() + "(*)" : ToString();

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool IsCompensationDefined() =>
            Offset != 0 || Gain != 1;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static double GetRolledValue(double val)
        {
            var rem = val % 360.0;
            if (Math.Abs(rem) <= 180)
                return rem;
            return rem > 180 ? rem - 360 : rem + 360;
        }

        /// <summary>
        /// DesignTitle wins when set; otherwise the title up to the separator, with '#' in front
        /// for reference lines. IsReference checks the whole Title, so "_REF" must end the title
        /// after any separator suffix.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(DesignTitle))
                return DesignTitle;
            var i = Title.IndexOf(TitleIdxSeparator, StringComparison.InvariantCulture);
            var ret = i > 0 ? Title.Substring(0, i) : Title;
            if (IsReference)
                ret = '#' + ret;
            return ret;
        }
    }
}
