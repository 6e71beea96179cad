/*
 * Models a factor whose complex response is a second-order numerator divided by a second-order
 * denominator, each built from a frequency in Hz and a damping ratio. The four parameter setters
 * each raise the change callback. The constructor stores that callback only after it assigns the
 * initial values, so construction raises nothing. ApplyFactor evaluates the ratio, and
 * WriteFactorToXML and ReadFactorFromXML round-trip a semicolon-separated text. Serialize emits a
 * fixed eight-value record whose slot order matches the ParamsStr header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Xml;

namespace DesignIdentCommon.ModelsComponents
{
    public class FactorAntiResPlusRes : FactorBase
    {
        public FactorAntiResPlusRes(double antiResFrequency, double antiResDamping, double resFrequency, double resDamping, Action<FactorBase> usedChangedEvent, Action factorChangedEvent)
        {
            AntiResFrequency = antiResFrequency;
            AntiResDamping = antiResDamping;
            ResFrequency = resFrequency;
            ResDamping = resDamping;
            // Four names plus the leading "Type" slot and three padded "Reserved" slots give eight
            // entries, one per value produced by Serialize.
            ParamsStr = GetParamsStr(new[]
            {
                "AntiResonanceFreq",
                "AntiResonanceDamping",
                "ResonanceFreq",
                "ResonanceDamping",
            });

            UsedChangedEvent = usedChangedEvent;
            FactorChangedEvent = factorChangedEvent;
        }

        #region Properties

        private double _AntiResFrequency;
        public double AntiResFrequency
        {
            get
            {
                return _AntiResFrequency;
            }
            set
            {
                _AntiResFrequency = value;
                FactorChangedEvent?.Invoke();
            }
        }

        private double _AntiResDamping;
        public double AntiResDamping
        {
            get
            {
                return _AntiResDamping;
            }
            set
            {
                _AntiResDamping = value;
                FactorChangedEvent?.Invoke();
            }
        }

        private double _ResFrequency;
        public double ResFrequency
        {
            get
            {
                return _ResFrequency;
            }
            set
            {
                _ResFrequency = value;
                FactorChangedEvent?.Invoke();
            }
        }

        private double _ResDamping;
        public double ResDamping
        {
            get
            {
                return _ResDamping;
            }
            set
            {
                _ResDamping = value;
                FactorChangedEvent?.Invoke();
            }
        }

        public override FactorType Type
        {
            get
            {
                return FactorType.AntiResPlusRes;
            }
        }

        public override string TypeStr
        {
            get
            {
                return "Anti Res. + Res.";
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
                // All four parameters must be strictly positive, so a 0 left by a failed parse in
                // ReadFactorFromXML makes the factor invalid.
                return AntiResFrequency > 0 && AntiResDamping > 0 && ResFrequency > 0 && ResDamping > 0;
            }
        }

        public override double MinFreq
        {
            get
            {
                // Reports the lower of the two frequencies; for example, 120 Hz anti-resonance and
                // 150 Hz resonance give 120.
                return Math.Min(AntiResFrequency, ResFrequency);
            }
        }
        
        public override string Characteristics
        {
            get
            {
                // Frequencies print with two decimals and dampings with four, separated by a tab,
                // for example "Anti: 120.00 [Hz], 0.0500\tRes: 150.00 [Hz], 0.0300".
                return $"Anti: {AntiResFrequency:F2} {Units}, {AntiResDamping:F4}\tRes: {ResFrequency:F2} {Units}, {ResDamping:F4}";
            }
        }

        public override bool MaxDampingExceeded
        {
            get
            {
                // A damping above MaxDamping in either part flags the whole factor.
                return IsMaxDampingExceeded(AntiResDamping) || IsMaxDampingExceeded(ResDamping);
            }
        }

        #endregion

        #region Implementation of abstract members

        public override Complex ApplyFactor(Complex freq)
        {
            var antiResW = 2 * Math.PI * AntiResFrequency; // = 2 * pi * frequency
            // The numerator is freq²/w² + 2ζ·freq/w + 1. At freq = 0 this and the denominator both
            // equal 1, so the ratio there is 1.
            var antiRes = Complex.Pow(freq, 2) / (Complex)Math.Pow(antiResW, 2) + (Complex)(2 * AntiResDamping) * freq / (Complex)antiResW + 1;
            var resW = 2 * Math.PI * ResFrequency;         // = 2 * pi * frequency
            var res = Complex.Pow(freq, 2) / (Complex)Math.Pow(resW, 2) + (Complex)(2 * ResDamping) * freq / (Complex)resW + 1;
            // At freq = j·antiResW the numerator reduces to 2·AntiResDamping·j, so a small
            // anti-resonance damping makes the result small near that frequency.
            return antiRes / res;
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            // Fields are written as
            // IsUsed;AntiResFrequency;AntiResDamping;ResFrequency;ResDamping;IsUsedForEPP, the
            // same order ReadFactorFromXML reads back.
            textWriter.WriteString($"{IsUsed}{";"}{AntiResFrequency}{";"}{AntiResDamping}{";"}{ResFrequency}{";"}{ResDamping}{";"}{IsUsedForEPP}");
            textWriter.WriteEndElement();
        }

        public override void ReadFactorFromXML(XmlNode node)
        {
            var _strSplit = node.InnerText.Split(';');
            // With fewer than five fields, every value, including the used flag, stays unchanged.
            if (_strSplit.Length < 5)
                return;

            // A field that fails to parse yields false or 0 instead of throwing.
            bool.TryParse(_strSplit[0], out var usedFlag);
            _IsUsed = usedFlag;
            double.TryParse(_strSplit[1], out var val);
            // Each property assignment raises FactorChangedEvent, so a complete read raises it
            // four times.
            AntiResFrequency = val;
            double.TryParse(_strSplit[2], out val);
            AntiResDamping = val;
            double.TryParse(_strSplit[3], out val);
            ResFrequency = val;
            double.TryParse(_strSplit[4], out val);
            ResDamping = val;

            // The sixth field is optional. When it is absent, IsUsedForEPP becomes false.
            UpdateIsUsedForEPP(_strSplit, 5);
        }

        public override List<double> Serialize()
        {
            // Eight values: the one-based type code, the four parameters in header order, then
            // three zero slots.
            return new List<double>
            {
                TypeIntOneBased,                      // factorType
                AntiResFrequency,                     // AntiResonanceFreq
                AntiResDamping,                       // AntiResonanceDamping
                ResFrequency,                         // ResonanceFreq
                ResDamping,                           // ResonanceDamping
                0,                                    // Reserved1     
                0,                                    // Reserved2
                0,                                    // Reserved3
            };
        }
        #endregion Implementation of abstract members
    }
}
