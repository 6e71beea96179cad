/*
 * Holds loaded libraries in two lists, built-in and user-defined, and merges their header data for
 * C code generation. Both merge methods walk the built-in libraries before the user-defined ones,
 * so built-in entries come first and win de-duplication.
 */
using DrawControl.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrawControl.BlocksLibrary
{
    public class LibrariesHolder
    {
        public List<LibraryData> BuiltInLibraries { get; set; } = [];

        public List<LibraryData> UserDefinedLibraries { get; set; } = [];

        public void AddLibrary(LibraryData library, bool isBuiltIn)
        {
            if (isBuiltIn)
            {
                BuiltInLibraries.Add(library);
            }
            else
            {
                UserDefinedLibraries.Add(library);
            }
        }

        /// <summary>
        /// An include is listed once, in the form of its first occurrence; later entries whose
        /// trimmed name was already seen are dropped.
        /// </summary>
        internal List<DCCtoC_Include> GetAllC_Includes()
        {
            var includedFiles = new HashSet<string>();
            var includedFilesConv = new List<DCCtoC_Include>();

            AddIncludes(BuiltInLibraries, includedFiles, includedFilesConv);
            AddIncludes(UserDefinedLibraries, includedFiles, includedFilesConv);

            return includedFilesConv;
        }

        /// <summary>
        /// Globals are concatenated without de-duplication, so a line present in two libraries
        /// appears twice.
        /// </summary>
        internal List<string> GetAllC_Globals()
        {
            var includedFiles = new List<string>();

            foreach ( var bi in BuiltInLibraries)
            {
                includedFiles.AddRange(bi.LibraryHeader.Globals);
            }

            foreach (var ud in UserDefinedLibraries)
            {
                includedFiles.AddRange(ud.LibraryHeader.Globals);
            }

            return includedFiles.ToList();
        }

        static private void AddIncludes(List<LibraryData> libs, HashSet<string> inc, List<DCCtoC_Include> incc)
        {
            foreach (var lib in libs)
            {
                foreach (var include in lib.LibraryHeader.Includes)
                {
                    // Quotes and angle brackets are trimmed, so "util.h" and <util.h> both
                    // become util.h. The two are treated as the same include and only the
                    // first is kept.
                    var trimmed = include.Trim(['\"', '<', '>']);
                    if (!inc.Contains(trimmed))
                    {
                        inc.Add(trimmed);
                        incc.Add(new(include));
                    }
                }
            }
        }
    }
}
