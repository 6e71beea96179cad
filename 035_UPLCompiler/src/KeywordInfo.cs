using QualaTix;
using System;
using System.Collections.Generic;

namespace UPLCompiler
{
    public class KeywordInfo
    {
        static KeywordInfo()
        {
            FlowStartKeywordsHash = new HashSet<string>();
            FlowKeywordsHash = new HashSet<string>();
            FuncKeywordsHash = new HashSet<string>();
            CastKeywordsHash = new HashSet<string>();
            ProgEventKeywordsHash = new HashSet<string>();
            RemoteCANKeywordsHash = new HashSet<string>();

            List<KeywordInfo> directives = new List<KeywordInfo>();

            directives.Add(new KeywordInfo("#include ".Substring(1), QualaTix.Local.PreprocessorDirective, QualaTix.Local.Format(QualaTix.Local.PreprocessorIncludeDesc, ".puh2")));
            directives.Add(new KeywordInfo("#information ".Substring(1), QualaTix.Local.PreprocessorDirective, QualaTix.Local.UserProgramHeaderDesc));
            directives.Add(new KeywordInfo("define ", QualaTix.Local.DefineAliasDesc,
                QualaTix.Local.Format(QualaTix.Local.Usage, "#define NAME Expression (use ';' for multi-line macro)\n") + QualaTix.Local.Examples + "\n"
                + "#define MyPos APos\n"
                + "#define MyMacro 1 + 2 + Test()\n"
                + "#define MyConst 123\n"
                + "#define MyMacro AMotorOn=1; BMotorOn=1; ABegin"));

            directives.Add(new KeywordInfo("definevar ",
                QualaTix.Local.Format(QualaTix.Local.DefineVarDescription, "GenData", "UserParam"),
                QualaTix.Local.Format(QualaTix.Local.DefineVarUsage, "#definevar ") + "\n" +
                QualaTix.Local.Format(QualaTix.Local.DefineVarPtrUsage, "#definevar ") + "\n" +
                QualaTix.Local.Format(QualaTix.Local.DefineVarTypeOptions, "l", "ll", "f", "d") + "\n" +
                QualaTix.Local.DefineVarDefaultType + "\n\n" +
                Local.Format(Local.DefineVarUserParamRef, "UserParam", "#definevar ") + "\n" +
                Local.DefineVarStaticAlloc + "\n" +
                Local.Format(Local.DefineVarWatchChar, 'w') + "\n\n" +
                QualaTix.Local.DefineVarExamples + "\n" +
                QualaTix.Local.Format(QualaTix.Local.DefineVarExample1, "#definevar ", "#definevar ") + "\n" +
                QualaTix.Local.Format(QualaTix.Local.DefineVarExample2, "#definevar ", "#definevar ") + "\n" +
                QualaTix.Local.Format(QualaTix.Local.DefineVarExample3, "#definevar ", "#definevar ") + "\n" +
                QualaTix.Local.Format(QualaTix.Local.DefineVarExample4, "#definevar ", "UserParam") + "\n" +
                QualaTix.Local.Format(QualaTix.Local.DefineVarExample5, "#definevar ", "#definevar ") + "\n" +
                QualaTix.Local.Format(QualaTix.Local.DefineVarExample6, "#definevar ", "#definevar ")));
            directives.Add(new KeywordInfo("globalvar ",
                QualaTix.Local.Format(QualaTix.Local.GlobalVarDescription, "GenData", "UserParam"),
                QualaTix.Local.Format(QualaTix.Local.GlobalVarUsage, "#globalvar ", "definevar ") + "\n"
                + QualaTix.Local.Format(QualaTix.Local.GlobalVarAllocation, "GenData", "UserParam")));
            DirectivesKeywords = directives;
            FlowStartKeywords = new List<KeywordInfo>() {
                new KeywordInfo("if", QualaTix.Local.FlowControl, "if (<condition>)\n\tBODY\nelse if (<condition>)\n\tBODY\nelse\n\tBODY\nend" + QualaTix.Local.Condition),
                new KeywordInfo("while", QualaTix.Local.FlowControl, "while (<condition>)\n\tBODY\nend" + QualaTix.Local.Condition),
                new KeywordInfo("for", QualaTix.Local.FlowControl, "for (<init>; <condition>; <increment>)\n\tBODY\nend" + QualaTix.Local.Condition + "\n<increment> supports the '++' operator"),
                new KeywordInfo("switch", QualaTix.Local.FlowControl, "switch (<expression>)\n\tcase 1\n\t\tBODY\n\t\tbreak\n\tdefault\n\t\tBODY\n\t\tbreak\nend\n\nResult of <expression> evaluation is compared to 'cases'\nOnly integer 'cases' are supported\n'Fall-through' cases isn't supported")
            };

            List<KeywordInfo> flowCtrl = new List<KeywordInfo>();
            flowCtrl.Add(new KeywordInfo("main", QualaTix.Local.MainEntryPoint, "dynamic..."));
            flowCtrl.Add(new KeywordInfo("function", QualaTix.Local.FunctionDeclaration, "dynamic..."));
            flowCtrl.Add(new KeywordInfo("task", QualaTix.Local.TaskDeclaration, "task: MyTaskName\t\t\t//for dynamic allocation\ntask: MyTaskName{2}\t//for static allocation at '2'\n\tTask Body\n\t...\n\t...\nendoftask\n\nInvoke using: runtask(Name, Thread, Priority)"));
            flowCtrl.Add(new KeywordInfo("endofmain", QualaTix.Local.FlowControl, QualaTix.Local.EndOfMainDesc));
            flowCtrl.Add(new KeywordInfo("endoftask", QualaTix.Local.FlowControl, QualaTix.Local.EndOfTaskDesc));
            flowCtrl.Add(new KeywordInfo("endoffunc", QualaTix.Local.FlowControl, QualaTix.Local.EndOfFuncDesc));
            flowCtrl.Add(new KeywordInfo("return", QualaTix.Local.FlowControl, QualaTix.Local.FuncReturnDesc));
            flowCtrl.Add(new KeywordInfo("else", QualaTix.Local.FlowControl, QualaTix.Local.ElseBlockDesc));
            flowCtrl.Add(new KeywordInfo("case", QualaTix.Local.FlowControl, QualaTix.Local.CaseBlockDesc));
            flowCtrl.Add(new KeywordInfo("break", QualaTix.Local.FlowControl, QualaTix.Local.BreakDesc));
            flowCtrl.Add(new KeywordInfo("default", QualaTix.Local.FlowControl, QualaTix.Local.DefaultBlockDesc));
            flowCtrl.Add(new KeywordInfo("continue", QualaTix.Local.FlowControl, QualaTix.Local.ContinueDesc));
            flowCtrl.Add(new KeywordInfo("end", QualaTix.Local.FlowControl, QualaTix.Local.EndOfFlowDesc));
            flowCtrl.Add(new KeywordInfo("label", QualaTix.Local.Format(QualaTix.Local.GoToLabelDeclare, "goto", "label"), "label: LabelName"));
            flowCtrl.Add(new KeywordInfo("goto", QualaTix.Local.Format(QualaTix.Local.GoToJump, "goto", "label"), "goto: LabelName"));
            FlowKeywords = flowCtrl;

            FuncKeywords = new List<KeywordInfo>() {
                new KeywordInfo("printf", QualaTix.Local.BuiltInFunction, QualaTix.Local.PrintfDesc),
                new KeywordInfo("power", QualaTix.Local.BuiltInFunction, QualaTix.Local.PowerDesc),
                new KeywordInfo("sqrt", QualaTix.Local.BuiltInFunction, QualaTix.Local.SqrtDesc),
                new KeywordInfo("sin", QualaTix.Local.BuiltInFunction, QualaTix.Local.SinDesc),
                new KeywordInfo("cos", QualaTix.Local.BuiltInFunction, QualaTix.Local.CosDesc),
                new KeywordInfo("tan", QualaTix.Local.BuiltInFunction, QualaTix.Local.TanDesc),
                new KeywordInfo("cotan", QualaTix.Local.BuiltInFunction, QualaTix.Local.CotanDesc),
                new KeywordInfo("asin", QualaTix.Local.BuiltInFunction, QualaTix.Local.AsinDesc),
                new KeywordInfo("acos", QualaTix.Local.BuiltInFunction, QualaTix.Local.AcosDesc),
                new KeywordInfo("atan", QualaTix.Local.BuiltInFunction, QualaTix.Local.AtanDesc),
                new KeywordInfo("abs", QualaTix.Local.BuiltInFunction, QualaTix.Local.AbsDesc),
                new KeywordInfo("log", QualaTix.Local.BuiltInFunction, QualaTix.Local.LogDesc),
                new KeywordInfo("log10", QualaTix.Local.BuiltInFunction, QualaTix.Local.Log10Desc),
                new KeywordInfo("exp", QualaTix.Local.BuiltInFunction, QualaTix.Local.ExpDesc),
                new KeywordInfo("atan2", QualaTix.Local.BuiltInFunction, QualaTix.Local.Atan2Desc),
                new KeywordInfo("round", QualaTix.Local.BuiltInFunction, QualaTix.Local.RoundDesc),
                new KeywordInfo("floor", QualaTix.Local.BuiltInFunction, QualaTix.Local.FloorDesc),
                new KeywordInfo("ceil", QualaTix.Local.BuiltInFunction, QualaTix.Local.CeilDesc),
                new KeywordInfo("runtask", QualaTix.Local.RunTaskUsage, "runtask(<task Name>, <target Thread#>, <thread Priority>)"),
                new KeywordInfo("ascii", QualaTix.Local.AsciiCastUsage, QualaTix.Local.AsciiCastDesc),
            };

            CastKeywords = new List<KeywordInfo>() {
                new KeywordInfo("long", QualaTix.Local.CastingDirective, Cast("long")),
                new KeywordInfo("float", QualaTix.Local.CastingDirective, Cast("float")),
                new KeywordInfo("longlong", QualaTix.Local.CastingDirective, Cast("longlong")),
                new KeywordInfo("double", QualaTix.Local.CastingDirective, Cast("double"))
            };

            List<KeywordInfo> progEvent = new List<KeywordInfo>();
            progEvent.Add(new KeywordInfo("disableprogevent", QualaTix.Local.ProgEventSetup, QualaTix.Local.Format(QualaTix.Local.DisableProgEventDesc, "disableprogevent")));
            progEvent.Add(new KeywordInfo("configprogevent", QualaTix.Local.ProgEventSetup, QualaTix.Local.Format(QualaTix.Local.ConfigProgEventDesc, "disableprogevent", "configprogevent")));
            progEvent.Add(new KeywordInfo("enableprogevent", QualaTix.Local.ProgEventSetup, QualaTix.Local.Format(QualaTix.Local.EnableProgEventDesc, "enableprogevent")));
            progEvent.Add(new KeywordInfo("disableprogeventglobal", QualaTix.Local.ProgEventSetup, QualaTix.Local.Format(QualaTix.Local.DisableProgEventGDesc, "disableprogeventglobal")));
            progEvent.Add(new KeywordInfo("enableprogeventglobal", QualaTix.Local.ProgEventSetup, QualaTix.Local.Format(QualaTix.Local.EnableProgEventGDesc, "enableprogeventglobal")));
            ProgEventKeywords = progEvent;

            List<KeywordInfo> remoteCAN = new List<KeywordInfo>();
            remoteCAN.Add(new KeywordInfo("remoteCANassign", QualaTix.Local.RemoteCANAccess, QualaTix.Local.Format(QualaTix.Local.RemoteCANAssignDesc, "remoteCANassign")));
            remoteCAN.Add(new KeywordInfo("remoteCANinquire", QualaTix.Local.RemoteCANAccess, QualaTix.Local.Format(QualaTix.Local.RemoteCANInquireDesc, "remoteCANinquire")));
            remoteCAN.Add(new KeywordInfo("remoteCANcommand", QualaTix.Local.RemoteCANAccess, QualaTix.Local.Format(QualaTix.Local.RemoteCANCommandDesc, "remoteCANcommand")));
            RemoteCANKeywords = remoteCAN;

            FlowStartKeywords.ForEach(keyword => FlowStartKeywordsHash.Add(keyword.Name));
            FlowKeywords.ForEach(keyword => FlowKeywordsHash.Add(keyword.Name));
            FuncKeywords.ForEach(keyword => FuncKeywordsHash.Add(keyword.Name));
            CastKeywords.ForEach(keyword => CastKeywordsHash.Add(keyword.Name));
            ProgEventKeywords.ForEach(keyword => ProgEventKeywordsHash.Add(keyword.Name));
            RemoteCANKeywords.ForEach(keyword => RemoteCANKeywordsHash.Add(keyword.Name));
        }

