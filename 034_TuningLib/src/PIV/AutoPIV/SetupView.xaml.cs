/*
 * Hosts the motion parameters for an automatic tuning run and turns its start and end positions
 * into trigger download commands for the recorder. Connect passes the axis and motions key on to
 * the motion view.
 */
using Charter.DataRec;
using GeneralServices;
using MathNet.Numerics;
using PCSuiteCommons;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace TuningLib.PIV.AutoPIV
{
    public partial class SetupView : StyledUserControl
    {
        public SetupView()
        {
            InitializeComponent();
            SP_Info.Visibility = Visibility.Collapsed;
        }

        public void Connect(string axis, string motionsKey)
        {
            CTRL_Motion.Axis = axis;
            CTRL_Motion.Connect(motionsKey);
        }

        public List<string> GetTriggerParams(string axis)
        {
            // Mode and threshold follow the move direction. From 1000 to 5000 gives mode 5 with
            // threshold 1010 on PosRef; from 5000 to 1000 gives mode 6 with threshold 4990.
            int triggerMode = CTRL_Motion.PosFrom < CTRL_Motion.PosTo ? 5 : 6;
            long threshold = CTRL_Motion.PosFrom < CTRL_Motion.PosTo ? CTRL_Motion.PosFrom + 10 : CTRL_Motion.PosFrom - 10;
            var values = new TriggerParamsValues(triggerMode, axis + "PosRef", threshold, -1, 0);
            return TriggerParams.GetSingleTrigDownloadCommands(axis, values, 0, 1);
        }

        public List<string> GetTriggerParamsForMinJitter(string axis)
        {
            // The minimum-jitter trigger uses mode 0 and threshold 0 on PosRef, whatever the
            // motion settings are.
            var values = new TriggerParamsValues(0, axis + "PosRef", 0, -1, 0);
            return TriggerParams.GetSingleTrigDownloadCommands(axis, values, 0, 1);
        }
    }
}
