/*
 * Records one define: its name, target text, macro tokens and the file line it came from, with the
 * scope file's lowercased name cached. TryValidateName rejects a later declaration whose name
 * clashes with this define.
 */
using System.Collections.Generic;
using System.IO;
using Antlr4.Runtime;
using UPLCompiler.Preprocess.ProjectHierarchy;
using UPLCompiler.Preprocess.Tables;

namespace UPLCompiler.Preprocess.Results
{
    public class DefineData
    {
        public string FileNameLow { get; }
        public string Name { get; }
        public string Target { get; }
        public List<string> Macro { get; }
        internal FileLine Line { get; }
        internal string ScopePupFile => Line.ScopePupFile;
        internal string FileName => Line.SourceFileName;
        internal int LineNumber => Line.LineNumber;
        internal DefineData(FileLine line, string name, string target, List<string> macro)
        {
            Line = line;
            FileNameLow = Path.GetFileName(line.ScopePupFile).ToLower();
            Name = name;
            Target = target;
            Macro = macro;
        }

        #region VALIDATORS

        /// <summary>
        /// Throws when the names match and the new entity is a Define or Function, or, for any
        /// other type, when it shares this define's scope file. The message shows LineNumber plus
        /// one.
        /// </summary>
        internal void TryValidateName(PreprocEntity type, string name, FileLine line)
        {
            // A Define is allowed to be equal to a Def in another file as long as they are compiled separately.
            if (Name == name && (type == PreprocEntity.Define || type == PreprocEntity.Function || ScopePupFile == line.ScopePupFile))
                throw new UPLException(line.SourceFileName, line.LineNumber, $"'{name}' already defined in {FileName}, line: {LineNumber + 1}");
        }
        #endregion VALIDATORS
    }
}
