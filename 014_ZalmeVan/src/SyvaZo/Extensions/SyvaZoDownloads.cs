/*
 * The downloads: firmware and FPGA images ("@#FW:" frames; an FPGA image's frames start "@#FW:@#",
 * which the CAN channel paces), a remote unit's FPGA through its master, an EtherCAT FPGA image,
 * and compiled user programs (.cupb2: two header lines "FileVersion:" and "FirmwareVersion:",
 * then the program, sent in "@#BUP:" frames after the program memory is erased).
 */
using System;
using System.IO;
using System.Text;
using GeneralServices;
using SyvaZo.Services;
using SyvaZo.Shared;

namespace SyvaZo.Extensions
{
    public class SyvaZoDownloadFW : SyvaZoDownloadBase
    {
        internal const string FwFrame = "@#FW:";
        /// <summary>The reply of a controller that waits in its User1 mode.</summary>
        public const string User1Timeout = "USER1";

        /// <summary>A plain message ended with a carriage return, for a User1 UDP link.</summary>
        public static SyvaZoMessage GetNon13_UdpMessageWithCR(string text) => new SyvaZoMessage(text + "\r");

        public void StartDownloading(CommAPI api, ConnectionData cd, string fwFile, string password, SyvaZoFwInfo.Targets target)
        {
            Run(() =>
            {
                var info = new SyvaZoFwInfo(fwFile, cd);
                if (!info.DataValid)
                    return $"Invalid firmware file: {fwFile}";
                if (!PasswordChecker.IsFwValid(password))
                    return "Incorrect password";
                string err = EnsureConnected(api, cd);
                if (err.Length == 0)
                    err = SingleUserError(api);
                if (err.Length > 0)
                    return err;
                Status(target == SyvaZoFwInfo.Targets.DontApply ? "Downloading firmware" : $"Downloading firmware to {target}");
                return SendFrames(api, FwFrame, File.ReadAllBytes(fwFile), 0, TimeoutMs.FirmwareDownload);
            });
        }
    }

    public class SyvaZoDownloadFPGA : SyvaZoDownloadBase
    {
        internal const string FpgaFrame = SyvaZoDownloadFW.FwFrame + "@#";

        public void StartDownloading(CommAPI api, ConnectionData cd, string fpgaFile, string verFile, string password)
        {
            Run(() =>
            {
                if (!PasswordChecker.IsFwValid(password))
                    return "Incorrect password";
                if (!File.Exists(fpgaFile) || !File.Exists(verFile))
                    return $"FPGA file or version file is missing: {fpgaFile}, {verFile}";
                string err = EnsureConnected(api, cd);
                if (err.Length == 0)
                    err = SingleUserError(api);
                if (err.Length > 0)
                    return err;
                Status("Downloading FPGA");
                return SendFrames(api, FpgaFrame, File.ReadAllBytes(fpgaFile), 0, TimeoutMs.DownloadFPGA);
            });
        }
    }

    public class SyvaZoDownloadFPGAEtherCat : SyvaZoDownloadBase
    {
        public void StartDownloading(CommAPI api, ConnectionData cd, string password, byte[] data)
        {
            Run(() =>
            {
                if (!PasswordChecker.IsFwValid(password))
                    return "Incorrect password";
                string err = EnsureConnected(api, cd);
                if (err.Length == 0)
                    err = SingleUserError(api);
                if (err.Length > 0)
                    return err;
                Status("Downloading EtherCAT FPGA");
                return SendFrames(api, SyvaZoDownloadFPGA.FpgaFrame, data, 0, TimeoutMs.DownloadFPGA);
            });
        }
    }

    public class SyvaZoDownloadFPGARemote : SyvaZoDownloadBase
    {
        public void StartDownloading(CommAPI api, ConnectionData cd, SyvaZoRemoteFpgaInfo info)
        {
            Run(() =>
            {
                string err = EnsureConnected(api, cd);
                if (err.Length == 0)
                    err = SingleUserError(api);
                if (err.Length > 0)
                    return err;
                Status($"Downloading FPGA to remote unit {SyvaZoAxisHelper.ToAxisStr(info.Port)}");
                // The first frame names the remote port and whether a mismatching unit is forced.
                byte[] head = Encoding.Latin1.GetBytes($"{SyvaZoAxisHelper.ToAxisStr(info.Port)}{(info.AllowForce ? 1 : 0)}");
                byte[] data = File.ReadAllBytes(info.DataFileName);
                var all = new byte[head.Length + data.Length];
                head.CopyTo(all, 0);
                data.CopyTo(all, head.Length);
                return SendFrames(api, SyvaZoDownloadFPGA.FpgaFrame, all, 0, TimeoutMs.DownloadFPGA);
            });
        }
    }

