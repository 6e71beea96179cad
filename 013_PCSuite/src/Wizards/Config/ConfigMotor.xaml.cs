/*
 * The motor page of the configuration wizard. Only the fields that fit the motor type chosen on
 * the system structure page are shown. A motor can be picked from a motor database (the built-in
 * ones in PCSuiteData\MotorsDB and the user's own in the wizards folder), which fills the fields;
 * the fields can be added to a user database as a new motor, and CommandCreateDB makes a new, empty
 * user database. Saving, loading and reporting go through WizardPageHelper over SP_Main.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using SyvaZo.Services;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;

namespace PCSuite.Wizards.Config
{
    public partial class ConfigMotor : StyledUserControl, IWizardPage
    {
        /// <summary>
        /// The motor databases that ship with the program.
        /// </summary>
        public const string BuiltInDBFolder = @"PCSuiteData\MotorsDB";
        /// <summary>
        /// Used both as the search pattern when the databases are read and as the extension of a
        /// new user database, so only files with it appear in the list.
        /// </summary>
        private const string DBFileExt = ".amdb";

        private readonly WizardPageHelper _WizardPageHelper = new WizardPageHelper();
        /// <summary>
        /// Kept in the same order as the items of CBOX_MotorDB: built-in databases first, then the
        /// user's, then any made by CreateNewDB, each appended to both at once. SelectedDB turns a
        /// combo index into a database through this alignment.
        /// </summary>
        private readonly List<MotorDBFileHandler> _MotorDBs = new List<MotorDBFileHandler>();
        private ConfigSystemStructure _SystemStructure;

        public ICommand CreateDBCommand { get; }

        public ConfigSystemStructure SystemStructure
        {
            private get { return _SystemStructure; }
            // Each time the system structure page raises RefreshRequiredEvent, Refresh shows the
            // fields for its current motor type.
            set
            {
                _SystemStructure = value;
                _SystemStructure.RefreshRequiredEvent += Refresh;
            }
        }

        public ConfigMotor()
        {
            InitializeComponent();
            // The command is made before it is set on the button, which then runs CreateNewDB
            // through it.
            CreateDBCommand = new CommandCreateDB(this);
            BTN_CreateDB.Command = CreateDBCommand;

            // The TextBoxes inside SP_Main are found once, here, and each one rechecks the page's
            // completeness on every change; the stepper resolution combo is not a TextBox, so it
            // gets its own handler below.
            foreach (var child in _WizardPageHelper.FindVisualChildren<TextBox>(SP_Main))
            {
                child.TextChanged += (s, e) => _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
            }
            CBOX_StepperResolution.SelectionChanged += (s, e) => _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
            // Until Refresh learns a motor type from SystemStructure, all type-specific fields
            // stay hidden and the page shows only the database lists.
            ReadMotorDBs();
            CollapseVariableControls();
        }

        public int PageIndex { get; set; }

        public HelpFrame HelpFrame { get; set; }

        public string PageXmlNode
        {
            get { return GetType().Name; }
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
            XmlNodeList xmlPageNode = reader.GetXmlNodeByName(xmlRoot + "/" + PageXmlNode);
            // Zero or several nodes for this page leave the controls as they are.
            if (xmlPageNode.Count != 1)
                return;

            _WizardPageHelper.ReadPageFromXml(xmlPageNode[0], SP_Main);
            // Loading fills the fields without the user typing, so completeness is checked again
            // here.
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        public void WriteReport(StreamWriter writer)
        {
            _WizardPageHelper.WriteReport(writer, SP_Main, PageXmlNode);
        }

        /// <summary>
        /// Makes an empty user database named after TBOX_NewDBName in the wizards folder and selects
        /// it. An existing file of that name is only selected.
        /// </summary>
        internal void CreateNewDB()
        {
            // For example, the name "Linear" gives "Linear.amdb" in the wizards folder; an empty
            // name gives a file named just ".amdb".
            string path = Path.Combine(Configuration_Wizards.WizardsUserDataDir, TBOX_NewDBName.Text + DBFileExt);
            MotorDBFileHandler db = _MotorDBs.FirstOrDefault(d => d.DBFilePath == path);
            if (db == null)
            {
                // A file already on disk but not yet in the list is kept as it is and only added
                // to the list.
                if (!File.Exists(path))
                {
                    File.WriteAllText(path, "<?xml version=\"1.0\"?>\r\n<MotorsDatabase>\r\n</MotorsDatabase>\r\n");
                }
                db = new MotorDBFileHandler(path, false);
                _MotorDBs.Add(db);
                // Added to the list and the combo together so their indices stay aligned.
                CBOX_MotorDB.Items.Add(db.DisplayName);
            }
            // When the index changes, the combo raises SelectionChanged, which lists the new
            // database's motors.
            CBOX_MotorDB.SelectedIndex = _MotorDBs.IndexOf(db);
            TBOX_NewDBName.Text = "";
        }

        private void ReadMotorDBs()
        {
            // The built-in folder is a relative path, so it is looked up from the current working
            // directory.
            if (Directory.Exists(BuiltInDBFolder))
            {
                foreach (string file in Directory.GetFiles(BuiltInDBFolder, "*" + DBFileExt))
                    _MotorDBs.Add(new MotorDBFileHandler(file, true));
            }
            if (Directory.Exists(Configuration_Wizards.WizardsUserDataDir))
            {
                foreach (string file in Directory.GetFiles(Configuration_Wizards.WizardsUserDataDir, "*" + DBFileExt))
                    _MotorDBs.Add(new MotorDBFileHandler(file, false));
            }
            foreach (MotorDBFileHandler db in _MotorDBs)
                CBOX_MotorDB.Items.Add(db.DisplayName);
        }

        /// <summary>
        /// Null when nothing is selected (index -1).
        /// </summary>
        private MotorDBFileHandler SelectedDB =>
            CBOX_MotorDB.SelectedIndex >= 0 ? _MotorDBs[CBOX_MotorDB.SelectedIndex] : null;

        /// <summary>
        /// Lists the database's motors of the motor type chosen on the system structure page; that
        /// type may name several DB types separated by ';'.
        /// </summary>
        private void CBOX_MotorDB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list is cleared first, so a database that is not valid, or no selection, leaves
            // it empty.
            CBOX_Motor.Items.Clear();
            if (SelectedDB?.IsValid != true)
                return;
            foreach (ConfigMotorM m in MotorsOfType(SelectedDB))
                CBOX_Motor.Items.Add(m.CompanyName + " " + m.PN);
        }

        /// <summary>
        /// With no SystemStructure every motor passes. Otherwise the type string is split on ';'
        /// and each part is trimmed, so "A; B" matches motors whose MotorType is exactly "A" or
        /// "B".
        /// </summary>
        private IEnumerable<ConfigMotorM> MotorsOfType(MotorDBFileHandler db) =>
            db.Motors.Where(m => SystemStructure == null ||
                SystemStructure.MotorTypeStrForDB.Split(';').Any(t => t.Trim() == m.MotorType));

        private void CBOX_Motor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CBOX_Motor.SelectedIndex < 0 || SelectedDB?.IsValid != true)
                return;
            // The combo index is an index into this same filtered sequence, so it stays right only
            // while the filter and database order match the last listing; Refresh lists the motors
            // again whenever the motor type may have changed.
            ConfigMotorM m = MotorsOfType(SelectedDB).ElementAt(CBOX_Motor.SelectedIndex);
            TBOX_CompanyName.Text = m.CompanyName;
            TBOX_PN.Text = m.PN;
            SITB_RotaryBrushlessNumOfPolePair.Text = m.RotaryBrushlessNumOfPolePair.ToString();
            SITB_RotaryStepperNumOfPolePair.Text = m.RotaryStepperNumOfPolePair.ToString();
            // Setting the index also raises the resolution combo's completeness check.
            CBOX_StepperResolution.SelectedIndex = m.StepperResolutionIdx;
            SDTB_Power.Text = m.Power.ToString();
            SITB_NominalVoltage.Text = m.NominalVoltage.ToString();
            SDTB_NominalSpeed.Text = m.NominalSpeed.ToString();
            SFTB_PeakCL.Text = m.PeakCurrent.ToString();
            SDTB_TorqueConstant.Text = m.TorqueConstant.ToString();
            SDTB_RotorInertia.Text = m.RotorInertia.ToString();
            SDTB_ForceConstant.Text = m.ForceConstant.ToString();
            SDTB_MovingMass.Text = m.MovingMass.ToString();
            SDTB_MagnetsPitch.Text = m.MagnetsPitch.ToString();
            SFTB_MotorResistance.Text = m.MotorResistance.ToString();
            SFTB_MotorInductance.Text = m.MotorInductance.ToString();
        }

        /// <summary>
        /// Adds the motor in the fields to the selected user database and saves it; the built-in
        /// databases are not written.
        /// </summary>
        private void BTN_AddToDB_Click(object sender, RoutedEventArgs e)
        {
            MotorDBFileHandler db = SelectedDB;
            if (db == null || db.IsBuiltIn || !db.IsValid)
                return;
            // The new motor records the type string of the system structure page as it stands.
            db.Motors.Add(new ConfigMotorM()
            {
                MotorType = SystemStructure.MotorTypeStrForDB,
                CompanyName = TBOX_CompanyName.Text,
                PN = TBOX_PN.Text,
                RotaryBrushlessNumOfPolePair = SITB_RotaryBrushlessNumOfPolePair.Value,
                RotaryStepperNumOfPolePair = SITB_RotaryStepperNumOfPolePair.Value,
                StepperResolutionIdx = CBOX_StepperResolution.SelectedIndex,
                Power = SDTB_Power.Value,
                NominalVoltage = SITB_NominalVoltage.Value,
                NominalSpeed = SDTB_NominalSpeed.Value,
                PeakCurrent = (int)SFTB_PeakCL.Value,
                TorqueConstant = SDTB_TorqueConstant.Value,
                RotorInertia = SDTB_RotorInertia.Value,
                ForceConstant = SDTB_ForceConstant.Value,
                MovingMass = SDTB_MovingMass.Value,
                MagnetsPitch = SDTB_MagnetsPitch.Value,
                MotorResistance = SFTB_MotorResistance.Value,
                MotorInductance = SFTB_MotorInductance.Value
            });
            // If saving fails, the error is shown under the database's name, and the motor stays
            // in the in-memory list.
            try
            {
                db.Save();
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(db.DisplayName, ex.Message);
            }
            // Lists the motors again so the one just added appears.
            CBOX_MotorDB_SelectionChanged(null, null);
        }

        private void Refresh()
        {
            // Everything type-specific is hidden first, so only the panels that fit the new type
            // are shown again.
            CollapseVariableControls();
            if (SystemStructure.IsExternalPDAmplifier || SystemStructure.MotorTypeIdx == -1)
            {
                // With an external PD amplifier the page reports itself complete without any motor
                // fields; with no motor type chosen (index -1) it reports itself incomplete.
                WizardPageHelper.PageCompletenessChangedEvent?.Invoke(PageIndex, SystemStructure.IsExternalPDAmplifier);
                return;
            }

            LBL_MotorType.Content = SystemStructure.MotorTypeStr;
            SP_RotaryBrushless.Visibility = SystemStructure.IsMotorRotaryBrushless ? Visibility.Visible : Visibility.Collapsed;
            SP_RotaryStepper.Visibility = SystemStructure.IsMotorRotaryStepper ? Visibility.Visible : Visibility.Collapsed;
            SP_Rotary.Visibility = SystemStructure.IsMotorRotary ? Visibility.Visible : Visibility.Collapsed;
            // Linear fields show whenever the motor is not rotary.
            SP_Linear.Visibility = SystemStructure.IsMotorRotary ? Visibility.Collapsed : Visibility.Visible;
            SP_Resistance.Visibility = SystemStructure.IsNeedResistInduct ? Visibility.Visible : Visibility.Collapsed;
            // The motor list depends on the motor type, so it is rebuilt here before completeness
            // is checked.
            CBOX_MotorDB_SelectionChanged(null, null);
            _WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
        }

        private void CollapseVariableControls()
        {
            // Returns the page to how it looks before any motor type is known.
            LBL_MotorType.Content = "";
            SP_RotaryBrushless.Visibility = Visibility.Collapsed;
            SP_RotaryStepper.Visibility = Visibility.Collapsed;
            SP_Rotary.Visibility = Visibility.Collapsed;
            SP_Linear.Visibility = Visibility.Collapsed;
            SP_Resistance.Visibility = Visibility.Collapsed;
        }
    }
}
