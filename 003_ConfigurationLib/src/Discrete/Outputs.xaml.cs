/*
 * Runs the WPF panel for editing the discrete output parameters, keeping one OutputItem control
 * per hardware output. UpdateLayout must run first: it builds or reuses the items from the I/O
 * counts and places them in one wrap panel per output group. UpdateParameters then loads an
 * IOsParams into the bitmask text boxes and the items, and FillParamsForApplyAll writes the edited
 * values back. The bitmask boxes and the per-item combos are kept in step both ways, with flags
 * that stop one direction from echoing into the other. DataChanged records user edits and
 * ClearDataChanged resets it.
 */
using SyvaZo;
using SyvaZo.Services;
using ConfigurationLib.Centrali;
using GeneralComms;
using PCSuiteCommons;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using PCSuiteCommons.CustomControls;

namespace ConfigurationLib.Discrete
{
    /// <summary>
    /// Interaction logic for Outputs.xaml
    /// </summary>
    public partial class Outputs
    {
        public const string DOutStr = "Discrete Outputs";

        /// <summary>
        /// Counts the items were last built for; UpdateLayout compares against them so that
        /// unchanged hardware skips a rebuild.
        /// </summary>
        private NumOfIOs _nIOs;
        /// <summary>
        /// True while values are pushed from code rather than typed by the user; it is handed to
        /// the item setters and wrapped around ReInitCombos.
        /// </summary>
        private bool _Updating;
        /// <summary>
        /// Raised while the DOutType bitmask pushes into the type combos, so that
        /// ComboBox_TypeSelectionChanged does not toggle the bit back.
        /// </summary>
        private bool _SettingTypeByValue;
        private bool _SettingBiDirByValue;

        /// <summary>
        /// Set by any combo or user PWM edit, and cleared only by ClearDataChanged, which
        /// UpdateParameters also calls after loading.
        /// </summary>
        internal bool DataChanged { get; private set; }

        private List<OutputItem> SupportedOutputs
        {
            // Returns a fresh filtered list on every access, because items past the current output
            // count stay in _Outputs but are flagged unsupported.
            get { return _Outputs.Where(d => d.Supported).ToList(); }
        }

        /// <summary>
        /// Only grows; index n holds the item created for output n, so group offsets in RefreshUI
        /// index straight into it.
        /// </summary>
        private readonly List<OutputItem> _Outputs = new List<OutputItem>();

        internal Outputs()
        {
            InitializeComponent();

            // Each bitmask box pushes its value into every supported item when it changes.
            SITB_DOutPort.DataChangedEvent += SetPortLeds;
            SITB_DOutLog.DataChangedEvent += SetLogLeds;
            SITB_DOutType.DataChangedEvent += SetTypeCombos;
            SITB_BiDirConfig.DataChangedEvent += SetBiDirCombos;

            CBOX_UserPWMDiv.SelectionChanged += ComboBox_SelectionChanged;
            SDTB_UserPWM_1.DataChangedEvent += _ => DataChanged = true;
            SDTB_UserPWM_2.DataChangedEvent += _ => DataChanged = true;
        }

