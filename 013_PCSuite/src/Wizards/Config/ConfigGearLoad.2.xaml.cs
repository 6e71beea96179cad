/*
 * Gear and load entry page of a configuration wizard, whose visible inputs follow the settings of
 * a system-structure page. Assigning SystemStructure subscribes Refresh to that page's
 * RefreshRequiredEvent. Refresh hides every variable panel and then shows only those that match
 * the amplifier, motor type and load motion, before reporting page completeness. Text edits and
 * the inertia checkbox trigger a new completeness check. XML reading, XML writing and the report
 * are passed to the shared helper, keyed by this class's name.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using SyvaZo.Services;
using PCSuiteCommons.Commons;
using PCSuiteCommons.ObjectModel;
using PCSuiteControls;


namespace PCSuite.Wizards.Config
{
    public partial class ConfigGearLoad : IWizardPage
    {
        public int PageIndex { get; set; }
        public HelpFrame HelpFrame { get; set; }
        /// <summary>
        /// ReadFromXML looks up xmlRoot + "/" + this name, so renaming the class changes the node
        /// path used for saved data.
        /// </summary>
        public string PageXmlNode => GetType().Name;

        private readonly WizardPageHelper _WizardPageHelper = new WizardPageHelper();

        /// <summary>
        /// Panels are checked in a fixed order, and after a Refresh at most one of them is visible.
        /// The result is 0.0 when none is shown, for example for direct drive or before any Refresh
        /// has run.
        /// </summary>
        public double GearValue
        {
            get
            {
                if (DP_Gear_LL.Visibility == Visibility.Visible)
                    return SDTB_Gear_LL.Value;
                if (DP_Gear_LR.Visibility == Visibility.Visible)
                    return SDTB_Gear_LR.Value;
                if (DP_Gear_RL.Visibility == Visibility.Visible)
                    return SDTB_Gear_RL.Value;
                if (DP_Gear_RR.Visibility == Visibility.Visible)
                    return SDTB_Gear_RR.Value;
                return 0.0;
            }
        }

        private ConfigSystemStructure _SystemStructure;
        public ConfigSystemStructure SystemStructure
        {
            private get { return _SystemStructure; }
            // Refresh runs whenever the assigned structure raises RefreshRequiredEvent. Until then
            // the controls stay as the constructor left them.
            set
            {
                _SystemStructure = value;
                _SystemStructure.RefreshRequiredEvent += Refresh;
            }
        }

        public ConfigGearLoad()
        {
            InitializeComponent();

            // Handlers are attached once, and only to the TextBoxes found under SP_Main at
            // construction time.
            foreach (var textBox in _WizardPageHelper.FindVisualChildren<TextBox>(SP_Main))
            {
                textBox.TextChanged += TBOX_AnyOnTextChanged;
                textBox.GotFocus += ControlOnGotFocus;
            }
            
            // Every variable panel starts hidden; only Refresh decides which ones to show.
            CollapseVariableControls();
        }

        public void ClearControls()
        {
            _WizardPageHelper.CleanAllControls(SP_Main, PageIndex);
            CHECKB_DontKnowInertia.IsChecked = false;
        }

        public void WriteToXML(XmlTextWriter writer)
        {
            _WizardPageHelper.WritePageToXml(writer, SP_Main, PageXmlNode);
        }

        public void ReadFromXML(XmlHandler reader, string xmlRoot)
        {
            var pageXmlNodes = reader.GetXmlNodeByName(xmlRoot + "/" + PageXmlNode);
            // Zero matching nodes, or more than one, leave the controls unchanged.
            if (pageXmlNodes.Count != 1) return;

            _WizardPageHelper.ReadPageFromXml(pageXmlNodes[0], SP_Main);
            // Completeness is rechecked because the loaded values replace the current ones.
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        public void WriteReport(StreamWriter writer)
        {
            _WizardPageHelper.WriteReport(writer, SP_Main, PageXmlNode);
        }

        private void ControlOnGotFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            // For example, "TBOX_Ratio" becomes "Ratio: NA". A name without an underscore is used
            // whole.
            string name = ((Control)sender).Name;
            var underscoreIndex = name.IndexOf("_");
            if (underscoreIndex >= 0)
            {
                name = name.Substring(underscoreIndex + 1);
            }
            HelpFrame.SetContent(name + ": NA");
        }


        private void Refresh()
        {
            // Collapsing first stops panels shown for an earlier structure from staying visible.
            CollapseVariableControls();

            // With an external amplifier no fields are needed, so the page is marked complete
            // directly without checking any fields.
            if (SystemStructure.IsExternalPDAmplifier)
            {
                LBL_GearLoad.Content = "Gear/Load";
                SP_NoGearLoad.Visibility = Visibility.Visible;
                TBLOCK_NoGearLoadAmpType.Text = SystemStructure.AmplifierTypeStr;

                WizardPageHelper.PageCompletenessChangedEvent?.Invoke(PageIndex, true);
                return;
            }

            // An index of -1 means no motor type has been chosen yet, so no input panel is shown
            // and the page counts as incomplete.
            if (SystemStructure.MotorTypeIdx == -1)
            {
                LBL_GearLoad.Content = "Gear/Load";
                WizardPageHelper.PageCompletenessChangedEvent?.Invoke(PageIndex, false);
                return;
            }

            LBL_GearLoad.Content = "Gear";
            SP_GearLoad.Visibility = Visibility.Visible;

            // A negative LoadMotion leaves the gear and load sub-panels collapsed, but
            // completeness is still checked.
            if (SystemStructure.LoadMotion >= 0)
            {
                InitGear();
                InitLoad();
            }

            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }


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
            // In this case no gear panel is shown, so GearValue returns 0.0.
            if (SystemStructure.IsNoGear)
            {
                LBL_GearType.Content = "(for Direct drive: No gear)";
                return;
            }

            LBL_GearType.Content = string.Format("(for {0} motor, {1} load motion, type: {2})",
                SystemStructure.MotorTypeStr, SystemStructure.LoadMotionStr, SystemStructure.GearTypeStr);
                        
            // The first letter of the panel name is the motor type and the second is the load
            // motion. LoadMotion 0 is rotary and 1 is linear, as the labels in InitLoad show. Any
            // other LoadMotion value shows no gear panel.
            if (SystemStructure.IsMotorRotary && SystemStructure.LoadMotion == 0)
            {
                DP_Gear_RR.Visibility = Visibility.Visible;
            }
            else if (SystemStructure.IsMotorRotary && SystemStructure.LoadMotion == 1)
            {
                DP_Gear_RL.Visibility = Visibility.Visible;
            }
            else if (!SystemStructure.IsMotorRotary && SystemStructure.LoadMotion == 1)
            {
                DP_Gear_LL.Visibility = Visibility.Visible;
            }
            else if (!SystemStructure.IsMotorRotary && SystemStructure.LoadMotion == 0)
            {
                DP_Gear_LR.Visibility = Visibility.Visible;
            }
        }


        private void InitLoad()
        {
            // LoadMotion values other than 0 and 1 leave the load label empty and both load panels
            // hidden.
            switch (SystemStructure.LoadMotion)
            {
                case 0:
                    LBL_LoadMotionType.Content = "(for Rotary load motion)";
                    SP_LoadRotary.Visibility = Visibility.Visible;
                    break;
                case 1:
                    LBL_LoadMotionType.Content = "(for Linear load motion)";
                    SP_LoadLinear.Visibility = Visibility.Visible;
                    break;
            }
        }


        /// <summary>
        /// Resets everything that Refresh, InitGear and InitLoad can show or label, so each Refresh
        /// starts from the same state.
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
