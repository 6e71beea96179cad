/*
 * Shows one gain margin as a dB value with its frequency, in blue when finite and as a red N/A
 * otherwise. Type sets which margin this is: it puts the explanatory tooltip on both values and
 * decides whether a plus sign is prefixed, so it should be set before SetGM is called.
 */
using System;
using System.Windows;
using QualaTix;
using PCSuiteCommons;

namespace DesignLib.Views
{
    public enum GM_StatusTypes { GM_Neg, GM_Pos }

    public partial class GM_Status : StyledUserControl
    {
        private GM_StatusTypes _Type;

        public GM_StatusTypes Type
        {
            get => _Type;
            // The setter writes to named text blocks, so InitializeComponent must already have
            // run; a Type attribute in XAML is applied after the constructor, which meets this.
            set
            {
                _Type = value;
                switch (value)
                {
                    case GM_StatusTypes.GM_Neg:
                       TBLOCK_Hz_Val.ToolTip = TBLOCK_dB_Val.ToolTip =
                           "Open loop response is the product of plant and controller responses.\n" +
                            "Negative gain margin indicates by how much the open loop gain\n" +
                            "can be reduced before system instability.\n" +
                            "Negative value typically indicates stable system,\n" +
                            "and it is recommended to be at least -6 dB (2 times).\n" +
                            "For example, if negative gain margin is -6 dB, the controller overall gain\n" +
                            "can be decreased by a factor of 2 before instability";
                        break;
                    case GM_StatusTypes.GM_Pos:
                        TBLOCK_Hz_Val.ToolTip = TBLOCK_dB_Val.ToolTip =
                           "Open loop response is the product of plant and controller responses.\n" +
                            "Positive gain margin indicates by how much the open loop gain\n" +
                            "can be increased before system instability.\n" +
                            "Positive value typically indicates stable system,\n" +
                            "and it is recommended to be at least 6 dB (2 times).\n" +
                            "For example, if positive gain margin is 6 dB, the controller overall gain\n" +
                            "can be increased by a factor of 2 before instability";
                        break;
                    // Reached only when an integer outside the two enum members is cast to the
                    // type.
                    default: throw new ArgumentOutOfRangeException();
                }
            }
        }

        public GM_Status()
        {
            InitializeComponent();
        }

        public void Clear()
        {
            TBLOCK_dB_Val.Text = TBLOCK_Hz_Val.Text = "";
        }

        public void SetGM(double gm, double at = double.NaN)
        {
            // Infinite or NaN margins show N/A. The frequency is hidden rather than collapsed, so
            // the canvas keeps its 110-unit width and the row does not shift. Its old text is left
            // in place but is not seen.
            if (double.IsInfinity(gm) || double.IsNaN(gm))
            {
                TBLOCK_dB_Val.Text = Local.NA;
                TBLOCK_dB_Val.Foreground = Commons.CLR_RedDark;
                SP_At.Visibility = Visibility.Hidden;
                return;
            }

            SP_At.Visibility = Visibility.Visible;
            // Only the positive type adds a sign: 6 shows as "+6.00", while a negative margin of
            // -6 already carries its own minus and shows as "-6.00".
            TBLOCK_dB_Val.Text = (Type == GM_StatusTypes.GM_Pos ? "+" : "") + gm.ToString("F2");
            TBLOCK_Hz_Val.Text = at.ToString("F2");
            TBLOCK_dB_Val.Foreground = Commons.CLR_Blue;
        }
    }
}
