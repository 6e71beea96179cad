/*
 * A WPF wizard page collects feedback and limit-switch settings. It shows or collapses panels
 * according to the motor, feedback location and controller type read from SystemStructure, and the
 * controller part number read from ControllerAmplifier. Assigning those two properties subscribes
 * the page to their refresh events, and both must be set before any refresh or ReadFromXML,
 * because those paths read them. Each layout pass starts from CollapseVariableControls.
 * Completeness is reported through WizardPageHelper, either by scanning SP_Main or by raising
 * PageCompletenessChangedEvent directly.
 */
using SyvaZo.Services;
using EventContent;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using UtilitiesLib;

namespace PCSuite.Wizards.Config
{
    public partial class ConfigFeedbackLimits : IWizardPage
    {
        /// <summary>
        /// Only this page reads the value. The setter subscribes Refresh to the assigned object's
        /// event, so assigning null throws a NullReferenceException.
        /// </summary>
        public ConfigSystemStructure SystemStructure
        {
            private get => _SystemStructure;
            set
            {
                _SystemStructure = value;
                _SystemStructure.RefreshRequiredEvent += Refresh;
            }
        }
        /// <summary>
        /// The setter subscribes RefreshControllerAmplifier, which only rebuilds the port combos
        /// and the controller label.
        /// </summary>
        public ConfigControllerAmplifier ControllerAmplifier
        {
            private get => _ControllerAmplifier;
            set
            {
                _ControllerAmplifier = value;
                _ControllerAmplifier.RefreshRequiredEvent += RefreshControllerAmplifier;
            }
        }
        private ConfigSystemStructure _SystemStructure;
        private ConfigControllerAmplifier _ControllerAmplifier;

        private readonly WizardPageHelper _WizardPageHelper = new WizardPageHelper();

        public int PageIndex { get; set; }

        public HelpFrame HelpFrame { get; set; }
        /// <summary>
        /// The runtime type name is used, so the XML and report node is "ConfigFeedbackLimits" for
        /// this class.
        /// </summary>
        public string PageXmlNode => GetType().Name;

        /// <summary>
        /// These hold the last port selections for the two Centrali combos, so a selection survives
        /// their clear-and-refill. Both start at 0, so the first fill selects "A".
        /// </summary>
        private int _PrevSelectedRLSIdx, _PrevSelectedFLSIdx;

        public ConfigFeedbackLimits()
        {
            InitializeComponent();

            // Nothing variable is shown until the first Refresh decides the layout.
            CollapseVariableControls();

            // Only controls under SP_Main at construction time are hooked, and any edit to them
            // rechecks completeness.
            foreach (ComboBox cb in _WizardPageHelper.FindVisualChildren<ComboBox>(SP_Main))
            {
                cb.SelectionChanged += CBOX_AnySelectionChanged;
                cb.GotFocus += ControlOnGotFocus;
            }

            foreach (TextBox tb in _WizardPageHelper.FindVisualChildren<TextBox>(SP_Main))
            {
                tb.TextChanged += TBOX_AnyOnTextChanged;
                tb.GotFocus += ControlOnGotFocus;
            }
        }

        public void ClearControls()
        {
            _WizardPageHelper.CleanAllControls(SP_Main, PageIndex);
        }

        public void WriteToXML(XmlTextWriter writer)
        {
            _WizardPageHelper.WritePageToXml(writer, SP_Main, PageXmlNode);
        }

        public void ReadFromXML(XmlHandler reader, string xmlRoot)
        {
            var rootNode = reader.GetXmlNodeByName(xmlRoot + "/" + PageXmlNode);
            // Zero or several matching nodes leave the page unchanged.
            if (rootNode.Count != 1)
                return;

            _WizardPageHelper.ReadPageFromXml(rootNode[0], SP_Main);
            // With null sender and args, these handlers re-apply limit-switch panel visibility
            // from the restored check boxes and recheck completeness, which needs SystemStructure.
            CHECKB_SysIncludesRLS_OnClick(null, null);
            CHECKB_SysIncludesFLS_OnClick(null, null);

            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        public void WriteReport(StreamWriter writer)
        {
            _WizardPageHelper.WriteReport(writer, SP_Main, PageXmlNode);
        }

        private void ControlOnGotFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            var element = (FrameworkElement)sender;
            var name = element.Name;
            // Only the text before the first underscore is dropped. For example,
            // "CBOX_RLS_InputFromPort_Centrali" gives "RLS_InputFromPort_Centrali: NA". A name
            // without an underscore is used whole.
            var underlinePos = name.IndexOf('_');
            if (underlinePos >= 0)
                name = name.Substring(underlinePos + 1);

            HelpFrame.SetContent(name + ": NA");
        }

