/*
 * Drives a three-tab test setup tool (global parameters, test sequence and run page), each tab
 * backed by a model object that the tab bar swaps into the content control. The constructor wires
 * the models so that the tests and the run sequence share the global setup. It then reopens the
 * last file stored in settings or starts a default PTP test. Loading and saving use one XML layout
 * with GlobalSetup and TestsSetup sections, and every load, new test or save ends by recording the
 * path in settings and clearing all three change flags. Moving to the run tab forces unsaved
 * changes to be saved first.
 */
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PCSuiteControls;
using System;
using System.Xml;
using TesterLib;
using TesterLib.Models;
using SyvaZo.Services;
using SyvaZo;

namespace PCSuite
{
    public partial class Tester : UserControl, IMainTool
    {
        #region Data Members

        private readonly GlobalSetup _GlobalSetup;
        private readonly TestsSetup _TestsSetup;
        private readonly RunSequence _RunSequence;
        
        /// <summary>
        /// The chosen test type. It must be set before ReadGlobalData or SetNewTest(false) runs,
        /// because both create tests through it.
        /// </summary>
        private TestDescriptionBase _TestDesc;
        
        /// <summary>
        /// These strings are both the tab captions and the keys matched in TAB_Buttons_Clicked, so
        /// renaming one changes both.
        /// </summary>
        private const string GlobalTab = "Define Global Parameters";
        private const string MotionsTab = "Define Tests Sequence and Parameters";
        private const string RunTab = "Perform the Test Sequence";
        /// <summary>
        /// The last tab shown, used to go back when the run tab is refused because no file has been
        /// saved.
        /// </summary>
        private string _PrevTab;

        /// <summary>
        /// Settings key holding the last file path. An empty value is stored after a new test or a
        /// failed load, so the next start falls back to a default test.
        /// </summary>
        private const string LastLoaded = "Tester_LastFile";
        /// <summary>
        /// Passed to the browse helpers as a settings key, shared by the open and save dialogs.
        /// </summary>
        private const string TestStartDir = "Tester_StartDirectory";

        #endregion

        #region ICOmmands

        public ICommand NewCommand { get; }
        public ICommand LoadCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand SaveAsCommand { get; }

        #endregion

        /// <summary>
        /// Shown in place of the tests page or run page while no axis is checked in the global
        /// setup.
        /// </summary>
        private readonly ToolDisabledNotice _NoAxesSet = new ToolDisabledNotice()
        {
            DisabledText = "Please select axes for tests at 'Define Global Parameters' tab",
            DisableBorder = true,
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new Thickness(0, 10, 0, 0)
        };

        public Tester()
        {
            InitializeComponent();
            // Order matters: the tests setup takes the global setup, the run sequence takes both,
            // and the axis callback keeps the tests' axis lists in step with the global checks.
            _GlobalSetup = new GlobalSetup(AxisCheckedChanged);
            _TestsSetup = new TestsSetup(_GlobalSetup);
            _RunSequence = new RunSequence(_GlobalSetup, _TestsSetup);

            NewCommand = new CommandNew(this);
            LoadCommand = new CommandLoad(this);
            SaveCommand = new CommandSave(this);
            SaveAsCommand = new CommandSaveAs(this);

            DP_Main.DataContext = _RunSequence;
            SP_Buttons.DataContext = this;

            TAB_Buttons.AddButton(GlobalTab);
            TAB_Buttons.AddButton(MotionsTab);
            TAB_Buttons.AddButton(RunTab);
            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
            
            // A stored path that no longer exists, or the empty default, leads to a fresh PTP test
            // with no file name.
            var lastFile = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastLoaded, "");
            if (File.Exists(lastFile))
            {
                LoadFile(lastFile);
            }
            else
            {
                SetNewTest(true);             
                FileLoaded("");
            }
        }

        #region IMainTool

        public void Connect(string axis)
        {
            _RunSequence.Connect();
        }
        
        public void Disconnect()
        {
            _RunSequence.Disconnect();
        }

        /// <summary>
        /// The run sequence is asked first and can block leaving without any prompt; only after
        /// that are unsaved changes confirmed.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (!_RunSequence.IsCanExitPage())
            {
                return false;
            }

