/*
 * Models a first-order zero, 1 + ω/ω0, at a corner frequency given in hertz. It is valid only when
 * that frequency is positive and reports it as its lowest relevant frequency. It stores the
 * frequency as "IsUsed;Frequency;IsUsedForEPP" text in XML or as an eight-value list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Xml;

namespace DesignIdentCommon.ModelComponents
{
    public class FactorZero : FactorBase
    {
        private double _Frequency;
        public double Frequency { get => _Frequency; set { _Frequency = value; FactorChangedEvent?.Invoke(); } }
        public override FactorType Type => FactorType.Zero;
        public override string TypeStr => FactorType.Zero.ToString();
        public override string ParamsStr { get; }
        public override string Units => "[Hz]";
        public override bool IsValid => Frequency > 0;
        public override double MinFreq => Frequency;
        public override string Characteristics => $"{Frequency:F2} {Units}";
        public FactorZero(double frequency)
        {
            Frequency = frequency;
            ParamsStr = GetParamsStr(nameof(Frequency));
        }
        /// <summary>
        /// The argument is already in rad/s; the corner frequency is converted to rad/s before dividing.
        /// If freq is passed as j·2πf, then at f equal to Frequency the result is 1 + j, magnitude √2.
        /// </summary>
        public override Complex ApplyFactor(Complex freq)
        {
            Complex omega = freq;
            double omega0 = 2 * Math.PI * Frequency;
            return (omega + omega0) / omega0;
        }
        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            textWriter.WriteString(FormattableString.Invariant($"{IsUsed}{";"}{Frequency}{";"}{IsUsedForEPP}"));
            textWriter.WriteEndElement();
        }
        /// <summary>
        /// Fewer than two ';'-separated fields leaves the factor unchanged. Fields that fail to
        /// parse become false and 0. Index 2 is where WriteFactorToXML puts IsUsedForEPP.
        /// </summary>
        public override void ReadFactorFromXML(XmlNode node)
        {
            string[] vals = node.InnerText.Split(';');
            if (vals.Length < 2)
            {
                return;
            }
            bool.TryParse(vals[0], out bool isOn);
            _IsUsed = isOn;
            _ = double.TryParse(vals[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double freq) || double.TryParse(vals[1], out freq);
            Frequency = freq;

            UpdateIsUsedForEPP(vals, 2);
        }

        public override List<double> Serialize()
        {
            return new List<double> { TypeIntOneBased, Frequency, 0, 0, 0, 0, 0, 0 };
        }
    }
}
