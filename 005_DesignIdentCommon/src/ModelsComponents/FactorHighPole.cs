/*
 * Models a first-order pole scaled to a gain of 1 at freq = 0. ApplyFactor returns 1/(freq/w + 1)
 * with w = 2π·Frequency. The Frequency setter raises the change callback, which the constructor
 * stores only after setting the initial value. MinFreq reports Frequency so the lowest
 * characteristic frequency across factors can be found. The XML text and the Serialize record
 * follow the shared single-parameter layout.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Xml;

namespace DesignIdentCommon.ModelsComponents
{
    public class FactorHighPole : FactorBase
    {
        public FactorHighPole(double frequency, Action<FactorBase> usedChangedEvent, Action factorChangedEvent)
        {
            Frequency = frequency;
            // Gives Type, Frequency and six Reserved slots, eight entries matching Serialize.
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
                return FactorType.HighPole;
            }
        }

        public override string TypeStr
        {
            get
            {
                return "High Pole";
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
                // Provides the same lowest-frequency figure that the two-frequency factor computes
                // with Math.Min.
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
            // Example with Frequency = 10 Hz and freq = j·2π·10: 1/(1 + j) has magnitude about
            // 0.707 and phase −45°.
            return 1 / (freq / w + 1);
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
            // With fewer than two fields, everything stays unchanged.
            if (_strSplit.Length < 2)
                return;

            bool.TryParse(_strSplit[0], out var usedFlag);
            _IsUsed = usedFlag;
            // A failed parse yields Frequency 0, which IsValid rejects. The setter raises
            // FactorChangedEvent either way.
            double.TryParse(_strSplit[1], out var val);
            Frequency = val;

            // The third field is optional. When it is absent, IsUsedForEPP becomes false.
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