            if (IsDataChanged())
            {
                return ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, "Are you sure you wish to lose your changes?", EDialogTheme.Warning, "Yes", "No");
            }

            return true;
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

        public void AxisChanged(string axis){}
        
        public void ViewChanged(string newView){}

        #endregion

        /// <summary>
        /// Confirms discarding, then asks the dialog for a test type and an optional reference
        /// file. It either copies the global data and base test settings from the reference or
        /// starts one blank test of the chosen type. The path is cleared either way, so the result
        /// must be saved with Save As.
        /// </summary>
        internal void New()
        {
            if (!IsCanDiscard())
            {
                return;
            }

            var dlg = new NewTestDlg();

            dlg.ShowDialog();
            if (dlg.IsCanceled)
            {
                return;
            }

            _TestDesc = dlg.TestDesc;
            var isReferenced = false;
            if (!string.IsNullOrEmpty(dlg.RefFile))
            {
                try
                {
                    _GlobalSetup.Reset();

                    var r = new XmlHandler(dlg.RefFile);
                    // Tests are built with the dialog's type rather than the type stored in the
                    // reference file, and with readBaseOnly set.
                    _TestsSetup.Tests = ReadGlobalData(r, true);

                    isReferenced = true;
                }
                catch(Exception ex)
                {
                    ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, "Failed reading reference file: " + ex.Message);
                }
            }

            // Reached when no reference file was given or reading it threw; SetNewTest(false)
            // keeps the dialog's type.
            if (!isReferenced)
            {
                SetNewTest(false);
            }
            FileLoaded("");
        }

        internal void Load()
        {
            if (!IsCanDiscard())
            {
                return;
            }

            var filePath = BrowseDlgHelper.GetFileOpen("Tester setup file|*.atf", TestStartDir);

            if (!string.IsNullOrEmpty(filePath))
            {
                LoadFile(filePath);
            }
        }

        internal void Save()
        {
            SaveFile(TBOX_TestFile.Text);
        }

        internal void SaveAs()
        {
            var filePath = BrowseDlgHelper.GetFileSave("Tester setup file|*.atf", TestStartDir);
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            SaveFile(filePath);
        }

        #region Private Methods

        /// <summary>
        /// Short-circuits, so no dialog is shown when nothing has changed; otherwise Yes continues
        /// and Cancel aborts.
        /// </summary>
        private bool IsCanDiscard()
        {
            return (!IsDataChanged()) || ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, "All unsaved changes will be lost.\nContinue?", EDialogTheme.Warning, "Yes", "Cancel");
        }

        /// <summary>
        /// Writes a Tester document with a GlobalSetup section (type tag, global data and notes)
        /// and a TestsSetup section with one entry per test, the same layout that LoadFile reads.
        /// Only a complete write reaches FileSavedLoaded, so a failure keeps the change flags set.
        /// </summary>
        private void SaveFile(string filePath)
        {
            GeneralServices.XmlTextWriterExt w = null;

            try
            {
                w = new GeneralServices.XmlTextWriterExt(filePath, "Tester");
                w.StartSection("GlobalSetup");
                w.WriteNode("_TestType", _TestDesc.XmlTag);
                _GlobalSetup.WriteToXML(w);
                w.WriteNode("TestNotes", _RunSequence.TestNotes, 2, true);
                w.EndSection();

                w.StartSection("TestsSetup");
                foreach (var t in _TestsSetup.Tests)
                {
                    t.WriteToXML(w);
                }
                w.EndSection();

                FileSavedLoaded(filePath);
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, "Failed saving file: " + e.Message);
            }
            finally
            {
                // w stays null if the writer constructor threw, hence the null-conditional call;
                // otherwise the document is ended whether or not writing failed.
                w?.EndDocument();
            }
        }

        private void LoadFile(string filePath)
        {
            try
            {
                var r = new XmlHandler(filePath);
                var nodeName = "Tester/GlobalSetup";

                // The type is read first because ReadGlobalData builds the tests through it;
                // missing notes become an empty string.
                _TestDesc = TestDescriptionBase.DescriptionByXmlName(r.ReadTextNode(nodeName + "/_TestType"));
                _RunSequence.TestNotes = r.ReadTextNode(nodeName + "/TestNotes") ?? "";
                
                _TestsSetup.Tests = ReadGlobalData(r, false);

                // When connected, each loaded test refreshes its values from the controller.
                if (CommAPIWrapper.Instance.IsConnected)
                {
                    foreach (var t in _TestsSetup.Tests)
                    {
                        t.RefreshFromController();
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the path is blanked before finally runs, and the return does not
                // skip finally. FileLoaded therefore shows the default test with no file and
                // stores an empty last-file setting.
                filePath = "";
                SetNewTest(true);

                ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, "Failed loading file: " + ex.Message);
                return;
            }
            finally
            {
                FileLoaded(filePath);
            }
        }

        /// <summary>
        /// Reads the global section into _GlobalSetup as a side effect and returns one test per
        /// TestModel node under TestsSetup. Each test is built by the current _TestDesc, with
        /// readBaseOnly passed through.
        /// </summary>
        private List<TestBaseModel> ReadGlobalData(XmlHandler r, bool readBaseOnly)
        {
            _GlobalSetup.ReadFromXML(r);
            var testsRoot = r.GetXmlNodeByName("Tester/TestsSetup/TestModel");
            var tests = new List<TestBaseModel>();
            foreach (XmlNode testNode in testsRoot)
            {
                tests.Add(_TestDesc.CreateFromXML(testNode, readBaseOnly));
            }
            return tests;
        }

        /// <summary>
        /// Common tail of every load and new test. It gives each test the global axis list, pushes
        /// the test type to both setups and the label, and returns to the global tab. It then
        /// clears the change flags so these updates do not count as edits.
        /// </summary>
        private void FileLoaded(string filePath)
        {
            foreach (var t in _TestsSetup.Tests)
            {
                t.UpdateAvailableAxes(_GlobalSetup.GlobalAxes);
            }

            _TestsSetup.SetTestType(_TestDesc);
            _GlobalSetup.SetTestType(_TestDesc);
            TBLOCK_TestType.Text = _TestDesc.TestName;

            TAB_Buttons.ClickButton(GlobalTab);
            FileSavedLoaded(filePath);           
        }

        /// <summary>
        /// Also called after a successful save; an empty path disables Save through
        /// CommandSave.CanExecute.
        /// </summary>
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
            _TestsSetup.UpdateGlobalAxes(_GlobalSetup.GlobalAxes);
        }

        /// <summary>
        /// isDefault true forces the PTP type, while false keeps the current _TestDesc. Either way
        /// the global setup is reset and the test list holds exactly one new test.
        /// </summary>
        private void SetNewTest(bool isDefault)
        {
            if (isDefault)
            {
                _TestDesc = new TestDescriptionPTP();
            }
            _GlobalSetup.Reset();
            _TestsSetup.Tests = new List<TestBaseModel>() { _TestDesc.CreateTest() };
        }

        #endregion

        #region UI Events

        /// <summary>
        /// isNoAxes is computed once per click. With no checked axes, the motions and run tabs show
        /// the notice instead of their page.
        /// </summary>
        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            var isNoAxes = _GlobalSetup.CheckedAxes.Count == 0;
            switch (e.Message)
            {
                case GlobalTab:
                    CC_Main.Content = _GlobalSetup;
                    break;
                case MotionsTab:
                    CC_Main.Content = isNoAxes ? (object)_NoAxesSet : _TestsSetup;
                    break;
                case RunTab:
                    // Plain string concatenation, so any separator must already be part of one of
                    // the two values.
                    _RunSequence.ReportPath = SettingsHandler.Instance.PCSuiteDir + _TestDesc.ReportFolderName;
                    CC_Main.Content = isNoAxes ? (object)_NoAxesSet : _RunSequence;
                    
                    // Entering the run tab with unsaved changes saves at once, either to the known
                    // path or through Save As. If Save As leaves no path, the user is told and
                    // sent back to the previous tab, and the return skips updating _PrevTab.
                    if (!isNoAxes && IsDataChanged())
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
                                ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, "Please save Test Setup before running");
                                TAB_Buttons.ClickButton(_PrevTab);
                                return;
                            }
                        }
                    }

                    break;
            }

            // Recorded only after a switch that was not refused, so a refused run tab can return
            // here.
            _PrevTab = e.Message;
        }

        #endregion
    }
}
