/*
 * Shows which source controls the drive by polling the controller's UserMode value and colouring a
 * label: 0 shows Bus in green, 1 shows LCU in red, 2 shows Panel in orange, and anything else
 * shows "??" with the raw number. Connect starts polling only when IdentityContainer.CustomerCode
 * is 1; otherwise the control collapses and nothing is polled.
 */
using System.Windows;
using System.Windows.Controls;
using StatusesLib;
using PCSuiteCommons;
using static SyvaZo.CommAPIWrapper;
using System.Collections.Generic;
using GeneralComms;
using PCSuiteCommons.CustomControls;

namespace BRALAZA
{
    /// <summary>
    /// Interaction logic for ModeStatus.xaml
    /// </summary>
    public partial class ModeStatus : StyledUserControl
    {
        #region Data
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        /// <summary>
        /// Never placed in the layout; it only receives the polled UserMode value through _Params
        /// and raises DataChangedEvent.
        /// </summary>
        private readonly SmartIntTextBox _SITB_UserMode = new SmartIntTextBox();
        private readonly List<MsgToControlArgs> _Params;
        #endregion

        public ModeStatus()
        {
            this.InitializeComponent();

            this._Params = new List<MsgToControlArgs>
            {
                new MsgToControlArgs(AxisSetup.ControlMode, this._SITB_UserMode)
            };
            // Runs on each new value and rewrites both text and colour, so the label always
            // matches the latest reading.
            this._SITB_UserMode.DataChangedEvent += _ =>
            {
                switch (this._SITB_UserMode.Value)
                {
                    case AxisSetup.SetBus:
                        this.TBLOK_UserMode.Text = "Bus";
                        this.TBLOK_UserMode.Foreground = Commons.CLR_GreenDark;
                        break;
                    case AxisSetup.SetPanel:
                        this.TBLOK_UserMode.Text = "LCU";
                        this.TBLOK_UserMode.Foreground = Commons.CLR_RedDark;
                        break;
                    case 2:
                        this.TBLOK_UserMode.Text = "Panel";
                        this.TBLOK_UserMode.Foreground = Commons.CLR_Orange;
                        break;
                    default:
                        // Unknown codes keep the number visible; for example, 7 shows as "?? (7)".
                        this.TBLOK_UserMode.Text = string.Format("?? ({0})", this._SITB_UserMode.Value);
                        this.TBLOK_UserMode.Foreground = Commons.CLR_TextBlack;
                        break;
                }
            };
        }
        #region Public
        public void Connect(string a)
        {
            // Polling starts on axis "A" here; SetAxis assigns the StatusHandler's axis
            // separately.
            System.Windows.Visibility v = IdentityContainer.CustomerCode == 1 ? Visibility.Visible : Visibility.Collapsed;
            this.Visibility = v;
            if (v == Visibility.Visible)
                this._StatusHandler.Connect("A", this._Params);
        }
        public void SetAxis(string axis)
        {
            this._StatusHandler.Axis = axis;
        }
        public void Disconnect()
        {
            this._StatusHandler.Disconnect(true);
        }
        #endregion
    }
}
