/*
 * Holds one axis's control scheme as a tree of hierarchical blocks hanging from a root subsystem,
 * and tracks which block's diagram is being shown. Blocks raise ItemCreated when something is
 * added to a diagram. The handler gives new hierarchical blocks their parent, root and axis, and
 * subscribes to their events so they are re-raised through the public Action properties. Mode
 * changes from DCModeManager for this axis start status polling in tune mode, or stop it and the
 * state animations. Queries and checks walk either AllDiagramMs or Root's descendants. LoadFromXml
 * swaps in a new Root, so it must re-wire every block itself.
 */
using SyvaZo.Services;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.StateMachine;
using DrawControl.DiagramSettings;
using DrawControl.Enums;
using DrawControl.Find.Models;
using DrawControl.Interfaces;
using DrawControl.Models.Diagrams;
using DrawControl.Utilities;
using DrawControl.Views.Diagrams;
using GeneralComms;
using GeneralServices;
using MindFusion.Diagramming.Wpf;
using QualaTix;
using PCSuiteControls;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using DrawControl.Modes.General;

namespace DrawControl.Blocks
{
    /// <summary>
    /// Listeners subscribe to the Action properties rather than to the blocks. All diagrams and
    /// blocks are reached through Root, and CurrentHItem marks the level being edited.
    /// </summary>
    public class DiagramsTree : INotifyPropertyChanged
    {
        #region Events properties

        /// <summary>
        /// Each Action is invoked with ?. when a block raises the matching event, so leaving one
        /// unset is harmless. The forwarding lambdas read the property at call time, so assigning a
        /// handler later still takes effect.
        /// </summary>
        public Action<Window, bool, string> BlockDialogClosedOrOpened { get; set; }
        public Action<string> OnInfo { get; set; }
        public Action<bool> IsPageHiddenChanged { get; set; }
        public Action<bool> InRootChanged { get; set; }
        public Action<IHierarchical> CurrentHItemChanged { get; set; }
        public Action HItemNameChanged { get; set; }
        public Action ShowOutputValsChanged { get; set; }
        /// <summary>
        /// Only subsystem blocks forward this one and the two after it; state-machine and normal
        /// blocks never raise them through this class.
        /// </summary>
        public Action<int, /*chart uniqe index */int /* Channel Config Code */> AddToFloatingChart { get; set; }
        public Action<int, /*window uniqe index */int /* Channel Config Code */> AddToFloatingGraphicStatus { get; set; }
        public Action<int /* Channel Config Code */> SetTrigger { get; set; }

        #endregion Events properties

        #region Properties

        /// <summary>
        /// The constructor replaces this initial value, and LoadFromXml replaces it again, so Root
        /// is never the instance created here once construction ends.
        /// </summary>
        public IHierarchical Root { get; private set; } = new Subsystem.SubsystemBlock();
        public string SchemeAxis { get; }
        /// <summary>
        /// A root diagram with exactly one node counts as empty; a count of zero or of two or more
        /// does not.
        /// </summary>
        public bool IsEmpty => Root.DiagramM.Nodes.Count == 1;


        public string IdleRunParam => Root.PropertiesBlock.IdleRunParam;
        public int IdleRunParamIdleValue => Root.PropertiesBlock.IdleRunParamVal;

        /// <summary>
        /// An empty scheme always reports DontUse, whatever the properties block holds.
        /// </summary>
        public UsageModes UsageMode
        {
            get
            {
                if (IsEmpty)
                {
                    return UsageModes.DontUse;
                }

                return Root.PropertiesBlock.UsageMode;
            }
        }

