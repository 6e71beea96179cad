/*
 * Holds the five inputs of a measurement sweep (start and end position, number of positions, wait
 * time and velocity) and exposes each control to the owning screen. LoadSettings and SaveSettings
 * use the same five keys, each built from the given prefix plus a fixed suffix, so each prefix
 * keeps its own set of values.
 */
using System.Windows;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;

namespace TuningLib.Spring {
    public partial class MeasurementInputs {
        public SmartIntTextBoxNoFG FromPosControl => SITB_FromPos;
        public SmartIntTextBoxNoFG ToPosControl => SITB_ToPos;
        public SmartIntTextBoxNoFG NumOfPositionsControl => SITB_NumOfPositions;
        public SmartDoubleTextBoxNoFG WaitTimeSecControl => SDTB_WaitTimeSec;
        public SmartFreeTextBoxNoFG VelToUseControl => SFTB_VelToUse;
        
        public MeasurementInputs() {
            InitializeComponent();
        }

        public void LoadSettings(string prefix) {
            // A missing or unreadable key falls back to its default: -10000 for both positions,
            // 50000 for velocity, ten positions and one second of wait.
            SITB_FromPos.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(prefix + "_FromPosition", -10000);
            SITB_ToPos.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(prefix + "_ToPosition", -10000);
            // Velocity is stored as a long but shown in a free-text box, so it is loaded through
            // SetDoubleValue and saved back from LongValue.
            SFTB_VelToUse.SetDoubleValue((double) SettingsHandler.Instance.GetLongSettingsDataSetDefaultOnFail(prefix + "_VelocityToUse", 50000));
            SITB_NumOfPositions.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(prefix + "_NumOfPositions", 10);
            SDTB_WaitTimeSec.Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail(prefix + "_WaitTime", 1d);
        }

        public void SaveSettings(string prefix) {
            SettingsHandler.Instance.SetSettingsData(prefix + "_FromPosition", SITB_FromPos.Value.ToString());
            SettingsHandler.Instance.SetSettingsData(prefix + "_ToPosition", SITB_ToPos.Value.ToString());
            SettingsHandler.Instance.SetSettingsData(prefix + "_NumOfPositions", SITB_NumOfPositions.Value.ToString());
            SettingsHandler.Instance.SetSettingsData(prefix + "_VelocityToUse", SFTB_VelToUse.LongValue.ToString());
            SettingsHandler.Instance.SetSettingsData(prefix + "_WaitTime", SDTB_WaitTimeSec.Value.ToString());
        }
    }
}
