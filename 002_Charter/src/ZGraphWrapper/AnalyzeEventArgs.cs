/*
 * Carries the kind of analysis requested on a chart and whether it applies to a zoomed range. It
 * also holds the chart data and zoom limits, which can be set after construction. Its methods turn
 * the analysis type into text: a derived line title, a parent group name, a long display name and
 * a unit label. Each of them falls back to a default for types it does not list.
 */
namespace Charter.ZGraphWrapper
{
    public class AnalyzeEventArgs
    {
        public AnalyzeTypes Type { get; }
        public bool IsZoom { get; }
        public ChartData GraphData { get; set; }
        public double ZoomXMin { get; set; }
        public double ZoomXMax { get; set; }

        public AnalyzeEventArgs(AnalyzeTypes type, bool isZoom)
        {
            Type = type;
            IsZoom = isZoom;
        }

        /// <summary>
        /// Example: Derivative1 with source Speed gives 1st_Derivative_Speed. FFT falls to the
        /// default and gives FFT_Speed.
        /// </summary>
        public string ShortType(string src)
        {
            switch (Type)
            {
                case AnalyzeTypes.Derivative1:
                    return $"1st_Derivative_{src}";
                case AnalyzeTypes.Derivative2:
                    return $"2nd_Derivative_{src}";
                case AnalyzeTypes.Integral1:
                    return $"1st_Integral_{src}";
                case AnalyzeTypes.Integral2:
                    return $"2nd_Integral_{src}";
                default:
                    return $"{Type}_{src}";
            }
        }

        /// <summary>
        /// FFT, PSD and CPS use their enum names. The derivative and integral types take a name
        /// with the order as a suffix, such as Integral_2.
        /// </summary>
        public string GraphParentType()
        {
            switch (Type)
            {
                case AnalyzeTypes.FFT:
                case AnalyzeTypes.PSD:
                case AnalyzeTypes.CPS:
                    return Type.ToString();
                case AnalyzeTypes.Derivative1:
                    return $"Derivative_1";
                case AnalyzeTypes.Derivative2:
                    return $"Derivative_2";
                case AnalyzeTypes.Integral1:
                    return $"Integral_1";
                case AnalyzeTypes.Integral2:
                    return $"Integral_2";
                default:
                    return $"Unknown_{Type}";
            }
        }

        public string LongType()
        {
            switch (Type)
            {
                case AnalyzeTypes.FFT:
                    return "Fast Fourier Transform";
                case AnalyzeTypes.PSD:
                    return "Power Spectral Density";
                case AnalyzeTypes.CPS:
                    return "Cumulative Power Spectrum";
                case AnalyzeTypes.Derivative1:
                    return "1st order Derivative";
                case AnalyzeTypes.Derivative2:
                    return "2nd order Derivative";
                case AnalyzeTypes.Integral1:
                    return "1st order Integral";
                case AnalyzeTypes.Integral2:
                    return "2nd order Integral";
                default:
                    return $"Unknown: ${Type}";
            }
        }

        /// <summary>
        /// Only FFT, CPS and PSD get a unit label; the derivative, integral and any other types
        /// return an empty string.
        /// </summary>
        public string Units()
        {
            switch (Type)
            {
                case AnalyzeTypes.FFT:
                case AnalyzeTypes.CPS:
                    return "[signal amplitude value]";
                case AnalyzeTypes.PSD:
                    return "[signal amplitude value ^ 2 / sqrt(Hz)]";
                case AnalyzeTypes.Derivative1:
                case AnalyzeTypes.Derivative2:
                case AnalyzeTypes.Integral1:
                case AnalyzeTypes.Integral2:
                default:
                    return "";
            }
        }
    }
}
