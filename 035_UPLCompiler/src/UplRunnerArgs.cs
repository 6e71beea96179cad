/*
 * Holds the project paths and file names for a compile run; its constructor stores the
 * communication API and message container in static SyvaZoHelper fields that later controller
 * lookups read.
 */
using System.Collections.Generic;
using SyvaZo;
using SyvaZo.nzrs;
using SyvaZo.Services;
using QualaTix;
using UPLCompiler.Compile.Grammar;

namespace UPLCompiler
{
    public class UplRunnerArgs
    {
        public string ProjectPath { get; set; }
        public List<string> ProjectFiles { get; set; }
        public string CupFileName { get; set; }
        public string CupbFileName { get; set; }

        public UplRunnerArgs(CommAPI api, ControllerMessagesContainer msgContainer)
        {
            SyvaZoHelper.API = api;
            SyvaZoHelper.MsgContainer = msgContainer;
        }
    }
}
