/*
 * Models a pure time delay in seconds. Its response e^(−s·Delay) changes the phase but not the
 * magnitude along the imaginary axis. The setter reports through the shared change callback. The
 * value is persisted as XML text and as the first parameter of the eight-value record.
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
    public class FactorDelay : FactorBase
    {
        private double _Delay;

        public double Delay
        {
            get { return _Delay; }
            set
            {
                _Delay = value;
                FactorChangedEvent?.Invoke();
            }
        }

        public override FactorType Type => FactorType.Delay;
        public override string TypeStr => "Delay";
        public override string ParamsStr { get; }
        public override string Units => "[sec]";
        public override bool IsValid => Delay > 0;
        /// <summary>
        /// Characteristics formats the delay with NumbersHelper.ToHumanDisplay instead of a fixed
        /// number of decimals.
        /// </summary>
        public override string Characteristics => NumbersHelper.ToHumanDisplay(Delay) + " " + Units;

        public FactorDelay(double delay)
        {
            Delay = delay;
            ParamsStr = GetParamsStr(new[] { "Delay (sec)" });
        }

        public override Complex ApplyFactor(Complex freq)
        {
            // Example: Delay 0.001 at s = j·2π·100 gives magnitude 1 and a phase of about −0.628
            // rad, roughly −36°.
            return Complex.Exp(-Delay * freq);
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            // Stored as "IsUsed;Delay;IsUsedForEPP", formatted with the invariant culture.
            textWriter.WriteString(FormattableString.Invariant($"{IsUsed}{";"}{Delay}{";"}{IsUsedForEPP}"));
            textWriter.WriteEndElement();
        }

        public override void ReadFactorFromXML(XmlNode node)
        {
            string[] fParams = node.InnerText.Split(';');
            // A record with fewer than two fields changes nothing. A delay that fails to parse
            // loads as 0, which fails IsValid.
            if (fParams.Length < 2) return;
            bool.TryParse(fParams[0], out bool used);
            _IsUsed = used;
            _ = double.TryParse(fParams[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double del) || double.TryParse(fParams[1], out del);
            Delay = del;
            // The third field is optional, and IsUsedForEPP is false without it.
            UpdateIsUsedForEPP(fParams, 2);
        }

        public override List<double> Serialize()
        {
            // Holds the delay in seconds, followed by six zeros of padding.
            return new List<double> { TypeIntOneBased, Delay, 0, 0, 0, 0, 0, 0 };
        }
    }
}
