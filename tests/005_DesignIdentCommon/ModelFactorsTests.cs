/*
 * Checks the model factors of DesignIdentCommon. The tests cover each factor's complex response at
 * its own frequency, the XML write/read of factors under different cultures, and the four-integer
 * controller encoding. They also cover the rules IsModelValid enforces before download and how
 * CreatePairs matches anti-resonances with resonances. WriteAndParse produces the XML node that
 * the read-back tests feed into ReadFactorFromXML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Xml;
using DesignIdentCommon;
using DesignIdentCommon.ModelComponents;
using DesignIdentCommon.Models;
using Xunit;

namespace Tests.DesignIdentCommon
{
    public class ModelFactorsTests
    {
        /// <summary>
        /// s = j·2πf, the Laplace variable on the imaginary axis at frequency f.
        /// </summary>
        static Complex AtOwnFrequency(double f) => new Complex(0, 2 * Math.PI * f);

        [Fact]
        public void ResonanceAndAntiResonanceAtTheirOwnFrequency()
        {
            Complex res = new FactorRes(100, 0.2).ApplyFactor(AtOwnFrequency(100));
            Assert.Equal(0, res.Real, 9);
            // At its own frequency a resonance gives -j/(2ζ), so ζ = 0.2 gives -2.5j; the
            // anti-resonance below gives 2ζj, so 0.05 gives 0.1j.
            Assert.Equal(-2.5, res.Imaginary, 9);

            Complex antiRes = new FactorAntiRes(100, 0.05).ApplyFactor(AtOwnFrequency(100));
            Assert.Equal(0, antiRes.Real, 9);
            Assert.Equal(0.1, antiRes.Imaginary, 9);

            // the pair is the product of the two: at the anti-resonance the dip, scaled by the resonance there
            var pair = new FactorAntiResPlusRes(100, 0.05, 200, 0.2);
            Complex expected = antiRes * new FactorRes(200, 0.2).ApplyFactor(AtOwnFrequency(100));
            Complex actual = pair.ApplyFactor(AtOwnFrequency(100));
            Assert.Equal(expected.Real, actual.Real, 9);
            Assert.Equal(expected.Imaginary, actual.Imaginary, 9);
        }

        /// <summary>
        /// Writes one factor into an XML string without a declaration and returns the parsed root
        /// element.
        /// </summary>
        static XmlNode WriteAndParse(FactorBase f)
        {
            var sw = new StringWriter();
            using (var w = XmlWriter.Create(sw, new XmlWriterSettings { OmitXmlDeclaration = true }))
                f.WriteFactorToXML(w);
            var doc = new XmlDocument();
            doc.LoadXml(sw.ToString());
            return doc.DocumentElement;
        }

        [Fact]
        public void FactorXmlRoundTripAndSerialize()
        {
            var src = new FactorAntiResPlusRes(80, 0.04, 120, 0.1) { IsUsed = false };
            XmlNode node = WriteAndParse(src);
            // The element name is the FactorType name, which is how the type is recovered below.
            Assert.Equal(nameof(FactorType.AntiResPlusRes), node.Name);

            var back = (FactorAntiResPlusRes)ModelHelper.FactorByType("G", (FactorType)Enum.Parse(typeof(FactorType), node.Name), true);
            back.ReadFactorFromXML(node);
            Assert.False(back.IsUsed);
            // Serialize gives eight values: a leading value, then both frequency/damping pairs,
            // padded with zeros.
            Assert.Equal(new List<double> { 6, 80, 0.04, 120, 0.1, 0, 0, 0 }, back.Serialize());

            var res = new FactorRes(10, 0.3) { IsUsedForEPP = true };
            var resBack = new FactorRes(0, 0);
            resBack.ReadFactorFromXML(WriteAndParse(res));
            Assert.Equal(res.Serialize(), resBack.Serialize());
            Assert.True(resBack.IsUsedForEPP);

            // a record without the EPP field (older files) reads EPP as off
            var doc = new XmlDocument();
            // A semicolon-separated record with no EPP field reads EPP as off.
            doc.LoadXml("<Res>True;10;0.3</Res>");
            resBack.ReadFactorFromXML(doc.DocumentElement);
            Assert.False(resBack.IsUsedForEPP);
        }

        [Fact]
        public void FactorSavedUnderACommaCultureLoadsUnderAnother()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // The node is written while German culture is current and read back under en-US at
                // 429, still as 10.5.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                XmlNode node = WriteAndParse(new FactorAntiRes(10.5, 0.3));
                var older = new XmlDocument();
                // A comma-decimal record read under German culture yields 12.5 and 0.2.
                older.LoadXml("<AntiRes>True;12,5;0,2</AntiRes>");
                var olderBack = new FactorAntiRes(0, 0);
                olderBack.ReadFactorFromXML(older.DocumentElement);
                Assert.Equal(new List<double> { 4, 12.5, 0.2, 0, 0, 0, 0, 0 }, olderBack.Serialize());

                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                var back = new FactorAntiRes(0, 0);
                back.ReadFactorFromXML(node);
                Assert.Equal(new List<double> { 4, 10.5, 0.3, 0, 0, 0, 0, 0 }, back.Serialize());
            }
            finally
            {
                // Restores the culture so other tests run under the culture they started with.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ControllerEncodingBothWays()
        {
            var lowPole = new FactorLowPole(50) { IsUsedForEPP = true };
            List<int> enc = ModelHelper.FactorToCtrlr(lowPole);
            // The frequency is stored times 100 (50 → 5000), the second value is the EPP flag, and
            // -1 fills the damping slot that a low pole lacks.
            Assert.Equal(new List<int> { 2, 1, 5000, -1 }, enc);
            var back = (FactorLowPole)ModelHelper.CtrlrToFactor("G", enc[0], enc[1], enc[2], enc[3]);
            Assert.Equal(50, back.Frequency, 9);
            Assert.True(back.IsUsedForEPP);

            var res = new FactorRes(12.345, 0.05) { IsUsedForEPP = false };
            enc = ModelHelper.FactorToCtrlr(res);
            // 12.345 Hz becomes 1234 and decodes as 12.34, so the last digit is lost. Damping is
            // stored times 10^6 (0.05 → 50000).
            Assert.Equal(new List<int> { 4, 0, 1234, 50000 }, enc);
            var resBack = (FactorRes)ModelHelper.CtrlrToFactor("G", enc[0], enc[1], enc[2], enc[3]);
            Assert.Equal(12.34, resBack.Frequency, 9);
            Assert.Equal(0.05, resBack.Damping, 9);
        }

        /// <summary>
        /// Gain, integrator count and delay, plus any extra factors.
        /// </summary>
        static List<FactorBase> ValidModel(int integrals, params FactorBase[] more)
        {
            var list = new List<FactorBase> { new FactorGain(1000, "G"), new FactorIntegrals(integrals), new FactorDelay(0.0005) };
            list.AddRange(more);
            return list;
        }

        [Fact]
        public void ModelValidationBeforeDownload()
        {
            // One integrator is accepted with one low pole, and two integrators with none.
            ModelUploadDownload.IsModelValid(ValidModel(1, new FactorLowPole(20), new FactorRes(300, 0.1)));
            ModelUploadDownload.IsModelValid(ValidModel(2));

            Assert.Contains("1 integral and 0 low poles", Assert.Throws<ArgumentException>(() => ModelUploadDownload.IsModelValid(ValidModel(1))).Message);
            Assert.Throws<ArgumentException>(() => ModelUploadDownload.IsModelValid(ValidModel(2, new FactorLowPole(20))));
            // A damping of 0.99, a 3000 Hz high pole and a missing gain (475) are each refused.
            Assert.Throws<ArgumentException>(() => ModelUploadDownload.IsModelValid(ValidModel(2, new FactorRes(300, 0.99))));
            Assert.Throws<ArgumentException>(() => ModelUploadDownload.IsModelValid(ValidModel(2, new FactorHighPole(3000))));
            var noGain = ValidModel(2);
            noGain.RemoveAt(0);
            Assert.Throws<ArgumentException>(() => ModelUploadDownload.IsModelValid(noGain));
        }

        [Fact]
        public void AntiResResPairsForPhysicalProperties()
        {
            var factors = new List<FactorBase> { new FactorGain(1, "G"), new FactorRes(300, 0.1), new FactorAntiRes(200, 0.05), new FactorRes(80, 0.1), new FactorAntiRes(50, 0.05) };
            // The pairs come in ascending frequency (anti-resonance 50 with resonance 80, then 200
            // with 300), and the index picks the selected pair.
            List<AntiResResPairM> pairs = AntiResResPairM.CreatePairs(factors, 1);
            Assert.Equal(2, pairs.Count);
            Assert.Equal(50, pairs[0].ARes.Frequency);
            Assert.Equal(80, pairs[0].Res.Frequency);
            Assert.Equal(200, pairs[1].ARes.Frequency);
            Assert.True(pairs[1].IsSelected);
            Assert.False(pairs[0].IsSelected);

            // an out-of-range saved selection falls back to the first pair
            Assert.True(AntiResResPairM.CreatePairs(factors, 7)[0].IsSelected);
            // A list with no anti-resonance/resonance pair throws.
            Assert.Throws<ArgumentException>(() => AntiResResPairM.CreatePairs(new List<FactorBase> { new FactorGain(1, "G") }, 0));
        }
    }
}