        internal void UpdateLayout(NumOfIOs nIOs, ProductIOsInfo hwInfo)
        {
            // A null count hides the controls and leaves the built items and _nIOs untouched.
            if (nIOs == null)
            {
                SV_Controls.Visibility = Visibility.Hidden;
                return;
            }

            SV_Controls.Visibility = Visibility.Visible;
            bool userPWMSupported = IOsParams.UserPWMSupported();
            SP_UserPWM.Visibility = userPWMSupported ? Visibility.Visible : Visibility.Collapsed;
            SP_BiDir.Visibility = nIOs.BidirIOs > 0 ? Visibility.Visible : Visibility.Collapsed;
            GBOX_FullIso.Visibility = nIOs.OutFullIso > 0 ? Visibility.Visible : Visibility.Collapsed;
            GBOX_SimpleIso.Visibility = nIOs.OutSimplIso > 0 ? Visibility.Visible : Visibility.Collapsed;
            GBOX_Digital.Visibility = nIOs.OutDigital > 0 ? Visibility.Visible : Visibility.Collapsed;
            GBOX_Diff.Visibility = nIOs.OutDiff > 0 ? Visibility.Visible : Visibility.Collapsed;
            GBOX_BiDir.Visibility = nIOs.BidirIOs > 0 ? Visibility.Visible : Visibility.Collapsed;

            if (userPWMSupported)
            {
                CBOX_UserPWMDiv.ItemsSource = UserPWMDivItems();
            }

            // Same counts as the last build, so only the hardware info is refreshed and the panels
            // keep their children.
            if (NumOfIOs.AreEqual(_nIOs, nIOs))
            {
                foreach (OutputItem item in SupportedOutputs)
                {
                    item.SetHwInfo(hwInfo);
                }
                return;
            }

            RefreshOutputs(nIOs);
            WP_FullIso.Children.Clear();
            WP_SimpleIso.Children.Clear();
            WP_Digital.Children.Clear();
            WP_Diff.Children.Clear();
            WP_BiDir.Children.Clear();

            // Groups take consecutive index ranges in the order full-isolated, simple-isolated,
            // digital, differential, bidirectional; e.g. with 4 full-isolated and 2
            // simple-isolated outputs, the digital group starts at index 6.
            RefreshUI(nIOs.OutFullIso, OutputTypes.FullIsolated, 0, WP_FullIso);
            RefreshUI(nIOs.OutSimplIso, OutputTypes.SimpleIsolated, nIOs.OutFullIso, WP_SimpleIso);
            RefreshUI(nIOs.OutDigital, OutputTypes.Digital, nIOs.OutFullIso + nIOs.OutSimplIso, WP_Digital);
            RefreshUI(nIOs.OutDiff, OutputTypes.Differential, nIOs.OutFullIso + nIOs.OutSimplIso + nIOs.OutDigital, WP_Diff);
            RefreshUI(nIOs.BidirIOs, OutputTypes.BiDirectional, nIOs.OutFullIso + nIOs.OutSimplIso + nIOs.OutDigital + nIOs.OutDiff, WP_BiDir);
            _nIOs = nIOs;

            foreach (OutputItem item in SupportedOutputs)
            {
                item.SetHwInfo(hwInfo);
            }
        }

        internal void UpdateParameters(IOsParams ip)
        {
            _Updating = true;

            if (IOsParams.UserPWMSupported())
            {
                // Stored PWM values are raw counts and are shown divided by the factor; with a
                // factor of 10, a raw 500 is shown as 50.
                double factor = UserPWMFactor();
                CBOX_UserPWMDiv.SelectedIndex = ip.UserPWMDiv;
                SDTB_UserPWM_1.Value = ip.UserPWM_1 / factor;
                SDTB_UserPWM_2.Value = ip.UserPWM_2 / factor;
            }

            SITB_DOutPort.Value = ip.DOutPort;
            SITB_DOutLog.Value = ip.DOutLog;
            SITB_DOutType.Value = ip.DOutType;

            foreach (OutputItem item in SupportedOutputs)
            {
                item.RefreshData(ip);
            }

            _Updating = false;
            ClearDataChanged();
        }

        internal void FillParamsForApplyAll(IOsParams ip)
        {
            ip.DOutPort = SITB_DOutPort.Value;
            ip.DOutLog = SITB_DOutLog.Value;
            ip.DOutType = SITB_DOutType.Value;

            if (IOsParams.UserPWMSupported())
            {
                double factor = UserPWMFactor();
                ip.UserPWMDiv = CBOX_UserPWMDiv.SelectedIndex;
                // With a factor of 10, an entry of 12.37 becomes 123.
                ip.UserPWM_1 = (int)(SDTB_UserPWM_1.Value * factor); // (int)() makes truncate instead of round
                ip.UserPWM_2 = (int)(SDTB_UserPWM_2.Value * factor); // (int)() makes truncate instead of round
            }

            foreach (OutputItem item in SupportedOutputs)
            {
                // The values are appended in SupportedOutputs order, so list position matches
                // output order.
                int mode = item.CBOX_Mode.SelectedIndex;
                int axis = item.CBOX_Axis.SelectedIndex;
                // Mode goes in the low 16 bits and the axis index in the high bits; mode 3 with
                // axis 2 gives 3 | 0x20000 = 131075.
                ip.DOutMode.Add(mode | (axis << 16));
                ip.DOutSelect.Add(item.CBOX_Select.SelectedIndex);
            }
        }

        internal List<uint> GetAllDOutModes()
        {
            // Gives one value per supported output, in the same order FillParamsForApplyAll uses.
            return SupportedOutputs.Select(o => InputsOutputsHelper.GetModeValByCombos(o.CBOX_Mode, o.CBOX_Axis)).ToList();
        }

