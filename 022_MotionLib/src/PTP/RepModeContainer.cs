/*
 * Wraps a repeat-mode checkbox and cycle-count box owned elsewhere. It turns them into assignment
 * commands only when the controller reports the RptMode mnemonic, and it resets their changed
 * marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using SyvaZo;
using PCSuiteCommons.CustomControls;

namespace MotionLib.PTP
{
    class RepModeContainer
    {
        private readonly CheckBox _CHECKB_RepMode;
        private readonly SmartIntTextBox _SITB_RptCycles;

        public bool RptModeSupported { get { return SyvaZo.CommAPIWrapper.MessagesContainer.Contains("RptMode"); } }

        public RepModeContainer(CheckBox CHECKB_RepMode, SmartIntTextBox SITB_RptCycles)
        {
            _CHECKB_RepMode = CHECKB_RepMode;
            _SITB_RptCycles = SITB_RptCycles;
        }

        public void AddParamsIfNeed(string axis, List<string> msgs)
        {
            // Unsupported controllers get no commands at all, so the list is left unchanged.
            if (!RptModeSupported)
            {
                return;
            }

            // For axis "X", checked, with 3 cycles: "XRptMode=1" and "XRptCycles=3". An
            // indeterminate checkbox sends 0.
            msgs.Add(axis + "RptMode=" + (_CHECKB_RepMode.IsChecked == true ? 1 : 0));
            msgs.Add(axis + "RptCycles=" + _SITB_RptCycles.Value);
        }


        public void SetNormalForeground()
        {
            _CHECKB_RepMode.Background = System.Windows.Media.Brushes.White;
            _SITB_RptCycles.SetNormalForeground();
        }
    }
}
