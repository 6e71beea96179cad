/*
 * Models a chain of pure integrators, 1/s^Power, where Power is an integer count. The count is
 * persisted as XML text and as the first record parameter, and its setter reports through the
 * shared change callback.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Windows;
using System.Xml;
using PCSuiteCommons;

namespace DesignIdentCommon.ModelComponents
{
    public class FactorIntegrals : FactorBase
    {
        private int _Power;

        public int Power
        {
            get { return _Power; }
            set
            {
                _Power = value; 
                FactorChangedEvent?.Invoke();
            }
        }

        public override FactorType Type => FactorType.Integrals;
        public override string TypeStr => "Integrals";
        public override string ParamsStr { get; }
        public override string Units => "";
        public override bool IsValid => Power > 0;
        public override string Characteristics => Power.ToString();

        public FactorIntegrals(int power)
        {
            Power = power;
            ParamsStr = GetParamsStr(new[] { "IntegralsNum ('2' means two integral)" });
        }

        public override Complex ApplyFactor(Complex freq)
        {
            // Example: Power 2 at s = j·10 gives 1/(−100) = −0.01, a 180° phase shift. Power 0
            // would give 1, but IsValid rejects it.
            return 1 / Complex.Pow(freq, Power);
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            textWriter.WriteString($"{IsUsed}{";"}{Power}{";"}{IsUsedForEPP}");
            textWriter.WriteEndElement();
        }

        public override void ReadFactorFromXML(XmlNode node)
        {
            string[] fParams = node.InnerText.Split(';');
            if (fParams.Length < 2) return;
            bool.TryParse(fParams[0], out bool used);
            _IsUsed = used;
            // The count is parsed as an integer, so text such as "2.0" fails to parse and loads as
            // 0.
            int.TryParse(fParams[1], out int po);
            Power = po;
            UpdateIsUsedForEPP(fParams, 2);
        }

        public override List<double> Serialize()
        {
            // Holds the count, stored as a double, followed by six zeros.
            return new List<double> { TypeIntOneBased, Power, 0, 0, 0, 0, 0, 0 };
        }
    }
}
