/*
 * Keeps a palette of diagram blocks that the view binds to through property-change notifications.
 * Two BlockTypeCatalog instances, one for built-in blocks and one for user-defined blocks, map
 * category names to lists of blocks. ReadBlocksLibraries clears a catalog and refills it from the
 * .c library files and .sub subsystem files of a folder. Choosing a blocks type picks the
 * displayed catalog and restores its last category. Choosing a category swaps the displayed block
 * list, which relabels the blocks and recomputes the cell size. HandleCurrentHItemChanged adds or
 * removes state-machine, subsystem and port blocks in the built-in catalog as the edited item
 * changes.
 */
using DrawControl.BlocksLibrary;
using DrawControl.Blocks;
using MindFusion.Diagramming.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DrawControl.Blocks.Subsystem;
using GeneralServices;
using System.Text;
using PCSuiteControls;
using QualaTix;

namespace DrawControl.Models
{
    /// <summary>
    /// Every public setter raises PropertyChanged by name without comparing old and new values, so
    /// assigning the same value still notifies and still runs side effects such as rebuilding the
    /// block list.
    /// </summary>
    public class BlocksExplorerM : INotifyPropertyChanged
    {
        public const string UserDefinedTypeStr = "User-Defined libraries";
        public const string BuiltInTypeStr = "Built-In libraries";
        public const string PopularCategoryStr = "Commonly used";
        public const string AllCategoryStr = "All";
        public const string SubsystemsCategoryStr = "Subsystems";
        public const string SavedSubsystemsCategoryStr = "Saved Subsystems";
        public const string ConnectionsCategoryStr = "Connections";
        public const string MathCategoryStr = "Math";
        public const string ZFilterCategoryStr = "z-Filter";
        public const string SFilterCategoryStr = "s-Filter";
        public const string StateMachineCategoryStr = "State Machine";
        /// <summary>
        /// Kept so that the same subsystem instance can be put back into the Subsystems category
        /// after HandleCurrentHItemChanged removed the whole category.
        /// </summary>
        private SubsystemBlock _SampleSubsystem;

        public static System.Version FileFormatVersion => new System.Version(1, 3);

        /// <summary>
        /// Set only by the constructor and OnSelectedBlocksTypeChanged; the SelectedCategory setter
        /// reads from and writes to whichever catalog this holds.
        /// </summary>
        public BlockTypeCatalog CurrentBlocksCatalogDisplayed { get; private set; }

        public bool IsToolEnable
        {
            get => _IsToolEnable;
            set
            {
                _IsToolEnable = value;
                OnPropertyChanged("IsToolEnable");
            }
        }
        /// <summary>
        /// Choices for the blocks type selector; the code compares SelectedBlocksType against these
        /// exact strings to choose a catalog.
        /// </summary>
        public List<string> Types { get; } = new List<string>() { BuiltInTypeStr, UserDefinedTypeStr };

        public BlockTypeCatalog BuiltInBlocksCatalog { get; } = new BlockTypeCatalog(BuiltInTypeStr);
        public BlockTypeCatalog UserDefinedBlocksCatalog { get; } = new BlockTypeCatalog(UserDefinedTypeStr);
        public LibrariesHolder Libraries { get; } = new LibrariesHolder();


        private List<BaseBlock> _CurrBlocksDisplay;

        private BaseBlock _SelectedBlock;
        private bool _UserDefinedLibraryPathExist;
        private bool _IsToolEnable = true;
        private string _SelectedBlocksType;

