/*
 * Holds one set of frequency-response performance figures copied from CAFR_ReturnParams and writes
 * them as XML report elements. Two static helpers rewrite fixed numeric values in CAFR and ALS
 * results into infinity or NaN. MultiDesignChartHandler runs them on each result before display.
 * WriteReportToXML emits one element per plant and controller pair, holding either all the figures
 * or a single failure element.
 */
using System.Xml;
using AlgorithmsWrapper;


namespace DesignLib
{
    public class PerformanceValues
    {
        public double GM_pos;
        public double Freq_at_GMP;
        public double GM_neg;
        public double Freq_at_GMN;
        public double PM;
        public double CrossOver;
        public double dB3Freq;
        public double OveralldB3Freq;

        public double CLPeakGain;
        public double CLPeakGainFreq;

        public double DisturbancePeakValue;
        public double DisturbancePeakValueFreq;

        public double NoiseHighestFreqGainValue;
        public double NoiseHighestFreqValue;
        public double Noise3dBFreqValue;

        /// <summary>
        /// Custom format with exactly four decimals and no forced zero before the separator: 0.5
        /// gives ".5000" and 12.3 gives "12.3000". The separator follows the current culture.
        /// </summary>
        private const string FMT = ".0000";

        public PerformanceValues() { }

        public PerformanceValues(CAFR_ReturnParams retParams)
        {
            FillData(retParams);
        }

        /// <summary>
        /// Two passes of exact comparisons on the margin, gain-margin frequency and crossover
        /// fields. Once a field has become infinity it cannot match 999999, so each field changes
        /// at most once. dB3Freq and the closed-loop, disturbance and noise fields are never
        /// rewritten.
        /// </summary>
        public static void UpdateCAFR_MagicNumbers(CAFR_ReturnParams retParams)
        {
            ReplaceIf(ref retParams.PM,           1.23454321e+08, double.PositiveInfinity);
            ReplaceIf(ref retParams.GM_pos,       1.23454321e+08, double.PositiveInfinity);
            ReplaceIf(ref retParams.Freq_at_GMP,  1.23454321e+08, double.PositiveInfinity);

            ReplaceIf(ref retParams.GM_neg, 1.23454321e+08, double.NegativeInfinity);
            ReplaceIf(ref retParams.Freq_at_GMN, 1.23454321e+08, double.NegativeInfinity);

            ReplaceIf(ref retParams.PM,          999999d, double.NaN);
            ReplaceIf(ref retParams.GM_pos,      999999d, double.NaN);
            ReplaceIf(ref retParams.Freq_at_GMP, 999999d, double.NaN);

            ReplaceIf(ref retParams.GM_neg,      999999d, double.NaN);
            ReplaceIf(ref retParams.Freq_at_GMN, 999999d, double.NaN);

            ReplaceIf(ref retParams.CrossOver, 999999d, double.NaN);
        }

        /// <summary>
        /// Same two passes for the three ALS margin fields, with NegGainMargin going to negative
        /// infinity.
        /// </summary>
        public static void UpdateALS_MagicNumbers(ALS_ReturnParams retParams)
        {
            ReplaceIf(ref retParams.PhaseMargin,   1.23454321e+08, double.PositiveInfinity);
            ReplaceIf(ref retParams.PosGainMargin, 1.23454321e+08, double.PositiveInfinity);
            ReplaceIf(ref retParams.NegGainMargin, 1.23454321e+08, double.NegativeInfinity);

            ReplaceIf(ref retParams.PhaseMargin,   999999d, double.NaN);
            ReplaceIf(ref retParams.PosGainMargin, 999999d, double.NaN);
            ReplaceIf(ref retParams.NegGainMargin, 999999d, double.NaN);
        }

        /// <summary>
        /// Copies field by field with no conversion, so UpdateCAFR_MagicNumbers must run on
        /// retParams first if stored values are to hold infinity or NaN.
        /// </summary>
        public void FillData(CAFR_ReturnParams retParams)
        {
            GM_pos  = retParams.GM_pos;
            Freq_at_GMP = retParams.Freq_at_GMP;

            GM_neg  = retParams.GM_neg;
            Freq_at_GMN = retParams.Freq_at_GMN;

            PM  = retParams.PM;
            CrossOver  = retParams.CrossOver;

            dB3Freq  = retParams.dB3Freq;
            OveralldB3Freq  = retParams.OverAlldB3Freq;
            CLPeakGain  = retParams.CLPeakGain;
            CLPeakGainFreq = retParams.CLPeakGainFreq;

            DisturbancePeakValue  = retParams.DisturbancePeakValue;
            DisturbancePeakValueFreq  = retParams.DisturbancePeakValueFreq;

            NoiseHighestFreqGainValue  = retParams.NoiseHighestFreqGainValue;
            NoiseHighestFreqValue  = retParams.NoiseHighestFreqValue;
            Noise3dBFreqValue  = retParams.Noise3dBFreqValue;
        }

