/*
 * Models a resonance, or second-order pole: the reciprocal of s²/w0² + 2ζs/w0 + 1, set by a
 * frequency in Hz and a damping ratio. It has the same response and display name as
 * FactorLowPass2OrderFilter but its own FactorType. Its quadratic is the same one that
 * FactorAntiResPlusRes divides by.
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
    public class FactorRes : FactorBase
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

        public override FactorType Type => FactorType.Res;
        public override string TypeStr => "Resonance / 2'nd order pole";
        public override string ParamsStr { get; }
        public override string Units => "[Hz]";
        public override bool IsValid => Frequency > 0 && Damping > 0;
        public override double MinFreq => Frequency;
        /// <summary>
        /// Dampings above 1 append the real roots computed by GetRootsStr.
        /// </summary>
        public override string Characteristics => $"{Frequency:F2} {Units}, {Damping:F4}{GetRootsStr(Frequency, Damping)}";
        /// <summary>
        /// Flags dampings strictly above MaxDamping, which is 0.98.
        /// </summary>
        public override bool MaxDampingExceeded => IsMaxDampingExceeded(Damping);

        public FactorRes(double frequency, double damping)
        {
            Frequency = frequency;
            Damping = damping;
            ParamsStr = GetParamsStr(new[] { "Frequency", "Damping" });
        }

        public override Complex ApplyFactor(Complex freq)
        {
            double w0 = 2 * Math.PI * Frequency;
            // Equals 1 at s = 0. At s = j·w0 only 2ζj remains in the denominator, so Damping 0.2
            // gives −2.5j, a peak of 2.5.
            return 1 / (
                   (Complex.Pow(freq, 2) / Math.Pow(w0, 2))
                   + (2 * Damping * freq / w0)
                   + 1);
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            // Stored as "IsUsed;Frequency;Damping;IsUsedForEPP" in the invariant culture.
            textWriter.WriteString(FormattableString.Invariant($"{IsUsed}{";"}{Frequency}{";"}{Damping}{";"}{IsUsedForEPP}"));
            textWriter.WriteEndElement();
        }

        public override void ReadFactorFromXML(XmlNode node)
        {
            string[] fParams = node.InnerText.Split(';');
            // A record with fewer than three fields leaves both values and both flags unchanged.
            // Numbers that fail to parse load as 0.
            if (fParams.Length < 3) return;
            bool.TryParse(fParams[0], out bool used);
            _IsUsed = used;
            _ = double.TryParse(fParams[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double fr) || double.TryParse(fParams[1], out fr);
            Frequency = fr;
            _ = double.TryParse(fParams[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double damp) || double.TryParse(fParams[2], out damp);
            Damping = damp;
            // The fourth field is optional, and IsUsedForEPP is false without it.
            UpdateIsUsedForEPP(fParams, 3);
        }

        public override List<double> Serialize()
        {
            // Holds the frequency and damping, followed by five zeros to complete the eight-value
            // record.
            return new List<double> { TypeIntOneBased, Frequency, Damping, 0, 0, 0, 0, 0 };
        }
    }
}
