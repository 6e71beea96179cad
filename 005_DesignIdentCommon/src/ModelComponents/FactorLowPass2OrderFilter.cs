/*
 * Models a second-order low-pass section, the reciprocal of the anti-resonance quadratic, set by a
 * frequency in Hz and a damping ratio. Its response and display text match FactorRes, including
 * the display name. Only its FactorType differs, and with it the XML element name and the record
 * index. Setters report through the shared change callback.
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
    public class FactorLowPass2OrderFilter : FactorBase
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

        private double _Damping;

        public double Damping
        {
            get { return _Damping; }
            set
            {
                _Damping = value;
                FactorChangedEvent?.Invoke();
            }
        }

        public override FactorType Type => FactorType.LowPass2OrderFilter;
        public override string TypeStr => "Resonance / 2'nd order pole";
        public override string ParamsStr { get; }
        public override string Units => "[Hz]";
        public override bool IsValid => Frequency > 0 && Damping > 0;
        public override double MinFreq => Frequency;
        /// <summary>
        /// Dampings above 1 append the two real roots. For example, 10 Hz with damping 1.25 adds "
        /// (Roots: 5.00, 20.00 [Hz])".
        /// </summary>
        public override string Characteristics => $"{Frequency:F2} {Units}, {Damping:F4}{GetRootsStr(Frequency, Damping)}";
        public override bool MaxDampingExceeded => IsMaxDampingExceeded(Damping);


        public FactorLowPass2OrderFilter(double frequency, double damping)
        {
            Frequency = frequency;
            Damping = damping;
            ParamsStr = GetParamsStr(new[] { "Frequency", "Damping" });
        }

        public override Complex ApplyFactor(Complex freq)
        {
            double w0 = 2 * Math.PI * Frequency;
            // Equals 1 at s = 0. At s = j·w0 the denominator is 2ζj, so Damping 0.05 gives −10j, a
            // peak of ten.
            return 1 / (
                   (Complex.Pow(freq, 2) / Math.Pow(w0, 2))
                   + (2 * Damping * freq / w0)
                   + 1);
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            textWriter.WriteString(FormattableString.Invariant($"{IsUsed}{";"}{Frequency}{";"}{Damping}{";"}{IsUsedForEPP}"));
            textWriter.WriteEndElement();
        }

        public override void ReadFactorFromXML(XmlNode node)
        {
            string[] fParams = node.InnerText.Split(';');
            // A record with fewer than three fields changes nothing. Numbers that fail to parse
            // load as 0 and fail IsValid.
            if (fParams.Length < 3) return;
            bool.TryParse(fParams[0], out bool used);
            _IsUsed = used;
            _ = double.TryParse(fParams[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double fr) || double.TryParse(fParams[1], out fr);
            Frequency = fr;
            _ = double.TryParse(fParams[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double damp) || double.TryParse(fParams[2], out damp);
            Damping = damp;
            // The optional fourth field sets IsUsedForEPP, which becomes false when the field is
            // absent.
            UpdateIsUsedForEPP(fParams, 3);
        }

        public override List<double> Serialize()
        {
            // Holds the frequency and damping, followed by five zeros.
            return new List<double> { TypeIntOneBased, Frequency, Damping, 0, 0, 0, 0, 0 };
        }
    }
}
