/*
 * Models a first-order pole as 1/(freq + w) with w = 2π·Frequency. Unlike the high-pole factor,
 * this form is not scaled to 1 at freq = 0. The Frequency setter raises the change callback, which
 * the constructor stores after the initial assignment. MinFreq returns Frequency. The XML text and
 * the Serialize record use the shared single-parameter layout.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Xml;

namespace DesignIdentCommon.ModelsComponents
{
    public class FactorLowPole : FactorBase
    {
        public FactorLowPole(double frequency, Action<FactorBase> usedChangedEvent, Action factorChangedEvent)
        {
            Frequency = frequency;
            // Type, Frequency and six Reserved entries, eight in all, matching Serialize.
            ParamsStr = GetParamsStr(new[]
            {
                "Frequency"
            });

            UsedChangedEvent = usedChangedEvent;
            FactorChangedEvent = factorChangedEvent;
        }

        #region Properties

        private double _Frequency;
        public double Frequency
        {
            get
            {
                return _Frequency;
            }
            set
            {
                _Frequency = value;
                FactorChangedEvent?.Invoke();
            }
        }

        public override FactorType Type
        {
            get
            {
                return FactorType.LowPole;
            }
        }

        public override string TypeStr
        {
            get
            {
                return "Low Pole";
            }
        }

        public override string ParamsStr { get; }

        public override string Units
        {
            get
            {
                return "[Hz]";
            }
        }

        public override bool IsValid
        {
            get
            {
                // Frequency must be strictly positive. A 0 from a failed parse is rejected.
                return Frequency > 0;
            }
        }
        public override double MinFreq
        {
            get
            {
                // Used in the search for the lowest characteristic frequency across factors.
                return Frequency;
            }
        }

        public override string Characteristics
        {
            get
            {
                return $"{Frequency:F2} {Units}";
            }
        }
        #endregion

        #region Implementation of FactorBase abstract members

        public override Complex ApplyFactor(Complex freq)
        {
            var w = 2 * Math.PI * Frequency; // = 2 * pi * frequency
            // Example with Frequency = 1 Hz: w ≈ 6.283, so at freq = 0 the result is 1/w, about
            // 0.159.
            return 1 / (freq + w);
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            textWriter.WriteString($"{IsUsed}{";"}{Frequency}{";"}{IsUsedForEPP}");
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
            // A failed parse yields 0, which makes the factor invalid. The setter raises
            // FactorChangedEvent either way.
            double.TryParse(_strSplit[1], out var val);
            Frequency = val;

            // When the third field is missing, IsUsedForEPP becomes false.
            UpdateIsUsedForEPP(_strSplit, 2);
        }

        public override List<double> Serialize()
        {
            // The type code, Frequency, then six zero slots.
            return new List<double>
            {
                TypeIntOneBased,                      // factorType     
                Frequency,                            // Frequency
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
