using System;
using System.Collections.Generic;
using System.Windows.Controls;
using PCSuiteCommons.CustomControls;
using System.Windows;
using System.Windows.Threading;
using GeneralServices;
using SyvaZo;
using SyvaZo.Services;
using PCSuiteCommons;

namespace GeneralComms
{
    /// ##############################################################################
    /// <summary>
    /// This class manages sending or receiving a list of commands to/from UI controls. Command can be simple as with STB or
    /// a composite string if needed
    /// </summary>
    public class DataControlsUL
    {
        /// ##############################################################################
        private readonly BulkUploadExt _BulkUpload = new BulkUploadExt();
        /// ##############################################################################
        public Action<string> OnDone { get; set; }
        /// ##############################################################################
        public DataControlsUL()
        {
            // Forwards the bulk upload result; OnDone must be assigned before any upload ends,
            // since it is invoked without a null check.
            _BulkUpload.OnDone += err => OnDone(err);
        }
        /// ##############################################################################
        public void StartUploading(List<MsgToControlArgs> commands, string axis)
        {
            //When an axis changed, previous controller might not be connected anymore , plus we have to clean tooltips
            if (commands != null && commands.Count > 0)
            {
                // Tooltips are reset on the first control's dispatcher, so all controls in the
                // list are expected to share one UI thread.
                commands[0].UiControl.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    foreach (MsgToControlArgs cmd in commands)
                    {
                        bool isTBox = cmd.UiControl is TextBox;
                        // Tooltip handling is told whether the control is a plain TextBox; a
                        // SmartTextBox also passes this test.
                        Services.HandleControlTooltip(cmd.Message, cmd.UiControl, isTBox, cmd.Axis, cmd.DontTouchTooltip);
                    }
                }));
            }
            // Runs even for a null or empty list; the uploader receives it unchanged.
            _BulkUpload.StartUpload(axis, commands);
        }
        /// ##############################################################################
    }
}
