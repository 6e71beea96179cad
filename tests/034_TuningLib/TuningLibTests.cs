using System;
using System.IO;
using System.Runtime.CompilerServices;
using GeneralComms;
using MathNet.Numerics.LinearAlgebra.Double;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using Tests.CommServer;
using TuningLib.Current;
using Xunit;

namespace Tests.TuningLib
{
    public class CalculatePITests
    {
        [Fact]
        public void KnownMotorGivesTheGainsThatLeaveTheRequiredPhaseMargin()
        {
            // 1.2 ohm, 2.5 mH, 48 V bus, PWM max 1000, 16 kHz loop with one sample of delay,
            // 1000 Hz bandwidth with 50 degrees of margin
            const double ts = 1.0 / 16000, r = 1.2, l = 0.0025, bw = 1000;
            ResultPI res = CalculatePI.CalculateCurrentPI(ts, ts, r, l, 48, 1000, bw, 50);

            Assert.Equal(609, res.CurrGain);
            Assert.Equal(158, res.CurrKi);
            // the PI phase, the winding's phase, the delay and the integrator's -90 add up to -130
            double w = 2 * Math.PI * bw;
            double loopPhase = res.PHzero - Math.Atan(w * l / r) * 180 / Math.PI - ts * w * 180 / Math.PI - 90;
            Assert.Equal(-180 + 50, loopPhase, 9);

            // a winding of half the resistance and inductance needs half the proportional gain
            Assert.Equal(305, CalculatePI.CalculateCurrentPI(ts, ts, r / 2, l / 2, 48, 1000, bw, 50).CurrGain);
        }

        [Fact]
        public void ParametersThatCantGiveGainsAreNamed()
        {
            var p = new ParamsPI { Axis = "A", Rm = 1.2, Lm = 2.5, VBus = 48, DesiredBWhz = 1000 };
            p.Rm = 0;
            Assert.Contains("Resistance", PiPrelim.IsCanCalcPi(p));
            p.Rm = 1.2;
            p.Lm = -1;
            Assert.Contains("Inductance", PiPrelim.IsCanCalcPi(p));
            p.Lm = 2.5;
            p.VBus = 0;
            Assert.Contains("DC Bus", PiPrelim.IsCanCalcPi(p));
            p.VBus = 48;
            p.DesiredBWhz = 5000;
            Assert.Contains("Desired BW", PiPrelim.IsCanCalcPi(p));
        }
    }

    /// <summary>
    /// CalculateSafe reads the loop rate and the gain limits of the connected controller (the
    /// simulator: 16 kHz, PWM max 1000).
    /// </summary>
    [Collection("loopback server")]
    public class CalculatePIOnControllerTests
    {
        internal static string RepoFile(string relative, [CallerFilePath] string here = "") =>
            Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", relative));

        [Fact]
        public void BandwidthSetsTheMarginAndLineToLineBrushlessDataIsHalved()
        {
            LoopbackServer.WithSimulator(File.ReadAllText(RepoFile("stubs/controller.par")));
            Assert.Equal(ConnectResult.Success, CommAPIWrapper.Instance.Connect(new ConnectionData { Name = "sim", CommChannelType = ChannelType.Simulator }, false));
            try
            {
                ParamsPI Motor(int motorType, bool lineToLine, double rm, double lm, double bw) => new ParamsPI
                {
                    Axis = "A", Rm = rm, Lm = lm, VBus = 48, PWMMax = 1000, MotorType = motorType, LineToLine = lineToLine, DesiredBWhz = bw
                };

                // brushless line-to-line 1.2 ohm / 2.5 mH is a 0.6 ohm / 1.25 mH phase; 1000 Hz is
                // past the 50 degree limit (720 Hz), so 40 degrees are kept
                var p = Motor(3, true, 1.2, 2.5, 1000);
                ResultPI res = CalculatePI.CalculateSafe(p);
                Assert.Equal(0.6, p.Rm, 9);
                Assert.Equal(279, res.CurrGain);
                Assert.Equal(244, res.CurrKi);

                // a stepper's line-to-line data is used as it is
                res = CalculatePI.CalculateSafe(Motor(6, true, 0.6, 1.25, 1000));
                Assert.Equal(279, res.CurrGain);

                // below 720 Hz the full 50 degrees
                res = CalculatePI.CalculateSafe(Motor(3, false, 0.6, 1.25, 500));
                Assert.Equal(131, res.CurrGain);
                Assert.Equal(150, res.CurrKi);

                Assert.Contains("maximum 1470", Assert.Throws<ArgumentException>(() => CalculatePI.CalculateSafe(Motor(3, false, 0.6, 1.25, 2000))).Message);
                Assert.Contains("minimum 80", Assert.Throws<ArgumentException>(() => CalculatePI.CalculateSafe(Motor(3, false, 0.6, 1.25, 50))).Message);
            }
            finally
            {
                CommAPIWrapper.Instance.Disconnect();
            }
        }

