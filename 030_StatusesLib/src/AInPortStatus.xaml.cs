/*
 * Builds one row of an analog-input status display: it shows the input number, the chosen mode's
 * description in quotes and the unit for that mode, and it refreshes them whenever the mode or
 * gain text box changes. The static helpers read the AInMode message metadata to decide which
 * optional modes the device offers. They also split a packed AInMode value into mode and axes, and
 * map a mode number plus a unity-gain flag to unit strings. The constructor captures the mode list
 * once and wires both text boxes to SetUnits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using SyvaZo;
using GeneralComms;
using PCSuiteCommons.CustomControls;

namespace StatusesLib
{
    /// <summary>
    /// Interaction logic for AInPortStatus.xaml
    /// </summary>
    public partial class AInPortStatus : UserControl
    {
        /// <summary>
        /// SetUnits treats a gain equal to this value as unity gain, which switches mode 0 to
        /// showing its input in mV.
        /// </summary>
        public const int UnitsFactor = 65536;
        public const int TachoMode = 9;


        public static bool TachoSupported()
        {
            var tachoData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("AInMode");
            // The low 16 bits of MaxValue hold the highest allowed mode, so tacho appears only
            // when that is at least 9; missing metadata means no tacho.
            return tachoData != null && ((tachoData.MaxValue & 0xffff) >= TachoMode);
        }

        /// <summary>
        /// An AInMode reply holds the mode in its low 16 bits and the axes bitmask above them.
        /// </summary>
        public static void ParseAInMode(string rx, out int mode, out int axes)
        {
            int both = int.Parse(rx);
            mode = both & 0xffff;
            // Example: "196609" is 0x00030001, giving mode 1 and axes 3; int.Parse throws if the
            // reply is not an integer.
            axes = both >> 16;
        }

        public static List<string> GetAInModeItems()
        {
            // For modes 0 to 8 the list index equals the mode number, which the constructor relies
            // on when it indexes by mode.
            var aInModeDescription = new List<string>
                {
                    "0 - General Input",
                    "1 - Velocity Command",
                    "2 - Current Command",
                    "3 - Force Feedback",
                    "4 - Force Command",
                    "5 - Joystick Input",
                    "6 - Torque Compensation",
                    "7 - Rev. Torque Limit",
                    "8 - Fwd. Torque Limit",
                };

            if (TachoSupported())
                aInModeDescription.Add(string.Format("{0} - Tacho Feedback", TachoMode));

            var positionFBData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("AInMode");
            // Same lookup as TachoSupported but with a limit of 10; a maximum of 0x000A adds both
            // the tacho and the position entries.
            if (positionFBData != null && (positionFBData.MaxValue & 0xffff) >= 10)
                aInModeDescription.Add("10 - Position Feedback");


            return aInModeDescription;
        }

        public static void GetUnits(int aInMode, bool isGainEqOne, out string gainUnits, out string aInUnits)
        {
            // Example: mode 0 with unity gain gives gain units "" and input units "mV", otherwise
            // "--/mV" and ""; any unlisted mode gives two empty strings.
            switch (aInMode)
            {
                case 0:
                    gainUnits = isGainEqOne ? "" : "--/mV";
                    aInUnits = isGainEqOne ? "mV" : "";
                    break;

                case 1:
                case 5:
                case TachoMode:
                    gainUnits = "(counts/sec)/mV";
                    aInUnits = "counts/sec";
                    break;

                case 2:
                case 6:
                case 7:
                case 8:
                    gainUnits = "mA/mV";
                    aInUnits = "mA";
                    break;

                case 3:
                case 4:
                    gainUnits = "(force-units)/mV";
                    aInUnits = "force-units";
                    break;

                case 10:
                    gainUnits = "counts/mV";
                    aInUnits = "counts";
                    break;

                default:
                    gainUnits = "";
                    aInUnits = "";
                    break;
            }
        }

        /// <summary>
        /// Created in code rather than in the layout; the constructor hooks their TextChanged
        /// events.
        /// </summary>
        public SmartIntTextBox SITB_AInMode { get; } = new SmartIntTextBox();
        public SmartDoubleTextBox SDTB_AInGain { get; } = new SmartDoubleTextBox();

        public AInPortStatus(int aInNum)
        {
            InitializeComponent();

            TBLOCK_Num.Text = $"{aInNum}:";

            var aInModeItems = GetAInModeItems();
            SDTB_AInGain.TextChanged += (s, e) => SetUnits();
            SITB_AInMode.TextChanged += (s, e) =>
                {
                    // Masking drops any axes bits packed above the mode, as in ParseAInMode.
                    var aInMode = SITB_AInMode.Value & 0xffff;
                    // An invalid entry or a mode outside the list captured at construction blanks
                    // the description instead of throwing.
                    TBLOCK_AInMode.Text = SITB_AInMode.IsValid && (aInMode >= 0) && (aInMode < aInModeItems.Count) ? "'" + aInModeItems[aInMode] + "'" : "";
                    SetUnits();
                };
        }

        private void SetUnits()
        {
            string aInUnits;
            string gainUnits;
            // Units follow the masked mode and whether the gain exactly equals UnitsFactor.
            GetUnits(SITB_AInMode.Value & 0xffff, SDTB_AInGain.Value == UnitsFactor, out gainUnits, out aInUnits);
            TBLOCK_Units.Text = aInUnits;
        }
    }
}
