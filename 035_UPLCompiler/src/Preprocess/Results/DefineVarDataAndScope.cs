/*
 * Holds a preprocessor define-variable by name and global flag, with the scopes in which it was
 * declared. Each scope keeps a target parameter, the pup or puh file it came from and a watch
 * flag. Equality compares name, flag and the scopes pairwise in list order.
 */
namespace UPLCompiler.Preprocess.Results
{
    using System;
    using System.Collections.Generic;

    using UPLCompiler.Preprocess.Tables;


    public class DefineVarData : IEquatable<DefineVarData>
    {
        public string Name { get; }

        public bool IsGlobal { get; }
        
        public List<Scope> Scopes { get; } = new List<Scope>();

        public DefineVarData(string name, bool isGlobal)
        {
            Name = name;
            IsGlobal = isGlobal;
        }

        /// <summary>
        /// Scopes are matched position by position on all four stored fields, so the same scopes in
        /// a different order make the two objects unequal.
        /// </summary>
        public bool Equals(DefineVarData other)
        {
            // The count check runs first, so the loop below never indexes past the end of either
            // list.
            if (Name != other.Name || IsGlobal != other.IsGlobal || Scopes.Count != other.Scopes.Count)
            {
                return false;
            }
            
            for (int i = 0; i < Scopes.Count; i++)
            {
                if (Scopes[i].TargetParam != other.Scopes[i].TargetParam || 
                    Scopes[i].PupFile != other.Scopes[i].PupFile || 
                    Scopes[i].PuhFile != other.Scopes[i].PuhFile || 
                    Scopes[i].IsWatch != other.Scopes[i].IsWatch)
                {
                    return false;
                }
            }

            return true;
        }

        public class Scope
        {
            public string TargetParam { get; }

            public string PupFile { get; }
            
            public string PuhFile { get; }
            
            public bool IsWatch { get; }

            public string SourceFile
            {
                get
                {
                    if (PuhFile != null)
                        return $"@{PuhFile}";
                    if (PupFile != null)
                        return $"@{PupFile}";

                    return "";
                }
            }

            public Scope(string targetParam, string pupFile, string puhFile, bool isWatch)
            {
                TargetParam = targetParam;
                PupFile = pupFile;
                PuhFile = puhFile;
                IsWatch = isWatch;
            }
        }
    }
}
