/*
 * Builds the fixed-format jump and call lines and finds the flow-control ancestor that break and
 * continue resolve against. Addresses are character offsets zero-padded to at least six digits, as
 * in "AJump[1], 000123". Nodes reserve JumpLineLen (17) or CallLineLen (14) characters, each
 * counting the terminator, before their targets are known.
 */
using UPLCompiler.Compile.ASTNodes.NonTerminalNodes.FlowControl;

namespace UPLCompiler.Compile.ASTNodes
{
    static class JumpHelper
    {
        public const string AddressFormat = "000000";
        const string CallStr = "ACall";

        public static readonly int JumpLineLen = "AJump[1], 000000\r".Length;
        public static readonly int CallLineLen = "ACall, 000000\r".Length;

        public enum JumpType
        {
            Normal,
            JumpIfZero
        }

        /// <summary>
        /// The bracketed index is 1 for a plain jump and 8 for jump-if-zero; for example,
        /// JumpIfZero to 42 gives "AJump[8], 000042".
        /// </summary>
        public static string GetJumpStr(JumpType type, int address)
        {
            int index;
            switch (type)
            {
                case JumpType.Normal:
                    index = 1;
                    break;
                case JumpType.JumpIfZero:
                    index = 8;
                    break;
                default:
                    throw new CompilerException(-1, "System error: Invalid jump index! must not exceed '9'");
            }

            return string.Format("{0}[{1}], {2}", "AJump", index, address.ToString(AddressFormat));
        }

        public static string GetCallStr(int address)
        {
            return CallStr + ", " + address.ToString(AddressFormat);
        }

        /// <summary>
        /// The climb starts at the parent of nextParent. IfNode is not a FlowControlNode, so a
        /// break inside an if reaches the enclosing loop or switch. Reaching the root throws with
        /// originalLine.
        /// </summary>
        public static FlowControlNode GetFlowControlParent(ASTnode nextParent, int originalLine, string nodeType)
        {
            ASTnode currentNode = nextParent;
            FlowControlNode fcNode;
            do
            {
                currentNode = currentNode.Parent;
                if (currentNode == null)
                {
                    throw new CompilerException(originalLine, "'" + nodeType + "' without matching control flow statement");
                }
                fcNode = currentNode as FlowControlNode;
            } while (fcNode == null);
            return fcNode;
        }
    }
}
