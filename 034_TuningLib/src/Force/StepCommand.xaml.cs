using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using GeneralServices;

namespace TuningLib.Force
{
    /// <summary>
    /// The force (or, without a force sensor, current) step command: injection type, frequency
    /// and amplitude. The page is its DataContext and starts or stops the injection on its
    /// events.
    /// </summary>
    public partial class StepCommand : UserControl
    {
        public Action ApplyForceCommandEvent;
        public Action DisableForceCommandEvent;

        /// <summary>
        /// Rebuilt by Initialize: the amplitude is InjectForceA with a force sensor, InjectCurrDC
        /// without.
        /// </summary>
        public List<MsgToControlArgs> Parameters { get; private set; } = new List<MsgToControlArgs>();
        public List<string> ParametersS { get; private set; } = new List<string>();

        public ComboBox InjectTypeCBOX => CBOX_InjectType;
        /// <summary>
        /// Checked: the page checks that the controller holds these settings instead of uploading
        /// them.
        /// </summary>
        public CheckBox UsePredefCHECKB => CHECKB_UsePredef;
        public double InjectFreqValue => SDTB_InjectFreq.Value;
        public int CommandAmpValue => SITB_CommandAmp.Value;

        public StepCommand()
        {
            InitializeComponent();

            CHECKB_UsePredef.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Force_StepUsePredef", false);
            CHECKB_UsePredef.Click += (s, e) => SettingsHandler.Instance.SetSettingsData("Force_StepUsePredef", CHECKB_UsePredef.IsChecked.ToString());
        }

        public void Connect(string axis)
        {
            TuningCommons.InitInjectTypeCombo(CBOX_InjectType);
        }

        public void Disconnect()
        {
        }

        public void ChangeAxis(string axis)
        {
        }

        public void Initialize(string axis, bool noForceSensor)
        {
            var modeType = noForceSensor ? "Current" : "Force";
            string ampMnemonic = noForceSensor ? "InjectCurrDC" : "InjectForceA";
            TBLOCK_Amp.Text = modeType + " amplitude";
            BTN_Apply.Content = "Apply " + modeType + " Command";
            BTN_Disable.Content = "Disable " + modeType + " Command";

            Parameters = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("InjectType", CBOX_InjectType),
                new MsgToControlArgs("InjectFreq", SDTB_InjectFreq),
                new MsgToControlArgs(ampMnemonic, SITB_CommandAmp),
            };
            ParametersS = new List<string> { "InjectType", "InjectFreq", ampMnemonic };
        }

        private void BTN_Apply_OnClick(object sender, RoutedEventArgs e) => ApplyForceCommandEvent?.Invoke();

        private void BTN_Disable_OnClick(object sender, RoutedEventArgs e) => DisableForceCommandEvent?.Invoke();
    }
}
