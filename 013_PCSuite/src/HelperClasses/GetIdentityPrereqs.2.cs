/*
 * Reads a controller's identity on a background task and caches its firmware and boot versions for
 * display. Start resets every cached value and runs StartProcess. That method probes user1 mode
 * when needed, checks the controller's EtherCAT flag against the expected one, then reads the
 * version parameters through GetValue. WorkEndedEvent receives an empty string on success or the
 * error message. GetValue passes IsUser1Mode into each message and updates IsInBoot after each
 * successful read, so DetermineUser1Mode must run first. GetVersionStr only formats the cached
 * values, so it belongs after WorkEndedEvent has fired.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Extensions;

namespace PCSuite.HelperClasses
{
    class GetIdentityPrereqs
    {
        public bool IsUser1
        {
            get; private set;
        }
        public bool IsUser1Mode
        {
            get;
            private set;
        }
        public bool IsInBoot
        {
            get; private set;
        }
        bool IsEC { get; set; }
        int FirmwareVersion { get; set; }
        int BootVersion { get; set; }
        int BootVersionCM { get; set; }
        List<int> FwVersionCM { get; set; }
        public Action<string> WorkEndedEvent;

        bool _InProgress = false;
        List<int> _IdentityExt;
        /// <summary>
        /// A call made while a run is active returns at once and raises no WorkEndedEvent of its
        /// own.
        /// </summary>
        public void Start(bool isEC)
        {
            if (_InProgress)
                return;

            IsUser1 = IsInBoot = IsUser1Mode = false;
            IsEC = isEC;
            FirmwareVersion = BootVersion = BootVersionCM = 0;
            FwVersionCM = null;
            _IdentityExt = null;

            _InProgress = true;

            Task t = new Task(StartProcess);
            t.Start();
        }

        /// <summary>
        /// For isCM true, a non-EC setup gives "Mismatch!". A CM version list that failed to load
        /// gives "NA (fail)".
        /// </summary>
        public string GetVersionStr(bool isCM)
        {
            if (isCM)
            {
                if (IsEC)
                {
                    if (!IsInBoot)
                    {
                        if (FwVersionCM != null)
                            return ControllerIdentityContainer.BuildVersionString(FwVersionCM.ToArray());
                        return "NA (fail)";
                    }
                    return string.Format("{0} (boot)", BootVersionCM);
                }
                return "Mismatch!";
            }
            else
            {
                if (!IsInBoot)
                {
                    // The five extended items are read only from firmware 4444 upward. For
                    // example, 4500 with its items shows the built string, while 4000 shows
                    // "4000".
                    if (_IdentityExt != null && FirmwareVersion >= 4444)
                        return ControllerIdentityContainer.BuildVersionString(_IdentityExt.ToArray());
                    return FirmwareVersion.ToString();
                }
                return string.Format("{0} (boot)", BootVersion);
            }
        }

        void StartProcess()
        {
            string reply = "";
            try
            {
                IsUser1 = CommAPIWrapper.Instance.CurrentConnectionData.IsUser1;

                if (IsUser1)
                {
                    string err = DetermineUser1Mode();
                    if (!string.IsNullOrEmpty(err))
                        throw new Exception(err);
                }

                // The XOR is true only when the controller's EtherCAT flag differs from the one
                // passed to Start.
                bool isEC = ControllerIdentityContainer.IsEtherCATExt(GetValue("AIdentity[1]"));     // parameter [1] mode: 0 non-pci, 1 pci, 2 etc, 3 ramp, 4 ramp users
                if (isEC ^ IsEC)
                    throw new Exception(string.Format("Controller type mismatch: Controller EC: {0}; FW for EC: {1}", isEC, IsEC));

                // When IsEC is true, this is read before the firmware number, so IsInBoot is then
                // overwritten by the next read.
                if (IsEC)
                    BootVersionCM = GetValue("AIdentity[60]");

                int fw = GetValue("AIdentity[4]");      // parameter [4] firmware version
                // IsInBoot now reflects the reply to AIdentity[4]. In boot, that number is the
                // boot version, and the extended reads are skipped.
                if (IsInBoot)
                {
                    BootVersion = FirmwareVersion = fw;
                }
                else
                {
                    FirmwareVersion = fw;

                    // parameters [26-30] extended firmware version: major.minor.pi.cm.branch
                    if (fw >= 4444)
                        _IdentityExt = ReadFiveItems(26);

                    // parameters [55-59] EC extended Comm module firmware version: major.minor.pi.cm.branch
                    if (IsEC)
                        FwVersionCM = ReadFiveItems(55);

                    BootVersion = GetValue("AIdentity[17]");
                }
            }
            catch (Exception ex)
            {
                // Any failure ends here, including a user abort or a type mismatch. Values read
                // before the failure keep their values.
                reply = ex.Message;
            }
            // _InProgress is cleared before the event, so a handler may call Start again.
            _InProgress = false;
            WorkEndedEvent?.Invoke(reply);
        }

        /// <summary>
        /// Returns int value or throws ex on error
        /// </summary>
        int GetValue(string msg)
        {
            // Throws on an error reply or on a reply that is not an integer, so the caller's catch
            // receives the message.
            SyvaZoEventArgs reply = CommAPIWrapper.Instance.SendReceive(Manage_FW.GetMessage(msg, IsUser1Mode));
            if (reply.IsError)
                throw new Exception(reply.MsgReceived);
            // A boot reply carries a "BOOT" marker that is removed before parsing. For example,
            // "BOOT12" parses as 12 with IsInBoot set to true.
            string receivedMsg = reply.IsBoot ? reply.MsgReceived.Replace("BOOT", "") : reply.MsgReceived;
            int val;
            if (!int.TryParse(receivedMsg, out val))
                throw new Exception("Failed parsing controller reply: " + receivedMsg);

            // IsInBoot changes only after a successful parse.
            IsInBoot = reply.IsBoot;
            return val;
        }

        List<int> ReadFiveItems(int startIdx)
        {
            List<int> ret = new List<int>();
            // Reads five consecutive indices. For example, a startIdx of 26 reads indices 26
            // through 30.
            for (int i  = startIdx; i < startIdx + 5; i++)
            {
                ret.Add(GetValue(string.Format("AIdentity[{0}]", i)));
            }
            return ret;
        }

        string DetermineUser1Mode()
        {
            const int timeoutSecs = 60;

            PCSuiteControls.EDialogTheme theme = PCSuiteControls.EDialogTheme.Painfree;
            // Cancelling the dialog returns an error string, which StartProcess throws.
            if (!PCSuiteControls.ModalDialogHandler.Instance.Show("Download Firmware over UDP",
                string.Format("PCSuite is about to ping controller to determine operation mode.\n" +
                    "Please note: if no controller is connected, or if proxy UDP server is down, PCSuite will be unresponsive for {0} seconds.\n\n" +
                    "Are you sure you wish to continue?", timeoutSecs),
                theme, "Yes", "Cancel"))
                return "Aborted by user";

            SyvaZoMessage msg = SyvaZoDownloadFW.GetNon13_UdpMessageWithCR("");
            msg.SetTimeoutMs(60000);       // workaroud to avoid phantom timeout error
            SyvaZoEventArgs reply = CommAPIWrapper.Instance.SendReceive(msg);
            // Failure is judged by the connection state, not by reply.IsError.
            if (!CommAPIWrapper.Instance.IsConnected)
                return "Failed reading controller state: " + reply.MsgReceived;

            // User1 mode is detected by the timeout marker appearing in the probe reply.
            IsUser1Mode = reply.MsgReceived.Contains(SyvaZoDownloadFW.User1Timeout);
            if (!IsUser1Mode)       // clear buffer
            {
                // The same probe is resent with a shorter timeout. A lost connection here is
                // reported as an error.
                msg.SetTimeoutMs(2000);
                CommAPIWrapper.Instance.SendReceive(msg);
                if (!CommAPIWrapper.Instance.IsConnected)
                    return "Failed clearing buffer...";
            }
            // An empty string tells StartProcess the probe succeeded.
            return "";
        }
    }
}