        /// <summary>
        /// Order matters here: ReadBlocksLibraries clears the built-in catalog, so the built-in
        /// library files must be read before the factory blocks below are added, or those blocks
        /// would be wiped.
        /// </summary>
        public BlocksExplorerM(DCControl dCControl)
        {
            CurrentBlocksCatalogDisplayed = BuiltInBlocksCatalog;
            try
            {
                ReadBlocksLibraries(BuiltInTypeStr, DiagramSettings.DiagramSettingsManager.DrawControlLibPath);
            }
            catch (Exception e)
            {
                // A built-in library that fails to load flags the control before the exception
                // leaves the constructor; a missing folder fails here too, because
                // Directory.GetFiles throws when the path does not exist.
                dCControl.InvalidLibraryFile = true;
                throw e;
            }

            _SampleSubsystem = BuiltInBlocksFactory.CreateSubsystemBlock();
            BuiltInBlocksCatalog.AddBlockToCategory(SubsystemsCategoryStr, _SampleSubsystem);
            BuiltInBlocksCatalog.AddBlockToCategory(StateMachineCategoryStr, BuiltInBlocksFactory.CreateStateMachineBlock());
            BuiltInBlocksCatalog.AddBlockToCategory(ConnectionsCategoryStr, BuiltInBlocksFactory.CreateZeroBlock(false));
            BuiltInBlocksCatalog.AddBlockToCategory(ConnectionsCategoryStr, BuiltInBlocksFactory.CreateTerminatorBlock(false));
            BuiltInBlocksCatalog.AddBlockToCategory(MathCategoryStr, BuiltInBlocksFactory.CreateExpressionBlock());
            BuiltInBlocksCatalog.AddBlockToCategory(MathCategoryStr, BuiltInBlocksFactory.CreateSumBlock());
            BuiltInBlocksCatalog.AddBlockToCategory(MathCategoryStr, BuiltInBlocksFactory.CreateFunctionsBlock());
            BuiltInBlocksCatalog.AddBlockToCategory(ZFilterCategoryStr , BuiltInBlocksFactory.CreateZFilterBlock());
            BuiltInBlocksCatalog.AddBlockToCategory(SFilterCategoryStr , BuiltInBlocksFactory.CreateSFilterBlock());
            BuiltInBlocksCatalog.AddBlockToCategory(ConnectionsCategoryStr, BuiltInBlocksFactory.CreateToBlock());
            BuiltInBlocksCatalog.AddBlockToCategory(ConnectionsCategoryStr, BuiltInBlocksFactory.CreateFromBlock());

            // The stored setting is used when it can be read; otherwise the default user-defined
            // folder is used. An empty result means there is no user-defined library.
            string userDefinedLibPathFromSettings =
                SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("DrawControl_UserDefinedBlocks",
                    DiagramSettings.DiagramSettingsManager.UserDefinedBlocksDir);

            if (!string.IsNullOrEmpty(userDefinedLibPathFromSettings) && Directory.Exists(userDefinedLibPathFromSettings))
            {
                // Unlike the built-in load, a failure here is not caught and leaves the
                // constructor directly.
                ReadBlocksLibraries(UserDefinedTypeStr, userDefinedLibPathFromSettings);
            }
            else
            {
                UserDefinedLibraryPathExist = false;
            }

            // Until this point SelectedBlocksType was null, so the earlier display refreshes fell
            // back to the built-in catalog; this assignment runs the refresh again with the type
            // set.
            SelectedBlocksType = BuiltInTypeStr;
        }
        private List<string> _CurrCategories = new List<string>();
        public List<string> CurrCategories
        {
            get => _CurrCategories;
            set
            {
                _CurrCategories = value;
                OnPropertyChanged("CurrCategories");
            }
        }

        /// <summary>
        /// Starts empty; the first display refresh replaces it with the catalog's LastCategory.
        /// </summary>
        private string _SelectedCategory = "";
        public string SelectedCategory
        {
            get => _SelectedCategory;

            // A null value is ignored, so the previous category and block list stay. Otherwise the
            // value is stored as the LastCategory of the catalog now shown, so each catalog keeps
            // its own choice across type switches. An unknown category yields a fresh empty list
            // rather than an error.
            set
            {
                if (value == null)
                {
                    return;
                }
                _SelectedCategory = value;
                CurrentBlocksCatalogDisplayed.LastCategory = value;
                CurrBlocksDisplay = CurrentBlocksCatalogDisplayed.GetBlocksFromCategory(value);
                
                OnPropertyChanged("SelectedCategory");
            }
        }

