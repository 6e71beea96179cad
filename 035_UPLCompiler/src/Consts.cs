/*
 * Shared literals for recognizing UPL source keywords, directives and low-level mnemonics, plus
 * layout limits and the six-digit number format used in headers. Several sets group keywords by
 * role. The static constructor builds NoAutocompleteSetAsIs as the union of NotAllowedSetAsIs and
 * CondAllowedSetAsIs. Field initializers run before that constructor body, so both sets are
 * already filled when it reads them.
 */
using System.Collections.Generic;

namespace UPLCompiler
{
    public static class Consts
    {
        public const string CommentStart = "//";
        public const string Script = ".pup2";
        public const string Header = ".puh2";
        /// <summary>
        /// The directive strings keep a trailing space, so a prefix match requires whitespace after
        /// the keyword.
        /// </summary>
        public const string Include = "#include ";
        public const string Information = "#information ";
        public const string GlobalVarStr = "globalvar ";
        public const string GlobalVar = "#globalvar ";
        public const string DefineStr = "define ";
        public const string Define = "#define ";
        public const string DefinePtrStr = "defineptr ";
        public const string DefinePtr = "#defineptr ";
        public const string DefineVarStr = "definevar ";
        public const string DefineVar = "#definevar ";
        /// <summary>
        /// Name-length limits; MaxTaskFuncLen is the width task and function names are padded to in
        /// the compiled header.
        /// </summary>
        public const int MinDefNameLen = 2;
        public const int MaxTaskFuncLen = 30;
        public const int MaxDefNameLen = 64;
        public const int MaxDefTrgtLen = 24;
        public const string Main = "main";
        public const string Task = "task";
        /// <summary>
        /// Keyword plus colon forms, such as "task:", "function:", "goto:" and "label:".
        /// </summary>
        public const string TaskStart = Task + ":";
        public const string Func = "function";
        public const string FuncStart = Func + ":";
        public const string RunTask = "runtask";
        public const string GoTo = "goto";
        public const string GoToStart = GoTo + ":";
        public const string GoToLabel = "label";
        public const string GoToLabelStart = GoToLabel + ":";

        // low-level
        public const string Jump = "Jump";
        public const string AJump = "AJump";
        /// <summary>
        /// "AJump[0]", the literal FixGoToJumps looks for when resolving goto placeholders.
        /// </summary>
        public const string HackJump = AJump + "[0]";
        public const string Return = "Return";
        public const string GenData = "GenData";
        public const string UserParam = "UserParam";
        public const string PushConstant = "PushConstant";
        public const string PopParam = "PopParam";
        public const string PushParam = "PushParam";
        public const string ProgRun = "ProgRun";
        public const string ProgPriority = "ProgPriority";
        public const string ProgArgThis = "ProgArgThis";
        public const string ProgArg = "ProgArg";
        public const string ProgFuncCall = "ProgFuncCall";
        public const string ProgHeap = "ProgHeap";
        public const string ProgPushArg = "ProgPushArg";
        public const string ProgBreaks = "ProgBreaks";
        public const string ProgPointer = "ProgPointer";
        public const string ProgResetAll = "ProgResetAll";
        public const string ProgErase = "ProgErase";
        public const string ProgInfo = "ProgInfo";
        public const string ProgSingle = "ProgSingle";
        public const string ProgCallDepth = "ProgCallDepth";
        public const string ProgExpDepth = "ProgExpDepth";
        public const string If = "if";
        public const string While = "while";
        public const string For = "for";
        public const string Switch = "switch";
        public const string Else = "else";
        public const string Case = "case";
        public const string Break = "break";
        public const string Continue = "continue";
        public const string Default = "default";
        public const string EndOfMain = "endofmain";
        public const string EndOfTask = "endoftask";
        public const string EndOfFunc = "endoffunc";
        public const string EndOfFlow = "end";
        public const string DisableProgEvent = "disableprogevent";
        public const string ConfigProgEvent = "configprogevent";
        public const string EnableProgEvent = "enableprogevent";
        public const string DisableProgEventG = "disableprogeventglobal";
        public const string EnableProgEventG = "enableprogeventglobal";
        public const string RemoteCANAssign = "remoteCANassign";
        public const string RemoteCANInquire = "remoteCANinquire";
        public const string RemoteCANCommand = "remoteCANcommand";

