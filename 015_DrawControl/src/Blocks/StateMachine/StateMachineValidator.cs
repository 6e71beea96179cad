/*
 * Checks a state-machine block and returns the first problem found as a user-facing message, or an
 * empty string when all checks pass. Validate gathers the block's local states, ports, links and
 * globals once, then runs the checks in a fixed ?? chain where each returns null on success. Later
 * checks therefore run only when earlier ones passed, and they may rely on them. The checks cover
 * state variables and their states, unique names, link endpoints, conditions and priorities, and
 * that each signal-out parameter is declared in a globals block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Links;

namespace DrawControl.Blocks.StateMachine
{
    public class StateMachineValidator
    {
        /// <summary>
        /// Runs all the validations of this class.
        /// </summary>
        public static string Validate(StateMachineBlock sm)
        {
            var stateBlocks = sm.GetAllLocalBlocksOfType<StateBlock>();
            var signalInBlocks = sm.GetAllLocalBlocksOfType<SignalPortBlock>();
            var signalOutBlocks = sm.GetAllLocalBlocksOfType<SignalOutPortBlock>();
            var links = sm.GetAllLocalDiagramItemsOfType<StateMachineLink>();
            var globalBlocks = sm.GetAllLocalBlocksOfType<GlobalsBlock>();
            var signalOutPortBlocks = sm.GetAllLocalBlocksOfType<SignalOutPortBlock>();
            var stateVariableBlocks = sm.StateVariableBlocks;

            // Only one message is ever returned. For example, RequireValidLinks compares related
            // variables only after RequireStateBlocksLinkedToVariable has ensured every state has
            // one. A null from every check falls through to the empty string, which is the success
            // value.
            return RequireAtLeastOneStateVariable(stateVariableBlocks)
                ?? RequireEachStateVariableHasStates(stateVariableBlocks, sm)
                ?? RequireUniquePortNames(signalInBlocks, signalOutBlocks, stateVariableBlocks)
                ?? RequireStateBlocksLinkedToVariable(stateBlocks)
                ?? RequirePerVariableConsistency(stateVariableBlocks, sm)
                ?? RequireValidLinks(links)
                ?? RequireValidGlobals(globalBlocks)
                ?? RequireValidSignalOut(signalOutPortBlocks, globalBlocks, sm)
                ?? ""; // Validation passed.
        }

        /// <summary>
        /// In order to be able to define a state machine, at least a single state variable must be defined.
        /// Of course, more variables are allowed.
        /// </summary>
        private static string RequireAtLeastOneStateVariable(List<StateVariablePortBlock> stateVariableBlocks)
        {
            // An empty list fails here, which also keeps the later per-variable loops from passing
            // with nothing to check.
            if (stateVariableBlocks.Count == 0)
                return "State machine must have at least one state variable block.";
            return null;
        }

        /// <summary>
        /// Since we are locking the option to create states that aren't connected to a "Switch/Case"
        /// mechanism (which is defined by StateVariable-State). It's required that a state variable must
        /// be connected to atleast one state.
        /// If we just ignore it, the code being generated is useless,and the used might not notice that all
        /// his state machine is just a set of dependent Python scripts.
        /// </summary>
        private static string RequireEachStateVariableHasStates(List<StateVariablePortBlock> stateVariableBlocks, StateMachineBlock sm)
        {
            foreach (var stateVariable in stateVariableBlocks)
            {
                // Asks the relation manager, so a variable counts as having states only if the
                // manager holds an entry for it.
                if (!sm.StatesRelationManager.ContainsVariable(stateVariable))
                    return $"State variable '{stateVariable.SData.Name}' has no related StateBlocks. " +
                           $"Each state variable must have at least one related StateBlock.";
            }
            return null;
        }

        /// <summary>
        /// Ensures that all port block names are unique within the state machine.
        /// This prevents hard-to-debug issues where parameters or signals might collide.
        /// </summary>
        private static string RequireUniquePortNames(List<SignalPortBlock> signalInBlocks, List<SignalOutPortBlock> signalOutBlocks, List<StateVariablePortBlock> stateVariableBlocks)
        {
            // Names are pooled across inputs, outputs and state variables, so an input and a state
            // variable both named Speed fail. The default string comparison is case-sensitive, so
            // Speed and speed do not.
            var allNames = signalInBlocks.Select(b => b.SData.Name)
                              .Concat(signalOutBlocks.Select(b => b.SData.Name))
                              .Concat(stateVariableBlocks.Select(b => b.SData.Name));
            if (HasDuplicates(allNames))
                return "Two or more port blocks share the same name. Each port block must have a unique name.";
            return null;
        }

        /// <summary>
        /// A state block must always be linked to a state variable block, otherwise transitions and state
        /// assignment would break or have no effect on state evaluation.
        /// </summary>
        private static string RequireStateBlocksLinkedToVariable(List<StateBlock> stateBlocks)
        {
            foreach (var state in stateBlocks)
            {
                // The first unlinked state stops the scan, and the message names only that block.
                if (state.StateData.RelatedStateVariableBlock == null)
                    return $"StateBlock: ‘{state.SData.Name}’ isn’t associated with any StateVariablePortBlock.";
            }
            return null;
        }

        /// <summary>
        /// Ensures that each StateBlock related to a variable has a unique state value/text,
        /// and that exactly one initial state exists for that variable.
        /// This guarantees deterministic state evaluation and proper state machine semantics.
        /// </summary>
        private static string RequirePerVariableConsistency(List<StateVariablePortBlock> stateVariableBlocks, StateMachineBlock sm)
        {
            foreach (var stateVariable in stateVariableBlocks)
            {
                // Get all states associated with this variable
                var relatedStates = sm.StatesRelationManager.GetRelatedStateBlocks(stateVariable);
                // These are lazy queries, so each HasDuplicates call walks relatedStates again.
                var stateValues = relatedStates.Select(sb => sb.StateData.StateValue);
                var stateTexts = relatedStates.Select(sb => sb.StateData.StateText);
                var initialStateCount = relatedStates.Count(sb => sb.StateData.IsInitialState);

                if (HasDuplicates(stateValues))
                    return $"StateVariable ‘{stateVariable.SData.Name}’: all related StateBlocks state values should be unique.";

                if (HasDuplicates(stateTexts))
                    return $"StateVariable ‘{stateVariable.SData.Name}’: all related StateBlocks state texts should be unique.";

                // Zero initial states fails, and so do two or more.
                if (initialStateCount != 1)
                    return $"StateVariable ‘{stateVariable.SData.Name}’: exactly one StateBlock should be set to be initial state.";
            }
            return null;
        }

        /// <summary>
        /// Ensures that all links have valid source and destination blocks and required attributes.
        /// This prevents dangling links or unconfigured connections, which could break evaluation logic.
        /// </summary>
        private static string RequireValidLinks(List<StateMachineLink> links)
        {
            foreach (var link in links)
            {
                // The pattern variables are used by the same-variable check at the end of this
                // loop.
                if (!(link.Origin is StateBlock originState))
                    return $"Link '{link.SData.Name}' origin is not a State block.";

                if (!(link.Destination is StateBlock destState))
                    return $"Link '{link.SData.Name}' destination is not a State block.";

                if (string.IsNullOrWhiteSpace(link.Condition))
                    return $"Link '{link.SData.Name}' has no condition defined.";

                // Zero and negative priorities are rejected; the generator orders transitions by
                // ascending priority.
                if (link.Priority <= 0)
                    return $"Link '{link.SData.Name}' has invalid priority. Priority must be greater than 0.";

				// Uses reference comparison: both ends must point at the same
				// StateVariablePortBlock instance, because the generator writes the destination's
				// value into the switch variable of the origin's state.
				if (!ReferenceEquals(originState.StateData.RelatedStateVariableBlock, destState.StateData.RelatedStateVariableBlock))
					return $"Link '{link.SData.Name}' is connected between two state blocks that related to a different state variable.";
			}
            return null;
        }

        /// <summary>
        /// The user is not allowed to use "=" in a global block.
        /// </summary>
        private static string RequireValidGlobals(List<GlobalsBlock> globalBlocks)
        {
            foreach (var gb in globalBlocks)
            {
                // Any '=' anywhere in the text fails, so an initialiser such as int x = 0; is
                // rejected.
                if (gb.GlobalsCode.Contains("="))
                    return $"GlobalBlock '{gb.SData.Name}' cannot contain '=' in its code.";
            }
            return null;
        }

        private static string RequireValidSignalOut(List<SignalOutPortBlock> signalOutBlocks, List<GlobalsBlock> globalsBlocks, StateMachineBlock sm)
        {
			// Collects every variable name declared across all globals blocks; the set makes
			// repeated declarations harmless.
			HashSet<string> declaredNames = new HashSet<string>();  // To eliminate duplicates    
			foreach (var gb in globalsBlocks)
			{
				var names = CDeclNameExtractorTs.GetVariableNames(gb.GlobalsCode);
				declaredNames.UnionWith(names);                      
			}

			foreach (var signalOutBlock in signalOutBlocks)
            {
                var paramName = signalOutBlock.SignalParameterName;
                // The lookup is exact and case-sensitive. With no globals blocks the set is empty
                // and the first signal-out block fails.
                if (!declaredNames.Contains(paramName))
                {
                    return $"SignalOutPortBlock '{signalOutBlock.SData.Name}' parameter name '{paramName}' does not exist in any of the GlobalsBlocks in '{sm.SData.Name}' StateMachine.";
                }
            }
            return null;
        }

        /// <summary>
        /// Simple utility method to check if a collection has duplicate values.
        /// </summary>
        private static bool HasDuplicates<T>(IEnumerable<T> values)
        {
            // Stops at the first value that HashSet.Add rejects, using the default equality
            // comparer for T; an empty sequence returns false.
            var hashSet = new HashSet<T>();
            foreach (var val in values)
            {
                if (!hashSet.Add(val))
                    return true;
            }
            return false;
        }
    }
}