        public List<BaseBlock> CurrBlocksDisplay
        {
            get => _CurrBlocksDisplay;

            // Labels and cell size are recomputed before the change is raised, so the view reads
            // final values. Both helpers iterate the new list, so it must not be null;
            // GetBlocksFromCategory never returns null.
            set
            {
                _CurrBlocksDisplay = value;
                UpdateLabels(); 
                UpdateMaxWidthAndHeight();
                OnPropertyChanged("CurrBlocksDisplay");
            }
        }

        /// <summary>
        /// Copies each displayed block's SData.Name into its list-view label.
        /// </summary>
        private void UpdateLabels()
        {
            foreach (BaseBlock block in CurrBlocksDisplay)
            {
                NodeListView.SetLabel(block, block.SData.Name);
            }
        }

        public BaseBlock SelectedBlock
        {
            get => _SelectedBlock;

            set
            {
                _SelectedBlock = value;
                OnPropertyChanged("SelectedBlock");
            }
        }

        private bool _ShowNotDefinedUserLibraryPathError;

        /// <summary>
        /// The path error is shown only while the user-defined type is selected, and setting this
        /// flag to true always hides it.
        /// </summary>
        public bool UserDefinedLibraryPathExist
        {
            get => _UserDefinedLibraryPathExist;

            set
            {
                _UserDefinedLibraryPathExist = value;
                ShowNotDefinedUserLibraryPathError = !value && SelectedBlocksType == UserDefinedTypeStr;
                OnPropertyChanged("UserDefinedLibraryPathExist");
            }
        }

        public string SelectedBlocksType
        {
            get => _SelectedBlocksType;

            set
            {
                _SelectedBlocksType = value;
                OnSelectedBlocksTypeChanged();
                OnPropertyChanged("SelectedBlocksType");
            }
        }

        private double _MaxBlockWidth;

        public double MaxBlockWidth
        {
            get => _MaxBlockWidth;

            set
            {
                _MaxBlockWidth = value;
                OnPropertyChanged("MaxBlockWidth");
            }
        }

        private double _MaxBlockHeight;

        public double MaxBlockHeight
        {
            get => _MaxBlockHeight;

            set
            {
                _MaxBlockHeight = value;
                OnPropertyChanged("MaxBlockHeight");
            }
        }

        public bool ShowNotDefinedUserLibraryPathError
        {
            get => _ShowNotDefinedUserLibraryPathError;

            set
            {
                _ShowNotDefinedUserLibraryPathError = value;
                OnPropertyChanged("ShowNotDefinedUserLibraryPathError");
            }
        }

        private bool _ShowNotFoundLibrariesFilesInDirectoryError;

        public bool ShowNotFoundLibrariesFilesInDirectoryError
        {
            get => _ShowNotFoundLibrariesFilesInDirectoryError;

            set
            {
                _ShowNotFoundLibrariesFilesInDirectoryError = value;
                OnPropertyChanged("ShowNotFoundLibrariesFilesInDirectoryError");
            }
        }

