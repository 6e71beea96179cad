/*
 * Holds one diagram tree per controller axis, twelve in all, and is the one place the view talks
 * to. Each tree's events are passed on through this model's Action properties. Broad operations
 * such as settings, background, behaviour, controller text and execution order are sent to every
 * tree. SchemeAxis picks the current tree and also forces state-machine link drawing in it. Edit
 * and tune modes change background colour, drawing behaviour and the output status display.
 * State-machine code is gathered into per-axis lists for generation, and saving and loading go
 * through one versioned XML root; loading backs up the shared ID, To/From and watch-window
 * managers first and restores them if anything throws.
 */
namespace DrawControl.Models
{
    using SyvaZo.Services;
    using System;

    using System.Collections.Generic;
    using System.ComponentModel;
    using DrawControl.Blocks;
    using DrawControl.Blocks.StateMachine;
    using DrawControl.DiagramSettings;
    using DrawControl.Links;
    using DrawControl.Models.Diagrams;
    using DrawControl.Utilities;
    using DrawControl.Watch;
    using MindFusion.Diagramming;
    using MindFusion.Diagramming.Wpf;
    using DrawControl.Interfaces;
    using System.Xml;
    using DrawControl.Enums;
    using QualaTix;
    using System.IO;
    using System.Windows.Media;
    using System.Windows;
    using DrawControl.Modes.General;
    using DrawControl.Services;

    public class DCDiagramControlM : INotifyPropertyChanged
    {
        private string _SchemeAxis;
        private DiagramsTree _CurrentDiagramTree;
        private bool _IsConnected;
        /// <summary>
        /// These actions are fed by every tree through SubscribeToDiagramTreeEvents. The lambdas
        /// read these properties only when an event fires, so a handler may be assigned after the
        /// trees exist, and a null action is skipped.
        /// </summary>
        public Action<Window, bool, string> BlockDialogClosedOrOpened { get; set; }
        public Action<string> OnInfo { get; set; }
        public Action<bool> IsPageHiddenChanged { get; set; }
        public Action<bool> InRootChanged { get; set; }
        public Action<IHierarchical> CurrentHItemChanged { get; set; }
        public Action SubsystemBlockNameChanged { get; set; }
        public Action<int, int> AddToFloatingChart { get; set; }
        public Action<int, int> AddToFloatingGraphicStatus { get; set; }
        public Action<int> SetTrigger { get; set; }

        /// <summary>
        /// The setter stores the string, then SetSchemeAxis indexes DiagramsTrees directly, so the
        /// axis must map to an index from 0 to 11.
        /// </summary>
        public string SchemeAxis
        {
            get
            {
                return _SchemeAxis;
            }

            set
            {
                _SchemeAxis = value;
                SetSchemeAxis(value);
                OnPropertyChanged(nameof(SchemeAxis));
            }
        }

        public DiagramsTree CurrentDiagramTree
        {
            get
            {
                return _CurrentDiagramTree;
            }
            set
            {
                _CurrentDiagramTree = value;
                OnPropertyChanged(nameof(CurrentDiagramTree));
            }
        }

        public bool IsConnected
        {
            get
            {
                return _IsConnected;
            }
            set
            {
                _IsConnected = value;
                OnPropertyChanged(nameof(IsConnected));
            }
        }

        public bool IsToolEnable
        {
            get
            {
                return _IsToolEnable;
            }
            set
            {
                _IsToolEnable = value;
                OnPropertyChanged(nameof(IsToolEnable));
            }
        }

        /// <summary>
        /// Returns the diagram of the tree's current hierarchical item, so inside a subsystem it is
        /// the subsystem's diagram and not the root's.
        /// </summary>
        public BaseDiagramM CurrentDiagramMDisplayed
        {
            get
            {
                return CurrentDiagramTree.CurrentHItem.DiagramM;
            }
        }


        public List<DiagramsTree> DiagramsTrees { get; set; } = new List<DiagramsTree>();
        /// <summary>
        /// Parallel to DiagramsTrees: the entry at index i serves the tree at index i, and the mode
        /// methods pick it with SchemeAxis.ToAxisIdx().
        /// </summary>
        private List<OutputStatusesMngr> _OutputStatsMngrs { get; } = new List<OutputStatusesMngr>();
        private bool _IsToolEnable = true;