        internal void ClearDataChanged()
        {
            // Restores the normal colours, undoing the blue that ComboBox_SelectionChanged sets on
            // edited combos.
            CBOX_UserPWMDiv.Foreground = Commons.CLR_TextBlack;
            SDTB_UserPWM_1.SetNormalForeground();
            SDTB_UserPWM_2.SetNormalForeground();
            SITB_DOutPort.SetNormalForeground();
            SITB_DOutLog.SetNormalForeground();
            SITB_DOutType.SetNormalForeground();
            SITB_BiDirConfig.SetNormalForeground();

            foreach (OutputItem item in SupportedOutputs)
            {
                item.SetNotModified();
            }

            DataChanged = false;
        }

        internal void HideUI()
        {
            SV_Controls.Visibility = Visibility.Hidden;
            TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;
            TBLOCK_WarnHW.Visibility = Visibility.Collapsed;
            // Clears the divider list; UpdateLayout refills it when the user PWM is supported.
            CBOX_UserPWMDiv.ItemsSource = null;
        }

        private void RefreshOutputs(NumOfIOs nIOs)
        {
            // Items past nIOs.Outputs that already exist are flagged unsupported and kept.
            // Existing items within range are reused and reinitialised, and new ones are created
            // up to nIOs.Outputs.
            int dOutsLeft = _Outputs.Count;
            for (int n = 0; n < DiscreteIOs.MaxIOs; n++)
            {
                if ((n >= nIOs.Outputs) && (n < dOutsLeft))
                {
                    _Outputs[n].Supported = false;
                    continue;
                }

                Visibility sinkSrcVisibility = n < nIOs.OutFullIso ? Visibility.Visible : Visibility.Collapsed;
                // Bidirectional outputs are the last BidirIOs of all outputs; with 16 outputs and
                // 4 bidirectional ones, output 12 gets bit 0 and output 15 gets bit 3, and earlier
                // outputs get negative values.
                int biDirBit = (n - nIOs.Outputs) + nIOs.BidirIOs;

                if (n < dOutsLeft)
                {
                    _Outputs[n].Supported = true;
                    _Outputs[n].BiDirBit = biDirBit;
                    _Outputs[n].CBOX_Type.Visibility = sinkSrcVisibility;
                    // The combos are reinitialised with _Updating raised, so any resulting handler
                    // calls see an update from code.
                    _Updating = true;
                    _Outputs[n].ReInitCombos();
                    _Updating = false;
                    continue;
                }

                // Reached only past the existing items; no item is created beyond the current
                // output count.
                if (n >= nIOs.Outputs)
                {
                    break;
                }

                OutputItem item = new OutputItem(n, biDirBit);
                item.CBOX_Mode.SelectionChanged += ComboBox_SelectionChanged;
                item.CBOX_Axis.SelectionChanged += ComboBox_SelectionChanged;
                item.CBOX_Select.SelectionChanged += ComboBox_SelectSelectionChanged;
                // The lambda captures this item, so the handler knows which output's bit to
                // toggle.
                item.CBOX_Type.SelectionChanged += (s, e) => ComboBox_TypeSelectionChanged(s, e, item);
                item.CBOX_BiDir.SelectionChanged += (s, e) => ComboBox_BiDirSelectionChanged(s, e, item);
                // An LED click flips this output's bit in the port bitmask.
                item.OnPortLedClick += o => SITB_DOutPort.Value ^= 1 << o.OutputNum;
                item.OnLogicLedClick += o => SITB_DOutLog.Value ^= 1 << o.OutputNum;
                item.CBOX_Type.Visibility = sinkSrcVisibility;
                _Outputs.Add(item);
            }
        }

        private void RefreshUI(int nOutputs, OutputTypes type, int offset, WrapPanel wp)
        {
            for (int n = 0; n < nOutputs; n++)
            {
                // Assumes RefreshOutputs already built at least offset + nOutputs items.
                OutputItem item = _Outputs[offset + n];
                if (!item.Supported)
                {
                    continue;
                }

                // Only the first item of each row shows the labels; with eight per row, items 0,
                // 8, 16 and so on get them.
                if (n % DiscreteIOs.MaxIOsInRow == 0)
                {
                    item.LabelsVisible = true;
                    item.TBLOCK_SinkSrc.Visibility = (type == OutputTypes.FullIsolated) ? Visibility.Visible : Visibility.Collapsed;
                    item.TBLOCK_Dir.Visibility = (type == OutputTypes.BiDirectional) ? Visibility.Visible : Visibility.Collapsed;
                    // The label wording depends on whether the connected identity reports a CI
                    // master.
                    item.TBLOCK_Axis.Text = CommAPIWrapper.IdentityContainer.IsCiMaster ? "Applied on Port:" : "Applied on Axis:";
                }
                else
                {
                    item.LabelsVisible = false;
                }

                wp.Children.Add(item);
            }
        }

