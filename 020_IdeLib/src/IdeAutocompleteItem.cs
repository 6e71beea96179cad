/*
 * Builds the entries of a script editor's autocomplete menu. Each constructor sets an image index
 * and a tooltip title for one kind of entry: a mnemonic with message data, a task, a function
 * argument, a #definevar or #define name, a goto label, or a keyword. Most also set tooltip text.
 * Compare is called with the typed fragment and returns hidden, visible, or visible and selected,
 * after checking three global switches. GetTextForReplace gives the text inserted on selection:
 * keyword templates when there is no message data, otherwise the mnemonic with optional bracket
 * and separator suffixes.
 */
using SyvaZo.Services;
using System;
using UPLCompiler.Preprocess.Results;

namespace IdeLib
{
    /// <summary>
    /// ImageIndex values 1 to 7 mark the entry kind, one value per constructor. CompareTo allows a
    /// list of items to be sorted by their text.
    /// </summary>
    internal class IdeAutocompleteItem : AutocompleteMenuNS.AutocompleteItem, IComparable<IdeAutocompleteItem>
    {
        /// <summary>
        /// Only the mnemonic constructor assigns this field, so it is null for every other kind of
        /// entry. GetTextForReplace relies on that null to pick keyword templates over mnemonic
        /// suffixes.
        /// </summary>
        private readonly MessageData _MessageData;
        /// <summary>
        /// Kept apart from the base ToolTipTitle because Compare copies it into the base only while
        /// InfoTooltipEnabled is true.
        /// </summary>
        private readonly string _TooltipTitle;
        /// <summary>
        /// Appended to the if, while and for help texts. It begins with a blank line so the note
        /// sits below the syntax sample.
        /// </summary>
        private const string _Cond = "\n\n<condition> is any expression.\nFALSE if evaluated to 0, TRUE otherwise";

        /// <summary>
        /// Static, so it is shared by every item. While it is false, Compare returns Hidden for all
        /// entries.
        /// </summary>
        public static bool AutocompleteEnabled { get; set; }
        /// <summary>
        /// Static and read on every Compare call, so toggling it changes each item's title the next
        /// time the menu filters.
        /// </summary>
        public static bool InfoTooltipEnabled { get; set; }
        /// <summary>
        /// Uses string.Compare with default culture rules, unlike the invariant, case-ignoring
        /// match in Compare. A null other would throw when its Text is read.
        /// </summary>
        public int CompareTo(IdeAutocompleteItem other) =>
            //sort per ascending alphabetical order
            string.Compare(Text, other.Text);

        /// <summary>
        /// Mnemonic entry. It is the only constructor that stores message data, so only these items
        /// receive array or command suffixes in GetTextForReplace. The tooltip text comes from
        /// msgData.ToString().
        /// </summary>
        public IdeAutocompleteItem(string mnemonic, MessageData msgData) : base(mnemonic)
        {
            ImageIndex = 1;
            _MessageData = msgData;
            _TooltipTitle = "Mnemonic data:";
            ToolTipText = msgData.ToString();
        }

        /// <summary>
        /// Task entry. The title comes from the task's info string and the tooltip text shows its
        /// declaration.
        /// </summary>
        public IdeAutocompleteItem(TaskInfo taskFunc) : base(taskFunc.Name)
        {
            base.ImageIndex = 2;
            _TooltipTitle = taskFunc.ToInfoString();
            ToolTipText = taskFunc.FuncDecl;
        }

        /// <summary>
        /// Function argument entry. For example, arg "X", funcName "Foo" and type "output" give the
        /// title "Function 'Foo' output", and the text warns about scope.
        /// </summary>
        public IdeAutocompleteItem(string arg, string funcName, string type) : base(arg)
        {
            base.ImageIndex = 3;
            _TooltipTitle = "Function '" + funcName + "' " + type;
            ToolTipText = "(valid only within function scope)";
        }

        /// <summary>
        /// Only the title is set here, so ToolTipText stays as the base class leaves it.
        /// </summary>
        public IdeAutocompleteItem(DefinevarData definevar) : base(definevar.Name)
        {
            base.ImageIndex = 4;
            _TooltipTitle = "#definevar directive";
        }

        /// <summary>
        /// As with definevar entries, only the title is set and ToolTipText is left untouched.
        /// </summary>
        public IdeAutocompleteItem(DefineData define) : base(define.Name)
        {
            base.ImageIndex = 5;
            _TooltipTitle = "#define directive";
        }

