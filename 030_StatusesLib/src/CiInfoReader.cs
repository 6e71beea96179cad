/*
 * Reads controller-interface identity values for every axis port through a strictly sequential
 * chain of single queries, then formats each port as a text line. Start sizes AllPortsInfo to the
 * axis count, and StartNextPort moves to the next port and sends its first query. OnReplyReceived
 * stores each reply in the current port's Info and sends the next query, picking the step from the
 * text of the message just sent. OnDone fires after the last port; an error fires OnError and
 * stops the chain. _CurrPort and _NumOfPorts are shared by all three methods, so only one run can
 * be active at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using PCSuiteCommons;
using PCSuiteControls;
using GeneralServices;

namespace StatusesLib
{
    public class CiInfoReader
    {
        public Action OnDone { get; set; }
        public Action<string> OnError { get; set; }
        public List<Info> AllPortsInfo { get; private set; }

        private readonly APISendWrapper _SOM = new APISendWrapper(true);
        private int _CurrPort;
        /// <summary>
        /// _NumOfPorts doubles as the busy flag: it is nonzero while a run is active and reset to 0
        /// on completion or error, so Start may be called again.
        /// </summary>
        private int _NumOfPorts;

        private string _CurrPortStr
        {
            get => _CurrPort.ToAxisStr();
        }

        public CiInfoReader()
        {
            _SOM.ServiceEndedEvent += OnReplyReceived;
            _SOM.ErrorEvent += delegate (object sender, SimpleEvent_EventArgs args)
            {
                // Clearing the count lets a new Start begin after a failure; the partly filled
                // AllPortsInfo is left as it is.
                _NumOfPorts = 0;
                OnError?.Invoke(args.Message);
            };
        }

        public void Start()
        {
            if (_NumOfPorts != 0)
            {
                OnError?.Invoke("Already in progress");
                return;
            }

            _NumOfPorts = CommAPIWrapper.IdentityContainer.NumberOfAxes;
            // Starts at -1 because StartNextPort increments before use, so the first port queried
            // is index 0. With zero axes, StartNextPort sees 0 == 0 and fires OnDone at once.
            _CurrPort = -1;
            AllPortsInfo = new List<Info>();
            for (int i = 0; i < _NumOfPorts; i++)
            {
                AllPortsInfo.Add(new Info());
            }

            StartNextPort();
        }

        private void OnReplyReceived(object sender, SyvaZoEventArgs args)
        {
            // A reply that is not an integer leaves val at 0, which is then stored like any other
            // value.
            int.TryParse(args.MsgReceived, out int val);

            // Matching is done on the sent text, and the branches form the query sequence:
            // CiStatus[1], then CiIdentity[1] to [4], then optionally [15] to [19].
            // "CiIdentity[1]" does not match "CiIdentity[15]" because the closing bracket differs.
            if (args.MsgSent.Contains("CiStatus[1]"))
            {
                AllPortsInfo[_CurrPort].CiStatus_1 = val;
                _SOM.SendMessage(_CurrPortStr, "CiIdentity[1]");
            }
            else if (args.MsgSent.Contains("CiIdentity[1]"))
            {
                AllPortsInfo[_CurrPort].CiIdentity_1 = val;
                _SOM.SendMessage(_CurrPortStr, "CiIdentity[2]");
            }
            else if (args.MsgSent.Contains("CiIdentity[2]"))
            {
                AllPortsInfo[_CurrPort].CiIdentity_2 = val;
                _SOM.SendMessage(_CurrPortStr, "CiIdentity[3]");
            }
            else if (args.MsgSent.Contains("CiIdentity[3]"))
            {
                AllPortsInfo[_CurrPort].CiIdentity_3 = val;
                _SOM.SendMessage(_CurrPortStr, "CiIdentity[4]");
            }
            else if (args.MsgSent.Contains("CiIdentity[4]"))
            {
                AllPortsInfo[_CurrPort].CiIdentity_4 = val;
                // The five extra values 15 to 19 are read only when identity 4 equals 4444;
                // otherwise the port is finished after four identities.
                if (val == 4444)
                {
                    AllPortsInfo[_CurrPort].CiIdentity_15_19 = new List<int>();
                    _SOM.SendMessage(_CurrPortStr, "CiIdentity[15]");
                }
                else
                {
                    StartNextPort();
                }
            }
            else if (args.MsgSent.Contains("CiIdentity[15]"))
            {
                AllPortsInfo[_CurrPort].CiIdentity_15_19.Add(val);
                _SOM.SendMessage(_CurrPortStr, "CiIdentity[16]");
            }
            else if (args.MsgSent.Contains("CiIdentity[16]"))
            {
                AllPortsInfo[_CurrPort].CiIdentity_15_19.Add(val);
                _SOM.SendMessage(_CurrPortStr, "CiIdentity[17]");
            }
            else if (args.MsgSent.Contains("CiIdentity[17]"))
            {
                AllPortsInfo[_CurrPort].CiIdentity_15_19.Add(val);
                _SOM.SendMessage(_CurrPortStr, "CiIdentity[18]");
            }
            else if (args.MsgSent.Contains("CiIdentity[18]"))
            {
                AllPortsInfo[_CurrPort].CiIdentity_15_19.Add(val);
                _SOM.SendMessage(_CurrPortStr, "CiIdentity[19]");
            }
            else
            {
                // Reached for the CiIdentity[19] reply, the last of the extended chain, which
                // completes the port.
                AllPortsInfo[_CurrPort].CiIdentity_15_19.Add(val);
                StartNextPort();
            }
        }

        private void StartNextPort()
        {
            _CurrPort++;
            if (_CurrPort == _NumOfPorts)
            {
                _NumOfPorts = 0;
                OnDone?.Invoke();
                return;
            }

            // Port is set when the port's chain starts, before any of its replies arrive.
            AllPortsInfo[_CurrPort].Port = _CurrPortStr;
            _SOM.SendMessage(_CurrPortStr, "CiStatus[1]");
        }

        public class Info
        {
            public string Port { get; set; }
            public int CiStatus_1 { get; set; }
            public int CiIdentity_1 { get; set; }
            public int CiIdentity_2 { get; set; }
            public int CiIdentity_3 { get; set; }
            public int CiIdentity_4 { get; set; }
            public List<int> CiIdentity_15_19 { get; set; }

            public string GetFPGAVersion()
            {
                // The same 4444 marker used while reading picks the format. The five extended
                // values go to BuildVersionString; otherwise the value is read as thousandths, so
                // 2015 gives "2.015", with the decimal separator following the current culture.
                return (CiIdentity_4 == 4444)
                    ? ControllerIdentityContainer.BuildVersionString(CiIdentity_15_19.ToArray())
                    : (CiIdentity_4 / 1000d).ToString("F3");
            }

            public string GetInfoLine()
            {
                // Checks run in order: remote not connected, type 0 as simulation, a type index at
                // or past the CiTypes count as unknown, and otherwise a type name followed by
                // engine and FPGA versions.
                if (!CiCommons.IsRemoteConnected(CiStatus_1))
                {
                    return "Not connected";
                }

                if (CiIdentity_1 == 0)
                {
                    return "Simulation";
                }

                if (CiIdentity_1 >= CiCommons.CiTypes.Count)
                {
                    return $"Unknown ({CiIdentity_1})";
                }

                Dictionary<int, string> subTypes = CiCommons.TypeToSubTypes.ContainsKey(CiIdentity_1) ? CiCommons.TypeToSubTypes[CiIdentity_1] : null;
                // A subtype name keyed by CiIdentity_2 is used when the type has one; otherwise
                // the base type name is used. The engine version is in thousandths like the FPGA
                // fallback, so 3100 prints as 3.100.
                string ciType = (subTypes?.ContainsKey(CiIdentity_2) == true) ? subTypes[CiIdentity_2] : CiCommons.CiTypes[CiIdentity_1];
                return $"{ciType}, Engine: {CiIdentity_3 / 1000d:F3}, FPGA: {GetFPGAVersion()}";
            }
        }
    }
}
