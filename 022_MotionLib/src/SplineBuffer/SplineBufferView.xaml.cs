/*
 * The spline buffer page's settings and member panel. Its DataContext is the page's SplineStatus:
 * the member check boxes, prime and bad-command marks bind to its axes. The spline degree combo
 * and cycles box join the page's sync (BuffSplineMod, BuffCycles), and the page handles the
 * buttons: calculate, and the member axes' motor on/off, zero position, stop and abort.
 */
using System.Windows.Controls;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;

namespace MotionLib.SplineBuffer
{
    public partial class SplineBufferView : StyledUserControl
    {
        public Button ApplyAndCalc => BTN_ApplyAndCalc;
        public Button MotorOn => BTN_MotorOn;
        public Button MotorOff => BTN_MotorOff;
        public Button ZeroPosition => BTN_ZeroPosition;
        public Button Stop => BTN_Stop;
        public Button Abort => BTN_Abort;
        public ComboBox BuffSplineMod => CBOX_BuffSplineMod;
        public SmartIntTextBox BuffCycles => SITB_BuffCycles;

        public SplineBufferView()
        {
            InitializeComponent();
        }
    }
}
