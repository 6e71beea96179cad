/*
 * Models a second-order low-pass factor defined by a natural frequency in Hz and a damping ratio.
 * ApplyFactor returns 1/(freq²/w² + 2ζ·freq/w + 1), which equals 1 at freq = 0. Both setters raise
 * the change callback, which the constructor stores only after assigning the initial values.
 * Characteristics adds the real roots when damping exceeds 1, and MaxDampingExceeded checks the
 * shared limit. The XML text and the Serialize record carry both parameters, and the record is
 * padded with zeros.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Xml;

namespace DesignIdentCommon.ModelsComponents
{
    public class FactorLowPass2OrderFilter : FactorBase
    {
        public FactorLowPass2OrderFilter(double frequency, double damping, Action<FactorBase> usedChangedEvent, Action factorChangedEvent)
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
                return FactorType.LowPass2OrderFilter;
            }
        }

        public override string TypeStr
        {
            get
            {
                return "Low Pass 2nd Order Filter";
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
                // Both values must be strictly positive.
                return Frequency > 0 && Damping > 0;
            }
        }

        public override double MinFreq
        {
            get
            {
                return Frequency;
            }
        }

        public override string Characteristics
        {
            get
            {

                // Example with Frequency 10 and Damping 0.5: the text is "10.00 [Hz], 0.5000" with
                // no roots part, because GetRootsStr returns empty for damping at or below 1.
                return $"{Frequency:F2} {Units}, {Damping:F4}{GetRootsStr(Frequency, Damping)}";
            }
        }

        public override bool MaxDampingExceeded
        {
            get
            {
                // Values above 0.98 are flagged. Values between 0.98 and 1 are flagged but still
                // show no roots.
                return IsMaxDampingExceeded(Damping);
            }
        }
        #endregion

        #region Implementation of abstract members

        public override Complex ApplyFactor(Complex freq)
        {
            var w = 2 * Math.PI * Frequency; // = 2 * pi * frequency
            // At freq = j·w the first and last terms cancel, leaving 1/(2ζ·j). With Damping 0.1,
            // the magnitude there is 5.
            return 1 / (Complex.Pow(freq, 2) / (Complex)Math.Pow(w, 2) + (Complex)(2 * Damping) * freq / (Complex)w + 1);
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            // Fields are written in the order IsUsed;Frequency;Damping;IsUsedForEPP, the same
            // order ReadFactorFromXML reads.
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
