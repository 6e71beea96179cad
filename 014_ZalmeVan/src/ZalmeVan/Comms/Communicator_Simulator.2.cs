/*
 * Acts as a controller by answering text commands from an in-memory table loaded from a parameters
 * file. The constructor parses lines of the form name or name=integer into _MnemonicsToData: a
 * name first seen without a value becomes a command, and one first seen with a value becomes an
 * integer list that each later valued line extends. Send parses a query or an assignment, reads or
 * updates the table and answers synchronously through OnMsgReceived with replies ending in ">\r".
 * Open does nothing, and Close only detaches the callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using RalraVel;

namespace ZalmeVan.Comms
{
    internal class Communicator_Simulator : ICommunicator
    {
        public Action<string> OnMsgReceived { get; private set; }

        public int InternalTimeoutMs { get; set; }

        private const string SIM = "SIM";

        public Communicator_Simulator(Action<string> onMsgReceived, string paramsFile)
        {
            OnMsgReceived = onMsgReceived;

            if (!File.Exists(paramsFile))
                throw new Exception($"ERR {SIM}_1: Parameters file {paramsFile} doesn't exist!");

            // Every tab and space is removed, even inside a line, so "vel [1] = 10" reads as
            // "vel[1]=10".
            var exclude = new[] { '\t', ' ' };

            try
            {
                using (var fs = new FileStream(paramsFile, FileMode.Open, FileAccess.Read))
                {
                    using (var reader = new StreamReader(fs))
                    {
                        while (!reader.EndOfStream)
                        {
                            var nextLine = new StringBuilder(reader.ReadLine());

                            foreach (var c in exclude)
                                nextLine.Replace(c.ToString(), "");

                            var line = nextLine.ToString();

                            if (string.IsNullOrEmpty(line) || line.StartsWith("//"))
                                continue;
                            
                            int? val = null;

                            // One part is a bare name, two parts need an integer value, and
                            // anything else throws; every error raised in this loop is rewrapped
                            // as SIM_4.
                            var tokens = line.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

                            if (tokens.Length == 2)
                            {
                                if (!int.TryParse(tokens[1], out var parsedVal))
                                    throw new Exception($"ERR {SIM}_2: Invalid parameter value: {line}");
                                
                                val = parsedVal;
                            }
                            else if (tokens.Length != 1)
                                throw new Exception($"ERR {SIM}_3: Invalid parameter line: {line}");

                            var param = tokens[0].ToLower();

                            // The "afwinfo" entry is skipped entirely.
                            if (param == "afwinfo")
                                continue;

                            // The bracketed index in the file is discarded and values are appended
                            // in line order, so "vel[1]=10" then "vel[2]=20" gives vel the list
                            // [10, 20].
                            var mne = GetMnemonic(param);
                            var paramData = _MnemonicsToData.ContainsKey(mne)
                                    ? _MnemonicsToData[mne]
                                    : (null);

                            if (paramData == null)
                            {
                                // The first line for a mnemonic fixes its kind: without a value it
                                // becomes a command with no value list.
                                var isCommand = val == null;

                                paramData = new ParamData(isCommand);

                                if (!isCommand)
                                {
                                    paramData.Values.Add(val.Value);
                                }
                                
                                _MnemonicsToData.Add(mne, paramData);
                            }
                            else if (!paramData.IsCommand)
                            {
                                // Later bare lines for a valued parameter are ignored, as are all
                                // later lines for a command.
                                if (val == null)
                                    continue;

                                paramData.Values.Add(val.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"ERR {SIM}_4: Failed reading Parameters file {paramsFile}\nEx:{ex.Message}");
            }
        }

        public void Open(SocketMessageData connData)
        {
        }

        public void Send(string message)
        {
            // The message is trimmed of trailing '\r', lowercased and split on '=' and ','; one
            // token is a query or command, two tokens an assignment, and more tokens give SIM_9.
            var tokens = message.TrimEnd(new[] { '\r' }).ToLower().Split(new[] { '=', ',' }, StringSplitOptions.RemoveEmptyEntries);
            
            SplitParameter(tokens.Length > 0 ? tokens[0] : string.Empty, out var mne, out var paramIdx);

            // Request indexes are one-based, and [0] and no index both mean the first element:
            // "vel[2]=30" sets element 1 and answers "OK>\r", after which "vel[2]" answers
            // "30>\r".
            var arrayIdx = Math.Max(0, paramIdx - 1);

            if (!_MnemonicsToData.ContainsKey(mne))
            {
                OnMsgReceived.Invoke($"ERR {SIM}_5: Unrecognized parameter>\r");
                return;
            }

            var paramData = _MnemonicsToData[mne];

            // Commands skip the range check since they hold no values; a parameter index past the
            // end of its list gives SIM_6.
            if (!paramData.IsCommand && paramData.Values.Count <= arrayIdx)
            {
                OnMsgReceived.Invoke($"ERR {SIM}_6: Invalid index>\r");
                return;
            }

            if (tokens.Length == 1)
            {
                if (paramData.IsCommand)
                {
                    OnMsgReceived.Invoke("OK>\r");
                    return;
                }

                OnMsgReceived.Invoke($"{paramData.Values[arrayIdx]}{">\r"}");
                return;
            }

            if (tokens.Length == 2)
            {
                if (paramData.IsCommand)
                {
                    OnMsgReceived.Invoke($"ERR {SIM}_7: Parameter non-assignable>\r");
                    return;
                }

                if (!int.TryParse(tokens[1], out var parsedVal))
                {
                    OnMsgReceived.Invoke($"ERR {SIM}_8: Invalid value>\r");
                    return;
                }
                
                paramData.Values[arrayIdx] = parsedVal;

                OnMsgReceived.Invoke("OK>\r");
                return;
            }
            
            OnMsgReceived.Invoke($"ERR {SIM}_9: Unresolved input>\r");
        }

        public void Close()
        {
            OnMsgReceived = null;
        }

        /// <summary>
        /// Returns the text before the first '[', or the whole name when it has none.
        /// </summary>
        private string GetMnemonic(string parameter)
        {
            var leftBraceIdx = parameter.IndexOf('[');

            return leftBraceIdx < 0
                ? parameter
                : parameter.Substring(0, leftBraceIdx);
        }

        /// <summary>
        /// Takes the text between the first '[' and the first ']' as the index; a bracket with no
        /// parsable integer inside makes this throw out of Send.
        /// </summary>
        private void SplitParameter(string parameterNoAss, out string mnemonic, out int arrayIdx)
        {
            mnemonic = parameterNoAss;
            arrayIdx = 0;

            var leftBraceIdx = parameterNoAss.IndexOf('[');
            if (leftBraceIdx < 0)
                return;

            int rightBraceIdx = parameterNoAss.IndexOf(']');

            arrayIdx = int.Parse(parameterNoAss.Substring(leftBraceIdx + 1, rightBraceIdx - leftBraceIdx - 1));
            mnemonic = parameterNoAss.Substring(0, leftBraceIdx);
        }

        #region ParamData

        /// <summary>
        /// A null Values list marks a command, while a valued parameter always owns a list,
        /// possibly extended by later file lines.
        /// </summary>
        private class ParamData
        {
            public bool IsCommand => Values == null;

            public List<int> Values { get; set; }

            public ParamData(bool isCommand)
            {
                if (!isCommand)
                    Values = new List<int>();
            }
        }

        #endregion ParamData

        /// <summary>
        /// Keyed by lowercased mnemonics without an index; filled by the constructor and read or
        /// updated by Send.
        /// </summary>
        private readonly Dictionary<string, ParamData> _MnemonicsToData = new Dictionary<string, ParamData>();
    }
}