        /// <summary>
        /// The trees must exist before SchemeAxis is assigned, because its setter indexes
        /// DiagramsTrees.
        /// </summary>
        public DCDiagramControlM()
        {
            InitDiagramsTrees();
            SchemeAxis = "A";
        }
        private void InitDiagramsTrees()
        {
            for (int i = 0; i < 12; i++)
            {
                
                // Each index is turned into its axis string, so the tree's position in the list
                // matches its axis.
                var diagramTree = new DiagramsTree(SyvaZoAxisHelper.ToAxisStr(i));
                _OutputStatsMngrs.Add(new OutputStatusesMngr(diagramTree));
                SubscribeToDiagramTreeEvents(diagramTree);
                DiagramsTrees.Add(diagramTree);
            }
        }
        private void SubscribeToDiagramTreeEvents(DiagramsTree diagramsTree)
        {
            diagramsTree.IsPageHiddenChanged += Tree_IsPageHiddenChanged;
            diagramsTree.InRootChanged += Tree_InRootChanged;
            diagramsTree.CurrentHItemChanged += Tree_CurrentHItemChanged;
            diagramsTree.HItemNameChanged += Tree_HItemNameChanged;
            diagramsTree.OnInfo += Tree_OnInfo;
            diagramsTree.BlockDialogClosedOrOpened += Tree_BlockDialogClosedOrOpened;
            diagramsTree.AddToFloatingChart += Tree_AddToFloatingChart;
            diagramsTree.AddToFloatingGraphicStatus += Tree_AddToFloatingGraphicStatus;
            diagramsTree.SetTrigger += Tree_SetTrigger;
        }
        private void UnsubscribeToDiagramTreeEvents(DiagramsTree diagramsTree)
        {
            diagramsTree.IsPageHiddenChanged -= Tree_IsPageHiddenChanged;
            diagramsTree.InRootChanged -= Tree_InRootChanged;
            diagramsTree.CurrentHItemChanged -= Tree_CurrentHItemChanged;
            diagramsTree.HItemNameChanged -= Tree_HItemNameChanged;
            diagramsTree.OnInfo -= Tree_OnInfo;
            diagramsTree.BlockDialogClosedOrOpened -= Tree_BlockDialogClosedOrOpened;
            diagramsTree.AddToFloatingChart -= Tree_AddToFloatingChart;
            diagramsTree.AddToFloatingGraphicStatus -= Tree_AddToFloatingGraphicStatus;
            diagramsTree.SetTrigger -= Tree_SetTrigger;
        }
        private void Tree_IsPageHiddenChanged(bool pageHidden) => IsPageHiddenChanged?.Invoke(pageHidden);
        private void Tree_InRootChanged(bool isInRoot) => InRootChanged?.Invoke(isInRoot);
        private void Tree_CurrentHItemChanged(IHierarchical hItem) => CurrentHItemChanged?.Invoke(hItem);
        private void Tree_HItemNameChanged() => SubsystemBlockNameChanged?.Invoke();
        private void Tree_OnInfo(string infoMsg) => OnInfo?.Invoke(infoMsg);
        private void Tree_BlockDialogClosedOrOpened(Window window, bool isClosing, string schemeAxis) => BlockDialogClosedOrOpened?.Invoke(window, isClosing, schemeAxis);
        private void Tree_AddToFloatingChart(int chartIdx, int ccc) => AddToFloatingChart?.Invoke(chartIdx, ccc);
        private void Tree_AddToFloatingGraphicStatus(int wndIdx, int ccc) => AddToFloatingGraphicStatus?.Invoke(wndIdx, ccc);
        private void Tree_SetTrigger(int ccc) => SetTrigger?.Invoke(ccc);

        /// <summary>
        /// Flattens every tree's headers into one list in axis order, unlike the other getters,
        /// which keep one entry per axis.
        /// </summary>
        private List<string> GetAllIncludesBlocksHeaders()
        {
            List<string> res = new List<string>();
            DiagramsTrees.ForEach(dt => res.AddRange(dt.GetAllIncludesBlocksHeaders()));

            return res;
        }

