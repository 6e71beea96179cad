/*
 * Reads the identity and I/O counts of a remote unit through one bulk request and keeps the
 * results in privately set properties. SetForController fills in local controller values and
 * clears the rest. Refresh sends eight queries prefixed by the axis. GotCiStatus, hooked to the
 * sender's completion in the constructor, parses the replies by position and then raises OnDone.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteControls;
using System;
using System.Collections.Generic;

namespace StatusesLib
{
    public class RemoteUnitID
    {
        /// <summary>
        /// Query names for the I/O counts; Refresh prefixes each with the axis string before
        /// sending.
        /// </summary>
        public const string CiNumOfDIn = "CiIdentity[5]";
        public const string CiNumOfDOut = "CiIdentity[6]";
        public const string CiNumOfDOutIsoFull = "CiIdentity[7]";
        public const string CiNumOfAIn = "CiIdentity[8]";
        public const string CiNumOfAOut = "CiIdentity[9]";

        public Action OnDone { get; set; }

        public string Error { get; private set; } = "";
        public bool IsError => !string.IsNullOrEmpty(Error);

        public bool RemoteConnected { get; private set; } = false;
        public int CiDeviceType { get; private set; } = 0;
        public int Type { get; private set; } = 0;
        public int SubType { get; private set; } = 0;
        public int Variant { get; private set; } = 0;
        public int AmpRev { get; private set; } = 0;

        public int NumOfDIn { get; private set; } = 0;
        public int NumOfDOut { get; private set; } = 0;
        public int NumOfDOutIsoFull { get; private set; } = 0;
        public int NumOfAOut { get; private set; } = 0;
        public int NumOfAIn { get; private set; } = 0;

        private readonly BulkSender _GetCiStatus = new BulkSender(true);

        public RemoteUnitID(bool suppressErrMsg)
        {
            _GetCiStatus.SuppressErrorMessage = suppressErrMsg;
            _GetCiStatus.OnDone += GotCiStatus;
        }

        public void SetForController(int productType, int variant)
        {
            Error = "";
            RemoteConnected = false;
            CiDeviceType = productType;
            // A negative variant is stored as 0, e.g. -1 becomes 0.
            Variant = variant < 0 ? 0 : variant;
            NumOfDIn = NumOfDOut = NumOfDOutIsoFull = NumOfAOut = NumOfAIn = AmpRev = Type = SubType = 0;
        }

        public void Refresh(string axis)
        {
            // The order of these eight queries must match the index order in GotCiStatus, which
            // reads the replies by position.
            _GetCiStatus.Send(new List<string>
            {
                axis + "CiStatus[1]",
                axis + "CiDeviceType",
                axis + "CiIdentity[21]",
                axis + RemoteUnitID.CiNumOfDIn,
                axis + RemoteUnitID.CiNumOfDOut,
                axis + RemoteUnitID.CiNumOfDOutIsoFull,
                axis + RemoteUnitID.CiNumOfAIn,
                axis + RemoteUnitID.CiNumOfAOut,
            });
        }

        private void GotCiStatus(List<SyvaZoEventArgs> results, string state)
        {
            // A non-empty state is the error text; on error every count is zeroed, but
            // CiDeviceType keeps its previous value.
            Error = state;
            if (!string.IsNullOrEmpty(state))
            {
                RemoteConnected = false;
                NumOfDIn = NumOfDOut = NumOfDOutIsoFull = NumOfAOut = NumOfAIn = AmpRev = Variant = SubType = Type = 0;
            }
            else
            {
                int i = 0;
                // Each reply goes through int.Parse, which throws on non-numeric text; the device
                // type is split into Type and SubType by CiCommons, and Variant is reset to 0.
                RemoteConnected = CiCommons.IsRemoteConnected(int.Parse(results[i++].MsgReceived));
                CiDeviceType = int.Parse(results[i++].MsgReceived);
                CiCommons.GetTypeSubType(CiDeviceType, out int type, out int subType);
                Type = type;
                SubType = subType;
                Variant = 0;
                AmpRev = int.Parse(results[i++].MsgReceived);

                NumOfDIn = int.Parse(results[i++].MsgReceived);
                NumOfDOut = int.Parse(results[i++].MsgReceived);
                NumOfDOutIsoFull = int.Parse(results[i++].MsgReceived);
                NumOfAIn = int.Parse(results[i++].MsgReceived);
                NumOfAOut = int.Parse(results[i++].MsgReceived);
            }

            // Raised after both success and error, so IsError is what tells the two apart.
            OnDone?.Invoke();
        }
    }
}
