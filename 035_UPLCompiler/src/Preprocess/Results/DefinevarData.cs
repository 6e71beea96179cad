/*
 * Groups every declaration of one definevar name. A global variable uses the scope at index 0. A
 * non-global one can gain a scope per scope file through AddScope. FindAlloc and FindTarget pick
 * the global scope or the one whose scope file matches case-insensitively. The header methods
 * write the variable into two text formats. The validators reject name clashes and overlapping
 * static allocations against all stored scopes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Antlr4.Runtime;
using UPLCompiler.Preprocess.ProjectHierarchy;
using UPLCompiler.Preprocess.Tables;

namespace UPLCompiler.Preprocess.Results
{
    public class DefinevarData : IEquatable<DefinevarData>
    {
        #region PROPS
        public string Name { get; }
        public bool IsGlobal { get; }
        public List<DefinevarScope> Scopes { get; }
        /// <summary>
        /// Relies on the constructor placing the first scope at index 0.
        /// </summary>
        internal DefinevarScope GlobalScope => Scopes[0];
        #endregion PROPS


        public DefinevarData(string name, bool isGlobal, DefinevarScope firstScope)
        {
            Name = name;
            IsGlobal = isGlobal;
            Scopes = new List<DefinevarScope> { firstScope };
        }

        internal void AddScope(DefinevarScope scope) => Scopes.Add(scope);

        /// <summary>
        /// For a non-global name with no scope in that file, the result is null.
        /// </summary>
        internal DefinevarAlloc FindAlloc(string scopePupFile)
            => IsGlobal ? GlobalScope.Allocs
                        : Scopes.Find(d => d.ScopePupFile.Equals(scopePupFile, StringComparison.InvariantCultureIgnoreCase))?.Allocs;

        internal string FindTarget(string parameter, string scopePupFile)
        {
            if (IsGlobal)
                return GlobalScope.FindTarget(parameter);

            var scope = Scopes.Find(d => d.ScopePupFile.Equals(scopePupFile, StringComparison.InvariantCultureIgnoreCase));
            // A missing scope or member gives an empty string rather than null.
            return scope?.FindTarget(parameter) ?? "";
        }

        public bool Equals(DefinevarData other)
        {
            // Scopes are compared pairwise in order, so the same scopes held in a different order
            // are not equal.
            if (Name != other.Name || IsGlobal != other.IsGlobal || Scopes.Count != other.Scopes.Count)
                return false;
            for (var i = 0; i < Scopes.Count; i++)
                if (!Scopes[i].Equals(other.Scopes[i]))
                    return false;
            return true;
        }

        #region HEADERS
        internal void AppendUP_Header(StringBuilder sb)
        {
            // Only global variables are written to this header.
            if (!IsGlobal)
                return;

            var scope = GlobalScope;
            var name = Name;
            // Array dimensions are appended to the name, so X with dims 2 and 3 becomes X[2][3].
            if (scope.Allocs.IsArray)
                foreach (var d in scope.Allocs.ArrDims)
                    name += $"[{d}]";
            // The name and the target are each padded with '$' to fixed widths from Consts. The
            // record has the form V<name>@<base>[<start>] and ends with a carriage return.
            sb.Append('V').Append(name.PadRight(Consts.MaxDefNameLen, '$'))
            .Append('@').Append($"{scope.Allocs.BaseTarget}[{scope.Allocs.AllocStart}]".PadRight(Consts.MaxDefTrgtLen, '$')).Append("\r");
        }
        internal void AppendC_Header(StringBuilder sb)
        {
            var globalStr = IsGlobal ? "(GLOBAL) " : "";
            // Emits one #define per name-to-target pair in every scope, tagged with the pup file
            // and marked when global.
            foreach (var scope in Scopes)
                foreach (var pair in scope.Allocs.NameToTrgt)
                    sb.AppendLine("#define " + pair.Key.Replace('[', '_').Replace("]", "") + " \"" + pair.Value + "\"\t//" + globalStr + "From file: " + scope.PupFile);
        }
        #endregion HEADERS

        #region VALIDATORS

        /// <summary>
        /// Each stored scope checks the new allocation, and the first intersection throws.
        /// </summary>
        internal void TryValidateAlloc(DefinevarAlloc allocs, string name, string file)
        {
            foreach (var scope in Scopes)
            {
                scope.TryValidateAlloc(allocs, name, file);
            }
        }

        internal void TryValidateName(PreprocEntity type, string name, bool isGlobal, FileLine line)
        {
            if (Name != name)
                return;
            // A matching name throws when the new entity is a Define or Function, when either side
            // is global, or when a stored scope shares the new line's scope file.
            foreach (var scope in Scopes)
                if ((type == PreprocEntity.Define || type == PreprocEntity.Function || isGlobal || IsGlobal || scope.ScopePupFile == line.ScopePupFile))
                    throw new UPLException(line.SourceFileName, line.LineNumber, $"'{name}' already defined in {scope.FileName}, line: {scope.LineNumber + 1}");
        }
        #endregion VALIDATORS
    }
}
