/*
 * Prepares a compiled scheme for download, either from a BIN and a MAP file or from a
 * DCCtoC_Params and DCCtoC_Result pair after PostProcessDCC has run. The BIN step cuts the payload
 * out of the file and splits it into eight-character lines that end with a terminator line. The
 * MAP step finds the address of DrawControlData and, for a compiled scheme, passes the map lines
 * to DBFileMngr.CreateDBFile. ValidateBIN_File compares the payload against the compiled limit;
 * files picked by hand carry no compile parameters, so they skip both.
 * SchemeDBFileData holds a name-to-address map.
 */
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DrawControl.Utilities
{
    internal class ProcessParams
    {
        /// <summary>
        /// Eight carriage returns mark the end of the line list; the length equals LineLen, so the
        /// marker fits the line format.
        /// </summary>
        static readonly string Terminator = new string('\r', LineLen);
        private const int LineLen = 8;
        public DCCtoC_Params DCCtoC_params { get; }
        public DCCtoC_Result DCCtoC_result { get; }
        public List<string> DrawIdleBackup { get; set; }
        public int StructAddress { get; private set; }
        public byte[]? BinRawData { get; private set; }
        public List<string> BinDlLines { get; private set; }
        public int DestExecAddress { get; private set; }
        public int BinDataLenBytes { get => BinRawData?.Length ?? 0; }

        public ProcessParams(string binFile, string mapFile)
        {
            ProcessBIN_File(binFile);

            ProcessMAP_File(mapFile);
        }

        public ProcessParams(DCCtoC_Params dccToC_params, DCCtoC_Result dccToC_result)
        {
            // Post-processing runs before the pair is stored; on this path the BIN fields stay
            // unset and BinDataLenBytes is 0.
            dccToC_result.PostProcessDCC(dccToC_params);

            DCCtoC_params = dccToC_params;
            DCCtoC_result = dccToC_result;
        }

        public void ProcessBIN_File(string binFilePath)
        {
            byte[] binData = File.ReadAllBytes(binFilePath);

            // Offset 152 gives the position of a second record. The value at its offset 8, times
            // four, locates a third record whose offset 16 holds the execution address and whose
            // offset 20, times four, gives the payload start.
            int info_XAddr = BitConverter.ToInt32(binData, 152);
            int thirdRecordAddr = BitConverter.ToInt32(binData, info_XAddr + 8) * 4;
            DestExecAddress = BitConverter.ToInt32(binData, thirdRecordAddr + 16);

            int payloadStart = BitConverter.ToInt32(binData, thirdRecordAddr + 20) * 4;
            int payloadLen = binData.Length - payloadStart;

            // Everything from the payload start to the end of the file is copied.
            BinRawData = new byte[payloadLen];
            Array.Copy(binData, payloadStart, BinRawData, 0, payloadLen);

            StringBuilder rawData = new();

            // Each byte becomes one char with the same code, 0 to 255, so each line holds exactly
            // eight bytes.
            foreach (var item in BinRawData)
            {
                rawData.Append((char)item);
            }

            // Pads with zeros to a multiple of LineLen: 13 bytes gain three NULs and give two
            // lines, then Terminator, three entries in all; an empty payload yields only
            // Terminator.
            while (rawData.Length % LineLen > 0)
                rawData.Append('\0');

            string paddedData = rawData.ToString();

            BinDlLines = new List<string>();
            for (int i = 0; i < paddedData.Length; i += LineLen)
            {
                string getLine = paddedData.Substring(i, LineLen);

                // A data line equal to Terminator would read as the end of the list, so such
                // content is rejected.
                if (getLine == Terminator)
                    throw new Exception(Local.Format(Local.ProcessParams_InvalidBINContent, CommonStrings.ContactForSupport));

                BinDlLines.Add(getLine);
            }

            BinDlLines.Add(Terminator);
        }

        public void ValidateBIN_File()
        {
            if (DCCtoC_params != null && BinDataLenBytes > DCCtoC_params.MAX_BIN_SIZE_BYTES)
                throw new Exception(Local.Format(Local.ProcessParams_BINSizeExceeded, NumbersHelper.ToDisplayIntStr(BinDataLenBytes), NumbersHelper.ToDisplayIntStr(DCCtoC_params.MAX_BIN_SIZE_BYTES)));
        }

        public void ProcessMAP_File(string mapFilePath)
        {
            string[] mapLines = File.ReadAllLines(mapFilePath);

            // Only the first line that contains the tag is used.
            string? structAllocLine = mapLines.FirstOrDefault(l => l.Contains("DrawControlData"));

            if (structAllocLine == null)
                throw new Exception(Local.Format(Local.ProcessParams_InvalidMAPContentTagNotFound, "DrawControlData", CommonStrings.ContactForSupport));

            // The line must split into exactly two space-separated parts with the address first;
            // for example "0x00012000 DrawControlData" gives the address text "0x00012000".
            var lineParts = structAllocLine.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            if (lineParts.Length != 2)
                throw new Exception(Local.Format(Local.ProcessParams_InvalidMAPContentAddressNotFound, "DrawControlData", CommonStrings.ContactForSupport));

            string addrStr = lineParts[0].Trim();

            // The first two characters are skipped and the rest is parsed as hex, so "0x00012000"
            // becomes 73728.
            if (!int.TryParse(addrStr.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out int numericVal))
                throw new Exception(Local.Format(Local.ProcessParams_InvalidMAPContentInvalidAddress, "DrawControlData", addrStr, CommonStrings.ContactForSupport));

            StructAddress = numericVal;

            if (DCCtoC_params != null)
                DBFileMngr.CreateDBFile(DCCtoC_params.DCSFile, mapLines, DCCtoC_result.OutAllocs);
        }
    }

    public class SchemeDBFileData
    {
        public Dictionary<string, string> NameToAddress { get; set; } = [];

        public SchemeDBFileData() { }
    }
}
