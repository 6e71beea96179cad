using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using StatusesLib;
using GeneralComms;
using PCSuiteCommons;
using SyvaZo.Services;
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using System.Text;
using System.Windows.Media;

namespace ConfigurationLib.Centrali
{
    /// <summary>
    /// High function.
    /// Started on some mnemonic of inputs/outputs, which gives a high/low value describing the all-unit status of that function
    /// </summary>
    public class AllModeAllAxesGetter
    {
        /// <summary>
        /// Error has occured
        /// </summary>
        public GeneralServices.SimpleEvent ErrorEvent;
        /// <summary>
        /// Raised once all mode and I/O count replies have been stored.
        /// </summary>
        public Action JobsDoneEvent { get; set; }

        /// <summary>
        /// Prepare the result list
        /// </summary>
        public AllModeAllAxesGetter()
        {
            _AllAxesModeSender.OnDone += GotAllAxesModes;
        }

        /// <summary>
        /// Begin the process, which checks the input's function for each axes.
        /// </summary>
        /// <param name="modeMnemonic">Mnemonic of parameter to check in all ports</param>
        /// <param name="numOfIO_Mnemonic">Mnemonic of parameter to get number of I/Os</param>
        /// <param name="currAxis">The axis we have live in current state</param>
        /// <param name="currentAxisModes">The axis current modes, list (index 0 <=> mode 1)</param>
        public void BeginProcess(string modeMnemonic, string numOfIO_Mnemonic, char currAxis, List<uint> currentAxisModes)
        {
            // queries to send
            _AllAxesModeQuery.Clear();
            // All three lists are cleared together; results are rebuilt by axis index, so a stale
            // entry would shift every later axis.
            _AllAxesModeResults.Clear();
            _AllAxesNumOfIOs.Clear();

            // for getting the number of maximal modes
            MessageData mData = CommAPIWrapper.MessagesContainer.MnemonicToData[modeMnemonic.ToUpper()];

            //per axis modes retrieving
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                // Results are added in axis order, so _AllAxesModeResults[i] always belongs to
                // axis i.
                char currAx = NumbersHelper.ToAxis(i);
                //case of currAx with currentAxisModes signed
                if (currentAxisModes != null && currAx == currAxis)
                {
                    // convert to outer-storage format
                    List<ModeResult> thisAxModes = currentAxisModes.Select(modeVal => new ModeResult(modeVal)).ToList();
                    _AllAxesModeResults.Add(thisAxModes);
                    // in case calling CopyToISerial is called while controller still configured with older CI_IO_CNT
                    if (currentAxisModes.Count < mData.MaxArrayIndex)
                    {
                        // Only the missing higher indexes are queried; they are appended after the
                        // supplied modes, keeping array order. Example: 8 supplied modes and
                        // MaxArrayIndex 16 query indexes 9 to 16.
                        for (int j = currentAxisModes.Count + 1; j <= mData.MaxArrayIndex; j++)
                        {
                            _AllAxesModeQuery.Add($"{currAx}{modeMnemonic}[{j}]");
                        }
                    }
                    continue;
                }
                //other axes, usual case
                _AllAxesModeResults.Add(new List<ModeResult>());
                // Mnemonic arrays are 1-based, so index j lands at list position j - 1.
                for (int j = 1; j <= mData.MaxArrayIndex; j++)
                {
                    _AllAxesModeQuery.Add($"{currAx}{modeMnemonic}[{j}]");
                }
            }

            // total IO-count queries
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                // I/O count queries come last, one per axis, so GotAllAxesModes appends counts in
                // axis order.
                _AllAxesModeQuery.Add($"{NumbersHelper.ToAxis(i)}{numOfIO_Mnemonic}");
            }