        public DisabledInputActions SeeDisabledInputAs => Root.PropertiesBlock.SeeDisabledInputAs;
        /// <summary>
        /// Root comes first, then every hierarchical descendant. The list is rebuilt on every
        /// access, so a loop that reads it repeatedly walks the tree each time.
        /// </summary>
        public List<BaseDiagramM> AllDiagramMs => Root.GetAllDescendantItemsOfType<IHierarchical>().Prepend(Root).Select(h => h.DiagramM).ToList();
        public List<BaseDiagramV> AllDiagramVs => Root.GetAllDescendantItemsOfType<IHierarchical>().Prepend(Root).Select(h => h.DiagramV).ToList();

        /// <summary>
        /// The setter raises PropertyChanged even when the value is the same, unlike IsInRoot
        /// below, which fires only on a real change.
        /// </summary>
        public IHierarchical CurrentHItem
        {
            get { return _CurrentHItem; }
            set
            {
                _CurrentHItem = value;
                OnPropertyChanged(nameof(CurrentHItem));
            }
        }

        public bool IsInRoot
        {
            get { return _IsInRoot; }
            set
            {
                if (_IsInRoot == value)
                {
                    return;
                }
                _IsInRoot = value;
                InRootChanged?.Invoke(_IsInRoot);
            }
        }

        /// <summary>
        /// A single handler serves the whole lifetime of the tree: Connect is called on entering
        /// tune mode and Disconnect on any other mode.
        /// </summary>
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private IHierarchical _CurrentHItem;
        private bool _IsInRoot;

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Root is not created through ItemCreated, so its hierarchical and subsystem events are
        /// wired here by hand. Root.Root is set before SetCurrentHItem, so the root is complete
        /// before listeners are told about it.
        /// </summary>
        public DiagramsTree(string schemeAxis)
        {
            SchemeAxis = schemeAxis;
            Root = CreateRoot(schemeAxis);
            Root.Root = Root;
            SetCurrentHItem(Root);

            SetHierarchicalItemEvents(Root);
            SetSubsystemBlockEvents(Root as Subsystem.SubsystemBlock);

            var dcMM = DCModeManager.Instance;
            dcMM.DCModeChanged += OnDCModeChanged;
        }

        #endregion Constructor

        #region Functions

        /// <summary>
        /// The root subsystem has no parent block, and its diagram is given the axis name. A fresh
        /// StructureData named "Root" is used each time.
        /// </summary>
        private IHierarchical CreateRoot(string schemeAxis)
        {
            var data = new StructureData()
            {
                Type = "Subsystem",
                Name = "Root",
            };
            return new Subsystem.SubsystemBlock(null, data, schemeAxis, true);
        }

        /// <summary>
        /// DCModeManager is a singleton shared by every axis, so events for other axes are ignored.
        /// In tune mode each status block in every diagram gives one command set, and all of them
        /// go to the handler in one Connect call. Any other mode disconnects and stops the state
        /// pulse animations.
        /// </summary>
        private void OnDCModeChanged(DCModes newMode, string schemeAxis)
        {
            if (schemeAxis != SchemeAxis)
            {
                return;
            }

            if (newMode == DCModes.Tune)
            {
                var statusBlocks = GetAllStatusBlocks();
                var statusCommandsList = new List<MsgToControlArgs>();
                foreach (var statusBlock in statusBlocks)
                {
                    statusCommandsList.Add(statusBlock.GetStatusCommands());
                }
                _StatusHandler.Connect(SchemeAxis, statusCommandsList);
            }
            else
            {
                _StatusHandler.Disconnect(true);
                StopStateMachinesAnimation();
            }
        }

        private void StopStateMachinesAnimation()
        {
            foreach (var sm in this.GetAllBlocksOfType<StateBlock>())
            {
                BlockPulseAnimator.Stop(sm);
            }
        }

