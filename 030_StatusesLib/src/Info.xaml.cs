/*
 * Gathers PC Suite, connection, controller, firmware and user program details and shows them in an
 * InfoWindow as four FlowDocuments. ShowInfoWindow builds what it can at once, then starts a chain
 * of requests. Firmware info leads to the program header, which leads to Central-i port data on a
 * master, which leads to connectivity identity items. Each reply handler appends a paragraph and
 * calls the next step, and ShowInfo opens the window at the end. Document edits inside handlers go
 * through Dispatcher.Invoke. The _InProgress flag blocks a second run until the window is about to
 * open or a connectivity reply fails to parse.
 */
namespace StatusesLib
{
    using SyvaZo;
    using SyvaZo.Services;
    using UPLCompiler.Header;
    using GeneralServices;
    using PCSuiteCommons;
    using PCSuiteControls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    public partial class Info
    {
        #region Fields

        /// <summary>
        /// Main page: PC Suite, channel, controller data and, on a master, remote unit lines; all
        /// four documents are recreated by every ShowInfoWindow call.
        /// </summary>
        private FlowDocument _Info;
        /// <summary>
        /// Connectivity page: a heading, then either DIP switch, CAN, serial and Ethernet values
        /// read from identity items 36 to 52, or a message saying why they are missing.
        /// </summary>
        private FlowDocument _ConnInfo;
        /// <summary>
        /// User program page; its only block is _ProgInfoParagraph once that step finishes.
        /// </summary>
        private FlowDocument _UserProgInfo;
        /// <summary>
        /// Firmware page; its only block is _FwInfoParagraph once that step finishes.
        /// </summary>
        private FlowDocument _FwInfo;

        /// <summary>
        /// Parsed values of AIdentity[36] through AIdentity[52] in request order, so index 0 holds
        /// item 36; read only through ConnRes.
        /// </summary>
        private List<int> _ConnResults;

        /// <summary>
        /// Window currently shown, or null once its Closed handler has run; any open one is closed
        /// before a new one is made and on connect or disconnect.
        /// </summary>
        private InfoWindow _InfoWindow;

        /// <summary>
        /// Set at the start of ShowInfoWindow and cleared in ShowInfo or when a connectivity reply
        /// fails to parse; while true, further ShowInfoWindow calls return at once.
        /// </summary>
        private bool _InProgress;

        /// <summary>
        /// Created before a request is sent and completed by its reply handler, which then adds it
        /// to _FwInfo or _UserProgInfo, so each must be rebuilt per run.
        /// </summary>
        private Paragraph _FwInfoParagraph;
        private Paragraph _ProgInfoParagraph;

        /// <summary>
        /// Controller paragraph; added to _Info either straight away or, for EtherCAT units, when
        /// the CM reply reaches GotCMInfo.
        /// </summary>
        private Paragraph _CtrlrFwData;

        /// <summary>
        /// Identity items read for the connectivity page: 36 to 52 inclusive, 17 items;
        /// ReadConnectivityIdentityItems refuses controllers whose IDENTITY array stops below 52.
        /// </summary>
        private const int _ConnIdentityStartIdx = 36;
        private const int _ConnIdentityEndIdx = 52;

        #endregion // Fields

        #region ConstructorAndSetup

        public Info()
        {
            this.InitializeComponent();

            // These subscriptions are what move the chain forward: each reply handler calls the
            // next step, so a handler left unsubscribed would stop the sequence before ShowInfo
            // and leave _InProgress set.
            _CiInfoReader.OnDone += this.GotAllCiInfo;
            _CiInfoReader.OnError += this.OnAllCiError;

            _GetConnData.OnDone += this.GotConnectData;

            _GetCMInfo.OnDone += GotCMInfo;

            // The firmware request reports success and failure through one event; GotFwInfo checks
            // IsError itself.
            _GetFwInfo.ServiceEndedEvent += this.GotFwInfo;

            _GetProgInfo.OnDone += this.GotProgInfo;
            _GetProgInfo.OnError += this.OnProgInfoError;
        }

        public void Connect()
        {
            // An open window describes the previous connection state, so it is closed whenever the
            // connection changes.
            _InfoWindow?.Close();
            this.CTRL_InfoLeds.Connect();
        }

        public void Disconnect()
        {
            _InfoWindow?.Close();

            this.CTRL_InfoLeds.Disconnect();
        }

        #endregion // ConstructorAndSetup

        #region EventsAndDelegates

        public void ShowInfoWindow()
        {
            // Ignores clicks while a run is collecting data, so two chains never write into the
            // same documents.
            if (_InProgress)
            {
                return;
            }

            _InProgress = true;

            // New documents each run, so results from the previous run are not appended to.
            _Info = new FlowDocument();
            _ConnInfo = new FlowDocument();
            _UserProgInfo = new FlowDocument();
            _FwInfo = new FlowDocument();

            // The connectivity heading goes in first so DIP switch data or error text added later
            // in GotConnectData follows it.
            var p = new Paragraph();
            p.Inlines.Add(new Underline(new Run("Actual controller connectivity info")));
            p.Inlines.Add(new Run("\n(as sampled by the unit at power on)"));
            _ConnInfo.Blocks.Add(p);
            
            // The PC Suite and channel paragraphs need no controller request and are added
            // synchronously.
            _Info.Blocks.Add(GetPcSuiteDescription());
            _Info.Blocks.Add(GetConnectionChannelData());

            // Does not wait: for EtherCAT units the controller paragraph is added later by
            // GotCMInfo, while the firmware chain starts right away.
            this.GetControllerData();

            this.GetFwInfo();
        }

        private void GetFwInfo()
        {
            _FwInfoParagraph = new Paragraph();
            _FwInfoParagraph.Inlines.Add(new Underline(new Run("Firmware info\n")));

            // The not connected and unsupported branches skip the request but still call
            // GetProgInfo, so the chain always goes on to ShowInfo.
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                _FwInfoParagraph.Inlines.Add(new Run("Not connected"));

                _FwInfo.Blocks.Add(_FwInfoParagraph);

                this.GetProgInfo();

                return;
            }

            // FwInfo is requested only if the controller's lower-cased mnemonic set contains it;
            // otherwise a version note is shown instead.
            if (!CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("FwInfo".ToLower()))
            {
                _FwInfoParagraph.Inlines.Add(new Run("Supported from FW v.1.4.0 and on"));

                _FwInfo.Blocks.Add(_FwInfoParagraph);

                this.GetProgInfo();

                return;
            }

            // A customer code of -1 means none; any other code puts the customer name above the
            // firmware lines that GotFwInfo adds.
            if (CommAPIWrapper.IdentityContainer.CustomerCode != -1)
            {
                _FwInfoParagraph.Inlines.Add(new Run("Customer: " +
                                ProductsContainer.Instance.GetCustomerNameByID(CommAPIWrapper.IdentityContainer.CustomerCode) + "\n\n"));
            }

            _GetFwInfo.SendMessage("A", "FwInfo");
        }

