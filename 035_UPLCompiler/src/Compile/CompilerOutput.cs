/*
 * Collects compile results: emitted low-level code lines and a map from low-level char positions
 * to high-level lines.
 */
using System.Collections.Generic;

namespace UPLCompiler.Compile
{
    class CompilerOutput
    {
        public List<string> LowLevelCode { get; } = new List<string>();
        public Dictionary<int, int> LowLevelCharToHighLevelLine { get; } = new Dictionary<int, int>();
    }
}
