/*
 * Builds a flat index of every menu tool in menu order and keeps one container per tool. Each
 * tool's page is created by reflection only the first time it is requested. The constructor fills
 * the name-to-index map, the initial favorites and the ordered tuning-page list, then restores the
 * last tool from settings, which already creates that page. Switching tools goes through
 * GetToolByName, which lazily calls InstantiateTool; that method wires change events, prev/next
 * buttons and graph viewers according to the page's type. Recording pages that ask for another
 * graph get one of four shared viewers through the request handlers, which pick the main or gantry
 * pair and then swap the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo;
using DataRecLib;
using DesignLib;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteControls;
using PCSuiteControls.Menus;
using PCSuiteControls.Monitors;
using TuningLib.PIV;

namespace PCSuite.HelperClasses
{
    // It's the navigator of the tool.
    // Map the tool and handle the change of the current tool to operate the correct tool after the change.
    internal class ToolsNavigator
    {
        /// <summary>
        /// Default selected Tool in PCSuite
        /// </summary>
        public const string DefaultToolName = "Point to Point";
        /// <summary>
        /// GetNextOrPrevTool compares against these values; on a tuning page any message other than
        /// TuningNextStr steps back.
        /// </summary>
        public const string TuningNextStr = "Next";
        public const string TuningPrevStr = "Prev";
        /// <summary>
        /// PageClass value for a menu entry with no page: such entries never get a Tool, are left
        /// out of the tuning and tools lists, and InstantiateTool returns early for them.
        /// </summary>
        public const string NaClassStr = "NA";

        /// <summary>
        /// Handlers passed in by the owner; InstantiateTool subscribes them to each configuration,
        /// tuning or wizard page it creates, so the owner hears tool changes started inside a page.
        /// </summary>
        private readonly SimpleEvent _InternalToolChangedEvent;
        private readonly Action _WizardToolChangedEvent;

        /// <summary>
        /// Keep the string that compare between the current Tool to the ToolChanged.
        /// </summary>
        private static readonly string[] _ExpectedTuningPages = new[]
        {
            "Current Control",
            "Auto-Phasing",
            "PIV"
        };

        /// <summary>
        /// Names of tools flagged IsInitialFav, in menu order; it falls back to DefaultToolName
        /// when no tool is flagged.
        /// </summary>
        public List<string> InitialFavorites { get; } = new List<string>();
        /// <summary>
        /// Maps a tool name to its position in _ToolContainersList; Add throws on a duplicate name,
        /// so tool names must be unique across all menus.
        /// </summary>
        private readonly Dictionary<string, int> _ToolNameToIndex = new Dictionary<string, int>();
        private readonly List<ToolContainer> _ToolContainersList = new List<ToolContainer>();
        /// <summary>
        /// The entries of _ExpectedTuningPages that exist with a page class, in that fixed order;
        /// it drives prev/next navigation and the button states.
        /// </summary>
        private readonly List<string> _TuningPages = new List<string>();
        /// <summary>
        /// Extra setup keyed by tool name, run once right after that tool's page is created.
        /// </summary>
        private readonly Dictionary<string, Action<ToolContainer>> _SpecialInitActions;

        // We keep the GraphicViewerControl that used to display the graph in the tool.
        private readonly GraphicViewerControl _PTP_GVC;
        /// <summary>
        /// The four shared viewers are handed to the PIV, Gantry and design pages; each has its own
        /// GraphParent and settings page name: PTP, PIV, Gantry_PTP and Gantry_PIV.
        /// </summary>
        private readonly GraphicViewerControl _PIV_GVC;
        private readonly GraphicViewerControl _PTP_G_GVC;
        private readonly GraphicViewerControl _PIV_G_GVC;
        /// <summary>
        /// Set by the request handlers to the main or gantry pair before
        /// RequestGraphicViewerControlHandler reads them; they keep that choice until the next
        /// request.
        /// </summary>
        private GraphicViewerControl _PTP_GVC_ToWork;
        private GraphicViewerControl _PIV_GVC_ToWork;
        /// <summary>
        /// Axis passed to Connect when a viewer swap needs a new connection.
        /// </summary>
        public string Axis { get; set; }

        /// <summary>
        /// The tool shown now; it is null when neither the saved name nor DefaultToolName is found
        /// in the menus.
        /// </summary>
        public ToolContainer CurrentTool { get; private set; }

        public ToolsNavigator(List<MainMenuItem> menuItems, SimpleEvent InternalToolChangedEvent,
            Action WizardToolChangedEvent, Dictionary<string, Action<ToolContainer>> specialInitActions)
        {
            _PTP_GVC = new GraphicViewerControl((int) Monitor.MonitorNames.PTP)
            {
                GraphParent = Monitor.MonitorNames.PTP.ToString(),
                FatherPageNameForDefaultDataRecSettingsFile =
                    Monitor.MonitorNames.PTP.ToString()
            };
            _PIV_GVC = new GraphicViewerControl((int) Monitor.MonitorNames.PTP)
            {
                GraphParent = Monitor.MonitorNames.PIV.ToString(),
                FatherPageNameForDefaultDataRecSettingsFile =
                    Monitor.MonitorNames.PIV.ToString()
            };

            // Concatenating the enum uses its name, so these become "Gantry_PTP" and "Gantry_PIV".
            string ptp_g = "Gantry_" + Monitor.MonitorNames.PTP;
            string piv_g = "Gantry_" + Monitor.MonitorNames.PIV;

            _PTP_G_GVC = new GraphicViewerControl((int) Monitor.MonitorNames.PTP)
            {
                GraphParent = ptp_g,
                FatherPageNameForDefaultDataRecSettingsFile = ptp_g
            };
            _PIV_G_GVC = new GraphicViewerControl((int) Monitor.MonitorNames.PTP)
            {
                GraphParent = piv_g,
                FatherPageNameForDefaultDataRecSettingsFile = piv_g
            };

            _InternalToolChangedEvent = InternalToolChangedEvent;
            _WizardToolChangedEvent = WizardToolChangedEvent;
            _SpecialInitActions = specialInitActions;

            // currentIndex counts across all menus, so each stored index matches the tool's
            // position in _ToolContainersList; for example, menus with 3 and 2 tools give indices
            // 0 to 4.
            var currentIndex = 0;
            foreach (MainMenuItem menuItem in menuItems)
            {
                foreach (var tool in menuItem.MenuTools)
                {
                    _ToolNameToIndex.Add(tool.Name, currentIndex);
                    // Only the description is stored here; the page itself is created later by
                    // InstantiateTool.
                    _ToolContainersList.Add(new ToolContainer(tool));

                    if (tool.IsInitialFav)
                    {
                        InitialFavorites.Add(tool.Name);
                    }

                    currentIndex++;
                }
            }

            if (InitialFavorites.Count == 0)
            {
                InitialFavorites.Add(DefaultToolName);
            }

            // Only tools with a real page class can be tuning pages. Walking _ExpectedTuningPages
            // keeps the order Current Control, Auto-Phasing, PIV whatever the menu order, and
            // drops any page that is missing.
            var createdTuningPages = _ToolContainersList.Where(toolContainer => toolContainer.Description.PageClass != NaClassStr)
                .Select(toolContainer => toolContainer.Description.Name)
                .ToList();

            foreach (var tuningPage in _ExpectedTuningPages)
            {
                if (createdTuningPages.Contains(tuningPage))
                {
                    _TuningPages.Add(tuningPage);
                }
            }

            // Restoring the last tool creates its page through GetToolByName; the saved value is
            // "Wizard" when nothing is stored.
            var toolFromSettingsName = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("LastToolName", "Wizard");
            var toolFromSettings = GetToolByName(toolFromSettingsName);

            // Tool is null both for an unknown name, where the container is null, and for an NA
            // entry, so either case falls back to DefaultToolName.
            if (toolFromSettings?.Tool != null)
            {
                CurrentTool = toolFromSettings;
            }
            else
            {
                CurrentTool = GetToolByName(DefaultToolName);
            }
        }

        /// <summary>
        /// Answers without creating anything, unlike GetToolByName.
        /// </summary>
        public bool IsToolInstantiated(string toolName)
        {
            return _ToolNameToIndex.ContainsKey(toolName) && _ToolContainersList[_ToolNameToIndex[toolName]].Tool != null;
        }

        /// <summary>
        /// The page is created before the support check, and only a supported tool is saved as
        /// LastToolName; otherwise the user is told and the default tool takes over.
        /// </summary>
        public void SetCurrentToolByName(string toolName)
        {
            CurrentTool = GetToolByName(toolName);

            if (CheckIfCurrentToolSupported())
            {
                SettingsHandler.Instance.SetSettingsData("LastToolName", toolName);
                return;
            }
            
            HandleUnsupportedCurrentTool(toolName);
        }

        /// <summary>
        /// While offline every tool counts as supported; once connected, the description's hidden
        /// state decides. A null current tool, from an unknown name, is unsupported.
        /// </summary>
        public bool CheckIfCurrentToolSupported()
        {
            if (CurrentTool == null)
            {
                return false;
            }

            if (!CommAPIWrapper.Instance.IsConnected)
            {
                return true;
            }
            
            return !CurrentTool.Description.IsItemHidden();
        }

        public void HandleUnsupportedCurrentTool(string toolName)
        {
            // Clears the status control of the tool being left before the dialog and the switch to
            // the default tool.
            CurrentTool?.StatusInterface?.SetStatusControl(null);

            ModalDialogHandler.Instance.Show(Local.UnsupportedToolTitle,
                Local.Format(Local.UnsupportedToolMessage, toolName, DefaultToolName),
                EDialogTheme.Info, "", "");

            // The default name is saved as well, so the next start does not reopen the unsupported
            // tool.
            CurrentTool = GetToolByName(DefaultToolName);
            SettingsHandler.Instance.SetSettingsData("LastToolName", DefaultToolName);
        }

        public ToolContainer GetToolByName(string toolName)
        {
            Console.WriteLine($"_ToolNameToIndex.ContainsKey(toolName) = {_ToolNameToIndex.ContainsKey(toolName)}");
            // Null and unknown names return null instead of throwing; a known name creates its
            // page on first use.
            if (toolName == null || !_ToolNameToIndex.ContainsKey(toolName))
            {
                return null;
            }

            return GetToolByIndexInitIfNeed(_ToolNameToIndex[toolName]);
        }
        /// <summary>
        /// Returns the stored description without creating the page; unknown names give null.
        /// </summary>
        public ToolDescription GetToolDescriptionByName(string toolName)
        {
            if (!_ToolNameToIndex.ContainsKey(toolName))
            {
                return null;
            }

            return _ToolContainersList[_ToolNameToIndex[toolName]].Description;
        }

        /// <summary>
        /// On a tuning page msg is a direction: TuningNextStr moves one entry forward in
        /// _TuningPages and any other value one entry back. For example, with all three pages
        /// present, Next on Auto-Phasing gives PIV. On any other page msg is itself the tool name.
        /// CurrentTool must be set.
        /// </summary>
        public ToolContainer GetNextOrPrevTool(string msg)
        {
            var toolName = msg;
            if (CurrentTool.Tool is ITuningPage)
            {
                var iTuningPageIndex = _TuningPages.IndexOf(CurrentTool.Description.Name);
                toolName = _TuningPages[iTuningPageIndex + (msg == TuningNextStr ? 1 : -1)];
            }

            return GetToolByName(toolName);
        }

        // Return existed tool. Instantiate and return one if needed
        private ToolContainer GetToolByIndexInitIfNeed(int index)
        {
            // A null Tool means the page is not created yet; NA entries stay null after
            // InstantiateTool, so each call retries them and they still come back without a page.
            if (_ToolContainersList[index].Tool == null)
            {
                InstantiateTool(index);
            }

            return _ToolContainersList[index];
        }

        // Create tool and assign it to the index in the _ToolContainersList
        private void InstantiateTool(int index)
        {
            ToolContainer containerWithTool = _ToolContainersList[index];
            ToolDescription toolDsc = containerWithTool.Description;

            if (toolDsc.PageClass == NaClassStr)
            {
                return;
            }
            
            // PageClass plus the optional PageAssembly form an assembly-qualified name for
            // Type.GetType; without an assembly, only the calling assembly and the core library
            // are searched.
            string typeStr = toolDsc.PageClass;
            if (!string.IsNullOrEmpty(toolDsc.PageAssembly))
            {
                typeStr += "," + toolDsc.PageAssembly;
            }
            Type toolType = Type.GetType(typeStr);
            
            // An unresolvable class shows a system message and then throws, so the switch to that
            // tool stops there.
            if (toolType == null)
            {
                string message = Local.Format(Local.UnresolvedClassError, typeStr,
                    containerWithTool.Description.NameLocal, ".xml",
                    CommonStrings.ContactForSupport);
                AssemblyVersionContainer.ShowSystemMessage(message, MainWindow.PcSuiteStr + " Initialization");
                throw new Exception(message);
            }

            System.Windows.Controls.UserControl newTool = null;
            // NOTE: It's not seems normal, and we search deep inside in the classes how we can create generic base for all.
            switch (containerWithTool.Description.Name)
            {
                // PIV and Gantry pages receive a MainToolType constructor argument, MAIN or
                // GANTRY; every other page is created through its parameterless constructor.
                case "PIV":
                    newTool = (System.Windows.Controls.UserControl) Activator.CreateInstance(toolType, MainToolType.Types.MAIN);
                    break;
                case "Gantry":
                    newTool = (System.Windows.Controls.UserControl) Activator.CreateInstance(toolType, MainToolType.Types.GANTRY);
                    break;
                default:
                    newTool = (System.Windows.Controls.UserControl) Activator.CreateInstance(toolType);
                    break;
            }
            

            // This name is used only for the private viewer of other recording tools.
            // Configuration pages add their menu name: for type Configuration and tool "Motion:
            // A/B" it becomes "Configuration_Motion_AB".
            string tuning_PIV_TabName = toolType.Name;

            // Configuration pages can switch tools themselves, so they get the change event and
            // the names of every tool that has a page class.
            if (newTool is Configuration assTool)
            {
                tuning_PIV_TabName = tuning_PIV_TabName + "_" + containerWithTool.Description.Name;
                tuning_PIV_TabName = tuning_PIV_TabName.Replace(" ", "_").Replace(":", "").Replace("/", "");
                assTool.InternalToolChangedEvent += _InternalToolChangedEvent;
                List<string> list = _ToolContainersList.Where(tc => tc.Description.PageClass != NaClassStr)
                    .Select(tc => tc.Description.Name).ToList();
                assTool.InitToolsList(list);
            }
            else
            {
                if (newTool is Configuration_Wizards wizModule)
                {
                    wizModule.WizardChangedEvent += _WizardToolChangedEvent;
                }
                else
                {
                    // A tuning page's Prev is off on the first entry of _TuningPages and Next on
                    // the last. For example, with all three pages, Current Control gets prev false
                    // and next true.
                    if (newTool is ITuningPage asTuningPage)
                    {
                        bool prev = containerWithTool.Description.Name != _TuningPages.First();
                        bool next = containerWithTool.Description.Name != _TuningPages.Last();

                        asTuningPage.SetPrevNextButtonsState(prev, next);
                        asTuningPage.InternalToolChangedEvent += _InternalToolChangedEvent;
                    }
                }
            }

            // The page is stored before viewer wiring and the special action, so that action
            // receives a container whose Tool is already set.
            containerWithTool.Tool = newTool;

            if (newTool is IRecordingTool newRecTool)
            {
                // PIV and Gantry pages are not pushed a viewer here: they are given their shared
                // PIV viewer and ask for others through RequestGraphicViewerControl. A
                // Tuning_PIVControl under any other name gets no viewer.
                if (newTool is Tuning_PIVControl asTunePIV)
                {
                    switch (containerWithTool.Description.Name)
                    {
                        // Special cases forTuningPIVControl for the two windows - "PIV" and "Gantry"
                        case "PIV":
                            asTunePIV.RequestGraphicViewerControl+=
                                RequestGraphicViewerControlHandlerPivDesign;
                            containerWithTool.GraphicViewer = _PIV_GVC;
                            break;
                        case "Gantry":
                            asTunePIV.RequestGraphicViewerControl+=
                                RequestGraphicViewerControlHandlerGantry;
                            containerWithTool.GraphicViewer = _PIV_G_GVC;
                            break;
                    }
                }
                else
                {
                    // The design page shares the main PTP viewer and uses the same handler as the
                    // main PIV page.
                    if (newTool is Design_Main)
                    {
                        (newTool as Design_Main).OnRequestGVC +=
                            RequestGraphicViewerControlHandlerPivDesign;
                        containerWithTool.GraphicViewer = _PTP_GVC;
                    }
                    else
                    {
                        // Every other recording tool owns a private viewer named after
                        // tuning_PIV_TabName and receives it at once.
                        containerWithTool.GraphicViewer = new GraphicViewerControl((int) Monitor.MonitorNames.PTP)
                        {
                            GraphParent = tuning_PIV_TabName,
                            FatherPageNameForDefaultDataRecSettingsFile = tuning_PIV_TabName
                        };

                        newRecTool.SetGraphicControl(containerWithTool.GraphicViewer);
                    }
                }
            }

            string paramName = containerWithTool.Description.Name;
            // The special action runs on every creation, after all built-in wiring.
            if (_SpecialInitActions.ContainsKey(paramName))
            {
                _SpecialInitActions[paramName](containerWithTool);
            }
        }
        /// <summary>
        /// Both handlers pick which PTP/PIV pair the request refers to, main or gantry, then pass
        /// the request to the shared logic.
        /// </summary>
        void RequestGraphicViewerControlHandlerPivDesign(string currentGVCstr, string requiredGVCstr)
        {
            _PTP_GVC_ToWork = _PTP_GVC;
            _PIV_GVC_ToWork = _PIV_GVC;
            RequestGraphicViewerControlHandler(currentGVCstr, requiredGVCstr);
        }
        void RequestGraphicViewerControlHandlerGantry(string currentGVCstr, string requiredGVCstr)
        {
            _PTP_GVC_ToWork = _PTP_G_GVC;
            _PIV_GVC_ToWork = _PIV_G_GVC;
            RequestGraphicViewerControlHandler(currentGVCstr, requiredGVCstr);
        }

        /// <summary>
        /// Acts on CurrentTool, not on the page that raised the request, so the requester must be
        /// the tool shown now. The requested name is mapped to the chosen pair's viewer, the
        /// connection moves only when needed, and then the viewer is handed to the tool.
        /// </summary>
        void RequestGraphicViewerControlHandler(string currentGVCstr, string requiredGVCstr)
        {
            if (CurrentTool.Tool is IRecordingTool toolOwner)
            { 
                GraphicViewerControl requiredGVC;
                // For example, when connected with current "PTP" and required "PIV", needToConnect
                // stays true, so the tool's dynamic viewer disconnects and the PIV viewer connects
                // to Axis. A required name equal to the current one leaves it false.
                bool needToConnect = CommAPIWrapper.Instance.IsConnected;

                if (requiredGVCstr == Monitor.MonitorNames.PIV.ToString())
                {
                    requiredGVC = _PIV_GVC_ToWork;
                    needToConnect &= currentGVCstr != Monitor.MonitorNames.PIV.ToString();
                }
                else if (requiredGVCstr == Monitor.MonitorNames.PTP.ToString())
                {
                    requiredGVC = _PTP_GVC_ToWork;
                    needToConnect &= currentGVCstr != Monitor.MonitorNames.PTP.ToString();
                }
                else
                {
                    // Only the PIV and PTP monitor names are accepted; any other name throws.
                    throw new Exception(Local.Format(Local.InvalidGraphRequestError,
                            CurrentTool.Description.PageClass, CommonStrings.ContactForSupport)
                    );
                }

                if (needToConnect)
                {
                    CurrentTool.GraphicViewerForDynamicTools.Disconnect();
                    requiredGVC.Connect(Axis);
                }

                // When the tool had no viewer before, the container's viewer is set and then
                // cleared again, and the tool forfeits its graphic control before receiving the
                // new viewer.
                bool prevGraphicViewerWasNull = CurrentTool.GraphicViewer == null;
                CurrentTool.GraphicViewer = requiredGVC;
                if (prevGraphicViewerWasNull)
                {
                    CurrentTool.GraphicViewer = null;
                    toolOwner.ForfeitGraphicControl(true);
                }
                toolOwner.SetGraphicControl(requiredGVC);
            }
            else
            {
                // A request is valid only while the current tool is a recording tool; otherwise it
                // throws.
                throw new Exception(Local.Format(Local.GraphicViewerRequestError,
                    CommonStrings.ContactForSupport));
            }
        }
    }
}