        private void GotFwInfo(object o, SyvaZoEventArgs e)
        {
            // Dispatcher.Invoke waits for the delegate, and the delegate itself calls GetProgInfo,
            // so the next step starts on the UI thread after the paragraph is in place.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                    if (e.IsError)
                    {
                        // The reply text is turned into a controller error code and then into its
                        // description for display.
                        int errCode = ControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(e.MsgReceived);
                        string errStr = ControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errCode);

                        _FwInfoParagraph.Inlines.Add(new Run(errStr));
                    }
                    else
                    {
                        _FwInfoParagraph.Inlines.AddRange(ParseFwInfo(e.MsgReceived));
                    }

                    _FwInfo.Blocks.Add(_FwInfoParagraph);

                    this.GetProgInfo();
            }));
        }

        /// <summary>
        /// Splits the reply into 64-character records with trailing spaces trimmed, e.g. 150
        /// characters give records of 64, 64 and 22; the last record is shown as the checksum, the
        /// others as lines.
        /// </summary>
        private static List<Run> ParseFwInfo(string fwInfo)
        {
            var fwInfoList = new List<string>();
            // The final chunk may be shorter than 64; Math.Min keeps Substring inside the string,
            // and an empty reply yields no records and no runs.
            for (var i = 0; i < fwInfo.Length; i += 64)
            {
                int size = Math.Min(64, fwInfo.Length - i);
                var part = fwInfo.Substring(i, size);
                fwInfoList.Add(part.TrimEnd(' '));
            }

            var list = new List<Run>();
            for (var i = 0; i < fwInfoList.Count; i++)
            {
                // The last record is always labelled Checksum, even if it trims to an empty
                // string.
                if (i == fwInfoList.Count - 1)
                {
                   list.Add(new Run("\nChecksum: " + fwInfoList[i]));
                }
                else if (!string.IsNullOrEmpty(fwInfoList[i]))
                {
                   // Empty records are skipped; records containing "!!" are drawn red, all others
                   // black.
                   list.Add(new Run(fwInfoList[i] + "\n") { Foreground = fwInfoList[i].Contains("!!") ? Brushes.Red : Brushes.Black });
                }
            }

            return list;
        }

        private void GetProgInfo()
        {
            _ProgInfoParagraph = new Paragraph();
            _ProgInfoParagraph.Inlines.Add(new Underline(new Run("User Program info\n")));

            if (!CommAPIWrapper.Instance.IsConnected)
            {
                _ProgInfoParagraph.Inlines.Add(new Run("Not connected"));

                _UserProgInfo.Blocks.Add(_ProgInfoParagraph);

                this.ContinueGetInfo();

                return;
            }

            // Same capability test as GetFwInfo but for the ProgHeap mnemonic; on failure the
            // chain continues without a request.
            if (!CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("ProgHeap".ToLower()))
            {
                _ProgInfoParagraph.Inlines.Add(new Run("Supported from FW v.1.4.0 and on"));

                _UserProgInfo.Blocks.Add(_ProgInfoParagraph);

                this.ContinueGetInfo();

                return;
            }

            // The reply comes back through GotProgInfo or OnProgInfoError, and each of them calls
            // ContinueGetInfo.
            _GetProgInfo.Get();
        }

        private void OnProgInfoError(string err)
        {
            // Invoke returns only after the paragraph is added, so ContinueGetInfo below runs
            // after the page is complete.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                _ProgInfoParagraph.Inlines.Add(
                                new Run("Error reading ProgInfo: " + err));

                _UserProgInfo.Blocks.Add(_ProgInfoParagraph);
            }));

            this.ContinueGetInfo();
        }

        /// <summary>
        /// called when got a block of information containing all items
        /// </summary>
        /// <param name="progInfo">the information about the user program</param>
        private void GotProgInfo(string progInfo)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // An empty or null reply is read as no program stored in flash.
                if (string.IsNullOrEmpty(progInfo))
                {
                    _ProgInfoParagraph.Inlines.Add(new Run("No user program in flash"));
                }
                else
                {
                    _ProgInfoParagraph.Inlines.Add(ParseHeader(progInfo));
                }

                _UserProgInfo.Blocks.Add(_ProgInfoParagraph);
            }));

            this.ContinueGetInfo();
        }

        /// <summary>
        /// Builds one text run from the program header: checksum, date and file name always, then
        /// Information, Tasks, Functions and Global Variables sections only when their lists have
        /// entries.
        /// </summary>
        private static Run ParseHeader(string progInfo)
        {
            var hp = new HeaderParser(progInfo);

            var sb = new StringBuilder();
            // The checksum is formatted with the compiler's own format string from
            // UPLCompiler.Consts.
            sb.Append("Checksum:\t").AppendLine(hp.CheckSum.ToString(UPLCompiler.Consts.F));
            sb.Append("Date:\t\t").AppendLine(hp.Date);
            sb.Append("File name:\t").AppendLine(hp.FileName);

            if (hp.InfoLines.Count > 0)
            {
                sb.AppendLine("\nInformation:");
                foreach (var infoLine in hp.InfoLines)
                {
                    sb.AppendLine(infoLine);
                }
            }

            if (hp.Tasks.Count > 0)
            {
                sb.AppendLine("\nTasks:");
                foreach (var tf in hp.Tasks)
                {
                    sb.AppendLine(tf.ToInfoString());
                }
            }

            if (hp.Funcs.Count > 0)
            {
                sb.AppendLine("\nFunctions:");
                foreach (var tf in hp.Funcs)
                {
                    sb.AppendLine(tf.ToInfoString());
                }
            }

            if (hp.GlobalVars.Count > 0)
            {
                sb.AppendLine("\nGlobal Variables:");
                foreach (var gv in hp.GlobalVars)
                {
                    sb.AppendLine(gv.ToInfoString());
                }
            }

            return new Run(sb.ToString());
        }

        /// <summary>
        /// Static heading plus version and build date of the running application.
        /// </summary>
        private static Paragraph GetPcSuiteDescription()
        {
            return new Paragraph
            {
                Inlines =
                {
                    new Underline(new Run("PC Suite")),
                    new Run("\r\nVersion:\t\t\t\t" + AssemblyVersionContainer.Version + "\r\nDate:\t\t\t\t" + AssemblyVersionContainer.Date)

                }
            };
        }

        /// <summary>
        /// Describes the current channel: name, channel type and product type, then settings
        /// specific to the channel type; when not connected, only a not connected line.
        /// </summary>
        private static Paragraph GetConnectionChannelData()
        {
            var par = new Paragraph();
            par.Inlines.Add(new Underline(new Run("Communication Channel")));

            if (!CommAPIWrapper.Instance.IsConnected)
            {
                par.Inlines.Add(NotConnectedRun);
                return par;
            }

            var cd = CommAPIWrapper.Instance.CurrentConnectionData;
            string txt = "\r\nName:\t\t\t\t" + cd.Name + "\r\nConnection:\t\t\t" + cd.CommChannelType +
                "\r\nProduct type:\t\t\t" + ProductsContainer.Instance.GetNameByID(cd.ControllerType);

            // Channel types with no case here get only the common name, connection and product
            // lines.
            switch (cd.CommChannelType)
            {
                case SyvaZo.Shared.ChannelType.CAN:
                    txt += "\r\nBaud rate:\t\t\t" + cd.CAN_BaudRate + " bits/sec" +
                          "\r\nChannel:\t\t\t\t" + cd.CAN_Channel +
                          "\r\nController address:\t\t" + cd.CAN_SendAddress +
                          "\r\nDelay:\t\t\t\t" + cd.CAN_Delay + " samples";
                    break;

                case SyvaZo.Shared.ChannelType.RS_232:
                    txt += "\r\nBaud rate:\t\t\t" + cd.Rs232_BaudRate + " bits/sec" +
                          "\r\nPort name:\t\t\t" + cd.Rs232_PortName +
                          "\r\nParity:\t\t\t\t" + cd.Rs232_Parity +
                          "\r\nStop bit:\t\t\t\t" + cd.Rs232_StopBit;
                    break;

                case SyvaZo.Shared.ChannelType.Ethernet:
                    txt += "\r\nPort:\t\t\t\t" + cd.ET_Port +
                          "\r\nIP:\t\t\t\t" + cd.ET_IP_Str;
                    break;

                case SyvaZo.Shared.ChannelType.Simulator:
                    txt += "\r\nSimulator mode!";
                    break;

                case SyvaZo.Shared.ChannelType.User1UDP:
                    txt += "\r\nUser1 Debug over UDP:" +
                          "\r\nPort:\t\t\t\t" + cd.ET_Port +
                          "\r\nIP:\t\t\t\t" + cd.ET_IP_Str;
                    break;

                case SyvaZo.Shared.ChannelType.User1RS232:
                    txt += "\r\nUser1 Tests over RS-232:" +
                          "\r\nBaud rate:\t\t\t" + cd.Rs232_BaudRate + " bits/sec" +
                          "\r\nPort name:\t\t\t" + cd.Rs232_PortName +
                          "\r\nParity:\t\t\t\t" + cd.Rs232_Parity +
                          "\r\nStop bit:\t\t\t\t" + cd.Rs232_StopBit;
                    break;
            }

            par.Inlines.Add(new Run(txt));

            return par;
        }

        /// <summary>
        /// Starts the controller paragraph; the heading depends on IsCiMaster, which is read even
        /// when not connected.
        /// </summary>
        private void GetControllerData()
        {
            _CtrlrFwData = new Paragraph();
            _CtrlrFwData.Inlines.Add(new Underline(new Run(CommAPIWrapper.IdentityContainer.IsCiMaster ? "Connected Master" : "Connected Controller")));

            if (!CommAPIWrapper.Instance.IsConnected)
            {
                _CtrlrFwData.Inlines.Add(NotConnectedRun);
                _Info.Blocks.Add(_CtrlrFwData);
                return;
            }

            // EtherCAT units first request AIdentity[55] to AIdentity[60], six items, for the CM
            // version lines; other units are filled in at once with no CM data.
            if (CommAPIWrapper.Instance.IdentityContainer.IsEtherCAT)
            {
                var indexes = new List<string>();
                for (var i = 55; i <= 60; ++i)
                {
                    indexes.Add(string.Format("AIdentity[{0}]", i));
                }

                _GetCMInfo.Send(indexes);
            }
            else
            {
                this.PopulateFwData(null);
            }
        }

        private void GotCMInfo(List<SyvaZoEventArgs> results, string error)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                                {
                                                    // On any error, null is passed so the CM lines are
                                                    // left out and the rest of the paragraph is still
                                                    // built.
                                                    this.PopulateFwData(string.IsNullOrEmpty(error) ? results : null);
                                                }));
        }

        /// <summary>
        /// Fills the controller paragraph from IdentityContainer; results, when given, are the six
        /// CM identity replies in request order.
        /// </summary>
        private void PopulateFwData(List<SyvaZoEventArgs> results)
        {
            List<int> cmFwInfo = null;
            if (results != null)
            {
                // Each reply is parsed as an int in request order: indexes 0 to 4 come from items
                // 55 to 59, index 5 from item 60.
                cmFwInfo = results.Select(d => int.Parse(d.MsgReceived)).ToList();
            }

            // Hardware version is stored in thousandths: 1500 is shown as 1.500.
            _CtrlrFwData.Inlines.Add(
                    new Run("\r\nProduct type:\t\t\t" + ProductsContainer.Instance.GetNameByID(CommAPIWrapper.IdentityContainer.ProductType) +
                            "\r\nProduct P/N:\t\t\t" + ProductsContainer.Instance.GetVariantName(CommAPIWrapper.IdentityContainer.ProductType, 0, CommAPIWrapper.IdentityContainer.ProductVariant) +
                            string.Format("\r\nHardware version:\t\t\t{0:F3}", CommAPIWrapper.IdentityContainer.HardwareVersion / 1000d)));

            string fwItem = "\r\nFirmware version:\t\t\t" + CommAPIWrapper.IdentityContainer.FirmwareVersionStr;
            // A non-null result means UnitStat holds a firmware fault; the version line is then
            // drawn red with the fault's short text on the next line.
            UnitStatBit anyErr = UnitStatHandler.ResolveErrForInfo(CommAPIWrapper.IdentityContainer.UnitStat,
                                                           UnitStatHandler.FaultTypes.FW);

            if (anyErr != null)
            {
                _CtrlrFwData.Inlines.Add(
                        new Run(fwItem + "\r\n\t\t\t\t" + anyErr.ShortErr) { Foreground = Brushes.Red });
            }
            else
            {
                _CtrlrFwData.Inlines.Add(new Run(fwItem));
            }

            if (cmFwInfo != null)
            {
                // The first five CM values, from items 55 to 59, make up the CM firmware build
                // version string.
                int[] buildVer = cmFwInfo.GetRange(0, 5).ToArray();

                _CtrlrFwData.Inlines.Add(
                    new Run("\r\nCM Firmware version:\t\t" +
                                ControllerIdentityContainer.BuildVersionString(buildVer)));
            }

            fwItem = "\r\nFPGA version:\t\t\t" + CommAPIWrapper.IdentityContainer.FPGAVersionStr;
            anyErr = UnitStatHandler.ResolveErrForInfo(CommAPIWrapper.IdentityContainer.UnitStat,
                                                           UnitStatHandler.FaultTypes.FPGA);

            if (anyErr != null)
            {
                _CtrlrFwData.Inlines.Add(
                        new Run(fwItem + "\r\n\t\t\t\t" + anyErr.ShortErr) { Foreground = Brushes.Red });
            }
            else
            {
                _CtrlrFwData.Inlines.Add(new Run(fwItem));
            }

            _CtrlrFwData.Inlines.Add(
                new Run(string.Format("\r\nBoot firmware version:\t\t{0:F3}",
                                        CommAPIWrapper.IdentityContainer.BootFirmwareVersion / 1000d)));

            if (cmFwInfo != null)
            {
                // Item 60 is also in thousandths: 1203 is shown as 1.203.
                _CtrlrFwData.Inlines.Add(
                        new Run(string.Format("\r\nCM Boot firmware version:\t\t{0:F3}",
                                               cmFwInfo[5] / 1000d)));
            }

            // Flash size, servo axis count and the remote units section appear only for a
            // Central-i master.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                _CtrlrFwData.Inlines.Add(
                    new Run("\r\nFlash size:\t\t\t" + (CommAPIWrapper.IdentityContainer.DoubleFlash_Supported ? "32 MB" : "16 MB")));
            }

            _CtrlrFwData.Inlines.Add(
                    new Run(string.Format("\r\nNumber of{0}:\t\t\t{1}", AxisHelper.AxisPostfixPlural, CommAPIWrapper.IdentityContainer.NumberOfAxes)));

            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                _CtrlrFwData.Inlines.Add(
                        new Run(string.Format("\r\nNumber of servo axes:\t\t{0}", CommAPIWrapper.IdentityContainer.NumOfServoAxes)));
            }

            _CtrlrFwData.Inlines.Add(
                new Run("\r\nCurrent loop sample rate:\t\t" + NumbersHelper.ToDisplayIntStr(CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate) + " Hz"));

            // Current and bus voltage limits are shown only for non-master units; a voltage of -1
            // is shown as N/A, 24000 as "24000 mV".
            if (!CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                string min = CommAPIWrapper.IdentityContainer.MinimalBusVoltage == -1 ? "N/A" :
                                string.Format("{0} mV", CommAPIWrapper.IdentityContainer.MinimalBusVoltage);

                string max = CommAPIWrapper.IdentityContainer.MaximalBusVoltage == -1 ? "N/A" :
                                string.Format("{0} mV", CommAPIWrapper.IdentityContainer.MaximalBusVoltage);

                _CtrlrFwData.Inlines.Add(
                                new Run("\r\nMax. continuous current:\t\t" + CommAPIWrapper.IdentityContainer.MaxContCurrent + " mA" +
                                            "\r\nMax. peak current:\t\t" + CommAPIWrapper.IdentityContainer.MaxPeakCurrent + " mA" +
                                            "\r\nMinimal bus voltage:\t\t" + min +
                                            "\r\nMaximal bus voltage:\t\t" + max)
                );
            }

            _CtrlrFwData.Inlines.Add(
                new Run("\r\nUser Program, number of threads:\t" + CommAPIWrapper.IdentityContainer.UP_NumOfThreads +
                              "\r\nUser Prog., depth of numeric stack:\t" + CommAPIWrapper.IdentityContainer.UP_DepthOfNumStack +
                              "\r\nMax. data recording points:\t" + NumbersHelper.ToDisplayIntStr(CommAPIWrapper.IdentityContainer.MaxDataRecordingPoints) +
                              "\r\nMax. recording vectors number:\t" + CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors));

            // The remote units heading turns red and carries the fault text when UnitStat holds an
            // FPGA fault.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                anyErr = UnitStatHandler.ResolveErrForInfo(CommAPIWrapper.IdentityContainer.UnitStat,
                                                               UnitStatHandler.FaultTypes.FPGA);

                if (anyErr != null)
                {
                    _CtrlrFwData.Inlines.Add(new Underline(new Run("\r\n\r\nConnected Remote Units (Warning! " + anyErr.ShortErr + ")") { Foreground = Brushes.Red }));
                }
                else
                {
                    _CtrlrFwData.Inlines.Add(new Underline(new Run("\r\n\r\nConnected Remote Units")));
                }

                _CtrlrFwData.Inlines.Add(new Run("\r\nRefer to Config/Central-i tool for connected Remote Units info"));
            }

            // Added last, so for EtherCAT units the paragraph's place among _Info's blocks depends
            // on when GotCMInfo runs.
            _Info.Blocks.Add(_CtrlrFwData);
        }

        /// <summary>
        /// Masters read remote unit port data first; CiInfoReader reports through GotAllCiInfo or
        /// OnAllCiError, and both go on to ReadConnectivityIdentityItems.
        /// </summary>
        private void ContinueGetInfo()
        {
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                _CiInfoReader.Start();
            }
            else
            {
                this.ReadConnectivityIdentityItems();
            }
        }

        private void OnAllCiError(string err)
        {
            // A failure still continues the chain below, so the window opens with the error text
            // in place of port data.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                                {
                                                    var par = new Paragraph();
                                                    par.Inlines.Add(new Run("Failed getting remote units data:\n" + err));
                                                    _Info.Blocks.Add(par);
                                                }));

            this.ReadConnectivityIdentityItems();
        }

        private void GotAllCiInfo()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                                                    {
                                                                        // A fixed-width font for the per-port lines.
                                                                        var par = new Paragraph
                                                                        {
                                                                            FontFamily = new FontFamily("Courier New"),
                                                                        };

                                                                        // AllPortsInfo is read only after OnDone fires, when
                                                                        // the reader has finished collecting it.
                                                                        foreach (var ciInfo in _CiInfoReader.AllPortsInfo)
                                                                        {
                                                                            par.Inlines.Add("Port " + ciInfo.Port + ": " + ciInfo.GetInfoLine() + "\r\n");
                                                                        }
                                                                        
                                                                        _Info.Blocks.Add(par);
                                                                    }));

            this.ReadConnectivityIdentityItems();
        }

        /// <summary>
        /// Parses the 17 connectivity replies and builds the DIP switch, CAN, serial and Ethernet
        /// sections, then opens the window.
        /// </summary>
        private void GotConnectData(List<SyvaZoEventArgs> results, string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    var par = new Paragraph();
                    par.Inlines.Add(new Run("Failed getting connectivity data:\n" + error));
                    _ConnInfo.Blocks.Add(par);
                }));

                // On a request error, the window opens with what has been gathered so far plus the
                // error text.
                this.ShowInfo();  // show what we have so far
                return;
            }

            this._ConnResults = new List<int>();
            foreach (var aaEvent in results)
            {
                int res;
                // A reply that is not an integer clears _InProgress, records the sent and received
                // text in the dialog history and returns without ShowInfo, so no window opens for
                // this run.
                if (int.TryParse(aaEvent.MsgReceived, out res))
                {
                    _ConnResults.Add(res);
                }
                else
                {
                    _InProgress = false;
                    ModalDialogHandler.Instance.AddToHistory("Info dialog", "Failed reading controller state: Tx=" + aaEvent.MsgSent + "; Rx=" + aaEvent.MsgReceived);
                    return;
                }
            }

            // Item 36 packs the DIP switches: e.g. 92 (0x5C) sets bits 2, 3, 4 and 6, so switches
            // 2 and 3 are on and switch 7 is off.
            int dip = this.ConnRes(_ConnIdentityStartIdx);
            bool ds_2_on = (dip & 4) != 0;
            bool ds_3_on = (dip & 8) != 0;
            bool ds_7_on = (dip & 128) != 0;

            // Bits 4 to 6 form the address offset: for 92, (92 >> 4) & 7 = 5, binary 101, so
            // switches 4-5-6 show On-Off-On.
            int offset = (dip >> 4) & 7;
            bool ds_4_on = (offset & 4) != 0;
            bool ds_5_on = (offset & 2) != 0;
            bool ds_6_on = (offset & 1) != 0;

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                                {
                                                    var par = new Paragraph();
                                                    par.Inlines.Add(new Underline(new Run("\nDIP Switches")));
                                                    par.Inlines.Add(new Run("\nForce Download FW:\t\t" + (ds_2_on ? "On" : "Off") + "\t(DIP SW 2)"));
                                                    par.Inlines.Add(new Run("\nForce all to default:\t\t" + (ds_3_on ? "On" : "Off") + "\t(DIP SW 3)"));
                                                    par.Inlines.Add(new Run(string.Format("\nCAN/Ethernet address offset:\t{0}\t(DIP SW 4-5-6)", offset)));
                                                    par.Inlines.Add(new Run("\t\t\t\t\t\t" + (ds_4_on ? "On" : "Off") + "-" + (ds_5_on ? "On" : "Off") + "-" + (ds_6_on ? "On" : "Off")));
                                                    par.Inlines.Add(new Run("\nPrevent AUTOEXEC U.P. execution:\t" + (ds_7_on ? "Yes" : "No") + "\t(DIP SW 7)"));
                                                    par.Inlines.Add(new Run("\n(DIP SW 7 supported from FW 1.6.0)") { Foreground = Commons.CLR_TextBlue, FontStyle = FontStyles.Italic });

                                                    par.Inlines.Add(new Underline(new Run("\n\nCAN (Actual)")));
                                                    // Items 37 to 41 are CAN address, CAN baud, mini USB
                                                    // baud, RJ45 baud and RS-485 address, in that order.
                                                    par.Inlines.Add(new Run(string.Format("\nAddress:\t\t\t\t{0}", this.ConnRes(37))));
                                                    par.Inlines.Add(new Run("\nBaud rate:\t\t\t" + NumbersHelper.ToDisplayIntStr(this.ConnRes(38))));

                                                    par.Inlines.Add(new Underline(new Run("\n\nRJ45, RS-232/RS-485 (Actual)")));
                                                    par.Inlines.Add(new Run("\nMini USB baud rate:\t\t" + NumbersHelper.ToDisplayIntStr(this.ConnRes(39))));
                                                    par.Inlines.Add(new Run("\nRJ45 baud rate:\t\t\t" + NumbersHelper.ToDisplayIntStr(this.ConnRes(40))));
                                                    // An RS-485 address of -1 is shown as NA.
                                                    par.Inlines.Add(new Run("\nRS-485 address:\t\t\t" + (this.ConnRes(41) == -1 ? "NA" : string.Format("{0}", this.ConnRes(41)))));

                                                    par.Inlines.Add(new Underline(new Run("\n\nEthernet (Actual)")));
                                                    // Items 42 to 45 are the four IP octets in order.
                                                    par.Inlines.Add(new Run(string.Format("\nIP:\t\t\t\t{0}.{1}.{2}.{3}", this.ConnRes(42),
                                                                                                                            this.ConnRes(43),
                                                                                                                            this.ConnRes(44),
                                                                                                                            this.ConnRes(45))));
                                                    // Items 46 to 51 are MAC bytes in hex without
                                                    // padding, so 10 is shown as A instead of 0A.
                                                    par.Inlines.Add(new Run(string.Format("\nMAC:\t\t\t\t{0:X}.{1:X}.{2:X}.{3:X}.{4:X}.{5:X}",this.ConnRes(46),
                                                                                                                                       this.ConnRes(47),
                                                                                                                                       this.ConnRes(48),
                                                                                                                                       this.ConnRes(49),
                                                                                                                                       this.ConnRes(50),
                                                                                                                                       this.ConnRes(51))));
                                                    par.Inlines.Add(new Run("\nPort:\t\t\t\t" + NumbersHelper.ToDisplayIntStr(this.ConnRes(_ConnIdentityEndIdx))));

                                                    _ConnInfo.Blocks.Add(par);
                                                }));

            this.ShowInfo();
        }

        /// <summary>
        /// Maps an identity item number to its list position: ConnRes(42) reads _ConnResults[6];
        /// numbers outside 36 to 52 fall outside the list.
        /// </summary>
        private int ConnRes(int identIdx)
        {
            return _ConnResults[identIdx - _ConnIdentityStartIdx];
        }

        private void ReadConnectivityIdentityItems()
        {
            // Whatever path reaches this step, every branch below ends in ShowInfo or in a request
            // whose reply handler does.
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    var par = new Paragraph();
                    par.Inlines.Add(NotConnectedRun);
                    _ConnInfo.Blocks.Add(par);
                }));

                this.ShowInfo();
                return;
            }

            // Controllers whose IDENTITY array does not reach item 52 get an upgrade note instead
            // of a request.
            if (CommAPIWrapper.MessagesContainer.MnemonicToData["IDENTITY"].MaxArrayIndex < _ConnIdentityEndIdx)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    var par = new Paragraph();
                    par.Inlines.Add(new Run("Not supported by connected controller.\nConsider upgrading controller FW."));
                    _ConnInfo.Blocks.Add(par);
                }));

                this.ShowInfo();
                return;
            }

            var strings = new List<string>();
            // Requests AIdentity[36] through AIdentity[52]; GotConnectData relies on the replies
            // keeping this order.
            for (int i = _ConnIdentityStartIdx; i <= _ConnIdentityEndIdx; i++)
            {
                strings.Add(string.Format("AIdentity[{0}]", i));
            }

            _GetConnData.Send(strings);
        }

        #endregion // EventsAndDelegates

        #region Display

        /// <summary>
        /// Final step: replaces any open window with a new one showing the four documents.
        /// </summary>
        private void ShowInfo()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                                    {
                                                        _InfoWindow?.Close();

                                                        this._InfoWindow = new InfoWindow
                                                            {
                                                                Owner = Application.Current.MainWindow,
                                                                Topmost = true,
                                                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                                            };

                                                        // Clearing the field on close keeps Connect,
                                                        // Disconnect and this method from closing a window
                                                        // that is already gone.
                                                        _InfoWindow.Closed += (sender, args) => { _InfoWindow = null; };

                                                        _InfoWindow.SetInfo(_Info, _ConnInfo, _UserProgInfo, _FwInfo);

                                                        // ShowDialog returns only when the window closes, so
                                                        // the flag is cleared first to let a new run start
                                                        // from the dialog's lifetime onward.
                                                        _InProgress = false;
                                                        _InfoWindow.ShowDialog();
                                                    }));
        }

        /// <summary>
        /// Clicking the label starts a new run; it is ignored while one is in progress.
        /// </summary>
        private void LABLE_Info_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ShowInfoWindow();
        }

        /// <summary>
        /// Returns a new Run on each read because a WPF inline can belong to only one parent, so
        /// one shared instance could not be added to several paragraphs.
        /// </summary>
        private static Run NotConnectedRun
        {
            get { return new Run("\r\nNot connected"); }
        }

        #endregion // Display

        #region Fields

        /// <summary>
        /// Collects remote unit port data on a master; results are read from AllPortsInfo after
        /// OnDone.
        /// </summary>
        private readonly CiInfoReader _CiInfoReader = new CiInfoReader();

        /// <summary>
        /// Sends the connectivity identity item list; GotConnectData reads its replies by position.
        /// </summary>
        private readonly GeneralComms.BulkSender _GetConnData = new GeneralComms.BulkSender(true);

        private readonly GeneralComms.GetProgInfo _GetProgInfo = new GeneralComms.GetProgInfo();

        /// <summary>
        /// Sends the single FwInfo command; the reply arrives through ServiceEndedEvent.
        /// </summary>
        private readonly GeneralComms.APISendWrapper _GetFwInfo = new GeneralComms.APISendWrapper(false);

        /// <summary>
        /// Sends the six CM identity items for EtherCAT units; PopulateFwData reads the replies by
        /// position.
        /// </summary>
        private readonly GeneralComms.BulkSender _GetCMInfo = new GeneralComms.BulkSender(true);

        #endregion // Fields
    }
}