        /// <summary>
        /// The label's own Tooltip string becomes the title, and a fixed caution about scope
        /// becomes the text.
        /// </summary>
        public IdeAutocompleteItem(GotoLabel gotoLabel) : base(gotoLabel.Label)
        {
            ImageIndex = 6;
            _TooltipTitle = gotoLabel.Tooltip;
            ToolTipText = "(Use with extra care, note function/task scope)";
        }

        /// <summary>
        /// Keyword entry. The switch matches the exact, case-sensitive keyword to pick a title and
        /// help text. Any string without a case falls to the default, which labels it a
        /// preprocessor keyword.
        /// </summary>
        public IdeAutocompleteItem(string keyword) : base(keyword)
        {
            ImageIndex = 7;
            switch (keyword)
            {
                case "main":
                    _TooltipTitle = "Main entry point:";
                    ToolTipText = "Dynamic allocation ranges: [Tasks],[Functions],[DefineVars]\n" +
                        "main([10,30],[5,20],[800,1000])\n" +
                        "\tCODE\n" +
                        "endofmain";
                    break;
                case "task":
                    _TooltipTitle = "Task declaration:";
                    ToolTipText = "task: MyTaskName\t\t\t//for dynamic allocation\n" +
                        "task: MyTaskName{2}\t//for static allocation at '2'\n" +
                        "\tTask Body\n" +
                        "\t...\n" +
                        "\t...\n" +
                        "endoftask\n\n" +
                        "Invoke using: runtask(Name, Thread, Priority)";
                    break;
                case "runtask":
                    _TooltipTitle = "Run task usage:";
                    ToolTipText = "runtask(<task Name>, <target Thread#>, <thread Priority>)\n\n";
                    break;
                case "function":
                    _TooltipTitle = "Function declaration:";
                    ToolTipText = "function: OutArg1,... = MyFuncName(InArg1,...)\t//for dynamic allocation\n" +
                        "function: OutArg1,... = MyFuncName(InArg1,...){2}\t//for static allocation at '2'\n" +
                        "function: MyFuncName()[Event#3]\t\t//for dynamic allocation and Event '3' hook\n" +
                        "function: MyFuncName()[Event#3]{2}\t//for static allocation at '2' and Event '3' hook\n" +
                        "\tFunction Body\n" +
                        "\t...\n" +
                        "\t...\n" +
                        "endoffunc\n\n" +
                        "Call using: MyVar1,... = MyFuncName(Expression1,...)\n" +
                        "Define local variables using 'local: LocalVar1, LocalVar2' at the end of function declaration";
                    break;
                case "if":
                    _TooltipTitle = "Flow control:";
                    ToolTipText = "if (<condition>)\n" +
                        "\tBODY\n" +
                        "else if (<condition>)\n" +
                        "\tBODY\n" +
                        "else\n" +
                        "\tBODY\n" +
                        "end" + _Cond;
                    break;
                case "while":
                    _TooltipTitle = "Flow control:";
                    ToolTipText = "while (<condition>)\n\t" +
                        "BODY\n" +
                        "end" + _Cond;
                    break;
                case "for":
                    _TooltipTitle = "Flow control:";
                    ToolTipText = "for (<init>; <condition>; <increment>)\n" +
                        "\tBODY\n" +
                        "end" + _Cond +
                        "\n<increment> supports the '++' operator";
                    break;
                case "switch":
                    _TooltipTitle = "Flow control:";
                    ToolTipText = "switch (<expression>)\n" +
                        "\tcase 1\n" +
                        "\t\tBODY\n" +
                        "\t\tbreak\n" +
                        "\tdefault\n" +
                        "\t\tBODY\n" +
                        "\t\tbreak\n" +
                        "end\n\n" +
                        "Result of <expression> evaluation is compared to 'cases'\n" +
                        "Only integer 'cases' are supported\n" +
                        "'Fall-through' cases isn't supported";
                    break;
                case "label":
                    _TooltipTitle = "Declare 'goto' label:";
                    ToolTipText = "label: LabelName";
                    break;
                case "goto":
                    _TooltipTitle = "'Jump' to goto label:";
                    ToolTipText = "goto: LabelName";
                    break;
                // nameof makes this case label equal to the member's name, so renaming that member
                // changes which keyword matches. GetTextForReplace uses the same nameof, keeping
                // the two switches in step.
                case nameof(SyvaZo.Services.MotionControllerRequests.disableprogevent):
                    _TooltipTitle = "ProgEvent setup:";
                    ToolTipText = "Disables the specified user program event.\nExample: disableprogevent(5)";
                    break;
                case nameof(SyvaZo.Services.MotionControllerRequests.configprogevent):
                    _TooltipTitle = "ProgEvent setup:";
                    ToolTipText = "Configures a user program event.\n" +
                        "Recommended to disable this event first, using disableprogevent(<event#>).\n" +
                        "Example: configprogevent(5, APos, 4, 12345, -1)";
                    break;
                case nameof(SyvaZo.Services.MotionControllerRequests.enableprogevent):
                    _TooltipTitle = "ProgEvent setup:";
                    ToolTipText = "Enables the specified user program event.\n" +
                        "Note that need also to globally enable the user program events.\n" +
                        "Example: enableprogevent(5)";
                    break;
                case nameof(SyvaZo.Services.MotionControllerRequests.disableprogeventglobal):
                    _TooltipTitle = "ProgEvent setup:";
                    ToolTipText = "Globally disables the handling of the user program events.\n" +
                        "Note that it overwrites the specific enabling of each user program event.\n" +
                        "Example: disableprogeventglobal()";
                    break;
                case nameof(SyvaZo.Services.MotionControllerRequests.enableprogeventglobal):
                    _TooltipTitle = "ProgEvent setup:";
                    ToolTipText = "Globally enables the handling of the user program events.\n" +
                        "Note that each user program event needs to be specifically enabled.\n" +
                        "Example: enableprogeventglobal()";
                    break;
                case "remoteCANassign":
                    _TooltipTitle = "Remote CAN access:";
                    ToolTipText = "Assign a value (may be controller parameter) to a remote parameter.\n" +
                        "Note: use 'ARemoteCANAdd = xxx' to access a remote unit at CAN address 'xxx'.\n" +
                        "Example: remoteCANassign(65773, 123), or\n" +
                        "remoteCANassign(&AGenData[1], AGenData[2])";
                    break;
                case "remoteCANinquire":
                    _TooltipTitle = "Remote CAN access:";
                    ToolTipText = "Built-in function to read the value of a remote parameter.\n" +
                        "Note: use 'ARemoteCANAdd = xxx' to access a remote unit at CAN address 'xxx'.\n" +
                        "Example: AGenData[7] = remoteCANinquire(2), or\n" +
                        "AGenData[7] = remoteCANinquire(&APos)";
                    break;
                case "remoteCANcommand":
                    _TooltipTitle = "Remote CAN access:";
                    ToolTipText = "Execute a command at the remote unit.\n" +
                        "Note: use 'ARemoteCANAdd = xxx' to access a remote unit at CAN address 'xxx'.\n" +
                        "Example: remoteCANcommand(131), or\n" +
                        "remoteCANcommand(&ABegin)";
                    break;
                // The trailing space is part of the case value, so only a keyword passed as
                // "definevar " with the space matches here. Plain "definevar" falls to the
                // default.
                case "definevar ":
                    _TooltipTitle = "Define user variable, integer, 32 bits (alias to AGenData[###] or #UserParam[##]):";
                    ToolTipText = "Usage: #definevar 'NAME' or 'NAME[array size]'\n" +
                        "For static allocation, append with {###}\n" +
                        "To reference UserParam, use #definevar {Axis,array index}\n" +
                        "Append with 'w' to automatically add to Watch window (if not an 'array').\n" +
                        "Examples:\n" +
                        "#definevar MyVar1              // defines AGenData[dynamic alloc.]\n" +
                        "#definevar MyVar2 {666} w // defines AGenData[666] and adds to 'watch'\n" +
                        "#definevar MyVar3{B,17}     // defines BUserParam[17]\n" +
                        "#definevar MyVar4[3]         // defines AGenData[3 items at dynamic alloc.]\n" +
                        "#definevar MyVar4[3][2]      // defines AGenData[3x2 matrix at dynamic alloc.]";
                    break;
                case "globalvar ":
                    _TooltipTitle = "Define a Global user variable, integer, 32 bits (alias to AGenData[###] or #UserParam[##]):";
                    ToolTipText = "Usage: #globalvar 'NAME' (see #definevar usage for more options)\n" +
                        "Same GenData or UserParam allocation will be used across entire project.";
                    break;
                case "define ":
                    _TooltipTitle = "Define a custom alias for an expression:";
                    ToolTipText = "Usage: #define 'NAME' 'Expression' (use ';' for multi-line macro)\nExamples:\n" +
                        "#define MyPos APos\n" +
                        "#define MyMacro 1 + 2 + Test()\n" +
                        "#define MyConst 123\n" +
                        "#define MyMacro AMotorOn=1; BMotorOn=1; ABegin";
                    break;
                case "defineptr ":
                    _TooltipTitle = "Define a pointer:";
                    ToolTipText = "Usage: #defineptr 'NAME' 'Mnemonic'\nExample: #defineptr MyPtr APos\n";
                    break;
                // Reached by every keyword not listed above, including the preprocessor ones
                // passed without their trailing space.
                default:
                    _TooltipTitle = "Info:";
                    ToolTipText = "preprocessor keyword";
                    break;
            }
        }

