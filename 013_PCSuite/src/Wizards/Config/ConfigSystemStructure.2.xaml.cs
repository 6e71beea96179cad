/*
 * Drives the first page of the configuration wizard, where a choice of controller, amplifier,
 * motor type and load motion is narrowed down step by step. Picking a controller shows one
 * amplifier combo. That combo's handler, through PrepareAmplifierSelection, shows one motor-type
 * combo, and that combo's handler turns the chosen index into the motor flags and calls
 * RefreshGearCombo to show one of four gear combos. Other wizard pages read the result through the
 * read-only properties. Every combo or text change also rechecks page completeness and raises
 * RefreshRequiredEvent. Saving, loading, clearing and reporting go through the shared
 * WizardPageHelper, keyed by PageXmlNode.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml;
using PCSuiteControls;
using SyvaZo.Services;

namespace PCSuite.Wizards.Config
{
    public partial class ConfigSystemStructure : IWizardPage
    {
        /// <summary>
        /// Raised after any combo or text change, a brake checkbox click, or ClearControls. It is a
        /// plain public field, so it is null until something assigns it, and every call site checks
        /// for null before invoking it.
        /// </summary>
        public Action RefreshRequiredEvent;

        /// <summary>
        /// InitializeComponent has to run first so the named controls exist. Everything below the
        /// controller combo then starts collapsed.
        /// </summary>
        public ConfigSystemStructure()
        {
            InitializeComponent();
            CollapseVariableControls(true);

            // Every ComboBox and TextBox under SP_Main, the controller and motor-type combos
            // included, gets the generic completeness handler. This is on top of any specific
            // selection handler that combo already has.
            foreach (ComboBox combo in _WizardPageHelper.FindVisualChildren<ComboBox>(SP_Main))
            {
                combo.SelectionChanged += CBOX_AnySelectionChanged;
                combo.GotFocus += ControlOnGotFocus;
            }
            foreach (TextBox tb in _WizardPageHelper.FindVisualChildren<TextBox>(SP_Main))
            {
                tb.TextChanged += TBOX_AnyOnTextChanged;
                tb.GotFocus += ControlOnGotFocus;
            }
            // Without this reset MotorTypeIdx would read 0, the int default, and look like a
            // selected first motor type instead of -1.
            SetDefaultMotorParamsValues();
        }

        #region UI Read-Only Properties

        /// <summary>
        /// Index 0 is handled as the Centrali controller and 1 as the AG300 controller. -1 means
        /// nothing is selected.
        /// </summary>
        public int ControllerType
        {
            get { return CBOX_ControllerType.SelectedIndex; }
        }

        /// <summary>
        /// Uses the text shown for the selected item, so the combo items must be ComboBoxItem
        /// instances.
        /// </summary>
        public string ControllerTypeStr
        {
            get
            {
                return ControllerType == -1
                    ? ""
                    : ((ComboBoxItem)CBOX_ControllerType.SelectedItem).Content.ToString();
            }
        }

        /// <summary>
        /// Set in PrepareAmplifierSelection. It is true when item 2 of the Centrali amplifier combo
        /// or item 3 of the AG300 amplifier combo is chosen.
        /// </summary>
        public bool IsExternalPDAmplifier { get; private set; }

        /// <summary>
        /// Reads whichever amplifier combo belongs to the current controller. For example,
        /// controller 1 with AG300 item 2 selected gives 2. With no controller, or any controller
        /// index other than 0 or 1, the result is -1.
        /// </summary>
        public int AmplifierType
        {
            get
            {
                if (ControllerType == 0) 
                    return CBOX_AmplifierTypeForCentrali.SelectedIndex;
                if (ControllerType == 1) 
                    return CBOX_AmplifierTypeForAG300.SelectedIndex;
                return -1;
            }
        }

        /// <summary>
        /// Follows the same controller-to-combo mapping as AmplifierType and returns "" whenever
        /// that gives -1.
        /// </summary>
        public string AmplifierTypeStr
        {
            get
            {
                if (ControllerType == 0)
                    return AmplifierType == -1
                               ? ""
                               : ((ComboBoxItem) CBOX_AmplifierTypeForCentrali.SelectedItem).Content.ToString();
                if (ControllerType == 1)
                    return AmplifierType == -1
                               ? ""
                               : ((ComboBoxItem)CBOX_AmplifierTypeForAG300.SelectedItem).Content.ToString();
                return "";
            }
        }

        /// <summary>
        /// The motor type selected (can be -1 if neither type of motor was selected)
        /// </summary>
        public int MotorTypeIdx { get; private set; }

        /// <summary>
        /// The motor type selected - human readable (not valid for DB use)
        /// </summary>
        public string MotorTypeStr { get; private set; }

        /// <summary>
        /// The motor type selected - to be used when loading from the Motors DB
        /// </summary>
        public string MotorTypeStrForDB { get; private set; }

        /// <summary>
        /// True if a rotary motor is selected
        /// </summary>
        public bool IsMotorRotary { get; private set; }

        /// <summary>
        /// True if rotary brushless motor selected
        /// </summary>
        public bool IsMotorRotaryBrushless { get; private set; }

        /// <summary>
        /// True if rotary stepper motor selected
        /// </summary>
        public bool IsMotorRotaryStepper { get; private set; }

        /// <summary>
        /// True if stepper motor in open-loop mode is selected
        /// </summary>
        public bool IsMotorRotaryStepperOL { get; private set; }

        /// <summary>
        /// True if commutated linear motor is selected
        /// </summary>
        public bool IsMotorLinearBrushless { get; private set; }

        /// <summary>
        /// True if last motor selection needs resistance inductance parameters
        /// </summary>
        public bool IsNeedResistInduct { get; private set; }

        /// <summary>
        /// The selected load motion - can be -1 if nothing selected
        /// </summary>
        public int LoadMotion
        {
            // RefreshGearCombo only maps the values 0 and 1 to a gear combo.
            get { return CBOX_LoadMotion.SelectedIndex; }
        }

        /// <summary>
        /// The selected load motion type - empty string if nothing selected
        /// </summary>
        public string LoadMotionStr
        {
            get
            {
                return LoadMotion == -1
                    ? ""
                    : ((ComboBoxItem)CBOX_LoadMotion.SelectedItem).Content.ToString();
            }
        }

        /// <summary>
        /// The selected feedback location - can be -1 if nothing selected
        /// </summary>
        public int FeedbackLocation
        {
            get { return CBOX_FeedbackLocation.SelectedIndex; }
        }

        /// <summary>
        /// The gear-type string formatted for writing a report
        /// </summary>
        public string GearTypeStr
        {
            get
            {
                // RefreshGearCombo shows at most one gear combo, so the first visible combo with a
                // selection gives the text. Hidden or unselected combos give "".
                if (CBOX_GearTypeRR.Visibility == System.Windows.Visibility.Visible && CBOX_GearTypeRR.SelectedIndex >= 0)
                    return ((ComboBoxItem) CBOX_GearTypeRR.SelectedItem).Content.ToString();
                if (CBOX_GearTypeRL.Visibility == System.Windows.Visibility.Visible && CBOX_GearTypeRL.SelectedIndex >= 0)
                    return ((ComboBoxItem) CBOX_GearTypeRL.SelectedItem).Content.ToString();
                if (CBOX_GearTypeLL.Visibility == System.Windows.Visibility.Visible && CBOX_GearTypeLL.SelectedIndex >= 0)
                    return ((ComboBoxItem) CBOX_GearTypeLL.SelectedItem).Content.ToString();
                if (CBOX_GearTypeLR.Visibility == System.Windows.Visibility.Visible && CBOX_GearTypeLR.SelectedIndex >= 0)
                    return ((ComboBoxItem) CBOX_GearTypeLR.SelectedItem).Content.ToString();

                return "";
            }
        }

        /// <summary>
        /// True if No Gear is selected
        /// </summary>
        public bool IsNoGear
        {
            get
            {
                // Only the RR and LL combos are checked, with their item 0 counted as no gear. A
                // selection in RL or LR always gives false here.
                return (CBOX_GearTypeRR.Visibility == System.Windows.Visibility.Visible && CBOX_GearTypeRR.SelectedIndex == 0) ||
                       (CBOX_GearTypeLL.Visibility == System.Windows.Visibility.Visible && CBOX_GearTypeLL.SelectedIndex == 0);
            }
        }

        #endregion


        #region IWizardPage Implementation

        /// <summary>
        /// Does the visual-tree search, clearing, XML read and write, reports and completeness
        /// checks for this page.
        /// </summary>
        private readonly WizardPageHelper _WizardPageHelper = new WizardPageHelper();

        public int PageIndex { get; set; }

        public HelpFrame HelpFrame { get; set; }
        /// <summary>
        /// Uses the runtime class name, "ConfigSystemStructure". Renaming the class changes the
        /// element that WriteToXML writes and that ReadFromXML looks for.
        /// </summary>
        public string PageXmlNode { get { return GetType().Name; } }

        /// <summary>
        /// Motor state is reset before the controls are cleared. Listeners are notified last, after
        /// both steps are done.
        /// </summary>
        public void ClearControls()
        {
            SetDefaultMotorParamsValues();
            _WizardPageHelper.CleanAllControls(SP_Main, PageIndex);
            if (RefreshRequiredEvent != null)
                RefreshRequiredEvent();
        }

        public void WriteToXML(XmlTextWriter writer)
        {
            _WizardPageHelper.WritePageToXml(writer, SP_Main, PageXmlNode);
        }

        public void ReadFromXML(XmlHandler reader, string xmlRoot)
        {
            // If xmlRoot is "Root", the lookup path is "Root/ConfigSystemStructure".
            XmlNodeList lst = reader.GetXmlNodeByName(xmlRoot + @"/" + PageXmlNode);
            // With no matching node, or more than one, the page keeps its current values and
            // completeness is not rechecked.
            if (lst.Count != 1) return;

            _WizardPageHelper.ReadPageFromXml(lst[0], SP_Main);
            // Completeness is recomputed after loading so the wizard reflects the restored values.
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        public void WriteReport(StreamWriter writer)
        {
            _WizardPageHelper.WriteReport(writer, SP_Main, PageXmlNode);
        }

        #endregion


        #region ToolTips

        /// <summary>
        /// Drops everything up to and including the first underscore. "CBOX_LoadMotion" shows
        /// "LoadMotion: NA", and "CBOX_MotorType_Ci_CiA" shows "MotorType_Ci_CiA: NA". A name with
        /// no underscore is used whole. HelpFrame must be assigned before any control can get
        /// focus.
        /// </summary>
        private void ControlOnGotFocus(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            string t = ((System.Windows.FrameworkElement) sender).Name;
            int idx = t.IndexOf("_");
            if (idx >= 0) t = t.Substring(idx + 1);
            HelpFrame.SetContent(t + ": NA");
        }

        #endregion


        #region Controls Events

        /// <summary>
        /// Shared by every combo. It runs alongside any specific selection handler the combo has.
        /// </summary>
        private void CBOX_AnySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
            if (RefreshRequiredEvent != null)
                RefreshRequiredEvent();
        }

        private void TBOX_AnyOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
            if (RefreshRequiredEvent != null)
                RefreshRequiredEvent();
        }

        /// <summary>
        /// The constructor only hooks combos and text boxes, so this handler gives the brake
        /// checkbox the same completeness check and refresh.
        /// </summary>
        private void CHECKB_HasStaticBrake_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
            if (RefreshRequiredEvent != null)
                RefreshRequiredEvent();
        }

        #endregion


        #region Controller Fields Treatment

        /// <summary>
        /// With no controller, everything below is collapsed, the amplifier row included. Otherwise
        /// both amplifier combos are hidden and then only the one that matches is shown.
        /// </summary>
        private void CBOX_ControllerType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ControllerType == -1)
            {
                CollapseVariableControls(true);
                return;
            }

            CBOX_AmplifierTypeForCentrali.Visibility = System.Windows.Visibility.Collapsed;
            CBOX_AmplifierTypeForAG300.Visibility = System.Windows.Visibility.Collapsed;
            SP_AmplifierType.Visibility = System.Windows.Visibility.Visible;

            // Centrali Controller
            if (ControllerType == 0) 
            {
                CBOX_AmplifierTypeForCentrali.Visibility = System.Windows.Visibility.Visible;
                // Calling the amplifier handler rebuilds the motor and gear controls from that
                // combo's current selection. Passing null works because the handler reads neither
                // argument.
                CBOX_AmplifierTypeForCentrali_OnSelectionChanged(null, null);
            }

            // AG300 Controller
            else if (ControllerType == 1)
            {
                CBOX_AmplifierTypeForAG300.Visibility = System.Windows.Visibility.Visible;
                CBOX_AmplifierTypeForAG300_OnSelectionChanged(null, null);
            }
        }


        /// <summary>
        /// For the Centrali amplifier, item 2 is the external PD choice, item 0 shows the CiA motor
        /// combo, and item 1 shows the EAoCi motor combo.
        /// </summary>
        private void CBOX_AmplifierTypeForCentrali_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns false when there is no controller, no amplifier, or an external PD
            // amplifier. The downstream controls are already collapsed at that point.
            if (!PrepareAmplifierSelection(CBOX_AmplifierTypeForCentrali.SelectedIndex == 2)) return;

            if (CBOX_AmplifierTypeForCentrali.SelectedIndex == 0)
            {
                CBOX_MotorType_Ci_CiA.Visibility = System.Windows.Visibility.Visible;
                CBOX_MotorType_Ci_CiA_OnSelectionChanged(null, null);
            }
            else if (CBOX_AmplifierTypeForCentrali.SelectedIndex == 1)
            {
                CBOX_MotorType_Ci_EAoCi.Visibility = System.Windows.Visibility.Visible;
                CBOX_MotorType_Ci_EAoCi_OnSelectionChanged(null, null);
            }
        }

        /// <summary>
        /// For the AG300 amplifier, item 3 is the external PD choice, and items 0, 1 and 2 show the
        /// AgPWM, AgLA and EACD motor combos.
        /// </summary>
        private void CBOX_AmplifierTypeForAG300_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!PrepareAmplifierSelection(CBOX_AmplifierTypeForAG300.SelectedIndex == 3)) return;

            if (CBOX_AmplifierTypeForAG300.SelectedIndex == 0)
            {
                CBOX_MotorType_Ag_AgPWM.Visibility = System.Windows.Visibility.Visible;
                CBOX_MotorType_Ag_AgPWM_OnSelectionChanged(null, null);
            }
            else if (CBOX_AmplifierTypeForAG300.SelectedIndex == 1)
            {
                CBOX_MotorType_Ag_AgLA.Visibility = System.Windows.Visibility.Visible;
                CBOX_MotorType_Ag_AgLA_OnSelectionChanged(null, null);
            }
            else if (CBOX_AmplifierTypeForAG300.SelectedIndex == 2)
            {
                CBOX_MotorType_Ag_EACD.Visibility = System.Windows.Visibility.Visible;
                CBOX_MotorType_Ag_EACD_OnSelectionChanged(null, null);
            }
        }

        #endregion

        
        #region Generic Code for Stuff That Requires Controller Selection

        /// <summary>
        /// Records the external PD flag first, so it is current even on the early return. On
        /// failure it collapses motor and gear controls but keeps the amplifier row visible, and
        /// resets motor state. On success it hides every motor-type combo so the caller can show
        /// exactly one.
        /// </summary>
        private bool PrepareAmplifierSelection(bool isExternalPD)
        {
            IsExternalPDAmplifier = isExternalPD;

            if (ControllerType == -1 || AmplifierType == -1 || isExternalPD)
            {
                CollapseVariableControls(false);
                SetDefaultMotorParamsValues();
                return false;
            }

            SP_SysStructMoreData.Visibility = System.Windows.Visibility.Visible; // Show the relevant sub-page only

            CollapseMotorTypeCombos();
            return true;
        }

        #endregion


        #region Motor Type Treatment

        #region Centrali With Closed Loop Services

        /// <summary>
        /// Items 0–3 are rotary. Item 1 is brushless, items 2 and 3 are stepper (item 2 open-loop)
        /// and item 6 is linear brushless. For example, item 3 gives rotary and stepper but not
        /// open-loop.
        /// </summary>
        private void CBOX_MotorType_Ci_CiA_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MotorTypeIdx = CBOX_MotorType_Ci_CiA.SelectedIndex;
            if (MotorTypeIdx == -1)
            {
                SetDefaultMotorParamsValues();
                return;
            }

            MotorTypeStr = ((ComboBoxItem)CBOX_MotorType_Ci_CiA.SelectedItem).Content.ToString();
            // Both stepper items share the DB key "Rotary; Stepper", so both look up the same
            // motors. Every other item uses its shown text.
            MotorTypeStrForDB = MotorTypeIdx == 2 || MotorTypeIdx == 3 ? "Rotary; Stepper" : MotorTypeStr;
            IsMotorRotary = MotorTypeIdx >= 0 && MotorTypeIdx <= 3;
            IsMotorRotaryBrushless = MotorTypeIdx == 1;
            IsMotorRotaryStepper = MotorTypeIdx == 2 || MotorTypeIdx == 3;
            IsMotorRotaryStepperOL = MotorTypeIdx == 2;
            IsMotorLinearBrushless = MotorTypeIdx == 6;
            IsNeedResistInduct = true;
            // The gear combo depends on IsMotorRotary, so it is refreshed after every motor
            // change.
            RefreshGearCombo();
        }

        #endregion 


        #region Centrali With Closed Loop Applications

        /// <summary>
        /// Items 0 and 1 are rotary, item 1 is brushless and item 3 is linear brushless. No stepper
        /// choice exists, and resistance/inductance are not needed.
        /// </summary>
        private void CBOX_MotorType_Ci_EAoCi_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MotorTypeIdx = CBOX_MotorType_Ci_EAoCi.SelectedIndex;
            if (MotorTypeIdx == -1)
            {
                SetDefaultMotorParamsValues();
                return;
            }

            MotorTypeStr = ((ComboBoxItem)CBOX_MotorType_Ci_EAoCi.SelectedItem).Content.ToString();
            MotorTypeStrForDB = MotorTypeStr;
            IsMotorRotary = MotorTypeIdx == 0 || MotorTypeIdx == 1;
            IsMotorRotaryBrushless = MotorTypeIdx == 1;
            IsMotorRotaryStepper = false;
            IsMotorRotaryStepperOL = false;
            IsMotorLinearBrushless = MotorTypeIdx == 3;
            IsNeedResistInduct = false;
            RefreshGearCombo();
        }

        #endregion


        #region AG300 With PWM Controller

        /// <summary>
        /// Uses the same index mapping as the CiA combo, including the shared stepper DB key.
        /// </summary>
        private void CBOX_MotorType_Ag_AgPWM_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MotorTypeIdx = CBOX_MotorType_Ag_AgPWM.SelectedIndex;
            if (MotorTypeIdx == -1)
            {
                SetDefaultMotorParamsValues();
                return;
            }

            MotorTypeStr = ((ComboBoxItem)CBOX_MotorType_Ag_AgPWM.SelectedItem).Content.ToString();
            MotorTypeStrForDB = MotorTypeIdx == 2 || MotorTypeIdx == 3 ? "Rotary; Stepper" : MotorTypeStr;
            IsMotorRotary = MotorTypeIdx >= 0 && MotorTypeIdx <= 3;
            IsMotorRotaryBrushless = MotorTypeIdx == 1;
            IsMotorRotaryStepper = MotorTypeIdx == 2 || MotorTypeIdx == 3;
            IsMotorRotaryStepperOL = MotorTypeIdx == 2;
            IsMotorLinearBrushless = MotorTypeIdx == 6;
            IsNeedResistInduct = true;
            RefreshGearCombo();
        }

        #endregion


        #region AG300 With Linear Controller

        /// <summary>
        /// Only item 0 is rotary, and every other motor flag is false. Resistance/inductance are
        /// still needed.
        /// </summary>
        private void CBOX_MotorType_Ag_AgLA_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MotorTypeIdx = CBOX_MotorType_Ag_AgLA.SelectedIndex;
            if (MotorTypeIdx == -1)
            {
                SetDefaultMotorParamsValues();
                return;
            }

            MotorTypeStr = ((ComboBoxItem)CBOX_MotorType_Ag_AgLA.SelectedItem).Content.ToString();
            MotorTypeStrForDB = MotorTypeStr;
            IsMotorRotary = MotorTypeIdx == 0;
            IsMotorRotaryBrushless = false;
            IsMotorRotaryStepper = false;
            IsMotorRotaryStepperOL = false;
            IsMotorLinearBrushless = false;
            IsNeedResistInduct = true;
            RefreshGearCombo();
        }

        #endregion


        #region AG300 With Closed Loop Controller

        /// <summary>
        /// Uses the same index mapping as the EAoCi combo.
        /// </summary>
        private void CBOX_MotorType_Ag_EACD_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MotorTypeIdx = CBOX_MotorType_Ag_EACD.SelectedIndex;
            if (MotorTypeIdx == -1)
            {
                SetDefaultMotorParamsValues();
                return;
            }

            MotorTypeStr = ((ComboBoxItem)CBOX_MotorType_Ag_EACD.SelectedItem).Content.ToString();
            MotorTypeStrForDB = MotorTypeStr;
            IsMotorRotary = MotorTypeIdx == 0 || MotorTypeIdx == 1;
            IsMotorRotaryBrushless = MotorTypeIdx == 1;
            IsMotorRotaryStepper = false;
            IsMotorRotaryStepperOL = false;
            IsMotorLinearBrushless = MotorTypeIdx == 3;
            IsNeedResistInduct = false;
            RefreshGearCombo();
        }

        #endregion
        
        #endregion


        #region Gear/Load Treatment

        /// <summary>
        /// The gear combo depends on load motion as well as motor type.
        /// </summary>
        private void CBOX_LoadMotion_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshGearCombo();
        }

        /// <summary>
        /// The gear container is shown only when both a motor type and a load motion are chosen.
        /// The combo then follows motor and load: rotary with load 0 shows RR, rotary with 1 shows
        /// RL, non-rotary with 1 shows LL, and non-rotary with 0 shows LR.
        /// </summary>
        private void RefreshGearCombo()
        {
            CollapseGearCombos();

            SP_GearType.Visibility = MotorTypeIdx == -1 || LoadMotion == -1
                ? System.Windows.Visibility.Collapsed
                : System.Windows.Visibility.Visible;
            if (IsMotorRotary && LoadMotion == 0) CBOX_GearTypeRR.Visibility = System.Windows.Visibility.Visible;
            else if (IsMotorRotary && LoadMotion == 1) CBOX_GearTypeRL.Visibility = System.Windows.Visibility.Visible;
            else if (!IsMotorRotary && LoadMotion == 1) CBOX_GearTypeLL.Visibility = System.Windows.Visibility.Visible;
            else if (!IsMotorRotary && LoadMotion == 0) CBOX_GearTypeLR.Visibility = System.Windows.Visibility.Visible;
        }

        #endregion 


        #region Misc. Generic Controls Manipulation Functions

        /// <summary>
        /// IsNeedResistInduct is not touched here and keeps the value set by the last motor
        /// handler.
        /// </summary>
        private void SetDefaultMotorParamsValues()
        {
            MotorTypeIdx = -1;
            MotorTypeStr = "";
            MotorTypeStrForDB = "";
            IsMotorRotary = false;
            IsMotorRotaryBrushless = false;
            IsMotorRotaryStepper = false;
            IsMotorRotaryStepperOL = false;
            IsMotorLinearBrushless = false;
        }

        /// <summary>
        /// Passing true (on construction or when no controller is chosen) also hides the amplifier
        /// row. PrepareAmplifierSelection passes false so the amplifier combo stays usable.
        /// </summary>
        private void CollapseVariableControls(bool collapseAmplifier)
        {
            if (collapseAmplifier)
            {
                SP_AmplifierType.Visibility = System.Windows.Visibility.Collapsed;
                CBOX_AmplifierTypeForCentrali.Visibility = System.Windows.Visibility.Collapsed;
                CBOX_AmplifierTypeForAG300.Visibility = System.Windows.Visibility.Collapsed;
            }

            SP_SysStructMoreData.Visibility = System.Windows.Visibility.Collapsed;

            CollapseMotorTypeCombos();

            SP_GearType.Visibility = System.Windows.Visibility.Collapsed;
            
            CollapseGearCombos();
        }

        private void CollapseMotorTypeCombos()
        {
            CBOX_MotorType_Ci_EAoCi.Visibility = System.Windows.Visibility.Collapsed;
            CBOX_MotorType_Ci_CiA.Visibility = System.Windows.Visibility.Collapsed;
            CBOX_MotorType_Ag_AgPWM.Visibility = System.Windows.Visibility.Collapsed;
            CBOX_MotorType_Ag_AgLA.Visibility = System.Windows.Visibility.Collapsed;
            CBOX_MotorType_Ag_EACD.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void CollapseGearCombos()
        {
            CBOX_GearTypeRR.Visibility = System.Windows.Visibility.Collapsed;
            CBOX_GearTypeRL.Visibility = System.Windows.Visibility.Collapsed;
            CBOX_GearTypeLL.Visibility = System.Windows.Visibility.Collapsed;
            CBOX_GearTypeLR.Visibility = System.Windows.Visibility.Collapsed;
        }

        #endregion
    }
}
