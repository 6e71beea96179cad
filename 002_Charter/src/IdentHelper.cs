/*
 * Builds and parses the titles that name frequency-response chart lines, and uses them to find
 * lines in a GraphData. A title is a base name (Frequency, Gain, Phase or a quality name), an
 * optional Motor or Load suffix for dual data, then an underscore and an index. Model names append
 * ChartLine.ModelPostfix to the measured name. Lookups format a title and match it exactly, while
 * the parsers split on the last underscore. GetCAFR_InParams_Plants combines the lookups for one
 * index into analysis input, and TooltipHistoryData keeps a bounded reading history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo.Services;
using AlgorithmsWrapper;
using Charter.Design;

namespace Charter
{
    public class IdentHelper
    {
        /// <summary>
        /// Single is one-feedback data with no suffix; Motor and Load are the two data sets of dual
        /// data.
        /// </summary>
        public enum IdentDSs
        {
            Single		= 0,
            Motor		= 1,
            Load		= 2,
        }

        public const string DesignStr = "Design";
        public const string IdentStr = "Identification";
        public const string NicholsStr = "Nichols";
        public const string GridLineStr = "grid";

        public const string IdentGP = "Identification";
        public const string IdentNicholsGP = "Identification_Nichols";
        public const string DesignGP = "Design";

        public const string MultiDesignGP = "Multi_design_graph_parent";
        public const string TimeResponseGP = "Design_TimeResponse";
        public const string DesignNicholsGP = "Design_Nichols";

        public const string HarmQStr = "HarmonicsQuality";
        public const string NoiseQStr = "NoiseQuality";

        public const string ToArrow = " -> ";

        public const string FreqStr = "Frequency";
        public const string GainStr = "Gain";
        public const string PhaseStr = "Phase";

        /// <summary>
        /// Suffixes are the enum member names, so GainMotorStr is "Gain" + "Motor" = "GainMotor";
        /// renaming a member changes every derived title.
        /// </summary>
        public static string Motor
        {
            get
            {
                return IdentDSs.Motor.ToString();
            }
        }

        public static string Load
        {
            get
            {
                return IdentDSs.Load.ToString();
            }
        }

        /// <summary>
        /// A model title starts with its measured name, so it also passes the Contains checks for
        /// Gain, Phase, Motor and Load.
        /// </summary>
        public static string ModelFreqStr
        {
            get
            {
                return FreqStr + ChartLine.ModelPostfix;
            }
        }

        public static string GainMotorStr
        {
            get
            {
                return GainStr + Motor;
            }
        }

        public static string GainLoadStr
        {
            get
            {
                return GainStr + Load;
            }
        }

        public static string PhaseMotorStr
        {
            get
            {
                return PhaseStr + Motor;
            }
        }

        public static string PhaseLoadStr
        { 
            get
            {
                return PhaseStr + Load;
            }
        }

        public static string ModelGainStr
        {
            get
            {
                return GainStr + ChartLine.ModelPostfix;
            }

        }

        public static string ModelGainMotorStr
        {
            get
            {
                return GainMotorStr + ChartLine.ModelPostfix;
            }
        }

        public static string ModelGainLoadStr
        {
            get
            {
                return GainLoadStr + ChartLine.ModelPostfix;
            }
        }

        public static string ModelPhaseStr
        {
            get
            {
                return PhaseStr + ChartLine.ModelPostfix;
            }
        }

        public static string ModelPhaseMotorStr
        {
            get
            {
                return PhaseMotorStr + ChartLine.ModelPostfix;
            }
        }

        public static string ModelPhaseLoadStr
        {
            get
            {
                return PhaseLoadStr + ChartLine.ModelPostfix;
            }
        }

        /// <summary>
        /// Gives Motor only when a load data set exists too.
        /// </summary>
        public static IdentDSs MotorType(bool hasLoad)
        {
            return hasLoad ? IdentDSs.Motor : IdentDSs.Single;
        }

        /// <summary>
        /// Motor and Single are matched explicitly; Load or any other value gives the load name.
        /// Phase, HarmQ and NoiseQ follow the same mapping.
        /// </summary>
        public static string Gain(IdentDSs ds)
        {
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (ds)
            {
                case IdentDSs.Motor:
                    return GainMotorStr;

                case IdentDSs.Single:
                    return GainStr;
            }
            return GainLoadStr;
        }

        public static string Phase(IdentDSs ds)
        {
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (ds)
            {
                case IdentDSs.Motor:
                    return PhaseMotorStr;

                case IdentDSs.Single:
                    return PhaseStr;
            }
            return PhaseLoadStr;
        }

        public static string HarmQ(IdentDSs ds)
        {
            switch (ds)
            {
                case IdentDSs.Motor:
                    return HarmQStr + Motor;

                case IdentDSs.Single:
                    return HarmQStr;
            }
            return HarmQStr + Load;
        }

        public static string NoiseQ(IdentDSs ds)
        {
            switch (ds)
            {
                case IdentDSs.Motor:
                    return NoiseQStr + Motor;

                case IdentDSs.Single:
                    return NoiseQStr;
            }
            return NoiseQStr + Load;
        }

        /// <summary>
        /// For plant data, load names the main channel and motor is set only for dual data;
        /// otherwise load is the stored response type and motor stays null. Gantry is checked
        /// before force, so a plain position plant with the default separator gives "CurrRef -&gt;
        /// Pos".
        /// </summary>
        public static void GetResponseTitles(GraphData gd, out string load, out string motor, string sep = " -> ")
        {
            motor = null;
            if (gd.About.IsPlant)
            {
                load = gd.About.IsGantry ? "GantryCurrRef" + sep + "GantryFdbk" : gd.About.IsForceAny ? "CurrRef" + sep + "Force" : "CurrRef" + sep + "Pos";
                if (gd.About.IsDual)
                {
                    motor = gd.About.IsGantry ? "GantryCurrRef" + sep + "GantryAuxFdbk" : gd.About.IsForceAny ? "CurrRef" + sep + "Pos" : "CurrRef" + sep + "AuxPos";
                }

            }
            else
            {
                load = gd.About.FrequencyResponseType;
            }
        }

        /// <summary>
        /// Here plant means a second channel name exists, which happens only for dual plant data.
        /// Load lines take the load name; without a second channel, all Gain and Phase lines take
        /// it too; Motor lines take the motor name. Other lines keep their DesignTitle. Example:
        /// for dual position data, "GainMotor_2" becomes "CurrRef -&gt; AuxPos #2".
        /// </summary>
        public static void SetFrequencyResponseTitles(GraphData gd)
        {
            string load, motor;
            GetResponseTitles(gd, out load, out motor, ToArrow);

            bool plant = !String.IsNullOrEmpty(motor);
            foreach (ChartLine line in gd.Lines)
            {
                if (line.Title.Contains(Load) || (!plant && (line.Title.Contains(GainStr) || line.Title.Contains(PhaseStr))))
                {
                    line.DesignTitle = String.Format("{0} #{1}", load, GetIndexFromLineTitle(line.Title));
                }
                else if (plant && line.Title.Contains(Motor))
                {
                    line.DesignTitle = String.Format("{0} #{1}", motor, GetIndexFromLineTitle(line.Title));
                }
            }
        }

        /// <summary>
        /// SingleOrDefault gives null when no line matches and throws InvalidOperationException if
        /// two lines share the title, so titles must be unique.
        /// </summary>
        public static ChartLine FreqLineByIndex(List<ChartLine> lines, int index)
        {
            return lines.SingleOrDefault(d => d.Title == String.Format("{0}_{1}", FreqStr, index));
        }

        /// <summary>
        /// A single-feedback line is returned alone. Otherwise the Motor line comes before the Load
        /// line, so index 0 is motor for dual data. The phase lookup uses the same order, which
        /// keeps both lists aligned.
        /// </summary>
        public static List<ChartLine> GainLinesByIndex(List<ChartLine> lines, int index)
        {
            ChartLine l = lines.SingleOrDefault(d => d.Title == String.Format("{0}_{1}", Gain(IdentDSs.Single), index));
            if (l != null)
            {
                return new List<ChartLine> { l };
            }
            var ret = new List<ChartLine>();
            ChartLine m = lines.SingleOrDefault(d => d.Title == String.Format("{0}_{1}", Gain(IdentDSs.Motor), index));
            if (m != null)
            {
                ret.Add(m);
            }
            ChartLine isr = lines.SingleOrDefault(d => d.Title == String.Format("{0}_{1}", Gain(IdentDSs.Load), index));
            if (isr != null)
            {
                ret.Add(isr);
            }
            return ret;
        }

        public static List<ChartLine> PhaseLinesByIndex(List<ChartLine> lines, int index)
        {
            ChartLine l = lines.SingleOrDefault(d => d.Title == String.Format("{0}_{1}", Phase(IdentDSs.Single), index));
            if (l != null)
            {
                return new List<ChartLine> { l };
            }
            var ret = new List<ChartLine>();
            ChartLine m = lines.SingleOrDefault(d => d.Title == String.Format("{0}_{1}", Phase(IdentDSs.Motor), index));
            if (m != null)
            {
                ret.Add(m);
            }
            ChartLine isr = lines.SingleOrDefault(d => d.Title == String.Format("{0}_{1}", Phase(IdentDSs.Load), index));
            if (isr != null)
            {
                ret.Add(isr);
            }
            return ret;
        }

        public static CAFR_InParams GetCAFR_InParams_Plants(GraphData gd, int index, int funcType)
        {
            ChartLine freqLine = FreqLineByIndex(gd.Lines, index);
            List<ChartLine> gainLines = GainLinesByIndex(gd.Lines, index);
            List<ChartLine> phaseLines = PhaseLinesByIndex(gd.Lines, index);

            bool isDual = gd.About.IsDual;

            // Returns null unless a non-empty frequency line exists and the gain and phase lists
            // are non-empty, equally long and hold two entries when dual.
            if (freqLine == null || freqLine.Data.Count == 0 || gainLines.Count == 0 || phaseLines.Count == 0 || gainLines.Count != phaseLines.Count || (isDual && gainLines.Count < 2))
            {
                return null;
            }
            // Nested initializers assign into the Plant objects that the constructor made. Plant_2
            // takes the second (load) lines when dual, otherwise the same lines as Plant_1; both
            // share the frequency data.
            return new CAFR_InParams(funcType)
            {
                Plant_1 = { Freq_Hz = freqLine.Data, Gain_dB = gainLines[0].Data, Phase_deg = phaseLines[0].Data },
                Plant_2 = { Freq_Hz = freqLine.Data, Gain_dB = gainLines[isDual ? 1 : 0].Data, Phase_deg = phaseLines[isDual ? 1 : 0].Data }
            };
        }

        /// <summary>
        /// The single-feedback line is preferred, then the Motor one; Load quality lines are never
        /// returned.
        /// </summary>
        public static ChartLine HarmQ_MotorByIndex(List<ChartLine> lines, int index)
        {
            return lines.SingleOrDefault(d => d.Title == String.Format("{0}_{1}", HarmQ(IdentDSs.Single), index)) ??
                lines.SingleOrDefault(d => d.Title == String.Format("{0}_{1}", HarmQ(IdentDSs.Motor), index));
        }

        public static ChartLine NoiseQ_MotorByIndex(List<ChartLine> lines, int index)
        {
            return lines.SingleOrDefault(d => d.Title == String.Format("{0}_{1}", NoiseQ(IdentDSs.Single), index)) ??
                lines.SingleOrDefault(d => d.Title == String.Format("{0}_{1}", NoiseQ(IdentDSs.Motor), index));
        }

        /// <summary>
        /// Example: "GainMotor_3" has '_' at 9; the pre-increment moves split to 10 before the
        /// length check, and "3" parses to 3. Both "Gain_" and "Gain_x" give -1. split is reused as
        /// the parse output.
        /// </summary>
        public static int GetIndexFromLineTitle(string title)
        {
            int split = title.LastIndexOf('_');
            if (split == -1 || ++split >= title.Length)
            {
                return -1;
            }
            if (!int.TryParse(title.Substring(split), out split))
            {
                return -1;
            }
            return split;
        }

        /// <summary>
        /// For example, ("Phase_2", 5) gives "Phase_5"; a title without '_' is returned unchanged.
        /// </summary>
        public static string ReplaceLineTitleIndex(string title, int newIndex)
        {
            int split = title.LastIndexOf('_');
            return split == -1 ? title : title.Substring(0, split + 1) + newIndex;
        }
        
        /// <summary>
        /// Expects designName_part_index and drops the middle part. "Axis_A_Gain_4" is cut to
        /// "Axis_A_Gain", whose last '_' is at 6, giving "Axis_A" and 4. With fewer than two
        /// underscores the outputs stay "" and -1.
        /// </summary>
        public static void Nichols_GetDesignNameAndLineIndexFromLineTitle(string title, out string designName, out int lineIdx)
        {
            lineIdx = -1;
            designName = "";
            int split = title.LastIndexOf('_');
            if (split == -1)
            {
                return;
            }
            string nameAndLine = title.Substring(0, split);
            split = nameAndLine.LastIndexOf('_');
            if (split == -1)
            {
                return;
            }
            designName = title.Substring(0, split);
            lineIdx = GetIndexFromLineTitle(title);
        }
    }

    /// <summary>
    /// History keeps only the 100 latest readings, while TotalReadings, MinValue and MaxValue cover
    /// every reading since Clear; NaN means no reading yet.
    /// </summary>
    public class TooltipHistoryData
    {
        public readonly List<double> History = new List<double>();
        public int TotalReadings;

        public double MinValue = double.NaN;
        public double MaxValue = double.NaN;

        public void AddValue(double value)
        {
            TotalReadings++;
            MinValue = double.IsNaN(MinValue) ? value : Math.Min(MinValue, value);
            MaxValue = double.IsNaN(MaxValue) ? value : Math.Max(MaxValue, value);

            History.Add(value);
            // Once the list is over 100 entries the oldest is dropped, so the 101st add removes
            // the first value.
            if (History.Count > 100)
            {
                History.RemoveAt(0);
            }
        }

        public void Clear()
        {
            History.Clear();
            TotalReadings = 0;
            MinValue = Double.NaN;
            MaxValue = Double.NaN;
        }

        public bool IsEmpty()
        {
            return History.Count == 0;
        }
    }
}
