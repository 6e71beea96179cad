/*
 * Shows live autotuning status values for one axis: a list pairs each controller mnemonic with a
 * display control, and a StatusHandler given that list on Connect fills the controls. Two of the
 * values go into integer boxes created in code, so the Calculated field can be shown as Time minus
 * AutoGStatus[22]. Call Connect before using the copy button, because the copy request is sent for
 * the current Axis.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using SyvaZo;
using GeneralComms;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using StatusesLib;

namespace TuningLib.Inertia
{
    public partial class Statuses
    {
        /// <summary>
        /// These boxes are created in code rather than in markup, and they receive Time and
        /// AutoGStatus[22] so the difference between them can be computed.
        /// </summary>
        private readonly SmartIntTextBox _SITB_Time = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_AutoGStat22 = new SmartIntTextBox();

        private readonly List<MsgToControlArgs> _StatusCommands;
        
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly TuningGeneralServices _TuningGeneralServices = new TuningGeneralServices();

        private string _Axis;

        public string Axis
        {
            get => _Axis;
            set
            {
                // Passing the value to the handler keeps both on the same axis, even when Axis is
                // set directly rather than through Connect.
                _Axis = value;
                _StatusHandler.Axis = _Axis;
            }
        }

        public Statuses()
        {
            InitializeComponent();
            // The difference is recomputed only when Time changes, not when AutoGStatus[22] does;
            // for example, Time 1500 and AutoGStatus[22] 1200 show 300.
            _SITB_Time.DataChangedEvent += box =>
            {
                TBOX_Calculated.Text = NumbersHelper.ToDisplayIntStr(_SITB_Time.Value - _SITB_AutoGStat22.Value);
            };
            
            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("AutoGStatus[22]", _SITB_AutoGStat22),
                new MsgToControlArgs("Time", _SITB_Time),

                new MsgToControlArgs("AutoGOn", TBOX_AutoGOn),

                new MsgToControlArgs("PosGain[1]", TBOX_ContPosGain),
                new MsgToControlArgs("VelGain[1]", TBOX_ContVelGain),
                new MsgToControlArgs("VelKi[1]", TBOX_ContVelKi),
                new MsgToControlArgs("AccFFW[1]", TBOX_ContAccFFGain),

                new MsgToControlArgs("AutoGMode", TBOX_AutoGMode),

                new MsgToControlArgs("AutoGStatus[15]", TBOX_EstimatedGain),

                new MsgToControlArgs("AutoGStatus[23]", TBOX_EstPosGain),
                new MsgToControlArgs("AutoGStatus[24]", TBOX_EstVelGain),
                new MsgToControlArgs("AutoGStatus[25]", TBOX_EstVelKi),
                new MsgToControlArgs("AutoGStatus[26]", TBOX_EstimationQuality),
                new MsgToControlArgs("AutoGStatus[27]", TBOX_EstAccFFGain),

                new MsgToControlArgs("AutoGStatus[35]", TBOX_EstimatedJRAT),

                new MsgToControlArgs("AutoGStatus[36]", TBOX_ActualJRAT),
                new MsgToControlArgs("AutoGStatus[37]", TBOX_JRATGain),

                new MsgToControlArgs("AutoGStatus[45]", TBOX_TimeToWaitAutoTuneUpdated),

                new MsgToControlArgs("AutoGStatus[47]", TBOX_AutoGainNum),
            };
        }

        public void Connect(string axis)
        {
            Axis = axis;
            _StatusHandler.Connect(axis, _StatusCommands);
        }

        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);
            // The derived field is not in the handler's list, so it has to be cleared here by
            // hand.
            TBOX_Calculated.Text = "";
        }

        private void BTN_CopyParametersToController_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _TuningGeneralServices.SetAutoGCopy(Axis);
        }
    }
}
