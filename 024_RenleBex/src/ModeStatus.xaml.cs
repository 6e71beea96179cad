/*
 * Shows which control mode the controller reports, as a coloured label. A StatusHandler polls the
 * UserMode mnemonic into a SmartIntTextBox created in code, and that box's change event sets the
 * label's text and colour. Connect shows the control and starts polling only when the identity's
 * customer code is 1; otherwise the control collapses. SetAxis and Disconnect pass straight
 * through to the StatusHandler.
 */
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using StatusesLib;
using System.Collections.Generic;
using System.Windows.Controls;

namespace RenleBex
{
   /// <summary>  Logic of Panel (common for Bus and LCU) mode status display  </summary>
   public partial class ModeStatus : UserControl
   {
      readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");

      readonly List<MsgToControlArgs> _Params;

      /// <summary>
      /// Serves as the target for polled UserMode values.
      /// </summary>
      readonly SmartIntTextBox _SITB_UserMode = new SmartIntTextBox();
      
      public ModeStatus()
      {
         InitializeComponent();

         _Params = new List<MsgToControlArgs>()
         {
            new MsgToControlArgs(AxisSetup.ControlMode, _SITB_UserMode),
         };

         // Value 0 shows Bus, 1 shows LCU and 2 shows Panel, each in its own colour; any other
         // value is shown in black together with the number.
         _SITB_UserMode.DataChangedEvent += sitb => {
                                                      switch(sitb.Value)
                                                      {
                                                         case AxisSetup.SetBus:
                                                            TBLOK_UserMode.Text = @"Bus";
                                                            TBLOK_UserMode.Foreground = Commons.CLR_GreenDark;
                                                            break;
                                                         case AxisSetup.SetPanel:
                                                            TBLOK_UserMode.Text = @"LCU";
                                                            TBLOK_UserMode.Foreground = Commons.CLR_RedDark;
                                                            break;
                                                         case 2:
                                                            TBLOK_UserMode.Text = @"Panel";
                                                            TBLOK_UserMode.Foreground = Commons.CLR_Orange;
                                                            break;
                                                            default :
                                                            TBLOK_UserMode.Text = $@"?? ({sitb.Value})";
                                                            TBLOK_UserMode.Foreground = Commons.CLR_TextBlack;
                                                            break;
                                                      }
                                                    };
      }

      /// <summary>
      /// The argument is ignored, and polling is started for axis "A".
      /// </summary>
      public void Connect(string _)
      {
         bool multiaxes = SyvaZo.CommAPIWrapper.IdentityContainer.CustomerCode == 1;
         Visibility = multiaxes ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
         if(multiaxes)
         {
            _StatusHandler.Connect(@"A", _Params);
         }
      }

      public void SetAxis(string axis)
      {
         _StatusHandler.Axis = axis;
      }

      public void Disconnect()
      {
         _StatusHandler.Disconnect(true);
      }
      
   }
}
