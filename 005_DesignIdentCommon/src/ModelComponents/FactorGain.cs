/*
 * Models a constant real gain whose unit text depends on the graph it belongs to and on a system
 * type. Unlike the other blocks, its ParamsStr is rebuilt on every read so that it follows
 * UpdateUnits. The graph key given at construction selects the graph whose About.IsForceAny setting
 * switches counts to force units.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Windows;
using Charter;
using System.Xml;
using PCSuiteCommons;

namespace DesignIdentCommon.ModelComponents
{
    public class FactorGain : FactorBase
    {
        /// <summary>
        /// This stays null until UpdateUnits runs, so the unit shows as empty until then;
        /// ParamsStr, for example, reads "[Type,Gain [],Reserved,…]".
        /// </summary>
        private string _UnitsStr;
        private readonly string _GraphParent;
        private double _Gain;

        public override FactorType Type => FactorType.Gain;
        public override string TypeStr => "Gain";
        public override string ParamsStr => GetParamsStr(new[] { string.Concat("Gain ", _UnitsStr ?? "[]") });
        public override string Units => _UnitsStr;
        public override bool IsValid => Gain > 0;
        public override string Characteristics => $"{Gain:F2} {_UnitsStr}";

        public double Gain
        {
            get { return _Gain; }
            set
            {
                _Gain = value;
                FactorChangedEvent?.Invoke();
            }
        }

        /// <summary>
        /// Rounds up to an integer, so 2.1 gives 3 and 2.0 stays 2.
        /// </summary>
        public int GainToController => (int)Math.Ceiling(Gain);

        public FactorGain(double gain, string graphParent)
        {
            Gain = gain;
            _GraphParent = graphParent;
        }

        public void UpdateUnits(int baseSysType)
        {
            string units = "counts";
            // If the graph or its About entry is missing, the units fall back to counts.
            if (GraphsHandler.Instance[_GraphParent]?.About?.IsForceAny ?? false)
            {
               units = "force-units";
            }
            units += "/mA";

            // System type 0 adds a per-second-squared term, so a force graph gives
            // "[force-units/mA/sec²]". Any other type on a counts graph gives "[counts/mA]".
            if (baseSysType == 0)
            {
               units += "/sec²";
            }
            _UnitsStr = "[" + units + "]";
            // Raises the change callback so listeners can pick up the new unit text.
            FactorChangedEvent?.Invoke();
        }

        public override Complex ApplyFactor(Complex freq)
        {
            // Returns the same real value at every frequency, and the argument is not used.
            return Gain;
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            textWriter.WriteString(FormattableString.Invariant($"{IsUsed}{";"}{Gain}{";"}{IsUsedForEPP}"));
            textWriter.WriteEndElement();
        }

        public override void ReadFactorFromXML(XmlNode node)
        {
            string[] fParams = node.InnerText.Split(';');
            // A record with fewer than two fields changes nothing. A gain that fails to parse
            // loads as 0, which fails IsValid.
            if (fParams.Length < 2) return;
            bool.TryParse(fParams[0], out bool used);
            _IsUsed = used;
            _ = double.TryParse(fParams[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double gain) || double.TryParse(fParams[1], out gain);
            Gain = gain;
            UpdateIsUsedForEPP(fParams, 2);
        }

        public override List<double> Serialize()
        {
            // Holds the gain, followed by six zeros of padding.
            return new List<double> { TypeIntOneBased, Gain, 0, 0, 0, 0, 0, 0 };
        }
    }
}
