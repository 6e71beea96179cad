/*
 * Hosts the IdeControl as a main tool page, relaying its user-program download start and end,
 * kill-all and snapshot-button callbacks to actions the host sets. Connection, axis and debug-key
 * calls pass straight through to the control. Unset host actions are skipped through
 * null-conditional invokes.
 */
using System;
using System.Windows.Input;
using GeneralServices.Interfaces;
using IdeLib;
using PCSuiteCommons;


namespace PCSuite
{
    public partial class Program_IDE_UPL : IMainTool
    {
        /// <summary>
        /// Invoked when a user-program download starts; ExclusiveCommsAccessRequestEnded is invoked
        /// when it ends.
        /// </summary>
        public Action ExclusiveCommsAccessRequested { get; set; }
        public Action ExclusiveCommsAccessRequestEnded { get; set; }
        public Action KillAllRequested { get; set; }
        public Action OpenFloatingUP_WindowDataTab { get; set; }


        public Program_IDE_UPL()
        {
            InitializeComponent();

            // Assigning replaces any handler already on the control, so these relays are its only
            // listeners.
            IDE_Control.UserProgramDlStarted = () =>
            {
                ExclusiveCommsAccessRequested?.Invoke();
            };
            IDE_Control.UserProgramDlEnded = () =>
            {
                ExclusiveCommsAccessRequestEnded?.Invoke();
            };
            IDE_Control.KillAllRequested = () =>
            {
                KillAllRequested?.Invoke();
            };
            IDE_Control.ShowSnapshotBtnPressed = () =>
            {
                OpenFloatingUP_WindowDataTab?.Invoke();
            };
        }

        public bool IsCanExitApp()
        {
            // Returns true when a debug session is active or the control allows exit, cleaning up
            // first; otherwise false, with no cleanup.
            var inDebug = IDE_Control.InDebugSession || IDE_Control.IsCanExitApp();
            if (inDebug) IDE_Control.Cleanup();

            return inDebug;
        }

        public void Connect(string axis) => IDE_Control.Connect(axis);
        public void Disconnect() => IDE_Control.Disconnect();
        public bool IsCanExitPage() => IDE_Control.IsCanNavigateAway();
        /// <summary>
        /// Always false, so leaving depends only on IsCanNavigateAway.
        /// </summary>
        public bool IsDataChanged() => false;
        public bool IsAllowedConnected() => true;
        public bool DoShowCommunicationCombo() => true;
        public bool DoShowGeneralButtons() => true;
        public bool DoShowAxisCombo() => true;
        public void AxisChanged(string axis) => IDE_Control.Axis = axis;
        public void ViewChanged(string newView) { }
        public void HandleDebugShortcuts(Key key) => IDE_Control.HandleDebugShortcuts(key);
    }
}
