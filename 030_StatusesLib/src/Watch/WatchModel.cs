/*
 * Wraps one define variable and one of its scopes as a watchable item, and builds the source label
 * and tooltip from three facts: whether it is global, whether it comes from a define file, and
 * whether it has more than one scope. It can be built from parsed define data, from a name and
 * parameter whose scope is created here, or with no arguments as an ambiguous placeholder.
 * Equality looks only at Scope.
 */
using System;
using UPLCompiler.Preprocess.Results;

namespace StatusesLib.Watch
{
    public class WatchModel : IEquatable<WatchModel>
    {
        private readonly DefinevarData _Definevar;
        
        public bool Ambiguous { get; }

        public DefinevarScope Scope { get; }
        public string WatchName => _Definevar.Name;
        public string WatchCName => WatchName + Scope.GetArrayDimsStr(true);


        public string Source
        {
            get
            {
                if (Global) return "Global";
                if (!FromDefine) 
                    return "local";
                // A single-scope define gives an empty string; only multi-scope defines show their
                // source file.
                return MultiScope ? Scope.SourceFile : string.Empty;
            }
        }

        public string SourceTT
        {
            get
            {
                if (Global)  return "Global define";
                if (!FromDefine) return "controller parameter";
                return MultiScope ? "Multi-scope define" : $"Single-scope {Scope.SourceFile}";
            }
        }

        public bool FromDefine => Scope.PupFile != null;
        public bool IsArray => Scope.IsArray;
        public bool Global => _Definevar.IsGlobal;
        public bool MultiScope => _Definevar.Scopes.Count > 1;

        public WatchModel(DefinevarData defineVar, DefinevarScope scope)
        {
            _Definevar = defineVar;
            Scope = scope;
        }

        public WatchModel(string name, string parameter, bool isAuto)
        {
            Scope = new DefinevarScope(parameter, isAuto);
            _Definevar = new DefinevarData(name, false, Scope);
        }

        /// <summary>
        /// An ambiguous model has null Scope and _Definevar, so callers must check Ambiguous before
        /// reading the other members.
        /// </summary>
        public WatchModel()
        {
            Ambiguous = true;
        }

        /// <summary>
        /// Only scopes are compared, so two ambiguous models, both with a null Scope, count as
        /// equal.
        /// </summary>
        public bool Equals(WatchModel other)
        {
            return other != null && (Scope == null ? other.Scope == null : Scope.Equals(other.Scope));
        }
    }
}
