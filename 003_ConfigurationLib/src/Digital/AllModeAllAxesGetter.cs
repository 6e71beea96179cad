/*
 * Reads a per-axis mode array and a per-axis I/O count for every axis in one bulk request, then
 * answers questions about the combined result. BeginProcess builds the query list and sends it.
 * GotAllAxesModes files the replies into per-axis lists and raises JobsDoneEvent, or ErrorEvent if
 * the send failed. GetDuplicatesStr and GetUnusedNonZeroData read that stored state, so they are
 * meaningful only after JobsDoneEvent. Each mode value packs a function number in its low 16 bits
 * and an axes bitmask in its high 16 bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using GeneralComms;
using PCSuiteCommons;
using static SyvaZo.CommAPIWrapper;
using StatusesLib;
using System.Text;

namespace ConfigurationLib.Digital
{
    internal class AllModeAllAxesGetter
    {
        public SimpleEvent ErrorEvent;

        public Action JobsDoneEvent { get; set; }

        /// <summary>
        /// Its OnDone hands the whole reply list to GotAllAxesModes in one call.
        /// </summary>
        readonly BulkSender _AllAxesModeSender = new BulkSender(true);
        readonly List<string> _AllAxesModeQuery = new List<string>();
        /// <summary>
        /// One list per axis in axis order, so the index is the axis letter minus 'A'; entry i
        /// holds array element i+1.
        /// </summary>
        readonly List<List<ModeResult>> _AllAxesModeResults = new List<List<ModeResult>>();
        readonly List<int> _AllAxesNumOfIOs = new List<int>();

        public AllModeAllAxesGetter()
        {
            //
            // Queries for ALL config axes!!!
            //
            _AllAxesModeSender.OnDone += GotAllAxesModes;
        }

        /// <summary>
        /// All three collections are cleared first, so a new call discards any earlier results.
        /// </summary>
        public void BeginProcess(string modeMnemonic, string numOfIO_Mnemonic, char currAxis, List<uint> currentAxisModes)
        {
            
            _AllAxesModeQuery.Clear();
            _AllAxesModeResults.Clear();
            _AllAxesNumOfIOs.Clear();

            MessageData modesMsgData = MessagesContainer.MnemonicToData[modeMnemonic.ToUpper()];

            for (int i = 0; i < IdentityContainer.NumberOfAxes; i++)
            {
                char axis = (char)(65 + i);

                // Modes already known for the current axis are reused and only the remaining
                // indices are queried; e.g. 3 known modes with MaxArrayIndex 8 queries indices 4
                // to 8, so list positions still match array indices.
                if (currentAxisModes != null && axis == currAxis)
                {
                    var newResults = currentAxisModes.Select(modeVal => new ModeResult(modeVal)).ToList();
                    _AllAxesModeResults.Add(newResults);

                    if (currentAxisModes.Count < modesMsgData.MaxArrayIndex)
                    {
                        for (int k = currentAxisModes.Count + 1; k <= modesMsgData.MaxArrayIndex; k++)
                        {
                            _AllAxesModeQuery.Add(string.Format("{0}{1}[{2}]", axis, modeMnemonic, k));
                        }
                    }
                }
                else
                {
                    _AllAxesModeResults.Add(new List<ModeResult>());

                    for (int k = 1; k <= modesMsgData.MaxArrayIndex; k++)
                    {
                        _AllAxesModeQuery.Add(string.Format("{0}{1}[{2}]", axis, modeMnemonic, k));
                    }
                }
            }

            // The I/O count queries go after every mode query, one per axis in axis order.
            for (int i = 0; i < IdentityContainer.NumberOfAxes; i++)
            {
                char axis = (char)(65 + i);
                _AllAxesModeQuery.Add(string.Format("{0}{1}", axis, numOfIO_Mnemonic));
            }
            _AllAxesModeSender.Send(_AllAxesModeQuery);
        }

        public string GetDuplicatesStr(List<int> allowedFuncs, string io)
        {
            StringBuilder retVal = new StringBuilder();

            // The last port has no later port to pair with, so the outer loop stops one short.
            for (int port = 0; port < _AllAxesModeResults.Count - 1; port++)
            {
                if (!CiInfoHandler.Instance.IsPortConnected((char)(65 + port)))
                    continue;

                List<ModeResult> modesPerPort = _AllAxesModeResults[port];

                for (int p = 0; p < modesPerPort.Count; p++)
                {
                    // Functions in allowedFuncs may repeat freely and are never reported.
                    if (allowedFuncs.Contains(modesPerPort[p].FuncVal))
                        continue;

                    for (int remainingPorts = port + 1; remainingPorts < _AllAxesModeResults.Count; remainingPorts++)
                    {
                        if (!CiInfoHandler.Instance.IsPortConnected((char)(65 + remainingPorts)))
                            continue;

                        List<ModeResult> innerModes = _AllAxesModeResults[remainingPorts];
                        for (int i = 0; i < innerModes.Count; i++)
                        {
                            if (allowedFuncs.Contains(innerModes[i].FuncVal))
                                continue;

                            // A clash needs the same function and overlapping axes masks; e.g.
                            // function 3 with mask 0b01 on port A entry 2 and mask 0b11 on port C
                            // entry 5 gives "Port A <io> #2 and Port C <io> #5".
                            if (modesPerPort[p].FuncVal == innerModes[i].FuncVal && 
                                (modesPerPort[p].AxesVal & innerModes[i].AxesVal) != 0)
                            {
                                retVal.Append("Port ").Append((char)(65 + port)).Append(' ').Append(io)
                                    .Append(" #").Append(p + 1).Append(" and Port ").Append((char)(65 + remainingPorts)).Append(' ').Append(io)
                                    .Append(" #").Append(i + 1).Append('\n');
                            }
                        }
                    }
                }
            }

            return retVal.ToString();
        }

        //for each port per inputs/outputs 
        //a list of all the unused non-zero definitions
        public List<PortNonZeroVals> GetUnusedNonZeroData()
        {
            List<PortNonZeroVals> retVal = new List<PortNonZeroVals>();

            for (int port = 0; port < _AllAxesModeResults.Count; port++)
            {
                if (!CiInfoHandler.Instance.IsPortConnected((char)(65 + port)))
                    continue;

                List<ModeResult> modesPerPort = _AllAxesModeResults[port];
                PortNonZeroVals pnz = new PortNonZeroVals((char)(65 + port));

                // Entries at or beyond the port's I/O count belong to I/Os the port does not have,
                // so only those are checked for a non-zero function.
                for (int i = _AllAxesNumOfIOs[port]; i < modesPerPort.Count; i++)
                {
                    if (modesPerPort[i].FuncVal == 0)
                        continue;
                    pnz.NonZeroIndex.Add(i + 1);
                    // The stored value keeps the axes mask and zeroes the function; e.g. AxesVal 2
                    // gives 0x20000.
                    pnz.ValueToSet.Add(modesPerPort[i].AxesVal << 16);
                }

                if (pnz.NonZeroIndex.Count > 0)
                    retVal.Add(pnz);
            }
            
            return retVal;
        }

        class ModeResult
        {
            public readonly ushort FuncVal;
            public readonly ushort AxesVal;

            public ModeResult(uint modeVal)
            {
                // For example, 0x00030005 splits into FuncVal 5 and AxesVal 3.
                FuncVal = (ushort)(modeVal & ushort.MaxValue);
                AxesVal = (ushort)(modeVal >> 16);
            }
        }

        void GotAllAxesModes(List<SyvaZoEventArgs> results, string error)
        {
            // On error the replies are not stored and JobsDoneEvent is not raised.
            if (!string.IsNullOrEmpty(error))
            {
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(error));
                return;
            }

            foreach (SyvaZoEventArgs result in results)
            {
                // A reply counts as an I/O count when its sent text contains "CiIdentity". Counts
                // are appended in reply order, so the per-port lookup in GetUnusedNonZeroData
                // needs them in axis order.
                if (result.MsgSent.Contains("CiIdentity"))
                {
                    _AllAxesNumOfIOs.Add(int.Parse(result.MsgReceived));
                    continue;
                }

                uint modeVal;
                // A reply that does not parse is stored as mode value 0.
                uint.TryParse(result.MsgReceived, out modeVal);

                // The first character of the sent query is the axis letter, which picks the list.
                int portIndex = result.MsgSent[0] - 65;
                _AllAxesModeResults[portIndex].Add(new ModeResult(modeVal));
            }

            JobsDoneEvent?.Invoke();
        }

        /// <summary>
        /// Describes a port that has hidden values
        /// </summary>
        internal class PortNonZeroVals
        {
            public char Port { get; }
            public List<int> NonZeroIndex { get; } = new List<int>();     //1-based
            public List<int> ValueToSet { get; } = new List<int>();

            public PortNonZeroVals(char port)
            {
                Port = port;
            }

            public static string GetNonZeroMsg(List<PortNonZeroVals> nzv, string modeMnemonic)
            {
                string retVal = "Unused (hidden for connected remote unit) " + modeMnemonic + " definitions detected:\n\n";

                foreach (PortNonZeroVals port in nzv)
                {
                    retVal += port.GetDescription(modeMnemonic) + "\n";
                }

                return retVal + "\nIt's strongly recommended to set the hidden definitions to '0'." +
                    "\nSet to '0' prior to applying all?";
            }

            public string GetDescription(string param)
            {
                if (NonZeroIndex.Count == 0)
                    return "";

                // For example, "Port B: XM[9, 10] are non-zero".
                string retVal = string.Format("Port {0}: {1}[", Port, param);
                for (int i = 0; i < NonZeroIndex.Count; i++)
                {
                    retVal += NonZeroIndex[i].ToString();
                    if (i < NonZeroIndex.Count - 1)
                        retVal += ", ";
                }
                return retVal + "] are non-zero";
            }
        }
    }
}