        private void Refresh()
        {
            // Later steps only set panels Visible, so everything is collapsed first to clear the
            // previous layout.
            CollapseVariableControls();

            LBL_ControllerType.Content = string.Format("(for {0}, {1})",
                SystemStructure.ControllerTypeStr == "" ? "Missing Controller data" : SystemStructure.ControllerTypeStr,
                ControllerAmplifier.ControllerPN == "" ? $"Missing Master unit P/N " : ControllerAmplifier.ControllerPN);

            // When either limit switch is checked, the early returns below are skipped, so the
            // switch panels are laid out and completeness comes from the controls instead of being
            // forced.
            var skipFeedback = CHECKB_SysIncludesRLS.IsChecked == true || CHECKB_SysIncludesFLS.IsChecked == true;

            // no motor is connected ?
            if (SystemStructure.MotorTypeIdx == -1 && !SystemStructure.IsExternalPDAmplifier)
            {
                if (!skipFeedback)
                {
                    // With no motor and no external amplifier, the page is reported incomplete and
                    // no feedback panels are shown.
                    WizardPageHelper.PageCompletenessChangedEvent?.Invoke(PageIndex, false);
                    return;
                }
            }
            // step motor, OL drive?
            else if (SystemStructure.IsMotorRotaryStepperOL)
            {
                TBLOCK_NoFeedbackOL.Visibility = Visibility.Visible;
                if (!skipFeedback)
                {
                    // An open-loop stepper needs no feedback input, so the page counts as
                    // complete.
                    WizardPageHelper.PageCompletenessChangedEvent?.Invoke(PageIndex, true);
                    return;
                }
            }
            else
            {
                SP_EncoderType.Visibility = Visibility.Visible;

                // An external amplifier shows only the encoder type panel, without the sub-type
                // and location panels.
                if (!SystemStructure.IsExternalPDAmplifier)
                {
                    SetEncoderTypeDiffOrSingleVisibility();
                    SetFeedbackLocationCombo();
                }
            }

            SetRLS();
            SetFLS();
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        private void RefreshControllerAmplifier()
        {
            // A value of -1 means nothing is selected, so the earlier remembered index is kept.
            if (CBOX_RLS_InputFromPort_Centrali.SelectedIndex != -1)
                _PrevSelectedRLSIdx = CBOX_RLS_InputFromPort_Centrali.SelectedIndex;

            if (CBOX_FLS_InputFromPort_Centrali.SelectedIndex != -1)
                _PrevSelectedFLSIdx = CBOX_FLS_InputFromPort_Centrali.SelectedIndex;

            CBOX_RLS_InputFromPort_Centrali.Items.Clear();
            CBOX_FLS_InputFromPort_Centrali.Items.Clear();

            LBL_ControllerType.Content = string.Format("(for {0}, {1})",
                SystemStructure.ControllerTypeStr == "" ? "Missing Controller data" : SystemStructure.ControllerTypeStr,
                ControllerAmplifier.ControllerPN == "" ? $"Missing Master unit P/N " : ControllerAmplifier.ControllerPN);

            // Ports are offered only when the part number contains "MAS01-4A", compared
            // case-sensitively. Otherwise both combos stay empty.
            if (ControllerAmplifier.ControllerPN == "" || !ControllerAmplifier.ControllerPN.Contains("MAS01-4A"))
                return;

            // This adds six letters, "A" to "F", at indices 0 to 5. A remembered index of 2
            // therefore reselects "C".
            for (var inChar = 'A'; inChar <= 'F'; inChar++)
            {
                CBOX_RLS_InputFromPort_Centrali.Items.Add(inChar.ToString());
                CBOX_FLS_InputFromPort_Centrali.Items.Add(inChar.ToString());
            }

            CBOX_RLS_InputFromPort_Centrali.SelectedIndex = _PrevSelectedRLSIdx;
            CBOX_FLS_InputFromPort_Centrali.SelectedIndex = _PrevSelectedFLSIdx;
        }

        /// <summary>
        /// FeedbackLocation 0 means on motor and 1 means on load. Any other value, or a LoadMotion
        /// other than 0 or 1, leaves the label empty and every location panel collapsed.
        /// </summary>
        private void SetFeedbackLocationCombo()
        {
            // On motor ?
            if (SystemStructure.FeedbackLocation == 0)
            {
                if (SystemStructure.IsMotorRotary)
                {
                    LBL_FeedbackType.Content = "(for On Motor; Rotary motor)";
                    SP_OnMotorRotary.Visibility = Visibility.Visible;
                }
                else
                {
                    LBL_FeedbackType.Content = "(for On Motor; Linear motor)";
                    SP_OnMotorLinear.Visibility = Visibility.Visible;
                }
                return;
            }

            // On load ?
            if (SystemStructure.FeedbackLocation == 1)
            {
                if (SystemStructure.LoadMotion == 0)
                {
                    LBL_FeedbackType.Content = "(for On Load; Rotary load motion)";
                    SP_OnLoadRotary.Visibility = Visibility.Visible;
                }
                else if (SystemStructure.LoadMotion == 1)
                {
                    LBL_FeedbackType.Content = "(for On Load; Linear load motion)";
                    SP_OnLoadLinear.Visibility = Visibility.Visible;
                }
            }
        }

        private void TBOX_AnyOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        private void CBOX_AnySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        /// <summary>
        /// Changing the encoder type also triggers CBOX_AnySelectionChanged, so completeness is
        /// rechecked as well.
        /// </summary>
        private void CBOX_EncoderType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetEncoderTypeDiffOrSingleVisibility();
        }

