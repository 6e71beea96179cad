/*
 * Wizard page for the required system performance, whose inputs are shown only when the configured
 * system structure needs them. Whenever the shared ConfigSystemStructure raises its refresh event,
 * Refresh either hides the input panel and reports the page complete with an explanation, or shows
 * the panel and lets WizardPageHelper judge completeness from the controls in SP_Main. Loading,
 * saving, clearing and reporting are all delegated to WizardPageHelper, with SP_Main as the scope
 * and the class name as the XML node. Any edit to a combo box or text box in SP_Main rechecks
 * completeness, and focusing one updates the help frame.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

using PCSuiteControls;
using SyvaZo.Services;
using System.Xml;
using PCSuiteCommons.CustomControls;

namespace PCSuite.Wizards.Config
{
    public partial class ConfigPerformance : UserControl, IWizardPage
    {
        /// <summary>
        /// Setting the structure subscribes Refresh to its RefreshRequiredEvent; each assignment
        /// adds one more subscription, and a previously assigned structure keeps its handler.
        /// Refresh reads this property, so it must be set before the event fires.
        /// </summary>
        public ConfigSystemStructure SystemStructure
        {
            private get { return _SystemStructure; }
            set
            {
                _SystemStructure = value;
                _SystemStructure.RefreshRequiredEvent += Refresh;
            }
        }

        private readonly WizardPageHelper _WizardPageHelper = new WizardPageHelper();
        private ConfigSystemStructure _SystemStructure;

        #region IWizardPage Implementation

        /// <summary>
        /// Variable controls start collapsed until the first Refresh. Handlers are attached only to
        /// the combo boxes and text boxes found under SP_Main at construction time.
        /// </summary>
        public ConfigPerformance()
        {
            InitializeComponent();

            CollapseVariableControls();

            foreach (ComboBox cBox in _WizardPageHelper.FindVisualChildren<ComboBox>(SP_Main))
            {
                cBox.SelectionChanged += CBOX_AnySelectionChanged;
                cBox.GotFocus += ControlOnGotFocus;
            }

            foreach (TextBox textBox in _WizardPageHelper.FindVisualChildren<TextBox>(SP_Main))
            {
                textBox.TextChanged += TBOX_AnyOnTextChanged;
                textBox.GotFocus += ControlOnGotFocus;
            }
        }

        public int PageIndex { get; set; }
        public HelpFrame HelpFrame { get; set; }

        // This data is meant to be read and written by the wizard through the IWizardPage interface.
        public string PageXmlNode { get { return GetType().Name; } }

        public void ClearControls()
        {
            _WizardPageHelper.CleanAllControls(SP_Main, PageIndex);
        }

        public void WriteToXML(XmlTextWriter writer)
        {
            _WizardPageHelper.WritePageToXml(writer, SP_Main, PageXmlNode);
        }

        /// <summary>
        /// Expects exactly one node at xmlRoot + "/ConfigPerformance"; zero or several matches
        /// leave the controls untouched. Completeness is rechecked after loading because restored
        /// values can finish the page.
        /// </summary>
        public void ReadFromXML(XmlHandler reader, string xmlRoot)
        {
            XmlNodeList xmlPage = reader.GetXmlNodeByName(xmlRoot + "/" + PageXmlNode);
            if (xmlPage.Count != 1)
                return;

            _WizardPageHelper.ReadPageFromXml(xmlPage[0], SP_Main);
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        public void WriteReport(StreamWriter writer)
        {
            _WizardPageHelper.WriteReport(writer, SP_Main, PageXmlNode);
        }

        #endregion

        /// <summary>
        /// Uses the part of the control name after its first underscore as the help key, so
        /// "TBOX_Bandwidth" shows "Bandwidth: NA"; a name with no underscore is used whole.
        /// HelpFrame must be assigned before any control can take focus.
        /// </summary>
        private void ControlOnGotFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            string controlName = ((FrameworkElement)sender).Name;
            int uIndex = controlName.IndexOf("_");
            if (uIndex >= 0)
                controlName = controlName.Substring(uIndex + 1);

            HelpFrame.SetContent(controlName + ": NA");
        }

        /// <summary>
        /// Collapsing first clears any earlier message and hides the panel, so every branch starts
        /// from a blank state. The two early-return cases report the page complete directly,
        /// because the hidden panel has nothing to fill in.
        /// </summary>
        private void Refresh()
        {
            CollapseVariableControls();
            // The open-loop stepper exemption applies only for controller type 0 or 1 combined
            // with amplifier type 0.
            if (SystemStructure.ControllerType == 0 || SystemStructure.ControllerType == 1)
            {
                if (SystemStructure.AmplifierType == 0)
                {
                    if (SystemStructure.IsMotorRotaryStepperOL)
                    {
                        TBLOCK_NoPerformance.Text = "When using Stepper motor in Open Loop there is no need to define the required system performance.";
                        // PageCompletenessChangedEvent is a static event on WizardPageHelper and
                        // is null when nothing listens, hence the check before raising it.
                        if (WizardPageHelper.PageCompletenessChangedEvent != null)
                        {
                            WizardPageHelper.PageCompletenessChangedEvent(PageIndex, true);
                        }
                        return;
                    }
                }
            }
            if (SystemStructure.IsExternalPDAmplifier) // P/D amplifier external to controller.
            {
                // in case of P/D with external amplifier - the amplifier needs to be tuned
                TBLOCK_NoPerformance.Text = "In Pulse/Direction Command mode, it is the external Pulse/Direction Drive that needs to be tuned for the required performance.";
                if (WizardPageHelper.PageCompletenessChangedEvent != null)
                {
                    WizardPageHelper.PageCompletenessChangedEvent(PageIndex, true);
                }
                return;
            }
            // Index 4 of CBOX_PerformanceBW is the only selection that reveals the
            // desired-bandwidth panel; CBOX_PerformanceBW_OnSelectionChanged applies the same rule
            // when the selection changes.
            SP_Main.Visibility = Visibility.Visible;
            SP_DesiredBW.Visibility = CBOX_PerformanceBW.SelectedIndex == 4 ? Visibility.Visible : Visibility.Collapsed;

            // Completeness is computed from the controls only on this path, where the panel is
            // visible and must be filled in.
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        private void TBOX_AnyOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        private void CBOX_AnySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        private void CBOX_PerformanceBW_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SP_DesiredBW.Visibility = CBOX_PerformanceBW.SelectedIndex == 4 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Resets the message text and wizard label and hides both panels, leaving control values
        /// as they are.
        /// </summary>
        private void CollapseVariableControls()
        {
            LBL_WizardData.Content = "";
            TBLOCK_NoPerformance.Text = "";
            SP_Main.Visibility = Visibility.Collapsed;
            SP_DesiredBW.Visibility = Visibility.Collapsed;
        }
    }
}
