// Stand-in for NHunspell's Hunspell class (the wrapper of the native Hunspell library is not
// served): only the members the terminal calls, handing the work on to WeCantSpell.Hunspell.
using System;
using System.Collections.Generic;
using System.Linq;
using WeCantSpell.Hunspell;

namespace NHunspell
{
    public class Hunspell : IDisposable
    {
        private WordList _WordList;

        public Hunspell(string affFile, string dictFile)
        {
            _WordList = WordList.CreateFromFiles(dictFile, affFile);
        }

        public List<string> Suggest(string word)
        {
            return _WordList == null ? new List<string>() : _WordList.Suggest(word).ToList();
        }

        public void Dispose()
        {
            _WordList = null;
        }
    }
}
