/*
 * Reads the I/O mode tables in a fixed chain of stages (digital in, digital out, analog in, analog
 * out, then a DInLog value) and lists, per port, the functions that are non-trivial, hidden or
 * have bad hall definitions. Each stage starts the next from its JobsDoneEvent, and the chain ends
 * in GotDInLog or, on any stage's error, in OnConflictCheckErr; both call OnDoneRefresh, which
 * fills the four lists and shows the banners. ZeroHidden builds assignment commands from the data
 * the getters kept from the last refresh, sends them in bulk, and then SentZeroModes starts a new
 * refresh. Closing only hides the window unless ForceClose set _RealClose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using ConfigurationLib.Centrali;
using ConfigurationLib.Discrete;
using System.Windows.Threading;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls;
using StatusesLib;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingIOsFuncs.xaml
    /// </summary>
    public partial class FloatingIOsFuncs : Window, IFloatingWindow
    {
        /// <summary>
        /// Key under which the window position is saved and restored; also returned as WindowTitle.
        /// </summary>
        public const string WindowStr = "FloatingIOsFuncs";
        
        public string WindowTitle => WindowStr;
        public bool NotForSingleAxis => false;
        private string _Axis;
        /// <summary>
        /// _FloatingAxis is dereferenced unconditionally here, so this setter relies on the
        /// constructor having created it.
        /// </summary>
        public string Axis { get { return _Axis; } set { _Axis = value; _FloatingAxis.PCSuiteAxisChanged(value); } }
        /// <summary>
        /// Set only by ForceClose; while false, FloatingWindow_OnClosing cancels the close and
        /// hides the window instead.
        /// </summary>
        private bool _RealClose;

        /// <summary>
        /// Each getter keeps its results after its stage finishes; SetListItems reads them for
        /// display and AddZeroCmds reads them for zeroing, so a zeroing pass uses whatever the last
        /// refresh fetched.
        /// </summary>
        private readonly AllModeAllAxesGetter _GetDInModeData = new AllModeAllAxesGetter();
        private readonly AllModeAllAxesGetter _GetDOutModeData = new AllModeAllAxesGetter();
        private readonly AllModeAllAxesGetter _GetAInModeData = new AllModeAllAxesGetter();
        private readonly AllModeAllAxesGetter _GetAOutModeData = new AllModeAllAxesGetter();
        /// <summary>
        /// Last stage of the chain; its reply text is parsed into _DInLog.
        /// </summary>
        private readonly APISendWrapper _GetDInLog = new APISendWrapper(true);
        private readonly BulkSender _ZeroModeSetter = new BulkSender(true);
        /// <summary>
        /// Single-entry placeholder lists shared by all four item controls, so no per-refresh list
        /// is allocated for the error and empty cases.
        /// </summary>
        private readonly List<AllModeAllAxesGetter.FunctionPort> _Err = new List<AllModeAllAxesGetter.FunctionPort>() { new AllModeAllAxesGetter.FunctionPort() { IO_Number = "ERROR" } }; // For dialogs error cases
        private readonly List<AllModeAllAxesGetter.FunctionPort> _Non = new List<AllModeAllAxesGetter.FunctionPort>() { new AllModeAllAxesGetter.FunctionPort() { IO_Number = "NONE" } }; // For dialogs empty cases
        private readonly FloatingAxis _FloatingAxis;
        /// <summary>
        /// Value from the last DInLog reply; it is passed only to the digital-input bad-hall check.
        /// </summary>
        private int _DInLog;

        public FloatingIOsFuncs()
        {
            InitializeComponent();
            // Stays disabled until a refresh finishes, because only OnDoneRefresh sets IsEnabled
            // back to true.
            IsEnabled = false;

            // A change of the window's axis re-runs the whole read chain for the new axis.
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, axis =>
            {
                Refresh();
            });

            // The banners stay hidden until a refresh counts at least one duplicated, hidden or
            // bad-hall entry.
            TBLOCK_Red.Visibility = TBLOCK_Blue.Visibility = DP_Org.Visibility = Visibility.Collapsed;
            // Stage order is enforced here: the next getter is started only from the previous
            // one's JobsDoneEvent, so a stage that never completes leaves the later ones
            // unstarted.
            _GetDInModeData.JobsDoneEvent += () =>
            {
                _GetDOutModeData.BeginProcess("DOutMode", "CiIdentity[6]", _FloatingAxis.WindowAxis[0]);
            };
            _GetDOutModeData.JobsDoneEvent += () =>
            {
                _GetAInModeData.BeginProcess("AInMode", "CiIdentity[8]", _FloatingAxis.WindowAxis[0]);   // Can't use axis for analog modes where there's no need for axis and CiIdentity has no valid indexes	
            };
            _GetAInModeData.JobsDoneEvent += () =>
            {
                _GetAOutModeData.BeginProcess("AOutMode", "CiIdentity[9]", _FloatingAxis.WindowAxis[0]);   // Can't use axis for analog modes where there's no need for axis and CiIdentity has no valid indexes
            };
            _GetAOutModeData.JobsDoneEvent += () =>
            {
                _GetDInLog.SendMessage(_FloatingAxis.WindowAxis, "DInLog");
            };
            _GetDInLog.ServiceEndedEvent += GotDInLog;

            // Errors from every stage go to the same handler, which puts the ERROR placeholder in
            // all four lists rather than showing partial results.
            _GetDInLog.ErrorEvent += OnConflictCheckErr;
            _GetDInModeData.ErrorEvent += OnConflictCheckErr;
            _GetDOutModeData.ErrorEvent += OnConflictCheckErr;
            _GetAInModeData.ErrorEvent += OnConflictCheckErr;
            _GetAOutModeData.ErrorEvent += OnConflictCheckErr;

            _ZeroModeSetter.OnDone += SentZeroModes;

            // The on-top choice defaults to false when the setting is missing or unreadable;
            // ForceClose writes it back.
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingIOsFuncs_IsOnTop", false);

            BTN_Refresh.Click += (s, e) => Refresh();
            BTN_ZeroHidden.Click += (s, e) => ZeroHidden();

            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowStr, null);
            Closing += FloatingWindow_OnClosing;
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = "Floating Window – I/O's Functionalities" + connectionName;

            // When IsCiMaster is false the axis is not connected and no refresh is started, so the
            // lists stay empty and the note stays visible.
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
            _FloatingAxis.Clear();
            IsEnabled = false;
        }

        /// <summary>
        /// Saves position and on-top state first, then sets _RealClose so the closing handler lets
        /// the real close go through.
        /// </summary>
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingIOsFuncs_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
            _RealClose = true;
            Close();
        }
        
        /// <summary>
        /// The window stays disabled until OnDoneRefresh runs at the end of the chain, which also
        /// blocks a second refresh from the button while one is in progress.
        /// </summary>
        private void Refresh()
        {
            IsEnabled = false;
            _GetDInModeData.BeginProcess("DInMode", "CiIdentity[5]", _FloatingAxis.WindowAxis[0]);
        }

        private void OnConflictCheckErr(object sender, SimpleEvent_EventArgs e)
        {
            OnDoneRefresh(false);
        }
        
        /// <summary>
        /// Reached only after all four mode stages completed.
        /// </summary>
        private void GotDInLog(object sender, SyvaZoEventArgs e)
        {
            _DInLog = int.Parse(e.MsgReceived);
            OnDoneRefresh(true);
        }        

        private void OnDoneRefresh(bool good )
        {
            // The work is marshalled onto the window's dispatcher thread, which owns the controls
            // being updated.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;

                // Counters are shared by reference across all four SetListItems calls; for
                // example, 2 duplicated digital inputs plus 1 duplicated digital output give nDup
                // = 3 and show the red banner. On the error path they stay 0, so all banners are
                // hidden.
                var nDup = 0;
                var nOrgHidden = 0;
                var nHalls = 0;

                if (!good)
                {
                    IC_DInputs.ItemsSource = IC_DOutputs.ItemsSource = IC_AInputs.ItemsSource = IC_AOutputs.ItemsSource = _Err;
                }
                else
                {
                    // Only digital inputs get the DInLog value; inputs pass true for the
                    // bitwise-axis and duplicate-check flags, outputs pass false, and analog
                    // outputs pass no function-name list.
                    SetListItems(IC_DInputs,  _GetDInModeData,  InputItem.AllDInModes,     _DInLog, true, true, ref nDup, ref nOrgHidden, ref nHalls);
                    SetListItems(IC_DOutputs, _GetDOutModeData, OutputItem.AllDOutModes,   null,    false, false,ref nDup, ref nOrgHidden, ref nHalls);
                    SetListItems(IC_AInputs,  _GetAInModeData,  AInPortStatus.GetAInModeItems(),null,    true, true, ref nDup, ref nOrgHidden, ref nHalls);
                    SetListItems(IC_AOutputs, _GetAOutModeData, null,                       null,    false,false,ref nDup, ref nOrgHidden, ref nHalls);
                }

                TBLOCK_Red.Visibility   = nDup      > 0 ? Visibility.Visible : Visibility.Collapsed;
                DP_Org.Visibility       = nOrgHidden > 0 ? Visibility.Visible : Visibility.Collapsed;
                TBLOCK_Blue.Visibility  = nHalls    > 0 ? Visibility.Visible : Visibility.Collapsed;
            }));
        }
        
        private void SetListItems(ItemsControl ic, AllModeAllAxesGetter getter, List<string> funcs, int? dInLog, bool bitwiseAxis, bool checkDup, ref int nDup, ref int nHidden, ref int nHls)
        {
            // The three queries are concatenated, so one port can appear more than once if it
            // matches several categories.
            var data = getter.GetNonTrivialFunctionsForPort(_FloatingAxis.WindowAxis, funcs, bitwiseAxis, checkDup);
            data.AddRange(getter.GetHiddenFunctionsForPort(funcs, bitwiseAxis));
            data.AddRange(getter.GetBadHallsDefForPort(_FloatingAxis.WindowAxis, funcs, bitwiseAxis, dInLog));

            // A single entry can raise more than one counter when several of its flags are set.
            foreach (var port in data)
            {
                if (port.Duplicated) nDup++;
                if (port.BadHalls) nHls++;
                if (port.Hidden) nHidden++;
            }
            
            // An empty result shows the NONE placeholder instead of a blank list.
            ic.ItemsSource = data.Count>0?data:_Non;
        }


        /// <summary>
        /// Uses data cached from the last refresh; the window is re-enabled only by the refresh
        /// that SentZeroModes starts afterwards.
        /// </summary>
        private void ZeroHidden()
        {
            this.IsEnabled = false;

            // Prepare list to set all hidden to zero
            var toSend = new List<string>();
            AddZeroCmds(_GetDInModeData,  "DInMode",  toSend);
            AddZeroCmds(_GetDOutModeData, "DOutMode", toSend);
            AddZeroCmds(_GetAInModeData,  "AInMode",  toSend);
            AddZeroCmds(_GetAOutModeData, "AOutMode", toSend);

            _ZeroModeSetter.Send(toSend);
        }

        private void AddZeroCmds(AllModeAllAxesGetter getter, string key, List<string> toSend)
        {
            foreach (var port in getter.GetUnusedNonZeroData())
            {
                for (var i = 0; i < port.NonZeroIndex.Count; i++)
                {
                    // Builds one assignment per non-zero index, e.g. port "1", key "DInMode",
                    // index 3 and value 0 give "1DInMode[3]=0"; ValueToSet is read at the same
                    // index i, so it needs at least as many entries as NonZeroIndex.
                    toSend.Add($"{port.Port}{key}[{port.NonZeroIndex[i]}]={port.ValueToSet[i]}");
                }
            }
        }

        /// <summary>
        /// Records success or failure in the dialog history, then refreshes through the dispatcher
        /// so the lists show the new values and the window becomes enabled again.
        /// </summary>
        private void SentZeroModes(List<SyvaZoEventArgs> results, string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                ModalDialogHandler.Instance.AddToHistory("Floating I/O's funcs.", "Failed setting 'hidden' IO's to zero: "+error, EDialogTheme.Error);
            }
            else
            {
                ModalDialogHandler.Instance.AddToHistory("Floating I/O's funcs.", "All 'hidden' non-zero I/O's were set to zero", EDialogTheme.Default);
            }

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                Refresh();
            }));
        }
        
        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // Disconnects on every close attempt, including the ones that only hide the window.
            Disconnect();

            if (_RealClose)
                return;

            e.Cancel = true;
            Hide();
        }

    }
}