        /// <summary>
        /// The axis is switched before IsConnected turns true, so the current tree is already the
        /// connected axis when listeners react. Controller block text is then refreshed in all
        /// twelve trees.
        /// </summary>
        public void Connect(string axis)
        {
            SchemeAxis = axis;
            IsConnected = true;
            RefreshControllerBlocksText();
        }
    public void Disconnect()
    {
        IsConnected = false;
        RefreshControllerBlocksText();
    }
    public void SetSchemeAxis(string schemeAxis)
    {

        CurrentDiagramTree = DiagramsTrees[schemeAxis.ToAxisIdx()];
        // Assigning CurrentDiagramTree only raises PropertyChanged, so the tree's current item is
        // reported here as well.
        CurrentHItemChanged?.Invoke(CurrentDiagramTree.CurrentHItem);
        //force StateMachineLink type for state machine blocks
        foreach (var sm in CurrentDiagramTree.GetAllBlocksOfType<StateMachineBlock>())
        {
            var diagramM = sm.DiagramM;
            var diagramV = sm.DiagramV;
            // The model gets StateMachineLink as its link type and the view gets a custom drawing
            // behaviour. Behavior.Custom makes the view use that behaviour for new links.
            diagramM.CustomLinkType = typeof(StateMachineLink);
            diagramV.CustomBehavior = new StateMachineDrawLinksBehavior(diagramV);
            diagramV.Behavior = Behavior.Custom;
        }
    }

    public void ApplyNewSettings(DiagramSettingsContainer settings)
        {
            foreach (var diagramsTree in DiagramsTrees)
            {
                diagramsTree.SetUserSettings(settings);
            }
        }

        /// <summary>
        /// When allSchemes is true, all twelve trees are recoloured; when false, only the current
        /// axis is.
        /// </summary>
        public void ChangeDiagramsBackground(Brush brush, bool allSchemes)
        {
            if (allSchemes)
            {
                foreach (var diagramsTree in DiagramsTrees)
                {
                    diagramsTree.ChangeDiagramsBackground(brush);
                }
            }
            else
            {
                CurrentDiagramTree.ChangeDiagramsBackground(brush);
            }
        }
        private void ClearDiagramsSelection()
        {
            foreach (var diagramsTree in DiagramsTrees)
            {
                diagramsTree.ClearAllDiagramsSelection();
            }
        }
        public void RefreshControllerBlocksText()
        {
            foreach (var diagramsTree in DiagramsTrees)
            {
                diagramsTree.RefreshControllerBlocksText();
            }
        }
        public void HideExecutionOrder()
        {
            foreach (var diagramsTree in DiagramsTrees)
            {
                diagramsTree.HideExecutionOrder();
            }
        }

