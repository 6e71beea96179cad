/*
 * Shows a dialog for the jerk mode flag and the acceleration and deceleration jerk values, for
 * either vector or single-axis use. The constructor maps each controller mnemonic to its control.
 * Apply checks both values against the limits of the acceleration mnemonic and closes only when
 * they pass. Afterwards IsApply tells the caller the outcome, and GetCommands returns the mappings
 * with their scaling set.
 */
using System;
using System.Collections.Generic;
using QualaTix;
using GeneralComms;
using System.Windows;
using PCSuiteCommons;

namespace MotionLib.Jerk
{
    public partial class JerkSetupWnd : StyledWindow
    {
        private readonly bool _IsVector;
        private readonly List<MsgToControlArgs> _Commands;
        internal bool IsApply { get; private set; }


        /// <summary>
        /// The list order is fixed: 0 is the mode, 1 the acceleration jerk and 2 the deceleration
        /// jerk, and GetCommands relies on these indexes.
        /// </summary>
        internal MsgToControlArgs JerkMode => _Commands[0];

        internal JerkSetupWnd(bool isVector)
        {
            _IsVector = isVector;
            InitializeComponent();
            _Commands = new List<MsgToControlArgs>
            {
                new(JerkSetup.JerkMode(isVector), CTRL_JerkSetup.CHECKB_JerkMode),
                new(JerkSetup.JerkInAcc(isVector), CTRL_JerkSetup.SFTB_JerkInAcc),
                new(JerkSetup.JerkInDec(isVector), CTRL_JerkSetup.SFTB_JerkInDec)
            };
            // Each time the window is activated, the old error text is cleared and the tooltips
            // are refreshed.
            Activated += (s, e) => {CTRL_JerkSetup.TBLOCK_Err.Text = ""; CTRL_JerkSetup.SetTooltips(isVector);};
        }
        internal List<MsgToControlArgs> GetCommands()
        {
            // The factor is reassigned on every call, so a null factor removes a scaling that was
            // set earlier.
            MsgToControlArgs.ScalingFactor factor = JerkSetup.NeedFactor(_IsVector) ? new MsgToControlArgs.ScalingFactor(0.001, "F2") : null;
            _Commands[1].Factor = factor;
            _Commands[2].Factor = factor;
            return _Commands;
        }
        private void BTN_CloseAndApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CTRL_JerkSetup.SFTB_JerkInAcc.IsValid)
                    throw new Exception(Local.JerkSetup_InvalidAccelJerkValue);
                if (!CTRL_JerkSetup.SFTB_JerkInDec.IsValid)
                    throw new Exception(Local.JerkSetup_InvalidDecelJerkValue);
                // The deceleration value is also checked against the limits of the acceleration
                // mnemonic.
                var m = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(JerkSetup.JerkInAcc(_IsVector));
                // This matches the 0.001 display factor: a MinValue of 2 becomes 2000 in the units
                // the user types.
                double factor = JerkSetup.NeedFactor(_IsVector) ? 1000.0 : 1.0;
                var min = m.MinValue * factor;
                if (CTRL_JerkSetup.SFTB_JerkInAcc.Value < min || CTRL_JerkSetup.SFTB_JerkInDec.Value < min)
                    throw new Exception(Local.Format(Local.JerkSetup_JerkValueMin, min));
                var max = m.MaxValue * factor;
                if (CTRL_JerkSetup.SFTB_JerkInAcc.Value > max || CTRL_JerkSetup.SFTB_JerkInDec.Value > max)
                    throw new Exception(Local.Format(Local.JerkSetup_JerkValueMax, max));

                IsApply = true;
                Close();
            }
            catch (Exception ex)
            {
                // A failed check leaves the window open with the message shown, and IsApply stays
                // unchanged.
                CTRL_JerkSetup.TBLOCK_Err.Text = ex.Message;
                return;
            }
        }

        private void BTN_CloseAndCancel_Click(object sender, RoutedEventArgs e)
        {
            IsApply = false;
            Close();
        }
    }
}
