/*
 * Models an anti-resonance, a second-order zero pair set by a frequency in Hz and a damping ratio.
 * The setters report changes through the callback installed by SetCallbacks. ApplyFactor supplies
 * this block's share of the plant response. The XML and fixed-record methods persist the two
 * parameters together with the used flags.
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
    public class FactorAntiRes : FactorBase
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

        public override FactorType Type => FactorType.AntiRes;
        public override string TypeStr => "Anti Resonance";
        public override string ParamsStr { get; }
        public override string Units => "[Hz]";
        public override bool IsValid => Frequency > 0 && Damping > 0;
        public override double MinFreq => Frequency;
        public override string Characteristics => $"{Frequency:F2} {Units}, {Damping:F4}{GetRootsStr(Frequency, Damping)}";
        public override bool MaxDampingExceeded => IsMaxDampingExceeded(Damping);

        public FactorAntiRes(double frequency, double damping)
        {
            Frequency = frequency;
            Damping = damping;
            // There are two real parameters, so GetParamsStr adds five Reserved labels to fill the
            // record.
            ParamsStr = GetParamsStr(new[] { "Frequency", "Damping" });
        }

        /// <summary>
        /// Returns s²/w0² + 2ζs/w0 + 1 with w0 = 2π·Frequency, which equals 1 at s = 0. At s = j·w0
        /// the real parts cancel and leave 2ζj. For example, Damping 0.05 gives 0.1j, a dip to one
        /// tenth.
        /// </summary>
        public override Complex ApplyFactor(Complex freq)
        {
            double w0 = 2 * Math.PI * Frequency;
            return
                (Complex.Pow(freq, 2) / Math.Pow(w0, 2))
                + (2 * Damping * freq / w0)
                + 1;
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            // Stored as "IsUsed;Frequency;Damping;IsUsedForEPP", for example "True;50;0.05;True".
            // The numbers are formatted with the invariant culture, the same culture that
            // double.TryParse reads them back with; a record written in the current culture by
            // older versions still reads.
            textWriter.WriteString(FormattableString.Invariant($"{IsUsed}{";"}{Frequency}{";"}{Damping}{";"}{IsUsedForEPP}"));
            textWriter.WriteEndElement();
        }

        public override void ReadFactorFromXML(XmlNode node)
        {
            string[] fParams = node.InnerText.Split(';');
            // A record with fewer than three fields leaves every value unchanged, including both
            // flags. A number that fails to parse loads as 0, which makes IsValid false.
            if (fParams.Length < 3) return;
            bool.TryParse(fParams[0], out bool used);
            // Writing the field instead of IsUsed raises no UsedChangedEvent and does not clear
            // IsUsedForEPP.
            _IsUsed = used;
            _ = double.TryParse(fParams[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double fr) || double.TryParse(fParams[1], out fr);
            Frequency = fr;
            _ = double.TryParse(fParams[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double damp) || double.TryParse(fParams[2], out damp);
            Damping = damp;
            // The fourth field is optional. A record without it loads with IsUsedForEPP false.
            UpdateIsUsedForEPP(fParams, 3);
        }

        public override List<double> Serialize()
        {
            // The type index comes first, then the two parameters, then zeros that pad the record
            // to the eight values that ParamsStr labels.
            return new List<double> { TypeIntOneBased, Frequency, Damping, 0, 0, 0, 0, 0 };
        }
    }
}
