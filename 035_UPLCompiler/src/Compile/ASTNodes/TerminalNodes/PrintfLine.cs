/*
 * Groups printf argument lines under a node whose own line content is empty. Every pass only
 * forwards to the children, so the node prints nothing itself, adds no characters, takes no
 * address and never registers itself in the linking tables.
 */
using UPLCompiler.Compile.LinkingTables;
using System.Collections.Generic;

namespace UPLCompiler.Compile.ASTNodes.TerminalNodes
{
    internal class PrintfLine : RegularLine
    {
        /// <summary>
        /// Empty content, so this node never stands for a line of its own.
        /// </summary>
        public PrintfLine(List<ASTnode> args, int origLine) : base(string.Empty, args, origLine)
        {
        }

        /// <summary>
        /// Adds only the children's lines and does nothing when Sons is null.
        /// </summary>
        public override void PrintNode(List<string> result)
        {
            if (Sons == null)
            {
                return;
            }

            foreach (ASTnode sons in Sons)
            {
                sons.PrintNode(result);
            }
        }

        /// <summary>
        /// Unlike a terminal line, it adds no length of its own. For example, children of 10 and 6
        /// characters give 16.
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

            NumCharactersInNode = numChars;
            return NumCharactersInNode;
        }

        /// <summary>
        /// Chains each child's end address into the next child and returns the last one. With no
        /// children, it returns the input address unchanged and adds no mapping entry.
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

            return newLastCharNumber;
        }

        /// <summary>
        /// Only forwards to the children, because this node holds no jump of its own.
        /// </summary>
        public override void UpdateCharacterJumps(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable)
        {
            if (Sons != null)
            {
                foreach (ASTnode son in Sons)
                {
                    son.UpdateCharacterJumps(funcLinkTable, taskLinkTable);
                }
            }
        }

        /// <summary>
        /// It does not offer itself to AddIfFirst, so the first line recorded for a function or
        /// task is one of its children.
        /// </summary>
        public override void UpdateFunctionsAndTasksFirstLines(FuncLinkingTable funcLinkTable, TaskLinkingTable taskLinkTable)
        {
            if (Sons != null)
            {
                foreach (ASTnode son in Sons)
                {
                    son.UpdateFunctionsAndTasksFirstLines(funcLinkTable, taskLinkTable);
                }
            }
        }
    }
}