    /// <summary>
    /// A remote unit's FPGA version file: "key: value" lines (FPGAVersion, FPGASize, UnitType,
    /// UnitSubType, Variant, AmpVersion, CommVersion, DataFile); the data file lies beside it.
    /// </summary>
    public class SyvaZoRemoteFpgaInfo
    {
        /// <summary>The version text as the file writes it (e.g. "1.234"), compared as text with the version read back.</summary>
        public string FPGAVersion { get; }
        public int FPGASize { get; }
        public int UnitType { get; }
        public int UnitSubType { get; }
        public string VariantStr { get; } = "";
        public string AmpVersionStr { get; } = "";
        public string CommVersionStr { get; } = "";
        public string DataFileName { get; }
        public int Port { get; set; }
        public bool AllowForce { get; set; }

        public SyvaZoRemoteFpgaInfo(string verFile)
        {
            var d = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in File.ReadAllLines(verFile))
            {
                int c = line.IndexOf(':');
                if (c > 0)
                    d[line.Substring(0, c).Trim()] = line.Substring(c + 1).Trim();
            }
            int Int(string k) => d.TryGetValue(k, out var v) && int.TryParse(v, out int i) ? i : throw new Exception($"'{k}' is missing in {verFile}");
            FPGAVersion = d.TryGetValue("FPGAVersion", out var fv) ? fv : throw new Exception($"'FPGAVersion' is missing in {verFile}");
            FPGASize = Int("FPGASize");
            UnitType = Int("UnitType");
            UnitSubType = Int("UnitSubType");
            VariantStr = d.TryGetValue("Variant", out var v) ? v : "";
            AmpVersionStr = d.TryGetValue("AmpVersion", out var a) ? a : "";
            CommVersionStr = d.TryGetValue("CommVersion", out var cv) ? cv : "";
            DataFileName = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(verFile)), d.TryGetValue("DataFile", out var df) ? df : throw new Exception($"'DataFile' is missing in {verFile}"));
            if (!File.Exists(DataFileName))
                throw new Exception($"FPGA data file is missing: {DataFileName}");
        }
    }

    public class SyvaZoDownloadUP : SyvaZoDownloadBase
    {
        internal const string BinFrame = "@#BUP:";
        internal const string ProgErase = "AProgErase";
        private const int HeaderLines = 2;
        /// <summary>The program header's line that gives where the code begins (0-based).</summary>
        private const int CodeBeginLine = 6;
        private const int ChecksumMargin = 8;

        /// <summary>
        /// Erases the program memory and downloads a compiled program (.cupb2).
        /// </summary>
        public void DownloadUserProgram(CommAPI api, string cupb2File)
        {
            Run(() =>
            {
                byte[] data = File.ReadAllBytes(cupb2File);
                int offset = 0;
                for (int l = 0; l < HeaderLines; l++)
                {
                    int nl = Array.IndexOf(data, (byte)'\n', offset);
                    if (nl < 0)
                        return $"Invalid program file: {cupb2File}";
                    offset = nl + 1;
                }
                if (!Encoding.Latin1.GetString(data, 0, offset).StartsWith("FileVersion:", StringComparison.Ordinal))
                    return $"Invalid program file: {cupb2File}";
                string single = SingleUserError(api);
                if (single.Length > 0)
                    return single;
                Status("Erasing program memory");
                var erase = api.SendReceive(new SyvaZoMessage(null, ProgErase, MessageType.Regular, TimeoutMs.ProgErase));
                if (erase.IsError)
                    return ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(erase);
                Status("Downloading program");
                string result = SendFrames(api, BinFrame, data, offset, TimeoutMs.DownloadUPBin);
                if (result.Length == 0)
                    api.UserProgAdapter.Load(ProgramHeader(data, offset));
                return result;
            });
        }

        /// <summary>
        /// The program's header: its lines start with "% n" and the seventh gives the header's
        /// length, counted before the checksum line got its value (hence the margin).
        /// </summary>
        private static string ProgramHeader(byte[] data, int offset)
        {
            string text = Encoding.Latin1.GetString(data, offset, data.Length - offset);
            string[] lines = text.Split('\r');
            if (lines.Length > CodeBeginLine && lines[CodeBeginLine].StartsWith("% ", StringComparison.Ordinal)
                && int.TryParse(lines[CodeBeginLine].Substring(2), out int codeBegin) && codeBegin <= text.Length)
                return text.Substring(0, Math.Min(text.Length, codeBegin + ChecksumMargin));
            return "";
        }
    }
}