        /// <summary>
        /// Every list except IncludesBlocksHeaders holds one entry per tree in axis order, so entry
        /// i belongs to axis i.
        /// </summary>
        public DCCtoC_StateMachinesData GetStateMachinesData()
        {
            return new DCCtoC_StateMachinesData
            {
                IncludesBlocksHeaders = GetAllIncludesBlocksHeaders(),
                GlobalsCode = GetAllStateMachineGlobalsCode(),
                StateVarsPrevDeclCode = GetAllStateMachineStateVarsPrevDeclCode(),
                FunctionsCode = GetAllStateMachineFunctionsCode(),
                StateVariablesInitCode = GetStateVarsInitCode(),
                StateMachineNameMapping = GetStateMachinesMappingData()
            };
        }
        private List<SM_SchemeNameMappingContainer> GetStateMachinesMappingData()
        {
            List<SM_SchemeNameMappingContainer> mappingData = new List<SM_SchemeNameMappingContainer>();
            foreach (var diagramsTree in DiagramsTrees)
            {
                mappingData.Add(diagramsTree.GetStateMachinesMappingData());
            }
            return mappingData;
        }
        /// <summary>
        /// Each axis adds its own list of init lines, so the result is a list of twelve lists.
        /// </summary>
        private List<List<string>> GetStateVarsInitCode()
        {
            List<List<string>> res = new List<List<string>>();

            foreach (var diagramsTree in DiagramsTrees)
            {
                res.Add(diagramsTree.GetStateVarsInitCode());
            }

            return res;
        }
        private List<string> GetAllStateMachineGlobalsCode()
        {
            List<string> res = new List<string>();
            foreach (var diagramsTree in DiagramsTrees)
            {
                res.Add(diagramsTree.GetAllStateMachineGlobalsCode());
            }

            return res;
        }
        private List<string> GetAllStateMachineStateVarsPrevDeclCode()
        {
            List<string> res = new List<string>();
            foreach (var diagramsTree in DiagramsTrees)
            {
                res.Add(diagramsTree.GetAllStateMachineStateVarsPrevDeclCode());
            }

            return res;
        }
        private List<string> GetAllStateMachineFunctionsCode()
        {
            List<string> res = new List<string>();
            foreach (var diagramsTree in DiagramsTrees)
            {
                res.Add(diagramsTree.GetAllStateMachineFunctionsCode());
            }

            return res;
        }
        /// <summary>
        /// The current axis's output status manager switches to edit. Every scheme gets a white
        /// background for Admin users and light yellow for others, and all trees go back to link
        /// drawing.
        /// </summary>
        public void GoToEditMode()
        {
            int idx = SchemeAxis.ToAxisIdx();
            _OutputStatsMngrs[idx].OnEditMode();
            ChangeDiagramsBackground(DiagramSettingsManager.Instance.UserType == UserTypes.Admin ? Brushes.White : Brushes.LightYellow, true);
            ChangeDiagramsBehavior(Behavior.DrawLinks);
        }
        /// <summary>
        /// Outputs of the current axis are refreshed and selection is cleared in every tree. Only
        /// the current tree turns azure, and Behavior.DoNothing on all trees stops mouse input from
        /// drawing or changing items.
        /// </summary>
        public void GoToTuneMode()
        {
            _OutputStatsMngrs[SchemeAxis.ToAxisIdx()].Refresh();
            ClearDiagramsSelection();
            ChangeDiagramsBackground(Brushes.Azure, false);
            ChangeDiagramsBehavior(Behavior.DoNothing);
        }
        /// <summary>
        /// Refreshes only the current axis's output statuses; the other axes' managers are left as
        /// they are.
        /// </summary>
        public void ShowOutputChangedOnTune()
        {
            _OutputStatsMngrs[SchemeAxis.ToAxisIdx()].Refresh();
        }
        private void ChangeDiagramsBehavior(Behavior behavior)
        {
            foreach (var diagramsTree in DiagramsTrees)
            {
                diagramsTree.ChangeDiagramsBehavior(behavior);
            }
        }
        /// <summary>
        /// The current axis's mode picks the colour. In edit mode the same Admin/other rule as
        /// GoToEditMode applies; in any other mode all schemes turn light blue.
        /// </summary>
        public void ChangeUserType()
        {
            var userType = DiagramSettingsManager.Instance.UserType;
            if (DCModeManager.Instance.GetMode(SchemeAxis) == DCModes.Edit)
            {
                ChangeDiagramsBackground(userType == UserTypes.Admin ? Brushes.White : Brushes.LightYellow, true);
            }
            else
            {
                ChangeDiagramsBackground(Brushes.LightBlue, true);
            }
        }
        /// <summary>
        /// Clears the ID and To/From managers, builds twelve empty trees and hooks their events. It
        /// then swaps them in place of the old list.
        /// </summary>
        public void ResetAll()
        {
            IDManager.Instance.Reset();
            ToFromMngr.Instance.Reset();
            var formerDiagramsTrees = new List<DiagramsTree>();
            for (int i = 0; i < 12; i++)
            {
                formerDiagramsTrees.Add(new DiagramsTree(SyvaZoAxisHelper.ToAxisStr(i)));
            }

            formerDiagramsTrees.ForEach(
                tree =>
                {
                    SubscribeToDiagramTreeEvents(tree);
                });
            
            DiagramsTrees.ForEach(
                tree => {
                    UnsubscribeToDiagramTreeEvents(tree);
                });


            DiagramsTrees = formerDiagramsTrees;
            // The previous current tree is no longer in the list, so it is looked up again for the
            // same axis.
            CurrentDiagramTree = DiagramsTrees[SchemeAxis.ToAxisIdx()];

            _OutputStatsMngrs.Clear();
            for (int i = 0; i < 12; i++)
            {
                _OutputStatsMngrs.Add(new OutputStatusesMngr(DiagramsTrees[i]));
            }
        }

        #region Load - Save

        #region Constants
        public const string XmlSchemesTag = "Schemes";
        public const string XmlRootTag = "Root";
        public const string XmlFileVersion = "FileVersion";
        #endregion

