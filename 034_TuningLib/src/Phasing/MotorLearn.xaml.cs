/*
 * Panel for a controller-run motor learn on one axis. Connect shows the controls only when the
 * controller knows MotorLearnOn and IsCiMaster is false, then subscribes the three status text
 * boxes and reads ComtMode[2] and ComtMode[3]. The step voltage is shown as a percent of PWMMax
 * and converted back to ComtMode[2] when Learn is pressed, followed by the learn mode and the
 * start command. The chosen mode is restored from settings at construction and saved on
 * Disconnect.
 */
namespace TuningLib.Phasing
{
    public partial class MotorLearn : System.Windows.Controls.UserControl
    {
        private readonly System.Collections.Generic.List<GeneralComms.MsgToControlArgs> _StatusCmd;

        private const string LastMotorLearnMod = "AutoPhase_LastMotorLearnMod";

        private int _ComtMode_2;

        private int _ComtMode_3;

        private int _PWMMax;

        public string Axis { get; set; }

        private readonly GeneralComms.APISendWrapper _SendCmd = new GeneralComms.APISendWrapper(true);

        private readonly StatusesLib.StatusHandler _StatusHandler = new StatusesLib.StatusHandler("UpdateRate_EmbeddedStatuses");

        private readonly GeneralComms.BulkSender _Refresh = new GeneralComms.BulkSender(true);

        public MotorLearn()
        {
            InitializeComponent();
            TBLOCK_Auto.Visibility = System.Windows.Visibility.Collapsed;
            TBLOCK_Manual.Visibility = System.Windows.Visibility.Collapsed;
            CTRL_Disabled.Visibility = System.Windows.Visibility.Collapsed;
            // Subscribing before restoring SelectedIndex makes the restore also set the
            // Auto/Manual text visibility; 0 is passed as the default index.
            CBOX_MotorLearnMod.SelectionChanged += CBOX_MotorLearnMod_SelectionChanged;
            CBOX_MotorLearnMod.SelectedIndex = GeneralServices.SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoPhase_LastMotorLearnMod", 0);
            BTN_MotorOff.Click += delegate
            {
                _SendCmd.SendMessage(Axis, "MotorOn=0");
            };
            BTN_Learn.Click += BTN_Learn_Click;
            _StatusCmd = new System.Collections.Generic.List<GeneralComms.MsgToControlArgs>
            {
                new GeneralComms.MsgToControlArgs("MotorLearnSta", TBOX_MotorLearnSta),
                new GeneralComms.MsgToControlArgs("MotorLearnRes", TBOX_MotorLearnRes),
                new GeneralComms.MsgToControlArgs("MotorLearnPl", TBOX_MotorLearnPl)
            };
            TBOX_MotorLearnSta.TextChanged += UpdateMotorLearnSta;
            _Refresh.OnDone += OnRefresh;
        }

        public void Connect(string axis)
        {
            Axis = axis;
            bool isUsable = (SyvaZo.CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic("MotorLearnOn") != null) && !SyvaZo.CommAPIWrapper.IdentityContainer.IsCiMaster;
            SP_Main.Visibility = (isUsable ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            CTRL_Disabled.Visibility = (isUsable ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
            if (isUsable)
            {
                _StatusHandler.Connect(Axis, _StatusCmd);
                RefreshAll();
            }
        }

        public void RefreshAll()
        {
            // Replies arrive in list order, which OnRefresh's indexes rely on; CiIdentity[14] is
            // requested only when IsCiMaster, matching how PWMMax is chosen there.
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>
            {
                Axis + "ComtMode[2]",
                Axis + "ComtMode[3]"
            };
            if (SyvaZo.CommAPIWrapper.Instance.IdentityContainer.IsCiMaster)
            {
                list.Add(Axis + "CiIdentity[14]");
            }
            _Refresh.Send(list);
        }

        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);
            GeneralServices.SettingsHandler.Instance.SetSettingsData("AutoPhase_LastMotorLearnMod", CBOX_MotorLearnMod.SelectedIndex.ToString());
        }

        /// <summary>
        /// A non-empty state leaves the previous values in place. Example: ComtMode[2] 100,
        /// ComtMode[3] 5 and PWMMax 1000 give 100*5/1000*100 = 50%. The slider is set through
        /// Dispatcher.Invoke because WPF controls may only be touched on their owning thread.
        /// </summary>
        private void OnRefresh(System.Collections.Generic.List<SyvaZo.Services.SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                return;
            }
            _ComtMode_2 = int.Parse(results[0].MsgReceived);
            _ComtMode_3 = int.Parse(results[1].MsgReceived);
            _PWMMax = (SyvaZo.CommAPIWrapper.Instance.IdentityContainer.IsCiMaster ? int.Parse(results[2].MsgReceived) : SyvaZo.CommAPIWrapper.IdentityContainer.PWMMax);
            double stepVolt = (double)_ComtMode_2 * (double)_ComtMode_3 / (double)_PWMMax * 100.0;
            Dispatcher.Invoke(delegate
            {
                SDTB_StepVoltPercent.Value = stepVolt;
            });
        }

        private void BTN_Learn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // ComtMode[3] is 0 until a refresh succeeds and is a divisor below, so Learn does
            // nothing until then.
            if (_ComtMode_3 == 0)
            {
                return;
            }
            // Inverse of OnRefresh, rounded: 50% with PWMMax 1000 and ComtMode[3] 5 gives
            // 50/100*1000/5 = 100.
            int comtMode2 = (int)System.Math.Round(SDTB_StepVoltPercent.Value / 100.0 * (double)_PWMMax / (double)_ComtMode_3);
            _SendCmd.SendMessage(Axis, string.Format("ComtMode[2]={0}", comtMode2));
            _SendCmd.SendMessage(Axis, $"MotorLearnMod={CBOX_MotorLearnMod.SelectedIndex}");
            // The start command is sent after the step and mode values.
            _SendCmd.SendMessage(Axis, "MotorLearnOn=1");
        }

        private void UpdateMotorLearnSta(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            string text = TBOX_MotorLearnSta.Text;
            // Learn stays disabled while the status is 1 or 2; the status handler shows their descriptions.
            var info = SyvaZo.Services.ParamInfo.ParametersInfoDB.Instance;
            BTN_Learn.IsEnabled = ((text != info.TryResolveValue("MotorLearnSta", 1).Get(false)) && (text != info.TryResolveValue("MotorLearnSta", 2).Get(false)));
        }

        private void CBOX_MotorLearnMod_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Index 0 is treated as automatic mode, and any other index shows the manual text.
            bool isAuto = CBOX_MotorLearnMod.SelectedIndex == 0;
            TBLOCK_Auto.Visibility = (isAuto ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            TBLOCK_Manual.Visibility = (isAuto ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
        }
    }
}
