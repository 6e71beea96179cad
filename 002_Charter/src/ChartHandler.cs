/*
 * Hosts a tabbed chart view that swaps one content control between the chart list, the chart-list
 * properties and file view, and the analysis view. A fourth view, for a single chart's properties,
 * is reached from the chart list. The constructor wires the child views' events, and those
 * handlers rebuild the charts and ask the host, through NavigateToTabEvent, to switch to the
 * Graphs tab. The GraphParent setter hands the same key to every child view and to the About
 * panel.
 */
using GeneralServices;
using System;
using System.Windows;
using System.Windows.Controls;
using Charter.Analysis;

namespace Charter
{
	public partial class ChartHandler : UserControl
	{
		/// <summary>
		/// The four child views are created once and kept for the control's lifetime; tab clicks
		/// and events only change which one CC_ChartHandler shows, so each view keeps its state
		/// across switches.
		/// </summary>
		private readonly ChartsContainer _ChartListContainer = new ChartsContainer();
		private readonly ChartPropertiesRec _ChartListPropertiesHandler = new ChartPropertiesRec();
		private readonly ChartProperties _ChartPropertiesHandler = new ChartProperties();
		private readonly Analysis_Main _AnalysisMain = new Analysis_Main();

		public const string GraphsTabStr = "Graphs";
		public const string AnalysisTabStr = "Analysis";
		public const string ManageTabStr = "Manage";

		public Action<string> NavigateToTabEvent { get; set; }
		public Action ChartDataLoadedEvent { get; set; }

		public string LoadedFileName
		{
			// Returns whatever the properties view's file text box currently shows, not a stored
			// path.
			get { return _ChartListPropertiesHandler.TBOX_GraphFile.Text; }
		}
		public ChartsOrder Order
		{
			// Order reaches only the properties view here; the chart container takes it up when
			// ChartPropertiesChanged copies it across.
			set { this._ChartListPropertiesHandler.Order = value; }
		}
		public string GraphFile
		{
			set { this._ChartListPropertiesHandler.GraphFile = value; }
		}
		public bool IsFreezAxes
		{
			get { return _ChartListContainer.IsFreezeAxes; }
			set { _ChartListContainer.IsFreezeAxes = value; }
		}
		public string GraphParent
		{
			set
			{
				_ChartListContainer.GraphParent = value;
				_ChartListPropertiesHandler.GraphParent = value;
				_ChartPropertiesHandler.GraphParent = value;
				_AnalysisMain.GraphParent = value;
				_ChartListPropertiesHandler.UC_About.GraphParent = value;
			}
		}