        /// <summary>
        /// Sizes the palette cells from the largest displayed block, adding 20 to the width and 40
        /// to the height. Blocks of 60×40 and 100×30 give 120 wide and 80 high; an empty list gives
        /// 0 and 0.
        /// </summary>
        private void UpdateMaxWidthAndHeight()
        {
            double maxBlockWidth = 0;
            double maxBlockHeight = 0;
            foreach (var block in CurrBlocksDisplay)
            {
                DiagramNode diagramBlock = block;
                maxBlockWidth = Math.Max(diagramBlock.Bounds.Width + 20, maxBlockWidth);
                maxBlockHeight = Math.Max(diagramBlock.Bounds.Height + 40, maxBlockHeight);
            }
            MaxBlockWidth = maxBlockWidth;
            MaxBlockHeight = maxBlockHeight;
        }
        /// <summary>
        /// Rebuilds one catalog from a folder. The catalog is cleared, every *.c file is read as a
        /// block library and every *.sub file as a saved subsystem, and then the display is
        /// refreshed so that a reload shows at once. Any blocks type other than the user-defined
        /// string is treated as built-in.
        /// </summary>
        public void ReadBlocksLibraries(string blocksType, string directoryPath)
        {
            BlockTypeCatalog blocksCatalog = GetBlockCatalog(blocksType);
            InitializeBlockCatalog(blocksType, blocksCatalog);

            string[] files = GetFilesFromDirectory(directoryPath, "*.c");
            string[] subFiles = GetFilesFromDirectory(directoryPath, "*.sub");

            HandleEmptyUserDefinedDirectory(blocksType, files);
            // Library files are processed before subsystem files, and the user-defined flag is
            // passed on to the library reader.
            ProcessFiles(files, blocksCatalog, blocksType == UserDefinedTypeStr);
            ProcessSubFiles(subFiles, blocksCatalog);

            OnSelectedBlocksTypeChanged();
        }
        private BlockTypeCatalog GetBlockCatalog(string blocksType)
        {
            return blocksType == UserDefinedTypeStr ? UserDefinedBlocksCatalog : BuiltInBlocksCatalog;
        }
        /// <summary>
        /// For the user-defined catalog, blocks from an earlier load are first dropped from
        /// BlocksDB. That step reads the catalog while it is still full, so it must run before
        /// ClearAll.
        /// </summary>
        private void InitializeBlockCatalog(string blocksType, BlockTypeCatalog blocksCatalog)
        {
            if (blocksType == UserDefinedTypeStr)
            {
                if (UserDefinedLibraryPathExist)
                {
                    DeleteOldUserDefinedBlocksFromDB();
                }
                // Setting the flag to true also clears the path error through the property setter.
                UserDefinedLibraryPathExist = true;
            }
            blocksCatalog.ClearAll();
            // All and Commonly used are recreated empty so that they appear even when the folder
            // yields no blocks.
            blocksCatalog.AddBlocksToCategory(AllCategoryStr, new List<BaseBlock>()); 
            blocksCatalog.AddBlocksToCategory(PopularCategoryStr, new List<BaseBlock>());
        }

