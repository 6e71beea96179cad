/*
 * Models a pure time delay. ApplyFactor returns exp(−Delay·freq), so for imaginary freq the
 * magnitude stays 1 and only the phase shifts. The Delay setter raises the change callback, which
 * the constructor stores after setting the value, so construction raises nothing. The XML text is
 * IsUsed;Delay;IsUsedForEPP, and Serialize produces the same eight-value layout as the other
 * factors.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Xml;

namespace DesignIdentCommon.ModelsComponents
{
    public class FactorDelay : FactorBase
    {
        public FactorDelay(double delay, Action<FactorBase> usedChangedEvent, Action factorChangedEvent)
        {
            Delay = delay;
            // One name yields Type, Delay and six Reserved entries, matching the eight values of
            // Serialize.
            ParamsStr = GetParamsStr(new[]
            {
                "Delay (sec)"
            });

            UsedChangedEvent = usedChangedEvent;
            FactorChangedEvent = factorChangedEvent;
        }

        #region Properties

        private double _Delay;
        public double Delay
        {
            get
            {
                return _Delay;
            }
            set
            {
                _Delay = value;
                FactorChangedEvent?.Invoke();
            }
        }

        public override FactorType Type
        {
            get
            {
                return FactorType.Delay;
            }
        }

        public override string TypeStr
        {
            get
            {
                return "Delay";
            }
        }

        public override string ParamsStr { get; }

        public override string Units
        {
            get
            {
                return "[sec]";
            }
        }

        public override bool IsValid
        {
            get
            {
                // A zero delay counts as invalid, and so does the 0 left by a failed parse.
                return Delay > 0;
            }
        }

        public override string Characteristics
        {
            get
            {
                // Delay is printed with default formatting rather than a fixed number of decimals.
                return $"{Delay} {Units}";
            }
        }

        #endregion

        #region Implementation of abstract members

        public override Complex ApplyFactor(Complex freq)
        {
            // Example with Delay = 0.001 s and freq = j·2π·100: the result is exp(−j·0.628), which
            // has unit magnitude and −0.628 rad phase.
            return Complex.Exp(-Delay * freq);
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            textWriter.WriteString($"{IsUsed}{";"}{Delay}{";"}{IsUsedForEPP}");
            textWriter.WriteEndElement();
        }

        public override void ReadFactorFromXML(XmlNode node)
        {
            var _strSplit = node.InnerText.Split(';');
            // With fewer than two fields, Delay and the used flag stay unchanged.
            if (_strSplit.Length < 2)
                return;

            bool.TryParse(_strSplit[0], out var usedFlag);
            _IsUsed = usedFlag;
            // A failed parse sets Delay to 0, which IsValid rejects. The setter also raises
            // FactorChangedEvent.
            double.TryParse(_strSplit[1], out var val);
            Delay = val;

            // The third field is optional. When it is absent, IsUsedForEPP becomes false.
            UpdateIsUsedForEPP(_strSplit, 2);
        }

        public override List<double> Serialize()
        {
            // The type code, Delay, then six zero slots, eight values in all.
            return new List<double>
            {
                TypeIntOneBased,                      // factorType 
                Delay,                                // Delay
                0,                                    // Reserved1     
                0,                                    // Reserved2
                0,                                    // Reserved3
                0,                                    // Reserved4
                0,                                    // Reserved5
                0,                                    // Reserved6
            };
        }
        #endregion Implementation of abstract members
    }
}
