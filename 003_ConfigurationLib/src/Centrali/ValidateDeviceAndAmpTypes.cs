using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using GeneralComms;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;

namespace ConfigurationLib.Centrali
{
    /// <summary>
    /// Wrapper for identity checks when downloading a parameter file, before downloading parameters to make sure DeviceTypes and AmpTypes are valid.
    /// </summary>
    internal class ValidateDeviceAndAmpTypes
    {
        /// <summary>
        /// Assign final action to take.
        /// </summary>
        /// <param name="continueWith">Final action</param>
        /// <param name="stat">Device statuses containing local DeviceTypes to verify against the remote values</param>
        /// <param name="checkAmpType">Should also check that the AmpType matches the DeviceType</param>
        public void StartWork(Action<bool> continueWith, List<CentraliStatuses> stat, bool checkAmpType)
        {
            // Stored per call, so a new StartWork replaces the continuation and flags of any
            // earlier run; the continuation gets true to proceed with the download and false to
            // abort.
            _ContinueWith = continueWith;
            _CheckAmpType = checkAmpType;

            // Indexed by port, in the same order as the statuses, and later compared index by
            // index with the remote values read back.
            _CurrentDeviceTypes = new List<int>();
            foreach (CentraliStatuses s in stat)
            {
                _CurrentDeviceTypes.Add(s.GetDeviceType());
            }
            // now, read device types and amp types to see if there are discrepancies
            List<string> allQueries = new();
            // Two queries per axis, device type first, then AmpType; GotStuff relies on this
            // interleaving to split results by even and odd index.
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                char axis = NumbersHelper.ToAxis(i);
                allQueries.Add($"{axis}CiDeviceType");
                allQueries.Add($"{axis}AmpType");
            }
            // Replies arrive through GotStuff, which is attached in the constructor.
            _Sender.Send(allQueries);
        }

        /// <summary>
        /// Asks the user if he approves a change in device type (UnitType)
        /// </summary>
        /// <param name="mismatchPorts">Ports which got mismatching device types</param>
        /// <returns>True if user approves change</returns>
        public static bool ApproveDeviceTypeChange(string mismatchPorts)
        {
            // A single port has no comma, so "X" reads as singular and "X,Y" as plural.
            bool plural = mismatchPorts.Contains(',');
            string s = plural ? "s" : string.Empty;
            string r = plural ? "are" : "is";
            string body = $"The remote device unit type{s} of port{s} {mismatchPorts} {r} to be modified.\n\nConnecting to a new device type may overwrite some of the controller parameters, in order to force them into the allowed range of the new unit type.\n\nContinue with the process?\n(You may want to cancel, and first upload the parameters to a file)";
            return ModalDialogHandler.Instance.Show("Central-i", body, EDialogTheme.White, "Continue", "Cancel");
        }

        /// <summary>
        /// Asks the user if he approves a change in AmpType
        /// </summary>
        /// <param name="mismatchPorts">Ports which got mismatching AmpTypes</param>
        /// <returns>True if user approves change</returns>
        public static bool ApproveAmpTypeChange(string mismatchPorts)
        {
            bool plural = mismatchPorts.Contains(',');
            string s = plural ? "s" : string.Empty;
            string body = $"The AmpType definition (see Config/CFG page) of port{s} {mismatchPorts} does not match the remote device type{s} set in this page.\n\nPCSuite can set the correct AmpType{s} automatically.\n\nChange AmpType, or cancel process?";
            return ModalDialogHandler.Instance.Show("Central-i", body, EDialogTheme.White, "Change", "Cancel");
        }

