/*
 * Holds the per-state data of a state block and its XML form. StateBlockData keeps the state's
 * value, text, initial flag and linked state-variable block, and it marks the diagram changed
 * whenever one of these really changes. It also owns three StateBlockCodeContainer slots, each
 * pairing a code snippet with flags that say whether it runs on entry, during or on exit. The
 * slots are saved as repeated CodeContainer elements and matched back to Code1, Code2 and Code3
 * purely by their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;

using DrawControl.Blocks.Ports.Blocks;

using MindFusion.Diagramming.Wpf;
using DrawControl.Modes.General;

namespace DrawControl.Blocks
{
    /// <summary>
    /// Flags default to false and Code to an empty string; a null XML element leaves exactly these
    /// values.
    /// </summary>
    public class StateBlockCodeContainer
    {
        public bool OnEntry { get; set; }
        public bool OnDuring { get; set; }
        public bool OnExit { get; set; }
        public string Code { get; set; } = "";

        public StateBlockCodeContainer()
        {
        }
        /// <summary>
        /// Copies all four values, so the new container holds its own state.
        /// </summary>
        public StateBlockCodeContainer(StateBlockCodeContainer other)
        {
            this.OnEntry = other.OnEntry;
            this.OnDuring = other.OnDuring;
            this.OnExit = other.OnExit;
            this.Code = other.Code;
        }


        /// <summary>
        /// Overwrites every field from the edit model, taking Code from its Expression.
        /// </summary>
        public void SetData(BlockDialogWindows.SpecialAreas.StateBlockEditCodeModel model)
        {
            OnEntry = model.OnEntry;
            OnDuring = model.OnDuring;
            OnExit = model.OnExit;
            Code = model.Expression;
        }


        public const string XmlCodeContainerTag = "CodeContainer"; // used in StateBlockData

        private const string XmlOnEntryTag = "OnEntry";
        private const string XmlOnDuringTag = "OnDuring";
        private const string XmlOnExitTag = "OnExit";
        private const string XmlCodeTag = "Code";

        /// <summary>
        /// A null element keeps the defaults, so StateBlockData can pass a missing slot straight
        /// in.
        /// </summary>
        public StateBlockCodeContainer(XmlElement xmlElement)
        {
            if (xmlElement == null) return;

            LoadFromXml(xmlElement);
        }

        public virtual void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            var rootElement = xmlElement.OwnerDocument.CreateElement(XmlCodeContainerTag);

            context.WriteBool(OnEntry, XmlOnEntryTag, rootElement);
            context.WriteBool(OnDuring, XmlOnDuringTag, rootElement);
            context.WriteBool(OnExit, XmlOnExitTag, rootElement);
            context.WriteString(Code, XmlCodeTag, rootElement);

            xmlElement.AppendChild(rootElement);
        }

        /// <summary>
        /// A missing tag keeps its default, and unknown tags are ignored. A flag whose text
        /// bool.TryParse cannot read as true or false throws.
        /// </summary>
        private void LoadFromXml(XmlElement xmlElement)
        {
            foreach (var item in xmlElement.ChildNodes)
            {
                if (item is XmlElement node)
                {
                    switch (node.Name)
                    {
                        case XmlOnEntryTag:
                            if (bool.TryParse(node.InnerText, out var onEntry) == false) throw new Exception("Error reading OnEntry");
                            this.OnEntry = onEntry;
                            break;
                        case XmlOnDuringTag:
                            if (bool.TryParse(node.InnerText, out var onDuring) == false) throw new Exception("Error reading OnDuring");
                            this.OnDuring = onDuring;
                            break;
                        case XmlOnExitTag:
                            if (bool.TryParse(node.InnerText, out var onExit) == false) throw new Exception("Error reading OnExit");
                            this.OnExit = onExit;
                            break;
                        case XmlCodeTag:
                            this.Code = node.InnerText;
                            break;
                    }
                }
            }
        }
    }


    public class StateBlockData
    {
        /// <summary>
        /// Raised by the RelatedStateVariableBlock setter before DataChanged is set; the copy
        /// constructor does not carry it over.
        /// </summary>
        public Action RelatedStateVariableChanged { get; set; }
        private int _StateValue;
        public int StateValue
        {
            get => _StateValue;
            set
            {
                // Reassigning the same value returns early, so it does not mark the diagram
                // changed; the other setters follow the same rule.
                if (_StateValue == value)
                {
                    return;
                }

                _StateValue = value;
                DCModeManager.Instance.DataChanged = true;
            }
        }
        public string StateText { get => _StateText; set
            {
                if (_StateText == value)
                {
                    return;
                }

                _StateText = value;
                DCModeManager.Instance.DataChanged = true;
            } }
        private bool _IsInitialState;
        public bool IsInitialState
        {
            get => _IsInitialState;
            set
            {
                if (_IsInitialState == value)
                {
                    return;
                }

                _IsInitialState = value;
                DCModeManager.Instance.DataChanged = true;
            }
        }


        private StateVariablePortBlock _RelatedStateVariableBlock;
        public StateVariablePortBlock RelatedStateVariableBlock
        {
            get => _RelatedStateVariableBlock;
            set
            {
                if (_RelatedStateVariableBlock == value)
                {
                    return;
                }

                // The event fires only when the assigned block differs from the current one.
                _RelatedStateVariableBlock = value;
                RelatedStateVariableChanged?.Invoke();
                DCModeManager.Instance.DataChanged = true;
            }
        }


        public StateBlockCodeContainer Code1 { get; set; } = new StateBlockCodeContainer();
        public StateBlockCodeContainer Code2 { get; set; } = new StateBlockCodeContainer();
        public StateBlockCodeContainer Code3 { get; set; } = new StateBlockCodeContainer();
        /// <summary>
        /// Field initialisers run before any constructor body, so StateText starts as an empty
        /// string even though the field is declared down here.
        /// </summary>
        private string _StateText = "";

        public StateBlockData()
        {
        }
        /// <summary>
        /// Assigns through the setters, so copying non-default values sets DataChanged. The code
        /// slots are deep-copied, while the related state-variable block is shared with the source.
        /// </summary>
        public StateBlockData(StateBlockData other)
        {
            StateValue = other.StateValue;
            StateText = other.StateText;
            IsInitialState = other.IsInitialState;
            Code1 = new StateBlockCodeContainer(other.Code1);
            Code2 = new StateBlockCodeContainer(other.Code2);
            Code3 = new StateBlockCodeContainer(other.Code3);
            RelatedStateVariableBlock = other.RelatedStateVariableBlock;
        }

        private const string XmlStateValueTag = "StateValue";
        private const string XmlStateTextTag = "StateText";
        private const string XmlIsInitialStateTag = "IsInitialState";

        public StateBlockData(XmlElement xmlElement, XmlPersistContext context)
        {
            LoadFromXml(xmlElement, context);
        }

        /// <summary>
        /// Writes the state fields straight into the given element, then one CodeContainer element
        /// for each non-null slot, in slot order. Because loading maps slots by position, a null
        /// Code1 would make Code2's element load back as Code1.
        /// </summary>
        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            context.WriteInt(StateValue, XmlStateValueTag, xmlElement);
            context.WriteString(StateText, XmlStateTextTag, xmlElement);
            context.WriteBool(IsInitialState, XmlIsInitialStateTag, xmlElement);

            Code1?.SaveToXml(xmlElement, context);
            Code2?.SaveToXml(xmlElement, context);
            Code3?.SaveToXml(xmlElement, context);
        }

        public void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            // Assigns through the setters, so loading values that differ from the current ones
            // marks the data changed.
            StateValue = context.ReadInt(XmlStateValueTag, xmlElement);
            StateText = context.ReadString(XmlStateTextTag, xmlElement);
            IsInitialState = context.ReadBool(XmlIsInitialStateTag, xmlElement);

            // Collects CodeContainer children in document order and fills Code1 to Code3 from the
            // first three. ElementAtOrDefault gives null for missing elements, so those slots get
            // default containers; extra elements are ignored.
            List<XmlElement> codeElements = new List<XmlElement>(3);
            foreach (var item in xmlElement.ChildNodes)
            {
                if (item is XmlElement node && node.LocalName == StateBlockCodeContainer.XmlCodeContainerTag)
                {
                    codeElements.Add(node);
                }
            }
            var code1Element = codeElements.ElementAtOrDefault(0);
            var code2Element = codeElements.ElementAtOrDefault(1);
            var code3Element = codeElements.ElementAtOrDefault(2);

            Code1 = new StateBlockCodeContainer(code1Element);
            Code2 = new StateBlockCodeContainer(code2Element);
            Code3 = new StateBlockCodeContainer(code3Element);
        }
    }
}
