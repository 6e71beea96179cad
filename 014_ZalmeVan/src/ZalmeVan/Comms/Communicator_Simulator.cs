/*
 * Stands in for a controller by answering commands from a table loaded from a parameters file. The
 * constructor reads one entry per line and groups lines by mnemonic, which is the name without any
 * bracketed index. Lines with a value build an integer array in file order, and lines without a
 * value mark a command. Send parses "name", "name[i]" or "name[i]=value", then answers with the
 * stored value or "OK>\r", or writes the value. Every lookup failure becomes an error reply, and
 * all replies go to the callback synchronously inside Send.
 */
using SyvaZo.InternalServices;
using SyvaZo.Services;
using SyvaZo.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZalmeVan.Comms
{
    internal class Communicator_Simulator : ICommunicator
    {
        private static readonly char[] splitter = { '=', ',' };

        public Action<string> OnMsgReceived { get; private set; }

        private readonly Dictionary<string, ParamData> _MnemonicsToData = new Dictionary<string, ParamData>();

        public Communicator_Simulator(Action<string> onMsgReceived, string paramsFile)
        {
            OnMsgReceived = onMsgReceived;
            try
            {
                if (!File.Exists(paramsFile))
                    throw new Exception($"{CommCommons.SIM_NO_PARAMS_FILE}: Parameters file {paramsFile} doesn't exist!");

                // Tabs and spaces are removed everywhere in the line, so "ac [2] = 5" is read as
                // "ac[2]=5".
                string[] CleanStrings = { "\t", " " };
                char[] separtors = { '=' };

                using (FileStream st = new FileStream(paramsFile, FileMode.Open, FileAccess.Read))
                using (StreamReader reader = new StreamReader(st))
                    while (!reader.EndOfStream)
                    {
                        StringBuilder param = new StringBuilder(reader.ReadLine());
                        foreach (string s in CleanStrings)
                            param.Replace(s, "");

                        string strParam = param.ToString();

                        if (string.IsNullOrEmpty(strParam) || strParam.StartsWith("//"))
                            continue;

                        int? val = null;
                        // A line with one field is a command and a line with two fields is a
                        // value. A second '=' gives a third field and fails the load. Empty pieces
                        // are dropped, so "ac=" counts as a command.
                        string[] validatedParam = strParam.Split(separtors,StringSplitOptions.RemoveEmptyEntries);
                        if (validatedParam.Length == 2)
                        {
                            if (!double.TryParse(validatedParam[1], out double parsedValue))
                                throw new Exception($"{CommCommons.SIM_INVALID_PARAM_VAL}: Invalid parameter value: {strParam}");

                            // Parsed as a double and truncated toward zero, so 2.9 is stored as 2.
                            val = (int)parsedValue;
                        }
                        else if (validatedParam.Length != 1)
                            throw new Exception($"{CommCommons.SIM_INVALID_PARAM_LINE}: Invalid parameter line: {strParam}");

                        string paramName = validatedParam[0].ToLower();
                        if (paramName == "afwinfo")
                            continue;

                        string mnemonic = GetMnemonic(paramName);
                        // Repeated mnemonics append their values in file order, and the index
                        // written in the file is ignored. For example, "ac[1]=5" then "ac[5]=7"
                        // gives [5, 7]. Value lines after a command line are ignored, and so are
                        // bare lines after value lines.
                        ParamData data = _MnemonicsToData.ContainsKey(mnemonic) ? _MnemonicsToData[mnemonic] : null;

                        if (data == null)
                        {
                            bool isCommand = val == null;
                            data = new ParamData(isCommand);
                            if (!isCommand)
                                data.Values.Add(val.Value);

                            _MnemonicsToData.Add(mnemonic, data);
                        }
                        else if (!data.IsCommand && val != null)
                            data.Values.Add(val.Value);
                    }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing file, surfaces as a single exception built by
                // ErrorString.
                throw new Exception(CommCommons.ErrorString("Failed reading Parameters file " + paramsFile + "\nEx: " + ex.Message));
            }
        }

        public void Open(SocketMessageData connData) { }

        public void Send(string message)
        {
            // Lower-cases the text and splits it on '=' and ','; "AC[2]=100\r" gives "ac[2]" and
            // "100". SplitParameter runs before the try, so a malformed index such as "ac[x]"
            // throws to the caller instead of becoming an error reply.
            string[] Parts = message.TrimEnd(CommCommons.CR_Char).ToLower().Split(splitter, StringSplitOptions.RemoveEmptyEntries);

            //Split Parameter
            SplitParameter(Parts.Length > 0 ? Parts[0] : string.Empty, out string mnemonic, out int arrayIdx);
            try
            {
                if (!_MnemonicsToData.ContainsKey(mnemonic))
                    throw new Exception($"{CommCommons.SIM_UNRESOLVED_PARAM}");

                ParamData parameter = _MnemonicsToData[mnemonic];

                // Indexes are 1-based: "ac[2]" reads element 1, and both "ac" and "ac[1]" read
                // element 0.
                arrayIdx = Math.Max(0, arrayIdx - 1);
                if (!parameter.IsCommand && parameter.Values.Count <= arrayIdx)
                    throw new Exception($"{CommCommons.SIM_INVALID_INDEX}");

                //Get message
                if (Parts.Length == 1)
                {
                    // A bare name is a read: a command answers "OK>\r", and a value answers the
                    // stored number followed by ">\r".
                    if (parameter.IsCommand)
                        OnMsgReceived("OK>\r");
                    else
                        OnMsgReceived($"{parameter.Values[arrayIdx]}>\r");
                }
                else if (Parts.Length == 2)
                {
                    // A write needs an integer: "ac[2]=100" stores 100 in element 1 and answers
                    // "OK>\r". More than one value, as in "ac=1,2", is rejected further down.
                    if (parameter.IsCommand)
                        throw new Exception($"{CommCommons.SIM_PARAM_IS_COMMAND}");

                    if (!int.TryParse(Parts[1], out int val))
                        throw new Exception($"{CommCommons.SIM_INVALID_ASSIGN_VAL}");


                    parameter.Values[arrayIdx] = val;
                    OnMsgReceived("OK>\r");
                }
                else
                    throw new Exception($"{CommCommons.SIM_UNRESOLVED_INPUT}");
            }
            catch (Exception ex)
            {
                // The numeric code is the whole exception message passed to ErrorReplyEnd, so the
                // caller gets an error reply instead of an exception.
                OnMsgReceived(CommCommons.ErrorReplyEnd(ex.Message));
            }
        }

        public void Close()
        {
            OnMsgReceived = null;
        }

        public void ExplicitlyDiscard()
        {
            // no buffers here
        }

        /// <summary>
        /// Cuts the name at the first '[', so "ac[3]" and "ac" share the mnemonic "ac".
        /// </summary>
        private string GetMnemonic(string parameter)
        {
            int squareBracketIdx = parameter.IndexOf('[');
            return squareBracketIdx < 0 ? parameter : parameter.Substring(0, squareBracketIdx);
        }

        /// <summary>
        /// "ac[3]" gives mnemonic "ac" and index 3, and a name with no bracket gives index 0. A
        /// missing ']' or a non-numeric index throws.
        /// </summary>
        private void SplitParameter(string parameterNoAss, out string mnemonic, out int arrayIdx)
        {
            mnemonic = parameterNoAss;
            arrayIdx = 0;

            int squareBracketIdx = parameterNoAss.IndexOf('[');
            if (squareBracketIdx < 0)
                return;

            int squareBracketIdx2 = parameterNoAss.IndexOf(']');
            arrayIdx = int.Parse(parameterNoAss.Substring(squareBracketIdx + 1, squareBracketIdx2 - squareBracketIdx - 1));
            mnemonic = parameterNoAss.Substring(0, squareBracketIdx);
        }

        private class ParamData
        {
            /// <summary>
            /// A parameter is a command exactly when it has no value list.
            /// </summary>
            public bool IsCommand { get { return Values == null; } }
            public List<int> Values { get; set; }

            public ParamData(bool isCommand)
            {
                if (!isCommand)
                    Values = new List<int>();
            }

        }

    }

}
