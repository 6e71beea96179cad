/*
 * A WPF wizard page that shows controller part-number and amplifier setting panels according to
 * the controller and amplifier types held by a ConfigSystemStructure object. Assigning
 * SystemStructure subscribes Refresh to that object's RefreshRequiredEvent. Refresh collapses
 * every type-specific panel, reveals only those matching the current types, re-checks page
 * completeness and raises this page's own RefreshRequiredEvent. Edits in any combo box or text box
 * under SP_Main also re-check completeness and notify listeners, and focusing one updates the help
 * frame. Saving, loading, clearing and reporting are delegated to WizardPageHelper over SP_Main.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using SyvaZo.Services;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;

namespace PCSuite.Wizards.Config
{
    /// <summary>
    /// Interaction logic for ConfigControllerAmplifier.xaml
    /// </summary>
    public partial class ConfigControllerAmplifier : IWizardPage
    {
        //-------------------------------------------------------------------------------------
        private ConfigSystemStructure _SystemStructure;

        /// <summary>
        /// Must be assigned before the structure raises its refresh event, because Refresh reads
        /// ControllerType and AmplifierType from it. Each assignment adds Refresh as a handler on
        /// the new object, and no handler is removed from a previously assigned object.
        /// </summary>
        public ConfigSystemStructure SystemStructure
        {
            private get
            {
                return _SystemStructure;
            }
            set
            {
                _SystemStructure = value;
                _SystemStructure.RefreshRequiredEvent += Refresh;
            }
        }

        //-------------------------------------------------------------------------------------
        //Page Interface
        //-------------------------------------------------------------------------------------
        private readonly WizardPageHelper _WizardPageHelper;

        //-------------------------------------------------------------------------------------
        //Constructor
        //-------------------------------------------------------------------------------------
        public ConfigControllerAmplifier()
        {
            _WizardPageHelper = new WizardPageHelper();
            InitializeComponent();

            // Starts with all type-specific panels hidden and both type labels empty, so nothing
            // shows until Refresh runs with a known type.
            CollapseVariableControls();

            // Controls are found once here, so only controls under SP_Main at construction get the
            // change and focus handlers.
            foreach (var c in _WizardPageHelper.FindVisualChildren<ComboBox>(SP_Main))
            {
                c.SelectionChanged += CBOX_AnySelectionChanged;
                c.GotFocus += ControlOnGotFocus;
            }

            foreach (var t in _WizardPageHelper.FindVisualChildren<TextBox>(SP_Main))
            {
                t.TextChanged += TBOX_AnyOnTextChanged;
                t.GotFocus += ControlOnGotFocus;
            }
        }

        //-------------------------------------------------------------------------------------
        //Interface Function
        //-------------------------------------------------------------------------------------
        public Action RefreshRequiredEvent;

        /// <summary>
        /// Passed to every completeness check and clear, so the helper can tie this page's state to
        /// its wizard position.
        /// </summary>
        public int PageIndex { get; set; }
        public HelpFrame HelpFrame { get; set; }

        /// <summary>
        /// The class name is the XML element name and report section, so renaming the class changes
        /// the key that ReadFromXML looks up.
        /// </summary>
        public string PageXmlNode
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Listeners are notified after the reset so other pages can react to the emptied values.
        /// </summary>
        public void ClearControls()
        {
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
            var nodes = reader.GetXmlNodeByName(xmlRoot + "/" + PageXmlNode);
            // Loads only when exactly one matching node exists; with zero or several, the controls
            // stay unchanged and no completeness check runs.
            if (nodes.Count != 1) return;
            _WizardPageHelper.ReadPageFromXml(nodes[0], SP_Main);
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        public void WriteReport(StreamWriter writer)
        {
            _WizardPageHelper.WriteReport(writer, SP_Main, PageXmlNode);
        }

        //-------------------------------------------------------------------------------------
        //Help Frame Function
        //-------------------------------------------------------------------------------------
        private void ControlOnGotFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            // The help key is the control name after its first underscore, e.g.
            // "CBOX_PartNoForAG300" becomes "PartNoForAG300" and "SP_AMP_CiAmp" becomes
            // "AMP_CiAmp"; names without an underscore are used whole. HelpFrame must be set
            // before any control can take focus.
            var controlName = ((FrameworkElement)sender).Name;
            var firstUnderScore = controlName.IndexOf("_", StringComparison.InvariantCulture);
            if (firstUnderScore >= 0)
            {
                controlName = controlName.Substring(firstUnderScore + 1);
            }

            HelpFrame.SetContent(controlName + ": NA");
        }

        //-------------------------------------------------------------------------------------
        // Functions
        //-------------------------------------------------------------------------------------
        private void Refresh()
        {
            // Collapsing first keeps panels from a previous type choice from staying visible after
            // the type changes.
            CollapseVariableControls();

            // For Unknown, every panel stays collapsed. Amplifier panels are only considered
            // inside a controller case, so they appear only for Centrali or AG300.
            switch (SystemStructure.ControllerType)
            {
                case ConfigSystemStructure.ControllerTypeEnum.Centrali:
                    SP_ControllerPartNo.Visibility = Visibility.Visible;
                    LBL_ControllerType.Content = "(for " + SystemStructure.ControllerTypeStr + ")";
                    CBOX_PartNoForCentrali.Visibility = Visibility.Visible;
                    SetCentraliAmpOptions();
                    break;
                case ConfigSystemStructure.ControllerTypeEnum.AG300:
                    SP_ControllerPartNo.Visibility = Visibility.Visible;
                    LBL_ControllerType.Content = "(for " + SystemStructure.ControllerTypeStr + ")";
                    CBOX_PartNoForAG300.Visibility = Visibility.Visible;
                    SetAG300AmpOptions();
                    break;
                case ConfigSystemStructure.ControllerTypeEnum.Unknown:
                    break;
            }

            // Showing or hiding panels can change which inputs count, so completeness is checked
            // again before listeners are told.
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);

            if (RefreshRequiredEvent != null)
                RefreshRequiredEvent();
        }

        //==============
        private void SetAG300AmpOptions()
        {
            // An Unknown amplifier returns before the label is written, so the label keeps the
            // empty text set by CollapseVariableControls.
            if (SystemStructure.AmplifierType == ConfigSystemStructure.AmplifierTypeEnum.Unknown)
                return;
            LBL_AmplifierType.Content = "(for " + SystemStructure.AmplifierTypeStr + ")";
            // Only the four AG300 amplifier values reveal a panel; any other value, such as CiAmp,
            // reaches default, so the label is set but no panel appears.
            switch (SystemStructure.AmplifierType)
            {
                case ConfigSystemStructure.AmplifierTypeEnum.AG300IntPWM:
                    SP_AMP_AG300IntPWM.Visibility = Visibility.Visible;
                    break;
                case ConfigSystemStructure.AmplifierTypeEnum.AG300IntLinear:
                    SP_AMP_AG300IntLinear.Visibility = Visibility.Visible;
                    break;
                case ConfigSystemStructure.AmplifierTypeEnum.ExternalAnalog:
                    SP_AMP_ExtAnalog.Visibility = Visibility.Visible;
                    break;
                case ConfigSystemStructure.AmplifierTypeEnum.ExternalPulse:
                    SP_AMP_ExtPulse.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        private void SetCentraliAmpOptions()
        {
            if (SystemStructure.AmplifierType == ConfigSystemStructure.AmplifierTypeEnum.Unknown)
                return;
            LBL_AmplifierType.Content = "(for " + SystemStructure.AmplifierTypeStr + ")";
            switch (SystemStructure.AmplifierType)
            {
                // CiAmp shows its own panel plus the bus-voltage panel. CiExternalAndCiPd shows
                // the shared external panel plus the full-scale panel. CiExternalAndMPd shows only
                // the shared external panel.
                case ConfigSystemStructure.AmplifierTypeEnum.CiAmp:
                    SP_AMP_CiAmp.Visibility = Visibility.Visible;
                    SP_AMP_CiCiAmp_BusVolt.Visibility = Visibility.Visible;
                    break;
                case ConfigSystemStructure.AmplifierTypeEnum.CiExternalAndCiPd:
                    SP_AMP_CiExternalAndPD.Visibility = Visibility.Visible;
                    SP_AMP_CiExtAnalog_FullScale.Visibility = Visibility.Visible;
                    break;
                case ConfigSystemStructure.AmplifierTypeEnum.CiExternalAndMPd:
                    SP_AMP_CiExternalAndPD.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Any text edit re-runs the completeness check and then raises RefreshRequiredEvent so
        /// dependent pages can update.
        /// </summary>
        private void TBOX_AnyOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);

            if (RefreshRequiredEvent != null)
                RefreshRequiredEvent();
        }

        /// <summary>
        /// Same as for text boxes: any selection change re-checks completeness and notifies
        /// listeners.
        /// </summary>
        private void CBOX_AnySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);

            if (RefreshRequiredEvent != null)
                RefreshRequiredEvent();
        }

        /// <summary>
        /// Returns the text of the selected item in whichever part-number combo box is visible,
        /// trying Centrali first. The result is an empty string when neither box is visible or the
        /// visible one has no selection. The cast expects ComboBoxItem entries.
        /// </summary>
        public string ControllerPN
        {
            get
            {
                if (CBOX_PartNoForCentrali.Visibility == Visibility.Visible)
                {
                    if (CBOX_PartNoForCentrali.SelectedIndex != -1)
                        return ((ComboBoxItem)CBOX_PartNoForCentrali.SelectedItem).Content.ToString();
                    else
                        return "";
                }

                if (CBOX_PartNoForAG300.Visibility == Visibility.Visible)
                {
                    if (CBOX_PartNoForAG300.SelectedIndex != -1)
                        return ((ComboBoxItem)CBOX_PartNoForAG300.SelectedItem).Content.ToString();
                    else
                        return "";
                }

                return "";
            }
        }

        //===================================================================================
        // collapse all variable controls
        //===================================================================================
        private void CollapseVariableControls()
        {
            // Resets every panel that Refresh or the amplifier methods can reveal. A panel added
            // there must also be collapsed here, or it would stay visible after a type change.
            SP_ControllerPartNo.Visibility = Visibility.Collapsed;
            LBL_ControllerType.Content = "";
            CBOX_PartNoForCentrali.Visibility = Visibility.Collapsed;
            CBOX_PartNoForAG300.Visibility = Visibility.Collapsed;

            LBL_AmplifierType.Content = "";
            SP_AMP_AG300IntPWM.Visibility = Visibility.Collapsed;
            SP_AMP_AG300IntLinear.Visibility = Visibility.Collapsed;
            SP_AMP_ExtAnalog.Visibility = Visibility.Collapsed;
            SP_AMP_ExtPulse.Visibility = Visibility.Collapsed;
            SP_AMP_CiAmp.Visibility = Visibility.Collapsed;
            SP_AMP_CiExternalAndPD.Visibility = Visibility.Collapsed;
            SP_AMP_CiExtAnalog_FullScale.Visibility = Visibility.Collapsed;
            SP_AMP_CiCiAmp_BusVolt.Visibility = Visibility.Collapsed;
        }
    }
}
