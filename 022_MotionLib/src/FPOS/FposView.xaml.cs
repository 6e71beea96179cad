/*
 * A user control that sends fixed motion commands to the axis named by Axis and displays FIFO
 * position status. Each button disables the whole control and sends its command through one shared
 * wrapper. When the wrapper reports completion or an error, the control is enabled again on its
 * dispatcher thread, so no second click from this view can send while a command is pending. The
 * owner sets Axis, collects the parameter-to-control bindings through FillCommands, and pushes
 * status text in through SetStatuses.
 */
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace MotionLib.FPOS
{
    /// <summary>
    /// Interaction logic for FposView.xaml
    /// </summary>
    public partial class FposView : UserControl, IComponentConnector
    {
        /// <summary>
        /// Passed as the target of every SendMessage call; it is null until the owner sets it.
        /// </summary>
        public string Axis { get; set; }// defined by owner

        /// <summary>
        /// One wrapper serves all buttons, and its events are the only path that re-enables the
        /// control.
        /// </summary>
        private readonly APISendWrapper _SendCmd = new(true);

        public FposView()
        {
            InitializeComponent();

            // button handling
            BTN_MotorOn.Click += (s, e) => { SendCmd("MotorOn=1"); };
            BTN_MotorOff.Click += (s, e) => { SendCmd("MotorOn=0"); };
            BTN_ZeroPosition.Click += (s, e) => { SendCmd("SetPosition,0"); };
            BTN_Stop.Click += (s, e) => { SendCmd("Stop"); };
            BTN_Abort.Click += (s, e) => { SendCmd("Abort"); };

            // external message handling
            _SendCmd.ServiceEndedEvent += SentCmd;
            // SentCmd ignores its arguments, so an error re-enables the control just as completion
            // does.
            _SendCmd.ErrorEvent += (s, e) => { SentCmd(null, null); };
        }

        #region FIFOPOS

        /// <summary>
        /// Exposed as-is in case it will be used elsewhere
        /// </summary>
        public SmartIntTextBox FIFOPosCycle => SITB_FIFOPosCycle;

        // see func below
        public const string FIFOPosTypeStr = "FIFOPosType";


        #endregion

        #region public interface
        /// <summary>
        /// Appends name/control pairs to the caller's list in this order; the first name uses the
        /// public constant so other code can match it.
        /// </summary>
        public void FillCommands(List<MsgToControlArgs> commands)
        {
            commands.Add(new MsgToControlArgs(FIFOPosTypeStr, CBOX_FIFOPosType));
            commands.Add(new MsgToControlArgs("FIFOPosCycle", SITB_FIFOPosCycle));
            commands.Add(new MsgToControlArgs("Decel", SITB_Decel));
            commands.Add(new MsgToControlArgs("EmrgDec", SITB_EmrgDec));
            commands.Add(new MsgToControlArgs("AccelFact", SITB_AccelFact));
        }

        public void SetStatuses(
            string fifoPosTrgt,
            string fifoPosStatus_5,
            string fifoPosStatus_10)
        {
            TBOX_FIFOPosStatus_5.Text = fifoPosStatus_5;
            TBOX_FIFOPosTrgt.Text = fifoPosTrgt;

            // A non-numeric or zero status hides the whole panel.
            if (!int.TryParse(fifoPosStatus_10, out int stat) || stat == 0)
            {
                SP_FIFOPosStatus_10.Visibility = Visibility.Hidden;
            }
            else
            {
                SP_FIFOPosStatus_10.Visibility = Visibility.Visible;
                // Codes 1 to 9 have fixed texts; any other value is shown raw, e.g. 12 gives
                // "Unknown (12)".
                TBOX_FIFOPosStatus_10.Text = stat switch
                {
                    9 => "PosRef limited by RevPLim",
                    8 => "PosRef limited by FwdPLim",
                    7 => "Controlled Stop, decelerating",
                    6 => "Stop command, decelerating",
                    5 => "Inside RLS, standing, waiting for command out",
                    4 => "RLS encountered, decelerating",
                    3 => "Inside FLS, standing, waiting for command out",
                    2 => "FLS encountered, decelerating",
                    1 => "Moving normally",
                    _ => $"Unknown ({stat})"
                };
            }
        }
        #endregion

        private void SendCmd(string cmd)
        {
            // Disabling blocks further clicks until the wrapper raises ServiceEndedEvent or
            // ErrorEvent.
            IsEnabled = false;
            _SendCmd.SendMessage(Axis, cmd);
        }

        private void SentCmd(object sender, SyvaZoEventArgs e)
        {
            // Invoke runs the assignment on the control's dispatcher thread, as WPF requires, and
            // blocks the raising thread until it finishes.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { IsEnabled = true; }));
        }
    }
}
