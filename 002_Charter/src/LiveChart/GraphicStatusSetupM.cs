using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using PCSuiteControls.ParameterSelection;

namespace Charter.LiveChart
{
    /// <summary>
    /// What a live chart samples and how: the parameter (axis + mnemonic, times Gain) and an
    /// optional second full parameter name, the sample period, the time window shown, the
    /// smoothing factor (0 = none) and the look of the lines. Serialize and the string
    /// constructor keep the sampling settings in one "name=value;" string.
    /// </summary>
    public class GraphicStatusSetupM
    {
        public int SampleRateMS { get; set; } = 100;
        public int TimeFrameSec { get; set; } = 10;
        public double SmoothValue { get; set; }
        public string XAxisTitle { get; set; }
        public string YAxisFormat { get; set; } = "F2";
        public string Axis { get; set; } = "A";
        public string Mnemonic { get; set; } = "";
        public string Parameter2 { get; set; }
        public double Gain { get; set; } = 1;
        public Color LineColor { get; set; } = Colors.Blue;
        public Color LineColor2 { get; set; } = Colors.Red;
        public bool IsFill { get; set; }

        public GraphicStatusSetupM() { }

        /// <summary>
        /// Reads what Serialize wrote; missing or unreadable entries keep their defaults.
        /// </summary>
        public GraphicStatusSetupM(string serialized)
        {
            var values = (serialized ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                .ToDictionary(p => p[0], p => p[1]);
            if (values.TryGetValue(nameof(SampleRateMS), out var s) && int.TryParse(s, out var i) && i > 0)
                SampleRateMS = i;
            if (values.TryGetValue(nameof(TimeFrameSec), out s) && int.TryParse(s, out i) && i > 0)
                TimeFrameSec = i;
            if (values.TryGetValue(nameof(SmoothValue), out s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
                SmoothValue = d;
        }

        /// <summary>
        /// The parameter that is sampled first, e.g. "A" and "Vel[3]" give "AVel[3]".
        /// </summary>
        public string Parameter1 => Axis + Mnemonic;

        public string GetTitle()
        {
            var title = Gain != 1 ? $"{Parameter1} x {Gain.ToString("G4", CultureInfo.InvariantCulture)}" : Parameter1;
            return string.IsNullOrEmpty(Parameter2) ? title : $"{title}, {Parameter2}";
        }

        public string Serialize()
        {
            return string.Join(";", new List<string>
            {
                $"{nameof(SampleRateMS)}={SampleRateMS}",
                $"{nameof(TimeFrameSec)}={TimeFrameSec}",
                $"{nameof(SmoothValue)}={SmoothValue.ToString(CultureInfo.InvariantCulture)}"
            });
        }

        /// <summary>
        /// Takes the selected parameter's axis and mnemonic (with its array index).
        /// </summary>
        public void SetParameter(ParameterSelectionM paramSelectM)
        {
            var message = paramSelectM.GetMessage();
            if (string.IsNullOrEmpty(message))
                return;
            Axis = paramSelectM.SelectedAxis;
            Mnemonic = message.Substring(Axis.Length);
        }
    }
}
