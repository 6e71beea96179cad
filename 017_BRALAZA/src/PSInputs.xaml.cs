/*
 * Builds the discrete-inputs tab from 8 opto-isolated items and 12 bidirectional items, and keeps
 * them in step with four integer boxes holding the raw DInPort, DInLog, DInFilt and BiDirConfig
 * masks. Changes flow both ways: editing a box repaints the LEDs or combos through
 * DataChangedEvent, and clicking an LED or changing a combo toggles a bit in the box. _Updating
 * marks changes that come from the device so they are shown as clean, and _SettingBiDirByValue
 * stops combo handlers from toggling bits back while the combos are being set from the box.
 * DataChanged records edits not yet applied.
 */
using ConfigurationLib.Centrali;
using ConfigurationLib.Discrete;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using StatusesLib;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BRALAZA
{
    public partial class PSInputs : StyledUserControl
    {
        public const string DInStr = "Discrete Inputs";
        internal bool DataChanged { get; private set; } = false;
        internal string Axis { get; set; }

        /// <summary>
        /// True only inside UpdateParameters; it is passed on as setClean so values read from the
        /// device aren't marked as modified.
        /// </summary>
        private bool _Updating = false;
        /// <summary>
        /// True while SetBiDirCombos runs, so that a combo's SelectionChanged doesn't write back
        /// into SITB_BiDirConfig.
        /// </summary>
        private bool _SettingBiDirByValue = false;

        private readonly List<PSInputItem> _Inputs = new List<PSInputItem>();
        private readonly List<string> _InputHWInfos = new List<string>() { "J7, pin 1", "J7, pin 2", "J7, pin 3", "J7, pin 4", "J7, pin 10", "J7, pin 11", "J7, pin 12", "J7, pin 13" };

        public PSInputs()
        {
            InitializeComponent();

            // The port box is disabled in XAML and filled by the parent's status updates, so
            // repainting the port LEDs never sets DataChanged.
            SITB_DInPort.DataChangedEvent += _ => SetPortLeds(_Inputs, SITB_DInPort.Value);
            SITB_DInLog.DataChangedEvent += _ => SetLogLeds(_Inputs, SITB_DInLog.Value);
            SITB_DInFilt.DataChangedEvent += _ => DataChanged = true;
            SITB_BiDirConfig.DataChangedEvent += SetBiDirCombos;

            CreateInputs();
        }

        private void CreateInputs()
        {
            // Items 0–7 are the opto-isolated inputs with no direction bit; i % 8 is 0 only for
            // item 0, so only item 0 shows the row labels.
            for (int i = 0; i < 8; i++)
            {
                PSInputItem newItem = new PSInputItem(i, -1, _InputHWInfos[i]);
                if (i % 8 == 0)
                {
                    newItem.LabelsVisible = true;
                    // HasBiDir is false for these items, so the Dir label is collapsed.
                    newItem.TBLOCK_Dir.Visibility = newItem.HasBiDir ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                    newItem.LabelsVisible = false;

                newItem.OnLogicLedClick += OnLogicLedClick;
                WP_OptIso.Children.Add(newItem);
                _Inputs.Add(newItem);
            }
            // Items 8–19 are the 12 bidirectional lines. InputNum continues from 8 while BiDirBit
            // restarts at 0, so item 8 uses DInLog bit 8 and BiDirConfig bit 0. Its hardware text
            // is PSIOs.BiDirHWInfos[0]. Items 8 and 16 show the labels.
            for (int i = 8; i < 20; i++)
            {
                PSInputItem newItem = new PSInputItem(i, i - 8, PSIOs.BiDirHWInfos[i - 8]);
                if ((i - 8) % 8 == 0)
                {
                    newItem.LabelsVisible = true;
                    newItem.TBLOCK_Dir.Visibility = newItem.HasBiDir ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                    newItem.LabelsVisible = false;
                newItem.OnLogicLedClick += OnLogicLedClick;
                // newItem is declared inside the loop, so each lambda captures its own item.
                newItem.CBOX_BiDir.SelectionChanged += (s, e) => ComboBox_BiDirSelectionChanged(s, newItem);
                WP_BiDir.Children.Add(newItem);
                _Inputs.Add(newItem);
            }
        }

        internal void UpdateParameters(IOsParams ip)
        {
            // Change events raised while the flag is set repaint the LEDs and combos as clean;
            // ClearDataChanged afterwards resets the DataChanged flag and any colours that those
            // handlers set.
            _Updating = true;

            SITB_DInLog.Value = ip.DInLog;
            SITB_DInFilt.Value = ip.DInFilt;
            foreach (var inputItem in _Inputs)
                inputItem.RefreshData(ip);

            _Updating = false;
            ClearDataChanged();
        }

        /// <summary>
        /// Fills only DInLog and DInFilt; DInPort is read-only state and the parent fills
        /// BiDirConfig.
        /// </summary>
        internal void FillParamsForApplyAll(IOsParams ip)
        {
            ip.DInLog = SITB_DInLog.Value;
            ip.DInFilt = SITB_DInFilt.Value;
        }
    
        internal void ClearDataChanged()
        {
            SITB_DInLog.SetNormalForeground();
            SITB_DInFilt.SetNormalForeground();
            SITB_BiDirConfig.SetNormalForeground();

            foreach (var inputItem in _Inputs)
                inputItem.SetNotModified();
            DataChanged = false;
        }

        private void OnLogicLedClick(PSInputItem input)
        {
            // XOR flips one bit; with InputNum 3 and DInLog 0 the result is 8, and a second click
            // gives 0 again.
            SITB_DInLog.Value ^= (1 << input.InputNum);
        }

        private void SetPortLeds(List<PSInputItem> inputs, int val)
        {
            for (int i = 0; i < inputs.Count; i++)
                inputs[i].SetPortColor(val);
        }

        private void SetLogLeds(List<PSInputItem> inputs, int val)
        {
            for (int i = 0; i < inputs.Count; i++)
                inputs[i].SetLogColor(val, _Updating);
            // Set even while _Updating is true; UpdateParameters clears it afterwards.
            DataChanged = true;
        }

        private void SetBiDirCombos(SmartTextBoxBase _)
        {
            _SettingBiDirByValue = true;
            foreach (var input in _Inputs)
                input.SetBiDirCombo(SITB_BiDirConfig.Value, _Updating);
            _SettingBiDirByValue = false;
        }

        private void ComboBox_BiDirSelectionChanged(object sender, PSInputItem item)
        {
            ((ComboBox)sender).Foreground = Commons.CLR_Blue;
            DataChanged = true;
            // On a user change this flips the item's bit in the box, which through SetBiDirCombos
            // reselects every combo from the new value with the guard set.
            if(_SettingBiDirByValue == false)
                SITB_BiDirConfig.Value ^= (1 << item.BiDirBit);
        }
    }
}
