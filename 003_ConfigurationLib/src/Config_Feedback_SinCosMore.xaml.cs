/*
 * Builds the option lists for the sine/cosine adjustment, zero-signal and monitoring selectors,
 * and pairs each selector with a device parameter name in Commands. The constructor sets up that
 * pairing. Initialize hides the panel and fills the generated lists, each ending in an unknown
 * entry. TryValidateMaxInFreq rejects amplitude-threshold choices that do not fit the selected
 * monitoring type before values are sent. Changing the analog test mode switches between showing
 * the signal recorder and the adjustment text.
 */
using GeneralComms;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using LocalResources = QualaTix.Local;

namespace ConfigurationLib
{
    public partial class Config_Feedback_SinCosMore
    {
        /// <summary>
        /// Pairs parameter names with the controls that show them. Entries 6 and 8 are not listed
        /// here because the multiplier panel's GetCommands supplies them.
        /// </summary>
        internal List<MsgToControlArgs> Commands { get; }

        public Config_Feedback_SinCosMore()
        {
            InitializeComponent();
            Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("SinCosSetup[1]", CBOX_SignalGain),
                new MsgToControlArgs("SinCosSetup[2]", CBOX_SinOffset),
                new MsgToControlArgs("SinCosSetup[3]", CBOX_CosOffset),
                new MsgToControlArgs("SinCosSetup[4]", CBOX_CosSinRatio),
                new MsgToControlArgs("SinCosSetup[5]", CBOX_PhaseCalibration),
                new MsgToControlArgs("SinCosSetup[7]", CBOX_Hysteresis),
                new MsgToControlArgs("SinCosSetup[9]", CBOX_OutputABZ),
                new MsgToControlArgs("SinCosSetup[10]", CBOX_Direction),
                new MsgToControlArgs("SinCosSetup[11]", CBOX_CounterCfg),
                new MsgToControlArgs("SinCosSetup[12]", CBOX_ZeroSignalPos),
                new MsgToControlArgs("SinCosSetup[13]", CBOX_ZeroSignalLength),
                new MsgToControlArgs("SinCosSetup[14]", CBOX_ZeroSignalLogic),
                new MsgToControlArgs("SinCosSetup[15]", CBOX_AmpMonType),
                new MsgToControlArgs("SinCosSetup[16]", CBOX_AmpThresholds),
                new MsgToControlArgs("SinCosSetup[17]", CBOX_AmpErr),
                new MsgToControlArgs("SinCosSetup[18]", CBOX_FreqErr),
                new MsgToControlArgs("SinCosSetup[19]", CBOX_TestMode),
                new MsgToControlArgs("SinCosSetup[20]", CBOX_AnalogTestMode)
            };
        }

