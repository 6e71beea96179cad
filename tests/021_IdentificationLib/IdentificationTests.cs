/*
 * Exercises the automatic refinement of the identification frequency grid. It covers interpolating
 * a new excitation amplitude, adding a point where the gain between neighbours jumps, and clamping
 * amplitudes. It also covers unwrapping phase and merging a refinement cycle back into the table
 * and its outputs. Each test builds plain data objects and calls one calculation directly, so no
 * controller is involved.
 */
using System.Collections.Generic;
using IdentificationLib;
using Xunit;

namespace Tests.IdentificationLib
{
    public class IdentificationTests
    {
        [Fact]
        public void AmplitudeForANewFrequencyIsInterpolated()
        {
            // required output amplitude 100 at 10 Hz and 300 at 110 Hz: at 60 Hz it is 200; the
            // previous run gave 50 counts with 400 mA, so 1600 mA keeps the ratio
            double amp = CalculateAdditionalFrequencies.CalculateAmplitude(10, 110, 100, 300, 60, 50, 50, 400);
            Assert.Equal(1600, amp, 9);
            // equal low and high frequencies: the low requirement holds everywhere
            Assert.Equal(800, CalculateAdditionalFrequencies.CalculateAmplitude(10, 10, 100, 300, 60, 50, 50, 400), 9);
            // Setting the seventh argument to zero must raise
            // CalculateAdditionalFrequencies_Exception instead of returning a value.
            Assert.Throws<CalculateAdditionalFrequencies_Exception>(() => CalculateAdditionalFrequencies.CalculateAmplitude(10, 110, 100, 300, 60, 50, 0, 400));
        }

        [Fact]
        public void FrequencyGridIsRefinedWhereGainJumps()
        {
            var table = new List<ExcitationTableData>
            {
                new ExcitationTableData { Frequency = 10, Amplitude = 400 },
                new ExcitationTableData { Frequency = 20, Amplitude = 400 },
                new ExcitationTableData { Frequency = 40, Amplitude = 400 },
            };
            var output = new List<IdentOutputData>
            {
                new IdentOutputData { Gain = 0, Phase = -90, PositionAmplitude = 100 },
                new IdentOutputData { Gain = -1, Phase = -95, PositionAmplitude = 100 },
                new IdentOutputData { Gain = -10, Phase = -100, PositionAmplitude = 10 },
            };
            var general = new GeneralSetupData { MinimalExcitationAmplitude = 100, MaximalExcitationAmplitude = 500 };
            // Gains 0, -1, -10 and phases -90, -95, -100: from 10 to 20 Hz the gain moves by 1 and
            // the phase by 5, inside the limits of 3 and 30. From 20 to 40 Hz the gain drops by 9,
            // so only that interval gets a new point, at its middle, 30 Hz.
            var automation = new AutomationData { MaximalGainChange = 3, MaximalPhaseChange = 30, AutomaticExcitationAmplitude = true,
                LowFrequency = 10, HighFrequency = 40, LowRequiredOutputAmplitude = 200, HighRequiredOutputAmplitude = 200 };

            List<ExcitationTableData> added = new CalculateAdditionalFrequencies().Calculate(table, general, automation, output);

            ExcitationTableData f = Assert.Single(added);
            Assert.Equal(30, f.Frequency);
            Assert.Equal(333, f.SettingTime);
            // 400 mA * 200 / 100 counts = 800 mA, held to the 500 mA maximum
            Assert.Equal(500, f.Amplitude);
        }

        [Fact]
        public void PhaseIsMadeContinuousAndResultsSkipMissingOutputs()
        {
            List<double> ph = new BuildPhaseVector().RecalculatePhase(new List<double> { -170, 175, 160, 170 });
            // Each jump of more than 180 degrees is taken back by 360. So 175 after -170 becomes
            // -185, and the later values shift by the same 360, giving -200 and -190.
            Assert.Equal(new List<double> { -170, -185, -200, -190 }, ph);

            var res = new IdentResults(
                new List<ExcitationTableData> { new ExcitationTableData { Frequency = 1 }, new ExcitationTableData { Frequency = 2 }, new ExcitationTableData { Frequency = 3 } },
                new List<IdentOutputData> { new IdentOutputData { Gain = 1, HarmonicsQuality = 5 }, null, new IdentOutputData { Gain = 3, NoiseQuality = 7 } });
            // The null output drops its frequency too, so 2 Hz is missing from every result list,
            // and a quality left unset reads as 0.
            Assert.Equal(new List<double> { 1, 3 }, res.Frequency);
            Assert.Equal(new List<double> { 1, 3 }, res.Gain);
            Assert.Equal(new List<double> { 5, 0 }, res.HarmonicsQuality);
            Assert.Equal(new List<double> { 0, 7 }, res.NoiseQuality);
        }

        [Fact]
        public void AmplitudeStaysWithinLimitsAndAllowedChange()
        {
            var v = new AmplitudeValidation();
            var general = new GeneralSetupData { MinimalExcitationAmplitude = 100, MaximalExcitationAmplitude = 1000 };
            var automation = new AutomationData { MaximalAllowedAmplitudeChange = 50 };
            var prev = new ExcitationTableData { Amplitude = 400 };
            // The allowed change is a percentage of the previous amplitude. 50 % of 400 gives a
            // window of 200 to 600, so 900 is cut to 600 and 10 is raised to 200.
            Assert.Equal(600, v.GetValidAmplitude(900, prev, general, automation));
            Assert.Equal(200, v.GetValidAmplitude(10, prev, general, automation));
            // From 150 the window is 75 to 225, so 10 would become 75. That is then raised to the
            // 100 minimum, so the setup limits win over the change window.
            Assert.Equal(100, v.GetValidAmplitude(10, new ExcitationTableData { Amplitude = 150 }, general, automation));
            // CheckMaximalExcitationAmplitude needs no previous point and caps 5000 at the 1000
            // maximum.
            Assert.Equal(1000, v.CheckMaximalExcitationAmplitude(5000, general, automation));
        }

        [Fact]
        public void MergedCycleKeepsTableAndOutputAligned()
        {
            var a = new IdentOutputData { Gain = 1 }; var b = new IdentOutputData { Gain = 3 }; var c = new IdentOutputData { Gain = 2 };
            var table = new List<ExcitationTableData> { new ExcitationTableData { Frequency = 10 }, new ExcitationTableData { Frequency = 30 } };
            var output = new List<IdentOutputData> { a, b };
            // The cycle measured 20 Hz; 40 Hz has no output and is not merged.
            new InsertAdditionalDataToOriginal().InsertExcitationTableData(
                new List<ExcitationTableData> { new ExcitationTableData { Frequency = 20 }, new ExcitationTableData { Frequency = 40 } },
                new List<IdentOutputData> { c }, ref table, ref output);
            // The 20 Hz entry lands between 10 and 30, and its output c goes to the same index, so
            // table and outputs still pair up position by position.
            Assert.Equal(new double[] { 10, 20, 30 }, table.ConvertAll(t => (double)t.Frequency));
            Assert.Equal(new[] { a, c, b }, output);
        }
    }
}
