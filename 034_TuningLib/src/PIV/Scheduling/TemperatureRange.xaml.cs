/*
 * Editor for the temperature range mode, with six threshold boxes. Only the boxes that the
 * controller's ScheduleTemp array can hold are shown and synced. Its Commands list stays empty
 * until SchedulingMain.Connect calls InitCommandList.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;

using GeneralComms;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using SyvaZo;

namespace TuningLib.PIV.Scheduling
{
    /// <summary>
    /// Interaction logic for TemperatureRange.xaml
    /// </summary>
    public partial class TemperatureRange : StyledUserControl, IScheduling
    {
        /// <summary>
        /// Parallel lists: position i holds the box and label for ScheduleTemp[i+1].
        /// </summary>
        private readonly List<SmartIntTextBox> _TempSITBs;
        private readonly List<Label> _TempLabels;

        public List<MsgToControlArgs> Commands { get; } = new List<MsgToControlArgs>();

        public TemperatureRange()
        {
            InitializeComponent();

            _TempSITBs = new List<SmartIntTextBox>() { SITB_ScheduleTemp_1, SITB_ScheduleTemp_2, SITB_ScheduleTemp_3,
                                                       SITB_ScheduleTemp_4, SITB_ScheduleTemp_5, SITB_ScheduleTemp_6 };
            _TempLabels = new List<Label>() { LABLE_ScheduleTemp_1, LABLE_ScheduleTemp_2, LABLE_ScheduleTemp_3,
                                              LABLE_ScheduleTemp_4, LABLE_ScheduleTemp_5, LABLE_ScheduleTemp_6 };
        }

        // Called from SchedulingMain.Connect
        public void InitCommandList()
        {
            // Cleared first so repeated Connect calls do not pile up commands; this also drops any
            // ScheduleGntry entry that SchedulingMain added.
            Commands.Clear();
            int arrMaxIndex;
            try
            {
                // A failing lookup counts as no support: arrMaxIndex 0 hides every box and leaves
                // Commands empty.
                arrMaxIndex = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ScheduleTemp").MaxArrayIndex;
                LBL_HeaderSupported.Visibility = Visibility.Visible;
                LBL_HeaderNotSupported.Visibility = Visibility.Collapsed;
            }
            catch (Exception)
            {
                arrMaxIndex = 0;
                LBL_HeaderSupported.Visibility = Visibility.Collapsed;
                LBL_HeaderNotSupported.Visibility = Visibility.Visible;
            }

            // With MaxArrayIndex 4, boxes 1 to 4 are shown and ScheduleTemp[1] to [4] synced,
            // while 5 and 6 are hidden; values above 6 still show six. Hidden rather than
            // Collapsed keeps the grid layout.
            for (int i = 0; i < _TempSITBs.Count; ++i)
            {
                if (i < arrMaxIndex)
                {
                    _TempSITBs[i].Visibility = Visibility.Visible;
                    _TempLabels[i].Visibility = Visibility.Visible;
                    Commands.Add(new MsgToControlArgs($"ScheduleTemp[{i + 1}]", _TempSITBs[i]));
                }
                else
                {
                    _TempSITBs[i].Visibility = Visibility.Hidden;
                    _TempLabels[i].Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
