/*
 * Provides a tuning panel for one axis's current loop. The user enters motor resistance,
 * inductance, DC bus voltage and a desired bandwidth, and the panel computes the CurrGain and
 * CurrKi gains from them. Connect must run first: it picks the auto-PI or the older layout and
 * builds Parameters, which binds controller mnemonics to the panel's boxes. The calculate button
 * snapshots the inputs into _ParamsPI and starts _PiPrelim. When _PiPrelim reports done,
 * DonePiPrelim fills in MotorType and PWMMax and writes the computed gains back. Disconnect saves
 * the entered values to settings, so a later Connect can restore them when the controller has no
 * Rm parameter.
 */
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using CharterLib;
using GeneralComms;
using GeneralServices;
using MotionLib;
using QualaTix;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

namespace TuningLib.Current
{
    /// <summary>
    /// Interaction logic for CurrentTuning.xaml
    /// </summary>
    public partial class CurrentTuning: UserControl
    {
        /// <summary>
        /// Raised with whatever error MotionGeneralServices reports; the constructor forwards those
        /// errors here.
        /// </summary>
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Used as the title of every error dialog this panel shows.
        /// </summary>
        public static string ToolNameL { get { return MenuIcons.S_TuneCurr; } }

        internal string Axis { get; set; }

        /// <summary>
        /// Reads the box through Dispatcher.Invoke, which blocks until the UI thread has read it,
        /// so the property can be called from any thread.
        /// </summary>
        internal double DCBusVoltage
        {
            get
            {
                double val = 0;
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(
                        () => val = SDTB_DCBusVoltage.Value
                    )
                );

                return val;
            }
        }

        /// <summary>
        /// Pairs controller mnemonics with the boxes that show them; Connect rebuilds it on each
        /// call.
        /// </summary>
        internal List<MsgToControlArgs> Parameters { get; } = new List<MsgToControlArgs>();

        private readonly MotionGeneralServices _MotionGeneralServices = new MotionGeneralServices();
        private readonly PiPrelim _PiPrelim = new PiPrelim();
        /// <summary>
        /// Never placed in the layout; it holds the RLType parameter as 0 for phase data or 1 for
        /// line-to-line data, and is kept in step with the two radio buttons in both directions.
        /// </summary>
        private readonly SmartIntTextBox _RLTypeSITB = new SmartIntTextBox();
        private bool _RM_Supported = false;
        private bool _AutoPiSup = false;
        /// <summary>
        /// Converts between the panel's units and the controller's units; for example, 2.5 mH
        /// becomes 2500 uH.
        /// </summary>
        internal const int RmLmFact = 1000;

        private ParamsPI _ParamsPI;

        internal CurrentTuning()
        {
            InitializeComponent();

            // Connect decides which PI layout is shown, so the older layout stays hidden until
            // then.
            CANVAS_OldPi.Visibility = Visibility.Collapsed;

            RADIO_PhaseData.Checked += (s, e) => _RLTypeSITB.Value = 0;
            RADIO_LineToLineData.Checked += (s, e) => _RLTypeSITB.Value = 1;
            _RLTypeSITB.DataChangedEvent += RLTypeSITB_OnDataChanged;
            _MotionGeneralServices.ErrorEvent += (s, e) => ErrorEvent?.Invoke(s, e);
            _PiPrelim.OnDone += DonePiPrelim;
        }

