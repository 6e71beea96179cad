/*
 * The whole setup of an identification run: the general setup, the protections, the excitation
 * table, the automations, the quick-identification data, the settings shared with the fast
 * identification (CommonM) and the transfer function to measure. It also names the controller
 * limits the run sets, which depend on whether it runs in closed or open loop, and lists the
 * parameters a run changes so they can be restored after it.
 */
using System;
using System.Collections.Generic;
using GeneralComms;
using IdentificationLib.TransferFunction;
using SyvaZo;

namespace IdentificationLib
{
    public class IdentSetup
    {
        /// <summary>
        /// The maximal position error is the maximal output amplitude scaled by this factor.
        /// </summary>
        public const double MaxPosErrScale = 1.5;

        public GeneralSetupData General { get; set; }
        public ProtectionsData Protections { get; set; }
        public List<ExcitationTableData> Table { get; set; }
        public AutomationData Automations { get; set; }
        public QuickIdentData Quick { get; set; }
        public IdentCommonM CommonM { get; } = new IdentCommonM();
        public TransferFuncModel TFuncModel { get; }

        /// <summary>
        /// Set when the prerequisites found the motor on or the axis in open loop, and the user
        /// agreed to leave them before the run.
        /// </summary>
        public bool NeedMotorOff { get; set; }
        public bool NeedOpenLoopOff { get; set; }

        /// <summary>
        /// Sine injection: additive in closed loop, direct in open loop.
        /// </summary>
        public int SinusInjectType => (int)(CommonM.RunInClosedLoop ? TuningCommons.InjectTypes.SinusAdditive : TuningCommons.InjectTypes.SinusDirect);

        public IdentSetup(IdentState identState)
        {
            TFuncModel = new TransferFuncModel(identState, () => !CommonM.RunInClosedLoop);
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            General = new GeneralSetupData
            {
                BiasToAddToExcitation = 0,
                NumberOfPeriodsToAnalyze = 10,
                NumberOfPoitsPerPeriod = 25,
                MinimalExcitationAmplitude = 100,
                MaximalExcitationAmplitude = 1000,
            };
            Protections = new ProtectionsData
            {
                MinimalOutputAmplitude = 0.01,
                MaximalOutputAmplitude = 1000,
                MaximalPositionError = MaxPosErrByMaxOutAmp(1000),
                MaximalVelocityError = 100000,
            };
            Automations = new AutomationData();
            Quick = new QuickIdentData { MaxExcitValPercent = 50, InitExcitValPercent = 10, StartFreq = 10, EndFreq = 1000, MaxOutputAmp = 1000 };
            Table = DefaultTable(General);
            CommonM.MaxOutputAmp = 1000;
            CommonM.MaxVelErr = 100000;
            TFuncModel.SetDefaults();
        }

        /// <summary>
        /// Takes the general setup and protections (as the setup view returns them; null leaves
        /// the current ones), and rebuilds the default table within the new amplitude limits.
        /// </summary>
        public void SetSetupData(GeneralSetupData general, ProtectionsData protections)
        {
            if (general != null)
            {
                General = general;
                Table = DefaultTable(general);
            }
            if (protections != null)
                Protections = protections;
        }

        /// <summary>
        /// 20 frequencies spaced evenly on a log scale from 10 Hz to 1 kHz, at the middle of the
        /// excitation amplitude range, each settling for 10 periods (at least 300 ms).
        /// </summary>
        public static List<ExcitationTableData> DefaultTable(GeneralSetupData general)
        {
            const int n = 20;
            var table = new List<ExcitationTableData>();
            for (int i = 0; i < n; i++)
            {
                double f = Math.Round(10 * Math.Pow(100, i / (double)(n - 1)), 2);
                table.Add(new ExcitationTableData
                {
                    Frequency = f,
                    Amplitude = (general.MinimalExcitationAmplitude + general.MaximalExcitationAmplitude) / 2.0,
                    SettingTime = Math.Max((int)Math.Round(1000.0 / f * 10), 300),
                });
            }
            return table;
        }

        public static string GetMaxPosErr(bool runInClosedLoop) => runInClosedLoop ? "MaxPosErr" : "MaxPosErrOL";
        public static string GetMaxVelErr(bool runInClosedLoop) => runInClosedLoop ? "MaxVelErr" : "MaxVelErrOL";
        public static int MaxPosErrByMaxOutAmp(int maxOutAmp) => (int)Math.Round(maxOutAmp * MaxPosErrScale);

        /// <summary>
        /// The parameters an identification run sets; read before it and written back after it.
        /// </summary>
        public static List<string> GetRevertParamsList(bool runInClosedLoop)
        {
            return new List<string> { GetMaxPosErr(runInClosedLoop), GetMaxVelErr(runInClosedLoop), "InjectCurrAmp", "InjectCurrDC", FastIdent.FastIdentRunner.FastIdDownSam };
        }

        /// <summary>
        /// True when the controller's InjectType range includes the chirp injections.
        /// </summary>
        public static bool ChirpSupported =>
            (CommAPIWrapper.MessagesContainer?.GetDataFromMnemonic("InjectType")?.MaxValue ?? 0) >= (int)TuningCommons.InjectTypes.ChirpDirect;
    }
}