        private void SetPortLeds(SmartIntTextBox sitb)
        {
            foreach (OutputItem item in SupportedOutputs)
            {
                item.SetPortColor(sitb.Value, _Updating);
            }
        }

        private void SetLogLeds(SmartIntTextBox sitb)
        {
            foreach (OutputItem item in SupportedOutputs)
            {
                item.SetLogColor(sitb.Value, _Updating);
            }
        }

        private void SetTypeCombos(SmartIntTextBox sitb)
        {
            _SettingTypeByValue = true;
            foreach (OutputItem item in SupportedOutputs)
            {
                item.SetTypeCombo(sitb.Value, _Updating);
            }
            _SettingTypeByValue = false;
        }

        private void SetBiDirCombos(SmartIntTextBox sitb)
        {
            _SettingBiDirByValue = true;
            foreach (OutputItem item in SupportedOutputs)
            {
                item.SetBiDirCombo(sitb.Value, _Updating);
            }
            _SettingBiDirByValue = false;
        }

        private void ComboBox_TypeSelectionChanged(object sender, SelectionChangedEventArgs e, OutputItem item)
        {
            ComboBox_SelectionChanged(sender, e);

            if (_SettingTypeByValue)
            {
                return;
            }

            // XOR toggles only this output's bit, leaving the other outputs' type bits unchanged.
            SITB_DOutType.Value ^= 1 << item.OutputNum;
        }

        private void ComboBox_BiDirSelectionChanged(object sender, SelectionChangedEventArgs e, OutputItem item)
        {
            ComboBox_SelectionChanged(sender, e);

            if (_SettingBiDirByValue)
            {
                return;
            }

            // Uses BiDirBit rather than OutputNum, because the BiDirConfig bits count only the
            // bidirectional outputs.
            SITB_BiDirConfig.Value ^= 1 << item.BiDirBit;
        }

        private void ComboBox_SelectSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox_SelectionChanged(sender, e);
            // The warning is shown while any supported output has a selection other than
            // the first.
            TBLOCK_WarnHW.Visibility = SupportedOutputs.Any(d => d.CBOX_Select.SelectedIndex > 0) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((ComboBox)sender).Foreground = Commons.CLR_Blue;
            DataChanged = true;
        }

        private static List<ComboBoxItem> UserPWMDivItems()
        {
            List<ComboBoxItem> items = new List<ComboBoxItem>();
            MessageData divData = CommAPIWrapper.MessagesContainer.MnemonicToData["UserPWMDiv".ToUpper()];
            // The clock is 50,000,000 for FORMA products and 80,000,000 otherwise.
            double clockMHZ = CommAPIWrapper.IdentityContainer.ProductType == (byte)ProductType.FORMA ? 50000000 : 80000000;
            double cycleMHz;
            string cycleMHzStr;

            for (int n = divData.MinValue; n <= divData.MaxValue; n++)
            {
                // The rate is clock / 2^(n+1) / 4096; at 80,000,000 with n = 0 this gives 9765.625
                // (shown as 9765.6 with N1), and with n = 10 it gives about 9.5367 (shown with
                // N4).
                cycleMHz = (clockMHZ / Math.Pow(2, n + 1)) / 4096;
                cycleMHzStr = cycleMHz >= 100 ? cycleMHz.ToString("N1") : cycleMHz >= 10 ? cycleMHz.ToString("N3") : cycleMHz.ToString("N4");
                items.Add(new ComboBoxItem { Content = $"{n} - {cycleMHzStr} Hz" });
            }

            // A trailing disabled entry is added after every divider in the MinValue to MaxValue
            // range.
            items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr, IsEnabled = false });
            return items;
        }

        private static double UserPWMFactor()
        {
            // The factor is the message's maximum plus one, divided by 100; a MaxValue of 999
            // gives 10.
            return (CommAPIWrapper.MessagesContainer.MnemonicToData["UserPWM".ToUpper()].MaxValue + 1) / 100D;
        }
    }
}
