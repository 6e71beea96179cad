/*
 * Holds two string maps, one for globals and one for functions, both starting empty.
 */
using System.Collections.Generic;

namespace DrawControl.Utilities
{
    public class SM_SchemeNameMappingContainer
    {
        public Dictionary<string, string> GlobalsNameToExtName { get; private set; } = [];
        public Dictionary<string, string> FunctionNameToExtName { get; private set; } = [];
    }
}