        /// <summary>
        /// Indexes come in 0-based and are written 1-based: plantIdx 0 with CtrlrIdx 2 gives
        /// "PerformanceData_Plant_1__Controller_3".
        /// </summary>
        public static void WriteReportToXML(XmlTextWriter writer, PerformanceValues values, int plantIdx, int CtrlrIdx)
        {
            writer.WriteWhitespace("\r\n\t\t");
            writer.WriteStartElement($"PerformanceData_Plant_{plantIdx + 1}__Controller_{CtrlrIdx + 1}");

            // A null value means no figures exist. A non-positive PM writes only PM. A NaN PM
            // fails the <= 0 test and falls through to the full list.
            if (values == null)
            {
                WriteElement(writer, "FailedCalculationDueTo", "FailureOfLinearSlope");
            }
            else if (values.PM <= 0)
            {
                WriteElement(writer, "FailedCalculationDueTo", $"INSTABILITY_PM = {values.PM.ToString($"{FMT}")}");
            }
            else
            {
                WriteElement(writer, $"{"GM_pos                   "}", $"{values.GM_pos.ToString($"{FMT}")}");
                WriteElement(writer, $"{"Freq_at_GMP              "}", $"{values.Freq_at_GMP.ToString($"{FMT}")}");
                WriteElement(writer, $"{"GM_neg                   "}", $"{values.GM_neg.ToString($"{FMT}")}");
                WriteElement(writer, $"{"Freq_at_GMN              "}", $"{values.Freq_at_GMN.ToString($"{FMT}")}");

                WriteElement(writer, $"{"PM                       "}", $"{values.PM.ToString($"{FMT}")}");
                WriteElement(writer, $"{"CrossOver                "}", $"{values.CrossOver.ToString($"{FMT}")}");

                WriteElement(writer, $"{"dB3Freq                  "}", $"{values.dB3Freq.ToString($"{FMT}")}");
                WriteElement(writer, $"{"OveralldB3Freq           "}", $"{values.OveralldB3Freq.ToString($"{FMT}")}");
                WriteElement(writer, $"{"CLPeakGain               "}", $"{values.CLPeakGain.ToString($"{FMT}")}");
                WriteElement(writer, $"{"CLPeakGainFreq           "}", $"{values.CLPeakGainFreq.ToString($"{FMT}")}");

                WriteElement(writer, $"{"DisturbancePeakValue     "}", $"{values.DisturbancePeakValue.ToString($"{FMT}")}");
                WriteElement(writer, $"{"DisturbancePeakValueFreq "}", $"{values.DisturbancePeakValueFreq.ToString($"{FMT}")}");

                WriteElement(writer, $"{"NoiseHighestFreqGainValue"}", $"{values.NoiseHighestFreqGainValue.ToString($"{FMT}")}");
                WriteElement(writer, $"{"NoiseHighestFreqValue    "}", $"{values.NoiseHighestFreqValue.ToString($"{FMT}")}");
                WriteElement(writer, $"{"Noise3dBFreqValue        "}", $"{values.Noise3dBFreqValue.ToString($"{FMT}")}");
            }

            // The closing whitespace puts the end tag on its own line at two tabs, matching the
            // start tag.
            writer.WriteWhitespace("\r\n\t\t");
            writer.WriteEndElement();
        }

        private static void WriteElement(XmlTextWriter writer, string name, string value)
        {
            writer.WriteWhitespace("\r\n\t\t\t");
            writer.WriteStartElement(name);
            writer.WriteString(value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Exact equality; a NaN input never matches because NaN compares unequal to everything.
        /// </summary>
        private static void ReplaceIf(ref double what, double rIf, double rWith)
        {
            if (what == rIf)
            {
                what = rWith;
            }
        }
    }
}