        internal void Connect(string axis)
        {
            Axis = axis;

            // A mnemonic is treated as supported when the messages container returns data for it.
            _RM_Supported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("Rm") != null;
            _AutoPiSup = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("CostFunction") != null;

            CANVAS_OldPi.Visibility = _AutoPiSup ? Visibility.Collapsed : Visibility.Visible;
            CANVAS_AutoPI.Visibility = _AutoPiSup ? Visibility.Visible : Visibility.Collapsed;

            // Cleared first so that calling Connect again does not add duplicate bindings.
            Parameters.Clear();
            Parameters.Add(new MsgToControlArgs("CurrGain", SITB_CurrGain));
            Parameters.Add(new MsgToControlArgs("CurrKi", SITB_CurrKi));

            double desiredBW;
            if (_RM_Supported)
            {
                // Rm and Lm come from the controller only when it supports Rm, and RLType is then
                // bound through the hidden box.
                var rmLmFact = new MsgToControlArgs.ScalingFactor(RmLmFact, "F3");

                Parameters.Add(new MsgToControlArgs("Rm", SDTB_Rm) { Factor = rmLmFact });
                Parameters.Add(new MsgToControlArgs("Lm", SDTB_Lm) { Factor = rmLmFact });
                Parameters.Add(new MsgToControlArgs("RLType", _RLTypeSITB));

                SDTB_Rm.ToolTip = "Motor resistance, in ohms (saved as mohms at the controller)";
                SDTB_Lm.ToolTip = "Motor inductance, in mH (saved as uH at the controller)";
                RADIO_PhaseData.ToolTip = "RLType; To enter motor resistance and inductance when given for a single motor phase";
                RADIO_LineToLineData.ToolTip = "RLType; To enter motor resistance and inductance when given for Line-to-Line (Phase-to-Phase)";
            }
            else
            {
                // Without controller support, values saved by the last Disconnect are restored;
                // when the phase-data setting is missing or false, line-to-line is selected.
                SDTB_Rm.Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("Tune_CurrentControl_MotorResistance", 0);
                SDTB_Lm.Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("Tune_CurrentControl_MotorInductance", 0);
                SDTB_Rm.SetNormalForeground();
                SDTB_Lm.SetNormalForeground();

                RADIO_PhaseData.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Tune_CurrentControl_PhaseData", false);
                if (RADIO_PhaseData.IsChecked != true)
                {
                    RADIO_LineToLineData.IsChecked = true;
                }
            }
            desiredBW = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("Tune_CurrentControl_DesiredBW", 1000.0);
            // Disconnect may have saved "0" for an invalid entry, which lands here and is reset to
            // 1000 Hz.
            if (desiredBW <= 0.0)
            {
                desiredBW = 1000.0;
            }

            // The integer box truncates, so a saved 1500.7 shows as 1500 while the slider keeps
            // 1500.7.
            SITB_DesiredBW.Value = (int)desiredBW;
            SLIDER_BW.Value = desiredBW;
        }

        internal void Disconnect()
        {
            SettingsHandler.Instance.SetSettingsData("Tune_CurrentControl_MotorResistance", SDTB_Rm.IsValid ? SDTB_Rm.Text : "0");
            SettingsHandler.Instance.SetSettingsData("Tune_CurrentControl_MotorInductance", SDTB_Lm.IsValid ? SDTB_Lm.Text : "0");
            // With auto-PI the slider is the source of the bandwidth; otherwise the integer box
            // is, with "0" stored when that box is invalid.
            SettingsHandler.Instance.SetSettingsData("Tune_CurrentControl_DesiredBW", _AutoPiSup ? SLIDER_BW.Value.ToString() : (SITB_DesiredBW.IsValid ? SITB_DesiredBW.Text : "0"));
            SettingsHandler.Instance.SetSettingsData("Tune_CurrentControl_PhaseData", RADIO_PhaseData.IsChecked.ToString());

            SITB_DesiredBW.ClearSTB();
        }

        internal void MotorOn()
        {
            _MotionGeneralServices.MotorOn(Axis);
        }

        internal void MotorOff()
        {
            _MotionGeneralServices.MotorOff(Axis);
        }

