/*
 * Edits the display units and scale factor of each axis in every user-units group the controller
 * supports. Connect records whether the feature exists and shows either the editor or a notice.
 * RefreshAll rebuilds one group control for each supported enum value. ApplyAll checks for
 * changes, validity and user confirmation, then asks for exclusive communications. The write
 * happens in the callback, which sends each changed axis, releases the exclusive access, sends
 * Save and reports the result. The check box switches a process-wide flag on
 * CommAPIWrapper.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using SyvaZo;
using SyvaZo.Services.UserUnits;
using GeneralComms;
using PCSuiteControls;
using QualaTix;
using GeneralServices;
using PCSuiteCommons;
using SyvaZo.Services;

namespace ConfigurationLib.UserUnits
{
    public partial class Config_UserUnits : IConfiguration, ISnapshotPage
    {
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        public string Axis {get; set; }

        internal static string ToolNameL => MenuIcons.S_Config_UserUnits;

        /// <summary>
        /// Holds the same controls that are children of UG_Groups. Clear empties both together.
        /// </summary>
        readonly List<Config_UserUnitsGroup> _Groups = new List<Config_UserUnitsGroup>();
        private readonly SyvaZoExclusiveCommsManager _ExComms = new SyvaZoExclusiveCommsManager();
        private readonly APISendWrapper _SendSave = new APISendWrapper(true);

        private bool _Supported = false;

        public Config_UserUnits()
        {
            InitializeComponent();

            CHECKB_Enable.Checked += (s, e) =>
            {
                CommAPIWrapper.Instance.ApplyUserUnits = true;
            };
            CHECKB_Enable.Unchecked += (s, e) =>
            {
                CommAPIWrapper.Instance.ApplyUserUnits = false;
            };
        }
        public void Connect(string axis)
        {
            this.Axis = axis; // Not used, but...
            // RefreshAll and ApplyAll depend on this cached flag, so Connect must run before them.
            _Supported = CommAPIWrapper.MessagesContainer.UserUnitsSupported;

            if (_Supported)
            {
                CTRL_Notice.Visibility = Visibility.Collapsed;
                SP_Main.Visibility = Visibility.Visible;
            }
            else
            {
                SP_Main.Visibility = Visibility.Collapsed;
                CTRL_Notice.Visibility = Visibility.Visible;
            }
        }
        public void Disconnect() => Clear();
        public bool IsDataChanged() => _Groups.Any(g => g.DataChanged);
        public void RefreshAll()
        {
            // Clearing first keeps repeated refreshes from duplicating groups. UploadEndedEvent is
            // raised even when unsupported, with no groups built.
            Clear();

            if (_Supported)
                foreach (UUGroups g in Enum.GetValues(typeof(UUGroups)).Cast<UUGroups>())
                    CreateGroupIfSupported(g);

            UploadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }
        /// <summary>
        /// Every early exit raises DownloadEndedEvent with a reason. On success that event comes
        /// later, from OnStartedExclusiveComms.
        /// </summary>
        public void ApplyAll()
        {
            if (!_Supported)
            {
                DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs(Local.UnsupportedOperation));
                return;
            }

            if (_Groups.Count(d => d.DataChanged) == 0)
            {
                // Notify
                ModalDialogHandler.Instance.Show(ToolNameL, Local.NoChangesDetected, EDialogTheme.Ok);

                DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs(Local.NotNeeded));
                return;
            }

            if (_Groups.Any(g => !g.IsValid))
            {
                // Only the first invalid group is named in the dialog.
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.InvalidData, _Groups.First(d => !d.IsValid).Group), EDialogTheme.Accept);
                DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs(Local.InvalidData_UserUnits));
                return;
            }

            if (!ModalDialogHandler.Instance.Show(ToolNameL, Local.Confirm_WriteAndSave, EDialogTheme.Accept, Local.Yes, Local.Cancel))
            {
                DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs(Local.OperationCanceled));
                return;
            }

            _ExComms.Start(CommAPIWrapper.Instance, OnStartedExclusiveComms);
        }
        private void CreateGroupIfSupported(UUGroups group)
        {
            var messageGroup = CommAPIWrapper.MessagesContainer.TryGetUserUnitsGroup(group);
            // A group is skipped if the controller has no such group or the group defines no
            // units.
            if (messageGroup is null || !messageGroup.HasUnits)
                return;

            var config = new Config_UserUnitsGroup(messageGroup);
            _Groups.Add(config);

            UG_Groups.Children.Add(config);
        }
        /// <summary>
        /// A non-empty state means exclusive access failed. It is thrown into the catch, which
        /// raises ErrorEvent, and the finally block still runs.
        /// </summary>
        private void OnStartedExclusiveComms(string state)
        {
            UUErrors err = UUErrors.None;
            try
            {
                if (!string.IsNullOrEmpty(state))
                    throw new Exception(Local.Format(Local.ExclusiveCommsError, state));

                foreach (var groupCtrl in _Groups.Where(d => d.DataChanged))
                {
                    foreach (var cp in groupCtrl.AxesUnits.Where(p => p.Value.DataChanged))
                    {
                        string units = ""; double factor = 0;
                        // The values are read synchronously through the dispatcher, because WPF
                        // controls can only be read on their owning thread.
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                        {
                            units  = cp.Value.TBOX_Units.Text;
                            factor = cp.Value.SFTB_Factor.Value;
                        }));

                        char axis = cp.Key;
                        err = CommAPIWrapper.MessagesContainer.TrySetUnitsSync(CommAPIWrapper.Instance, groupCtrl.Group, axis, units, factor);
                        // The first failing axis stops the whole write. Groups finished before it
                        // are already cleared, and the failing group keeps its changed flag.
                        if (err != UUErrors.None)
                            throw new Exception(Local.Format(Local.SettingGroupError, groupCtrl.Group, axis, err));
                    }
                    // A group's flag is cleared only after all of its changed axes were accepted.
                    groupCtrl.ClearDataChanged();
                }

                DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
            }
            catch (Exception ex)
            {
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(ex.Message));
            }
            finally
            {
                // The exclusive access is released on every path, including failure. Save is sent
                // only when exclusive access was taken, since nothing is written without it.
                _ExComms.End(CommAPIWrapper.Instance, _ => { });
                if (string.IsNullOrEmpty(state))
                    _SendSave.SendMessage("A", "Save");

                // "Partial" is reported when a TrySetUnitsSync call returned an error or when
                // exclusive access failed.
                bool partial = err != UUErrors.None || !string.IsNullOrEmpty(state);
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.UserUnitsDataDownloaded, partial ? Local.PartiallyDownloaded : ""), partial ? EDialogTheme.Accept : EDialogTheme.Ok);
            }
        }
        private void Clear()
        {
            _Groups.Clear();
            UG_Groups.Children.Clear();
        }
        /// <summary>
        /// This page contributes no snapshot parameters.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
        }
    }
}
