/*
 * The "Wizard" tool: hosts the configuration wizard and the auto-tune wizard, one at a time. The
 * chosen wizard's view model is the DataContext; its pages are listed on the left and its main
 * view shows the current page in the middle. Finish shows the finish page, which calculates and downloads the
 * parameters of the chosen wizard. Switching wizards raises WizardChangedEvent.
 */
using System;
using System.IO;
using System.Windows;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuite.Wizards;
using PCSuite.Wizards.AutoTune;
using PCSuite.Wizards.Config;
using PCSuiteCommons;

namespace PCSuite
{
    public partial class Configuration_Wizards : StyledUserControl, IMainTool
    {
        /// <summary>
        /// Where the wizards write their parameter files, reports and backups.
        /// </summary>
        public static string WizardsUserDataDir => SettingsHandler.Instance.PCSuiteDir + "Wizards";

        /// <summary>
        /// Raised only after a switch has finished: the new wizard is the DataContext, its view and
        /// finish page are set, it shows page 0 and it is connected when an axis is known.
        /// </summary>
        public event Action WizardChangedEvent;

        /// <summary>
        /// Both wizard view models are created once in the constructor and kept, so switching back
        /// to a wizard finds its pages as they were left.
        /// </summary>
        private readonly ConfigWizardMainVM _ConfigWizard;
        private readonly AutoTuneMainVM _AutoTuneWizard;
        private readonly ConfigWizardMainV _ConfigWizardView = new ConfigWizardMainV();
        private readonly AutoTuneMainV _AutoTuneWizardView = new AutoTuneMainV();
        /// <summary>
        /// Null until the constructor checks RB_ConfigWizard; every button handler and IMainTool
        /// member dereferences it and so relies on that first selection having run.
        /// </summary>
        private WizardMainVMBase _CurrentWizard;
        /// <summary>
        /// Non-null only between Connect and Disconnect, updated by AxisChanged; RB_Wizard_Checked
        /// uses it to tell whether the old wizard must be disconnected and the new one connected.
        /// </summary>
        private string _Axis;

        public Configuration_Wizards()
        {
            InitializeComponent();
            // Creates the folder and any missing parent folders; an existing folder is left as it
            // is.
            Directory.CreateDirectory(WizardsUserDataDir);
            _ConfigWizard = new ConfigWizardMainVM(HelpFrame);
            _AutoTuneWizard = new AutoTuneMainVM(HelpFrame);
            // The finish page starts disconnected; Connect and Disconnect keep this flag in step
            // with the controller.
            FinishPage.IsConnected = false;
            // This selects the initial wizard, so _CurrentWizard is set before any other handler
            // can run.
            RB_ConfigWizard.IsChecked = true;
        }

        private void RB_Wizard_Checked(object sender, RoutedEventArgs e)
        {
            // The auto-tune wizard runs its process on its own page, so only the configuration
            // wizard has a finish page.
            bool isConfig = sender == RB_ConfigWizard;
            WizardMainVMBase wizard = isConfig ? (WizardMainVMBase)_ConfigWizard : _AutoTuneWizard;
            // Checking the wizard that is already current changes nothing, so it is neither
            // reconnected nor sent back to its first page.
            if (_CurrentWizard == wizard)
            {
                return;
            }
            // On the first selection there is no previous wizard, and while disconnected there is
            // nothing to disconnect.
            if (_CurrentWizard != null && _Axis != null)
            {
                _CurrentWizard.Disconnect();
            }
            _CurrentWizard = wizard;
            DataContext = wizard;
            CC_Page.Content = isConfig ? (object)_ConfigWizardView : _AutoTuneWizardView;
            FinishPage.CurrentWizard = wizard;
            BTN_Finish.Visibility = isConfig ? Visibility.Visible : Visibility.Collapsed;
            // The finish page of the previous wizard may be showing; hiding it brings the new
            // wizard's page view back before it goes to page 0.
            ShowFinishPage(false);
            wizard.NavigateToPage(0);
            // The new wizard takes over the connection on the same axis the old one had, so
            // switching while connected needs no reconnect from the main window.
            if (_Axis != null)
            {
                wizard.Connect(_Axis);
            }
            WizardChangedEvent?.Invoke();
        }

        private void ShowFinishPage(bool show)
        {
            FinishPage.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            CC_Page.Visibility = show ? Visibility.Collapsed : Visibility.Visible;
        }

        private void BTN_Page_Click(object sender, RoutedEventArgs e)
        {
            ShowFinishPage(false);
            // Each page button's Tag holds its 1-based page number as a boxed int, so Tag 3 goes
            // to page index 2.
            _CurrentWizard.NavigateToPage((int)((FrameworkElement)sender).Tag - 1);
        }

        private void BTN_Prev_Click(object sender, RoutedEventArgs e)
        {
            // From the finish page, Prev only returns to the page that was showing; the wizard's
            // page index is not changed.
            if (FinishPage.Visibility == Visibility.Visible)
            {
                ShowFinishPage(false);
                return;
            }
            _CurrentWizard.NavigateToPage(_CurrentWizard.CurrentPageIdx - 1);
        }

        private void BTN_Next_Click(object sender, RoutedEventArgs e)
        {
            _CurrentWizard.NavigateToPage(_CurrentWizard.CurrentPageIdx + 1);
        }

        private void BTN_Clear_Click(object sender, RoutedEventArgs e)
        {
            _CurrentWizard.ClearCurrentPage();
        }

        private void BTN_Finish_Click(object sender, RoutedEventArgs e)
        {
            // The report of an earlier finish run is cleared before the finish page is shown
            // again.
            FinishPage.ClearReportWindow();
            ShowFinishPage(true);
        }

        #region IMainTool

        public void Connect(string axis)
        {
            _Axis = axis;
            FinishPage.IsConnected = true;
            FinishPage.Axis = axis;
            // Only the current wizard is connected; the other one is connected on _Axis when the
            // user switches to it.
            _CurrentWizard.Connect(axis);
        }

        public void Disconnect()
        {
            _Axis = null;
            FinishPage.IsConnected = false;
            _CurrentWizard.Disconnect();
        }

        public bool DoShowCommunicationCombo() { return true; }

        public bool DoShowGeneralButtons() { return true; }

        public bool DoShowAxisCombo() { return true; }

        public void AxisChanged(string axis)
        {
            _Axis = axis;
            FinishPage.Axis = axis;
            // The current wizard is moved to the new axis with SetAxis instead of a full
            // reconnect.
            _CurrentWizard.SetAxis(axis);
        }

        public bool IsCanExitPage()
        {
            // Whether the tool can be left depends only on the finish page.
            return FinishPage.IsCanExit();
        }

        public bool IsDataChanged()
        {
            // Only the wizard shown now is asked about unsaved changes.
            return _CurrentWizard.IsDataChanged;
        }

        public bool IsAllowedConnected() { return true; }

        public void ViewChanged(string newView) { }

        #endregion
    }
}
