/*
 * Tests parts of ConfigurationLib: motor records parsed by MotorDB_Entry from a string dictionary,
 * the hardware I/O map check and labels, the packed mode value inside AllModeAllAxesGetter, and
 * discrete I/O parameters. The motor, hardware and mode tests need no connection. The I/O tests
 * load the parameter file into the loopback simulator, connect, build their objects from the
 * connected controller and disconnect in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using ConfigurationLib;
using ConfigurationLib.Centrali;
using ConfigurationLib.Discrete;
using GeneralComms;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using Tests.CommServer;
using Xunit;

namespace Tests.Configuration
{
    public class MotorDBTests
    {
        /// <summary>
        /// Each record gets the type, family and name fields; any extra pairs are added, or
        /// overwrite those fields if the keys match.
        /// </summary>
        private static Dictionary<string, string> Entry(string type, string name, params (string, string)[] more)
        {
            var d = new Dictionary<string, string> { ["Motor Type"] = type, ["Motor Family"] = "Generic-Series", ["Motor Name"] = name };
            foreach (var (k, v) in more)
                d[k] = v;
            return d;
        }

        [Fact]
        public void Entry_ParsesFamilyEncodersAndParameters()
        {
            // Encoder keys have the form Encoder_<n>_<name>. The unit in brackets decides between
            // a length resolution (ResDbl) and a counts resolution (ResInt).
            var e = new MotorDB_Entry(Entry("R", "Generic Rotary 1", ("Peak Current", "6"), ("Encoder_1_Inc 5um", "5 [um]"), ("Encoder_2_Inc 10000", "10000 [Counts/rev]")));

            Assert.Equal("Rotary", e.MotorType);
            Assert.Equal("Generic", e.MotorFamily);
            // A third encoder named N/A follows the two found in the record.
            Assert.Equal(new[] { "Inc 5um", "Inc 10000", "N/A" }, e.Encoders.ConvertAll(x => x.Name));
            Assert.False(e.Encoders[0].IsCounts);
            Assert.Equal(5.0, e.Encoders[0].ResDbl);
            Assert.True(e.Encoders[1].IsCounts);
            Assert.Equal(10000, e.Encoders[1].ResInt);
            Assert.True(e.Encoders[2].EncoderNA);
            // Even for the N/A encoder the datasheet lists the motor parameters, starting with
            // Peak Current.
            Assert.StartsWith("Peak Current", e.GetDatasheet(e.Encoders[2])[0]);
        }

        [Fact]
        public void Entry_TypeRulesAndErrors()
        {
            Assert.Equal("Linear", new MotorDB_Entry(Entry("L", "Generic Linear 1")).MotorType);
            // The motor name can override the type letter: L with the name AVM 30 gives VoiceCoil.
            Assert.Equal("VoiceCoil", new MotorDB_Entry(Entry("L", "AVM 30")).MotorType);
            // Assert.Throws needs the exact type, so the constructor must throw plain Exception
            // for an unknown type letter and for a record without family and name.
            Assert.Throws<Exception>(() => new MotorDB_Entry(Entry("X", "Odd")));
            Assert.Throws<Exception>(() => new MotorDB_Entry(new Dictionary<string, string> { ["Motor Type"] = "R" }));
            // A counts resolution must be whole.
            Assert.Throws<Exception>(() => new MotorDB_Entry(Entry("R", "M", ("Encoder_1_Enc", "2.5 [Counts/rev]"))));
            // A non-numeric parameter is a corrupt entry.
            Assert.Throws<Exception>(() => new MotorDB_Entry(Entry("R", "M", ("Peak Current", "high"))));
        }

        [Fact]
        public void Parameters_ReadDotDecimalsOnACommaDecimalLocale()
        {
            // The DB writes dot decimals; a German machine must not read 2.5 A as 25 A.
            var culture = CultureInfo.CurrentCulture;
            // A culture with comma decimals exposes any parse that uses the current culture. The
            // finally block restores the culture so later tests are unaffected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var e = new MotorDB_Entry(Entry("L", "Generic Linear 1", ("Peak Current", "8"), ("Continuous Current", "2.5"), ("Magnetic pitch", "32"), ("Encoder_1_Inc 0.5um", "0.5 [um]")));
                var cmds = e.GetParameters(e.Encoders[0], new List<ParamAboutData>(), out _);
                Assert.Contains("ContCL=3535", cmds);
                // EncRes=64000 equals 32 / 0.5 × 1000, so the resolution 0.5 must have been read
                // as one half.
                Assert.Contains("EncRes=64000", cmds);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }

    public class HWInfoTests
    {
        [Fact]
        public void VerifyDbIntegrity_NeedsEveryIndexOnceWithAPin()
        {
            IOInfo Pin(string p) => new IOInfo { PinNumber = p };
            // A null map passes for any count. Otherwise the keys must be exactly 0..count-1, and
            // a pin of -1 fails.
            Assert.True(HWInfoHandler.VerifyDbIntegrity(3, null));
            Assert.True(HWInfoHandler.VerifyDbIntegrity(2, new Dictionary<int, IOInfo> { [0] = Pin("1"), [1] = Pin("2") }));
            Assert.False(HWInfoHandler.VerifyDbIntegrity(3, new Dictionary<int, IOInfo> { [0] = Pin("1"), [1] = Pin("2") }));
            Assert.False(HWInfoHandler.VerifyDbIntegrity(2, new Dictionary<int, IOInfo> { [0] = Pin("1"), [2] = Pin("2") }));
            Assert.False(HWInfoHandler.VerifyDbIntegrity(1, new Dictionary<int, IOInfo> { [0] = Pin("-1") }));

            // With WhyNA set, the label is the fixed text Not Available and the reason becomes the
            // tooltip. Without it, the label joins the indicator and the pin.
            var na = new IOInfo { WhyNA = "not wired" };
            Assert.Equal("Not Available", na.GetLabel());
            Assert.Equal("not wired", na.GetTooltip());
            Assert.Equal("J1 | pin 4", new IOInfo { Indicator = "J1", PinNumber = "4" }.GetLabel());
        }
    }

    public class ModeResultTests
    {
        [Fact]
        public void ModeResult_SplitsFunctionAndAxes()
        {
            // ModeResult is a private nested type, so it is created and read through reflection.
            var t = typeof(AllModeAllAxesGetter).GetNestedType("ModeResult", BindingFlags.NonPublic);
            // 0x00030017 holds two 16-bit halves: the low half 0x0017 = 23 becomes FuncVal and the
            // high half 3 becomes AxesVal.
            var r = Activator.CreateInstance(t, (uint)0x00030017);
            Assert.Equal((ushort)23, (ushort)t.GetField("FuncVal").GetValue(r));
            Assert.Equal((ushort)3, (ushort)t.GetField("AxesVal").GetValue(r));

            var masks = t.GetMethod("MasksAxisWithNonTrivialFunc");
            Assert.True((bool)masks.Invoke(r, new object[] { "B", true }));
            Assert.False((bool)masks.Invoke(r, new object[] { "C", true }));
            // Not bitwise: AxesVal is one axis index (3 = D).
            Assert.True((bool)masks.Invoke(r, new object[] { "D", false }));
            // Function 1 is trivial.
            Assert.False((bool)masks.Invoke(Activator.CreateInstance(t, (uint)0x00010001), new object[] { "A", true }));
        }
    }

    /// <summary>
    /// The discrete I/O parameters as the page writes them back, through the client library
    /// connected to the simulator (the parameter database has BiDirConfig, UserPWM and
    /// DInLogHigh; the stand-in controller is no remote-unit master).
    /// </summary>
    [Collection("loopback server")]
    public class IOsParamsTests
    {
        private static string RepoFile(string relative, [CallerFilePath] string here = "") =>
            Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", relative));

        [Fact]
        public void GetAssignemts_WritesEachSupportedParameter()
        {
            LoopbackServer.WithSimulator(File.ReadAllText(RepoFile("stubs/controller.par")));
            Assert.Equal(ConnectResult.Success, CommAPIWrapper.Instance.Connect(new ConnectionData { Name = "sim", CommChannelType = ChannelType.Simulator }, false));
            try
            {
                // Each property becomes one assignment prefixed with the axis letter B. DInLogHigh
                // is still written, as 0, although it is not set here.
                var p = new IOsParams { DInLog = 1, DInFilt = 2, DOutPort = 3, DOutLog = 4, DOutType = 5, BiDirConfig = 6, UserPWMDiv = 7, UserPWM_1 = 8, UserPWM_2 = 9 };
                p.DInMode.Add(11);
                // List entries are written after the scalar assignments, one command each, with
                // 1-based indices.
                p.DOutMode.AddRange(new[] { 12, 13 });
                Assert.Equal(new[]
                {
                    "BDInLog=1", "BDInFilt=2", "BDOutPort=3", "BDOutLog=4", "BDOutType=5", "BBiDirConfig=6", "BDInLogHigh=0",
                    "BUserPWMDiv=7", "BUserPWM[1]=8", "BUserPWM[2]=9", "BDInMode[1]=11", "BDOutMode[1]=12", "BDOutMode[2]=13"
                }, p.GetAssignemts("B"));
            }
            finally
            {
                CommAPIWrapper.Instance.Disconnect();
            }
        }

        [Fact]
        public void NumOfIOs_CountsTheStandInsInputsAndOutputsFromTheDatabase()
        {
            // The Discrete I/Os page's Refresh: counts from the shipped database's array sizes and
            // bit widths (log2(Max + 1)), checked against the product's fixed input count.
            LoopbackServer.WithSimulator(File.ReadAllText(RepoFile("stubs/controller.par")));
            Assert.Equal(ConnectResult.Success, CommAPIWrapper.Instance.Connect(new ConnectionData { Name = "sim", CommChannelType = ChannelType.Simulator }, false));
            try
            {
                // The counts depend on the product type and variant held by the connection, so
                // this must run after Connect.
                var n = new NumOfIOs(CommAPIWrapper.IdentityContainer.ProductType, CommAPIWrapper.IdentityContainer.ProductVariant);
                Assert.Equal((29, 4, 4, 2), (n.InLow, n.InHigh, n.BidirIOs, n.NumOfBiDirLow));
                Assert.Equal((16, 8, 4), (n.Outputs, n.OutFullIso, n.OutDiff));
            }
            finally
            {
                CommAPIWrapper.Instance.Disconnect();
            }
        }
    }
}