        /// <summary>
        /// Checks run in a fixed order: global switches first, then the title update, then exact
        /// match, then prefix match.
        /// </summary>
        public override AutocompleteMenuNS.CompareResult Compare(string fragmentText)
        {
            // Any one of the three disable flags hides the item, whatever fragment was typed.
            if (FileData.DisableAutocomplete || IdeControl.DisableAutocomplete || !AutocompleteEnabled)
            {
                return AutocompleteMenuNS.CompareResult.Hidden;
            }

            // Assigned before matching, so even hidden-by-text items get their title updated on
            // this call.
            base.ToolTipTitle = InfoTooltipEnabled ? _TooltipTitle : null;
            // The exact match ignores case. Typing "WHILE" returns VisibleAndSelected for "while",
            // while "wh" only makes it visible.
            if (fragmentText.Equals(Text, StringComparison.InvariantCultureIgnoreCase))
            {
                return AutocompleteMenuNS.CompareResult.VisibleAndSelected;
            }
            else if (Text.StartsWith(fragmentText, StringComparison.InvariantCultureIgnoreCase))
            {
                // A prefix match keeps the item in the list without selecting it.
                return AutocompleteMenuNS.CompareResult.Visible;
            }
            // Only prefixes count, so a fragment such as "hile" hides "while".
            return AutocompleteMenuNS.CompareResult.Hidden;
        }