        /// <summary>
        /// Adapts the built-in catalog to the item now being edited. Inside a state machine, the
        /// State Machine category gets its state, function, includes and globals blocks, the
        /// Subsystems category is removed, and State Machine is selected. For other items those
        /// blocks are removed by type and the sample subsystem returns. In both branches, port
        /// blocks are removed for a root item and added for any other item.
        /// </summary>
        public void HandleCurrentHItemChanged(Interfaces.IHierarchical hItem)
        {
            bool isRoot = hItem.IsRoot;

            if (hItem is Blocks.StateMachine.StateMachineBlock)
            {
                if (!BuiltInBlocksCatalog.GetBlocksFromCategory(StateMachineCategoryStr).Any(b => b.SData.Type == "State"))
                {
                    BuiltInBlocksCatalog.AddBlockToCategory(StateMachineCategoryStr, BuiltInBlocksFactory.CreateStateBlock());
                    BuiltInBlocksCatalog.AddBlockToCategory(StateMachineCategoryStr, BuiltInBlocksFactory.CreateSMFunctionBlock());
                    BuiltInBlocksCatalog.AddBlockToCategory(StateMachineCategoryStr, BuiltInBlocksFactory.CreateIncludesBlock());
                    BuiltInBlocksCatalog.AddBlockToCategory(StateMachineCategoryStr, BuiltInBlocksFactory.CreateGlobalsBlockBlock());
                }

                // Removing the category drops only its key; the blocks it held stay in the All
                // lists.
                BuiltInBlocksCatalog.RemoveCategory(SubsystemsCategoryStr);
                if (CurrentBlocksCatalogDisplayed == BuiltInBlocksCatalog)
                {
                    SelectedCategory = StateMachineCategoryStr;
                }
                else
                {
                    BuiltInBlocksCatalog.LastCategory = StateMachineCategoryStr;
                }

                if (isRoot)
                {
                    RemoveStateMachinePortBlocks();
                }
                else
                {
                    if (!BuiltInBlocksCatalog.GetBlocksFromCategory(StateMachineCategoryStr).Any(b => b.SData.Type == "SignalPort"))
                    {
                        CreateAndAddStateMachineInPortAndOutPort();
                    }
                }
            }
            else
            {
                RemoveStateMachinePortBlocks();
                // These type names must match the SData.Type of the blocks the factory created; a
                // block that is absent is skipped without error.
                BuiltInBlocksCatalog.RemoveBlockFromCategory(StateMachineCategoryStr, "State");
                BuiltInBlocksCatalog.RemoveBlockFromCategory(StateMachineCategoryStr, "Function");
                BuiltInBlocksCatalog.RemoveBlockFromCategory(StateMachineCategoryStr, "Includes");
                BuiltInBlocksCatalog.RemoveBlockFromCategory(StateMachineCategoryStr, "Globals");

                // Re-adding the kept instance recreates the Subsystems category; if the block is
                // already there, the Contains check in AddBlockToCategory skips it.
                BuiltInBlocksCatalog.AddBlockToCategory(SubsystemsCategoryStr, _SampleSubsystem);
                if (isRoot)
                {
                    RemoveSubsystemPortBlocks();
                }
                else
                {
                    if (!BuiltInBlocksCatalog.GetBlocksFromCategory(SubsystemsCategoryStr).Any(b => b.SData.Type == "SInPort"))
                    {
                        CreateAndAddSubsystemInPortAndOutPort();
                    }
                }
            }
            // The displayed list is the catalog's own list object, so blocks added above already
            // appear in it. Labels and sizes, however, are recomputed only when CurrBlocksDisplay
            // is reassigned; Refresh forces that, and then the category list is reloaded.
            Refresh();
            CurrCategories = CurrentBlocksCatalogDisplayed.Categories;
            
        }

        /// <summary>
        /// Reassigns the current category by passing through Commonly used and back, which rebuilds
        /// labels and sizes and raises the notifications even though the category does not change.
        /// This runs only when the category list, as it stood before the caller's update, contains
        /// Commonly used.
        /// </summary>
        private void Refresh()
        {
            if (CurrCategories.Contains(PopularCategoryStr))
            {
                var storedCategory = SelectedCategory;
                SelectedCategory = BlocksExplorerM.PopularCategoryStr;
                SelectedCategory = storedCategory;
            }
        }

        /// <summary>
        /// Creates fresh in and out port blocks on each call; RemoveSubsystemPortBlocks later finds
        /// them only by the type names it lists.
        /// </summary>
        public void CreateAndAddSubsystemInPortAndOutPort()
        {
            BuiltInBlocksCatalog.AddBlockToCategory(SubsystemsCategoryStr, BuiltInBlocksFactory.CreateSubsystemInPortBlock());
            BuiltInBlocksCatalog.AddBlockToCategory(SubsystemsCategoryStr, BuiltInBlocksFactory.CreateSubsystemOutPortBlock());
        }

        public void CreateAndAddStateMachineInPortAndOutPort()
        {
            BuiltInBlocksCatalog.AddBlockToCategory(StateMachineCategoryStr, BuiltInBlocksFactory.CreateStateMachineSignalPortBlock());
            BuiltInBlocksCatalog.AddBlockToCategory(StateMachineCategoryStr, BuiltInBlocksFactory.CreateStateMachineStateVariablePortBlock());
            BuiltInBlocksCatalog.AddBlockToCategory(StateMachineCategoryStr, BuiltInBlocksFactory.CreateStateMachineSignalOutPortBlock());
        }

        /// <summary>
        /// Each call removes at most one block per type, because RemoveBlockFromCategory stops at
        /// the first match.
        /// </summary>
        public void RemoveSubsystemPortBlocks()
        {
            BuiltInBlocksCatalog.RemoveBlockFromCategory(SubsystemsCategoryStr, "SInPort");
            BuiltInBlocksCatalog.RemoveBlockFromCategory(SubsystemsCategoryStr, "SOutPort");
        }

