/*
 * Models a resonance factor. ApplyFactor evaluates the same normalized second-order expression as
 * the low-pass factor, 1/(freq²/w² + 2ζ·freq/w + 1), from Frequency in Hz and Damping. Both
 * setters raise the change callback, which the constructor stores only after assigning the initial
 * values. Characteristics appends the real roots when Damping is above 1, and MaxDampingExceeded
 * applies the shared 0.98 limit. The XML text and the Serialize record carry Frequency and
 * Damping, and the record is padded with zeros.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Xml;

namespace DesignIdentCommon.ModelsComponents
{
    public class FactorRes : FactorBase
    {
        public FactorRes(double frequency, double damping, Action<FactorBase> usedChangedEvent, Action factorChangedEvent)
        {
            Frequency = frequency;
            Damping = damping;
            // Two names plus Type and five Reserved slots make eight entries, matching Serialize.
            ParamsStr = GetParamsStr(new[]
            {
                "Frequency",
                "Damping"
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

        private double _Damping;
        public double Damping
        {
            get
            {
                return _Damping;
            }
            set
            {
                _Damping = value;
                FactorChangedEvent?.Invoke();
            }
        }

        public override FactorType Type
        {
            get
            {
                return FactorType.Res;
            }
        }

        public override string TypeStr
        {
            get
            {
                return "Resonance";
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
                // Both values must be strictly positive. A 0 from a failed parse makes the factor
                // invalid.
                return Frequency > 0 && Damping > 0;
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
                // Example with Frequency 10 and Damping 1.25: the text is "10.00 [Hz], 1.2500
                // (Roots: 5.00, 20.00 [Hz])". At Damping 1 or below, no roots part is added.
                return $"{Frequency:F2} {Units}, {Damping:F4}{GetRootsStr(Frequency, Damping)}";
            }
        }

        public override bool MaxDampingExceeded
        {
            get
            {
                // The comparison is strict, so a damping of exactly 0.98 is not flagged.
                return IsMaxDampingExceeded(Damping);
            }
        }
        #endregion

        #region Implementation of abstract members

        public override Complex ApplyFactor(Complex freq)
        {
            var w = 2 * Math.PI * Frequency; // = 2 * pi * frequency
            // At freq = j·w the result is 1/(2ζ·j), so the peak magnitude is 1/(2ζ). For example,
            // Damping 0.05 gives 10.
            return 1 / (Complex.Pow(freq, 2) / (Complex)Math.Pow(w, 2) + (Complex)(2 * Damping) * freq /(Complex)w + 1);
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            // Fields are written as IsUsed;Frequency;Damping;IsUsedForEPP, the order
            // ReadFactorFromXML expects.
            textWriter.WriteString($"{IsUsed}{";"}{Frequency}{";"}{Damping}{";"}{IsUsedForEPP}");
            textWriter.WriteEndElement();
        }

        public override void ReadFactorFromXML(XmlNode node)
        {
            var _strSplit = node.InnerText.Split(';');
            // With fewer than three fields, all values stay unchanged.
            if (_strSplit.Length < 3)
                return;

            bool.TryParse(_strSplit[0], out var usedFlag);
            _IsUsed = usedFlag;
            double.TryParse(_strSplit[1], out var val);
            // Each setter raises FactorChangedEvent, so a complete read raises it twice. Fields
            // that fail to parse give 0.
            Frequency = val;
            double.TryParse(_strSplit[2], out val);
            Damping = val;

            // The fourth field is optional. When it is absent, IsUsedForEPP becomes false.
            UpdateIsUsedForEPP(_strSplit, 3);
        }

        public override List<double> Serialize()
        {
            // The type code, Frequency, Damping, then five zero slots.
            return new List<double>
            {
                TypeIntOneBased,                      // factorType
                Frequency,                            // Frequency
                Damping,                              // Damping
                0,                                    // Reserved1     
                0,                                    // Reserved2
                0,                                    // Reserved3
                0,                                    // Reserved4
                0,                                    // Reserved5     
            };
        }
        #endregion Implementation of abstract members
    }
}
