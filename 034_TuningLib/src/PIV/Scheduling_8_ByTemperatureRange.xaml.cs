/*
 * Scheduling panel for temperature ranges, with six fixed rows of temperature boxes and labels.
 * InitCommandList rebuilds Commands from the number of ScheduleTemp entries the controller
 * reports. It shows that many rows, hides the rest, binds each shown box to ScheduleTemp[i+1] and
 * switches between the supported and not-supported headers. Commands stays empty until
 * InitCommandList runs.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using GeneralComms;

namespace TuningLib.PIV
{
    /// <summary>
    /// Interaction logic for Scheduling_8_ByTemperatureRange.xaml
    /// </summary>
    public partial class Scheduling_ByTemperatureRange : UserControl, IScheduling
    {
        #region fields

        /// <summary>
        /// Index-parallel with _TempLabels: entry i in both lists forms one row.
        /// </summary>
        private readonly List<PCSuiteCommons.CustomControls.SmartIntTextBox> _TempSITBs;
        private readonly List<Label> _TempLabels;

        #endregion

        #region Constructors

        public Scheduling_ByTemperatureRange()
        {
            InitializeComponent();

            _TempSITBs = new List<PCSuiteCommons.CustomControls.SmartIntTextBox>
            {
                SITB_ScheduleTemp_1,
                SITB_ScheduleTemp_2,
                SITB_ScheduleTemp_3,
                SITB_ScheduleTemp_4,
                SITB_ScheduleTemp_5,
                SITB_ScheduleTemp_6,
            };

            _TempLabels = new List<Label>
            {
                LABLE_ScheduleTemp_1,
                LABLE_ScheduleTemp_2,
                LABLE_ScheduleTemp_3,
                LABLE_ScheduleTemp_4,
                LABLE_ScheduleTemp_5,
                LABLE_ScheduleTemp_6,
            };
        }

        #endregion

        #region IScheduling Implementation

        public List<MsgToControlArgs> Commands { get; } = new List<MsgToControlArgs>();

        public void InitCommandList()
        {
            // Cleared so that repeated calls, such as after reconnecting, do not leave stale or
            // duplicate bindings.
            Commands.Clear();

            // Number of supported temperatures defines number of visible controls
            int numOfTempSupported;
            // Any exception from the lookup, including an unknown mnemonic, is treated as no
            // temperature scheduling support.
            try
            {
                numOfTempSupported = SyvaZo.CommAPIWrapper.MessagesContainer.MnemonicToData["ScheduleTemp".ToUpper()].MaxArrayIndex;

                LBL_HeaderSupported.Visibility = Visibility.Visible;
                LBL_HeaderNotSupported.Visibility = Visibility.Collapsed;
            }
            catch (System.Exception)
            {
                // Not supported at all
                numOfTempSupported = 0;

                LBL_HeaderSupported.Visibility = Visibility.Collapsed;
                LBL_HeaderNotSupported.Visibility = Visibility.Visible;
            }

            for (int i = 0; i < _TempSITBs.Count; i++)
            {
                // Example: with 4 supported, rows 1 to 4 are shown and bound to ScheduleTemp[1] to
                // ScheduleTemp[4], while rows 5 and 6 are hidden; reports above six bind only six
                // rows.
                if (i < numOfTempSupported)
                {
                    _TempSITBs[i].Visibility = Visibility.Visible;
                    _TempLabels[i].Visibility = Visibility.Visible;
                    Commands.Add(new MsgToControlArgs(string.Format("ScheduleTemp[{0}]", i + 1), _TempSITBs[i]));
                }
                else
                {
                    // Hidden rather than Collapsed, so unused rows keep their layout space and the
                    // visible rows stay in place.
                    _TempSITBs[i].Visibility = Visibility.Hidden;
                    _TempLabels[i].Visibility = Visibility.Hidden;
                }
            }
        }

        #endregion
    }
}
