/*
 * Builds and drives the discrete-output page: twenty output items, each tied to one bit of the
 * DOutPort, DOutLog, DOutType and BiDirConfig words held in smart integer boxes. Clicking an LED
 * or changing a direction combo flips a bit in the matching box. The box's DataChangedEvent then
 * pushes the whole word back to every item, so the boxes hold the values. UpdateParameters loads a
 * parameter block as clean, and FillParamsForApplyAll copies the edited words back out.
 */
using ConfigurationLib.Centrali;
using ConfigurationLib.Discrete;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace BRALAZA
{
    public partial class PSOutputs : StyledUserControl
    {
        #region Properties

        public const string DOutStr = "Discrete Outputs";

        internal bool DataChanged { get; private set; }

        #endregion

        #region Private Fields

        /// <summary>
        /// True only inside UpdateParameters, where it is handed to the items as setClean.
        /// </summary>
        private bool _Updating;
        /// <summary>
        /// True while SetBiDirCombos drives the combos, so the SelectionChanged events this causes
        /// don't flip BiDirConfig bits back.
        /// </summary>
        private bool _SettingBiDirByValue;
        private readonly List<PSOutputItem> _Outputs = new List<PSOutputItem>();
        /// <summary>
        /// Connector labels for outputs 0 to 7, indexed by OutputNum.
        /// </summary>
        private readonly List<string> _OutputHWInfos = new List<string>()
        {
            "J7, pin 6",  "J7, pin 7",  "J7, pin 8",  "J7, pin 9",
            "J7, pin 15", "J7, pin 16", "J7, pin 17", "J7, pin 18"
        };

        #endregion

        #region Constructor

        public PSOutputs()
        {
            InitializeComponent();

            SITB_DOutPort.DataChangedEvent += SetPortLeds;
            SITB_DOutLog.DataChangedEvent += SetLogLeds;
            SITB_DOutType.DataChangedEvent += SetTypeCombos;
            SITB_BiDirConfig.DataChangedEvent += SetBiDirCombos;

            CreateOutputs();
        }

        private void CreateOutputs()
        {
            for (int iii = 0; iii < 8; iii++)
            {
                PSOutputItem item = new PSOutputItem(iii, -1, _OutputHWInfos[iii]);
                // Within 0 to 7, only output 0 passes, so the first item carries the row labels.
                // It has no direction bit, so its direction label is hidden.
                if (iii % 8 == 0)
                {
                    item.LabelsVisible = true;
                    item.TBLOCK_Dir.Visibility = item.HasBiDir ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    item.LabelsVisible = false;
                }

                // XOR flips just this output's bit: clicking output 3 with DOutPort 5 gives 5 ^ 8
                // = 13.
                item.OnPortLedClick += (o) => SITB_DOutPort.Value ^= (1 << o.OutputNum);
                item.OnLogicLedClick += (o) => SITB_DOutLog.Value ^= (1 << o.OutputNum);

                WP_FullIso.Children.Add(item);
                _Outputs.Add(item);
            }

            for (int iii = 8; iii < 20; iii++)
            {
                // Outputs 8 to 19 get direction bits 0 to 11, so output 8 maps to bit 0 of
                // BiDirConfig.
                PSOutputItem item = new PSOutputItem(iii, iii - 8, PSIOs.BiDirHWInfos[iii - 8]);
                // Direction bits 0 and 8 pass, so outputs 8 and 16 show the row labels.
                if ((iii - 8) % 8 == 0)
                {
                    item.LabelsVisible = true;
                    item.TBLOCK_Dir.Visibility = item.HasBiDir ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    item.LabelsVisible = false;
                }

                item.OnPortLedClick += (o) => SITB_DOutPort.Value ^= (1 << o.OutputNum);
                item.OnLogicLedClick += (o) => SITB_DOutLog.Value ^= (1 << o.OutputNum);

                item.CBOX_BiDir.SelectionChanged += (s, e) => ComboBox_BiDirSelectionChanged(s, e, item);

                // The type combo is hidden on every item in this group.
                item.CBOX_Type.Visibility = Visibility.Collapsed;

                WP_BiDir.Children.Add(item);
                _Outputs.Add(item);
            }
        }

        #endregion

        #region Internal Methods

        internal void UpdateParameters(IOsParams ip)
        {
            _Updating = true;

            SITB_DOutPort.Value = ip.DOutPort;
            SITB_DOutLog.Value = ip.DOutLog;
            SITB_DOutType.Value = ip.DOutType;

            foreach (PSOutputItem item in _Outputs)
            {
                item.RefreshData(ip);
            }

            _Updating = false;

            // Runs after _Updating is cleared and resets the blue markings and the DataChanged
            // flag that combo events may have raised during the reload.
            ClearDataChanged();
        }

        internal void FillParamsForApplyAll(IOsParams ip)
        {
            ip.DOutPort = SITB_DOutPort.Value;
            ip.DOutLog = SITB_DOutLog.Value;
            ip.DOutType = SITB_DOutType.Value;
        }

        internal void ClearDataChanged()
        {
            SITB_DOutPort.SetNormalForeground();
            SITB_DOutLog.SetNormalForeground();
            SITB_DOutType.SetNormalForeground();
            SITB_BiDirConfig.SetNormalForeground();

            foreach (PSOutputItem o in _Outputs)
            {
                o.SetNotModified();
            }

            DataChanged = false;
        }

        #endregion

        #region Event Handlers

        private void SetPortLeds(SmartTextBoxBase a)
        {
            foreach (PSOutputItem o in _Outputs)
            {
                o.SetPortColor(SITB_DOutPort.Value, _Updating);
            }
        }

        private void SetLogLeds(SmartTextBoxBase a)
        {
            foreach (PSOutputItem o in _Outputs)
            {
                o.SetLogColor(SITB_DOutLog.Value, _Updating);
            }
        }

        private void SetTypeCombos(SmartTextBoxBase a)
        {
            foreach (PSOutputItem o in _Outputs)
            {
                o.SetTypeCombo(SITB_DOutType.Value, _Updating);
            }
        }

        private void SetBiDirCombos(SmartTextBoxBase a)
        {
            _SettingBiDirByValue = true;
            foreach (PSOutputItem o in _Outputs)
            {
                o.SetBiDirCombo(SITB_BiDirConfig.Value, _Updating);
            }
            _SettingBiDirByValue = false;
        }

        private void ComboBox_BiDirSelectionChanged(object sender, SelectionChangedEventArgs e, PSOutputItem item)
        {
            // The combo is marked as edited first. The bit toggle then keeps BiDirConfig in step
            // with the new selection, so bit 2 on a value of 0 gives 4.
            ComboBox_SelectionChanged(sender, e);

            if (!_SettingBiDirByValue)
            {
                SITB_BiDirConfig.Value ^= (1 << item.BiDirBit);
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((ComboBox)sender).Foreground = Commons.CLR_Blue;
            DataChanged = true;
        }

        #endregion
    }
}