        /// <summary>
        /// Gets a parameter string indicating what AmpType should be, if there's a mismatch, or empty string if no change is needed
        /// </summary>
        /// <param name="type">Value of device type, see <see cref="CiCommons.GetTypeSubType(int, out int, out int)"/></param>
        /// <param name="ampType">Current AmpType value</param>
        /// <returns>String appropriate for a call to <see cref="CiInfoHandler.Apply(string)"/></returns>
        public static string GetCorrectAmpType(int type, int ampType)
        {
            // Only the subtype matters here; the main type is ignored.
            CiCommons.GetTypeSubType(type, out _, out int subtype);
            switch (subtype)
            {
                case 257:
                case 258:
                case 259:
                case 336:
                    // For these subtypes the only correct AmpType is 0, so a change is requested
                    // only when the current value differs. The returned text has no axis prefix;
                    // the caller prepends one.
                    return ampType == 0 ? string.Empty : "AmpType=0";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gate for verifying device types and amp types
        /// </summary>
        private readonly BulkSender _Sender = new(true)
        {
            SuppressErrorMessage = true
        };

        /// <summary>
        /// Gate for applying on AmpType-change
        /// </summary>
        private readonly BulkSender _ApplyAmpType = new(true)
        {
            SuppressErrorMessage = true
        };

        /// <summary>
        /// Assign events
        /// </summary>
        public ValidateDeviceAndAmpTypes()
        {
            // Both senders report through events, so the whole check is asynchronous and ends only
            // when _ContinueWith is invoked.
            _Sender.OnDone += GotStuff;
            _ApplyAmpType.OnDone += AppliedAmpType;
        }

        /// <summary>
        /// Continuation action (after the types are checked)
        /// </summary>
        private Action<bool> _ContinueWith;

        /// <summary>
        /// DeviceTypes read from remote
        /// </summary>
        private List<int> _DeviceTypes;

        /// <summary>
        /// AmpTypes (parameter) read from remote
        /// </summary>
        private List<int> _AmpTypes;

        /// <summary>
        /// Current DeviceTypes (internal, being uploaded) in ports with internal devices. -1 elsewhere
        /// </summary>
        private List<int> _CurrentDeviceTypes;

        /// <summary>
        /// Should also verify the match between DeviceType and AmpType
        /// </summary>
        private bool _CheckAmpType;

        /// <summary>
        /// Got results, compare under different circumstances
        /// </summary>
        /// <param name="results">Results from sender gate</param>
        /// <param name="state">Error string on failure</param>
        private void GotStuff(List<SyvaZoEventArgs> results, string state)
        {
            // A failed bulk read leaves the remote state unknown, so the download is aborted and
            // never continued blindly.
            if (!string.IsNullOrEmpty(state))
            {
                ModalDialogHandler.Instance.Force("Central-i", "Failed reading remote unit CiDeviceType - remote state unknown." +
                        "\nThis indicates an internal error." +
                        "\nPlease contact Cynevex for support.");
                _ContinueWith?.Invoke(false);
                return;
            }

            _DeviceTypes = new List<int>();
            _AmpTypes = new List<int>();
            // Results follow the query order of StartWork: even index is CiDeviceType, odd index
            // is AmpType for the same axis. Example: results 0 and 1 belong to axis 0, results 2
            // and 3 to axis 1.
            for (int i = 0; i < results.Count; i++)
            {
                // A single failed query aborts the whole check.
                if (results[i].IsError)
                {
                    ModalDialogHandler.Instance.Force("Central-i", ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(results[i]));
                    _ContinueWith?.Invoke(false);
                    return;
                }
                // int.Parse throws if the reply is not an integer.
                int val = int.Parse(results[i].MsgReceived);
                if (i % 2 == 0)
                {
                    _DeviceTypes.Add(val);
                }
                else
                {
                    _AmpTypes.Add(val);
                }
            }

            // DeviceType difference
            string diff = string.Empty;
            // Iterates over the local list, so it assumes the remote read returned at least as
            // many axes as there are local statuses.
            for (int i = 0; i < _CurrentDeviceTypes.Count; i++)
            {
                if (_CurrentDeviceTypes[i] != _DeviceTypes[i])
                {
                    diff += $"{NumbersHelper.ToAxis(i)},";
                }
            }
            diff = diff.TrimEnd(',');
            // Approval is asked only when some port differs; declining aborts before any AmpType
            // check.
            if (!string.IsNullOrEmpty(diff) && !ApproveDeviceTypeChange(diff))
            {
                _ContinueWith?.Invoke(false);
                return;
            }

            // if we're not checking the amp type, continue now
            if (!_CheckAmpType)
            {
                _ContinueWith?.Invoke(true);
                return;
            }

            // check amp type
            string ampdiff = string.Empty;
            List<string> changeAmpTypeCmd = new();
            for (int i = 0; i < _CurrentDeviceTypes.Count; i++)
            {
                // we only apply amp type on current units
                if ((_CurrentDeviceTypes[i] & 0xFFFF) != 1)
                {
                    continue;
                }
                // Uses the local device type, not the remote one, since the local type is the one
                // about to be downloaded.
                string s = GetCorrectAmpType(_CurrentDeviceTypes[i], _AmpTypes[i]);
                if (!string.IsNullOrEmpty(s))
                {
                    char ax = NumbersHelper.ToAxis(i);
                    ampdiff += $"{ax},";
                    // Produces a command such as "XAmpType=0" for the port that needs it.
                    changeAmpTypeCmd.Add($"{ax}{s}");
                }
            }
            ampdiff = ampdiff.TrimEnd(',');
            if (string.IsNullOrEmpty(ampdiff))
            {
                _ContinueWith?.Invoke(true);
                return;
            }
            if (ApproveAmpTypeChange(ampdiff))
            {
                // The outcome is reported later by AppliedAmpType, which invokes the continuation.
                _ApplyAmpType.Send(changeAmpTypeCmd);
            }
            else
            {
                _ContinueWith?.Invoke(false);
            }
        }

        private void AppliedAmpType(List<SyvaZoEventArgs> results, string state)
        {
            // Success requires both no gate-level error and no per-command error.
            bool success = string.IsNullOrEmpty(state) && results.All(d => !d.IsError);
            if (!success)
            {
                ModalDialogHandler.Instance.Force("Central-i", "Failed setting AmpType");
            }
            _ContinueWith?.Invoke(success);
        }
    }
}
