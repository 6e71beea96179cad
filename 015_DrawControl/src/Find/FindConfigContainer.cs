/*
 * Plain holder for one search request: which find, text and type options apply, plus the block
 * type, the search text and case sensitivity.
 */
using DrawControl.Enums;
using PCSuiteCommons;

namespace DrawControl.Find
{
    public class FindConfigContainer
    {
        public FindOptions FindOption { get; set; }
        public FindTextOptions TextOption { get; set; }
        public FindTypeOptions TypeOption { get; set; }
        public string BlockType { get; set; }
        public string Text { get; set; }
        public bool CaseSensitive { get; set; }
    }
}
