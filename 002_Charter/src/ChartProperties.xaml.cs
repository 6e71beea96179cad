/*
 * Edits one chart's ChartData through a settings panel. SetPropetiesChartData copies the data into
 * the controls and fills the available and chart vector lists from the lines GraphsHandler holds
 * under GraphParent. The add and remove buttons move ChartLine objects between those two lists.
 * Selecting a chart line loads its colour, symbol, measurements, gain and offset into the editors,
 * whose change handlers write straight back to that line, guarded by _IgnoreChange.
 * BTN_BackToChart_Click checks the title and lines, copies the remaining control values into the
 * same ChartData and passes it to BackToChartEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GeneralServices.MUI_Units;
using ZedGraph;
using Color = System.Windows.Media.Color;

namespace Charter
{
    /// <summary>
    /// Interaction logic for ChartProperties.xaml
    /// </summary>
    public partial class ChartProperties : UserControl
    {
        #region Static Consts

        /// <summary>
        /// Caption of the dialog that reports a failed check in BTN_BackToChart_Click.
        /// </summary>
        public const string DataRecStr = "Data Recording";

        public const string M_None = "None";
        public const string M_Mean = "Mean";
        public const string M_PTP = "Peak To Peak";

        /// <summary>
        /// Both measurement combos bind to this list, and a line stores only the selected index, so
        /// Measurement1Idx and Measurement2Idx are positions here. Inserting or reordering entries
        /// changes what stored indices mean. M_None sits at index 0.
        /// </summary>
        public static List<string> MeasurementsStrings { get; } = new List<string>()
        {
            M_None,
            M_Mean,
            "Sum",
            "AC Sum",
            "Min",
            "Max",
            M_PTP,
            "Tolerance, %",
            "RMS",
            "AC RMS",
            "AC RMS, %",
            "Frequency",
            "Cycle Time"
        };

        /// <summary>
        /// Symbols offered in the symbol combo; a line whose symbol is not in this list is shown as
        /// SymbolType.None when selected.
        /// </summary>
        private static readonly List<SymbolType> SupportedSymbolTypes = new List<SymbolType>
        {
            SymbolType.None,
            SymbolType.Circle,
            SymbolType.Diamond,
            SymbolType.Plus,
            SymbolType.Square,
            SymbolType.Star,
            SymbolType.Triangle,
            SymbolType.TriangleDown
        };

        #endregion //Static Consts
        
        /// <summary>
        /// True while the selected line's own values are being loaded into the editors, so the
        /// editor change handlers skip writing to the line during that load.
        /// </summary>
        private bool _IgnoreChange;

        /// <summary>
        /// The ChartData being edited; the panel changes this object in place and hands the same
        /// instance to BackToChartEvent.
        /// </summary>
        private ChartData _ChartData;
        
        #region Handle inner & props data

        /// <summary>
        /// Called with the updated ChartData once the Back To Chart checks pass.
        /// </summary>
        public Action<ChartData> BackToChartEvent { get; set; }

        /// <summary>
        /// Key passed to GraphsHandler.Instance to find the graph whose lines and charts the panel
        /// uses; it must be set before SetPropetiesChartData or the back button runs.
        /// </summary>
        public string GraphParent { get; set; }

        #endregion //Props & MyRegion

        public ChartProperties()
        {
            InitializeComponent();

            CBOX_Measurement_1.ItemsSource = MeasurementsStrings;
            CBOX_Measurement_2.ItemsSource = MeasurementsStrings;
            CBOX_LineSymbol.ItemsSource = SupportedSymbolTypes;
        }

        #region Public functions

        /// <summary>
        /// Loads the chart settings into the controls. It returns early in one place: if the graph
        /// has no lines, only the title and two check boxes are set after the lists are cleared. If
        /// the chart has no X axis, no X-axis entry is selected. Lines already on
        /// the chart are taken out of the available list.
        /// </summary>
        public void SetPropetiesChartData(ChartData chartData)
        {
            _ChartData = chartData;

            #region Title & Vectors List

            TBOX_ChartTitle.Text = _ChartData.ChartTitle;
            
            // The lists are cleared first so that loading another chart into the same panel does
            // not pile up items.
            CBOX_XAxisVector.Items.Clear();
            LBOX_ChartVectorsList.Items.Clear();
            LBOX_AvailableVectorsList.Items.Clear();

            CHECKB_ShowMeasurements.IsChecked = _ChartData.IsShowMeasurements;
            CHECKB_ApplyCompensations.IsChecked = _ChartData.IsApplyCompensations;

            if (GraphsHandler.Instance[GraphParent].Lines == null)
            {
                return;
            }

            // Removes duplicates by their ToString text and keeps the first one. For example, if
            // two lines both read "A1", only the first is offered.
            List<ChartLine> linesList = new List<ChartLine>();

            foreach (ChartLine line in GraphsHandler.Instance[GraphParent].Lines)
            {
                if (linesList.Find(d => d.ToString() == line.ToString()) == null)
                {
                    linesList.Add(line);
                }
            }

            foreach (ChartLine line in linesList)
            {
                LBOX_AvailableVectorsList.Items.Add(new ListBoxItem { Content = line });
                // The same ChartLine object becomes the content of both an available item and an
                // X-axis item, so a change made through one list shows in the other.
                CBOX_XAxisVector.Items.Add(new ComboBoxItem { Content = line });
            }

            #endregion

            #region Colors & Measurements

            COLOR_FrameBackground.SelectedColor = _ChartData.FrameBackgroundColorSWM;
            COLOR_GridLines.SelectedColor = _ChartData.GridLinesColorSWM;

            // Set markers and riders combos
            switch (_ChartData.GraphMarkerData.Type)
            {
                case MarkersTypes.None:
                    RBTN_DontShowMarkers.IsChecked = true;
                    break;
                case MarkersTypes.Vertical:
                    RBTN_ShowVerticalMarkers.IsChecked = true;
                    break;
                case MarkersTypes.Horizontal:
                    RBTN_ShowHorizontalMarkers.IsChecked = true;
                    break;
            }

            switch (_ChartData.GraphRidersData.RiderType)
            {
                case RidersTypes.None:
                    RBTN_DontShowRiders.IsChecked = true;
                    break;
                case RidersTypes.Independent:
                    RBTN_ShowIndependentRiders.IsChecked = true;
                    break;
                case RidersTypes.Connected:
                    RBTN_ShowConnectedRiders.IsChecked = true;
                    break;
            }

            #endregion

            #region Grid

            SITB_NumberOfHorizontalLines.Value = chartData.GridLinesHorizontal;
            SITB_NumberOfVerticalLines.Value = chartData.GridLinesVertical;
            CHECKB_IsGridLinesVisible.IsChecked = chartData.GridLinesVisible;

            #endregion

            #region Auxiliary

            CHECKB_IsLogarithmic.IsChecked = chartData.IsXLogarithmic;

            #endregion

            #region Selecting current x Axis Value in combo box

            // With no X axis set, no X-axis entry is selected; the chart-vector list is still
            // filled below.
            for (int i = 0; _ChartData.ChartXAxis != null && i < CBOX_XAxisVector.Items.Count; i++)
            {
                // Matching is by Title, so a stored X axis that is a different object with the
                // same title is still selected. If nothing matches, the combo keeps no selection.
                if (((ChartLine)((ComboBoxItem)CBOX_XAxisVector.Items[i]).Content).Title == _ChartData.ChartXAxis.Title)
                {
                    CBOX_XAxisVector.SelectedIndex = i;
                    break;
                }
            }

            #endregion

            #region Setting chart vectors lines

            LBOX_ChartVectorsList.Items.Clear();

            if (_ChartData.ChartLines != null)
            {
                foreach (ChartLine line in _ChartData.ChartLines)
                {
                    // Each chart line is drawn in its own colour in the list.
                    ListBoxItem item = new ListBoxItem
                    {
                        Content = line,
                        Foreground = new System.Windows.Media.SolidColorBrush(line.Color)
                    };

                    LBOX_ChartVectorsList.Items.Add(item);

                    // Takes the line off the available list, matching by Title, so it cannot be
                    // added twice; only the first match is removed.
                    for (int j = 0; j < LBOX_AvailableVectorsList.Items.Count; j++)
                    {
                        if (((ChartLine)((ListBoxItem)LBOX_AvailableVectorsList.Items[j]).Content).Title == line.Title)
                        {
                            LBOX_AvailableVectorsList.Items.RemoveAt(j);
                            break;
                        }
                    }
                }
            }

            // Select first line to display 
            LBOX_ChartVectorsList.SelectedIndex = 0;

            #endregion
        }

        #endregion //Public functions

        #region Button events

        /// <summary>
        /// Moves the selected available line to the end of both the chart list box and ChartLines,
        /// keeping the two in the same order, which BTN_RemoveVector_Click relies on. The line's
        /// colour is reset to black.
        /// </summary>
        private void BTN_AddVector_Click(object sender, RoutedEventArgs e)
        {
            int selectedLine = LBOX_AvailableVectorsList.SelectedIndex;

            if (selectedLine < 0)
            {
                return;
            }

            // Get the vector from the available list
            ListBoxItem item = (ListBoxItem)LBOX_AvailableVectorsList.SelectedItem;

            // Remove available vector item
            LBOX_AvailableVectorsList.Items.RemoveAt(selectedLine);

            ((ChartLine)item.Content).Color = System.Windows.Media.Colors.Black;

            // Add vector to the chart list
            LBOX_ChartVectorsList.Items.Add(item);

            // Add Vector to data
            if (_ChartData.ChartLines == null)
            {
                // ChartLines can be null for a chart that has no lines yet.
                _ChartData.ChartLines = new List<ChartLine>();
            }


            _ChartData.ChartLines.Add((ChartLine)item.Content);

            // Selecting the new item raises LBOX_ChartVectorsList_SelectionChanged, which loads
            // its properties into the editors.
            LBOX_ChartVectorsList.SelectedItem = item;
        }

        /// <summary>
        /// Moves the selected chart line back to the available list. The same index is removed from
        /// the list box and from ChartLines, so both must hold the same lines in the same order.
        /// The line's colour is reset to black.
        /// </summary>
        private void BTN_RemoveVector_Click(object sender, RoutedEventArgs e)
        {
            if (LBOX_ChartVectorsList.SelectedIndex < 0)
            {
                return;
            }

            // Select item that is highlighted
            int selectedLine = LBOX_ChartVectorsList.SelectedIndex;

            // Get the vector from the chart list
            ListBoxItem item = (ListBoxItem)LBOX_ChartVectorsList.SelectedItem;

            // Remove chart vector item
            LBOX_ChartVectorsList.Items.RemoveAt(selectedLine);
            _ChartData.ChartLines.RemoveAt(selectedLine);

            ((ChartLine)item.Content).Color = System.Windows.Media.Colors.Black;

            // Add Vector to available list
            LBOX_AvailableVectorsList.Items.Add(item);

            // Keeps the selection at the same position, or on the last item when the removed one
            // was last. For example, with three lines and index 2 removed, min(2, 1) selects index
            // 1. An empty list gives -1, which disables the colour picker.
            LBOX_ChartVectorsList.SelectedIndex = Math.Min(selectedLine, LBOX_ChartVectorsList.Items.Count - 1);
        }

        #endregion

        #region Update props

        /// <summary>
        /// Line chosen in the X-axis combo; the combo's items are ComboBoxItems wrapping ChartLine
        /// objects.
        /// </summary>
        private ChartLine SelectedXAxis => (CBOX_XAxisVector.SelectedItem as ComboBoxItem)?.Content as ChartLine;

        /// <summary>
        /// Line selected in the chart-vector list; the property handlers below write to this
        /// object.
        /// </summary>
        private ChartLine SelectedChartVector => (LBOX_ChartVectorsList.SelectedItem as ListBoxItem).Content as ChartLine;

        /// <summary>
        /// Loads the newly selected line into the editors, or clears the name and disables the
        /// colour picker when nothing is selected.
        /// </summary>
        private void LBOX_ChartVectorsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            #region Disable box if no vector in chart is present
            if (LBOX_ChartVectorsList.SelectedIndex < 0)
            {
                COLOR_Picker.IsEnabled = false;
                TBLOCK_LineName.Text = "";
                return;
            }
            
            COLOR_Picker.IsEnabled = true;
            #endregion

            ChartLine data = SelectedChartVector;
            string name = data.ToString();

            // Suppresses the editor handlers, since each assignment below raises their change
            // events.
            _IgnoreChange = true;

            TBLOCK_LineName.Text = name;
            COLOR_Picker.SelectedColor = data.Color;
            // Symbols outside SupportedSymbolTypes have no combo entry, so None is shown instead.
            // The line's own symbol stays as it is unless the user picks another.
            CBOX_LineSymbol.SelectedItem = SupportedSymbolTypes.Contains(data.LineSymbolType) ? data.LineSymbolType : SymbolType.None;
            CBOX_Measurement_1.SelectedIndex = data.Measurement1Idx;
            CBOX_Measurement_2.SelectedIndex = data.Measurement2Idx;

            SDTB_Gain.Value = data.Gain;
            SDTB_Offset.Value = data.Offset;

            // From here on, user edits in the editors are written to the line again.
            _IgnoreChange = false;

            // If there is MUI data for this param, show according symbol (and hide gain)
            bool muiExists = MUI_UnitsHandler.Instance.GetParamData(name.Substring(0, 1), name.Substring(1)) != null;
            // The line's text is split into its first character and the rest for the
            // MUI_UnitsHandler lookup. When data is found, the MUI label shows and gain editing is
            // disabled.
            TBLOCK_MUI.Visibility = muiExists ? Visibility.Visible : Visibility.Collapsed;
            SDTB_Gain.IsEnabled = !muiExists;
        }

        private void CBOX_XAxisVector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CBOX_XAxisVector.SelectedItem == null)
            {
                return;
            }

            // The X axis is stored on _ChartData as soon as it is picked, not only on Back To
            // Chart.
            _ChartData.ChartXAxis = SelectedXAxis;
        }

        private void CBOX_Measurement_1_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each editor handler skips the write while values are being loaded or when no chart
            // line is selected. Otherwise it updates the selected ChartLine in place.
            if (_IgnoreChange || LBOX_ChartVectorsList.SelectedItem == null)
            {
                return;
            }

            SelectedChartVector.Measurement1Idx = CBOX_Measurement_1.SelectedIndex;
        }

        private void CBOX_Measurement_2_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IgnoreChange || LBOX_ChartVectorsList.SelectedItem == null)
            {
                return;
            }

            SelectedChartVector.Measurement2Idx = CBOX_Measurement_2.SelectedIndex;
        }

        private void SDTB_Gain_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_IgnoreChange || LBOX_ChartVectorsList.SelectedItem == null)
            {
                return;
            }

            // Gain and offset are read from the box's Value on every text change, so each
            // keystroke updates the line.
            SelectedChartVector.Gain = SDTB_Gain.Value;
        }

        private void SDTB_Offset_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_IgnoreChange || LBOX_ChartVectorsList.SelectedItem == null)
            {
                return;
            }

            SelectedChartVector.Offset = SDTB_Offset.Value;
        }

        private void COLOR_Picker_OnSelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            if (_IgnoreChange || LBOX_ChartVectorsList.SelectedItem == null)
            {
                return;
            }

            SelectedChartVector.Color = COLOR_Picker.SelectedColor;
        }

        private void CBOX_LineSymbol_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IgnoreChange || LBOX_ChartVectorsList.SelectedItem == null)
            {
                return;
            }

            // The combo holds SymbolType values directly, so the selected item is cast back.
            SelectedChartVector.LineSymbolType = (SymbolType)CBOX_LineSymbol.SelectedItem;
        }

        #endregion

        #region Back Events

        /// <summary>
        /// Checks the input and, if it passes, copies all control values into _ChartData and raises
        /// BackToChartEvent.
        /// </summary>
        private void BTN_BackToChart_Click(object sender, RoutedEventArgs e)
        {
            if (_ChartData == null)
            {
                return;
            }

            // Each failed check throws; the catch shows its message in a dialog and returns before
            // any of the settings below are copied.
            try
            {
                if (string.IsNullOrEmpty(TBOX_ChartTitle.Text))
                {
                    throw new Exception("Chart title can't be empty");
                }

                // Fails when another chart of the graph already has this title. Charts whose title
                // equals the one being edited are skipped, so keeping the current title passes.
                if (GraphsHandler.Instance[GraphParent].Charts.Any(chartData => chartData.ChartTitle == TBOX_ChartTitle.Text && chartData.ChartTitle != _ChartData.ChartTitle))
                {
                    throw new Exception("Chart title already exist.\nPlease select a unique name");
                }

                if (LBOX_ChartVectorsList.Items.Count == 0)
                {
                    throw new Exception("Chart vectors list is empty");
                }
            }
            catch (Exception ex)
            {
                PCSuiteControls.ModalDialogHandler.Instance.Show(DataRecStr, ex.Message, PCSuiteControls.EDialogTheme.OkCancel);
                return;
            }

            #region Update & call back to chart

            _ChartData.ChartTitle = TBOX_ChartTitle.Text;
            _ChartData.ChartXAxis = SelectedXAxis ?? _ChartData.ChartXAxis;
            // ChartLines is rebuilt from the list box so its order matches the displayed order.
            _ChartData.ChartLines = new List<ChartLine>();

            foreach (ListBoxItem item in LBOX_ChartVectorsList.Items)
            {
                _ChartData.ChartLines.Add((ChartLine)item.Content);
            }

            // If no radio button in a group is checked, the stored marker or rider type stays
            // unchanged.
            if (RBTN_DontShowMarkers.IsChecked == true)
            {
                _ChartData.GraphMarkerData.Type = MarkersTypes.None;
            }
            else if (RBTN_ShowVerticalMarkers.IsChecked == true)
            {
                _ChartData.GraphMarkerData.Type = MarkersTypes.Vertical;
            }
            else if (RBTN_ShowHorizontalMarkers.IsChecked == true)
            {
                _ChartData.GraphMarkerData.Type = MarkersTypes.Horizontal;
            }

            if (RBTN_DontShowRiders.IsChecked == true)
            {
                _ChartData.GraphRidersData.RiderType = RidersTypes.None;
            }
            else if (RBTN_ShowIndependentRiders.IsChecked == true)
            {
                _ChartData.GraphRidersData.RiderType = RidersTypes.Independent;
            }
            else if (RBTN_ShowConnectedRiders.IsChecked == true)
            {
                _ChartData.GraphRidersData.RiderType = RidersTypes.Connected;
            }

            // Background and grid colours are set together through SetBgAndGridClr, while the
            // other settings are assigned directly.
            _ChartData.SetBgAndGridClr(COLOR_FrameBackground.SelectedColor, COLOR_GridLines.SelectedColor);
            _ChartData.IsShowMeasurements = CHECKB_ShowMeasurements.IsChecked == true;
            _ChartData.IsApplyCompensations = CHECKB_ApplyCompensations.IsChecked == true;
            _ChartData.IsXLogarithmic = CHECKB_IsLogarithmic.IsChecked == true;
            _ChartData.GridLinesVisible = CHECKB_IsGridLinesVisible.IsChecked == true;
            _ChartData.GridLinesHorizontal = SITB_NumberOfHorizontalLines.Value;
            _ChartData.GridLinesVertical = SITB_NumberOfVerticalLines.Value;

            // The callback receives the same ChartData instance the panel was given; nothing
            // happens if no handler is set.
            BackToChartEvent?.Invoke(_ChartData);

            #endregion
        }

        #endregion //Back Events
    }
}
