/*
 * Keeps the terminal's output as text chunks with a running character total, and keeps a history
 * of up to 100 commands that can be browsed by prefix. GetPrevCommand and GetNextCommand share one
 * cursor and one stored prefix, and ClearPartText and AddToLast100Commands reset both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TerminalControls
{
    internal class TerminalDataHandler
    {
        public const int MaxNumOfChars = 100000;

        private readonly List<string> _Last100Commands = new List<string>();
        private readonly List<string> _Lines = new List<string>();

        private int _Last100CommandsIdx;
        private string _PartText = null;

        public int CharCount { get; private set; }

        /// <summary>
        /// Returns true only when it trims. Past 100,000 characters it drops the oldest chunks
        /// until at most 50,000 remain, so 100,010 characters in 1,000-character chunks fall to
        /// 49,010. A new chunk over 50,000 characters is dropped as well.
        /// </summary>
        public bool AddTerminalText(string text)
        {
            _Lines.Add(text);
            CharCount += text.Length;

            if (CharCount <= MaxNumOfChars)
                return false;

            while (CharCount > MaxNumOfChars / 2)
            {
                CharCount -= _Lines[0].Length;
                _Lines.RemoveAt(0);
            }

            return true;
        }

        public string GetTerminalText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string line in _Lines)
                sb.Append(line);
            return sb.ToString();
        }

        public void Clear()
        {
            _Lines.Clear();
            CharCount = 0;
        }

        public void AddToLast100Commands(string command)
        {
            // A command equal to the newest entry, ignoring case, is not stored twice in a row.
            if (_Last100Commands.Count == 0 || !string.Equals(_Last100Commands[_Last100Commands.Count - 1], command, StringComparison.InvariantCultureIgnoreCase))
            {
                _Last100Commands.Add(command);
                if (_Last100Commands.Count > 100)
                    _Last100Commands.RemoveAt(0);
            }
            ClearPartText();
        }

        public void ClearPartText()
        {
            // The cursor is set one past the newest entry, so the next GetPrevCommand lands on the
            // newest.
            _Last100CommandsIdx = _Last100Commands.Count;
            _PartText = null;
        }

        public string GetPrevCommand(string partText)
        {
            if (_Last100Commands.Count == 0)
                return null;

            if (_Last100CommandsIdx > 0)
                _Last100CommandsIdx--;

            // The prefix comes from the first browse call after a reset, and text passed in later
            // calls is ignored.
            if (_PartText == null)
                _PartText = partText;

            // If no older entry matches, the cursor stays at -1 and null is returned.
            while (_Last100CommandsIdx >= 0 && !_Last100Commands[_Last100CommandsIdx].StartsWith(_PartText, StringComparison.InvariantCultureIgnoreCase))
                _Last100CommandsIdx--;

            if (_Last100CommandsIdx < 0)
                return null;

            return _Last100Commands[_Last100CommandsIdx];
        }

        public string GetNextCommand(string partText)
        {
            if (_Last100Commands.Count == 0)
                return null;

            // Right after a reset the cursor sits at Count, so this returns null until
            // GetPrevCommand has moved it.
            if (_Last100CommandsIdx < _Last100Commands.Count - 1)
                _Last100CommandsIdx++;

            if (_PartText == null)
                _PartText = partText;

            while (_Last100CommandsIdx < _Last100Commands.Count && !_Last100Commands[_Last100CommandsIdx].StartsWith(_PartText, StringComparison.InvariantCultureIgnoreCase))
                _Last100CommandsIdx++;

            if (_Last100CommandsIdx >= _Last100Commands.Count)
                return null;

            return _Last100Commands[_Last100CommandsIdx];
        }
    }
}
