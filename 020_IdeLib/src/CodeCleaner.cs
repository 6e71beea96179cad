/*
 * Reformats script source and computes editor indent depth from block keywords. CleanCode first
 * runs ValidateControlFlow, which matches block-opening keywords against 'end…' and 'break' lines
 * and, if a block is unbalanced, shows a dialog and returns the text unchanged. It then walks the
 * lines again, collapsing blank-line runs, indenting one tab per open block, re-spacing operators
 * and separators, and spacing keywords from their conditions. All three public entry points share
 * _IndentStack and _InMultiLineComment and clear the stack before use, so calls on one instance
 * must not interleave.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using ScintillaNET;
using System.Text.RegularExpressions;
using PCSuiteControls;
using UPLCompiler;
using System.Windows;
using QualaTix;

namespace IdeLib
{
    internal class CodeCleaner
    {
        /// <summary>
        /// Holds the opening keyword of each open block, with the innermost on top. Its Count is
        /// the indent level in tabs. A break pops it only when the nearest enclosing for, while,
        /// case or default entry is a case or default.
        /// </summary>
        private readonly Stack<string> _IndentStack = new Stack<string>();

        private bool _InMultiLineComment = false;
        /// <summary>
        /// Whether the previous line was blank, so that a run of blank lines keeps only its first
        /// line.
        /// </summary>
        private bool _PreviousLineWasBlank = false;

        /// <summary>
        /// Line prefixes (a comment and directives, each directive including its trailing space)
        /// whose text both spacing passes leave unchanged.
        /// </summary>
        private static readonly HashSet<string> ToIgnore = new HashSet<string>
        {"//", "#information ", "#include ", "#define ", "#definevar ", "#globalvar "};

        /// <summary>
        /// Characters treated as operators, both for spacing and for the backward scans that decide
        /// whether '-', '*' or '&amp;' gets a space after it.
        /// </summary>
        private static readonly HashSet<char> Operators = new HashSet<char>
        {'*', '+', '-', '/', '=', '!', '&', '|', '^', '<', '>'};

        /// <summary>
        /// Keywords that get a space before a following '('. Case gets a space before anything that
        /// follows it, and function and task also get a space after a following ':'.
        /// </summary>
        private static readonly HashSet<string> ToAddSpaceAfter = new HashSet<string>
        {
            "main", "if", "while", "for", "switch", "case", "function", "task",
        };

        /// <summary>
        /// Prefixes of space-stripped lines that open an indent level. Else and elseif are included
        /// so that, after the closing-keyword pass has dedented them, they open their own level
        /// again.
        /// </summary>
        private static readonly HashSet<string> StartKeywords = new HashSet<string>
        {
            "main", "if", "while", "for", "switch", "case", "function", "elseif", "else", "task", "default"
        };

        /// <summary>
        /// Prefixes that close a level. Else and elseif are in both sets, so an else line sits at
        /// its if's level while its body stays indented.
        /// </summary>
        private static readonly HashSet<string> EndKeywords = new HashSet<string>
        {
            "endofmain", "end", "elseif", "else", "endoftask", "endoffunc", "break"
        };

        /// <summary>
        /// Characters that get their own rules for the space after them, depending on what precedes
        /// them on the line.
        /// </summary>
        private static readonly HashSet<char> OneSpaceOperators = new HashSet<char>
        {
            '-', '*', '&'
        };

        /// <summary>
        /// Returns the reformatted text, or the input unchanged when validation fails.
        /// </summary>
        public string CleanCode(string code, string fileName)
        {
            _IndentStack.Clear();

            // Splits only on Environment.NewLine, and AppendLine writes the same separator back.
            string[] lines = code.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            StringBuilder indentedCodeBuilder = new StringBuilder();
            try
            {
                // Validation pushes and pops _IndentStack in step with its line stack, so when it
                // passes the stack is empty and formatting starts at level zero.
                ValidateControlFlow(fileName, lines);
            }
            catch (UPLException ex)
            {
                _ = ModalDialogHandler.Instance.Show("Error", Local.Format(Local.CodeCleaner_ErrorControlFlow, fileName, ex.Description));
                return code;
            }

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                string trimmedLine = line.Trim(FileData.Trim);
                // The indentation is taken before this line's own closing keyword is seen, and
                // UpdateIndentationByFlowEnd may lower it.
                var indentation = GetIndentation(_IndentStack.Count);

                // The last line is written without a newline, so the output gains no trailing line
                // break.
                bool isLastLine = (i == lines.Length - 1);
                CheckIfMultiLineComment(trimmedLine);
                // The blank test runs before the comment branch, so blank-line runs inside
                // comments are collapsed too.
                if (IsConsecutiveBlankLines(string.IsNullOrWhiteSpace(trimmedLine))) { continue; }

                if (_InMultiLineComment)
                {
                    HandleMultiLineCommentLine(trimmedLine, line, indentation, indentedCodeBuilder);
                    continue;
                }

                // A closing keyword pops its level before the line is written. For example, after
                // 'if(x)' at level 0 the body gets one tab and 'end' gets none.
                indentation = UpdateIndentationByFlowEnd(RemoveSpaces(trimmedLine), indentation, fileName);
                // Operator spacing first strips every space outside string literals from the code
                // part, so the keyword pass that follows sees the compact form. For example,
                // 'if(a==b)' becomes 'if(a == b)' and then 'if (a == b)'.
                trimmedLine = AddSpacesToOperators(trimmedLine);
                trimmedLine = AddSpaceBeforeConditionIfNeeded(trimmedLine);

                int commentStartIndex = trimmedLine.IndexOf("/*");
                if (commentStartIndex >= 0)
                {
                    // A comment closed on this line, as in 'if (x) /* check */', leaves the next
                    // line as code; the code before it opens its block as on any other line.
                    _InMultiLineComment = trimmedLine.IndexOf("*/", commentStartIndex + 2) < 0;
                    indentedCodeBuilder.Append(
                        indentation + trimmedLine.Substring(0, commentStartIndex).TrimStart(FileData.Trim));
                    AppendFixedLine(indentedCodeBuilder, trimmedLine.Substring(commentStartIndex), isLastLine);
                    HandleIndentKeywords(trimmedLine);
                }
                else
                {
                    indentedCodeBuilder.Append(indentation);
                    AppendFixedLine(indentedCodeBuilder, trimmedLine, isLastLine);
                    // The push happens after writing, so a block opener prints at the outer level
                    // and only the lines after it are indented.
                    HandleIndentKeywords(trimmedLine);
                }
            }

            return indentedCodeBuilder.ToString();
        }

        /// <summary>
        /// Throws UPLException for the first 'end' that has nothing open, reporting that line. At
        /// the end it throws for the innermost block still open, reporting the 1-based line that
        /// opened it, which lineStack records alongside each _IndentStack entry.
        /// </summary>
        private void ValidateControlFlow(string fileName, string[] lines)
        {
            _IndentStack.Clear();
            Stack<int> lineStack = new Stack<int>();
            int lineNumber = 0;

            foreach (string line in lines)
            {
                lineNumber++; // Start at line 1
                var t = line.Trim(FileData.Trim);
                string trimmedLine = RemoveSpaces(t);
                CheckIfMultiLineComment(trimmedLine);
                if (_InMultiLineComment)
                {
                    HandleMultiLineCommentLine(trimmedLine);
                    continue;
                }
                // The keyword, end and break tests match whole words on the trimmed line, so a
                // name such as 'formula' or 'endPos' opens and closes nothing.
                var key = GetMatchingIndentKeyword(t);
                if (key != "")
                {
                    // Else and elseif continue the open block rather than opening a new one, so
                    // they push nothing.
                    if (!trimmedLine.StartsWith("else") && !trimmedLine.StartsWith("elseif"))
                    {
                        lineStack.Push(lineNumber);
                        _IndentStack.Push(key);
                    }
                    continue;
                }

                // A line starting with the word end, endofmain, endoftask or endoffunc closes the
                // innermost block.
                if (GetMatchingEndKeyword(t).StartsWith("end"))
                {
                    if (lineStack.Count == 0)
                    {
                        // Resets the comment flag so the next run does not start inside a comment.
                        _InMultiLineComment = false;
                        throw new UPLException(fileName, lineNumber, Local.CodeCleaner_ControlFlowBlockNotClosed);
                    }
                    _ = _IndentStack.Pop();
                    _ = lineStack.Pop();
                }
                else if (GetMatchingEndKeyword(t) == "break")
                {
                    // Stack enumeration runs from the top, so this finds the nearest for, while,
                    // case or default entry. A break under a loop closes nothing, while a break
                    // under a case or default pops the top entry from both stacks.
                    foreach (var s in _IndentStack)
                    {
                        if (s == "for") { break; }
                        if (s == "while") { break; }
                        if (s == "case" || s == "default")
                        {
                            _ = _IndentStack.Pop();
                            _ = lineStack.Pop();
                            break;
                        }
                    }
                }
            }

            if (lineStack.Count != 0)
            {
                _InMultiLineComment = false;
                throw new UPLException(fileName, lineStack.Pop(), Local.CodeCleaner_ControlFlowBlockNotClosed);
            }
        }

        /// <summary>
        /// Replays lines from the first line through the caret line and returns the open-block
        /// count after it. A caret on 'if(x)' gives one more than the line above, and a caret on
        /// 'end' gives one fewer. Nothing throws here, because closers are skipped when the stack
        /// is empty.
        /// </summary>
        public int GetNTabsUntilCurrLine(Scintilla s)
        {
            _IndentStack.Clear();
            for (int i = 0; i <= s.CurrentLine; i++)
            {
                string trimmedLine = s.Lines[i].Text.Trim(FileData.Trim);
                CheckIfMultiLineComment(trimmedLine);
                if (_InMultiLineComment)
                {
                    HandleMultiLineCommentLine(trimmedLine);
                    continue;
                }
                // Closing keywords are applied before opening ones, so 'else' pops its if entry
                // and then pushes its own.
                var key = GetMatchingEndKeyword(trimmedLine);
                if (!string.IsNullOrEmpty(key))
                {
                    if (key == "break")
                    {
                        bool removeIsNeed = false;
                        foreach (var ttt in _IndentStack)
                        {
                            if (ttt == "for") { break; }
                            if (ttt == "while") { break; }
                            if (ttt == "case" || ttt == "default")
                            {
                                if (_IndentStack.Count <= 0) { break; }
                                removeIsNeed = true;
                                break;
                            }
                        }
                        if (removeIsNeed) { _ = _IndentStack.Pop(); }
                    }
                    else
                    {
                        if (_IndentStack.Count > 0)
                            _ = _IndentStack.Pop();
                    }
                }
                HandleIndentKeywords(trimmedLine);
                CheckIfMultiLineComment(trimmedLine);
            }
            return _IndentStack.Count;
        }

        /// <summary>
        /// Matches a whole word at the start of the line, so 'while (x)' and 'while(x)' both give
        /// 'while', while 'formula = 1' gives nothing. Returns an empty string when no keyword
        /// matches.
        /// </summary>
        public static string GetMatchingIndentKeyword(string trimmedLine)
        {
            if (trimmedLine == "default") { return "default"; }
            return StartKeywords.FirstOrDefault(keyword => Regex.IsMatch(trimmedLine, "^" + keyword + @"\b")) ??
            string.Empty;
        }

        /// <summary>
        /// Matches a whole word at the start of the line as given, so 'endofmain' gives endofmain
        /// and 'endPos = 1' gives nothing. Callers only distinguish 'break' from the other closers.
        /// </summary>
        public static string GetMatchingEndKeyword(string trimmedLine)
        {
            return EndKeywords.FirstOrDefault(keyword => Regex.IsMatch(trimmedLine, "^" + keyword + @"\b")) ?? "";
        }

        private bool IsConsecutiveBlankLines(bool isBlankLine)
        {
            // Three blank lines in a row give false, true, true, so only the first one is kept.
            var isConsecutiveBlankLines = isBlankLine && _PreviousLineWasBlank;
            _PreviousLineWasBlank = isBlankLine;
            return isConsecutiveBlankLines;
        }

        private bool IgnoreLine(string trimmedLine)
        {
            return ToIgnore.Any(ignore => trimmedLine.StartsWith(ignore));
        }

        private void AppendFixedLine(StringBuilder indentedCodeBuilder, string line, bool isLastLine)
        {
            if (isLastLine)
            {
                // TrimEnd also drops the space that AddSpacesToOperators appends before an empty
                // comment.
                indentedCodeBuilder.Append(line.TrimEnd());
            }
            else
            {
                indentedCodeBuilder.AppendLine(line.TrimEnd());
            }
        }

        /// <summary>
        /// Called with only the first argument, it just tracks the comment state, as validation and
        /// indent counting need. CleanCode also passes the builder so the line is written.
        /// </summary>
        private void HandleMultiLineCommentLine(string trimmedLine, string line = "", string indentation = "",
            StringBuilder indentedCodeBuilder = null)
        {
            if (trimmedLine.IndexOf("*/") >= 0)
            {
                _InMultiLineComment = false;
            }

            // While the comment is still open, the raw line keeps its own indentation; the line
            // that closes it is re-indented to the current level.
            indentedCodeBuilder?.AppendLine(_InMultiLineComment ? line : indentation + trimmedLine);
        }

        private void CheckIfMultiLineComment(string trimmedLine)
        {
            if (trimmedLine.StartsWith("/*"))
            {
                _InMultiLineComment = true;
            }
        }

        /// <summary>
        /// Pops the level that a leading closing keyword ends and returns the indentation for that
        /// line; other lines keep the given indentation. A break pops only when its nearest for,
        /// while, case or default entry is a case or default. Any other closer with no open level
        /// shows an error dialog and throws.
        /// </summary>
        private string UpdateIndentationByFlowEnd(string trimmedLine, string indentation, string fileName)
        {
            var key = GetMatchingEndKeyword(trimmedLine);
            if (string.IsNullOrEmpty(key)) { return indentation; }

            if (key == "break")
            {
                foreach (var s in _IndentStack)
                {
                    if (s == "for" || s == "while")
                        return GetIndentation(_IndentStack.Count);
                    if (s == "case" || s == "default")
                    {
                        if (_IndentStack.Count > 0)
                        {
                            _ = _IndentStack.Pop();
                            return GetIndentation(_IndentStack.Count);
                        }
                    }
                }
            }
            else
            {
                if (_IndentStack.Count > 0)
                {
                    _ = _IndentStack.Pop();
                    return GetIndentation(_IndentStack.Count);
                }

                _ = ModalDialogHandler.Instance.Show(Local.ErrorTitle,
                    Local.Format(Local.CodeCleaner_InvalidControlFlow, fileName));
                throw new Exception();
            }

            return indentation;
        }

        private void HandleIndentKeywords(string trimmedLine)
        {
            var key = GetMatchingIndentKeyword(trimmedLine);
            if (key != "")
            {
                _IndentStack.Push(key);
            }
        }

        private string GetIndentation(int level) => new string('\t', level);

        /// <summary>
        /// Works on the output of AddSpacesToOperators, where inner spaces are gone. For example,
        /// 'elseif(x)' becomes 'else if (x)'.
        /// </summary>
        private string AddSpaceBeforeConditionIfNeeded(string trimmedLine)
        {
            if (IgnoreLine(trimmedLine))
            {
                return trimmedLine;
            }

            if (Regex.IsMatch(trimmedLine, @"^elseif\b"))
            {
                return "else if " + trimmedLine.Substring(6);
            }

            // The first keyword that prefixes the line decides the result. If that keyword is
            // followed by anything other than '(' or ':', as in a name that merely starts with
            // 'for', the line is returned as is.
            foreach (var s in ToAddSpaceAfter)
            {
                var len = s.Length;
                if (trimmedLine.StartsWith(s) && trimmedLine[len] != ' ')
                {
                    if (s == "function" || s == "task")
                    {
                        if (trimmedLine[len] == ':')
                        {
                            // For example, 'function:name' becomes 'function: name'.
                            return trimmedLine.Substring(0, len + 1) + " " + trimmedLine.Substring(len + 1);
                        }
                    }

                    // For example, 'while(x)' becomes 'while (x)' and 'case1:' becomes 'case 1:', while
                    // a statement such as 'caseCount = 1' is no case label and stays as is.
                    if (trimmedLine[len] == '(' || s == "case" && Regex.IsMatch(trimmedLine, @"^case\w+:?\s*(//|/\*|$)"))
                    {
                        return trimmedLine.Substring(0, len) + " " + trimmedLine.Substring(len);
                    }

                    return trimmedLine;
                }
            }

            return trimmedLine;
        }

        /// <summary>
        /// Strips all whitespace outside string literals from the part before the comment and walks
        /// it once, inserting spaces and passing over literals. After each handled operator it
        /// moves i past the operator, so the operator's second character is not spaced again. The
        /// comment is re-attached after a single space.
        /// </summary>
        private string AddSpacesToOperators(string trimmedLine)
        {
            if (trimmedLine.StartsWith("//"))
            {
                return HandleCommentLine(trimmedLine);
            }

            if (IgnoreLine(trimmedLine))
            {
                return trimmedLine;
            }

            var trimmedLineWithoutCommentAndSpaces = GetTrimmedLineWithoutCommentAndSpaces(trimmedLine);

            var comment = GetCommentFromTrimmedLine(trimmedLine);
            StringBuilder resultSB = new StringBuilder(trimmedLineWithoutCommentAndSpaces);
            for (int i = 0; i < resultSB.Length; i++)
            {
                var currentCharacter = resultSB[i];
                if (currentCharacter == '"')
                {
                    // A string literal is kept as written: i moves to its closing quote, or to the
                    // end when it has none.
                    var closingQuote = resultSB.ToString().IndexOf('"', i + 1);
                    i = closingQuote < 0 ? resultSB.Length : closingQuote;
                }
                else if (IsSeparator(currentCharacter))
                {
                    // A comma or semicolon gets a space after it. The loop then skips both the
                    // inserted space and the character that follows.
                    InsertSpaceAtIndex(resultSB, i+ 1);
                    i += 2;
                }
                else
                {
                    foreach (var op in Operators)
                    {
                        if (currentCharacter != op) { continue; }
                        // hasEqual marks a two-character operator such as '+=', '==' or '<='.
                        bool hasEqual = i < resultSB.Length - 1 && resultSB[i + 1] == '=';
                        // Skips an '=' that follows another operator character, and the second '<'
                        // or '>' of a shift, because the character before has already spaced them.
                        if (IsIgnoredOperator(op, i, resultSB))
                        {
                            continue;
                        }

                        if (OneSpaceOperators.Contains(op))
                        {
                            HandleOneSpaceOperators(resultSB, op, hasEqual, ref i);
                            break;
                        }

                        // '|=' and '||' are spaced as two-character operators; for example, 'a||b'
                        // becomes 'a || b'.
                        if (op == '|' && i - 1 >= 0 && resultSB[i - 1] != op)
                        {
                            AddSpaces(resultSB, true, true, hasEqual || (i + 1 < resultSB.Length && resultSB[i + 1] == op) ? 2 : 1, ref i);
                            break;
                        }

                        // '<<', '>>', '<=' and '>=' are spaced as two-character operators; for
                        // example, 'a<=b' becomes 'a <= b'. A '<' or '>' with the same character
                        // on both sides is left alone.
                        if (op == '<' || op == '>')
                        {
                            if (!IsConsecutiveOperator(resultSB, op, i))
                            {
                                if (i + 1 < resultSB.Length && resultSB[i + 1] == op)
                                {
                                    AddSpaces(resultSB, true, true, 2, ref i);
                                }

                                else
                                {
                                    AddSpaces(resultSB, true, true, hasEqual ? 2 : 1, ref i);
                                }
                            }
                            continue;
                        }

                        // '-' never reaches this point because it is in OneSpaceOperators, so in
                        // practice this keeps '++' unspaced. Other operators get spaces on both
                        // sides; for example, 'a+=1' becomes 'a += 1'.
                        if (!IsConsecutivePlusMinusOperator(resultSB, op, i))
                        {
                            AddSpaces(resultSB, true, true, hasEqual ? 2 : 1, ref i);
                            break;
                        }
                    }
                }
            }

            resultSB.Append(" ").Append(comment);
            return resultSB.ToString();
        }

        /// <summary>
        /// Leaves i on the space inserted after the operator, so the caller's loop increment moves
        /// to the next character.
        /// </summary>
        private void AddSpaces(StringBuilder resultSB, bool needToAddBefore, bool needToAddAfter, int opLength, ref int i)
        {
            if (needToAddBefore)
            {
                AddSpaceBeforeOperator(resultSB, ref i);
            }
            if (needToAddAfter)
            {
                InsertSpaceAtIndex(resultSB, i + opLength);
            }
            i += opLength;
        }

        /// <summary>
        /// An operator at the very start of the line gets no spaces. Otherwise a space goes before
        /// it unless the previous character is 'f', 'l', a space or '(', and whether a space
        /// follows depends on the operator.
        /// </summary>
        private void HandleOneSpaceOperators(StringBuilder resultSB, char op, bool hasEqual, ref int i)
        {
            // opChar keeps the operator's index from before the space is inserted, and
            // HandleNegativeNumber scans backwards from it.
            var opChar = i;
            if (i == 0)
            {
                return;
            }
            if (resultSB[i - 1] != 'f' && resultSB[i - 1] != 'l')
            {
                AddSpaceBeforeOperator(resultSB, ref i);
            }

            if (op == '-')
            {
                HandleNegativeNumber(resultSB, hasEqual, opChar, ref i);
                return;
            }

            if (op == '*')
            {
                if (hasEqual)
                {
                    InsertSpaceAtIndex(resultSB, i + 2);
                    i += 2;
                }
                else
                {
                    HandleSpaceAfterPointerOrAddress(resultSB, ref i);
                }
                return;
            }

            if (op == '&')
            {
                // '&=' and '&&' get a space after their second character; for example, 'a&&b'
                // becomes 'a && b'.
                if (hasEqual || (i + 1 < resultSB.Length && resultSB[i + 1] == '&'))
                {
                    InsertSpaceAtIndex(resultSB, i + 2);
                    i += 2;
                }
                else
                {
                    HandleSpaceAfterPointerOrAddress(resultSB, ref i);
                }
            }
        }

        /// <summary>
        /// Scans back over blanks to the first other character. After an operator, a separator or
        /// '(', the operator gets no space after it; after a letter or digit it gets one, and any
        /// other character such as ')' is passed over. For example, 'a*b' becomes 'a * b', while
        /// 'x=*p' ends as 'x = *p'.
        /// </summary>
        private void HandleSpaceAfterPointerOrAddress(StringBuilder resultSB, ref int i)
        {
            for (int j = i - 1; j >= 0; j--)
            {
                if (resultSB[j] != ' ' && resultSB[j] != '\t')
                {
                    if (Operators.Contains(resultSB[j]) ||
                        IsSeparator(resultSB[j]) ||
                        resultSB[j] == '(')
                    {
                        return;
                    }

                    if (char.IsLetterOrDigit(resultSB[j]))
                    {
                        InsertSpaceAtIndex(resultSB, i + 1);
                        i++;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a space only when there is a previous character that is neither a space nor '(',
        /// and then advances i so it still points at the operator.
        /// </summary>
        private void AddSpaceBeforeOperator(StringBuilder resultSB, ref int i)
        {
            if (i - 1 >= 0 && resultSB[i - 1] != ' ' && resultSB[i - 1] != '(')
            {
                InsertSpaceAtIndex(resultSB, i);
                i++;
            }
        }

        /// <summary>
        /// A minus directly after 'case' gets no space after it, so 'case-1' becomes 'case -1'. The
        /// same applies when an operator, '(' or '[' appears anywhere earlier on the line, so
        /// 'f(-1)' stays as is. Otherwise a space follows the minus (after the '=' for '-='), so
        /// 'a-b' becomes 'a - b'.
        /// </summary>
        private void HandleNegativeNumber(StringBuilder resultSB, bool hasEqual, int opIndex, ref int i)
        {
            if (opIndex - 4 >= 0 && resultSB.ToString().Substring(opIndex - 4, 4) == "case")
            {
                return;
            }
            for (int j = opIndex - 1; j >= 0; j--)
            {
                if (Operators.Contains(resultSB[j]) || resultSB[j] == '(' || resultSB[j] == '[')
                {
                    return;
                }
            }
            InsertSpaceAtIndex(resultSB, hasEqual ? i + 2 : i + 1);
            i += hasEqual ? 2 : 1;
        }

        /// <summary>
        /// True when the character at index has the same operator on both sides.
        /// </summary>
        private bool IsConsecutiveOperator(StringBuilder stringBuilder, char op, int index)
        {
            return index - 1 >= 0 && stringBuilder[index - 1] == op
                && index + 1 < stringBuilder.Length && stringBuilder[index + 1] == op;
        }

        private bool IsIgnoredOperator(char op, int index, StringBuilder result)
        {
            if (index - 1 < 0) { return false; }
            switch (op)
            {
                case '=':
                    return Operators.Contains(result[index - 1]);
                case '<':
                    return result[index - 1] == '<';
                case '>':
                    return result[index - 1] == '>';
                default:
                    return false;
            }
        }

        private void InsertSpaceAtIndex(StringBuilder stringBuilder, int index)
        {
            stringBuilder.Insert(index, ' ');
        }

        private bool IsSeparator(char character)
        {
            return character == ',' || character == ';';
        }

        private string GetTrimmedLineWithoutCommentAndSpaces(string trimmedLine)
        {
            // String literals keep their whitespace.
            return Regex.Replace(GetTrimmedLineWithoutComment(trimmedLine), @"(""[^""]*""?)|\s", m => m.Groups[1].Value);
        }

        /// <summary>
        /// The index of the first '//' or '/*' outside a string literal, or -1 when the line has
        /// no comment.
        /// </summary>
        private static int GetCommentIndex(string trimmedLine)
        {
            var codeLength = Regex.Match(trimmedLine, @"^(""[^""]*""?|/(?![/*])|[^""/])*").Length;
            return codeLength < trimmedLine.Length ? codeLength : -1;
        }

        private string GetCommentFromTrimmedLine(string trimmedLine)
        {
            // Returns everything from the comment's start onwards, or an empty string when the
            // line has none.
            var index = GetCommentIndex(trimmedLine);
            if (index == -1)
                return "";
            return trimmedLine.Substring(index);
        }

        private string GetTrimmedLineWithoutComment(string trimmedLine)
        {
            var index = GetCommentIndex(trimmedLine);
            if (index == -1)
                return trimmedLine;
            return trimmedLine.Substring(0, index);
        }

        private static string RemoveSpaces(string input)
        {
            // Removes every whitespace character, not just spaces.
            return Regex.Replace(input, @"[\s\t]", "");
        }

        /// <summary>
        /// True when a '+' or '-' has the same character on either side, as in '++' or '--'.
        /// </summary>
        private bool IsConsecutivePlusMinusOperator(StringBuilder result, char op, int index)
        {
            var plusMinus = op == '+' || op == '-';
            if (plusMinus && index - 1 >= 0 && result[index - 1] == op)
            {
                return true;
            }
            if (plusMinus && index + 1 < result.Length && result[index + 1] == op)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Normalises a comment line to exactly one space after '//', so '//   note' and '//note'
        /// both become '// note'. Lines of three characters or fewer, and lines starting with
        /// '///', are returned unchanged.
        /// </summary>
        private string HandleCommentLine(string trimmedLine)
        {
            if (trimmedLine.Length > 3 && trimmedLine[2] != '/')
            {
                if (trimmedLine[2] == ' ')
                {
                    while (trimmedLine[2] == ' ')
                    {
                        trimmedLine = trimmedLine.Remove(2, " ".Length);
                    }

                    return trimmedLine.Insert("//".Length, " ");
                }
                else
                {
                    return trimmedLine.Insert("//".Length, " ");
                }
            }

            return trimmedLine;
        }
    }
}
