/*
 * Runs the tree passes for a node with children and no line of its own, by visiting the children
 * in order. The node adds no characters, address or table entry of its own, so its size and
 * address range are exactly those of its children. Sons is used without a null check in every
 * pass, so it must be non-null; a null Sons throws a NullReferenceException.
 */
using UPLCompiler.Compile.LinkingTables;
using System.Collections.Generic;

namespace UPLCompiler.Compile.ASTNodes.NonTerminalNodes
{
    /// <summary>
    /// An ASTNode derivative that represents a node that has children (branches)
    /// The class *IS* used in the express generation!
    /// </summary>
    internal abstract class NonTerminalNode : ASTnode
    {
        /// <summary>
        /// Each child resolves its own jumps against the function and task tables.
        /// </summary>
        public override void UpdateCharacterJumps(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable)
        {
            foreach (ASTnode sons in Sons)
            {
                sons.UpdateCharacterJumps(funcLinkTable, taskLinkTable);
            }
        }

        /// <summary>
        /// Prints the children's lines in order and adds nothing in between.
        /// </summary>
        public override void PrintNode(List<string> result)
        {
            foreach (ASTnode sons in Sons)
            {
                sons.PrintNode(result);
            }

        }


        public override void UpdateFunctionsAndTasksFirstLines(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable)
        {
            foreach (ASTnode sons in Sons)
            {
                sons.UpdateFunctionsAndTasksFirstLines(funcLinkTable, taskLinkTable);
            }

        }


        /// <summary>
        /// The node's size is the plain sum of its children's sizes, with no extra line character.
        /// </summary>
        public override int UpdateNumberOfCharacterInNode()
        {
            int charCount = 0;
            foreach (ASTnode sons in Sons)
            {
                charCount += sons.UpdateNumberOfCharacterInNode();
            }

            NumCharactersInNode = charCount;
            return charCount;
        }

        /// <summary>
        /// Threads each child's end address into the next child. With no children, it returns the
        /// start address unchanged.
        /// </summary>
        public override int UpdateLineCharacterNumbering(int lastCharacterNumber, Dictionary<int, int> lowLevelCharToHighLevelLine)
        {
            int newLastCharNumber = lastCharacterNumber;
            foreach (ASTnode sons in Sons)
            {
                newLastCharNumber = sons.UpdateLineCharacterNumbering(newLastCharNumber, lowLevelCharToHighLevelLine);
            }

            return newLastCharNumber;
        }
    }
}
