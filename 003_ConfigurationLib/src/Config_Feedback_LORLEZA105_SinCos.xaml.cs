/*
 * Provides a main-encoder-only sine/cosine settings panel with the same fields, parameter indices
 * and limits as the encoder panel used for two encoders, but with fixed SinCosSetup names and no
 * encoder-type selection. GetCommands supplies the parameter-to-control mapping, and Invalidate
 * returns the range errors as text, empty when all values pass.
 */
using GeneralComms;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System.Collections.Generic;
using Services = GeneralComms.Services;

namespace ConfigurationLib
{
    public partial class Config_Feedback_LORLEZA105_SinCos : StyledUserControl
    {
        public Config_Feedback_LORLEZA105_SinCos()
        {
            InitializeComponent();
            // The recorder gets only a name here, so unlike the two-encoder page no
            // apply-and-record callback is attached.
            CTRL_Rec.Initialize("LORLEZA105_Main", null);

        }

        /// <summary>
        /// Returns a new list on every call; the factors 1000 and 10, with F3 formatting, convert
        /// between the drive values and the ratio and phase shown in the controls.
        /// </summary>
        internal List<MsgToControlArgs> GetCommands()
        {


            var _mainCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("SinCosSetup" + "[6]", SITB_Multiplier), //11006
                new MsgToControlArgs("SinCosSetup" + "[2]", SITB_SinOffset),//11002
                new MsgToControlArgs("SinCosSetup" + "[3]", SITB_CosOffset),//11003
                new MsgToControlArgs("SinCosSetup" + "[4]", SDTB_CosSinRatio) {Factor = new MsgToControlArgs.ScalingFactor(1000, "F3")}, //11004
                new MsgToControlArgs("SinCosSetup" + "[5]", SDTB_PhaseCalibration) {Factor = new MsgToControlArgs.ScalingFactor(10, "F3")}, //11005
                new MsgToControlArgs("SinCosSetup" + "[10]", CBOX_Direction), //11010
                new MsgToControlArgs("SinCosSetup" + "[15]", CBOX_AmpMonType), //11015
                new MsgToControlArgs("SinCosSetup" + "[16]", SITB_AmpThresholds),//11016
                new MsgToControlArgs("SinCosSetup" + "[17]", CBOX_AmpErr), //11017
            };

            return _mainCommands;
        }


        /// <summary>
        /// Checks the same inclusive ranges as the two-encoder panel but without an encoder-type
        /// check, and every message is tagged Main. The messages are joined with newlines: a sine
        /// offset of 600000 alone gives one line, and an empty string means every field passed.
        /// </summary>
        internal string Invalidate()
        {
            var errStr = "";

            if (!SITB_Multiplier.IsValid || SITB_Multiplier.Value < 4 || SITB_Multiplier.Value > 65536)
            {
                errStr += Local.Format(Local.InvalidMultiplier, "Main") + "\n";
            }
            if (!SITB_SinOffset.IsValid || SITB_SinOffset.Value < -500000 || SITB_SinOffset.Value > 500000)
            {
                errStr += Local.Format(Local.InvalidSinOffset, "Main") + "\n";
            }
            if (!SITB_CosOffset.IsValid || SITB_CosOffset.Value < -500000 || SITB_CosOffset.Value > 500000)
            {
                errStr += Local.Format(Local.InvalidCosOffset, "Main") + "\n";
            }
            if (!SDTB_CosSinRatio.IsValid || SDTB_CosSinRatio.Value < 0.5 || SDTB_CosSinRatio.Value > 1.5)
            {
                errStr += Local.Format(Local.InvalidCosSinRatio, "Main") + "\n";
            }
            if (!SDTB_PhaseCalibration.IsValid || SDTB_PhaseCalibration.Value < 70 || SDTB_PhaseCalibration.Value > 110)
            {
                errStr += Local.Format(Local.InvalidPhaseCalibration, "Main") + "\n";
            }
            return errStr;
        }
    }
}
