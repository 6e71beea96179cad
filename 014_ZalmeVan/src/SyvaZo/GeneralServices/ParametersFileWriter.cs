/*
 * Writes a controller parameters file: comment lines (';') with the title, controller, firmware,
 * date and a checksum of the values, then one "{parameter}={value}" line each.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace GeneralServices
{
    public class ParametersFileWriter
    {
        internal const string CommentPrefix = ";";
        private readonly string _Title;
        private readonly string _FileName;
        private readonly string _Comment;
        private readonly List<KeyValuePair<string, string>> _Parameters = new List<KeyValuePair<string, string>>();

        public ParametersFileWriter(string title, string fileName, string comment = null)
        {
            _Title = title;
            _FileName = fileName;
            _Comment = comment;
        }

        public void AddParameter(string parameter, int value) => AddParameter(parameter, value.ToString(CultureInfo.InvariantCulture));

        public void AddParameter(string parameter, string value) => _Parameters.Add(new KeyValuePair<string, string>(parameter.Trim(), value.Trim()));

        /// <summary>
        /// Writes the file; returns "" on success, else the error text.
        /// </summary>
        public string WriteFile(bool append = false, string controller = null, string fwVersion = null)
        {
            try
            {
                ushort crc = 0;
                foreach (var p in _Parameters)
                    if (int.TryParse(p.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
                        crc = UpdateChecksum(crc, v);
                var sb = new StringBuilder();
                AppendHeader(sb, _Title, controller, fwVersion, crc, _Comment, null, null);
                foreach (var p in _Parameters)
                    sb.Append(p.Key).Append('=').Append(p.Value).Append("\r\n");
                if (append)
                    File.AppendAllText(_FileName, sb.ToString());
                else
                    File.WriteAllText(_FileName, sb.ToString());
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// CRC-16 (CCITT, polynomial 0x1021) of the value's four bytes, most significant first,
        /// continued from crc.
        /// </summary>
        public static ushort UpdateChecksum(ushort crc, int value)
        {
            for (int b = 3; b >= 0; b--)
            {
                crc ^= (ushort)(((value >> (8 * b)) & 0xFF) << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        /// <summary>
        /// The same for a value that may be fractional: whole values count as int, others by
        /// their float bits.
        /// </summary>
        public static ushort UpdateChecksum(ushort crc, double value) =>
            UpdateChecksum(crc, value == Math.Floor(value) && value >= int.MinValue && value <= int.MaxValue
                ? (int)value : BitConverter.SingleToInt32Bits((float)value));

        public static void AppendHeader(StringBuilder sb, string title, string controller, string fwVersion, ushort checksum, string comment1, string comment2, string comment3)
        {
            void Line(string s) { if (!string.IsNullOrEmpty(s)) sb.Append(CommentPrefix).Append(' ').Append(s).Append("\r\n"); }
            Line(title);
            Line(string.IsNullOrEmpty(controller) ? null : "Controller: " + controller);
            Line(string.IsNullOrEmpty(fwVersion) ? null : "Firmware: " + fwVersion);
            Line("Date: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            Line($"Checksum: 0x{checksum:X4}");
            Line(comment1);
            Line(comment2);
            Line(comment3);
        }
    }
}
