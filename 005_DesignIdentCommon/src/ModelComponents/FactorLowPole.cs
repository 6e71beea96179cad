/*
 * Models a first-order pole 1/(s + w) at a frequency in Hz. Unlike FactorHighPole it is not
 * normalised, so its gain at zero frequency is 1/w. It supports UPM and otherwise follows the
 * usual change callback, XML text and eight-value record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Xml;
using DesignIdentCommon.ViewModels;
using System.Numerics;
using PCSuiteCommons;

namespace DesignIdentCommon.ModelComponents
{
    public class FactorLowPole : FactorBase
    {
        private double _Frequency;

        public double Frequency
        {
            get { return _Frequency; }
            set
            {
                _Frequency = value;
                FactorChangedEvent?.Invoke();
            }
        }

        public override FactorType Type => FactorType.LowPole;
        public override string TypeStr => "Low Pole";
        public override string ParamsStr { get; }
        public override string Units => "[Hz]";
        public override bool IsValid => Frequency > 0;
        public override double MinFreq => Frequency;
        public override string Characteristics => $"{Frequency:F2} {Units}";

        public FactorLowPole(double frequency)
        {
            Frequency = frequency;
            ParamsStr = GetParamsStr(new[] { "Frequency" });
        }

        public override Complex ApplyFactor(Complex freq)
        {
            // Example: Frequency 10 gives w ≈ 62.83, so the value at s = 0 is about 0.0159. At s =
            // j·w the magnitude is smaller by a factor of √2.
            return 1 / (freq + (2 * Math.PI * Frequency));
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            textWriter.WriteString(FormattableString.Invariant($"{IsUsed}{";"}{Frequency}{";"}{IsUsedForEPP}"));
            textWriter.WriteEndElement();
        }

        public override void ReadFactorFromXML(XmlNode node)
        {
            string[] fParams = node.InnerText.Split(';');
            // A record with fewer than two fields changes nothing. A frequency that fails to parse
            // loads as 0 and fails IsValid.
            if (fParams.Length < 2) return;
            bool.TryParse(fParams[0], out bool used);
            _IsUsed = used;
            _ = double.TryParse(fParams[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double fr) || double.TryParse(fParams[1], out fr);
            Frequency = fr;
            UpdateIsUsedForEPP(fParams, 2);
        }

        public override List<double> Serialize()
        {
            return new List<double> { TypeIntOneBased, Frequency, 0, 0, 0, 0, 0, 0 };
        }
    }
}
