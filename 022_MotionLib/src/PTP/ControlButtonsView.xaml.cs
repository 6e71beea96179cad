/*
 * Wires the buttons of a per-axis control panel to motor commands. Motor on, motor off, stop,
 * stop-repetitive and abort call a MotionGeneralServices instance directly for the current Axis.
 * The two jog buttons only raise callbacks supplied by the owner. SetView switches which buttons
 * are shown for point-to-point mode versus other modes.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace MotionLib.PTP
{
    /// <summary>
    /// Interaction logic for ControlButtonsView.xaml
    /// </summary>
    public partial class ControlButtonsView : UserControl
    {
        #region Properties
        /// <summary>
        /// Each click handler reads this when the button is clicked, so changing it sends later
        /// clicks to the new axis without rewiring. It must be set before any service button is
        /// used.
        /// </summary>
        public string Axis { private get; set; }
        public Action OnJogForward;
        public Action OnJogBackward;
        #endregion

        #region Private   
        private readonly MotionGeneralServices _MotionGeneralServices = new MotionGeneralServices();
        #endregion
        #region Constructor
        public ControlButtonsView()
        {
            InitializeComponent();
            BTN_MotorOn.Click += (object sender, RoutedEventArgs args) => { _MotionGeneralServices.MotorOn(Axis); };
            BTN_MotorOff.Click += (object sender, RoutedEventArgs args) => { _MotionGeneralServices.MotorOff(Axis); };
            BTN_Stop.Click += (object sender, RoutedEventArgs args) => { _MotionGeneralServices.Stop(Axis); };
            BTN_StopRep.Click += (object sender, RoutedEventArgs args) => { _MotionGeneralServices.StopRepetitive(Axis); };
            BTN_Abort.Click += (object sender, RoutedEventArgs args) => { _MotionGeneralServices.Abort(Axis); };
            // Jogging is not performed here, and a click does nothing if no callback has been
            // assigned.
            BTN_JogForward.Click += (object sender, RoutedEventArgs args) => { OnJogForward?.Invoke(); };
            BTN_JogBackward.Click += (object sender, RoutedEventArgs args) => { OnJogBackward?.Invoke(); };
        }
        #endregion
        #region Public
        /// <summary>
        /// Visibility.Hidden still reserves layout space, so the panel keeps its size when the mode
        /// switches.
        /// </summary>
        public void SetView(bool isPTP)
        {
            if (isPTP)
            {
                BTN_StopRep.Visibility = Visibility.Visible;
                BTN_JogForward.Visibility = Visibility.Hidden;
                BTN_JogBackward.Visibility = Visibility.Hidden;
            }
            else
            {
                BTN_StopRep.Visibility = Visibility.Hidden;
                BTN_JogForward.Visibility = Visibility.Visible;
                BTN_JogBackward.Visibility = Visibility.Visible;
            }
        }
        #endregion
    }
}
