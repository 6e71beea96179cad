/*
 * Combines an anti-resonance and a resonance into one block. The response is the anti-resonance
 * quadratic divided by the resonance quadratic, and each quadratic has its own frequency in Hz and
 * damping ratio. All four setters report through the shared change callback. Validity requires all
 * four values to be positive, and the damping limit is flagged when either damping exceeds it. The
 * XML text and the fixed record both carry the four values in the same order, anti-resonance
 * first.
 */
using DesignIdentCommon.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Xml;
using PCSuiteCommons;

namespace DesignIdentCommon.ModelComponents
{
    public class FactorAntiResPlusRes : FactorBase
    {
        private double _AntiResFrequency;

        public double AntiResFrequency
        {
            get { return _AntiResFrequency; }
            set
            {
                _AntiResFrequency = value;
                FactorChangedEvent?.Invoke();
            }
        }

        private double _AntiResDamping;

        public double AntiResDamping
        {
            get { return _AntiResDamping; }
            set
            {
                _AntiResDamping = value;
                FactorChangedEvent?.Invoke();
            }
        }

        private double _ResFrequency;

        public double ResFrequency
        {
            get { return _ResFrequency; }
            set
            {
                _ResFrequency = value;
                FactorChangedEvent?.Invoke();
            }
        }

        private double _ResDamping;

        public double ResDamping
        {
            get { return _ResDamping; }
            set
            {
                _ResDamping = value;
                FactorChangedEvent?.Invoke();
            }
        }

        public override FactorType Type => FactorType.AntiResPlusRes;
        public override string TypeStr => "Anti Res. + Res.";
        public override string ParamsStr { get; }
        public override string Units => "[Hz]";
        public override bool IsValid => AntiResFrequency > 0 && AntiResDamping > 0 && ResFrequency > 0 && ResDamping > 0;
        /// <summary>
        /// Reports the lower of the two frequencies. For example, a 50 Hz anti-resonance with an 80
        /// Hz resonance gives 50.
        /// </summary>
        public override double MinFreq => Math.Min(AntiResFrequency, ResFrequency);
        /// <summary>
        /// Unlike the single blocks, this text never appends roots, even when a damping exceeds 1.
        /// A tab separates the two halves.
        /// </summary>
        public override string Characteristics => $"Anti: {AntiResFrequency:F2} {Units}, {AntiResDamping:F4}\t" +
                                                  $"Res: {ResFrequency:F2} {Units}, {ResDamping:F4}";
        public override bool MaxDampingExceeded => IsMaxDampingExceeded(AntiResDamping) || IsMaxDampingExceeded(ResDamping);

        public FactorAntiResPlusRes(double antiResFrequency, double antiResDamping, double resFrequency,
            double resDamping)
        {
            AntiResFrequency = antiResFrequency;
            AntiResDamping = antiResDamping;
            ResFrequency = resFrequency;
            ResDamping = resDamping;
            ParamsStr = GetParamsStr(new[] { "AntiResonanceFreq", "AntiResonanceDamping", "ResonanceFreq", "ResonanceDamping" });
        }

        public override Complex ApplyFactor(Complex freq)
        {
            // anti resonance factor
            double w0 = 2 * Math.PI * AntiResFrequency;
            // This has the same quadratic as FactorAntiRes, which equals 1 at s = 0 and 2ζj at s =
            // j·w0.
            Complex antiResFactor =
                (Complex.Pow(freq, 2) / Math.Pow(w0, 2))
                + (2 * AntiResDamping * freq / w0)
                + 1;

            // resonance factor
            double w1 = 2 * Math.PI * ResFrequency;
            // This has the same quadratic as FactorRes before its reciprocal is taken, built with
            // the resonance frequency and damping.
            Complex resFactor =
                (Complex.Pow(freq, 2) / Math.Pow(w1, 2))
                + (2 * ResDamping * freq / w1)
                + 1;

            // Returns the ratio of the two quadratics, so equal frequencies and dampings give
            // exactly 1 at every s. Example with anti-resonance 50 Hz, 0.05 and resonance 80 Hz,
            // 0.1, evaluated at s = j·2π·50: the numerator is 0.1j, the denominator is 0.609375 +
            // 0.125j with magnitude about 0.622, and the response magnitude is about 0.161.
            return antiResFactor / resFactor;
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());

            // The field order
            // "IsUsed;AntiResFrequency;AntiResDamping;ResFrequency;ResDamping;IsUsedForEPP" must
            // match the indices that ReadFactorFromXML reads back.
            textWriter.WriteString(FormattableString.Invariant($"{IsUsed}{";"}{AntiResFrequency}{";"}{AntiResDamping}{";"}{ResFrequency}{";"}{ResDamping}{";"}{IsUsedForEPP}"));

            textWriter.WriteEndElement();
        }

        public override void ReadFactorFromXML(XmlNode node)
        {
            string[] fParams = node.InnerText.Split(';');
            // All four numbers are required, so a shorter record returns with nothing changed. An
            // unparsable number loads as 0 and fails IsValid.
            if (fParams.Length < 5) return;
            bool.TryParse(fParams[0], out bool used);
            // Setting the field directly skips the IsUsed setter, so no used-changed callback
            // fires during loading.
            _IsUsed = used;
            _ = double.TryParse(fParams[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double antiResFr) || double.TryParse(fParams[1], out antiResFr);
            AntiResFrequency = antiResFr;
            _ = double.TryParse(fParams[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double antiResDamp) || double.TryParse(fParams[2], out antiResDamp);
            AntiResDamping = antiResDamp;
            _ = double.TryParse(fParams[3], NumberStyles.Float, CultureInfo.InvariantCulture, out double resFr) || double.TryParse(fParams[3], out resFr);
            ResFrequency = resFr;
            _ = double.TryParse(fParams[4], NumberStyles.Float, CultureInfo.InvariantCulture, out double resDamp) || double.TryParse(fParams[4], out resDamp);
            ResDamping = resDamp;
            // The sixth field, at index 5, is optional. Without it, IsUsedForEPP loads as false.
            UpdateIsUsedForEPP(fParams, 5);
        }

        public override List<double> Serialize()
        {
            // Holds the four parameters in ParamsStr order, followed by three zeros to fill the
            // eight-value record.
            return new List<double> { TypeIntOneBased, AntiResFrequency, AntiResDamping, ResFrequency, ResDamping, 0, 0, 0 };
        }
    }
}