        public void RemoveStateMachinePortBlocks()
        {
            BuiltInBlocksCatalog.RemoveBlockFromCategory(StateMachineCategoryStr, "SignalPort");
            BuiltInBlocksCatalog.RemoveBlockFromCategory(StateMachineCategoryStr, "StateVar");
            BuiltInBlocksCatalog.RemoveBlockFromCategory(StateMachineCategoryStr, "SignalOut");
        }

        private string[] GetFilesFromDirectory(string directoryPath, string searchPattern)
        {
            return Directory.GetFiles(directoryPath, searchPattern);
        }

        /// <summary>
        /// Only *.c files count, so a folder that holds only .sub files is still reported as empty.
        /// The result is kept in NoFilesInUserDefinedDirectory so that the error can be restored
        /// when the user switches back to user-defined blocks.
        /// </summary>
        private void HandleEmptyUserDefinedDirectory(string blocksType, string[] files)
        {
            if (blocksType == BlocksExplorerM.UserDefinedTypeStr)
            {
                NoFilesInUserDefinedDirectory = files.Length == 0;
                ShowNotFoundLibrariesFilesInDirectoryError = files.Length == 0;
            }
        }

        /// <summary>
        /// Any failure is rethrown with a localized message that names the file. This stops the
        /// loop: later files are not read, and blocks from earlier files stay in the catalog.
        /// </summary>
        private void ProcessFiles(string[] files, BlockTypeCatalog blocksCatalog, bool isUserDefined)
        {
            foreach (var file in files)
            {
                try
                {
                    var libraryData = BlocksLibraryReader.ReadBlocksLibraryFile(file, isUserDefined);
                    AddBlocksToCatalog(libraryData, blocksCatalog);
                    // A library is registered only after its blocks were added to the catalog; the
                    // flag tells LibrariesHolder whether the catalog is the built-in one.
                    Libraries.AddLibrary(libraryData, blocksCatalog.Type == BlocksExplorerM.BuiltInTypeStr);
                }
                catch (Exception ex)
                {
                    throw new Exception(Local.Format(Local.FileErrorMessage, file, ex.Message));
                }
            }
        }
        /// <summary>
        /// Unlike library files, a broken subsystem file does not throw. A modal dialog names the
        /// file and the error, and the loop stops, so the remaining .sub files are not loaded.
        /// </summary>
        private void ProcessSubFiles(string[] files, BlockTypeCatalog blocksCatalog)
        {
            foreach (var file in files) 
            {
                try
                {
                    var subsystem = Blocks.Subsystem.SubsystemBlock.ReadSubFile(file);
                    // Keeps the saved size but moves the block to the origin, dropping the
                    // position it was saved with.
                    subsystem.Bounds = new System.Windows.Rect(0, 0, subsystem.Bounds.Width, subsystem.Bounds.Height);
                    blocksCatalog.AddBlockToCategory(SavedSubsystemsCategoryStr, subsystem);
                    subsystem.Repaint(true);
                }
                catch (Exception e)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("File: ").AppendLine(file);
                    sb.Append("Error: ").AppendLine(e.Message);
                    sb.AppendLine("Please fix the file and restart the application.");

                    ModalDialogHandler.Instance.Show("Block Library Error", sb.ToString());
                    break;
                }
            }
        }

        /// <summary>
        /// Each definition becomes a NormalBlock on its own new Diagram and is filed under the
        /// category its SData names. AddBlockToCategory also places it in All, in its library list
        /// and, when it is popular, in Commonly used.
        /// </summary>
        private void AddBlocksToCatalog(LibraryData libraryData, BlockTypeCatalog blocksCatalog)
        {
            foreach (var blockDefn in libraryData.BlocksDefinitions.BlockDefinitions)
            {
                var block = new NormalBlock(new Diagram(), blockDefn.AData, blockDefn.SData);
                blocksCatalog.AddBlockToCategory(block.SData.Category, block);
            }
        }

