/*
 * Turns a state-machine block into controller source text. Build walks each state-variable output
 * port, finds its variable block and related states, and emits one switch per variable with one
 * case per state. Each case holds the entry, during, transition and exit snippets in that fixed
 * order, indented by NormalizeSnippet. Signal-out assignments are appended after all switches.
 * Finally, every whole-word occurrence of a signal port name is swapped for its real name in a
 * single regex pass built by BuildWholeWordAlternation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.Ports.Data;
using DrawControl.Links;

namespace DrawControl.Blocks.StateMachine
{
    public class StateMachineCodeGenerator
	{
        /// <summary>
		/// Entry code will run once when the state is entered.
		/// During code will run every cycle in the current state.
		/// Exit code will run once when the state is exited.
		/// When transition occurs, the state variable will be set to the new state.
		/// </summary>
        public static string Build(StateMachineBlock sm)
        {
            // A null block yields empty text rather than an exception.
            if (sm == null)
                return string.Empty;

            StringBuilder sb = new StringBuilder();

            // If PortsData is not a StateMachinePortsData, a fresh instance is used in its place,
            // and the ?? fallbacks below turn null maps into empty dictionaries.
            var pdata = sm.PortsData as StateMachinePortsData ?? new StateMachinePortsData();

            // I want to restore the original names of signals/variables at the end.
            // I will replace their name. To avoid collisions, I should sort it on length.
            var signalNamesToRealNames = pdata.GetSignalPortNamesToRealNames()
                                             ?? new Dictionary<string, string>();
            // Maps a state variable's port name to the name written into the code; it is used only
            // for the switch variable and its _Prev and _Prev_Prev copies.
            var stateVarNamesToRealNames = pdata.GetStateVariableNamesToRealNames()
                                             ?? new Dictionary<string, string>();

            // Iterate through each state variable output port
            foreach (var outputPort in sm.PortsData.OutputPortsData)
            {
                // Output ports whose name matches no state-variable block are skipped, so they
                // produce no switch.
                var stateVar = sm.StateVariableBlocks
                    .FirstOrDefault(vb => vb.SData.Name == outputPort.Name);

                if (stateVar == null) continue;

                // Without a mapping, the port name itself becomes the variable name.
                if (!stateVarNamesToRealNames.TryGetValue(outputPort.Name, out var stateVarVarName))
                    stateVarVarName = outputPort.Name;

                // To be able to know if a state switch happened, 2 variables are required.
                sb.AppendLine($"{stateVarVarName}_Prev_Prev = {stateVarVarName}_Prev;");
                // Order matters: _Prev_Prev must take the old _Prev before _Prev is overwritten.
                // Trace: a transition in cycle N sets the variable from 1 to 2. In cycle N+1,
                // _Prev_Prev becomes 1 and _Prev becomes 2, so the entry test 2 != 1 fires once.
                // In cycle N+2 both copies are 2 and it does not fire.
                sb.AppendLine($"{stateVarVarName}_Prev = {stateVarVarName};");

                // The trailing comment keeps the port name visible even when the variable was
                // renamed.
                sb.AppendLine($"switch ((long){stateVarVarName}) // {outputPort.Name}");
                sb.AppendLine("{");

                // Emits one case per state related to this variable; their StateValues must differ
                // for the switch to have distinct labels, which the validator checks.
                var states = sm.StatesRelationManager.GetRelatedStateBlocks(stateVar);
                foreach (var state in states)
                {
                    sb.AppendLine(Tab(1) + $"case {state.StateData.StateValue}: // {state.StateData.StateText}, ID = {state.AData.ID}");
                    sb.AppendLine(Tab(1) + "{");

                    var axisIdx = SyvaZo.Services.SyvaZoAxisHelper.ToAxisIdx(sm.SchemeAxis);
                    // Entry and exit get three tabs because they sit inside an if block at two
                    // tabs; during code sits directly in the case at two.
                    var entry = NormalizeSnippet(state.GetEntryCCode(axisIdx), Tab(3));
                    var during = NormalizeSnippet(state.GetDuringCCode(axisIdx), Tab(2));
                    var exit = NormalizeSnippet(state.GetExitCCode(axisIdx), Tab(3));

                    // ENTRY
                    if (HasContent(entry))
                    {
                        // Entry code runs only in the first cycle after the variable took this
                        // value; see the _Prev_Prev trace above.
                        sb.AppendLine(Tab(2) + $"if ({stateVarVarName} != {stateVarVarName}_Prev_Prev) // Check for entry code");
                        sb.AppendLine(Tab(2) + "{");
                        sb.AppendLine(entry);
                        sb.AppendLine(Tab(2) + "}");
                    }
                    

                    // DURING
                    if (HasContent(during))
                    {
                        sb.AppendLine(during);
                    }

                    // TRANSITIONS
                    var links = sm.GetAllLocalDiagramItemsOfType<StateMachineLink>()
                                .Where(l => ReferenceEquals(l.Origin, state))
                                .OrderBy(l => l.Priority)
                                .ToList();

                    // Outgoing links are ordered by ascending Priority and chained as if / else
                    // if, so only the first true condition fires per cycle. For example, priority
                    // 1 beats priority 2 when both are true, and equal priorities keep their
                    // diagram order because OrderBy is stable.
                    bool isFirstCondition = true;
                    foreach (var link in links)
                    {
                        // Links not ending on a StateBlock emit nothing and do not use up the
                        // leading if, so the next valid link still opens the chain.
                        var destination = link.Destination as StateBlock;
                        if (destination == null) continue;

                        var final = NormalizeSnippet(link.GetFinalCCode(axisIdx), Tab(3));
                        var condition = link.Condition;
                        if (isFirstCondition)
                        {
                            sb.AppendLine(Tab(2) + $"if ({condition}) // {link.SData.Name} (ID = {link.AData.ID}) condition");
                            isFirstCondition = false;
                        }
                        else
                        {
                            sb.AppendLine(Tab(2) + $"else if ({condition}) // {link.SData.Name} (ID = {link.AData.ID}) condition");
                        }
                        sb.AppendLine(Tab(2) + "{");
                        // The new value is assigned before the action code, so the action code
                        // already sees the destination state in the variable.
                        sb.AppendLine(Tab(3) + $"{stateVarVarName} = {destination.StateData.StateValue};");
                        
                        if(HasContent(final))
                        {
                            sb.AppendLine(Tab(3) + $"// {link.SData.Name} action code:");
                            sb.AppendLine(final);
                        }

                        sb.AppendLine(Tab(2) + "}");
                    }

                    // EXIT
                    if (HasContent(exit))
                    {
                        // This test comes after the transitions, so exit code runs in the same
                        // cycle a transition leaves this state; the destination's entry code
                        // follows in the next cycle.
                        sb.AppendLine(Tab(2) + $"if ({stateVarVarName} != {state.StateData.StateValue}) // Check for exit");
                        sb.AppendLine(Tab(2) + "{");
                        sb.AppendLine(exit);
                        sb.AppendLine(Tab(2) + "}");
                    }
                    
                    sb.AppendLine(Tab(2) + "break;");

                    sb.AppendLine(Tab(1) + "}"); // Close case block
                }

                sb.AppendLine("}"); // Close switch block
            }

            // Implement SignalOutPortBlocks
            var signalOutPortBlocks = sm.GetAllLocalBlocksOfType<SignalOutPortBlock>();
            // Each SignalOut block copies its global parameter into the output slot at the port's
            // actual index; for example, index 2 gives _<OutputStr>2 = name;.
            if (signalOutPortBlocks.Count > 0)
            {
                sb.AppendLine("// SignalOut blocks assignments:");
                foreach (var signalOutBlock in signalOutPortBlocks)
                {
                    int idx = sm.PortsData.GetActualOutputPortIndex(signalOutBlock.SData.Name);
                    var str = $"_{ExpressionAnalysisHelper.OutputStr}{idx} = {signalOutBlock.SignalParameterName};";
                    sb.AppendLine(str);
                }
            }

            var code = sb.ToString();

            // Renaming runs on the finished text, so every whole-word match is replaced, including
            // those in generated comments, state code and conditions.
            if (signalNamesToRealNames.Count > 0)
            {
                var alternation = BuildWholeWordAlternation(signalNamesToRealNames.Keys);
                code = Regex.Replace(code, alternation, m =>
                {
                    // Every match comes from the key list, so returning the match unchanged is
                    // only a guard.
                    if (signalNamesToRealNames.TryGetValue(m.Value, out var real))
                        return real;
                    return m.Value;
                }, RegexOptions.CultureInvariant);
            }

            return code;
        }

        /// <summary>
        /// Adds a given tabulation to every non-empty line
        /// </summary>
        private static string NormalizeSnippet(string code, string indent)
        {
            if (string.IsNullOrWhiteSpace(code)) return string.Empty;

            // TrimEnd drops trailing newlines so the following AppendLine adds no blank line. The
            // pattern inserts the indent only before lines that start with a non-whitespace
            // character; blank lines and lines already starting with a space or tab are left
            // unchanged.
            return Regex.Replace(code.TrimEnd(), @"^(?=\S)", indent, RegexOptions.Multiline);
        }

        /// <summary>
        /// We want to build a regex expression that looks for a word, surrounded with boundaries, and not just
        /// some generic characters. The reason for it all, is words like "abc" vs "abcd"... if we'd use the
        /// expression "abc|abcd" we may run into a problem. the regex may find "abc" instead of trying to complete
        /// it... This function builds a string that does not leave space for mistakes.
        /// </summary>
        private static string BuildWholeWordAlternation(IEnumerable<string> keys)
        {
            // Longest first to prevent shorter prefixing longer (e.g., Abs vs AbsX)
            var escaped = keys.OrderByDescending(k => k.Length).Select(Regex.Escape);
            // Regex.Escape keeps names that contain regex characters literal. With keys Abs and
            // AbsX the pattern is \b(?:AbsX|Abs)\b, and the \b anchors stop Abs from matching
            // inside AbsY.
            return @"\b(?:" + string.Join("|", escaped) + @")\b";
        }

        /// <summary>
        /// Helper function for identifying empty code snippets.
        /// Sometimes we have just an empty snippet, or one that only contains new lines... so it's convenient to
        /// identify these.
        /// </summary>
        private static bool HasContent(string s) => !string.IsNullOrWhiteSpace(s);

        /// <summary>
        /// Negative counts give an empty string instead of throwing.
        /// </summary>
        private static string Tab(int n) => new string('\t', Math.Max(0, n));
    }
}
