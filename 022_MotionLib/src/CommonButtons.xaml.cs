/*
 * A panel of motor on, motor off, stop and abort buttons, each forwarding its click to one shared
 * service object for whichever axis the host last assigned to Axis.
 */
using System.Windows;
using System.Windows.Controls;

namespace MotionLib
{
    /// <summary>
    /// Interaction logic for CommonButtons.xaml
    /// </summary>
    public partial class CommonButtons : UserControl
    {
        public const double CanvasLeft = 425.0;

        /// <summary>
        /// Read only when a button is clicked, so the host may set or change it at any time after
        /// construction.
        /// </summary>
        public string Axis { private get; set; }
        public double RefreshApplyTop { set { Canvas.SetTop(CANVAS_RefreshApplyButtons, value); } }
        private readonly MotionGeneralServices _SendCmd = new MotionGeneralServices();

        //----------
        public CommonButtons()
        {
            InitializeComponent();
            BTN_MotorOn.Click  += (s, e) => _SendCmd.MotorOn (Axis);
            BTN_MotorOff.Click += (s, e) => _SendCmd.MotorOff(Axis);
            BTN_Stop.Click     += (s, e) => _SendCmd.Stop    (Axis);
            BTN_Abort.Click    += (s, e) => _SendCmd.Abort   (Axis);
        }
    }
}