        /// <summary>
        /// Reads every input on the UI thread into a new ParamsPI; LineToLine is true only when its
        /// radio button is definitely checked, not when it is unset.
        /// </summary>
        internal ParamsPI GetPI_Params()
        {
            ParamsPI p = null;

            this.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new Action(
                    () =>
                    {
                        p = new ParamsPI
                        {
                            Axis = Axis,
                            Rm = SDTB_Rm.Value,
                            Lm = SDTB_Lm.Value,
                            VBus = SDTB_DCBusVoltage.Value,
                            DesiredBWhz = _AutoPiSup ? SLIDER_BW.Value : (double)SITB_DesiredBW.Value,
                            LineToLine = RADIO_LineToLineData.IsChecked == true
                        };
                    }
                )
            );

            return p;
        }

        internal CtrlSet GetAutoPiUiParams()
        {
            CtrlSet ctrlSet = null;

            // Math.Round takes the scaled value to the nearest integer, so 0.0026 mH becomes 2.6
            // and then 3.
            this.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new Action(
                    () =>
                    {
                        // Rm and Lm are scaled to controller units, so 2.7 ohm becomes 2700.
                        ctrlSet = new CtrlSet(
                            rm: (int)Math.Round(SDTB_Rm.Value * RmLmFact),
                            lm: (int)Math.Round(SDTB_Lm.Value * RmLmFact),
                            currKi: SITB_CurrKi.Value,
                            currGain: SITB_CurrGain.Value
                        );
                    }
                )
            );

            return ctrlSet;
        }

        #region Private Methods

        /// <summary>
        /// Keeps the radio buttons in step when RLType arrives from the controller; values other
        /// than 0 and 1 leave both buttons as they are.
        /// </summary>
        private void RLTypeSITB_OnDataChanged(SmartIntTextBox smartIntTextBox)
        {
            if (_RLTypeSITB.Value == 0)
            {
                RADIO_PhaseData.IsChecked = true;
            }
            else if (_RLTypeSITB.Value == 1)
            {
                RADIO_LineToLineData.IsChecked = true;
            }
        }

        /// <summary>
        /// The inputs are captured once here, so edits made while the calculation runs are not
        /// used.
        /// </summary>
        private void BTN_CalculatePI_Click(object sender, RoutedEventArgs e)
        {
            _ParamsPI = GetPI_Params();
            string err = PiPrelim.IsCanCalcPi(_ParamsPI);
            if (!string.IsNullOrEmpty(err))
            {
                ModalDialogHandler.Instance.Show(ToolNameL, $"Can't calculate PI: {err}",
                                                 EDialogTheme.Cool, string.Empty, string.Empty);
                return;
            }

            // The panel stays disabled until DonePiPrelim re-enables it, which blocks a second
            // start.
            IsEnabled = false;
            _PiPrelim.Start(Axis);
        }

        private void DonePiPrelim(string err)
        {
            // Marshalled to the UI thread so that the controls can be written from whichever
            // thread raises OnDone.
            this.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new Action(
                    () =>
                    {
                        // Re-enabled before the error handling, so the panel is usable again
                        // whether the calculation fails or succeeds.
                        IsEnabled = true;
                        try
                        {
                            if (!string.IsNullOrEmpty(err))
                            {
                                // Thrown so that a reported error reaches the same dialog as a
                                // failure in the calculation itself.
                                throw new Exception(err);
                            }

                            // These two values are known only after _PiPrelim has finished, so
                            // they are added to the snapshot taken at click time.
                            _ParamsPI.MotorType = _PiPrelim.MotorType;
                            _ParamsPI.PWMMax = _PiPrelim.PWMMax;

                            var res = CalculatePI.CalculateSafe(_ParamsPI);
                            SITB_CurrGain.Value = res.CurrGain;
                            SITB_CurrKi.Value = res.CurrKi;
                            if (!_RM_Supported)
                            {
                                SDTB_Rm.SetNormalForeground();
                                SDTB_Lm.SetNormalForeground();
                            }
                        }
                        catch (Exception ex)
                        {
                            ModalDialogHandler.Instance.Show(ToolNameL, $"Can't calculate PI: {ex.Message}",
                                                             EDialogTheme.Cool, string.Empty, string.Empty);
                        }
                    }
                )
            );
        }

        #endregion //Private Methods
    }
}