        #region File Versions
        /// <summary>
        /// A file written by SaveToXml stores this value, and ProcessFileVersion rejects files
        /// whose stored version is higher.
        /// </summary>
        public static Version FileVersion { get { return new Version(1, 0, 0); } }
        #endregion
        #region Save
        /// <summary>
        /// Returns an empty string on success or a localized message holding the exception text;
        /// exceptions never leave this method. The root holds FileVersion, then Schemes with one
        /// child per tree in axis order, then whatever the watch-window manager appends.
        /// </summary>
        public string SaveToXml(string fileName)
        {
            try
            {
                XmlDocument xdoc = new XmlDocument();
                XmlElement root = xdoc.CreateElement(XmlRootTag);

                XmlElement schemes = root.OwnerDocument.CreateElement(XmlSchemesTag);
                XmlElement fileVersion = root.OwnerDocument.CreateElement(XmlFileVersion);
                fileVersion.InnerText = FileVersion.ToString();
                
                xdoc.AppendChild(root);
                root.AppendChild(fileVersion);
                root.AppendChild(schemes);

                // One context built on the first tree's root diagram is shared by all twelve trees
                // and by the watch-window save.
                XmlPersistContext ctx = new XmlPersistContext(DiagramsTrees[0].Root.DiagramM, xdoc, 1);
                foreach (var dt in DiagramsTrees)
                {
                    // Trees are written in list order, and ProcessSchemes reads scheme children
                    // back by position, so the order of the children is what assigns each scheme
                    // to its axis.
                    dt.SaveToXml(schemes, ctx);
                }

                WatchWindowsDataMngr.Instance.SaveToXml(root, ctx);

                // The file is written only after the whole document is built, so an exception
                // earlier leaves the target file as it was.
                xdoc.Save(fileName);
                return string.Empty;
            }
            catch (Exception ex)
            {
                return Local.Format(Local.FileSaveFailed, ex.Message);
            }
        }

        #endregion

        #region Load