        /// <summary>
        /// The result depends on whether the item was built from message data, which is true only
        /// for mnemonic entries.
        /// </summary>
        public override string GetTextForReplace()
        {
            // The base replacement text is the starting value that the keyword templates and
            // mnemonic suffixes below are matched against or extended from.
            string value = base.GetTextForReplace();

            //autocomplete keywords/code templates
            if (_MessageData is null)
            {
                // The lookup is exact and case-sensitive. Keywords stored with a trailing space,
                // such as "define ", match no case and are returned unchanged.
                switch (value)
                {
                    case "main":
                        // This template repeats the allocation ranges shown in the main tooltip
                        // example.
                        return "main([10,30],[5,20],[800,1000])";
                    case "task":
                        return "task: ";
                    case "runtask":
                        return "runtask(<Name>, <Thread#>, <Priority>)";
                    case "function":
                        return "function: ";
                    case "label":
                        return "label: ";
                    case "goto":
                        return "goto: ";
                    case "while":
                        return "while ()";
                    case "for":
                        // The empty slots match the for tooltip's three parts: init, condition and
                        // increment.
                        return "for ( ; ; )";
                    case "switch":
                        return "switch ()";
                    case "if":
                        return "if ()";
                    // Each of these five cases uses nameof, so the inserted name always equals the
                    // case value it matched.
                    case nameof(SyvaZo.Services.MotionControllerRequests.disableprogevent):
                        return nameof(SyvaZo.Services.MotionControllerRequests.disableprogevent) +
                            "(<event#>)";
                    case nameof(SyvaZo.Services.MotionControllerRequests.configprogevent):
                        return nameof(SyvaZo.Services.MotionControllerRequests.configprogevent) +
                            "(<event#>, <parameter name>, <event type>, <event value>, <event mask>)";
                    case nameof(SyvaZo.Services.MotionControllerRequests.enableprogevent):
                        return nameof(SyvaZo.Services.MotionControllerRequests.enableprogevent) +
                            "(<event#>)";
                    case nameof(SyvaZo.Services.MotionControllerRequests.disableprogeventglobal):
                        return nameof(SyvaZo.Services.MotionControllerRequests.disableprogeventglobal) + "()";
                    case nameof(SyvaZo.Services.MotionControllerRequests.enableprogeventglobal):
                        return nameof(SyvaZo.Services.MotionControllerRequests.enableprogeventglobal) + "()";

                    // Covers task names, function arguments, defines, labels and any keyword
                    // without a template.
                    default:
                        return value;
                }
            }

            // Used when an array command needs both the closing bracket and an argument separator.
            const string sep = "], ";
            // An array mnemonic gets an open bracket, so "APos" is inserted as "APos[".
            if (_MessageData.IsArray)
            {
                value += "[";
            }
            // A command whose ParamWithFunc is set also gets a separator. An array gives "APos["
            // plus "], ", that is "APos[], ", and a non-array gives "APos, ".
            if (_MessageData.IsCommand && _MessageData.ParamWithFunc)
            {
                value += _MessageData.IsArray ? sep : ", ";
            }
            // A mnemonic that is neither an array nor such a command is inserted exactly as the
            // base text.
            return value;
        }
    }
}
