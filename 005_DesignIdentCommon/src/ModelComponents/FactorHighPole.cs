/*
 * Models a first-order pole normalised to unity gain at zero frequency, set by a corner frequency
 * in Hz. This is the one block that turns off UPM support, so its IsUsedForEPP always stays false.
 * In every other respect it follows the change callback, XML text and record layout of the
 * single-frequency blocks.
 */
using DesignIdentCommon.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Windows;
using System.Xml;
using PCSuiteCommons;

namespace DesignIdentCommon.ModelComponents
{
    public class FactorHighPole : FactorBase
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

        public override FactorType Type => FactorType.HighPole;
        public override string TypeStr => "High Pole";
        public override string ParamsStr { get; }
        public override string Units => "[Hz]";
        public override bool IsValid => Frequency > 0;
        public override double MinFreq => Frequency;
        public override string Characteristics => $"{Frequency:F2} {Units}";

        public override bool UPM_Supported => false;

        public FactorHighPole(double frequency)
        {
            Frequency = frequency;
            ParamsStr = GetParamsStr(new[] { "Frequency" });
        }

        public override Complex ApplyFactor(Complex freq)
        {
            // Returns 1/(s/w + 1) with w = 2π·Frequency. It equals 1 at s = 0, and at s = j·w it
            // is 1/(1+j), with magnitude about 0.707. FactorLowPole instead uses 1/(s + w).
            return 1 / ((freq / (2 * Math.PI * Frequency)) + 1);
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
            // A record with fewer than two fields leaves the block unchanged. A number that fails
            // to parse loads as 0 and fails IsValid.
            if (fParams.Length < 2) return;
            bool.TryParse(fParams[0], out bool used);
            _IsUsed = used;
            _ = double.TryParse(fParams[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double fr) || double.TryParse(fParams[1], out fr);
            Frequency = fr;
            // Even a stored True becomes false here, because UPM_Supported is false.
            UpdateIsUsedForEPP(fParams, 2);
        }

        public override List<double> Serialize()
        {
            // Holds the frequency, followed by six zeros of padding.
            return new List<double> { TypeIntOneBased, Frequency, 0, 0, 0, 0, 0, 0 };
        }
    }
}