            // send queries
            _AllAxesModeSender.Send(_AllAxesModeQuery);
        }

        /// <summary>
        /// For the last operation, find duplications. Should be called (on OK of dialog) after <see cref="GetNonTrivialFunctionsForPort"/> returns
        /// </summary>
        /// <param name="allowedFuncs">List of allowed duplications (don't need to externally get warned that they're duplicated)</param>
        /// <param name="io">"input" or "output". Ends up as string-keyed-message</param>
        /// <returns>Multi-line string for display in warning dialog</returns>
        public string GetDuplicatesStr(List<int> allowedFuncs, string io)
        {
            StringBuilder sb = new();
            // per each axis
            for (int axis1 = 0; axis1 < _AllAxesModeResults.Count - 1; axis1++)
            {
                // skip if not connected
                if (!CiInfoHandler.Instance.IsPortConnected(NumbersHelper.ToAxis(axis1)))
                {
                    continue;
                }
                List<ModeResult> ax1Modes = _AllAxesModeResults[axis1];
                for (int funcInd1 = 0; funcInd1 < ax1Modes.Count; funcInd1++)
                {
                    // if it's on a "allowed to duplicate"-function
                    if (allowedFuncs.Contains(ax1Modes[funcInd1].FuncVal))
                    {
                        // allowed -> skip it
                        continue;
                    }
                    // (with all the higher axes to iterate upon
                    for (int axis2 = axis1 + 1; axis2 < _AllAxesModeResults.Count; axis2++)
                    {
                        // skip if not connected
                        if (!CiInfoHandler.Instance.IsPortConnected(NumbersHelper.ToAxis(axis2)))
                        {
                            continue;
                        }
                        List<ModeResult> ax2Modes = _AllAxesModeResults[axis2];
                        for (int funcInd2 = 0; funcInd2 < ax2Modes.Count; funcInd2++)
                        {
                            // duplication
                            // into func we add: both are non trivial, has some axes masked overlapping, and has same func
                            if (allowedFuncs.Contains(ax2Modes[funcInd2].FuncVal))
                            {
                                // allowed -> continue
                                continue;
                            }
                            // Same function on both ports counts as a duplicate only when their
                            // axis masks overlap.
                            if (ax1Modes[funcInd1].FuncVal == ax2Modes[funcInd2].FuncVal && (ax1Modes[funcInd1].AxesVal & ax2Modes[funcInd2].AxesVal) != 0)
                            {
                                _ = sb.Append("Port ").Append(NumbersHelper.ToAxis(axis1)).Append(' ')
                                    .Append(io).Append(" #").Append(funcInd1 + 1).Append(" and Port ")
                                    .Append(NumbersHelper.ToAxis(axis2)).Append(' ').Append(io).Append(" #")
                                    .Append(funcInd2 + 1).Append('\n');
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Call this after getting the correct value from the first job. Will find cases of unused I/O definitions
        /// </summary>
        /// <returns>Unused definitions, per unused port, with the original values (for undo)</returns>
        public List<PortNonZeroVals> GetUnusedNonZeroData()
        {
            List<PortNonZeroVals> ret = new();
            for (int axis = 0; axis < _AllAxesModeResults.Count; axis++)
            {
                // disregard not connected ports
                if (!CiInfoHandler.Instance.IsPortConnected(NumbersHelper.ToAxis(axis)))
                {
                    continue;
                }

                List<ModeResult> axModes = _AllAxesModeResults[axis];
                PortNonZeroVals pnzv = new(NumbersHelper.ToAxis(axis));
                // iterate only over the unused inputs
                for (int funcInd = _AllAxesNumOfIOs[axis]; funcInd < axModes.Count; funcInd++)
                {
                    // if there is some function assigned to
                    if (axModes[funcInd].FuncVal != 0)
                    {
                        pnzv.NonZeroIndex.Add(funcInd + 1);
                        // preserving on undo (since previous assignment could've been to another port...
                        pnzv.ValueToSet.Add(axModes[funcInd].AxesVal << 16);
                    }
                }
                if (pnzv.NonZeroIndex.Count > 0)
                {
                    ret.Add(pnzv);
                }
            }
            return ret;
        }

        /// <summary>
        /// From the functions we have at current axes-outer-variable, get all non-trivial one.
        /// </summary>
        /// <param name="port">Port to get functions for</param>
        /// <param name="funcs">All the inputs possible functions, where the offset in the list is its internal code (used to get more description)</param>
        /// <param name="bitwiseAxis">Set when the input mnemonic is a axis Bitwise field; input/output mnemonics are not</param>
        /// <param name="checkDup">Also ask if to mark duplications</param>
        /// <returns>List of dialog rows which describes the non-trivial mode and output ports with is</returns>
        public List<FunctionPort> GetNonTrivialFunctionsForPort(string port, List<string> funcs, bool bitwiseAxis, bool checkDup)
        {
            List<FunctionPort> fPorts = new();
            for (int axis = 0; axis < _AllAxesModeResults.Count; axis++)
            {
                List<ModeResult> axModes = _AllAxesModeResults[axis];
                for (int m = 0; m < axModes.Count; m++)
                {
                    // Functions 0 and 1 are treated as trivial and never listed.
                    if (!axModes[m].MasksAxisWithNonTrivialFunc(port, bitwiseAxis))
                    {
                        continue;
                    }
                    int fNum = axModes[m].FuncVal;
                    // Out-of-range function codes are shown as "Unknown" instead of throwing.
                    string assFor = fNum >= 0 && fNum < funcs.Count ? funcs[fNum] : $"{fNum} - Unknown";
                    fPorts.Add(new FunctionPort
                    {
                        IO_Number = (m + 1).ToString(),
                        OfPort = NumbersHelper.ToAxisStr(axis),
                        AssignedFor = assFor,
                        ForPort = axModes[m].GetAxis(bitwiseAxis)
                    });
                    if (checkDup)
                    {
                        // Every row with the same description is marked, including earlier ones,
                        // so all members of a duplicate group get flagged.
                        List<FunctionPort> dups = fPorts.Where(d => d.AssignedFor == assFor).ToList();
                        if (dups.Count > 1)
                        {
                            foreach (FunctionPort subd in dups)
                            {
                                subd.Duplicated = true;
                            }
                        }
                    }
                }
            }
            return fPorts;
        }

        /// <summary>
        /// From an input on a port, get Hall definitions which are incorrectly defined
        /// </summary>
        /// <param name="port">The port to generate warnings for (usually all ports)</param>
        /// <param name="funcs">List of function-strings for displaying on grid</param>
        /// <param name="bitwiseAxis">Should display as axis-comma-list of bitmask</param>
        /// <param name="dInLog">Digital input log bits <see cref="CiInfo.DigInLog"/></param>
        /// <returns>List of rows to be shown on grid</returns>
        public List<FunctionPort> GetBadHallsDefForPort(string port, List<string> funcs, bool bitwiseAxis, int? dInLog)
        {
            List<FunctionPort> fPorts = new();
            //only relevant for U&V
            if (dInLog == null || !CiInfoHandler.Instance.IsPortConnected(port[0]))
            {
                return fPorts;
            }
            List<ModeResult> axModes = _AllAxesModeResults[NumbersHelper.ToAxisIdx(port)];
            // iterate only over the used inputs
            int len = _AllAxesNumOfIOs[NumbersHelper.ToAxisIdx(port)];
            for (int i = 0; i < len; i++)
            {
                // Function 23 marks the start of a Hall triplet; the two following inputs are
                // expected to be unassigned (0).
                if (axModes[i].FuncVal != 23)
                {
                    continue;
                }

                // current status
                bool curr = (dInLog & (1 << i)) != 0;
                bool next = (dInLog & (1 << (i + 1))) != 0;
                bool next2 = (dInLog & (1 << (i + 2))) != 0;
                // empty control
                if (i >= len - 2 || axModes[i + 1].FuncVal != 0 || axModes[i + 2].FuncVal != 0 || curr != next || curr != next2)
                {
                    fPorts.Add(new FunctionPort
                    {
                        IO_Number = (i + 1).ToString(),
                        OfPort = port,
                        AssignedFor = funcs[axModes[i].FuncVal],
                        ForPort = axModes[i].GetAxis(bitwiseAxis),
                        BadHalls = true,
                    });
                }
            }
            return fPorts;
        }

        /// <summary>
        /// From the functions we have at current axes-outer-variable, get all hidden definitions
        /// </summary>
        /// <param name="funcs">Dictionary of inputs function to description (can be null)</param>
        /// <param name="bitwiseAxis">Set when the input mnemonic is a axis Bitwise field; input/output mnemonics are not</param>
        /// <returns>List of dialog rows which describes the non-trivial mode and output ports with is</returns>
        public List<FunctionPort> GetHiddenFunctionsForPort(List<string> funcs, bool bitwiseAxis)
        {
            List<FunctionPort> fPorts = new();
            for (int axis = 0; axis < _AllAxesModeResults.Count; axis++)
            {
                // disregard not connected ports
                if (!CiInfoHandler.Instance.IsPortConnected(NumbersHelper.ToAxis(axis)))
                {
                    continue;
                }

                List<ModeResult> axModes = _AllAxesModeResults[axis];
                // iterate only over the unused inputs
                for (int m = _AllAxesNumOfIOs[axis]; m < axModes.Count; m++)
                {
                    // if there is some function assigned to
                    if (axModes[m].FuncVal != 0)
                    {
                        int fNum = axModes[m].FuncVal;
                        // With a null list the raw function number is shown.
                        string assFor = funcs == null ? fNum.ToString() : (fNum >= 0 && fNum < funcs.Count ? funcs[fNum] : $"{fNum} - Unknown");
                        fPorts.Add(new FunctionPort
                        {
                            IO_Number = (m + 1).ToString(),
                            OfPort = NumbersHelper.ToAxisStr(axis),
                            AssignedFor = assFor,
                            ForPort = axModes[m].GetAxis(bitwiseAxis),
                            Hidden = true
                        });
                    }
                }
            }
            return fPorts;
        }

        /// <summary>
        /// Got all modes and I/O counts, store them per axis
        /// </summary>
        /// <param name="results">Results from sender gate</param>
        /// <param name="error">Error string on failure</param>
        private void GotAllAxesModes(List<SyvaZoEventArgs> results, string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                ErrorEvent?.Invoke(this, new GeneralServices.SimpleEvent_EventArgs(error));
                return;
            }
            foreach (SyvaZoEventArgs res in results)
            {
                // Replies to the I/O count queries are recognised by "CiIdentity" in the sent
                // text; all other replies are mode values.
                if (res.MsgSent.Contains("CiIdentity"))
                {
                    // Counts are appended in reply order, which matches axis order only because
                    // those queries were sent last and in axis order.
                    _AllAxesNumOfIOs.Add(int.Parse(res.MsgReceived));
                }
                else
                {
                    // A reply that fails to parse leaves modeVal at 0, so it reads as an
                    // unassigned function.
                    uint.TryParse(res.MsgReceived, out uint modeVal);
                    int axisIdx = NumbersHelper.ToAxisIdx(res.MsgSent);
                    // The axis is taken from the sent query, so results for the live axis append
                    // after its supplied modes.
                    _AllAxesModeResults[axisIdx].Add(new ModeResult(modeVal));
                }
            }
            JobsDoneEvent?.Invoke();
        }

        /// <summary>
        /// Object containing all the information for the dialog of non-trivial-functions-per-port
        /// </summary>
        public class FunctionPort
        {
            /// <summary>
            /// The input/output index (found in some mnemonic)
            /// </summary>
            public string IO_Number { get; set; }
            /// <summary>
            /// The unit to which the I/O belongs to
            /// </summary>
            public string OfPort { get; set; }
            /// <summary>
            /// Description of the <see cref="CiConstants.IO_Funcs"/>, and also mask for each axis that has it applied
            /// </summary>
            public string AssignedFor { get; set; }
            /// <summary>
            /// Whom the <see cref="CiConstants.IO_Funcs"/> is directed to
            /// </summary>
            public string ForPort { get; set; }
            /// <summary>
            /// Whether the same function is also assigned to a different input on another port
            /// </summary>
            public bool Duplicated { get; set; }
            /// <summary>
            /// Hall-U&V definitions belongs to a HallU and HallV+HallState sequence
            /// </summary>
            public bool BadHalls { get; set; }
            /// <summary>
            /// Marks that this definition has no affect, and that it can cause potential hazards (e.g. homing from limit or high speed from a function which doesn't exist)
            /// </summary>
            public bool Hidden { get; set; }


            /// <summary>
            /// Gets a color which reflects the row semantics
            /// </summary>
            public SolidColorBrush Color
            {
                get
                {
                    // The checks run in order, so a duplicate shows red even when it is also
                    // hidden or a bad Hall.
                    if (Duplicated)
                    {
                        return Commons.CLR_RedDark;
                    }
                    if (Hidden)
                        return Commons.CLR_Orange;
                    if (BadHalls)
                        return Commons.CLR_Blue;

                    return Commons.CLR_TextBlack;
                }
            }
        }

        /// <summary>
        /// Describes unused but non-zero definitions, and also where to set them to when necessary
        /// </summary>
        public class PortNonZeroVals
        {
            public const string HiddenDefInst =
                "\nIt's strongly recommended to set the hidden definitions to '0'.\n" +
                "Set to '0' prior to applying all?";

            #region Ctor
            /// <summary>
            /// A non-zero but inactive definition (hidden for remote unit)
            /// </summary>
            /// <param name="port">Offending port</param>
            public PortNonZeroVals(char port)
            {
                Port = port;
            }
            #endregion
            #region Accessors

            /// <summary>
            /// List of hidden definitions to set to '0', without the instruction sentence (for "apply all")
            /// </summary>
            /// <param name="nzv">The unused but non-zero definitions</param>
            /// <param name="modeMnemonic">Mnemonic to write</param>
            /// <returns>Multiline string, or the empty string if no such definitions exist</returns>
            public static string GetNonZeroMsgNoInstructions(List<PortNonZeroVals> nzv, string modeMnemonic)
            {
                // The header is always included, so an empty list still yields a non-empty
                // message.
                string msg = "Unused (hidden for connected remote unit) " + modeMnemonic + " definitions detected:\n\n";
                foreach (PortNonZeroVals pnzv in nzv)
                {
                    msg += pnzv.GetDescription(modeMnemonic) + "\n";
                }
                return msg;
            }

            /// <summary>
            /// List of hidden definitions to set to '0', or empty string is no such found
            /// </summary>
            /// <param name="nzv">The unused but non-zero definitions</param>
            /// <param name="modeMnemonic">Mnemonic to write</param>
            /// <returns>Multiline string, or the empty string if no such definitions exist</returns>
            public static string GetNonZeroMsg(List<PortNonZeroVals> nzv, string modeMnemonic)
            {
                return GetNonZeroMsgNoInstructions(nzv, modeMnemonic) + HiddenDefInst;
            }

            /// <summary>
            /// Gets a multiline string describing current non-zero definitions to unused I/Os, or empty string if none exist
            /// </summary>
            /// <param name="param">Mnemonic to get the value to</param>
            /// <returns>Multiline string</returns>
            /// <remarks>Related to "high function"</remarks>
            public string GetDescription(string param)
            {
                if (NonZeroIndex.Count == 0)
                {
                    return string.Empty;
                }

                string s = $"Port {Port}: {param}[";
                for (int i = 0; i < NonZeroIndex.Count; i++)
                {
                    s += NonZeroIndex[i];
                    if (i < NonZeroIndex.Count - 1)
                        s += ", ";
                }
                return s + "] are non-zero";
            }

            #endregion
            #region Fields

            /// <summary>
            /// Offending port
            /// </summary>
            public char Port { get; }
            /// <summary>
            /// Definition indexes
            /// </summary>
            public List<int> NonZeroIndex { get; } = new List<int>();
            /// <summary>
            /// Original values by index
            /// </summary>
            public List<int> ValueToSet { get; } = new List<int>();

            #endregion
        }

        #region Private Classes

        /// <summary>
        /// Describes a ModeHigh/ModeLow outer result, which is: FuncVal-masked-by-axes, i.e. the axes variable doesn't cover the entire unit, if one-to-one correspondence was forced by SW
        /// </summary>
        private class ModeResult
        {
            public readonly ushort FuncVal;
            public readonly ushort AxesVal;

            public ModeResult(uint modeVal)
            {
                // Low 16 bits are the function code and high 16 bits the axes. Example: 0x00030017
                // gives FuncVal 23 and AxesVal 3.
                FuncVal = (ushort)(modeVal & 0xFFFF);
                AxesVal = (ushort)(modeVal >> 16);
            }

            public bool MasksAxisWithNonTrivialFunc(string axis, bool bitwiseAxis)
            {
                if (bitwiseAxis)
                {
                    // In bitwise mode AxesVal is a mask; otherwise it holds a single axis index
                    // and is compared for equality.
                    ushort mask = (ushort)(1 << NumbersHelper.ToAxisIdx(axis));
                    return ((AxesVal & mask) > 0) && (FuncVal > 1);
                }
                return (AxesVal == NumbersHelper.ToAxisIdx(axis)) && (FuncVal > 1);
            }

            public string GetAxis(bool bitwiseAxis)
            {
                if (!bitwiseAxis)
                {
                    // In non-bitwise mode AxesVal is an axis index, not a mask.
                    return NumbersHelper.ToAxisStr(AxesVal);
                }

                string s = string.Empty;
                for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
                {
                    if ((AxesVal & (1 << i)) > 0)
                    {
                        s += NumbersHelper.ToAxisStr(i) + ",";
                    }
                }
                return s.TrimEnd(',');
            }
        }
        #endregion
        #region Fields

        /// <summary>
        /// Sender for verifying all values. Send with high on true on low function on false
        /// </summary>
        private readonly BulkSender _AllAxesModeSender = new BulkSender(true);
        /// <summary>
        /// Created queries for <see cref="_AllAxesModeSender"/>
        /// </summary>
        private readonly List<string> _AllAxesModeQuery = new List<string>();
        /// <summary>
        /// Contains results per axes
        /// </summary>
        private readonly List<List<ModeResult>> _AllAxesModeResults = new List<List<ModeResult>>();
        /// <summary>
        /// Contains number of IO's per axes
        /// </summary>
        private readonly List<int> _AllAxesNumOfIOs = new List<int>();

        #endregion
    }
}
