/*
 * The "Frequency response" tool: the identification setup of IdentificationLib and the run that
 * measures the axis' frequency response. Start runs the setup the page holds (what Load All read,
 * the closed-loop and transfer-function choices) with the view's general setup and protections, checks the
 * identification prerequisites and runs RunIdentification; its progress goes to IdentStatusesViewModel and
 * the results are written to an identification (.afr) file. The setup's Save All, Load All and
 * Load Defaults go through IdentRunViewModel (.ais files).
 */
using System;
using System.Collections.Generic;
using System.Windows;
using GeneralServices.Interfaces;
using IdentificationLib;
using IdentificationLib.BasicIdent;
using IdentificationLib.TransferFunction;
using PCSuiteCommons;
using StatusesLib;

namespace PCSuite
{
    public partial class Tuning_Identification : StyledUserControl, IMainTool
    {
        private readonly RunIdentification _Run = new RunIdentification();
        private readonly IdentStatusesViewModel _Statuses = new IdentStatusesViewModel();
        private readonly GetIdentPrereqs _Prereqs = new GetIdentPrereqs(false);
        private readonly IdentRunViewModel _SetupFileVM = new IdentRunViewModel(new IdentSetup(new IdentState(new List<GeneralLed>())));
        private IdentSetup _Setup;
        private string _Axis;

        public Tuning_Identification()
        {
            InitializeComponent();
            DataContext = _Statuses;
            _Run.OnStartNewCycle = n => Dispatcher.Invoke(() => _Statuses.StartNewCycle(n));
            _Run.OnStartOneFrequencyHandling = (f, amp) => Dispatcher.Invoke(() => _Statuses.StartOneFrequency(f, amp));
            _Run.OnOneFrequencyHandled = () => Dispatcher.Invoke(_Statuses.IncrementProgress);
            _Run.OnIdentificationStopped = () => Dispatcher.Invoke(() => SetRunning(false));
            _Run.OnIdentificationEnded = OnIdentificationEnded;
            _Prereqs.ServiceEndedEvent = () => Dispatcher.Invoke(GotPrereqs);
            _Prereqs.ErrorEvent = err => Dispatcher.Invoke(() => { TBLOCK_Result.Text = err; SetRunning(false); });
            // Save All writes what the setup view holds as an .ais file; what Load All or Load
            // Defaults brings shows in the view.
            CTRL_Setup.SaveSetupDataEvent = () =>
            {
                _SetupFileVM.Setup.SetSetupData(CTRL_Setup.GetSetupData(), CTRL_Setup.GetProtectionsData());
                _SetupFileVM.SaveParams();
            };
            CTRL_Setup.LoadSetupDataEvent = _SetupFileVM.LoadParams;
            CTRL_Setup.LoadDefaultSetupDataEvent = () => _SetupFileVM.LoadDefaults(true);
            _SetupFileVM.PropertyChanged += (s, e) =>
            {
                CTRL_Setup.SetSetupData(_SetupFileVM.Setup.General);
                CTRL_Setup.SetProtectionsData(_SetupFileVM.Setup.Protections);
            };
            // The closed-loop choice and the transfer function bind to the setup the page holds.
            CTRL_Setup.DataContext = _SetupFileVM.Setup;
            SetRunning(false);
            IsEnabled = false;
        }

        private void SetRunning(bool running)
        {
            _Statuses.IdentRunning = running;
            BTN_Start.IsEnabled = !running;
            BTN_Pause.IsEnabled = running;
            BTN_Stop.IsEnabled = running;
            CTRL_Setup.IsEnabled = !running;
        }

        private void BTN_Start_Click(object sender, RoutedEventArgs e)
        {
            TBLOCK_Result.Text = "";
            SetRunning(true);
            _Setup = _SetupFileVM.Setup;
            _Setup.SetSetupData(CTRL_Setup.GetSetupData(), CTRL_Setup.GetProtectionsData());
            _Prereqs.GetIdentPrerequisites(_Axis, _Setup.CommonM.RunInClosedLoop);
        }

        private void GotPrereqs()
        {
            if (!_Prereqs.IsCompatibleMotorAndAmplifier(out string info))
            {
                TBLOCK_Result.Text = info;
                SetRunning(false);
                return;
            }
            _Statuses.SetStartData(_Setup);
            _Run.Start(_Axis, _Setup, false, 0);
        }

        private void OnIdentificationEnded(IdentResults results)
        {
            Dispatcher.Invoke(() =>
            {
                SetRunning(false);
                TBLOCK_Result.Text = _Run.IsEndedWithError ? "" : WriteAfrFile.WriteOrAppend(results, null, 1, 0, DateTime.Now, _Axis,
                    _Setup.TFuncModel.FreqRespTypeExt(_Prereqs, _Axis, out bool _), 0);
            });
        }

        private void BTN_Pause_Click(object sender, RoutedEventArgs e)
        {
            _Run.PauseContinue();
        }

        private void BTN_Stop_Click(object sender, RoutedEventArgs e)
        {
            _Run.Stop();
        }

        #region IMainTool

        public void Connect(string axis)
        {
            _Axis = axis;
            IsEnabled = true;
        }

        public void Disconnect()
        {
            if (_Statuses.IdentRunning)
            {
                _Run.Stop();
            }
            IsEnabled = false;
        }

        public bool DoShowCommunicationCombo() { return true; }

        public bool DoShowGeneralButtons() { return true; }

        public bool DoShowAxisCombo() { return true; }

        public void AxisChanged(string axis)
        {
            _Axis = axis;
        }

        public bool IsCanExitPage()
        {
            return !_Statuses.IdentRunning;
        }

        public bool IsDataChanged() { return false; }

        public bool IsAllowedConnected() { return true; }

        public void ViewChanged(string newView) { }

        #endregion
    }
}
