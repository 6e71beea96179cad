/*
 * Edits the chart list of one graph kept in the shared GraphsHandler store under the key
 * GraphParent, so GraphParent must be set before most calls. Graph data arrives from a file, from
 * a caller's GraphData or from what is already stored. LoadGraphData puts it in the store, syncs
 * the order combo and chart list box, and enables saving. Edits change the stored GraphData in
 * place and raise ChartDataChanged so listeners can redraw. Saving writes a graph or Excel file,
 * and save-and-upload then runs UploadParameters, whose events reach the UI through
 * Dispatcher.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PCSuiteControls;
using GeneralServices;
using Microsoft.Win32;
using System.IO;

namespace Charter
{
	public partial class ChartPropertiesRec
	{
		public event SimpleEvent ChartDataChanged;
		public event SimpleEvent ReferenceDataLoaded;
		/// <summary>
		/// The combo index is cast straight to ChartsOrder, so the combo items must stay in the
		/// same order as the enum values.
		/// </summary>
		public ChartsOrder Order { get { return (ChartsOrder)CBOX_ChartsOrder.SelectedIndex; } 
								   set {CBOX_ChartsOrder.SelectedIndex = (int) value; }}
		public string GraphFile { get { return TBOX_GraphFile.Text; } set { TBOX_GraphFile.Text = value; } }
		public string GraphParent { get; set; }
		private const string NewChartStr = "New Chart ";
		readonly UploadParameters _UploadParameters = new UploadParameters();
		/// <summary>
		/// Set while LoadGraphData moves the combo itself, so the selection handler does not raise
		/// a second ChartDataChanged.
		/// </summary>
		private bool _IgnoreOrderChange = false;

		public ChartPropertiesRec()
		{
			InitializeComponent();

			// Saving stays disabled until LoadGraphData or InitCharts has graph data to write.
			PBAR_UploadParams.Visibility = Visibility.Hidden;
			BTN_Save.IsEnabled = false;
			BTN_SaveAs.IsEnabled = false;
			BTN_SaveAndUploadParam.IsEnabled = false;

			_UploadParameters.UploadParametersEndedEvent += UploadParametersEndedEventHandler;
			// An upload error only resets the progress UI and shows no message.
			_UploadParameters.ErrorEvent += DoneUploadingParams;
			// Each uploaded parameter adds one to the bar, whose maximum is the count returned by
			// Start, so the bar fills as the last one arrives.
			_UploadParameters.ParameterUploadedEvent += (progressStr) => Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => 
				{
					PBAR_UploadParams.Value++;
					TBLOCK_ParamsProgress.Text = progressStr;
				}));
		}

		public void InitChartsList()
		{
			if (GraphParent == null || GraphsHandler.Instance[GraphParent]?.Charts == null)
				return;

			//sort the charts list by indexes
			GraphsHandler.Instance[GraphParent].Charts.Sort((a,b) => a.ChartIndex.CompareTo(b.ChartIndex));

			// List box positions must match chart list positions, because removal uses the same
			// index in both.
			LBOX_Charts.Items.Clear();
			foreach (ChartData chart in GraphsHandler.Instance[GraphParent].Charts)
				LBOX_Charts.Items.Add(chart.ChartTitle);
		}

		public void LoadChartFromFile(string filePath)
		{
			LoadFile(filePath);
		}

		public void LoadChartFromGraphData(string filePath, GraphData gd)
		{
			LoadGraphData(filePath, gd);
		}

		public void Disconnect()
		{
			// Only the progress bar and button are reset here; Cancel is not called.
			if (_UploadParameters.IsInProgress)
			{
				DoneUploadingParams();
			}
		}

		private void BTN_LoadGraph_Click(object sender, RoutedEventArgs e)
		{
			string file = BrowseDlgHelper.GetFileOpen("Graph file|*.agf", "ChartListPropertiesHandler_LoadGraph_StartDirectory");
			if (string.IsNullOrEmpty(file))
				return;

			LoadFile(file);
		}

		private void LoadFile(string file)
		{
			// A missing file, or one that ReadFile returns as null, is ignored without a message.
			if (!File.Exists(file))
				return;

			GraphFileHandler fileHandler = new GraphFileHandler();
			GraphData gd = fileHandler.ReadFile(file);
			if (gd != null)
			{				
				LoadGraphData(file, gd);
			}
		}

		private void LoadGraphData(string file,GraphData gd)
		{
			TBOX_GraphFile.Text = file;
			LABLE_ChartTitle.Text = Path.GetFileName(file);
			BTN_Save.IsEnabled = true;
			BTN_SaveAs.IsEnabled = true;
			BTN_SaveAndUploadParam.IsEnabled = true;

			// Later edits on this panel change this stored instance directly.
			GraphsHandler.Instance.AddOrUpdate(GraphParent, gd);

			_IgnoreOrderChange = true;
			CBOX_ChartsOrder.SelectedIndex = (int)gd.About.Order;
			_IgnoreOrderChange = false;

			LBOX_Charts.Items.Clear();
			foreach (ChartData chart in gd.Charts)
				LBOX_Charts.Items.Add(chart.ChartTitle);

			// Raised once here; the flag above keeps the order change from raising it a second
			// time.
			ChartDataChanged?.Invoke(this, new SimpleEvent_EventArgs());
		}

		private void CBOX_ChartsOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// An index of -1, seen when the selection is cleared, raises nothing.
			if (!_IgnoreOrderChange && CBOX_ChartsOrder.SelectedIndex >= 0)
			{
				ChartDataChanged?.Invoke(this, new SimpleEvent_EventArgs());
			}
		}

		private void BTN_Save_Click(object sender, RoutedEventArgs e)
		{
			Save(TBOX_GraphFile.Text);
		}

		private void Save(string fileName)
		{
			LABLE_ChartTitle.Text = Path.GetFileName(fileName);

			GraphData gd = GraphsHandler.Instance[GraphParent];
			// The stored About takes the current combo order, so the file holds it.
			gd.About.Order = this.Order;

			// The new object holds the same lists and About, not copies of them.
			GraphData gf = new GraphData()
			{
				RecHeader = gd.RecHeader,
				Charts = gd.Charts,
				Lines = gd.Lines,
				About = gd.About
			};

			GraphFileHandler fileHandler = new GraphFileHandler();    		
			fileHandler.WriteFile(fileName, gf, false);
		}

		private string SaveAs()
		{
			string path = BrowseDlgHelper.GetFileSave("Graph file|*.agf|Excel file|*.xls", "ChartListPropertiesHandler_SaveAs_StartDirectory");
			if (string.IsNullOrEmpty(path))
				return "";

			// The match ignores case, so "Data.XLS" is exported to Excel and the graph file box
			// stays as it was.
			if (path.ToLower().EndsWith(".xls"))
			{
				GraphFileHandler.WriteDataSourcesToExcelFile(path, GraphParent, LABLE_ChartTitle.Text);

			}
			else
			{
				BTN_Save.IsEnabled = true;
				TBOX_GraphFile.Text = path;
				Save(path);
			}

			// Returns "" on cancel, otherwise the chosen path, an Excel path included.
			return path;
		}

		private void BTN_SaveAs_Click(object sender, RoutedEventArgs e)
		{
			SaveAs();
		}

		private void BTN_AddChart_Click(object sender, RoutedEventArgs e)
		{
			if (!GraphsHandler.Instance.Contains(GraphParent))
				return;

			// With "New Chart 1" and "New Chart 2" taken, the loop tries 1 and 2 and settles on
			// "New Chart 3".
			int i = 1;
			string title = "";
			do
			{
				title = NewChartStr + i++;
			} while (GraphsHandler.Instance[GraphParent].Charts.Any(d => d.ChartTitle == title));

			// The new index is one above the highest, so it sorts last; with no charts Max sees
			// zero, and Lines[0] needs at least one line.
			ChartData cd = new ChartData(title, GraphsHandler.Instance[GraphParent].Charts.Select(d => d.ChartIndex).DefaultIfEmpty(0).Max() + 1,
				new List<ChartLine>(), GraphsHandler.Instance[GraphParent].Lines[0]);

			// Appending to both lists keeps their positions aligned.
			GraphsHandler.Instance[GraphParent].Charts.Add(cd);

			LBOX_Charts.Items.Add(cd.ChartTitle);

			ChartDataChanged?.Invoke(this, new SimpleEvent_EventArgs());
		}

		private void BTN_RemoveChart_Click(object sender, RoutedEventArgs e)
		{
			if (LBOX_Charts.SelectedIndex < 0)
				return;
			// The same selected index removes from both lists, which relies on their alignment.
			GraphsHandler.Instance[GraphParent].Charts.RemoveAt(LBOX_Charts.SelectedIndex);
			LBOX_Charts.Items.RemoveAt(LBOX_Charts.SelectedIndex);

			ChartDataChanged?.Invoke(this, new SimpleEvent_EventArgs());
		}

		public void InitCharts()
		{
			if (!GraphsHandler.Instance.Contains(GraphParent))
				return;

			// Unlike InitChartsList, this keeps the stored order and does not sort.
			LBOX_Charts.Items.Clear();
			foreach (ChartData chart in GraphsHandler.Instance[GraphParent].Charts)
				LBOX_Charts.Items.Add(chart.ChartTitle);

			BTN_Save.IsEnabled = true;
			BTN_SaveAs.IsEnabled = true;
			BTN_SaveAndUploadParam.IsEnabled = true;
		}

		private void BTN_BrowseReferenceFile_Click(object sender, RoutedEventArgs e)
		{
			string file = BrowseDlgHelper.GetFileOpen("Graph file|*.agf", "ChartListPropertiesHandler_BrowseReferenceFile_StartDirectory");
			if (string.IsNullOrEmpty(file))
				return;

			TBOX_ReferenceFile.Text = file;
		}

		private void BTN_ApplyReferenceFile_Click(object sender, RoutedEventArgs e)
		{
			if (!GraphsHandler.Instance.Contains(GraphParent) || string.IsNullOrEmpty(TBOX_ReferenceFile.Text))
				return;

			GraphData gd = GraphsHandler.Instance[GraphParent];

			//remove old reference lines
			gd.Lines.RemoveAll(d => d.IsReference);
			// Reference lines are cleared from each chart too, so re-applying does not duplicate
			// them.
			foreach (ChartData chart in gd.Charts)
				chart.ChartLines.RemoveAll(d => d.IsReference);

			try
			{
				AppendReferenceData.Append(TBOX_ReferenceFile.Text, GraphParent);
				ReferenceDataLoaded?.Invoke(this, new SimpleEvent_EventArgs());
			}
			catch (Exception ex)
			{
				// The old reference lines are already gone, so listeners redraw without them; the
				// error goes to history rather than a dialog.
				ChartDataChanged?.Invoke(this, new SimpleEvent_EventArgs());
				ModalDialogHandler.Instance.AddToHistory("Reference Data", ex.Message + ". Consider unchecking the 'Reference' option");
			}
		}

		private void BTN_SaveAndUploadParam_Click(object sender, RoutedEventArgs e)
		{
			// The file is saved first, and cancelling the dialog aborts the upload.
			string fileName = SaveAs();
			if (string.IsNullOrEmpty(fileName))
				return;

			if (!SyvaZo.CommAPIWrapper.Instance.IsConnected)
			{
				ModalDialogHandler.Instance.Show("Data Recording", "Controller disconnected. No parameters were uploaded.");
				return;
			}

			// Zero means no upload was started, so the progress UI is left untouched.
			int numOfParams = _UploadParameters.Start(fileName);
			if (numOfParams == 0)
			{
				ModalDialogHandler.Instance.Show("Data Recording", "No parameters were uploaded. Please contact Cynevex for support.");
				return;
			}

			// DoneUploadingParams enables the button again when the upload ends, fails or is
			// cancelled.
			BTN_SaveAndUploadParam.IsEnabled = false;
			PBAR_UploadParams.Maximum = numOfParams;
			PBAR_UploadParams.Value = 0;
			PBAR_UploadParams.Visibility = Visibility.Visible;
		}

		private void BTN_CancelUpload_OnClick(object sender, RoutedEventArgs e)
		{
			_UploadParameters.Cancel();
			DoneUploadingParams();
		}

		private void UploadParametersEndedEventHandler(string message)
		{
			DoneUploadingParams();
			ModalDialogHandler.Instance.Show("Data Recording", message, EDialogTheme.Success);
		}

		private void DoneUploadingParams()
		{
			// Dispatcher.Invoke lets upload events call this as well as UI handlers.
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => 
			{
			    PBAR_UploadParams.Visibility = Visibility.Hidden;
			    BTN_SaveAndUploadParam.IsEnabled = true;
			}));
		}
	}
}