        internal void Initialize(Action applySinCosDisplayAndStart)
        {
            Visibility = Visibility.Collapsed;
            TBLOCK_SinCosInfo.Visibility = Visibility.Collapsed;
            SinCosRec.Initialize(@"SinCos", applySinCosDisplayAndStart);
            CHECKB_ShowSinCosAdv.IsChecked = false;
            CHECKB_ShowIncSig.IsChecked = false;
            CHECKB_ShowSignalMon.IsChecked = false;
            // The 256 offset entries come from two runs that share i. Entries 0–127 show -i*gain,
            // so entry 1 shows -7.8125. Entries 128–255 restart j at 0, so entry 128 shows 0.0000
            // and entry 255 shows 992.1875.
            const double gain = 7.8125;
            int i;
            for (i = 0; i <= 127; i++)
            {
                CBOX_SinOffset.Items.Add(new ComboBoxItem { Content = $"{i}: {-i * gain:F4}" });
                CBOX_CosOffset.Items.Add(new ComboBoxItem { Content = $"{i}: {-i * gain:F4}" });
            }
            for (int j = 0; j <= 127; j++, i++)
            {
                CBOX_SinOffset.Items.Add(new ComboBoxItem { Content = $"{i}: {j * gain:F4}" });
                CBOX_CosOffset.Items.Add(new ComboBoxItem { Content = $"{i}: {j * gain:F4}" });
            }
            // In both offset lists the unknown entry lands at index 256, after every numeric code.
            CBOX_SinOffset.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });
            CBOX_CosOffset.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });
            // Entries 0–15 show values above 1, with entry 15 showing 1.100005. Entries 16–31
            // count down from 1.000000, with entry 31 showing 0.899995. The unknown entry sits at
            // 32.
            const double ratioFactor = 0.006667;
            for (i = 0; i <= 15; i++)
            {
                CBOX_CosSinRatio.Items.Add(new ComboBoxItem { Content = $"{i}: {1 + i * ratioFactor:F6}" });
            }
            for (int j = 0; j <= 15; j++, i++)
            {
                CBOX_CosSinRatio.Items.Add(new ComboBoxItem { Content = $"{i}: {1 - j * ratioFactor:F6}" });
            }
            CBOX_CosSinRatio.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });
            // i is reset because the ratio loops left it at 32; it numbers the phase codes across
            // all four runs.
            i = 0;
            for (int j = 0; j < 18; j++, i++)
            {
                CBOX_PhaseCalibration.Items.Add(new ComboBoxItem { Content = $"{i} - {90 + j * 0.703125:F6}" });
            }
            // Codes 18–31 all repeat 102.65625, the value j=18 would give in the rising run (90 +
            // 18*0.703125). Codes 32–49 fall from 90, and codes 50–63 hold 77.34375. The unknown
            // entry follows at 64.
            for (int j = 18; j <= 31; j++, i++)
            {
                CBOX_PhaseCalibration.Items.Add(new ComboBoxItem { Content = $"{i} - {102.65625:F6}" });
            }
            for (int j = 0; j < 18; j++, i++)
            {
                CBOX_PhaseCalibration.Items.Add(new ComboBoxItem { Content = $"{i} - {90 - j * 0.703125:F6}" });
            }
            for (int j = 18; j <= 31; j++, i++)
            {
                CBOX_PhaseCalibration.Items.Add(new ComboBoxItem { Content = $"{i} - {77.34375:F6}" });
            }
            CBOX_PhaseCalibration.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });
            // Code j shows j*11.25, so code 31 shows 348.75; the unknown entry follows at 32.
            for (int j = 0; j <= 31; j++)
            {
                CBOX_ZeroSignalPos.Items.Add(new ComboBoxItem { Content = $"{j} - {j * 11.25:F2}" });
            }
            CBOX_ZeroSignalPos.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });
        }

        /// <summary>
        /// Only monitoring types 0, 1 and the last item are checked. Types 0 and last allow
        /// threshold indexes 0–3, type 1 requires index 4 or above, and any other type passes. A
        /// failure throws with the selected type's text in the message.
        /// </summary>
        internal void TryValidateMaxInFreq()
        {
            var str = ((ComboBoxItem)CBOX_AmpMonType.SelectedItem).Content.ToString();
            if (CBOX_AmpMonType.SelectedIndex is 0 || CBOX_AmpMonType.SelectedIndex == CBOX_AmpMonType.Items.Count - 1)
            {
                if (CBOX_AmpThresholds.SelectedIndex > 3)
                {
                    throw new Exception(LocalResources.Format(LocalResources.InvalidAmpThresholdLow, str));
                }
            }
            if (CBOX_AmpMonType.SelectedIndex == 1 && CBOX_AmpThresholds.SelectedIndex < 4)
            {
                throw new Exception(LocalResources.Format(LocalResources.InvalidAmpThresholdHigh, str));
            }
        }

        /// <summary>
        /// Index 1 shows the recorder and hides the adjustment text, and any other index does the
        /// reverse. Both stay collapsed when sine/cosine signals are unsupported.
        /// </summary>
        private void CBOX_AnalogTestMode_OnSelectionChanged(object sender,SelectionChangedEventArgs e)
        {
            var ind = CBOX_AnalogTestMode.SelectedIndex;
            SinCosRec.Visibility = SinCosManager.SinCosSignalsSupported && ind == 1 ? Visibility.Visible : Visibility.Collapsed;
            TBLOCK_SinCosAdjust.Visibility = SinCosManager.SinCosSignalsSupported && ind != 1 ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
