/*
 * Builds the slow-approach panel. Three bound parameters set the position, direction and new
 * speed, while SpeedChgOn is read back as a status and drives an Arm/Disable toggle. Connect must
 * run for the armed state to update, and the button sends the opposite of the last state read.
 */
using System.Collections.Generic;
using System.Windows;
using SyvaZo;
using GeneralComms;
using PCSuiteCommons.CustomControls;
using StatusesLib;

namespace TuningLib.Force
{
    public partial class SlowApproach
    {
        public List<MsgToControlArgs> Parameters { get; }

        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly SmartIntTextBox _SITB_SpeedChgOn = new SmartIntTextBox();
        private readonly APISendWrapper _SendSpeedChgOn = new APISendWrapper();
        /// <summary>
        /// Mirrors the last SpeedChgOn status; any non-zero value counts as armed.
        /// </summary>
        private bool _Armed;

        //================================================================================================================
        public SlowApproach()
        {
            InitializeComponent();
            // Relabels on every status text change, so the button always offers the action
            // opposite to the state just read.
            _SITB_SpeedChgOn.TextChanged += (s, e) =>
            {
                _Armed = _SITB_SpeedChgOn.Value != 0;
                TBLOCK_SpeedChgOn.Text = _Armed ? "Armed" : "Disabled";
                BTN_ArmDisable.Content = _Armed ? "Disable" : "Arm";
                BTN_ArmDisable.ToolTip = _Armed ? "Disable the automatic slowing down feature" : "Arm the automatic slow down before contact";
            };

            Parameters = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("SpeedChgPos", SITB_SpeedChgPos),
                new MsgToControlArgs("SpeedChgDir", CBOX_SpeedChgDir),
                new MsgToControlArgs("SpeedChgNew", SITB_SpeedChgNew),
            };
        }

        //================================================================================================================
        public void Connect(string axis)
        {
            // SpeedChgOn is the only status watched; the three setup values are exposed through
            // Parameters instead.
            _StatusHandler.Connect(axis, new List<MsgToControlArgs> { new MsgToControlArgs("SpeedChgOn", _SITB_SpeedChgOn) });
        }

        public void Disconnect()
        {
            _StatusHandler.Disconnect();
            // Only the text is cleared; _Armed keeps its last value.
            TBLOCK_SpeedChgOn.Text = "";
        }

        public void ChangeAxis(string axis)
        {
            _StatusHandler.Axis = axis;
        }

        private void BTN_ArmDisable_Click(object sender, RoutedEventArgs e)
        {
            // Toggles on _Armed: when armed it sends SpeedChgOn=0, and when disabled it sends
            // SpeedChgOn=1.
            _SendSpeedChgOn.SendMessage(_StatusHandler.Axis, $"SpeedChgOn={(!_Armed ? 1 : 0)}");
        }
    }
}
