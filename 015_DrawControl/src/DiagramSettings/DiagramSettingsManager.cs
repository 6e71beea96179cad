/*
 * Keeps one shared instance that reads and writes the diagram editor's settings through
 * SettingsHandler.Instance, using keys prefixed "DrawControl_", and builds the working folder
 * paths. The first read of Instance runs the constructor, which creates the resource, user-block
 * and compilation-output folders if they are absent. Each setting property reads the store on
 * every access. LoadSettings copies those values into a DiagramSettingsContainer, and SaveSettings
 * writes each field back as its ToString text.
 */
using System;
using GeneralServices;
using MindFusion.Diagramming.Wpf;
using System.IO;
using DrawControl.Enums;

namespace DrawControl.DiagramSettings
{
    public class DiagramSettingsManager
    {
        /// <summary>
        /// Lazy delays construction, and so folder creation, until Instance is first read. Its
        /// default thread-safety mode runs the factory only once, even when several threads read at
        /// the same time.
        /// </summary>
        private static readonly Lazy<DiagramSettingsManager> _Lazy =
            new Lazy<DiagramSettingsManager>(() => new DiagramSettingsManager());

        private DiagramSettingsManager()
        {
            try
            {
                // The parent folder is created first. Any exception from these checks or creations
                // lands in the empty catch, so an unwritable suite folder leaves the folders
                // missing without failing construction.
                if (!Directory.Exists(DrawControlDir))
                {
                    Directory.CreateDirectory(DrawControlDir);
                }

                if (!Directory.Exists(UserDefinedBlocksDir))
                {
                    Directory.CreateDirectory(UserDefinedBlocksDir);
                }

                if (!Directory.Exists(CompilationOutputDir))
                {
                    Directory.CreateDirectory(CompilationOutputDir);
                }
            }
            catch
            {

            }


        }


        /// <summary>
        /// This is plain concatenation with no separator: a PCSuiteDir of C:\Suite\ gives
        /// C:\Suite\DrawControlResources, so the folder only nests correctly when PCSuiteDir ends
        /// in a separator.
        /// </summary>
        public static string DrawControlDir => SettingsHandler.Instance.PCSuiteDir + "DrawControlResources";

        public static string UserDefinedBlocksDir => $@"{DrawControlDir}\UserDefinedLibs";
        public static string CompilationOutputDir => $@"{DrawControlDir}\CompilationOutput";

        public static string DrawControlLibPath => @"PCSuiteData\DrawControlLib";

        /// <summary>
        /// Resolves to LocalApplicationData\PCSuite\DrawControlGCCRoot\, with the trailing
        /// backslash appended after Path.Combine.
        /// </summary>
        public static string GCCCodegenRootDir => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"PCSuite", DrawControlGCCRoot) + @"\";


        private const string DrawControlGCCRoot = "DrawControlGCCRoot";

        public static DiagramSettingsManager Instance => _Lazy.Value;

        public bool ShowGrid => SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("DrawControl_ShowGrid", true);

        public bool ShowExecutionOrder =>
            SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("DrawControl_ShowExecutionOrder", false);

        public GridStyle GridType => SettingsHandler.Instance.GetEnumSettingsDataSetDefaultOnFail("DrawControl_GridType", GridStyle.Lines);

        public bool ShowBlocksID => SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("DrawControl_ShowBlocksID", false);

        /// <summary>
        /// Falls back to the UserDefinedLibs folder under DrawControlDir, which is the same path
        /// the constructor creates.
        /// </summary>
        public string UserBlocksDir => SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("DrawControl_UserDefinedBlocks", UserDefinedBlocksDir);

        public string DCCOutputDir => SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("DrawControl_DCCOutput", CompilationOutputDir);

        public UserTypes UserType => SettingsHandler.Instance.GetEnumSettingsDataSetDefaultOnFail("DrawControl_UserType", UserTypes.Normal);


        public DiagramSettingsContainer LoadSettings()
        {
            return new DiagramSettingsContainer()
            {
                ShowGrid = ShowGrid,
                ShowExecutionOrder = ShowExecutionOrder,
                GridType = GridType,
                ShowBlocksID = ShowBlocksID,
                UserBlocksDir = UserBlocksDir,
                DCCOutputDir = DCCOutputDir,
                UserType = UserType
            };
        }

        /// <summary>
        /// Every field is stored as text, with booleans as True or False and enums by member name.
        /// UserBlocksDir and DCCOutputDir must be non-null because ToString is called on them.
        /// </summary>
        public void SaveSettings(DiagramSettingsContainer diagramSettingsContainer)
        {
            SettingsHandler.Instance.SetSettingsData("DrawControl_ShowGrid", diagramSettingsContainer.ShowGrid.ToString());
            SettingsHandler.Instance.SetSettingsData("DrawControl_GridType", diagramSettingsContainer.GridType.ToString());
            SettingsHandler.Instance.SetSettingsData("DrawControl_ShowBlocksID", diagramSettingsContainer.ShowBlocksID.ToString());
            SettingsHandler.Instance.SetSettingsData("DrawControl_UserDefinedBlocks", diagramSettingsContainer.UserBlocksDir.ToString());
            SettingsHandler.Instance.SetSettingsData("DrawControl_DCCOutput", diagramSettingsContainer.DCCOutputDir.ToString());
            SettingsHandler.Instance.SetSettingsData("DrawControl_UserType", diagramSettingsContainer.UserType.ToString());
            SettingsHandler.Instance.SetSettingsData("DrawControl_ShowExecutionOrder", diagramSettingsContainer.ShowExecutionOrder.ToString());

        }

        /// <summary>
        /// Returns a new container on each call, so callers may change it freely. Nothing is
        /// written to the store until the container is passed to SaveSettings.
        /// </summary>
        public DiagramSettingsContainer GetDefaultSettings()
        {
            return new DiagramSettingsContainer()
            {
                ShowGrid = true,
                ShowExecutionOrder = false,
                GridType = GridStyle.Lines,
                ShowBlocksID = false,
                UserBlocksDir = UserDefinedBlocksDir,
                DCCOutputDir = CompilationOutputDir,
                UserType = UserTypes.Normal
            };
        }

    }
}