        /// <summary>
        /// Every hierarchical item is wired first. The type checks after it form an else-if chain,
        /// so a subsystem also gets subsystem wiring but never state-machine or normal-block
        /// handling.
        /// </summary>
        private void OnDiagramItemCreated(DiagramItem item, BaseDiagramM diagramM)
        {
            if (item is IHierarchical hItem)
            {
                OnHierarchicalItemCreated(hItem, diagramM);
            }

            if (item is Subsystem.SubsystemBlock subsystem)
            {
                OnSubsystemBlockCreated(subsystem, diagramM);
            }

            else if (item is StateMachineBlock stateMachine)
            {
                OnStateMachineBlockCreated(stateMachine);
            }

            else if (item is NormalBlock normalBlock)
            {
                OnNormalBlockCreated(normalBlock);
            }
        }

        #region Hierarchical Items Functions

        /// <summary>
        /// The parent is set only when the item was created in the diagram now being shown. An item
        /// created in any other diagram keeps whatever ParentH it already had.
        /// </summary>
        private void OnHierarchicalItemCreated(IHierarchical hItem, BaseDiagramM diagramM)
        {
            SetHierarchicalItemEvents(hItem);
            hItem.SchemeAxis = SchemeAxis;

            // Reference comparison of diagram models; CurrentHItem must already be set, which the
            // constructor ensures.
            if (CurrentHItem.DiagramM == diagramM)
            {
                hItem.ParentH = CurrentHItem;
            }

            hItem.Root = Root;
        }

        private void OnSubsystemBlockCreated(Subsystem.SubsystemBlock subsystem, BaseDiagramM diagramM)
        {
            SetSubsystemBlockEvents(subsystem);
        }

        private void OnStateMachineBlockCreated(StateMachineBlock stateMachine)
        {
            SetStateMachineBlocksEvents(stateMachine);
        }

        /// <summary>
        /// Each call adds new subscriptions, so wiring the same item twice makes every forwarded
        /// event fire twice.
        /// </summary>
        private void SetHierarchicalItemEvents(IHierarchical hItem)
        {
            hItem.ItemCreated += OnDiagramItemCreated;
            hItem.BlockDialogClosedOrOpened += (window, isClosing, schemeAxis) =>
            {
                BlockDialogClosedOrOpened?.Invoke(window, isClosing, schemeAxis);
            };
            hItem.IsPageHiddenChanged += (pageHidden) =>
            {
                IsPageHiddenChanged?.Invoke(pageHidden);
            };

            hItem.OnInfo += (infoMsg) =>
            {
                OnInfo?.Invoke(infoMsg);
            };

            hItem.BlockDoubleClicked += OnBlockDoubleClicked;

            hItem.SData.NameChanged += () =>
            {
                HItemNameChanged?.Invoke();
            };
        }

        /// <summary>
        /// Any recorded action in a subsystem's diagram marks the global data as changed;
        /// subsystems are the only blocks whose diagrams are watched this way.
        /// </summary>
        private void SetSubsystemBlockEvents(Subsystem.SubsystemBlock subsystem)
        {
            subsystem.DiagramM.ActionRecorded += (s, e) =>
            {
                DCModeManager.Instance.DataChanged = true;
            };
            subsystem.ShowOutputValuesChanged += () =>
            {
                ShowOutputValsChanged?.Invoke();
            };
            subsystem.AddToFloatingChart += (chartIdx, ccc) =>
            {
                AddToFloatingChart?.Invoke(chartIdx, ccc);
            };
            subsystem.AddToFloatingGraphicStatus += (wndIdx, ccc) =>
            {
                AddToFloatingGraphicStatus?.Invoke(wndIdx, ccc);
            };
            subsystem.SetTrigger += (ccc) =>
            {
                SetTrigger?.Invoke(ccc);
            };
        }

        private void SetStateMachineBlocksEvents(StateMachineBlock stateMachine)
        {
            stateMachine.ShowOutputValuesChanged += () =>
            {
                ShowOutputValsChanged?.Invoke();
            };
        }

        /// <summary>
        /// Double-clicking a hierarchical block navigates into it. Other blocks are ignored.
        /// </summary>
        private void OnBlockDoubleClicked(BaseBlock block)
        {
            if (block is IHierarchical hBlock)
            {
                SetCurrentHItem(hBlock);
            }
        }

