/*
 * Dialog holding the jerk mode checkbox and the jerk-in-acceleration and jerk-in-deceleration
 * fields as command bindings; it is reused across shows because closing only hides it unless
 * ForceClose was called first.
 */
using System.Collections.Generic;
using System.ComponentModel; // for CancelEventArgs
using System.Windows;

using GeneralComms;

namespace MotionLib
{
    /// <summary>
    /// Interaction logic for JerkSetupWnd.xaml
    /// </summary>
    public partial class JerkSetupWnd : Window
    {
        internal bool IsApply { get; set; }
        internal List<MsgToControlArgs> Commands { get; }
        /// <summary>
        /// Relies on the jerk mode binding being first in the list built by the constructor.
        /// </summary>
        internal MsgToControlArgs JerkMode { get { return Commands[0]; } }
        //----------
        private bool _ForceClose;

        internal JerkSetupWnd()
        {
            InitializeComponent();
            // Both jerk fields share this single scaling of 1E-3, displayed with two decimals.
            MsgToControlArgs.ScalingFactor factor = new MsgToControlArgs.ScalingFactor(1E-3, "F2");
            Commands = new List<MsgToControlArgs>()
            {
                new MsgToControlArgs( "JerkMode", CHECKB_JerkMode ),
                new MsgToControlArgs( "JerkInAcc", SDTB_JerkInAcc ) { Factor = factor },
                new MsgToControlArgs( "JerkInDec", SDTB_JerkInDec ) { Factor = factor },
            };
        }
        internal void ForceClose()
        {
            _ForceClose = true;
            Close();
        }
        //----------
        private void BTN_CloseAndApply_Click (object sender, RoutedEventArgs e) { IsApply = true;  Close(); }
        private void BTN_CloseAndCancel_Click(object sender, RoutedEventArgs e) { IsApply = false; Close(); }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_ForceClose) return;
            // Cancelling the close keeps the instance alive for the next ShowDialog; only
            // ForceClose lets the window really close.
            e.Cancel = true;
            Hide();
        }
    }
}
