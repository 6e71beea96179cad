/*
 * Moves one axis's setup between the controller and an AxisSetup instance through two BulkSenders.
 * Upload sends the query list and, on success, fills AxisSetupData before raising OnDoneUpload.
 * Download sends the apply list built from AxisSetupData, then reports through OnDoneDownload or
 * OnError.
 */
using System;
using System.Collections.Generic;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using GeneralComms;

namespace BRALAZA
{
    public class AxisSetupSync
    {
        public Action OnDoneUpload { get; set; }
        public Action OnDoneDownload { get; set; }
        public Action<string> OnError { get; set; }

        internal AxisSetup AxisSetupData { get; private set; } = new AxisSetup();
        private readonly BulkSender _Upload = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly BulkSender _Download = new BulkSender(true) { SuppressErrorMessage = true };

        public AxisSetupSync()
        {
            this._Upload.OnDone += this.DoneUpload;
            this._Download.OnDone += this.DoneDownload;
        }

        public void Upload(char axis)
        {
            List<string> l = AxisSetup.GetQueryCommands(axis);
            this._Upload.Send(l);
        }

        public void Download(char axis)
        {
            List<string> l = this.AxisSetupData.GetApplyCommands(axis);
            // The modification flag goes last, after every parameter write in the batch.
            l.Add(string.Format("A{0}={1}", AxisSetup.SetupModFlag, AxisSetup.SetupModVal));
            
            this._Download.Send(l);
        }

        private void DoneUpload(List<SyvaZoEventArgs> results, string state)
        {
            // An empty state string means every reply arrived; any other value is the error text.
            if (string.IsNullOrEmpty(state))
            {
                this.AxisSetupData.Populate(results);
                this.OnDoneUpload?.Invoke();
            }
            else
            {
                // A failed read replaces the data with a fresh instance, so no half-filled values
                // survive; its null AxisName makes a later Download throw until an Upload
                // succeeds.
                this.AxisSetupData = new AxisSetup();
                this.OnError?.Invoke(state);
            }
        }
        private void DoneDownload(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
                this.OnError?.Invoke(state);
            else
                this.OnDoneDownload?.Invoke();
        }
    }
}
