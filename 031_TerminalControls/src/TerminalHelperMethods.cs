/*
 * Turns a terminal command and the device's error code into a hint line for the user, and parses
 * array-index notation in commands. HandleErrorHint works in stages: first a global variable that
 * the command is a prefix of, then codes needing only the device identity, then codes that rebuild
 * the command, and last range codes that need the parameter data in pad. When it returns the DYM
 * text, its out instruction carries the suggested command. The index helpers turn text such as
 * "[1-3,5]" into a list of indexes.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using System;
using System.Collections.Generic;

namespace TerminalControls
{
    public static class TerminalHelperMethods
    {
        private static readonly MnemonicHelper _MH = new MnemonicHelper();

        /// <summary>
        /// Every hint text begins with LineDelim so it starts on a new line; DYM also ends with one
        /// because its suggestion is carried separately in instruction.
        /// </summary>
        private const string LineDelim = "\r\n";
        private const string PC        = LineDelim + "PC Suite: ";
        private const string DYM       = LineDelim + "PC Suite: Did you mean: (Esc to cancel, Enter to accept)" + LineDelim;
        private const string RNG       = LineDelim + "PC Suite: Valid range unknown: Remote unit disconnected";

        #region Helper Methods

        /// <summary>
        /// Replaces a leading '?' with the given axis, so "?XY" with currAxis "B" gives "BXY"; any
        /// other message is returned unchanged.
        /// </summary>
        public static string ReplaceActiveAxis(string message, string currAxis)
        {
            if (!message.StartsWith("?"))
                return message;

            return currAxis + message.Substring(1);
        }

        /// <summary>
        /// Inserts toAdd just before the first '=', or appends it when there is none: "AXY[3=5"
        /// with "]" gives "AXY[3]=5", and "AXY" with "[]" gives "AXY[]".
        /// </summary>
        internal static string GetIndexRelatedInstruction(string messageSent, string toAdd)
        {
            var indexOfEequ = messageSent.IndexOf('=');
            if (indexOfEequ < 0)
                return messageSent + toAdd;

            return messageSent.Insert(indexOfEequ, toAdd);
        }

        /// <summary>
        /// Returns the hint text, or an empty string when no hint applies; instruction stays empty
        /// unless the result is DYM or the code 24 index prompt.
        /// </summary>
        internal static string HandleErrorHint(string messageSent, ParamAboutData pad, int errCode, bool isAllAxes, out string instruction)
        {
            instruction = ""; //initialization 
            //======================//
            // Misspelled Mnemonics //
            //======================//
            {
                // This runs before any error code is checked, so whatever the error, a command
                // that is a prefix of a global variable name gets that name as its suggestion.
                var betterMnemonic = GetAliasSuggestion(messageSent);
                if (betterMnemonic != null)//mnemonic not exist, look for nearest
                {
                    instruction = betterMnemonic;
                    return DYM;
                }
            }
            //==================//
            // General Messages //
            //==================//
            switch (errCode)
            {
                case 2: //Axis Number Out Of Range \Axis Is Not In System Axes Range
                    // The highest valid axis index is NumberOfAxes - 1, which ToAxis turns into
                    // the end of the shown range.
                    return PC + "Valid axes are A-" + PCSuiteCommons.NumbersHelper.ToAxis(SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes - 1);

                case 55: //User Program Thread Number Out Of Range
                    return PC + "User program thread range is 1 to " + SyvaZo.CommAPIWrapper.IdentityContainer.UP_NumOfThreads;
                    //NumOfThreads is received from device if activated(identity container is updated at device connect)
                
                case 9: //Value not set (Parameter value limit exceeded)
                    return PC + "Assigned value must be between " + int.MinValue + " to " + int.MaxValue;
                case 10: //Illegal character (CR or '=' or ',' excpected)
                    return LineDelim + "PC Suite: Must be Carriage Return (Enter) or '=' or ','";
            }

            //=========================//
            // Messages Due To Symbol  //
            //=========================//
            //Mnemonic - find the closest mnemonic to type
            switch (errCode)
            {
                case 5: //Unrecognized mnemonic 
                    instruction = GetIndexRelatedInstruction(messageSent, "]");
                    return DYM;
                case 13: 
                    // special case - copied from TerminalSuggestionsHandler, solution - start

                    int indexOfMsgEnd = _MH.IndexOfMnemonicEnd(messageSent);
                    string paramNum;
                    // Drops the first character, which is treated as the axis letter or '*', so
                    // only the keyword is searched.
                    string mnemonicToFind = messageSent.Substring(1);
                    if (indexOfMsgEnd < 0)
                        paramNum = "";
                    else
                    {
                        // Example: for "AXY=5", an end index of 3 gives paramNum "=5" and
                        // mnemonicToFind "XY"; the length is one less because the axis character
                        // was already dropped.
                        paramNum = messageSent.Substring(indexOfMsgEnd, messageSent.Length - indexOfMsgEnd);
                        mnemonicToFind = mnemonicToFind.Substring(0, indexOfMsgEnd - 1);
                    }
                    var sug = TerminalSuggestionsHandler.Instance.GetSuggestions(mnemonicToFind);
                    // With no suggestion there is no hint, and instruction stays empty.
                    if (sug.Count == 0) 
                        return "";
                    // The suggestion keeps the user's axis letter, upper-cased, or '*' when the
                    // command targets all axes, plus the original tail after the keyword.
                    var firstAxisOrStar = isAllAxes ? '*'.ToString() : messageSent[0].ToString().ToUpper();
                    instruction = firstAxisOrStar + sug[0] + paramNum;

                    // special case - copied from TerminalSuggestionsHandler, solution - end
                    return DYM;
                case 24: //Array index out of range
                    // special case - replace the index with [] but only if the command is of the type get array index, and not change value
                    instruction = GetIndexRelatedInstruction(messageSent, "[]");
                    return LineDelim + "PC Suite: please add index value:" + LineDelim;
            }

            //=========================//
            // Messages Due To DevSDF  //
            //=========================//
            if (pad.MsgData == null)
            {
                // Without MsgData, only code 8 still gets a generic hint; every code below needs
                // MsgData.
                if (errCode == 8) //Value Error
                    return LineDelim + "PC Suite: Valid assigned value is a number";
                return "";
            }
            switch (errCode)
            {
                case 6: //Index not a number
                    return PC + "Valid index value is a number in the range of 1-" + pad.MsgData.MaxArrayIndex;
                case 7: //Index out of range
                    return PC + "Valid index value range is 1-" + pad.MsgData.MaxArrayIndex;
                case 8: //Value out of Range
                    // When UnknownDynPtr is set, Min and Max are not shown, and RNG reports the
                    // range as unknown instead.
                    if (!pad.UnknownDynPtr)
                        return PC + "Valid assigned value is a number in the range of " + pad.Min + " to " + pad.Max;
                    return RNG;
                case 14: //Set value out of range
                    if (!pad.UnknownDynPtr)
                        return PC + "Valid assigned value range is " + pad.Min + " to " + pad.Max;
                    return RNG;
                case 20: //Array index exceeds maximum array index
                    return PC + "Index value for this array is limited to " + pad.MsgData.MaxArrayIndex;
                case 25: //Array Index for a non-array mnemonic
                    return LineDelim + "PC Suite: This keyword does not require an array index";
            }

            return "";
        }

        internal static string GetAliasSuggestion(string part)
        {
            // At least two characters are needed, so a single letter never gets a suggestion.
            if (string.IsNullOrEmpty(part) || part.Length < 2)
                return null;

            foreach (var kvp in CommAPIWrapper.Instance.UserProgAdapter.GlobalVars)
            {
                var globalVar = kvp.Key;
                // Compares the first min(part, name) characters, ignoring case under the current
                // culture, so it matches only when part is a prefix of the name or equal to it;
                // for example, "cou" matches "Counter". The first match in the dictionary's
                // enumeration order wins.
                var length = globalVar.Length > part.Length ? part.Length : globalVar.Length;
                var currPart = globalVar.Substring(0, length);

                if (currPart.Equals(part, StringComparison.CurrentCultureIgnoreCase))
                    return globalVar;
            }

            return null;
        }

        internal static bool IsGetAllArrayItems(string message)
        {
            // True for "[*]" and for lists or ranges such as "[1-6]" or "[1,2,3]"; false for a
            // single index like "[2]", for a command with no brackets, and for an index starting
            // with '-'.
            var indexStr = GetIndexOutOfMessage(message);

            if (indexStr == null)
                return false;

            if (indexStr == "*")
                return true;

            // This is to be able to do commands like 'AVP[1-6]=0,0,0,0,0,0' or 'AVP[1,2,3,4,5,6]=0,0,0,0,0,0'
            if (indexStr.Contains("-") || indexStr.Contains(","))
                return true;

            return false;
        }

        internal static List<int> GetListOfIndexesOutOfString(string allIndexesStr)
        {
            var returnList = new List<int>();
            // Example: "1,3-5,8" gives 1, 3, 4, 5, 8 in that order, and duplicates are kept.
            var indexStrSplit = allIndexesStr.Split(new[] { ',' });
            for (int i = 0; i < indexStrSplit.Length; i++)
            {
                if (indexStrSplit[i].Contains("-"))
                    GetListOfNumbersRange(indexStrSplit[i], ref returnList);
                else
                {
                    // A token that does not parse, such as the empty one in "1,,2", is added as 0.
                    int.TryParse(indexStrSplit[i], out int j);
                    returnList.Add(j);
                }
            }
            return returnList;
        }

        internal static void GetListOfNumbersRange(string indexesStr, ref List<int> indexesList)
        {
            // Only the parts before and after the first '-' are used, and a missing or unparsable
            // end reads as 0.
            var indexesStrSplit = indexesStr.Split(new[] { '-' });
            int.TryParse(indexesStrSplit[0], out int startIndex);
            int.TryParse(indexesStrSplit[1], out int endIndex);
            // The end must exceed the start, so a one-element range like "4-4" throws, as does a
            // reversed one.
            if (endIndex <= startIndex)
                throw new Exception("End index must be larger than Start index.");
            for (int i = startIndex; i <= endIndex; i++)
                indexesList.Add(i);
        }

        internal static string GetIndexOutOfMessage(string message)
        {
            // Takes the text between the first '[' and the first ']': "AVP[1-6]=0" gives "1-6",
            // and "[]" gives an empty string.
            var firstIndex = message.IndexOf('[');
            var secondIndex = message.IndexOf(']');
            if (firstIndex == -1 || secondIndex < firstIndex)
                return null;
            firstIndex++;
            var indexStr = message.Substring(firstIndex, secondIndex - firstIndex);
            if (indexStr.StartsWith("-")) // negative index is not valid index
                return null;
            return indexStr;
        }

        #endregion
    }
}