        /// <summary>
        /// Returns an empty string on success or a localized error message. warning is filled
        /// separately, when the file holds more schemes than there are axes. A null or empty path
        /// returns a message before any state is touched.
        /// </summary>
        public string LoadFromXml(string filePath, out string warning)
        {
            warning = string.Empty;
            if (string.IsNullOrEmpty(filePath))
            {
                return @Local.DCDiagramControlM_InvalidFilePath;
            }
            var previousDiagramsTrees = DiagramsTrees;
            var previousOutputStatsMngrs = new List<OutputStatusesMngr>(_OutputStatsMngrs);
            try
            {
                //load file
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(@filePath);
                // A well-formed XML file whose root element has another name is rejected here with
                // a localized message.
                if (xdoc.DocumentElement.Name != XmlRootTag)
                {
                    throw new Exception(Local.DCDiagramControlM_UnableToOpenFile);
                }

                //reset all managers before going any further
                ResetStateManagers();

                //read attributes:
                foreach (XmlNode node in xdoc.DocumentElement.ChildNodes)
                {
                    // Text, whitespace and comment nodes are skipped; only elements are processed.
                    if (!(node is XmlElement xmlElement))
                        continue;
                    // Children are handled in document order and unknown tags are ignored. In
                    // files from SaveToXml, FileVersion comes before Schemes, so a newer version
                    // throws before the trees are replaced.
                    switch (node.Name)
                    {
                        case XmlFileVersion:
                            ProcessFileVersion(node);
                            break;
                        case XmlSchemesTag:
                            ProcessSchemes(xmlElement, ref warning);
                            break;
                        case "WatchWndsData":
                            WatchWindowsDataMngr.Instance.LoadFromXml(xmlElement);
                            break;
                        default:
                            break;
                    }
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                //restore state of the save, since error has been caught
                RestoreStateManagers();
                if (DiagramsTrees != previousDiagramsTrees)
                {
                    DiagramsTrees.ForEach(tree => UnsubscribeToDiagramTreeEvents(tree));
                    previousDiagramsTrees.ForEach(tree => SubscribeToDiagramTreeEvents(tree));
                    DiagramsTrees = previousDiagramsTrees;
                    CurrentDiagramTree = DiagramsTrees[SchemeAxis.ToAxisIdx()];
                    _OutputStatsMngrs.Clear();
                    _OutputStatsMngrs.AddRange(previousOutputStatsMngrs);
                }
                // Only the file name, not the full path, goes into the message along with the
                // exception text.
                return Local.Format(Local.DCDiagramControlM_FailedLoadingFile, Path.GetFileName(filePath), ex.Message);
            }

        }
        private void ProcessFileVersion(XmlNode fileVersionNode)
        {
            // For example, a stored "1.0.1" compares above 1.0.0 and throws, while "1.0.0" or
            // "0.9" pass. Text that Version cannot parse throws too, and LoadFromXml catches it.
            var fileVersion = new Version(fileVersionNode.InnerText);
            if (fileVersion.CompareTo(FileVersion) > 0)
            {
                throw new Exception(Local.DCDiagramControlM_FileVersionNewer);
            }
        }
        /// <summary>
        /// Builds twelve new trees and fills them by position: scheme child i loads into axis i.
        /// Children beyond the twelfth are ignored, and trees with no matching child stay empty.
        /// </summary>
        private void ProcessSchemes(XmlElement schemesElement, ref string warning)
        {
            var formerDiagramsTrees = new List<DiagramsTree>();
            for (int i = 0; i < 12; i++)
            {
                formerDiagramsTrees.Add(new DiagramsTree(SyvaZoAxisHelper.ToAxisStr(i)));
            }
            for (int i = 0; i < Math.Min(formerDiagramsTrees.Count, schemesElement.ChildNodes.Count); ++i)
            {
                formerDiagramsTrees[i].LoadFromXml(schemesElement.ChildNodes[i] as XmlElement);
            }
            
            formerDiagramsTrees.ForEach(
                tree =>
                {
                    SubscribeToDiagramTreeEvents(tree);
                });

            DiagramsTrees.ForEach(
                tree => {
                    UnsubscribeToDiagramTreeEvents(tree);
                });
         
            // The swap happens only after every tree has loaded, so an exception in a tree's
            // LoadFromXml leaves the old trees in place.
            DiagramsTrees = formerDiagramsTrees;
            CurrentDiagramTree = DiagramsTrees[SchemeAxis.ToAxisIdx()];

            // The ID manager of each scheme is rebuilt from the IDs of every action-data holder in
            // that tree. Then the tree's To and From blocks are registered with that scheme's
            // To/From data under their link names.
            for (int i = 0; i < 12; i++)
            {
                List<int> IDs = new List<int>();
                DiagramsTrees[i].GetAllDiagramItemsOfType<IActionDataHolder>().ForEach(di => IDs.Add(di.AData.ID));
                IDManager.Instance.GetSchemeIDManager(i).UpdateAfterReadingFile(IDs);

                var toBlocks = DiagramsTrees[i].GetAllBlocksOfType<ToBlock>();
                var froms = DiagramsTrees[i].GetAllBlocksOfType<FromBlock>();
                ToFromSchemeData toFromSchemeData = ToFromMngr.Instance.GetSchemeData(SyvaZoAxisHelper.ToAxisStr(i));
                toBlocks.ForEach(tb => toFromSchemeData.AddToBlock(tb, tb.LinkName)); //call after idmngr is updated (hitems IDs addition)
                froms.ForEach(fb => toFromSchemeData.AddFromBlock(fb, fb.LinkName));
            }

            // For example, a file with 14 scheme children loads the first 12 and sets a warning
            // formatted with 14 and 12.
            if (formerDiagramsTrees.Count < schemesElement.ChildNodes.Count)
            {
                warning = Local.Format(Local.DCDiagramControlM_SchemesWarning, schemesElement.ChildNodes.Count, formerDiagramsTrees.Count);
            }

            // The old managers still point at the replaced trees, so one new manager is made per
            // new tree, at the same index.
            _OutputStatsMngrs.Clear();
            for (int i = 0; i < 12; i++)
            {
                _OutputStatsMngrs.Add(new OutputStatusesMngr(DiagramsTrees[i]));
            }
        }
        //in case loading fails
        private void ResetStateManagers()
        {
            // Backup comes before the reset so that RestoreStateManagers can bring back the state
            // from before the load.
            IDManager.Instance.BackupState();
            ToFromMngr.Instance.BackupState();
            WatchWindowsDataMngr.Instance.BackupState();

            IDManager.Instance.Reset();
            ToFromMngr.Instance.Reset();
            WatchWindowsDataMngr.Instance.ClearAll();
        }
        /// <summary>
        /// Called from LoadFromXml's catch; it undoes ResetStateManagers for the ID, To/From and
        /// watch-window managers.
        /// </summary>
        private void RestoreStateManagers()
        {
            IDManager.Instance.RestoreState();
            ToFromMngr.Instance.RestoreState();
            WatchWindowsDataMngr.Instance.RestoreState();
        }
        #endregion

        #endregion
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
