/*
 * Builds the gear and load page of the configuration wizard, showing only the fields that match
 * the current system structure. Each time the shared ConfigSystemStructure raises
 * RefreshRequiredEvent, Refresh first hides every variable panel and then shows the ones that fit
 * the amplifier, motor type and load motion. Typing in any text box or clicking the inertia
 * checkbox asks WizardPageHelper to recheck completeness. Saving, loading and reporting all go
 * through the helper over SP_Main, under an XML node named after this class.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using SyvaZo.Services;
using System.Xml;
using PCSuiteControls;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;

namespace PCSuite.Wizards.Config
{
    public partial class ConfigGearLoad : StyledUserControl, IWizardPage
    {
        private readonly WizardPageHelper _WizardPageHelper = new WizardPageHelper();
        private ConfigSystemStructure _SystemStructure;

        /// <summary>
        /// Returns the value of the first visible gear box, checked in the order LL, LR, RL, RR.
        /// Before Refresh, or when there is no gear, none is visible and 0.0 is returned.
        /// </summary>
        public double GearValue
        {
            get
            {
                if (this.DP_Gear_LL.Visibility == Visibility.Visible)
                    return this.SDTB_Gear_LL.Value;
                if (this.DP_Gear_LR.Visibility == Visibility.Visible)
                    return this.SDTB_Gear_LR.Value;
                if (this.DP_Gear_RL.Visibility == Visibility.Visible)
                    return this.SDTB_Gear_RL.Value;
                if (this.DP_Gear_RR.Visibility == Visibility.Visible)
                    return this.SDTB_Gear_RR.Value;
                return 0.0;
            }
        }

        public ConfigSystemStructure SystemStructure
        {
            private get
            {
                return _SystemStructure;
            }
            // Each assignment adds Refresh to RefreshRequiredEvent, so the structure must be set
            // before that event fires, because Refresh reads it.
            set
            {
                _SystemStructure = value;
                _SystemStructure.RefreshRequiredEvent += Refresh;
            }
        }


        public ConfigGearLoad()
        {
            InitializeComponent();

            // Only text boxes already under SP_Main at this point get the change and focus
            // handlers.
            foreach (var child in _WizardPageHelper.FindVisualChildren<TextBox>(SP_Main))
            {
                child.TextChanged += TBOX_AnyOnTextChanged;
                child.GotFocus += ControlOnGotFocus;
            }

            // Starts with every variable panel hidden, so nothing structure-dependent shows until
            // the first Refresh.
            CollapseVariableControls();
        }

        public int PageIndex { get; set; }

        public HelpFrame HelpFrame { get; set; }

        /// <summary>
        /// The class name, "ConfigGearLoad", is used both as the XML element name and as the report
        /// section.
        /// </summary>
        public string PageXmlNode
        {
            get { return this.GetType().Name; }
        }

        public void ClearControls()
        {
            _WizardPageHelper.CleanAllControls(SP_Main, PageIndex);
            // The checkbox is reset here as well as the helper's cleaning of SP_Main.
            CHECKB_DontKnowInertia.IsChecked = false;
        }

        public void WriteToXML(XmlTextWriter writer)
        {
            _WizardPageHelper.WritePageToXml(writer, SP_Main, PageXmlNode);
        }

        public void ReadFromXML(XmlHandler reader, String xmlRoot)
        {
            XmlNodeList xmlPageNode = reader.GetXmlNodeByName(xmlRoot + "/" + PageXmlNode);
            // Zero or several matching nodes leave the controls as they are.
            if (xmlPageNode.Count != 1)
                return;

            _WizardPageHelper.ReadPageFromXml(xmlPageNode[0], SP_Main);
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        public void WriteReport(StreamWriter writer)
        {
            _WizardPageHelper.WriteReport(writer, SP_Main, PageXmlNode);
        }

        private void ControlOnGotFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            // Drops everything up to the first underscore, so "SDTB_Gear_RR" gives "Gear_RR: NA".
            // A name with no underscore is used whole. HelpFrame must be set before any box gets
            // focus.
            String shortLabel = ((FrameworkElement)sender).Name;
            int index = shortLabel.IndexOf("_");
            if (index >= 0)
                shortLabel = shortLabel.Substring(index + 1);
            HelpFrame.SetContent(shortLabel + ": NA");
        }

        private void Refresh()
        {
            // Collapsing first keeps panels from an earlier motor or motion choice from staying
            // visible.
            CollapseVariableControls();

            // With an external PD amplifier no gear or load data is asked for, so the page reports
            // itself complete directly.
            if (SystemStructure.IsExternalPDAmplifier)
            {
                LBL_GearLoad.Content = QualaTix.Local.GearLoadLabel;
                SP_NoGearLoad.Visibility = Visibility.Visible;
                TBLOCK_NoGearLoadAmpType.Text = SystemStructure.AmplifierTypeStr;
                if (WizardPageHelper.PageCompletenessChangedEvent != null)
                    WizardPageHelper.PageCompletenessChangedEvent.Invoke(PageIndex, true);
            }
            else
            {
                // A motor type of -1 shows no fields and marks the page incomplete.
                if (SystemStructure.MotorTypeIdx == -1)
                {
                    LBL_GearLoad.Content = QualaTix.Local.GearLoadLabel;
                    if (WizardPageHelper.PageCompletenessChangedEvent != null)
                        WizardPageHelper.PageCompletenessChangedEvent.Invoke(PageIndex, false);
                }
                else
                {
                    LBL_GearLoad.Content = QualaTix.Local.Gear;
                    SP_GearLoad.Visibility = Visibility.Visible;

                    // A negative load motion shows the gear panel without any gear or load boxes.
                    if (SystemStructure.LoadMotion >= 0)
                    {
                        InitGear();
                        InitLoad();
                    }

                    _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
                }
            }
        }


        /// <summary>
        /// Both handlers recheck completeness over the whole page, not only the changed control.
        /// </summary>
        private void TBOX_AnyOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        private void CHECKB_DontKnowInertia_OnClick(object sender, RoutedEventArgs e)
        {
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        private void InitGear()
        {
            // With no gear only the label changes and no gear box is shown, so GearValue returns
            // 0.0.
            if (SystemStructure.IsNoGear)
            {
                LBL_GearType.Content = QualaTix.Local.NoGearLabel;
            }
            else
            {
                LBL_GearType.Content = QualaTix.Local.Format(QualaTix.Local.GearTypeLabel, SystemStructure.MotorTypeStr, SystemStructure.LoadMotionStr, SystemStructure.GearTypeStr);

                // The first suffix letter is the motor (R rotary, L linear) and the second is the
                // load, with LoadMotion 0 shown as R and 1 as L. A rotary motor with LoadMotion 1
                // shows DP_Gear_RL. Any other LoadMotion value shows no box.
                if (SystemStructure.IsMotorRotary && SystemStructure.LoadMotion == 0)
                    DP_Gear_RR.Visibility = Visibility.Visible;
                else if (SystemStructure.IsMotorRotary && SystemStructure.LoadMotion == 1)
                    DP_Gear_RL.Visibility = Visibility.Visible;
                else if (!SystemStructure.IsMotorRotary && SystemStructure.LoadMotion == 1)
                    DP_Gear_LL.Visibility = Visibility.Visible;
                else if (!SystemStructure.IsMotorRotary && SystemStructure.LoadMotion == 0)
                    DP_Gear_LR.Visibility = Visibility.Visible;
            }
        }


        private void InitLoad()
        {
            // Load motion 0 shows the rotary fields and 1 shows the linear fields. Any other value
            // shows neither panel and leaves the label empty.
            switch (SystemStructure.LoadMotion)
            {
                case 0:
                    LBL_LoadMotionType.Content = QualaTix.Local.RotaryLoadMotionLabel;
                    SP_LoadRotary.Visibility = Visibility.Visible;
                    break;
                case 1:
                    LBL_LoadMotionType.Content = QualaTix.Local.LinearLoadMotionLabel;
                    SP_LoadLinear.Visibility = Visibility.Visible;
                    break;
            }
        }


        /// <summary>
        /// This only hides panels and blanks labels. Values typed into hidden boxes are kept.
        /// </summary>
        private void CollapseVariableControls()
        {
            SP_NoGearLoad.Visibility = Visibility.Collapsed;
            SP_GearLoad.Visibility = Visibility.Collapsed;

            LBL_GearType.Content = "";
            DP_Gear_RR.Visibility = Visibility.Collapsed;
            DP_Gear_RL.Visibility = Visibility.Collapsed;
            DP_Gear_LL.Visibility = Visibility.Collapsed;
            DP_Gear_LR.Visibility = Visibility.Collapsed;

            LBL_LoadMotionType.Content = "";
            SP_LoadLinear.Visibility = Visibility.Collapsed;
            SP_LoadRotary.Visibility = Visibility.Collapsed;
        }
    }
}
