/*
 * Builds the application's tools from menu descriptions and tracks the current one, creating each
 * tool's page lazily the first time it is looked up. Tool names map to indexes in a container
 * list. Creating a page resolves its class by reflection, wires its events to the handlers the
 * caller supplied, attaches a graphic viewer to recording pages and runs any per-name special init
 * action. The navigator also stores the last chosen tool in settings, steps through the ordered
 * tuning pages for Next and Prev, and swaps the shared PIV and PTP viewers (or their gantry pair)
 * when a recording page asks for a different one.
 */
namespace PCSuite.HelperClasses
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using DataRecLib;
    using DesignLib;
    using GeneralServices;
    using PCSuiteControls.Menus;
    using TuningLib.PIV;

    internal class ToolsNavigator
    {
        /// <summary>
        /// Used as the fallback when no tool is flagged as an initial favorite and when the saved
        /// tool has no page.
        /// </summary>
        public const string DefaultToolName = "Point to Point";
        /// <summary>
        /// These handlers are attached to each page as it is created, according to the page's type.
        /// </summary>
        private readonly SimpleEvent _InternalToolChangedEvent;
        private readonly Action _WizardToolChangedEvent;
        private readonly Dictionary<string, Action<ToolContainer>> _SpecialInitActions;

        #region GraphicViewerControl specific members

        /// <summary>
        /// Four shared viewers, one per page and graph pairing; the PIV and design pages use these
        /// instead of a viewer of their own.
        /// </summary>
        private readonly GraphicViewerControl _PTP_GVC = new GraphicViewerControl()
        {
            GraphParent = "PTP",
            FatherPageNameForDefaultDataRecSettingsFile = "PTP"
        };

        private readonly GraphicViewerControl _PIV_GVC = new GraphicViewerControl()
        {
            GraphParent = "PIV",
            FatherPageNameForDefaultDataRecSettingsFile = "PIV"
        };

        private readonly GraphicViewerControl _PTP_G_GVC = new GraphicViewerControl()
        {
            GraphParent = "Gantry_PTP",
            FatherPageNameForDefaultDataRecSettingsFile = "Gantry_PTP"
        };

        private readonly GraphicViewerControl _PIV_G_GVC = new GraphicViewerControl()
        {
            GraphParent = "Gantry_PIV",
            FatherPageNameForDefaultDataRecSettingsFile = "Gantry_PIV"
        };

        // Sometime we want to replace the GVC which is attached to the PTP / PIV when designing Master recordings
        // we achieve this by replacing those references with different GVC instances
        private GraphicViewerControl _PTP_GVC_ToWork;
        private GraphicViewerControl _PIV_GVC_ToWork;

        #endregion


        /// <summary>
        /// Maps a tool name to its position in _ToolContainersList; both are filled once in the
        /// constructor in menu order.
        /// </summary>
        private Dictionary<string, int> _ToolNameToIndex = new Dictionary<string, int>();
        private List<ToolContainer> _ToolContainersList = new List<ToolContainer>();

        public string Axis { get; set; }
        public ToolContainer CurrentTool { get; private set; }
        public List<string> InitialFavorites { get; } = new List<string>();

        private const string LastToolName = "LastToolName";
        /// <summary>
        /// Fixed order for Next and Prev navigation; only names that exist as real pages are copied
        /// into _TuningPages.
        /// </summary>
        private static readonly string[] _ExpectedTuningPages = new string[]
        {
            "Current Control", "Auto-Phasing", "PIV"
        };
        public const string TuningNextStr = "Next";
        public const string TuningPrevStr = "Prev";
        public const string NaClassStr = "NA";
        private readonly List<string> _TuningPages = new List<string>();

        /// <summary>
        /// Builds containers for every menu tool without creating any page, except that resolving
        /// the current tool at the end creates that one page.
        /// </summary>
        public ToolsNavigator(List<MainMenuItem> menuItems, SimpleEvent InternalToolChangedEvent,
            Action WizardToolChangedEvent,
            Dictionary<string, Action<ToolContainer>> specialInitActions)
        {
            _InternalToolChangedEvent = InternalToolChangedEvent;
            _WizardToolChangedEvent = WizardToolChangedEvent;
            _SpecialInitActions = specialInitActions;

            int toolIndex = 0;
            foreach (MainMenuItem mainMenuItem in menuItems)
            {
                foreach (ToolDescription description in mainMenuItem.MenuTools)
                {
                    // Dictionary.Add throws ArgumentException when two menu tools share a name.
                    _ToolNameToIndex.Add(description.Name, toolIndex);
                    ToolContainer container = new ToolContainer(description);
                    _ToolContainersList.Add(container);
                    if (description.IsInitialFav)
                    {
                        InitialFavorites.Add(description.Name);
                    }
                    ++toolIndex;
                }
            }

            if (InitialFavorites.Count == 0)
            {
                InitialFavorites.Add(DefaultToolName);
            }

            // Tools whose class is NA have no page, so they cannot take part in tuning navigation.
            List<string> allPageNames = _ToolContainersList
                .Where(toolContainer => toolContainer.Description.PageClass != NaClassStr)
                .Select(toolContainer => toolContainer.Description.Name).ToList();
            foreach (string tuningPageName in _ExpectedTuningPages)
            {
                if (allPageNames.Contains(tuningPageName))
                {
                    _TuningPages.Add(tuningPageName);
                }
            }

            // When nothing is saved, the name falls back to "Wizard". If the saved name is unknown
            // or its class is NA, its Tool stays null and the default tool is used instead.
            string savedToolName = GeneralServices.SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastToolName, "Wizard");
            ToolContainer savedTool = GetToolByName(savedToolName);
            CurrentTool = savedTool?.Tool != null ? savedTool : GetToolByName(DefaultToolName);
        }

        public bool IsToolInstantiated(string toolName)
        {
            // Reports existing state only and never creates the page, unlike GetToolByName.
            return _ToolNameToIndex.ContainsKey(toolName) && _ToolContainersList[_ToolNameToIndex[toolName]].Tool != null;
        }

        public void SetCurrentToolByName(string toolName)
        {
            CurrentTool = GetToolByName(toolName);
            if (CurrentTool == null) throw new Exception("Invalid tool set: " + toolName + "\nPlease contact Cynevex for support.");

            // The name is saved only after the lookup succeeds, so the next start resumes with a
            // valid tool.
            GeneralServices.SettingsHandler.Instance.SetSettingsData(LastToolName, toolName);
        }

        /// <summary>
        /// Returns null for an unknown name; for a known name it creates the page on first use.
        /// </summary>
        public ToolContainer GetToolByName(string toolName)
        {
            if (!_ToolNameToIndex.ContainsKey(toolName)) return null;
            return GetToolByIndexInitIfNeed(_ToolNameToIndex[toolName]);
        }

        public ToolDescription GetToolDescriptionByName(string toolName)
        {
            if (!_ToolNameToIndex.ContainsKey(toolName)) return null;
            // Reads only the description, so no page is created.
            return _ToolContainersList[_ToolNameToIndex[toolName]].Description;
        }

        /// <summary>
        /// For tuning pages msg is a direction and any value other than Next steps back: from
        /// "Auto-Phasing", Next gives index 1 + 1 = 2, which is "PIV". For other pages msg is taken
        /// as a tool name.
        /// </summary>
        public ToolContainer GetNextOrPrevTool(string msg)
        {
            var toolName = msg;
            if (CurrentTool.Tool is GeneralServices.Interfaces.ITuningPage)
            {
                int index = _TuningPages.IndexOf(CurrentTool.Description.Name);
                toolName = _TuningPages[index + (msg == TuningNextStr ? 1 : -1)];
            }
            return GetToolByName(toolName);
        }

        private ToolContainer GetToolByIndexInitIfNeed(int index)
        {
            if (_ToolContainersList[index].Tool == null)
            {
                InstantiateTool(index);
            }
            return _ToolContainersList[index];
        }

        /// <summary>
        /// Creates the page for one container. A missing type shows a message and then throws;
        /// every other path ends with the Tool set (unless the class is NA) and the special action
        /// run.
        /// </summary>
        private void InstantiateTool(int index)
        {
            ToolContainer toolContainer = _ToolContainersList[index];
            ToolDescription description = toolContainer.Description;
            // An NA class leaves Tool null, so every later lookup of this tool comes back here and
            // returns the container without a page.
            if (description.PageClass == NaClassStr) return;

            string typeName = description.PageClass;
            if(!string.IsNullOrEmpty(description.PageAssembly))
            {
                // Produces the assembly-qualified form "Class,Assembly"; without it, Type.GetType
                // searches only the calling assembly and the core library.
                typeName = $"{typeName},{description.PageAssembly}";
            }

            Type type = Type.GetType(typeName);
            if (type == null)
            {
                string info = $"Unresolved class: {typeName} for tool: {toolContainer.Description.NameLocal}\nMenuItemsData.xml may be corrupt.\nPlease contact Cynevex for support.\n\nClick OK to terminate.";
                MessageBox.Show(info);
                throw new Exception(info);
            }

            System.Windows.Controls.UserControl tool;
            // The PIV and Gantry entries share a page class and differ only in the tool type
            // passed to its constructor.
            switch(toolContainer.Description.Name)
            {
            case "PIV":
                tool = (System.Windows.Controls.UserControl)Activator.CreateInstance(type, MainToolType.Types.PIV);
                break;
            case "Gantry":
                tool = (System.Windows.Controls.UserControl)Activator.CreateInstance(type, MainToolType.Types.Gantry);
                break;
            default:
                tool = (System.Windows.Controls.UserControl)Activator.CreateInstance(type);
                break;
            }

            string toolName = type.Name;

            var config = tool as Configuration;
            if (config != null)
            {
                // The name is made safe for use as a graph name: with type name Configuration, the
                // tool "My Tool: A/B" becomes "Configuration_My_Tool_AB".
                toolName += "_" + toolContainer.Description.Name;
                toolName = toolName.Replace(" ", "_").Replace(":", "").Replace("/", "");
                config.InternalToolChangedEvent += _InternalToolChangedEvent;
                // Configuration pages are given every tool name that has a page.
                List<string> toolNames = _ToolContainersList
                    .Where(tc => tc.Description.PageClass != NaClassStr )
                    .Select(tc => tc.Description.Name).ToList();
                config.InitToolsList(toolNames);
            }
            else if (tool is Configuration_Wizards)
            {
                (tool as Configuration_Wizards).WizardChangedEvent += _WizardToolChangedEvent;
            }
            else if (tool is GeneralServices.Interfaces.ITuningPage)
            {
                // The first tuning page gets Prev disabled and the last gets Next disabled, for
                // example "Current Control" and "PIV".
                bool enablePrev = toolContainer.Description.Name != _TuningPages.First();
                bool enableNext = toolContainer.Description.Name != _TuningPages.Last();
                var tuningPage = tool as GeneralServices.Interfaces.ITuningPage;
                tuningPage.SetPrevNextButtonsState(enablePrev, enableNext);
                tuningPage.InternalToolChangedEvent += _InternalToolChangedEvent;
            }

            // Tool is set before the viewer wiring and the special action, so both see a fully
            // created page.
            toolContainer.Tool = tool;

            if (tool is GeneralServices.Interfaces.IRecordingTool)
            {
                if (tool is Tuning_PIVControl)
                {
                    switch(toolContainer.Description.Name)
                    {
                    // Only the PIV and Gantry names get a shared viewer here; any other name
                    // leaves GraphicViewer unset.
                    case "PIV":
                        (tool as Tuning_PIVControl).RequestGraphicViewerControl += RequestGraphicViewerControlHandlerPivDesign;
                        toolContainer.GraphicViewer = _PIV_GVC;
                        break;
                    case "Gantry":
                        (tool as Tuning_PIVControl).RequestGraphicViewerControl += RequestGraphicViewerControlHandlerGantry;
                        toolContainer.GraphicViewer = _PIV_G_GVC;
                        break;
                    }
                }
                else if (tool is Design_Main)
                {
                    (tool as Design_Main).OnRequestGVC += RequestGraphicViewerControlHandlerPivDesign;
                    toolContainer.GraphicViewer = _PTP_GVC;
                }
                else
                {
                    // Any other recording page gets a dedicated viewer named from its sanitized
                    // toolName.
                    toolContainer.GraphicViewer = new GraphicViewerControl()
                    {
                        GraphParent = toolName,
                        FatherPageNameForDefaultDataRecSettingsFile = toolName
                    };
                    (tool as GeneralServices.Interfaces.IRecordingTool).SetGraphicControl(toolContainer.GraphicViewer);
                }
            }

            string toolDescName = toolContainer.Description.Name;
            // Runs once per tool, because creation happens only while Tool is null.
            if (_SpecialInitActions.ContainsKey(toolDescName)) _SpecialInitActions[toolDescName](toolContainer);
        }

        /// <summary>Piv is requested alongside design</summary>
        private void RequestGraphicViewerControlHandlerPivDesign(string currentGVCstr, string requiredGVCstr)
        {
            // Points the working references at the non-gantry pair before the common handler runs.
            _PTP_GVC_ToWork = _PTP_GVC;
            _PIV_GVC_ToWork = _PIV_GVC;

            RequestGraphicViewerControlHandler(currentGVCstr, requiredGVCstr);
        }

        /// <summary>Gantry PIV is requested alongside Gantry design</summary>
        private void RequestGraphicViewerControlHandlerGantry(string currentGVCstr, string requiredGVCstr)
        {
            // Points the working references at the gantry pair, so the same handler serves both.
            _PTP_GVC_ToWork = _PTP_G_GVC;
            _PIV_GVC_ToWork = _PIV_G_GVC;

            RequestGraphicViewerControlHandler(currentGVCstr, requiredGVCstr);
        }

        /// <summary>
        /// Swaps the current recording page onto the requested shared viewer. The rebind happens
        /// only when the link is connected and the requested graph differs from the current one;
        /// the handoff to the tool happens every time.
        /// </summary>
        private void RequestGraphicViewerControlHandler(string currentGVCstr, string requiredGVCstr)
        {
            GeneralServices.Interfaces.IRecordingTool requestingTool = CurrentTool.Tool as GeneralServices.Interfaces.IRecordingTool;
            if (requestingTool == null) throw new Exception("Graphic viewer was requested by a non Recording page!\nPlease contact Cynevex for support");

            DataRecLib.GraphicViewerControl requestedGVC;
            bool connect = SyvaZo.CommAPIWrapper.Instance.IsConnected;
            switch (requiredGVCstr)
            {
                case "PIV":
                    requestedGVC = _PIV_GVC_ToWork;
                    // For example, a request for "PIV" while "PIV" is current keeps the existing
                    // connection.
                    connect &= currentGVCstr != "PIV";
                    break;
                case "PTP":
                    requestedGVC = _PTP_GVC_ToWork;
                    connect &= currentGVCstr != "PTP";
                    break;
                default:
                    throw new Exception("Invalid graph requested by control: " + CurrentTool.Description.PageClass + "\nPlease contact Cynevex for support");
            }

            if (connect)
            {
                // The current container's dynamic viewer is disconnected before the requested one
                // connects to Axis.
                CurrentTool.GraphicViewerForDynamicTools.Disconnect();
                requestedGVC.Connect(Axis);
            }

            // A null viewer marks a container that had no viewer of its own before this request.
            bool wasController = CurrentTool.GraphicViewer == null;

            CurrentTool.GraphicViewer = requestedGVC;
            if (wasController)
            {
                CurrentTool.GraphicViewer = null;                                       // If we were previously the controller, we need to forfeit control.
                requestingTool.ForfeitGraphicControl(true);                             //   We pass this fact on to the tool to let it do things as stop the data rec doing stuff (for example stop the thread update loop that might be in the middle of an update)
            }
            // Every path ends by handing the requested shared viewer to the page.
            requestingTool.SetGraphicControl(requestedGVC);
        }
    }
}
