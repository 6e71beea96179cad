/*
 * Describes one declaration of a definevar within a scope file: its origin, its watch flag and its
 * allocation. The internal constructor derives lowercased file names from the source line. For
 * non-array allocations it also caches the first target as TargetParam. The public constructor
 * builds a bare scope holding only a target and a watch flag, leaving Allocs and Line null. Member
 * lookup, dimension formatting and intersection checks read Allocs, and equality compares every
 * stored field.
 */
using System;
using System.IO;
using System.Linq;
using Antlr4.Runtime;
using UPLCompiler.Preprocess.ProjectHierarchy;

namespace UPLCompiler.Preprocess.Results
{
    public class DefinevarScope : IEquatable<DefinevarScope>
    {
        #region PROPS
        public string TargetParam { get; }
        public string PupFile { get; }
        public string PuhFile { get; }
        /// <summary>
        /// Prefers the header file and falls back to the pup file, each prefixed with '@'. It is
        /// empty when both are null, as in a bare scope.
        /// </summary>
        public string SourceFile => PuhFile != null ? "@" + PuhFile : (PupFile == null ? "" : "@" + PupFile);
        public bool IsWatch { get; }
        /// <summary>
        /// The null check lets bare scopes count as non-arrays.
        /// </summary>
        public bool IsArray => Allocs != null && Allocs.NumOfDims > 0;
        public int NumOfDims => IsArray ? Allocs.NumOfDims : 0;
        internal DefinevarAlloc Allocs { get; }
        internal FileLine Line { get; }
        internal string FileName => Line.SourceFileName;
        internal string ScopePupFile => Line.ScopePupFile;
        internal int LineNumber => Line.LineNumber;
        #endregion PROPS

        internal DefinevarScope(FileLine line, DefinevarAlloc allocs, bool isWatch)
        {
            Line = line;
            Allocs = allocs;
            IsWatch = isWatch;
            PupFile = Path.GetFileName(line.ScopePupFile).ToLower();
            PuhFile = Path.GetFileName(line.SourceFileName).ToLower();
            // Only non-array allocations get a TargetParam, and arrays leave it null.
            if (!Allocs.IsArray)
                TargetParam = Allocs.NameToTrgt.First().Value;
        }

        /// <summary>
        /// For Preload Definevars mainly
        /// </summary>
        public DefinevarScope(string targetParam, bool isWatch)
        {
            TargetParam = targetParam;
            IsWatch = isWatch;
        }

        #region METS
        /// <summary>
        /// For dims 2 and 3, fillDims true gives [2][3] and false gives [][]. Non-arrays give an
        /// empty string.
        /// </summary>
        public string GetArrayDimsStr(bool fillDims)
        {
            var dimsStr = "";
            if (IsArray)
                foreach (var d in Allocs.ArrDims)
                    dimsStr += fillDims ? $"[{d}]" : "[]";
            return dimsStr;
        }

        /// <summary>
        /// An unknown member yields an empty string.
        /// </summary>
        public string FindTarget(string member) => !Allocs.NameToTrgt.ContainsKey(member) ? "" : Allocs.NameToTrgt[member];
        #endregion METS

        #region VALIDATORS

        internal void TryValidateAlloc(DefinevarAlloc other, string name, string file)
        {
            // The error is reported at this existing scope's source line and names the new
            // allocation's range and file.
            if (Allocs.RangesIntersect(other))
                throw new UPLException(Line.SourceFileName, Line.LineNumber, $"The static allocation {Allocs.AllocRange} intersects with '{name}': {other.AllocRange} at {file}");
        }
        #endregion VALIDATORS

        /// <summary>
        /// Two null Allocs count as equal; otherwise the comparison defers to the allocation's own
        /// Equals.
        /// </summary>
        public bool Equals(DefinevarScope other) =>
            other != null &&
            TargetParam == other.TargetParam &&
            PupFile == other.PupFile &&
            PuhFile == other.PuhFile &&
            IsWatch == other.IsWatch &&
            (Allocs == null ? other.Allocs == null : Allocs.Equals(other.Allocs));

    }
}
