/*
 * Wraps an IDE control for user programs, forwarding connect, disconnect, axis changes and debug
 * shortcut keys to it. The page reports no unsaved data of its own. The control's download start
 * and end, kill-all and snapshot-button callbacks are relayed to four Action properties set by the
 * host; each is invoked with ?. so an unset one is skipped.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using GeneralServices;
using GeneralServices.Interfaces;
using IdeLib;

namespace PCSuite
{
    public partial class Program_IDE_UPL : UserControl, IMainTool
    {
        public Action ExclusiveCommsAccessRequested    { get; set; }
        public Action ExclusiveCommsAccessRequestEnded { get; set; }
        public Action KillAllRequested                 { get; set; }
        public Action OpenFloatingUP_WindowDataTab     { get; set; }

        //-------------------------------------------------------------------
        public Program_IDE_UPL()
        {
            InitializeComponent();

            // The lambdas read the properties when invoked, so the host may assign them after
            // construction.
            IDE_Control.UserProgramDlStarted = () => ExclusiveCommsAccessRequested?.Invoke();
            IDE_Control.UserProgramDlEnded   = () => ExclusiveCommsAccessRequestEnded?.Invoke();             
            IDE_Control.KillAllRequested     = () => KillAllRequested?.Invoke();     
            IDE_Control.ShowSnapshotBtnPressed = () => OpenFloatingUP_WindowDataTab?.Invoke();
        }

        public bool IsCanExitApp()
        {
            // Exit is allowed during a debug session or when the control agrees, and cleanup runs
            // only when exit is allowed.
            bool res = IDE_Control.InDebugSession || IDE_Control.IsCanExitApp();
            
            if (res)
            {
                IDE_Control.Cleanup();
            }

            return  res;
        }

        //-------------------------------------------------------------------
        #region IMainTool Implementation
        public void Connect(string axis)
        {
            IDE_Control.Connect(axis);
        }

        public void Disconnect()
        {
            IDE_Control.Disconnect();
        }

        public bool IsCanExitPage()
        {
            // The IDE control alone decides whether navigation away is allowed.
            return IDE_Control.IsCanNavigateAway();
        }

        public bool IsDataChanged()
        {
            // Always false, so change tracking is left to IsCanNavigateAway above.
            return false;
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
            return  true;
        }

        public void AxisChanged(string axis)
        {
            IDE_Control.Axis = axis;
        }

        public void ViewChanged(string newView)
        {
            
        }
        #endregion
        
        //-------------------------------------------------------------------
        #region API
        public void HandleDebugShortcuts(Key key)
        {
            IDE_Control.HandleDebugShortcuts(key);
        }
        #endregion
    }
}