        /// <summary>
        /// A new signals block takes the lowest number in the parameter's allowed range that no
        /// other signals block uses. With min 1, max 3 and others using 1 and 2, it gets 3. If
        /// every number is taken, the value stays as it is. While a file is being read, numbering
        /// is skipped so that loaded values are kept.
        /// </summary>
        private void OnNormalBlockCreated(NormalBlock block)
        {
            if (block.IsSignalsBlock)
            {
                if (DCControl.IsReadingFile)
                {
                    return;
                }

                var toSignalsBlocks = GetAllToSignalsBlocks();
                var minSignals = (int) BlocksDB.Instance.Blocks["ToSignals"].Params.First().Value.MinValue;
                var maxSignals = (int) BlocksDB.Instance.Blocks["ToSignals"].Params.First().Value.MaxValue;
                for (int i = minSignals; i <= maxSignals; i++)
                {
                    // The new block is already in the diagram, so it is excluded, or it would
                    // clash with its own current value.
                    if (!toSignalsBlocks.Any((signalBlock) => (int) signalBlock.AData.ParamsData.Parameters[0].Value == i && signalBlock != block))
                    {
                        block.AData.ParamsData.Parameters[0].Value = i;
                        block.HandleSignalsBlockText();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here: CurrentHItem and IsInRoot are updated before CurrentHItemChanged
        /// fires, so listeners see a consistent state. The diagram is then refreshed, and user
        /// settings are reloaded from the manager on every navigation.
        /// </summary>
        public void SetCurrentHItem(IHierarchical hBlock)
        {
            CurrentHItem = hBlock;
            IsInRoot = hBlock == Root;
            CurrentHItemChanged?.Invoke(hBlock);
            CurrentHItem.DiagramM.RefreshDiagram();

            CurrentHItem.DiagramM.SetUserSettings(DiagramSettingsManager.Instance.LoadSettings());
        }

        #endregion Hierarchical Items Functions

        #region Static State-machine Functions

        /// <summary>
        /// Globals are mapped before functions; the two go into separate dictionaries of the
        /// container.
        /// </summary>
        public SM_SchemeNameMappingContainer GetStateMachinesMappingData()
        {
            SM_SchemeNameMappingContainer res = new SM_SchemeNameMappingContainer();
            AddGlobalsMappings(res);
            AddFunctionsMappings(res);
            return res;
        }

        /// <summary>
        /// Only globals blocks whose parent is a state machine count. Each variable maps to axis +
        /// "B" + machine ID + "_" + name: axis "X", ID 7 and variable "cnt" give "XB7_cnt". The
        /// indexer assignment means a name declared in several machines keeps the mapping of the
        /// last one found.
        /// </summary>
        private void AddGlobalsMappings(SM_SchemeNameMappingContainer res)
        {
            foreach ((IHierarchical parent, GlobalsBlock gb) in this.GetAllBlocksOfTypeWithParent<GlobalsBlock>())
            {
                if (gb is GlobalsBlock globalsBlock && parent is StateMachineBlock stateMachineBlock)
                {
                    var axisBid = $"{this.SchemeAxis}B{stateMachineBlock.AData.ID}_";
                    foreach (string varName in CDeclNameExtractorTs.GetVariableNames(globalsBlock.GlobalsCode))
                    {
                        res.GlobalsNameToExtName[varName] = axisBid + varName;
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme as the globals, applied to function names from function blocks inside state
        /// machines; for a name repeated across machines, the last one wins.
        /// </summary>
        private void AddFunctionsMappings(SM_SchemeNameMappingContainer res)
        {
            foreach ((IHierarchical parent, FunctionBlock fb) in this.GetAllBlocksOfTypeWithParent<FunctionBlock>())
            {
                if (fb is FunctionBlock functionBlock && parent is StateMachineBlock stateMachineBlock)
                {
                    var axisBid = $"{this.SchemeAxis}B{stateMachineBlock.AData.ID}_";
                    foreach (string funcName in CDeclNameExtractorTs.GetFunctionNames(functionBlock.FunctionCode))
                    {
                        res.FunctionNameToExtName[funcName] = axisBid + funcName;
                    }
                }
            }
        }

        /// <summary>
        /// Duplicate headers across includes blocks are removed through a HashSet, so the order of
        /// the returned list is not guaranteed.
        /// </summary>
        public List<string> GetAllIncludesBlocksHeaders()
        {
            List<string> headers = new List<string>();
            this.GetAllBlocksOfType<IncludesBlock>().ForEach((ib) =>
            {
                headers.AddRange(ib.HeaderFiles);
            });

            return new HashSet<string>(headers).ToList();
        }

        #endregion Static State-machine Functions

        /// <summary>
        /// Only blocks that support output display are included. Ports are numbered from 1 to
        /// ActualOutputPortsNum, so a block with zero output ports gets no entry at all.
        /// </summary>
        public Dictionary<NormalBlock, List<string>> GetAllOutVarNames()
        {
            Dictionary<NormalBlock, List<string>> blockToOutputVal = new Dictionary<NormalBlock, List<string>>();
            int axisIdx = SchemeAxis.ToAxisIdx();
            var blocksWithOutput = this.GetAllBlocksOfType<NormalBlock>()
                                                        .Where(nb => nb.SData.SupportOutputValuesDisplay)
                                                        .ToList();
            foreach (var nb in blocksWithOutput)
            {
                var outputPorts = nb.SData.ActualOutputPortsNum;

                //port index is 1 based and not 0 based
                var blockId = nb.AData.ID;
                for (int i = 1; i <= outputPorts; i++)
                {
                    var outVarName = Common.OutVar(axisIdx, blockId, i);
                    if (blockToOutputVal.ContainsKey(nb))
                    {
                        blockToOutputVal[nb].Add(outVarName);
                    }
                    else
                    {
                        blockToOutputVal.Add(nb, new List<string> { outVarName });
                    }
                }
            }

            return blockToOutputVal;
        }

        /// <summary>
        /// Maps each port block to its connected variable name and the hierarchical block that
        /// contains it. Dictionary.Add throws if the same port block is returned twice.
        /// </summary>
        public Dictionary<BasePortBlock, Tuple<string, IHierarchical>> GetAllPortsVarNames()
        {
            Dictionary<BasePortBlock, Tuple<string, IHierarchical>> res = new Dictionary<BasePortBlock, Tuple<string, IHierarchical>>();

            var allPortBlocks = this.GetAllBlocksOfTypeWithParent<BasePortBlock>();
            foreach ((IHierarchical parent, BasePortBlock pb) in allPortBlocks)
            {
                res.Add(pb, new Tuple<string, IHierarchical>(pb.ConnectedBlockVarName, parent));
            }

            return res;
        }

        /// <summary>
        /// Walks ParentH up from the current block until null, inserting each at the front, so the
        /// list runs from the root down. Current at Root→A→B gives [Root, A, B].
        /// </summary>
        public List<IHierarchical> GetRoadFromRoot()
        {
            List<IHierarchical> list = new List<IHierarchical>();
            for (IHierarchical hI = CurrentHItem; hI != null; hI = hI.ParentH)
            {
                list.Insert(0, hI);
            }

            return list;
        }

        /// <summary>
        /// Searches each diagram separately via AllDiagramMs, including the root diagram.
        /// </summary>
        private List<NormalBlock> GetAllStatusBlocks()
        {
            return AllDiagramMs.SelectMany((d) => d.GetFilteredBlocksOfType<NormalBlock>(b => b.IsBlockWithStatus)).ToList();
        }

        private List<NormalBlock> GetAllToSignalsBlocks()
        {
            return AllDiagramMs.SelectMany((d) => d.GetFilteredBlocksOfType<NormalBlock>(b => b.IsSignalsBlock)).ToList();
        }

        public void SetUserSettings(DiagramSettingsContainer settings)
        {
            AllDiagramMs.ForEach((diagram) =>
            {
                diagram.SetUserSettings(settings);
            });
        }

        public void ChangeDiagramsBackground(Brush brush)
        {
            AllDiagramMs.ForEach((diagram) =>
            {
                diagram.Background = brush;
            });
        }

        /// <summary>
        /// State-machine diagrams stay in Selection for every behavior except Handler; all other
        /// diagrams take the requested behavior.
        /// </summary>
        public void ChangeDiagramsBehavior(Behavior behavior)
        {
            foreach (BaseDiagramV diagram in AllDiagramVs)
            {
                if (diagram is StateMachineDiagramV && behavior != Behavior.Handler)
                {
                    diagram.Behavior = Behavior.Selection;
                    continue;
                }
                diagram.Behavior = behavior;
            }
        }

        /// <summary>
        /// True only if the block in the search result still exists somewhere in the tree, for
        /// example when it has not been deleted since the search.
        /// </summary>
        public bool ValidateSearchResult(FindResultM resultM)
        {
            foreach ((_, NormalBlock nb) in this.GetAllBlocksOfTypeWithParent<NormalBlock>())
            {
                if (nb == resultM.Block)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects per diagram, which pairs each block with its hierarchical owner.
        /// GetAllBlocksOfType below walks Root's descendants instead and gives no parent.
        /// </summary>
        public List<Tuple<IHierarchical, T>> GetAllBlocksOfTypeWithParent<T>() where T : DiagramNode
        {
            return AllDiagramMs.SelectMany(d => d.GetAllBlocksOfTypeWithParent<T>()).ToList();
        }

        public List<T> GetAllBlocksOfType<T>() where T : DiagramNode
        {
            return Root.GetAllDescendantItemsOfType<T>().ToList();
        }

        public List<T> GetAllDiagramItemsOfType<T>()
        {
            return Root.GetAllDescendantItemsOfType<T>().ToList();
        }

        public List<T> GetAllShowOutputBlocksOfType<T>() where T : BaseBlock
        {
            return this.GetAllBlocksOfType<T>().Where((nb) => nb.SData.ShowOutputValues).ToList();
        }

        public void ClearAllDiagramsSelection()
        {
            AllDiagramMs.ForEach((diagram) => diagram.Selection.Clear());
        }

        /// <summary>
        /// The order is keyed by block ID; blocks whose ID is missing keep whatever label they
        /// already had.
        /// </summary>
        public void ShowExecutionOrder(Dictionary<int, int> order)
        {
            var actionDataBlocks = Root.GetAllDescendantItemsOfType<IActionDataHolder>().ToList();
            foreach (var bEbBlock in actionDataBlocks)
            {
                int bEbBlockNum = bEbBlock.AData.ID;
                if (order.ContainsKey(bEbBlockNum))
                {
                    bEbBlock.SetExecutionOrderLabel(order[bEbBlockNum]);
                }
            }
        }

        /// <summary>
        /// Runs synchronously on the application dispatcher, so it can be called from a worker
        /// thread; ShowExecutionOrder does not marshal this way.
        /// </summary>
        public void HideExecutionOrder()
        {
            void SeeExecutionOrder()
            {
                var actionDataBlocks = Root.GetAllDescendantItemsOfType<IActionDataHolder>().ToList();
                foreach (var bEbBlock in actionDataBlocks)
                {
                    bEbBlock.HideExecutionOrderLabel();
                }
            }

            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)SeeExecutionOrder);
        }

        public List<string> GetStateVarsInitCode()
        {
            return this.GetAllBlocksOfType<StateMachineBlock>()
                                    .SelectMany(smb => smb.GetStateVarsInitCode()).ToList();
        }

        /// <summary>
        /// Each state machine's globals code is added as its own line, in the order in which Root's
        /// descendants are returned.
        /// </summary>
        public string GetAllStateMachineGlobalsCode()
        {
            StringBuilder sb = new StringBuilder();
            this.GetAllBlocksOfType<StateMachineBlock>().ForEach((smb => sb.AppendLine(smb.GetGlobalsBlocksCode())));
            return sb.ToString();
        }

        public string GetAllStateMachineStateVarsPrevDeclCode()
        {
            StringBuilder sb = new StringBuilder();
            this.GetAllBlocksOfType<StateMachineBlock>().ForEach((smb => sb.AppendLine(smb.GetStateVarPrevDeclarationsCode())));
            return sb.ToString();
        }

        /// <summary>
        /// The joined function code of all machines goes through the extractor, which adds the
        /// generated declarations, and a trailing newline is appended.
        /// </summary>
        public string GetAllStateMachineFunctionsCode()
        {
            StringBuilder sb = new StringBuilder();
            this.GetAllBlocksOfType<StateMachineBlock>().ForEach((smb => sb.AppendLine(smb.GetFunctionsCode())));
            return CDeclNameExtractorTs.GetFunctionsWithGeneratedDeclarations(sb.ToString()) + Environment.NewLine;
        }

        /// <summary>
        /// Stops at the first diagram that reports a message and throws it as an exception; later
        /// diagrams are not checked.
        /// </summary>
        public void CheckForItemWithInvalidID()
        {
            foreach (var diagramM in AllDiagramMs)
            {
                string var = diagramM.CheckForItemWithInvalidID();
                if (!String.IsNullOrEmpty(var))
                {
                    throw new Exception(var);
                }
            }
        }

        public void CheckForBlockWithUnconnectedOutput()
        {
            foreach (var diagramM in AllDiagramMs)
            {
                string var = diagramM.CheckForBlockWithUnconnectedOutput();
                if (!String.IsNullOrEmpty(var))
                {
                    throw new Exception(var);
                }
            }
        }

        public void RefreshControllerBlocksText()
        {
            this.GetAllBlocksOfType<NormalBlock>().Where(nb => nb.IsControllerBlock).ToList().
                ForEach(cb => cb.HandleControllerBlockText());
        }

        /// <summary>
        /// Root is not among its own descendants here, so its input ports are not checked. Each
        /// hierarchical block must have every input connected, and each state machine must pass
        /// IsValid. Every item also has its port blocks checked, and the first failure is thrown.
        /// </summary>
        public void CheckHierarchicalItems()
        {
            foreach (var item in this.Root.GetAllDescendantItemsOfType<IHierarchical>().ToList())
            {
                if (item is HierarchicalBlock hBlock)
                {
                    if (!hBlock.AreAllInputPortsConnected())
                    {
                        throw new Exception(Local.Format(Local.DesignMain_SubsystemHasUnresolvedInput, item.SData.Name));
                    }

                    if (hBlock is StateMachineBlock stateMachineBlock)
                    {
                        var stateMachineRes = stateMachineBlock.IsValid();
                        if (!string.IsNullOrEmpty(stateMachineRes))
                        {
                            throw new Exception(stateMachineRes);
                        }
                    }
                }

                var diagerRes = item.CheckIfAllPortBlocksConnected();
                if (!string.IsNullOrEmpty(diagerRes))
                {
                    throw new Exception(diagerRes);
                }
            }
        }

        /// <summary>
        /// Each to-controller block's first parameter holds a CAN description, which is parsed into
        /// code, text and index; the ref variables are reused from block to block. Blocks whose
        /// code is unknown, or all blocks when Messages is null, are skipped. A command flagged
        /// ParamWithFunc throws.
        /// </summary>
        public void CheckToControllerBlocksParameter()
        {
            var toControllerBlocks = Root.GetAllDescendantItemsOfType<BaseBlock>().Where(nb => nb.IsToController).ToList();
            var controllerMessages = DCModeManager.Instance.Messages;
            int canCode = 0;
            string canText = null;
            int canIndex = 0;
            foreach (var toControllerBlock in toControllerBlocks)
            {
                int canDescription = (int)((IActionDataHolder)toControllerBlock).AData.ParamsData.Parameters[0].Value;
                CanDescriptionBuilder.ParseCanDescription(canDescription, out canCode, out canText, out canIndex);
                if (controllerMessages?.CanCodeToData != null && controllerMessages.CanCodeToData.ContainsKey(canCode))
                {
                    var command = controllerMessages.CanCodeToData[canCode];
                    var parameter = CanDescriptionBuilder.GetParameterFromCanDescription(canDescription, controllerMessages);
                    if (command.ParamWithFunc)
                    {
                        throw new Exception(Local.Format(Local.DCControl_ToControllerFunctionKeywordNotAllowed, parameter));
                    }
                }
            }
        }

        /// <summary>
        /// The scheme is written under a child element named "Scheme_" + SchemeAxis, so several
        /// axes can share one parent element.
        /// </summary>
        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            XmlElement schemeElement = xmlElement.OwnerDocument.CreateElement("Scheme_" + SchemeAxis);
            Root.Save(schemeElement, context);
            xmlElement.AppendChild(schemeElement);
        }

        /// <summary>
        /// The context is built on the old root's diagram before Root is replaced. The new tree is
        /// built directly from XML, not through ItemCreated, so every hierarchical block is wired
        /// and given the new Root here. An unsupported background mode only shows a dialog; loading
        /// goes on.
        /// </summary>
        public void LoadFromXml(XmlElement xmlElement)
        {
            XmlPersistContext context = new XmlPersistContext(Root.DiagramM as Diagram, xmlElement.OwnerDocument, 1);
            Root = new Subsystem.SubsystemBlock(xmlElement, context);
            Root.IsRoot = true;
            Root.PropertiesBlock.SetTextInside();
            Root.PropertiesBlock.CheckIfIdleRunParamIsValid();

            if (Root.PropertiesBlock.UsageMode == UsageModes.Background && DCModeManager.Instance.Messages != null && !DCModeManager.Instance.Messages.Contains("DrawRunBack"))
            {
                string message = Local.Format(Local.DCControl_BackgroundModeNotSupported, SchemeAxis, "DrawRunBack",
                    Environment.NewLine, VersionProvider.CompanyStr);
                ModalDialogHandler.Instance.Force(DCControl.ToolNameL, message, EDialogTheme.Information);
            }

            var allBlocks = Root.GetAllDescendantItemsOfType<IHierarchical>().ToList();
            allBlocks.Insert(0, Root);
            foreach (IHierarchical hBlock in allBlocks)
            {
                SetHierarchicalItemEvents(hBlock);
                if (hBlock is Subsystem.SubsystemBlock subsystem)
                {
                    SetSubsystemBlockEvents(subsystem);
                }
                else if (hBlock is StateMachineBlock stateMachine)
                {
                    SetStateMachineBlocksEvents(stateMachine);
                }

                hBlock.Root = Root;
            }

            // SetCurrentHItem already sets IsInRoot to true, so the assignment after it never
            // raises InRootChanged a second time.
            SetCurrentHItem(Root);
            IsInRoot = true;

            // These refreshes run last, once every block has its Root and events, so that values
            // derived from parents reach the whole loaded tree.
            Root.RefreshChildsDownSamplingProperties();
            Root.RefreshChildsImpliedEnableState();
        }

        #endregion Functions

        #region INotifyPropertyChanged interface

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the caller's name, but CurrentHItem passes its name
        /// explicitly.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged interface
    }
}