		public ChartHandler()
		{
			// Handlers are attached before InitializeComponent, which works because the child
			// views are field initializers and already exist.
			_ChartListContainer.GoToChartContainerPropertyEvent += GoToChartProperties;
			_ChartListPropertiesHandler.ChartDataChanged += ChartPropertiesChanged;
			_ChartListPropertiesHandler.ReferenceDataLoaded += ReferenceDataLoaded;
			_ChartPropertiesHandler.BackToChartEvent += GoFromChartPropertiesToChartList;
			// When analysis asks for a reload, the charts are rebuilt and the host is asked to
			// show the Graphs tab.
			_AnalysisMain.Reload += () =>
			{
				ReloadChart();
				if (NavigateToTabEvent != null)
				{
					NavigateToTabEvent(GraphsTabStr);
				}
			};

			InitializeComponent();

			TAB_Buttons.AddButton(GraphsTabStr);
			TAB_Buttons.AddButton(AnalysisTabStr);
			TAB_Buttons.AddButton(ManageTabStr);
			TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
			// Placed after the subscription above so that, if ClickButton raises
			// ButtonClickedEvent, TAB_Buttons_Clicked puts the Manage view in place first.
			this.TAB_Buttons.ClickButton(ManageTabStr);
		}
		public void Disconnect()
		{
			this._ChartListPropertiesHandler.Disconnect();
		}
		public void LoadChartFromFile(string filePath)
		{
			this._ChartListPropertiesHandler.LoadChartFromFile(filePath);
		}
		public void LoadChartFromGraphData(string filePath, GraphData gd)
		{
			this._ChartListPropertiesHandler.LoadChartFromGraphData(filePath, gd);
			if (NavigateToTabEvent != null)
			{
				NavigateToTabEvent(GraphsTabStr);
			}
		}
		public void SetEmptyCharts(int numOfCharts)
		{
			this._ChartListContainer.SetEmptyCharts(numOfCharts);
		}
		public void CollapseTab()
		{
			this.TAB_Buttons.Visibility = Visibility.Collapsed;
		}
		public void ClickTabExternal(string tabStr)
		{
			this.TAB_Buttons.ClickButton(tabStr);
		}
		public void ReloadChart()
		{
			this._ChartListContainer.InitiateCharts();
		}
		public void LoadChartNotFromFile()
		{
			this._ChartListContainer.InitiateCharts();
			this._ChartListPropertiesHandler.InitCharts();
			// With no file behind the charts, saving is turned off.
			this._ChartListPropertiesHandler.BTN_Save.IsEnabled = false;
			if (NavigateToTabEvent != null)
			{
				NavigateToTabEvent(GraphsTabStr);
			}
		}
		public void LoadChartNoTabs()
		{
			CollapseTab();
			LoadChartNotFromFile();
			// With the tab bar collapsed, no tab click will set the content, so the chart list is
			// put in place directly.
			this.CC_ChartHandler.Content = this._ChartListContainer;
		}
		public void ResetAllCharts()
		{
			this._ChartListContainer.ResetAllCharts();
		}
		public void ClearAllCharts(int nInit)
		{
			this._ChartListContainer.ClearAllCharts(nInit);
		}
		#region Private Events
		private void GoToChartProperties(ChartData chartData)
		{
			this._ChartPropertiesHandler.SetPropetiesChartData(chartData);
			// Shows the single-chart properties view in place of the list; BackToChartEvent brings
			// the edited ChartData back through GoFromChartPropertiesToChartList.
			this.CC_ChartHandler.Content = this._ChartPropertiesHandler;
		}
		private void GoFromChartPropertiesToChartList(ChartData chartData)
		{
			this._ChartListContainer.SetChartData(chartData);
			this.CC_ChartHandler.Content = this._ChartListContainer;
		}
		private void ChartPropertiesChanged(object sender, SimpleEvent_EventArgs e)
		{
			// Order is copied from the properties view before the charts are rebuilt, so the
			// rebuild uses the new layout.
			this._ChartListContainer.Order = this._ChartListPropertiesHandler.Order;
			this._ChartListContainer.InitiateCharts();
			if (NavigateToTabEvent != null)
			{
				NavigateToTabEvent(GraphsTabStr);
			}
			if (ChartDataLoadedEvent != null)
			{
				ChartDataLoadedEvent();
			}
		}
		private void ReferenceDataLoaded(object sender, SimpleEvent_EventArgs args)
		{
			this._ChartListContainer.InitiateCharts();
			if (NavigateToTabEvent != null)
			{
				NavigateToTabEvent(GraphsTabStr);
			}
		}
		private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
		{
			if (e.Message == ManageTabStr)
			{
				// The Manage view rebuilds its chart list every time it is opened, but refreshes
				// its About panel only when a graph file is set.
				this._ChartListPropertiesHandler.InitChartsList();
				if (!string.IsNullOrEmpty(_ChartListPropertiesHandler.GraphFile))
				{
					this._ChartListPropertiesHandler.UC_About.RefreshData();
				}
				this.CC_ChartHandler.Content = this._ChartListPropertiesHandler;
			}
			else if (e.Message == GraphsTabStr)
			{
				// Charts are rebuilt only when coming from the analysis view; other switches to
				// Graphs keep the charts as they are.
				if (CC_ChartHandler.Content is Analysis_Main)
				{
					ReloadChart();
				}
				// With no graph file loaded, the chart list is still shown but disabled; the
				// Analysis branch below does the same.
				this._ChartListContainer.IsEnabled = !string.IsNullOrEmpty(_ChartListPropertiesHandler.GraphFile);
				this.CC_ChartHandler.Content = this._ChartListContainer;
			}
			else if (e.Message == AnalysisTabStr)
			{
				this._AnalysisMain.IsEnabled = !string.IsNullOrEmpty(_ChartListPropertiesHandler.GraphFile);
				this.CC_ChartHandler.Content = this._AnalysisMain;
			}
		}
		#endregion
	}
}
