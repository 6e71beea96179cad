/*
 * Models a chain of integrators. ApplyFactor divides 1 by freq raised to the integer Power. The
 * Power setter raises the change callback, which the constructor stores only after setting the
 * initial value. Characteristics shows only the count, and Units is empty. The XML text is
 * IsUsed;Power;IsUsedForEPP, and Serialize emits the type code, Power and six zero slots.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Xml;

namespace DesignIdentCommon.ModelsComponents
{
    public class FactorIntegrals : FactorBase
    {
        public FactorIntegrals(int power, Action<FactorBase> usedChangedEvent, Action factorChangedEvent)
        {
            Power = power;
            // A single entry plus Type and six Reserved slots gives eight entries in all.
            ParamsStr = GetParamsStr(new[]
            {
                "IntegralsNum ('2' means two integral)"
            });

            UsedChangedEvent = usedChangedEvent;
            FactorChangedEvent = factorChangedEvent;
        }

        #region Properties

        private int _Power;
        public int Power
        {
            get
            {
                return _Power;
            }
            set
            {
                _Power = value;
                FactorChangedEvent?.Invoke();
            }
        }

        public override FactorType Type
        {
            get
            {
                return FactorType.Integrals;
            }
        }

        public override string TypeStr
        {
            get
            {
                return "Integrals";
            }
        }

        public override string ParamsStr { get; }

        public override string Units
        {
            get
            {
                return "";
            }
        }

        public override bool IsValid
        {
            get
            {
                // At least one integrator is required. A 0 from a failed parse is invalid.
                return Power > 0;
            }
        }

        public override string Characteristics
        {
            get
            {
                return $"{Power}";
            }
        }

        #endregion

        #region Implementation of FactorBase abstract members

        public override Complex ApplyFactor(Complex freq)
        {
            // Example with Power = 2 and freq = j·10: freq² = −100, so the result is −0.01, a 180°
            // phase shift.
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
            var _strSplit = node.InnerText.Split(';');
            // With fewer than two fields, nothing changes.
            if (_strSplit.Length < 2)
                return;

            bool.TryParse(_strSplit[0], out var usedFlag);
            _IsUsed = usedFlag;
            // Only whole numbers parse. Text such as "1.5" fails and gives 0.
            int.TryParse(_strSplit[1], out var val);
            Power = val;

            // When the third field is missing, IsUsedForEPP becomes false.
            UpdateIsUsedForEPP(_strSplit, 2);
        }

        public override List<double> Serialize()
        {
            // Power is stored as a double in the second slot, followed by six zeros.
            return new List<double>
            {
                TypeIntOneBased,                      // factorType
                Power,                                // IntegralsNum
                0,                                    // Reserved1     
                0,                                    // Reserved2
                0,                                    // Reserved3
                0,                                    // Reserved4
                0,                                    // Reserved5
                0,                                    // Reserved6
            };
        }
        #endregion Implementation of FactorBase abstract members
    }
}