        /// <summary>
        /// Keywords that open a flow block.
        /// </summary>
        public static readonly HashSet<string> FlowStartKeywords = new HashSet<string>
        {
            // not alone flow keywords
            If,
            While,
            For,
            Switch
        };

        /// <summary>
        /// Return is lowercased here to "return", because this set holds source keywords while
        /// Return itself is a low-level mnemonic.
        /// </summary>
        public static readonly HashSet<string> FlowKeywords = new HashSet<string>
        {
            // flow starting keyword
            Main,
            Task,
            Func,
            // flow terminating keywords
            EndOfMain,
            EndOfTask,
            EndOfFunc,
            Return.ToLower(), // alone
                              // keywords of already existing flows
            Else, // alone                       
            Case,
            Break, // alone
            Default, // alone
            Continue, // alone
            EndOfFlow, // alone
            GoToLabel,
            GoTo
        };

        /// <summary>
        /// Function names accepted inside expressions; runtask is grouped with the math functions.
        /// </summary>
        public static readonly HashSet<string> FuncKeywords = new HashSet<string>
        {
            "sin",
            "asin",
            "cos",
            "acos",
            "tan",
            "cotan",
            "atan",
            "atan2",
            "abs",
            "sqrt",
            "exp",
            "log",
            "log10",
            "power",
            RunTask
        };

        public static readonly List<string> ProgEventKeywords = new List<string>()
        {
              DisableProgEvent
            , ConfigProgEvent
            , EnableProgEvent
            , DisableProgEventG
            , EnableProgEventG
        };

        public static readonly List<string> RemoteCANKeywords = new List<string>()
        {
              RemoteCANAssign
            , RemoteCANInquire
            , RemoteCANCommand
        };

        /// <summary>
        /// Substring(1) drops the leading '#', giving "include " and "information ". The others
        /// already lack '#', so every entry is a bare keyword followed by a space.
        /// </summary>
        public static readonly HashSet<string> DirectivesKeywords = new HashSet<string>
        {
            // directives
            Include.Substring(1),
            Information.Substring(1),
            GlobalVarStr,
            DefineStr,
            DefinePtrStr,
            DefineVarStr
        };

        /// <summary>
        /// Mnemonics listed here are also added to NoAutocompleteSetAsIs.
        /// </summary>
        public static readonly HashSet<string> NotAllowedSetAsIs = new HashSet<string>
        {
            ProgResetAll,
            Jump,
            ProgPointer,
            ProgBreaks,
            ProgFuncCall,
            ProgErase,
            ProgInfo,
            ProgArgThis,
            "About",
            "DownloadUPBin",
            "DownloadFW",
            "DownloadFPGA",
            "RecUpload",
            "RecUploadA",
            "RecUploadB",
            "RecUploadNext",
            "AllStat",
            "CNCAPushSeq",
            "CNCBPushSeq",
            "LoggerUpload",
            "ParamAbout",
        };

        /// <summary>
        /// ProgFuncCall also appears in NotAllowedSetAsIs; the HashSet union in the static
        /// constructor stores it once.
        /// </summary>
        public static readonly HashSet<string> CondAllowedSetAsIs = new HashSet<string>
        {
            ProgSingle,
            "Compare",
            PushParam,
            PushConstant,
            PopParam,
            "Math",
            "ProgClrCall",
            "ProgCallStack",
            ProgCallDepth,
            Return,
            ProgArg,
            ProgFuncCall,
            ProgPushArg
        };

        /// <summary>
        /// Filled only by the static constructor.
        /// </summary>
        public static readonly HashSet<string> NoAutocompleteSetAsIs = new HashSet<string>();


        /// <summary>
        /// Custom numeric format that zero-pads to six digits, so 42 becomes "000042". Header
        /// placeholders depend on this six-character width.
        /// </summary>
        public static string F => "000000";

        /// <summary>
        /// Merges the two mnemonic sets into the no-autocomplete set.
        /// </summary>
        static Consts()
        {
            foreach (string kw in NotAllowedSetAsIs)
                NoAutocompleteSetAsIs.Add(kw);
            foreach (string kw in CondAllowedSetAsIs)
                NoAutocompleteSetAsIs.Add(kw);
        }
    }
}
