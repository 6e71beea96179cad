using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using GeneralServices;
using SyvaZo;
using SyvaZo.Services;

namespace TuningLib.Current
{
    /// <summary>
    /// The current step command page. CurrentHandler is its DataContext: the buttons bind to its
    /// commands, and it reads the injection controls when it starts a command.
    /// </summary>
    public partial class CurrentCommand : UserControl
    {
        /// <summary>
        /// Raised once RefreshDefaultCurrAmp has set the predefined amplitude (or failed to read
        /// the continuous current); CurrentHandler then continues its refresh.
        /// </summary>
        public event Action OnPredefinedCurrAmpRefreshed;

        internal string Axis { get; set; }

        /// <summary>
        /// InjectType is left out on purpose: CurrentHandler sends it last, after MotorOn.
        /// </summary>
        internal List<MsgToControlArgs> Parameters { get; } = new List<MsgToControlArgs>();

        /// <summary>
        /// The predefined command: a direct square wave of PredefFreqHz around no offset, whose
        /// amplitude is PredefAmpPercent of the axis' continuous current limit (ContCl).
        /// </summary>
        internal const double PredefFreqHz = 50;
        internal const int PredefAmpPercent = 50;

        private readonly APISendWrapper _GetContCl = new APISendWrapper(true);
        private bool _ContinueRefresh;

        public CurrentCommand()
        {
            InitializeComponent();

            Parameters.Add(new MsgToControlArgs("InjectFreq", SDTB_InjectFreq));
            Parameters.Add(new MsgToControlArgs("InjectCurrAmp", SITB_InjectCurrAmp));
            Parameters.Add(new MsgToControlArgs("InjectCurrDC", SITB_InjectCurrDC));

            _GetContCl.ServiceEndedEvent += GotContCl;
            _GetContCl.ErrorEvent += (s, e) => { if (_ContinueRefresh) OnPredefinedCurrAmpRefreshed?.Invoke(); };

            CHECKB_PredefCommand.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Current_PredefCommand", true);
            CHECKB_PredefCommand.Unchecked += (s, e) => SettingsHandler.Instance.SetSettingsData("Current_PredefCommand", false.ToString());
            // Typing in any predefined value means the command is no longer the predefined one.
            SDTB_InjectFreq.PreviewTextInput += (s, e) => CHECKB_PredefCommand.IsChecked = false;
            SITB_InjectCurrAmp.PreviewTextInput += (s, e) => CHECKB_PredefCommand.IsChecked = false;
            SITB_InjectCurrDC.PreviewTextInput += (s, e) => CHECKB_PredefCommand.IsChecked = false;
            CBOX_InjectType.DropDownOpened += (s, e) => CHECKB_PredefCommand.IsChecked = false;
        }

        /// <summary>
        /// Puts the predefined type, frequency and offset in the controls when the predefined box
        /// is checked; the amplitude needs the controller and comes from RefreshDefaultCurrAmp.
        /// </summary>
        internal void RefreshPredefParams()
        {
            if (CHECKB_PredefCommand.IsChecked != true) return;
            if (CBOX_InjectType.Items.Count > TuningCommons.SquareWaveInjectType)
                CBOX_InjectType.SelectedIndex = TuningCommons.SquareWaveInjectType;
            SDTB_InjectFreq.Value = PredefFreqHz;
            SITB_InjectCurrDC.Value = 0;
        }

        /// <summary>
        /// Reads ContCl and sets the predefined amplitude from it; OnPredefinedCurrAmpRefreshed
        /// follows in every case.
        /// </summary>
        internal void RefreshDefaultCurrAmp() => ReadContCl(true);

        /// <summary>
        /// Only the refresh continues after the read; ticking the box just fills the values in.
        /// </summary>
        private void ReadContCl(bool continueRefresh)
        {
            RefreshPredefParams();
            _ContinueRefresh = continueRefresh;
            _GetContCl.SendMessage(Axis, "ContCl");
        }

        internal static int GetPredefCurrAmp(int contCl) => contCl * PredefAmpPercent / 100;

        private void GotContCl(object sender, SyvaZoEventArgs e)
        {
            if (!e.IsError && int.TryParse(e.MsgReceived, out var contCl))
                Dispatcher.Invoke(() => SITB_InjectCurrAmp.Value = GetPredefCurrAmp(contCl));
            if (_ContinueRefresh) OnPredefinedCurrAmpRefreshed?.Invoke();
        }

        private void CHECKB_PredefCommand_Checked(object sender, RoutedEventArgs e)
        {
            SettingsHandler.Instance.SetSettingsData("Current_PredefCommand", true.ToString());
            if (string.IsNullOrEmpty(Axis)) RefreshPredefParams();
            else ReadContCl(false);
        }
    }
}
