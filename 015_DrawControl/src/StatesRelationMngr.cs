/*
 * Keeps a two-way, many-to-one link between state blocks and state variable blocks: each state
 * points to at most one variable, and each variable keeps the set of its states. AddRelation,
 * RemoveVar and RemoveStateBlock update both maps together so they always mirror each other.
 * Saving and loading work by names. SaveToXml writes variable and state names, and LoadFromXml
 * only fills the two public pending name maps. SetRealRefs must then be called with the live
 * blocks to turn those names into object links and empty the pending maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.StateMachine;
using MindFusion.Diagramming.Wpf;
using MSG = QualaTix.Local;


namespace DrawControl
{
    public class StatesRelationMngr
    {
        /// <summary>
        /// Maps each variable to its states. A variable key stays present only while its set is
        /// non-empty, because every removal path drops sets that become empty.
        /// </summary>
        private readonly Dictionary<StateVariablePortBlock, HashSet<StateBlock>> _VarToStates;
        /// <summary>
        /// Reverse map from a state to its one variable. It holds exactly the pairs found in the
        /// sets of _VarToStates.
        /// </summary>
        private readonly Dictionary<StateBlock, StateVariablePortBlock> _StateToVar;

        /// <summary>
        /// Filled by LoadFromXml and read once by SetRealRefs. Maps a variable name to its state
        /// names in file order, without repeats.
        /// </summary>
        public Dictionary<string, List<string>> PendingVarToStatesByName { get; } = new();
        /// <summary>
        /// Maps a state name to the last variable name it appeared under in the file. SetRealRefs
        /// uses it so that a state listed under several variables goes only to that last one.
        /// </summary>
        public Dictionary<string, string> PendingStateToVarByName { get; } = new();

        public StatesRelationMngr()
        {
            _VarToStates = new Dictionary<StateVariablePortBlock, HashSet<StateBlock>>();
            _StateToVar = new Dictionary<StateBlock, StateVariablePortBlock>();
        }

        /// <summary>
        /// Unlinks every state of the variable and also clears each state's
        /// RelatedStateVariableBlock. Returns how many states were linked, or 0 when the variable
        /// had none.
        /// </summary>
        public int RemoveVar(StateVariablePortBlock var)
        {
            if (!_VarToStates.TryGetValue(var, out var states))
                return 0;

            foreach (var state in states)
            {
                state.StateData.RelatedStateVariableBlock = null;
                _StateToVar.Remove(state);
            }

            _VarToStates.Remove(var);
            return states.Count;
        }
        /// <summary>
        /// Drops the state's link from both maps and returns whether there was one. The state's
        /// StateData is left as it is.
        /// </summary>
        public bool RemoveStateBlock(StateBlock state)
        {
            if (!_StateToVar.TryGetValue(state, out var var))
                return false;

            _StateToVar.Remove(state);

            if (_VarToStates.TryGetValue(var, out var states))
            {
                states.Remove(state);
                if (states.Count == 0)
                    _VarToStates.Remove(var);
            }

            return true;
        }

        public bool ContainsVariable(StateVariablePortBlock var) => _VarToStates.ContainsKey(var);
        public bool ContainsState(StateBlock state) => _StateToVar.ContainsKey(state);

        public IReadOnlyCollection<StateBlock> GetRelatedStateBlocks(StateVariablePortBlock var)
        {
            if (!_VarToStates.TryGetValue(var, out var states))
                return Array.Empty<StateBlock>();

            // Returns a copy, so callers can change relations while iterating the result.
            return states.ToArray();
        }

        /// <summary>
        /// A null variable means unlink, and the state is removed from any relation. Only the two
        /// maps change here.
        /// </summary>
        public void AddRelation(StateVariablePortBlock var, StateBlock state)
        {
            if (var is null)
            {
                RemoveStateBlock(state);
                return;
            }

            // When a state moves, its old variable's set loses it first, and that variable leaves
            // the map if its set becomes empty. Relinking to the same variable returns at once.
            if (_StateToVar.TryGetValue(state, out var currVar))
            {
                if (_VarToStates.Comparer.Equals(currVar, var))
                    return;

                if (_VarToStates.TryGetValue(currVar, out var oldStates))
                {
                    oldStates.Remove(state);
                    if (oldStates.Count == 0)
                        _VarToStates.Remove(currVar);
                }
            }

            if (!_VarToStates.TryGetValue(var, out var states))
            {
                // The set uses the state map's comparer so both maps agree on state identity.
                states = new HashSet<StateBlock>(_StateToVar.Comparer);
                _VarToStates[var] = states;
            }

            states.Add(state);
            _StateToVar[state] = var;
        }


        /// <summary>
        /// Rebuilds all relations from the pending names, matched by ordinal comparison against
        /// each block's SData.Name. Names must be unique within each list, because Dictionary.Add
        /// throws on a repeated key. Names with no matching block are skipped. Example: if the file
        /// lists S1 under A and then under B, S1 ends up linked only to B. Clearing the pending
        /// maps at the end means a second call without a new load leaves no relations.
        /// </summary>
        public void SetRealRefs(List<StateVariablePortBlock> stateVariableBlocks, List<StateBlock> stateBlocks)
        {
            _VarToStates.Clear();
            _StateToVar.Clear();

            var varByName = new Dictionary<string, StateVariablePortBlock>(StringComparer.Ordinal);
            foreach (var v in stateVariableBlocks) 
                if (v?.SData?.Name is not null)
                    varByName.Add(v.SData.Name, v);

            var stateByName = new Dictionary<string, StateBlock>(StringComparer.Ordinal);
            foreach (var s in stateBlocks) 
            {
                // Every state's back link is cleared first, so states not named in the pending
                // data end up unlinked.
                if (s is not null)
                    s.StateData.RelatedStateVariableBlock = null;
                if (s?.SData?.Name is not null)
                    stateByName.Add(s.SData.Name, s);
            }

            foreach (var kv in PendingVarToStatesByName)
            {
                string varName = kv.Key;

                if (!varByName.TryGetValue(varName, out var varBlock))
                {
                    continue;
                }

                foreach (var stateName in kv.Value.Distinct(StringComparer.Ordinal))
                {
                    // Skips this pairing when the state's last recorded variable is a different
                    // one.
                    if (PendingStateToVarByName.TryGetValue(stateName, out var expectedVarName) &&
                        !string.Equals(expectedVarName, varName, StringComparison.Ordinal))
                    {
                        continue;
                    }

                    if (!stateByName.TryGetValue(stateName, out var stateBlock))
                    {
                        continue;
                    }

                    // move-safe: remove from old var list
                    if (_StateToVar.TryGetValue(stateBlock, out var oldVar) && !ReferenceEquals(oldVar, varBlock))
                    {
                        if (_VarToStates.TryGetValue(oldVar, out var oldSet))
                        {
                            oldSet.Remove(stateBlock);
                            if (oldSet.Count == 0)
                                _VarToStates.Remove(oldVar);
                        }
                    }

                    // add relation
                    if (!_VarToStates.TryGetValue(varBlock, out var states))
                    {
                        states = new HashSet<StateBlock>(_StateToVar.Comparer);
                        _VarToStates[varBlock] = states;
                    }

                    // Add returns false for a state already in the set, so a repeated name changes
                    // nothing.
                    if (states.Add(stateBlock))
                    {
                        _StateToVar[stateBlock] = varBlock;
                        stateBlock.StateData.RelatedStateVariableBlock = varBlock;
                    }
                }
            }

            PendingVarToStatesByName.Clear();
            PendingStateToVarByName.Clear();
        }


        /// <summary>
        /// Writes one Relation element per variable, carrying its name and holding one State
        /// element per linked state. A variable with no states is never written, because it has no
        /// key.
        /// </summary>
        public void SaveToXml(XmlElement xmlElement, XmlPersistContext? context)
        {
            XmlElement statesMngrElement = xmlElement.OwnerDocument.CreateElement(XmlStatesRelationMngrTag);
            foreach (var kvp in _VarToStates)
            {
                var varName = kvp.Key.SData.Name;
                var relationElement = statesMngrElement.OwnerDocument.CreateElement(XmlRelationTag);
                relationElement.SetAttribute(XmlVarAttr, varName);

                foreach (var entry in kvp.Value)
                {
                    var stateName = entry?.SData?.Name;
                    var entryElem = relationElement.OwnerDocument.CreateElement(XmlStateTag);
                    entryElem.SetAttribute(XmlNameAttr, stateName);
                    relationElement.AppendChild(entryElem);
                }

                statesMngrElement.AppendChild(relationElement);
            }

            xmlElement.AppendChild(statesMngrElement);
        }
        public const string XmlStatesRelationMngrTag = "StatesRelationMngr";
        private const string XmlRelationTag = "Relation";
        private const string XmlVarAttr = "var";
        private const string XmlStateTag = "State";
        private const string XmlNameAttr = "name";

        /// <summary>
        /// Accepts either the StatesRelationMngr element itself or a parent, in which case its
        /// first child with that name is used. If none is found, everything is left empty. Existing
        /// object links are cleared as well, so SetRealRefs must run before relations are queried
        /// again. Relations or states with blank names are skipped.
        /// </summary>
        public void LoadFromXml(XmlElement xmlElement, XmlPersistContext? context)
        {
            if (xmlElement == null) throw new ArgumentNullException(nameof(xmlElement));

            _VarToStates.Clear();
            _StateToVar.Clear();
            PendingVarToStatesByName.Clear();
            PendingStateToVarByName.Clear();

            XmlElement statesMngr = null;

            if (xmlElement.Name == XmlStatesRelationMngrTag)
            {
                statesMngr = xmlElement;
            }
            else
            {
                foreach (XmlNode child in xmlElement.ChildNodes)
                {
                    if (child is XmlElement el && el.Name == XmlStatesRelationMngrTag)
                    {
                        statesMngr = el;
                        break;
                    }
                }
            }

            if (statesMngr == null)
                return;

            foreach (XmlNode relationNode in statesMngr.ChildNodes)
            {
                if (relationNode is not XmlElement relationEl) continue;
                if (relationEl.Name != XmlRelationTag) continue;

                string varName = relationEl.GetAttribute(XmlVarAttr);
                if (string.IsNullOrWhiteSpace(varName)) continue;

                if (!PendingVarToStatesByName.TryGetValue(varName, out var stateNames))
                {
                    stateNames = new List<string>();
                    PendingVarToStatesByName[varName] = stateNames;
                }

                foreach (XmlNode stateNode in relationEl.ChildNodes)
                {
                    if (stateNode is not XmlElement stateEl) continue;
                    if (stateEl.Name != XmlStateTag) continue;

                    string stateName = stateEl.GetAttribute(XmlNameAttr);
                    if (string.IsNullOrWhiteSpace(stateName)) continue;

                    if (!stateNames.Contains(stateName))
                        stateNames.Add(stateName);

                    // Overwrites any earlier variable for this state, so the last Relation that
                    // lists it wins.
                    PendingStateToVarByName[stateName] = varName;
                }
            }

            var sb = new StringBuilder();
            sb.AppendLine("[StatesRelationMngr.LoadFromXml] Loaded names:");
            if (PendingVarToStatesByName.Count == 0)
            {
                sb.AppendLine("  (no pending relations)");
                return;
            }

            foreach (var kv in PendingVarToStatesByName)
                sb.AppendLine($"  {kv.Key} -> [{string.Join(", ", kv.Value)}]");
        }
    }
}
