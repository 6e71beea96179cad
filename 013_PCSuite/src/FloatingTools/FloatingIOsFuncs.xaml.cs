/*
 * Lists the input and output functions configured on each port of the current axis. A refresh runs
 * a chain of four mode getters (digital in, digital out, analog in, analog out), each starting the
 * next when it finishes, and ends with a DInLog read. A failure at any step shows an error row in
 * all four lists. Success fills the lists and counts duplicated, hidden and bad-hall entries to
 * show the matching notices. ZeroHidden builds assignment commands for unused non-zero mode
 * entries, sends them in bulk, reports the result and refreshes. The window stays disabled while a
 * refresh or a zeroing is running.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using ConfigurationLib.Centrali;
using ConfigurationLib.Discrete;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;

namespace PCSuite.FloatingTools
{
    public partial class FloatingIOsFuncs : StyledWindow, IFloatingWindow
    {
        public const string WindowStr = "FloatingIOsFuncs";
        private string _Axis;
        private bool _RealClose = false;
        private readonly FloatingAxis _FloatingAxis;
        /// <summary>
        /// The four getters run in sequence: Refresh starts the DInMode one, and each JobsDoneEvent
        /// wired in the constructor starts the next.
        /// </summary>
        private readonly AllModeAllAxesGetter _GetDInModeData = new AllModeAllAxesGetter();
        private readonly AllModeAllAxesGetter _GetDOutModeData = new AllModeAllAxesGetter();
        private readonly AllModeAllAxesGetter _GetAInModeData = new AllModeAllAxesGetter();
        private readonly AllModeAllAxesGetter _GetAOutModeData = new AllModeAllAxesGetter();
        private readonly APISendWrapper _GetDInLog = new APISendWrapper(true);
        private readonly BulkSender _ZeroModeSetter = new BulkSender(true);
        /// <summary>
        /// Single-row lists bound as ItemsSource: this one when a refresh fails, _Non when a port
        /// has nothing to show.
        /// </summary>
        private readonly List<AllModeAllAxesGetter.FunctionPort> _Err = new List<AllModeAllAxesGetter.FunctionPort>
        {
            new AllModeAllAxesGetter.FunctionPort {IO_Number = "ERROR"}
        };
        private readonly List<AllModeAllAxesGetter.FunctionPort> _Non = new List<AllModeAllAxesGetter.FunctionPort>
        {
            new AllModeAllAxesGetter.FunctionPort {IO_Number = "NONE"}
        };
        /// <summary>
        /// Latest DInLog reply, passed only to the digital-input bad-hall check.
        /// </summary>
        private int _DInLog;

        public string WindowTitle
        {
            get { return WindowStr; }
        }

        public bool NotForSingleAxis
        {
            get { return false; }
        }

        public string Axis
        {
            get { return _Axis; }
            set 
            { 
                _Axis = value;
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }

        public FloatingIOsFuncs()
        {
            InitializeComponent();
            // Stays disabled until the first refresh finishes, whether it succeeds or fails.
            IsEnabled = false;
            // Every axis change reported by FloatingAxis triggers a full refresh.
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, axis => Refresh());
            TBLOCK_Red.Visibility = TBLOCK_Blue.Visibility = DP_Org.Visibility = Visibility.Collapsed;
            // Each link reads WindowAxis at the moment it starts the next getter.
            _GetDInModeData.JobsDoneEvent += () => _GetDOutModeData.BeginProcess("DOutMode", "CiIdentity[6]", SyvaZoAxisHelper.ToAxisChar(_FloatingAxis.WindowAxis), null);
            _GetDOutModeData.JobsDoneEvent += () => _GetAInModeData.BeginProcess("AInMode", "CiIdentity[8]", SyvaZoAxisHelper.ToAxisChar(_FloatingAxis.WindowAxis), null);
            _GetAInModeData.JobsDoneEvent += () => _GetAOutModeData.BeginProcess("AOutMode", "CiIdentity[9]", SyvaZoAxisHelper.ToAxisChar(_FloatingAxis.WindowAxis), null);
            _GetAOutModeData.JobsDoneEvent += () => _GetDInLog.SendMessage(_FloatingAxis.WindowAxis, "DInLog");
            _GetDInLog.ServiceEndedEvent += GotDInLog;
            // All error handlers call OnDoneRefresh(false), so a failure anywhere in the chain
            // replaces all four lists with the error row.
            _GetDInLog.ErrorEvent += OnConflictCheckErr;
            _GetDInModeData.ErrorEvent += OnConflictCheckErr;
            _GetDOutModeData.ErrorEvent += OnConflictCheckErr;
            _GetAInModeData.ErrorEvent += OnConflictCheckErr;
            _GetAOutModeData.ErrorEvent += OnConflictCheckErr;
            _ZeroModeSetter.OnDone += SentZeroModes;
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowStr + "_IsOnTop", false);
            BTN_Refresh.Click += (s, e) => Refresh();
            BTN_ZeroHidden.Click += (s, e) => ZeroHidden();
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowStr, null);
            Closing += FloatingWindow_OnClosing;
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = Local.Format(Local.FloatingWindow_IOsFunctionalitiesTitle, connectionName);

            // Only a Ci master gets an axis connection and, through it, refreshes; otherwise the
            // lists are cleared and the not-supported notice is shown.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                TBLOCK_NotSup.Visibility = Visibility.Collapsed;
                _FloatingAxis.Connect(axis);
            }
            else
            {
                TBLOCK_NotSup.Visibility = Visibility.Visible;
                IC_DInputs.ItemsSource = IC_DOutputs.ItemsSource = IC_AInputs.ItemsSource = IC_AOutputs.ItemsSource = null;
            }
        }

        public void Disconnect()
        {
            // Connect has no connected flag, so this only clears the axis and disables the window.
            _FloatingAxis.Clear();
            IsEnabled = false;
        }

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData(WindowStr + "_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            _RealClose = true;
            Close();
        }

        private void Refresh()
        {
            // Disabling blocks the Refresh and ZeroHidden buttons until OnDoneRefresh re-enables
            // the window.
            IsEnabled = false;
            _GetDInModeData.BeginProcess("DInMode", "CiIdentity[5]", SyvaZoAxisHelper.ToAxisChar(_FloatingAxis.WindowAxis), null);
        }

        private void OnConflictCheckErr(object sender, SimpleEvent_EventArgs e)
        {
            OnDoneRefresh(false);
        }

        private void GotDInLog(object sender, SyvaZoEventArgs e)
        {
            // The reply text is parsed as an integer before the lists are built, because the
            // digital-input bad-hall check uses it.
            _DInLog = int.Parse(e.MsgReceived);
            OnDoneRefresh(true);
        }

        private void OnDoneRefresh(bool good)
        {
            // Dispatcher.Invoke runs the list binding on the UI thread, whichever thread raised
            // the completion.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
                // The counters are shared by ref across all four SetListItems calls, so each
                // notice reflects every port type together.
                var duplicated = 0;
                var hide = 0;
                var badHalls = 0;

                if (!good)
                {
                    IC_DInputs.ItemsSource = IC_DOutputs.ItemsSource = IC_AInputs.ItemsSource = IC_AOutputs.ItemsSource = _Err;
                }
                else
                {
                    // Only the input lists pass true for bitwiseAxis and checkDup, and only
                    // digital inputs pass the DInLog value; analog outputs pass no function list.
                    SetListItems(IC_DInputs, _GetDInModeData, InputItem.AllDInModes, _DInLog, true, true, ref duplicated, ref hide, ref badHalls);
                    SetListItems(IC_DOutputs, _GetDOutModeData, OutputItem.AllDOutModes, null, false, false, ref duplicated, ref hide, ref badHalls);
                    SetListItems(IC_AInputs, _GetAInModeData, AInPortStatus.GetAInModeItems(), null, true, true, ref duplicated, ref hide, ref badHalls);
                    SetListItems(IC_AOutputs, _GetAOutModeData, null, null, false, false, ref duplicated, ref hide, ref badHalls);
                }

                // After a failure all counters are still zero, so all three notices are hidden.
                TBLOCK_Red.Visibility = duplicated > 0 ? Visibility.Visible : Visibility.Collapsed;
                DP_Org.Visibility = hide > 0 ? Visibility.Visible : Visibility.Collapsed;
                TBLOCK_Blue.Visibility = badHalls > 0 ? Visibility.Visible : Visibility.Collapsed;
            }));
        }

        private void SetListItems(ItemsControl ic, AllModeAllAxesGetter getter, List<string> funcs, int? dInLog, bool bitwiseAxis, bool checkDup,
            ref int nDup, ref int nHidden, ref int nHls)
        {
            // The list holds non-trivial functions, then hidden ones, then bad hall definitions;
            // an entry can carry several flags and adds one to each counter it matches.
            var toShow = getter.GetNonTrivialFunctionsForPort(_FloatingAxis.WindowAxis, funcs, bitwiseAxis, checkDup);
            toShow.AddRange(getter.GetHiddenFunctionsForPort(funcs, bitwiseAxis));
            toShow.AddRange(getter.GetBadHallsDefForPort(_FloatingAxis.WindowAxis, funcs, bitwiseAxis, dInLog));

            foreach (var dupAndHidden in toShow)
            {
                if (dupAndHidden.Duplicated)
                {
                    ++nDup;
                }
                if (dupAndHidden.BadHalls)
                {
                    ++nHls;
                }
                if (dupAndHidden.Hidden)
                {
                    ++nHidden;
                }                
            }

            // An empty result binds the NONE row, so the control never shows blank.
            ic.ItemsSource = toShow.Count > 0 ? toShow : _Non;
        }

        private void ZeroHidden()
        {
            // The window stays disabled until SentZeroModes starts a Refresh whose chain
            // re-enables it.
            IsEnabled = false;
            var toSend = new List<string>();
            // The commands come from the data of the last refresh; nothing is read again before
            // sending.
            AddZeroCmds(_GetDInModeData, "DInMode", toSend);
            AddZeroCmds(_GetDOutModeData, "DOutMode", toSend);
            AddZeroCmds(_GetAInModeData, "AInMode", toSend);
            AddZeroCmds(_GetAOutModeData, "AOutMode", toSend);
            _ZeroModeSetter.Send(toSend);
        }

        private void AddZeroCmds(AllModeAllAxesGetter getter, string key, List<string> toSend)
        {
            foreach (var zero in getter.GetUnusedNonZeroData())
            {
                for (var i = 0; i < zero.NonZeroIndex.Count; ++i)
                {
                    // Builds one assignment per non-zero index; for example port "X", key
                    // "DInMode", index 3 and value 0 give "XDInMode[3]=0".
                    toSend.Add(string.Format("{0}{1}[{2}]={3}", zero.Port, key, zero.NonZeroIndex[i], zero.ValueToSet[i]));
                }
            }
        }

        private void SentZeroModes(List<SyvaZoEventArgs> results, string error)
        {
            // A non-empty error means the bulk send failed; in either case a history entry is
            // added and Refresh runs on the UI thread to reload the lists.
            if (!string.IsNullOrEmpty(error))
            {
                ModalDialogHandler.Instance.AddToHistory(Local.FloatingIOsFuncs_Title, Local.Format(Local.FloatingIOsFuncs_FailedSettingHiddenIOs, error), EDialogTheme.Fail);
            }
            else
            {
                ModalDialogHandler.Instance.AddToHistory(Local.FloatingIOsFuncs_Title, Local.FloatingIOsFuncs_AllHiddenIOsSetToZero, EDialogTheme.Success);
            }
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(Refresh));
        }

        private void FloatingWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Disconnect runs on every close, including one that only hides the window.
            Disconnect();
            if (_RealClose)
            {
                return;
            }
            e.Cancel = true;
            Hide();
        }

        void IFloatingWindow.Close()
        {
            Close();
        }
    }
}
