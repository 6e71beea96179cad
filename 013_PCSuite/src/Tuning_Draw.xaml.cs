/*
 * Presents the embedded DCControl as a main tool page, passing connect, disconnect, axis,
 * navigation and debug-key calls straight through to it. The control's download start and end
 * callbacks are relayed to the host as a request for exclusive communications access and its
 * release.
 */
using GeneralServices.Interfaces;
using PCSuiteCommons;
using System;
using System.Windows.Input;

namespace PCSuite
{
    public partial class Tuning_Draw : StyledUserControl, IMainTool
    {
        public Action ExclusiveCommsAccessRequested { get; set; }
        public Action ExclusiveCommsAccessRequestEnded { get; set; }
        public Tuning_Draw()
        {
            this.InitializeComponent();
            // Assigned rather than subscribed, so these replace any callbacks DCV held; unset host
            // actions are skipped by the null-conditional invoke.
            this.DCV.DrawControlDlStarted = () => { ExclusiveCommsAccessRequested?.Invoke(); };
            this.DCV.DrawControlDlEnded = () => { ExclusiveCommsAccessRequestEnded?.Invoke(); };
        }

        #region INTERFACE IMPLEMENTATIONS
        public bool IsCanExitApp()
        {
            // Tune mode bypasses the control's own exit check, and whenever exit is allowed
            // Cleanup runs here, so a true result already has side effects.
            bool ret = this.DCV.InTuneMode || this.DCV.IsCanExitApp();
            if (ret)
            {
                this.DCV.Cleanup();
            }
            return ret;
        }

        /// <see cref="IMainTool.Connect(string)"/>
        public void  Connect(string axis)
        {
            this.DCV.Connect(axis);
        }

        /// <see cref="IMainTool.Disconnect()"/>
        public void Disconnect()
        {
            this.DCV.Disconnect();
        }

        /// <see cref="IMainTool.IsCanExitPage()"/>
        public bool IsCanExitPage()
        {
            return this.DCV.IsCanNavigateAway();
        }

        /// <see cref="IMainTool.IsDataChanged()"/>
        public bool IsDataChanged()
        {
            // Always reports no unsaved changes; leaving the page is decided only by
            // IsCanExitPage.
            return false;
        }
        /// <see cref="IMainTool.IsAllowedConnected()"/>
        public bool IsAllowedConnected()
        {
            return true;
        }

        /// <see cref="IMainTool.DoShowCommunicationCombo()"/>
        public bool DoShowCommunicationCombo()
        {
            return true;
        }

        /// <see cref="IMainTool.DoShowGeneralButtons()"/>
        public bool DoShowGeneralButtons()
        {
            return true;
        }

        /// <see cref="IMainTool.DoShowAxisCombo()"/>
        public bool DoShowAxisCombo()
        {
            return true;
        }

        /// <see cref="IMainTool.AxisChanged(string)"/>
        public void AxisChanged(string axis)
        {
            this.DCV.SetPCSuiteAxis(axis);
        }

        public void ViewChanged(string newView) { }

        public void HandleDebugShortcuts(Key key)
        {
            this.DCV.HandleDebugShortcuts(key);
        }
        #endregion INTERFACE IMPLEMENTATIONS
    }
}