        [Fact]
        public void AutoTuneRegionsKeepTheFractionsOfTheEnteredMotor()
        {
            LoopbackServer.WithSimulator(File.ReadAllText(RepoFile("stubs/controller.par")));
            Assert.Equal(ConnectResult.Success, CommAPIWrapper.Instance.Connect(new ConnectionData { Name = "sim", CommChannelType = ChannelType.Simulator }, false));
            try
            {
                // 0.6 ohm / 1.25 mH as the controller holds them (mohm, uH); the first region is
                // the entered motor, with the gains CalculateSafe gives it at 500 Hz
                var p = new ParamsPI { Axis = "A", VBus = 48, PWMMax = 1000, MotorType = 3, DesiredBWhz = 500 };
                var proc = new AutoPiProcess(new CtrlSet(0, 0, 0, 0), new CtrlSet(600, 1250, 0, 0), p);
                CtrlSet first = proc.InitialRegions[0].InitialParams;
                Assert.Equal(131, first.CurrGain);
                Assert.Equal(150, first.CurrKi);
            }
            finally
            {
                CommAPIWrapper.Instance.Disconnect();
            }
        }
    }

    [Collection("loopback server")]
    public class CurrCalcsTests
    {
        [Fact]
        public void OptimizerVectorBecomesGainAndKiInMilliampResolution()
        {
            OptParamsBase.OptResToParams(new DenseVector(new[] { 12.34567, 3.0004 }), out CurrGain gain, out CurrKi ki);
            Assert.Equal(12.346, gain.Value, 9);
            Assert.Equal(3.0, ki.Value, 9);
        }

        [Fact]
        public void RangesExcludeTheMinimumAndIncludeTheMaximum()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file,
                "CurrGain\t108\tint\tASOI\t0\t0\t100\t0\n" +
                "CurrKi\t109\tint\tASOI\t0\t0\t50\t0\n");
            var mc = CommAPIWrapper.MessagesContainer;
            try
            {
                Assert.Equal("", mc.InitContainerFromFile(file));
                Assert.True(OptParamsBase.ValidateRanges(new DenseVector(new double[] { 100, 50 })));
                Assert.False(OptParamsBase.ValidateRanges(new DenseVector(new double[] { 0, 10 })));
                Assert.False(OptParamsBase.ValidateRanges(new DenseVector(new double[] { 101, 10 })));
                Assert.False(OptParamsBase.ValidateRanges(new DenseVector(new double[] { 10, 0 })));
                Assert.False(OptParamsBase.ValidateRanges(new DenseVector(new double[] { 10, 50.5 })));
            }
            finally
            {
                File.Delete(file);
                mc.InitContainerFromFile(CalculatePIOnControllerTests.RepoFile("014_ZalmeVan/src/SyvaZo/Data/SyvaZoParams.db"));
            }
        }
    }

    public class FilterScalingTests
    {
        [Fact]
        public void FrequenciesGoToTheControllerInHundredthsAndPercentsAsTheyAre()
        {
            // the units of the filter catalogue: a pole in Hz, a damping in %, a notch depth in dB
            var pole = new FilterParam("Pole", FilterCommon.Hz);
            Assert.Equal(1250, pole.Factor.ApplyDownloadFactor(12.5));
            Assert.Equal(12.5, pole.Factor.ApplyUploadFactor(1250), 9);
            var damping = new FilterParam("Damping", FilterCommon.Prcnt);
            Assert.Null(damping.Factor);
            Assert.True(damping.IsPosOnly);
            // a notch's depth may be negative (anti-notch)
            Assert.False(new FilterParam("Depth", FilterCommon.Db).IsPosOnly);
        }
    }
}