        /// <summary>
        /// Walks every category list, so a block that is listed several times, as in All and in its
        /// library list, is removed by type more than once.
        /// </summary>
        public void DeleteOldUserDefinedBlocksFromDB()
        {
            foreach (var currBlock in UserDefinedBlocksCatalog.BlocksFromCategory.Values.SelectMany(x => x))
            {
                BlocksDB.Instance.Blocks.Remove(currBlock.SData.Type);
            }
        }

        /// <summary>
        /// Picks the catalog for the selected type, restores its last category and sets the error
        /// flags. For user-defined blocks it shows the path error when no path is set and otherwise
        /// the empty-folder error; for built-in blocks both errors are cleared. The block list is
        /// fetched again after the category list is set.
        /// </summary>
        private void OnSelectedBlocksTypeChanged()
        {
            CurrentBlocksCatalogDisplayed = SelectedBlocksType == UserDefinedTypeStr ? UserDefinedBlocksCatalog : BuiltInBlocksCatalog;
            SelectedCategory = CurrentBlocksCatalogDisplayed.LastCategory;
            if (SelectedBlocksType == UserDefinedTypeStr)
            {
                if (!UserDefinedLibraryPathExist)
                {
                    ShowNotDefinedUserLibraryPathError = true;
                }
                else
                {
                    ShowNotFoundLibrariesFilesInDirectoryError = NoFilesInUserDefinedDirectory;
                }
            }
            else
            {
                ShowNotFoundLibrariesFilesInDirectoryError = false;
                ShowNotDefinedUserLibraryPathError = false;
            }
            CurrCategories = CurrentBlocksCatalogDisplayed.Categories;
            CurrBlocksDisplay = CurrentBlocksCatalogDisplayed.GetBlocksFromCategory(SelectedCategory);
        }

        /// <summary>
        /// Runs when the user-defined folder is unset. It removes those blocks from BlocksDB while
        /// the catalog still holds them, then empties the catalog so that not even All remains, and
        /// refreshes the view.
        /// </summary>
        public void OnUserDefinedPathUndefined()
        {
            DeleteOldUserDefinedBlocksFromDB();
            UserDefinedLibraryPathExist = false;
            UserDefinedBlocksCatalog.ClearAll();
            OnSelectedBlocksTypeChanged();
        }

        /// <summary>
        /// Remembers whether the last user-defined load found no *.c files, for use when the type
        /// selection changes.
        /// </summary>
        private bool NoFilesInUserDefinedDirectory;

        //INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Holds one palette's blocks by category name. A block is always filed in its own category, in
    /// All and in "All - " followed by its library name, so these lists overlap and share
    /// instances.
    /// </summary>
    public class BlockTypeCatalog
    {
        public string Type { get; set; }
        public Dictionary<string, List<BaseBlock>> BlocksFromCategory { get; set; }
        public List<string> Categories => GetCategories();
        /// <summary>
        /// Starts at Commonly used and survives ClearAll, so a reload reopens the category the user
        /// last chose.
        /// </summary>
        public string LastCategory { get; set; } = BlocksExplorerM.PopularCategoryStr;

        public BlockTypeCatalog(string type)
        {
            Type = type;
            BlocksFromCategory = new Dictionary<string, List<BaseBlock>>();
        }

        public List<BaseBlock> GetAllBlocks()
        {
            return BlocksFromCategory.Values.SelectMany(x => x).ToList();
        }

        /// <summary>
        /// Creates the category even when the list is empty, which is how empty categories are made
        /// visible.
        /// </summary>
        public void AddBlocksToCategory(string category, List<BaseBlock> blocks)
        {
            EnsureCategoryExists(category);
            foreach (var currBlock in blocks)
            {
                AddBlockToCategory(category, currBlock);
            }
        }

