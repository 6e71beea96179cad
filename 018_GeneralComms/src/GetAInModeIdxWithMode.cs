/*
 * Finds which AInMode entry of the controller holds a required mode for a given axis. Start builds
 * one request per array index, or a single request when AInMode is not an array, and sends them
 * together through a BulkSender. GotBulk scans the replies in order and reports the first match,
 * or -1, through OnDone.
 */
using System;
using System.Collections.Generic;
using SyvaZo;
using SyvaZo.Services;
using PCSuiteCommons;

namespace GeneralComms
{
    /// ##############################################################################
    /// <summary>
    /// Bulk sends AInMode messages and returns index>=1 if the required mode is set, 0 if there is exactly one, or -1 if not found
    /// </summary>
    public class GetAInModeIdxWithMode
    {
        /// ##############################################################################
        private string _Axis;
        private int _RequiredMode;
        /// ##############################################################################
        public Action<int, string> OnDone { get; set; }
        /// ##############################################################################
        private readonly BulkSender _BulkSender = new BulkSender(true) { SuppressErrorMessage = true };
        /// ##############################################################################
        public GetAInModeIdxWithMode()
        {
            _BulkSender.OnDone += GotBulk;
        }
        /// ##############################################################################
        public bool Start(string axis, int requiredMode)
        {
            // When the controller does not know AInMode, Start returns false without sending
            // anything, and OnDone is not raised for that call.
            var aInModeData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("AInMode");
            if (aInModeData == null)
            {
                return false;
            }

            _Axis = axis;
            _RequiredMode = requiredMode;
            var toSend = new List<string>();
            if (aInModeData.IsArray)
            {
                for (int i = 1; i <= aInModeData.MaxArrayIndex; ++i)
                {
                    toSend.Add($"{_Axis}AInMode[{i}]");
                }
            }
            else
            {
                toSend.Add(_Axis + "AInMode");
            }

            _BulkSender.Send(toSend);
            return true;
        }
        /// ##############################################################################
        private void GotBulk(List<SyvaZoEventArgs> results, string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                OnDone?.Invoke(-1, error);
                return;
            }

            int modeIdx = -1;
            for (int i = 0; i < results.Count; ++i)
            {
                if (IsRequiredMode(results[i]))
                {
                    // Replies are in request order, so i + 1 is the array index that was sent. A
                    // single reply gives 0 whether AInMode is a scalar or an array of one.
                    modeIdx = results.Count == 1 ? 0 : i + 1;
                    break;
                }
            }

            OnDone?.Invoke(modeIdx, "");
        }
        /// ##############################################################################
        private bool IsRequiredMode(SyvaZoEventArgs e)
        {
            // Each reply packs the mode in its low 16 bits and an axis bitmask in its high 16
            // bits; a reply that fails to parse leaves data at 0.
            uint.TryParse(e.MsgReceived, out uint data);
            uint aInMode = data & 0xffff;
            uint axisBits = (data >> 16) & 0xffff;
            // A zero mask counts as bit 0, the first axis. Example: 0x00030005 is mode 5 for axes
            // 0 and 1, while a plain 5 is mode 5 for axis 0 only.
            if (axisBits == 0) axisBits = 1;
            uint mask = (uint)1 << NumbersHelper.ToAxisIdx(_Axis);
            return aInMode == _RequiredMode && (axisBits & mask) != 0;
        }
        /// ##############################################################################
    }
}
