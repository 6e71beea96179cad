/*
 * Runs the find window. The user picks text or block-type search and a scope. The Find button
 * packs the current bound values into a FindConfigContainer and passes it to the selected
 * ScopeSearchBase, whose new result list replaces Results and refreshes the list box. The window
 * is its own DataContext, and SetProperty raises PropertyChanged for the bound properties. The
 * radio-button handlers parse each button's Tag into an enum field, and choosing block-type search
 * or a library refills the block-type list. Double-clicking a result checks it against its
 * scheme's tree, switches scheme and page if needed, scrolls the block to the centre and blinks
 * it.
 */
using SyvaZo.Services;
using DrawControl.Blocks;
using DrawControl.Enums;
using DrawControl.Find.Models;
using DrawControl.Interfaces;
using DrawControl.Models;
using GeneralServices;
using GeneralServices.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DrawControl.Find
{
    /// <summary>
    /// Interaction logic for FindWnd.xaml
    /// </summary>
    public partial class FindWnd : PCSuiteCommons.StyledWindow, INotifyPropertyChanged, IFloatingWindow
    {
        /// <summary>
        /// Owner control. Every scope and the double-click navigation reach the diagrams model
        /// through it.
        /// </summary>
        private readonly DCControl _DCControl;
        private FindTextOptions _SelectedTextOption;
        private FindTypeOptions _SelectedTypeOption;
        private FindOptions _SelectedFindOption;
        private string _SelectedBlockType;
        private bool _ShowResults;
        private List<FindResultM> _Results = new List<FindResultM>();
        private List<string> _BlockTypes = new List<string>();
        private string _TextToFind;
        /// <summary>
        /// Searches start case sensitive. The checkbox is bound two-way to IsCaseSensitive.
        /// </summary>
        private bool _IsCaseSensitive = true;

        public string WindowTitle => _WindowStr;
        /// <summary>
        /// Key string. It is shown as WindowTitle and used as the prefix for the saved position and
        /// on-top settings in ForceClose.
        /// </summary>
        private readonly string _WindowStr;
        public bool NotForSingleAxis => false;
        public string Axis { get; set; }

        #region ScopeOptions
        public List<ScopeSearchBase> Scopes { get; set; } 
        /// <summary>
        /// The Find button calls this scope's Find. It is bound two-way to the Look in combo box
        /// and set to the first scope in the constructor. It raises no change notification, so
        /// assignments made from code are not pushed to the combo box.
        /// </summary>
        public ScopeSearchBase ScopeSearch { get; set; }
        #endregion ScopeOptions

        /// <summary>
        /// Reads _DCControl, so it only works once the constructor has assigned that field.
        /// </summary>
        private DCDiagramControlM _DiagramControl => _DCControl.DiagramM;

        #region BingingProperties

        public FindOptions SelectedFindOption
        {
            get { return _SelectedFindOption; }
            set { SetProperty(ref _SelectedFindOption, value); }
        }

        public FindTypeOptions SelectedTypeOption
        {
            get { return _SelectedTypeOption; }
            set { SetProperty(ref _SelectedTypeOption, value); }
        }

        public FindTextOptions SelectedTextOption
        {
            get { return _SelectedTextOption; }
            set { SetProperty(ref _SelectedTextOption, value); }
        }

        public string SelectedBlockType
        {
            get { return _SelectedBlockType; }
            set { SetProperty(ref _SelectedBlockType, value); }
        }

        public bool ShowResults
        {
            get { return _ShowResults; }
            set { SetProperty(ref _ShowResults, value); }
        }

        /// <summary>
        /// Each search replaces the whole list. SetProperty compares list references, so a new list
        /// always notifies the list box, even when its items equal the old ones.
        /// </summary>
        public List<FindResultM> Results
        {
            get { return _Results; }
            set { SetProperty(ref _Results, value); }
        }

        public List<string> BlockTypes
        {
            get { return _BlockTypes; }
            set { SetProperty(ref _BlockTypes, value); }
        }

        public string TextToFind
        {
            get { return _TextToFind; }
            set { SetProperty(ref _TextToFind, value); }
        }

        public bool IsCaseSensitive
        {
            get { return _IsCaseSensitive; }
            set { SetProperty(ref _IsCaseSensitive, value); }
        }

        #endregion BindingProperties

        public FindWnd(DCControl dcControl)
        {
            InitializeComponent();
            
            _WindowStr = "FindWindow";
            // Bindings in the XAML resolve against this window's own properties.
            this.DataContext = this;

            _DCControl = dcControl;

            // The scopes are built after _DCControl is set because each one receives
            // _DiagramControl. Their order is the order of the Look in list, so the first one
            // becomes the default.
            CBOX_LookIn.ItemsSource = Scopes = new List<ScopeSearchBase>
            {
                new ScopeSearchAllHierarchical(_DiagramControl),
                new ScopeSearchThisHierarchical(_DiagramControl),
                new ScopeSearchAllSchemes(_DiagramControl),
            };

            ScopeSearch = Scopes.First(); //choose first scope by default
            ShowResults = true;
        }

        /// <summary>
        /// Выбор варианта - Text or BlockType
        /// </summary>
        private void FindOptionsRadioBtn_Checked(object sender, RoutedEventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb != null)
            {
                // Tag holds the enum member name. The backing field is written directly, so no
                // PropertyChanged is raised for SelectedFindOption.
                _SelectedFindOption = (FindOptions)Enum.Parse(typeof(FindOptions), rb.Tag.ToString());
            }

            if(SelectedFindOption == FindOptions.BlockType)
            {
                // The combo box is refilled each time block-type search is chosen, so it matches
                // the current library option.
                RefreshBlockTypes();
            }
        }

        /// <summary>
        /// Выбор варианта поиска по тексту
        /// </summary>
        private void TextRadioBtn_Checked(object sender, RoutedEventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb != null)
            {
                _SelectedTextOption = (FindTextOptions)Enum.Parse(typeof(FindTextOptions), rb.Tag.ToString());
            }
        }

        /// <summary>
        /// Выбор типа блока - built-in/user-defined/all
        /// Обновить соответственно перечень типов блоков
        /// </summary>
        private void TypeRadioBtn_Checked(object sender, RoutedEventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb != null)
            {
                _SelectedTypeOption = (FindTypeOptions)Enum.Parse(typeof(FindTypeOptions), rb.Tag.ToString());
            }
            // Runs on every library change, even while text search is active, so the list is ready
            // when block-type search is chosen.
            RefreshBlockTypes();
        }

        /// <summary>
        /// Выбор варианта в listbox'e - переключиться на другую схему
        /// по возможности перенаправить текущий вид схемы в нужный блок
        /// </summary>
        private void LBOX_Results_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var lbox = sender as ListBox;
            object selectedItem = lbox.SelectedItem;
            if (selectedItem != null)
            {
                // The tree is chosen by converting the result's SchemeAxis to an index. If its
                // check fails, the error label asks the user to search again and no navigation
                // happens.
                var findBlockResult = selectedItem as FindResultM;

                //Check if such block still exists in some tree
                if (!_DCControl.DiagramM.DiagramsTrees[SyvaZoAxisHelper.ToAxisIdx(findBlockResult.SchemeAxis)]
                        .ValidateSearchResult(findBlockResult))
                {
                    LBL_Error.Visibility = Visibility.Visible;
                    return;
                }
                LBL_Error.Visibility = Visibility.Collapsed;

                //Обработка перехода
                //При необходимости - переключиться на другую схему
                if (findBlockResult.SchemeAxis != _DCControl.DiagramM.CurrentDiagramTree.SchemeAxis)
                {
                    // The scheme is switched first so that CurrentDiagramTree is the result's tree
                    // when SetCurrentHItem runs on the next line.
                    _DCControl.SetSchemeAxis(findBlockResult.SchemeAxis);
                }
                _DCControl.DiagramM.CurrentDiagramTree.SetCurrentHItem(findBlockResult.HItem);

                //Перемещение видимого окна схемы в выбранный блок.
                //Блок отображается в центре окна схемы
                var currentView = findBlockResult.HItem.DiagramV;
                var selectedBlock = findBlockResult.Block;
                CenterNodeInDiagramView(selectedBlock, currentView);

                //Мигание выбранного блока
                BlinkBlock(selectedBlock);
            }
        }

        private System.Windows.Threading.DispatcherTimer _BlinkTimer;
        private MindFusion.Diagramming.Wpf.DiagramNode _BlinkNode;
        private Brush _BlinkOriginalBrush;

        private void BlinkBlock(MindFusion.Diagramming.Wpf.DiagramNode block)
        {
            if (_BlinkTimer != null && _BlinkTimer.IsEnabled)
            {
                _BlinkTimer.Stop();
                _BlinkNode.Brush = _BlinkOriginalBrush;
            }
            // Captured once so the last tick can put it back.
            Brush originalBrush = block.Brush;
            var highlightBrush = new SolidColorBrush(Colors.Yellow);

            int blinkCount = 0;
            // Ticks with counts 0, 2 and 4 show yellow and ticks 1, 3 and 5 restore the original,
            // so the block flashes three times. The seventh tick restores the brush and stops the
            // timer, about 2.1 s after the start.
            int maxBlinks = 6; // 3 раза включить-выключить

            var timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(300); // скорость мигания
            _BlinkTimer = timer;
            _BlinkNode = block;
            _BlinkOriginalBrush = originalBrush;
            // The lambda holds the timer, the counter and both brushes. A new blink stops this
            // timer and restores the original brush first.
            timer.Tick += (s, args) =>
            {
                if (blinkCount >= maxBlinks)
                {
                    block.Brush = originalBrush;
                    timer.Stop();
                    return;
                }

                block.Brush = (blinkCount % 2 == 0) ? highlightBrush : originalBrush;
                blinkCount++;
            };
            timer.Start();
        }

        private void CenterNodeInDiagramView(MindFusion.Diagramming.Wpf.DiagramNode node, DrawControl.Views.Diagrams.BaseDiagramV diagramV)
        {
            // Координаты центра блока
            double nodeCenterX = node.Bounds.X + node.Bounds.Width / 2;
            double nodeCenterY = node.Bounds.Y + node.Bounds.Height / 2;

            // Размер видимой области холста
            // Scale = ZoomFactor / 100
            double viewWidth = diagramV.Viewport.Width / (diagramV.ZoomFactor / 100.0);
            // Dividing by ZoomFactor/100 scales the viewport size to the node's coordinates. For
            // example, an 800-wide viewport at zoom 200 covers 400 units.
            double viewHeight = diagramV.Viewport.Height / (diagramV.ZoomFactor / 100.0);

            // Определено ли видимый центр схемы на эта точка - центр блока
            double desiredScrollX = nodeCenterX - viewWidth / 2;
            // With a node centre at X 1000 and 400 visible units, scroll X becomes 800, which puts
            // the centre in the middle of the view.
            double desiredScrollY = nodeCenterY - viewHeight / 2;

            // Ограничиваем, чтобы не уйти за пределы контента
            diagramV.ScrollX = Math.Max(0, desiredScrollX);
            // Only negative offsets are clamped. A node centre at X 120 gives -80, which becomes
            // 0, so a node near the top-left edge appears off-centre.
            diagramV.ScrollY = Math.Max(0, desiredScrollY);
        }

        /// <summary>
        /// Формировать новый пакет конфигурации поиска и вызвать метод поиска
        /// </summary>
        private void BTN_Find_Click(object sender, RoutedEventArgs e)
        {
            // Snapshot of the current bound values. Later changes in the UI do not affect a search
            // that has already been sent.
            FindConfigContainer findConfig = new FindConfigContainer
            {
                FindOption = SelectedFindOption,
                TextOption = SelectedTextOption,
                TypeOption = SelectedTypeOption,
                BlockType = SelectedBlockType,
                Text = TextToFind,
                CaseSensitive = IsCaseSensitive
            };

            Results = ScopeSearch.Find(findConfig);
            // Any shown error referred to the previous result list, so it is hidden.
            LBL_Error.Visibility = Visibility.Collapsed;
        }


        private void RefreshBlockTypes()
        {
            // The list is sorted in place and then assigned. If it is empty, SelectedBlockType
            // keeps its previous value.
            var blTypes = BlocksDB.Instance.GetBlocksType(SelectedTypeOption);
            blTypes.Sort();
            BlockTypes = blTypes;
            if (BlockTypes.Count > 0)
            {
                SelectedBlockType = BlockTypes[0];
            }
        }

        public void ForceClose()
        {
            // The position and on-top state are saved under keys built from _WindowStr before the
            // window closes.
            WindowPositionHelper.SaveWindowPosition(this, _WindowStr);
            SettingsHandler.Instance.SetSettingsData(_WindowStr + "_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            this.Close();
        }
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false) { }
        public void Disconnect() { }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Equal values return early, so PropertyChanged does not fire. CallerMemberName supplies
        /// the property name when this is called from a setter.
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