        public string Name { get; }
        public string Title { get; }
        public string Description { get; }
        public static System.Collections.Generic.HashSet<string> FlowStartKeywordsHash { get; }
        public static System.Collections.Generic.HashSet<string> FlowKeywordsHash { get; }
        public static System.Collections.Generic.HashSet<string> FuncKeywordsHash { get; }
        public static System.Collections.Generic.HashSet<string> CastKeywordsHash { get; }
        public static System.Collections.Generic.HashSet<string> ProgEventKeywordsHash { get; }
        public static System.Collections.Generic.HashSet<string> RemoteCANKeywordsHash { get; }
        public static string DefaultMain => "main([10,30],[5,20],[800,1000]" + (SyvaZoHelper.Float32_Supported ? ",[50,100]" : "") + (SyvaZoHelper.Any64_bitSupported ? ",[50,100],[50,100]" : "") + ")";
        public static string MainAllocsStr => "Dynamic allocation ranges: [Tasks],[Functions],["
                + "#definevar ".TrimEnd(new char[] { ' ', ':' }) + "]" + (SyvaZoHelper.Float32_Supported ? ",[#definevar:f]" : "") + (SyvaZoHelper.Any64_bitSupported ? ",[#definevar:l],[#definevar:d]" : "");
        public static string MainErr => Local.Format("Invalid '{0}' directive. Expecting: ([a, b],[c, d],[e, f]{1})", "main", SyvaZoHelper.Any64_bitSupported ? ",[g, h],[i, j],[k, l]" : SyvaZoHelper.Float32_Supported ? ",[g, h]" : "");
        public static string FuncArgType => !SyvaZoHelper.Any64_bitSupported ? !SyvaZoHelper.Float32_Supported ? "" : "MNEMONIC/f/l:" : "MNEMONIC/f/l/ll/d:";
        public static string CastOrTypeErr => Local.CastOrTypeErr;
        public static System.Collections.Generic.List<KeywordInfo> DirectivesKeywords { get; }
        public static System.Collections.Generic.List<KeywordInfo> FlowStartKeywords { get; }
        public static System.Collections.Generic.List<KeywordInfo> FlowKeywords { get; }
        public static System.Collections.Generic.List<KeywordInfo> FuncKeywords { get; }

        private static string Cast(string to) => QualaTix.Local.Format(QualaTix.Local.CastFunctionDesc, to);

        public static System.Collections.Generic.List<KeywordInfo> CastKeywords { get; }
        public static System.Collections.Generic.List<KeywordInfo> ProgEventKeywords { get; }
        public static System.Collections.Generic.List<KeywordInfo> RemoteCANKeywords { get; }

        private KeywordInfo(string name, string title, string description)
        {
            Name = name;
            Title = title;
            Description = description;
        }
    }
}
