/*
 * Builds the C function text shared by the expression-based blocks. It splits a user expression
 * into lines, indents each one, and wraps the result in a "void Type_Func(void)" body with an
 * optional inner brace pair.
 */
using System;
using System.Text;

namespace DrawControl.Blocks
{
    public static class FunctionsMngr
    {
        #region functions text generation

        public static void AddFunction(string blockType, string funcName, string innerText, StringBuilder sb, bool lastFunction, bool doubleBrackets)
        {
            sb.AppendLine("void " + blockType + "_" + funcName + "(void)");

            sb.AppendLine("{");
            if (doubleBrackets)
            {
                sb.AppendLine("\t{");
            }

            // innerText is added as it is, with no line break, so it must end with its own
            // newline; the text from AddTabsToLines always does.
            sb.Append(innerText);

            if (doubleBrackets)
            {
                sb.AppendLine("\t}");
            }

            sb.Append("} // end of ").AppendLine(funcName);

            // A blank line separates this function from the next one; the last function gets none.
            if (!lastFunction)
            {
                sb.AppendLine();
            }
        }

        public static string ExpressionToTabbedLines(string expression, int numOfTabs)
        {
            return AddTabsToLines(ExpressionToLines(expression), numOfTabs);
        }

        public static string AddTabsToLines(string[] lines, int numOfTabs)
        {
            string tabsStr = new string('\t', numOfTabs);
            StringBuilder sb = new StringBuilder();
            foreach (string line in lines)
            {
                sb.AppendLine(tabsStr + line);
            }
            return sb.ToString();
        }

        public static string[] ExpressionToLines(string expression)
        {
            // "\r\n" comes first in the list so that a Windows line end splits once, not twice.
            // StringSplitOptions.None keeps empty lines, so a trailing newline yields a final line
            // of only tabs.
            return expression.Split(new string[] { "\r\n", "\r", "\n" },
                StringSplitOptions.None);
        }

	#endregion
	}
}
