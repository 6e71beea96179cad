/*
 * Builds a spell checker whose dictionary is rewritten from all message mnemonics; InitDictionary
 * must run before GetSuggestions returns matches, and Dispose drops the checker so it can be
 * rebuilt.
 */
using static SyvaZo.CommAPIWrapper;
using GeneralServices;
using NHunspell;
using System.Collections.Generic;
using System.IO;

namespace TerminalControls
{
	class TerminalSuggestionsHandler
	{
		private static Hunspell _Hunspell;
		private static TerminalSuggestionsHandler _Instance;
		public static TerminalSuggestionsHandler Instance
		{
			get
			{
				return _Instance ?? (_Instance = new TerminalSuggestionsHandler());
			}
		}

		private TerminalSuggestionsHandler()
		{
		}

		public void InitDictionary()
		{
			// Frees any earlier checker before its files are rewritten.
			this.Dispose();
			string dicPath = SettingsHandler.Instance.AppDataDir + "TerminalSuggestions.dic";
			string affPath = SettingsHandler.Instance.AppDataDir + "TerminalSuggestions.aff";

			// An empty affix file is created only if none exists.
			if (!File.Exists(affPath))
				using (StreamWriter sw = new StreamWriter(affPath))
				{
				}

			using (StreamWriter sw = new StreamWriter(dicPath))
			{
				// The dictionary format starts with the entry count.
				sw.WriteLine(MessagesContainer.AllMnemonics.Count);
				foreach (string mnemonic in MessagesContainer.AllMnemonics)
					sw.WriteLine(mnemonic);
			}
			_Hunspell = new Hunspell(affPath, dicPath);
		}

		public List<string> GetSuggestions(string candidate)
		{
			return _Hunspell == null ? new List<string>() : _Hunspell.Suggest(candidate);
		}

		public void Dispose()
		{
			_Hunspell?.Dispose();
			_Hunspell = null;
		}
	}
}
