/*
 * Holds one parameter assignment parsed from text of the form "Param=Value" and decides, from a
 * read-back value, whether it still has to be written. A message is queried before download in
 * these cases: dlOnlyIfDiff is set, a bit is being set or cleared, or, with the control-based
 * constructor, the mnemonic is in _MustQuery or is neither axis-related nor allowed in motion or
 * with the motor on. A value of "#default" is resolved through CommAPIWrapper.MessagesContainer.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralComms
{
    public class BulkMsgExt
    {
        public const string DefaultStr = "#default";
        private static readonly MnemonicHelper _MH = new MnemonicHelper();
        /// <summary>
        /// Entries are upper-cased so that the upper-cased mnemonics from NeedQueryBeforeDl match.
        /// Entries with an array index are looked up before the index is stripped.
        /// </summary>
        private static readonly HashSet<string> _MustQuery = new HashSet<string>
        {
            "EncType".ToUpper(),
            "EncSubType".ToUpper(),
            "EncRes".ToUpper(),
            "EncDir".ToUpper(),
            "AuxEncType".ToUpper(),
            "AuxEncSubType".ToUpper(),
            "AuxEncDir".ToUpper(),
            "EncAbsBits".ToUpper(),
            "SinCosSetup[6]".ToUpper(),
            "SinCosSetup[10]".ToUpper(),
            "MotorType".ToUpper(),
            "PolePrs".ToUpper()
        };

        public string Param { get; private set; }
        public bool DlOnlyIfDiff { get; private set; }
        public int BitToSet { get; private set; }
        public bool BitSetOn { get; private set; }
        public char AssChar { get; private set; }
        public int Value { get; private set; }

        public MsgToControlArgs MsgToCtrl { get; }


        public bool NeedQuery
        {
            // BitToSet 0 means no bit operation, so a plain assignment is queried only when
            // DlOnlyIfDiff is set.
            get { return DlOnlyIfDiff || BitToSet > 0; }
        }

        public string ParamWithAss
        {
            // This uses Value as it stands after IsNeedDownload. In bit mode, that call replaces
            // the parsed value with the read-back value with one bit changed.
            get { return Param + AssChar + Value; }
        }

        public BulkMsgExt(string message, bool dlOnlyIfDiff)
        {
            InitMessageFields(message, dlOnlyIfDiff);
        }

        public BulkMsgExt(string message, int bitToSet, bool bitOn)
        {
            // Bits are numbered from 1. A value of 0 turns bit mode off, and 32 addresses the sign
            // bit.
            if (bitToSet < 0 || bitToSet > 32)
                throw new ArgumentException($"Invalid message 'BitToSet': '{bitToSet}'");

            InitMessageFields(message, false);
            BitToSet = bitToSet;
            BitSetOn = bitOn;
        }

        public BulkMsgExt(string axis, MsgToControlArgs args, bool dlOnlyIfDiff)
        {
            MsgToCtrl = args;
            // The download form of the control's message supplies Param and Value. The upload form
            // of the same message decides whether to query first.
            InitMessageFields(args.GetMessage(axis, false), dlOnlyIfDiff || NeedQueryBeforeDl(args.GetMessage(axis, true)));
        }

        public bool IsNeedDownload(SyvaZoEventArgs e)
        {
            int readVal;
            // A reply that does not parse as an integer, such as an error text, counts as needing
            // download.
            if (!int.TryParse(e.MsgReceived, out readVal))
                return true;

            if (BitToSet > 0)
            {
                // Example: BitToSet 3 gives mask 4. A read of 9 with BitSetOn gives Value 13 and a
                // write; a read of 13 gives 13 and no write.
                int mask = 1 << (BitToSet - 1);
                Value = BitSetOn ? (readVal | mask) : (readVal & ~mask);
            }

            return readVal != Value;
        }

        private void InitMessageFields(string message, bool dlOnlyIfDiff)
        {
            int assIdx = _MH.IndexOfAssignment(message);
            // Requires at least one character on each side of the assignment character.
            if (assIdx <= 0 || assIdx >= message.Length - 1)
                throw new ArgumentException("Invalid message: '" + message + "' is not an assignment");

            Param = message.Substring(0, assIdx).Trim();
            AssChar = message[assIdx];
            DlOnlyIfDiff = dlOnlyIfDiff;

            string strVal = message.Substring(assIdx + 1).Trim();
            if (strVal == DefaultStr)
            {
                // The first character of Param is dropped before the lookup, as it also is in
                // NeedQueryBeforeDl.
                string mnemonic = Param.Substring(1).ToUpper();
                if(!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(mnemonic))
                    throw new ArgumentException("Unresolved 'default' value for: '" + Param + "'");
                
                var data = CommAPIWrapper.MessagesContainer.MnemonicToData[mnemonic];
                if (data.IsDynamicPtr)
                    throw new ArgumentException("Message '" + Param + "' is 'dynamic' - no default value available");

                Value = data.DefaultValue;
            }
            else if (int.TryParse(strVal, out int nVal))
                Value = nVal;
            else
                throw new ArgumentException("Invalid message assignment value: '" + message + "'");
        }

        private bool NeedQueryBeforeDl(string uploadMsg)
        {
            string mnemonic = uploadMsg.Substring(1).ToUpper(); 
            if (_MustQuery.Contains(mnemonic))
                return true;

            mnemonic = _MH.RemoveArrayIndex(mnemonic);
            // A mnemonic that is not found is downloaded without a query.
            if (!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(mnemonic))
                return false;

            var data = CommAPIWrapper.MessagesContainer.MnemonicToData[mnemonic];
            return !data.IsAxisRelated && !data.OKInMotion && !data.OKMotorOn;
        }
    }
}
