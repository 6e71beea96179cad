/*
 * Holds a leaf output line, meaning its text and the source line that produced it, and runs the
 * shared tree passes over the line and its children. Every pass handles the children first and
 * then this line, so children's lines print and get addresses before the line itself.
 * UpdateNumberOfCharacterInNode and UpdateLineCharacterNumbering must add up to the same totals: a
 * node's character count equals its end address minus its start address. The numbering pass also
 * fills a map from each line's address to its source line.
 */
using UPLCompiler.Compile.LinkingTables;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes
{
    /// <summary>
    /// An ASTNode derivative that is also a tree leaf
    /// It represents a single line in the attribute grammar file
    /// </summary>
    internal abstract class TerminalNode : ASTnode
    {
        /// <summary>
        /// Initializes the variables of the terminal node
        /// </summary>
        /// <param name="lineContent">the content of the line</param>
        public TerminalNode(string lineContent, int originalLine)
        {
            UpdateLineContent(lineContent);
            OriginalLine = originalLine;
        }
        /// <summary>
        /// The line number in the original high level code of this line
        /// </summary>
        public int OriginalLine { get; }

        /// <summary>
        /// The content of that line in the attribute grammar
        /// </summary>
        public string LineContent { get; private set; }

        /// <summary>
        /// The the character number (address) of the line in the precompiled code
        /// </summary>
        public int LineCharacterNumber { get; private set; }

        /// <summary>
        /// Each line counts one character beyond its text. For example, "AMath[1]" has 8 characters
        /// and counts as 9.
        /// </summary>
        public int NumOfCharsInLine => LineContent.Length + 1;

        protected void UpdateLineContent(string newLineContent)
        {
            LineContent = newLineContent;
        }

        /// <summary>
        /// Replaces every regex match with the resolver's text for the integer in capture group 1.
        /// Group 1 must hold digits, otherwise int.Parse throws. Empty or null content is skipped.
        /// </summary>
        internal void ReplacePrintfPlaceholders(Regex regex, Func<int, string> resolver)
        {
            if (string.IsNullOrEmpty(LineContent)) return;

            string replaced = regex.Replace(LineContent, m =>
            {
                int idx = int.Parse(m.Groups[1].Value);
                return resolver(idx);
            });
            // The stored text is reassigned only when the replacement actually changed it.
            if (!ReferenceEquals(replaced, LineContent) && replaced != LineContent)
                UpdateLineContent(replaced);
        }

        public override void PrintNode(List<string> result)
        {
            if (Sons != null)
            {
                foreach (ASTnode sons in Sons)
                {
                    sons.PrintNode(result);
                }
            }

            // The line itself goes after all of its children's lines.
            result.Add(LineContent);
        }

        /// <summary>
        /// Called on the low level regime
        /// Adds the current line to the func and task linking 
        /// </summary>
        public override void UpdateFunctionsAndTasksFirstLines(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable)
        {
            if (Sons != null)
            {
                foreach (ASTnode sons in Sons)
                {
                    sons.UpdateFunctionsAndTasksFirstLines(funcLinkTable, taskLinkTable);
                }
            }
            // Children are offered to the tables first, so they come before this line.
            funcLinkTable.AddIfFirst(this);
            taskLinkTable.AddIfFirst(this);
        }

        /// <summary>
        /// Called on the low level regime
        /// Sets the line character numbering for an entire node
        /// This is done according to the last character number (address) in memory
        /// The method also adds the character number to the given dictionary, so future references from higher regimes will have
        /// the correct numbers 
        /// </summary>
        public override int UpdateLineCharacterNumbering(int lastCharacterNumber, Dictionary<int, int> lowLevelCharToHighLevelLine)
        {
            int newLastCharNumber = lastCharacterNumber;
            if (Sons != null)
            {
                foreach (ASTnode sons in Sons)
                {
                    newLastCharNumber = sons.UpdateLineCharacterNumbering(newLastCharNumber, lowLevelCharToHighLevelLine);
                }
            }

            // The address is the one reached after every child. For example, starting at 100 with
            // one 9-character child, the child sits at 100 and this line at 109, and the method
            // returns 109 plus this line's length.
            LineCharacterNumber = newLastCharNumber;
            // Dictionary.Add throws on a repeated address. Addresses rise by at least one per
            // line, so a repeat comes only from numbering into the same dictionary twice.
            lowLevelCharToHighLevelLine.Add(LineCharacterNumber, OriginalLine);
            return newLastCharNumber + NumOfCharsInLine;
        }

        /// <summary>
        /// Called on the high level regime
        /// Updates the number of characters in the node and in all of its children down the line recursively
        /// </summary>
        public override int UpdateNumberOfCharacterInNode()
        {
            int numChars = 0;
            if (Sons != null)
            {
                foreach (ASTnode sons in Sons)
                {
                    numChars += sons.UpdateNumberOfCharacterInNode();
                }
            }

            // Must match the span that UpdateLineCharacterNumbering covers: the children's total
            // plus this line's length.
            NumCharactersInNode = numChars + NumOfCharsInLine;
            return NumCharactersInNode;
        }
    }
}