        /// <summary>
        /// A block already in the named category is ignored. For example, a popular NormalBlock
        /// from library Lib filed in Math ends up in Math, Commonly used, All and All - Lib.
        /// </summary>
        public void AddBlockToCategory(string category, BaseBlock block)
        {
            EnsureCategoryExists(category);
            if (BlocksFromCategory[category].Contains(block))
            {
                return;
            }
            BlocksFromCategory[category].Add(block);
            if (block is NormalBlock normalBlock && normalBlock.AData.IsPopular)
            {
                EnsureCategoryExists(BlocksExplorerM.PopularCategoryStr);
                BlocksFromCategory[BlocksExplorerM.PopularCategoryStr].Add(block);
            }
            EnsureCategoryExists(BlocksExplorerM.AllCategoryStr);
            if (!BlocksFromCategory[BlocksExplorerM.AllCategoryStr].Contains(block))
            {
                BlocksFromCategory[BlocksExplorerM.AllCategoryStr].Add(block);
            }
            string library = block.SData.LibraryName;
            var LibraryAllCategory = BlocksExplorerM.AllCategoryStr + " - " + library;
            EnsureCategoryExists(LibraryAllCategory);
            if (!BlocksFromCategory[LibraryAllCategory].Contains(block))
            {
                BlocksFromCategory[LibraryAllCategory].Add(block);
            }
        }

        public List<BaseBlock> GetBlocksFromCategory(string category)
        {
            if (!BlocksFromCategory.ContainsKey(category))
            {
                return new List<BaseBlock>();
            }
            return BlocksFromCategory[category];
        }

        /// <summary>
        /// Removes the first block of that type from the category and from All, but leaves it in
        /// Commonly used and in its library list. All always exists here, because any block added
        /// through AddBlockToCategory creates it. Returning right after Remove matters, since
        /// continuing the foreach over a changed list would throw. Returns false when the category
        /// or the type is absent.
        /// </summary>
        public bool RemoveBlockFromCategory(string category, string blockType)
        {
            if (!BlocksFromCategory.ContainsKey(category))
            {
                return false;
            }
            foreach (var block in BlocksFromCategory[category])
            {
                if (block.SData.Type == blockType)
                {
                    BlocksFromCategory[category].Remove(block);
                    if (BlocksFromCategory[BlocksExplorerM.AllCategoryStr].Contains(block))
                    {
                        BlocksFromCategory[BlocksExplorerM.AllCategoryStr].Remove(block);
                    }
                    return true;
                }
            }

            return false;
        }

        public void EnsureCategoryExists(string category)
        {
            if (!BlocksFromCategory.ContainsKey(category))
            {
                BlocksFromCategory[category] = new List<BaseBlock>();
            }
        }

        public void RemoveCategory(string category)
        {
            if (BlocksFromCategory.ContainsKey(category))
            {
                BlocksFromCategory.Remove(category);
            }
        }

        /// <summary>
        /// Removes every category, including All and Commonly used; LastCategory is kept.
        /// </summary>
        public void ClearAll()
        {
            Categories.Clear();
            BlocksFromCategory.Clear();
        }

        /// <summary>
        /// Orders categories for the selector: All first, then the per-library All lists, then
        /// Commonly used, then every other category, each group in the dictionary's enumeration
        /// order. For example, the keys Math, All - Lib, All and Commonly used give All, All - Lib,
        /// Commonly used, Math.
        /// </summary>
        private List<string> GetCategories()
        {
            var allCategoryKeys = BlocksFromCategory.Keys.Where(key => key == BlocksExplorerM.AllCategoryStr);
            var libraryCategories = BlocksFromCategory.Keys.Where(key => key.StartsWith(BlocksExplorerM.AllCategoryStr + " -"));
            var commonlyUsedCategoryKeys = BlocksFromCategory.Keys.Where(key => key == BlocksExplorerM.PopularCategoryStr);
            var otherCategories = BlocksFromCategory.Keys.Where(key => !key.StartsWith("All") && key != BlocksExplorerM.PopularCategoryStr);

            return allCategoryKeys.Concat(libraryCategories).Concat(commonlyUsedCategoryKeys).Concat(otherCategories).ToList();
        }
    }
}
