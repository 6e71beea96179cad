/*
 * Runs the tester page: three views for global parameters, the test sequence and its run, sharing
 * one GlobalSetup and switched by a tab bar. The current test description decides how tests are
 * created and read. Setup files are XML with a GlobalSetup section (test type tag, global data,
 * notes) and a TestsSetup section of tests; each load or save stores the path as the last file,
 * shows it and clears all three changed flags. Opening the run tab with unsaved changes forces a
 * save, and replacing the test or leaving asks before changes are lost.
 */
using GeneralServices.Interfaces;
using System.Windows.Input;
using System.Windows.Controls;
using TesterLib;
using PCSuiteControls;
using QualaTix;
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Windows;
using TesterLib.Models;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Tools_Tester.xaml
    /// </summary>
    public partial class Tester : PCSuiteCommons.StyledUserControl, IMainTool
    {
        /// <summary>
        /// Built first in the constructor because the other two views are created from it.
        /// </summary>
        private readonly GlobalSetup _GlobalSetup;
        private readonly TestsSetup _TestsSetup;
        private readonly RunSequence _RunSequence;
        /// <summary>
        /// Current test type; set by New, by loading, or by SetNewTest with isDefault, and read by
        /// every save, load and tab switch.
        /// </summary>
        private TestDescriptionBase _TestDesc;

        public ICommand NewCommand { get; }
        public ICommand LoadCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand SaveAsCommand { get; }

        /// <summary>
        /// These keys name the tab buttons and are the values compared in TAB_Buttons_Clicked, so
        /// both must stay equal.
        /// </summary>
        private const string GlobalTab = "Define Global Parameters";
        private const string MotionsTab = "Define Tests Sequence and Parameters";
        private const string RunTab = "Perform the Test Sequence";

        /// <summary>
        /// Settings key for the last loaded or saved path; if it names no existing file, the
        /// constructor starts a default test.
        /// </summary>
        private const string LastLoaded = "Tester_LastFile";
        private const string TestStartDir = "Tester_StartDirectory";
        private string _PrevTab;

        /// <summary>
        /// Shown instead of the sequence or run view while no axis is checked in the global setup.
        /// </summary>
        private readonly ToolDisabledNotice _NoAxesSet = new ToolDisabledNotice()
        {
            DisabledText = Local.Format(Local.DisabledText, Local.GlobalTab_DisabledText),
            DisableBorder = true,
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new System.Windows.Thickness(0, 10, 0, 0),
        };

        public Tester()
        {
            InitializeComponent();
            _GlobalSetup = new GlobalSetup(AxisCheckedChanged);
            _TestsSetup = new TestsSetup(_GlobalSetup);
            _RunSequence = new RunSequence(_GlobalSetup, _TestsSetup);

            NewCommand = new CommandNew(this);
            LoadCommand = new CommandLoad(this);
            SaveCommand = new CommandSave(this);
            SaveAsCommand = new CommandSaveAs(this);

            DP_Main.DataContext = _RunSequence;
            SP_Buttons.DataContext = this;

            TAB_Buttons.AddButton(GlobalTab, Local.Tab_GlobalSetup);
            TAB_Buttons.AddButton(MotionsTab, Local.Tab_MotionsSetup);
            TAB_Buttons.AddButton(RunTab, Local.Tab_RunSequence);
            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;

            // Reopens the last file if it still exists; otherwise a default PTP test is set up and
            // FileLoaded with an empty path clears the stored last file.
            var textFilePath = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastLoaded, "");
            if (File.Exists(textFilePath))
            {
                LoadFile(textFilePath);
            }
            else
            {
                SetNewTest(isDefault: true);
                FileLoaded("");
            }
        }
        public void Connect(string axis)
        {
            _RunSequence.Connect();
        }
        public void Disconnect()
        {
            _RunSequence.Disconnect();
        }
        public bool IsCanExitPage()
        {
            // The run view can veto leaving before the lose-changes question is asked.
            if (!_RunSequence.IsCanExitPage())
                return false;
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, CommonStrings.LooseChanges, EDialogTheme.Warning, Local.Yes, Local.No);
        }
        public bool IsDataChanged()
        {
            return _GlobalSetup.DataChanged || _TestsSetup.DataChanged || _RunSequence.DataChanged;
        }
        public bool IsAllowedConnected()
        {
            return true;
        }
        public bool DoShowCommunicationCombo()
        {
            return true;
        }
        public bool DoShowGeneralButtons()
        {
            return true;
        }
        public bool DoShowAxisCombo()
        {
            return true;
        }
        public void AxisChanged(string axis)
        {

        }
        public void ViewChanged(string newView)
        {

        }

        internal void New()
        {
            if (!IsCanDiscard())
                return;
            NewTestDlg dlg = new NewTestDlg();
            dlg.ShowDialog();
            if (dlg.IsCanceled)
                return;

            // Taken from the dialog before reading, because ReadGlobalData builds tests through
            // it.
            _TestDesc = dlg.TestDesc;
            var updated = false;
            // With a reference file, its global data and the base parts of its tests are read in;
            // without one, or if reading throws, a single fresh test of the chosen type is made.
            if (!string.IsNullOrEmpty(dlg.RefFile))
            {
                try
                {
                    _GlobalSetup.Reset();
                    var r = new SyvaZo.Services.XmlHandler(dlg.RefFile);
                    _TestsSetup.Tests = ReadGlobalData(r, readBaseOnly: true);
                    updated = true;
                }
                catch (Exception ex)
                {
                    ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, Local.Format(Local.Tester_ReadRefFileFailed, ex.Message), EDialogTheme.Warning);
                }
            }
            if (!updated)
                SetNewTest(isDefault : false);
            // An empty path leaves the new test unnamed, so only Save As can store it.
            FileLoaded("");
        }
        internal void Load()
        {
            if (!IsCanDiscard())
                return;
            var filePath = BrowseDlgHelper.GetFileOpen("Tester setup file|*.atf", TestStartDir);
            if (!string.IsNullOrEmpty(filePath))
                LoadFile(filePath);
        }
        internal void Save()
        {
            SaveFile(TBOX_TestFile.Text);
        }
        internal void SaveAs()
        {
            var filePath = BrowseDlgHelper.GetFileSave("Tester setup file|*.atf", TestStartDir);
            if (string.IsNullOrEmpty(filePath))
                return;
            SaveFile(filePath);
        }
        private bool IsCanDiscard()
        {
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, Local.Tester_UnsavedChanges, EDialogTheme.Warning, Local.Yes, Local.Cancel);
        }
        private void SaveFile(string filePath)
        {
            XmlTextWriterExt xmlw = null;
            try
            {
                xmlw = new XmlTextWriterExt(filePath, "Tester", null);
                xmlw.StartSection("GlobalSetup", 1);

                // The type tag is written so LoadFile can pick the description that reads the
                // tests.
                xmlw.WriteNode("_TestType", _TestDesc.XmlTag, 2, false);
                _GlobalSetup.WriteToXML(xmlw);

                xmlw.WriteNode("TestNotes", _RunSequence.TestNotes, 2, true);
                xmlw.EndSection(1);

                xmlw.StartSection("TestsSetup", 1);
                foreach (TestBaseModel test in _TestsSetup.Tests)
                {
                    test.WriteToXML(xmlw);
                }
                xmlw.EndSection(1);
                // Only a complete write records the path and clears the changed flags here.
                FileSavedLoaded(filePath);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, Local.Format(Local.FileSaveFailed, ex.Message), EDialogTheme.Warning);
            }
            finally
            {
                // Runs after a failure too, as long as the writer was created.
                if (xmlw != null)
                    xmlw.EndDocument();
            }
        }
        private void LoadFile(string filePath)
        {
            try
            {
                var xmlHandler = new SyvaZo.Services.XmlHandler(filePath);
                var parentPath = "Tester/GlobalSetup";
                // The stored tag chooses the description used below to build each test.
                _TestDesc = TestDescriptionBase.DescriptionByXmlName(xmlHandler.ReadTextNode($"{parentPath}/_TestType"));
                var notes = xmlHandler.ReadTextNode($"{parentPath}/TestNotes");
                _RunSequence.TestNotes = notes ?? "";
                _TestsSetup.Tests = ReadGlobalData(xmlHandler, readBaseOnly: false);
                if (SyvaZo.CommAPIWrapper.Instance.IsConnected)
                {
                    foreach(var test in _TestsSetup.Tests)
                        test.RefreshFromController();
                }
            }
            catch (Exception ex)
            {
                // On failure a default test replaces whatever was partly read, and the emptied
                // path makes FileLoaded clear the last-file setting, so the next start does not
                // reopen this file.
                filePath = "";
                SetNewTest(isDefault: true);
                ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, Local.Format(Local.Tester_LoadFileFailed, ex.Message), EDialogTheme.Warning);
            }
            finally
            {
                FileLoaded(filePath);
            }
        }
        private List<TestBaseModel> ReadGlobalData(SyvaZo.Services.XmlHandler r, bool readBaseOnly)
        {
            // Global data is read before the tests; _TestDesc must already be set, since it
            // creates each test from its TestModel node under Tester/TestsSetup.
            _GlobalSetup.ReadFromXML(r);
            XmlNodeList testsList = r.GetXmlNodeByName("Tester/TestsSetup/TestModel");
            var readTests = new List<TestBaseModel>();
            foreach (XmlNode testNode in testsList)
            {
                readTests.Add(_TestDesc.CreateFromXML(testNode, readBaseOnly));
            }
            return readTests;
        }
        private void FileLoaded(string filePath)
        {
            // Each test is given the current global axes before the type is pushed to both views.
            foreach (var t in _TestsSetup.Tests)
                t.UpdateAvailableAxes(_GlobalSetup.GlobalAxes);
            _TestsSetup.SetTestType(_TestDesc);
            _GlobalSetup.SetTestType(_TestDesc);
            TBLOCK_TestType.Text = _TestDesc.TestName;

            TAB_Buttons.ClickButton(GlobalTab);
            // Last, so any changed flags set by the steps above are cleared.
            FileSavedLoaded(filePath);
        }
        private void FileSavedLoaded(string filePath)
        {
            SettingsHandler.Instance.SetSettingsData(LastLoaded, filePath);
            TBOX_TestFile.Text = filePath;
            _TestsSetup.DataChanged = false;
            _RunSequence.DataChanged = false;
            _GlobalSetup.DataChanged = false;
        }
        private void AxisCheckedChanged(AxisModel sender)
        {
            // Callback passed to GlobalSetup; the sequence view gets the global axes again on
            // every check change.
            _TestsSetup.UpdateGlobalAxes(_GlobalSetup.GlobalAxes);
        }
        private void SetNewTest(bool isDefault)
        {
            if (isDefault)
                _TestDesc = new TestDescriptionPTP();
            _GlobalSetup.Reset();
            // The sequence always restarts with exactly one test of the current type.
            _TestsSetup.Tests = new List<TestBaseModel>() { _TestDesc.CreateTest() };
        }
        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            // Counted on every click, so checking or unchecking axes takes effect at the next tab
            // switch.
            var noAxes = _GlobalSetup.CheckedAxes.Count == 0;
            switch (e.Message)
            {
                case GlobalTab:
                    CC_Main.Content = _GlobalSetup;
                    break;
                case MotionsTab:
                    CC_Main.Content = noAxes ? _NoAxesSet : _TestsSetup;
                    break;
                case RunTab:
                    // Plain concatenation: no separator is added between the suite folder and the
                    // report folder name.
                    _RunSequence.ReportPath = SettingsHandler.Instance.PCSuiteDir + _TestDesc.ReportFolderName;
                    CC_Main.Content = noAxes ? _NoAxesSet : _RunSequence;
                    // Unsaved changes are saved before running: Save when a path exists, otherwise
                    // Save As; if that is cancelled the path stays empty, a warning shows and the
                    // previous tab is clicked again.
                    if (!noAxes && IsDataChanged())
                    {
                        if (SaveCommand.CanExecute(null))
                        {
                            SaveCommand.Execute(null);
                        }
                        else
                        {
                            SaveAsCommand.Execute(null);
                            if (!SaveCommand.CanExecute(null))
                            {
                                ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, Local.Tester_SaveBeforeRun, EDialogTheme.Warning);
                                TAB_Buttons.ClickButton(_PrevTab);
                                // Returning skips the update below, so _PrevTab keeps the tab that
                                // was left.
                                return;
                            }
                        }
                    }
                    break;
            }
            _PrevTab = e.Message;
        }
    }
}
