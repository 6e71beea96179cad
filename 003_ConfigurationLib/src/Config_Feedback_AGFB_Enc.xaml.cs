/*
 * Holds one encoder's sine/cosine settings; the parent page uses it twice, with IsMain choosing
 * between the main and the auxiliary parameter names. GetCommands maps each field to its drive
 * parameter, Invalidate range-checks the entered values before a download, and UploadEnded shows a
 * warning when the uploaded encoder type is not the supported one.
 */
using GeneralComms;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ConfigurationLib
{
    public partial class Config_Feedback_AGFB_Enc : StyledUserControl
    {
        /// <summary>
        /// Must be set before GetCommands runs, since the parameter names are built from it; the
        /// XAML sets it when the control is created.
        /// </summary>
        public bool IsMain { get; set; }

        public Config_Feedback_AGFB_Enc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns a new list on every call, mapping each control to one element of the main or
        /// auxiliary setup parameter, so IsMain must already hold its final value.
        /// </summary>
        internal List<MsgToControlArgs> GetCommands() =>
            new List<MsgToControlArgs>
            {
                    new MsgToControlArgs(IsMain ? "EncType" : "AuxEncType", CBOX_EncType) /*10001*/
                    {ComboBoxDefaultIndex=1,ComboBoxUnknownIndex = 0},

                    new MsgToControlArgs((IsMain ? "SinCosSetup" : "AuxSinCosSet") + "[6]", SITB_Multiplier) /*11006, 12006*/,
                    new MsgToControlArgs((IsMain ? "SinCosSetup" : "AuxSinCosSet") + "[2]", SITB_SinOffset)/*11002, 12002*/,
                    new MsgToControlArgs((IsMain ? "SinCosSetup" : "AuxSinCosSet") + "[3]", SITB_CosOffset)/*11003, 12003*/,
                    new MsgToControlArgs((IsMain ? "SinCosSetup" : "AuxSinCosSet") + "[4]", SDTB_CosSinRatio) {Factor = new MsgToControlArgs.ScalingFactor(1000, "F3")} /*11004, 12004*/,
                    new MsgToControlArgs((IsMain ? "SinCosSetup" : "AuxSinCosSet") + "[5]", SDTB_PhaseCalibration) {Factor = new MsgToControlArgs.ScalingFactor(10, "F3")} /*11005, 12005*/,
                    new MsgToControlArgs((IsMain ? "SinCosSetup" : "AuxSinCosSet") + "[10]", CBOX_Direction) /*11010, 12010*/,
                    new MsgToControlArgs((IsMain ? "SinCosSetup" : "AuxSinCosSet") + "[15]", CBOX_AmpMonType) /*11015, 12015*/,
                    new MsgToControlArgs((IsMain ? "SinCosSetup" : "AuxSinCosSet") + "[16]", SITB_AmpThresholds)/*11016, 12016*/,
                    new MsgToControlArgs((IsMain ? "SinCosSetup" : "AuxSinCosSet") + "[17]", CBOX_AmpErr) /*11017, 12017*/,
            };

        /// <summary>
        /// Returns one localized message per failing field, each ending in a newline, or an empty
        /// string when every field passes; the bounds are inclusive. For example, a multiplier of 3
        /// with a phase calibration of 65 yields two lines, while 4 and 70 pass. The ratio and
        /// phase limits apply to the controls' Value, which is the scaled side of the factors in
        /// GetCommands.
        /// </summary>
        internal string Invalidate()
        {
            var encName = IsMain ? "Main" : "Aux";
            var errStr = "";
            // Index 1 is the entry the parent page relabels as the incremental sine/cosine type;
            // every other selection is rejected.
            if (CBOX_EncType.SelectedIndex != 1)
            {
                errStr += Local.Format(Local.InvalidType, encName) + "\n";
            }
            if (!SITB_Multiplier.IsValid || SITB_Multiplier.Value < 4 || SITB_Multiplier.Value > 65536)
            {
                errStr += Local.Format(Local.InvalidMultiplier, encName) + "\n";
            }
            if (!SITB_SinOffset.IsValid || SITB_SinOffset.Value < -500000 || SITB_SinOffset.Value > 500000)
            {
                errStr += Local.Format(Local.InvalidSinOffset, encName) + "\n";
            }
            if (!SITB_CosOffset.IsValid || SITB_CosOffset.Value < -500000 || SITB_CosOffset.Value > 500000)
            {
                errStr += Local.Format(Local.InvalidCosOffset, encName) + "\n";
            }
            if (!SDTB_CosSinRatio.IsValid || SDTB_CosSinRatio.Value < 0.5 || SDTB_CosSinRatio.Value > 1.5)
            {
                errStr += Local.Format(Local.InvalidCosSinRatio, encName) + "\n";
            }
            if (!SDTB_PhaseCalibration.IsValid || SDTB_PhaseCalibration.Value < 70 || SDTB_PhaseCalibration.Value > 110)
            {
                errStr += Local.Format(Local.InvalidPhaseCalibration, encName) + "\n";
            }
            return errStr;
        }

        /// <summary>
        /// Runs on the control's dispatcher, so it can be called from the thread that raised the
        /// upload-ended event; the warning shows for every encoder type other than index 1.
        /// </summary>
        internal void UploadEnded() => Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => TBLOCK_BadEncType.Visibility = CBOX_EncType.SelectedIndex == 1 ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible));

    }
}