        private void CHECKB_SysIncludesRLS_OnClick(object sender, RoutedEventArgs e)
        {
            SetRLS();
            CheckIfPageComplete();
        }

        private void CHECKB_SysIncludesFLS_OnClick(object sender, RoutedEventArgs e)
        {
            SetFLS();
            CheckIfPageComplete();
        }

        private void CheckIfPageComplete()
        {
            // This repeats Refresh's open-loop stepper rule: with neither switch checked, the page
            // is complete without scanning controls.
            if (SystemStructure.IsMotorRotaryStepperOL)
            {
                if (CHECKB_SysIncludesRLS.IsChecked != true && CHECKB_SysIncludesFLS.IsChecked != true)
                {
                    WizardPageHelper.PageCompletenessChangedEvent?.Invoke(PageIndex, true);
                    return;
                }
            }
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        private void SetEncoderTypeDiffOrSingleVisibility()
        {
            // Index 0 shows both incremental-encoder sub-panels. Any other index, including -1,
            // collapses them.
            SP_IncEncSybType.Visibility = CBOX_EncoderType.SelectedIndex == 0 ? Visibility.Visible : Visibility.Collapsed;
            SP_IncEncDiffSing.Visibility = CBOX_EncoderType.SelectedIndex == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetRLS()
        {
            if (CHECKB_SysIncludesRLS.IsChecked == true)
            {
                // ControllerType 0 selects the Centrali panel and 1 the AG300 panel. For another
                // type neither is made visible, and the checked path leaves the other panel as it
                // was.
                if (SystemStructure.ControllerType == 0)
                    SP_Centrali_RLS.Visibility = Visibility.Visible;
                else if (SystemStructure.ControllerType == 1)
                    SP_AG300_RLS.Visibility = Visibility.Visible;
                return;
            }

            // Unchecking collapses both variants, whichever controller type is set.
            SP_Centrali_RLS.Visibility = Visibility.Collapsed;
            SP_AG300_RLS.Visibility = Visibility.Collapsed;
        }

        private void SetFLS()
        {
            if (CHECKB_SysIncludesFLS.IsChecked == true)
            {
                // This follows the same controller-type mapping as SetRLS, applied to the FLS
                // panels.
                if (SystemStructure.ControllerType == 0)
                    SP_Centrali_FLS.Visibility = Visibility.Visible;
                else if (SystemStructure.ControllerType == 1)
                    SP_AG300_FLS.Visibility = Visibility.Visible;
                return;
            }

            SP_Centrali_FLS.Visibility = Visibility.Collapsed;
            SP_AG300_FLS.Visibility = Visibility.Collapsed;
        }

        private void CollapseVariableControls()
        {
            // Both labels are cleared here too. Refresh rewrites LBL_ControllerType, and only
            // SetFeedbackLocationCombo rewrites LBL_FeedbackType.
            LBL_FeedbackType.Content = "";
            SP_EncoderType.Visibility = Visibility.Collapsed;
            SP_IncEncSybType.Visibility = Visibility.Collapsed;
            SP_IncEncDiffSing.Visibility = Visibility.Collapsed;

            SP_OnMotorRotary.Visibility = Visibility.Collapsed;
            SP_OnMotorLinear.Visibility = Visibility.Collapsed;
            SP_OnLoadRotary.Visibility = Visibility.Collapsed;
            SP_OnLoadLinear.Visibility = Visibility.Collapsed;

            TBLOCK_NoFeedbackOL.Visibility = Visibility.Collapsed;

            LBL_ControllerType.Content = "";

            SP_Centrali_RLS.Visibility = Visibility.Collapsed;
            SP_AG300_RLS.Visibility = Visibility.Collapsed;

            SP_Centrali_FLS.Visibility = Visibility.Collapsed;
            SP_AG300_FLS.Visibility = Visibility.Collapsed;
        }
    }
}
