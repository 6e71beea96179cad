/*
 * Holds the motor and load models for one graph, reads and writes them in design files, and keeps
 * the graph's model curves and cost statistics in step with the factors. Both ModelVM instances
 * get ModelChangedHandler as their callback, so any factor edit comes back here and rebuilds the
 * curves in the GraphData found by the graph parent key. Controller upload and download go through
 * ModelUploadDownload, and its completion events re-enable the view. InitModelManageVM must run
 * before FileLoaded or any model change, because reading and refreshing both use ModelManage. The
 * _ReadingModel flag mutes change handling while a file is being parsed.
 */
using PCSuiteControls;
using GeneralServices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlgorithmsWrapper;
using Charter;
using SyvaZo;
using SyvaZo.Services;
using PCSuiteCommons.CustomControls;
using DesignIdentCommon.Models;
using DesignIdentCommon.ModelComponents;
using System.Windows.Input;
using DesignIdentCommon.ModelCommands;
using System.Xml;
using QualaTix;
using Charter.Design;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace DesignIdentCommon.ViewModels
{
	public class ModelTabVM : ViewModelBase
	{
		public const string PlantModel = "PlantModel";
		/// <summary>
		/// Names of controller messages; whichever of them the connected controller's message
		/// container lists decides whether UPM report settings are supported.
		/// </summary>
		public const string UPMRptLevel = "UPMRptLevel";
		public const string UPMRptRange = "UPMRptRange";

		public const string ModelStr = "Model";

		bool _IsConnected;
		bool _IsDataChanged;
		bool _ViewEnabled;
		bool _RefreshInRealTime;
		bool _IsDual;
		bool _ReadingModel;

		readonly string _GraphParent;
		readonly SmartIntTextBox _SampleFreqSrc;   // needed only at design time

		/// <summary>
		/// Motor (or single-axis) model; _ModelL is the load model, used only when IsDual.
		/// </summary>
		readonly ModelVM _ModelM;
		readonly ModelVM _ModelL;

		#region XML Tags
		private const string ModelRoot_OLD = "FIT_Data";
		private const string ModelRoot = "ModelData";
		private const string ModelMotor = "MotorOrSingle";
		private const string ModelLoad = "Load";
		private const string PhysicalDataTag = "ModelPhysicalData";
		private const string ModelUseTag = "ModelUseData";
		#endregion

		public Action ModelChangedEvent { get; set; }       // used to toggle "Show Model" button in Analysis tab
		public Func<bool> IsTF_Plant { get; set; }

		internal Action<GraphData> OnFileLoaded { get; set; }
		/// <summary>
		/// When both message names exist, UPMRptStr prefers the newer range message.
		/// </summary>
		public static bool OldUPMRptLevel => CommAPIWrapper.MessagesContainer.Contains(UPMRptLevel);
		public static bool NewUPMRptRange => CommAPIWrapper.MessagesContainer.Contains(UPMRptRange);
		public static string UPMRptStr => (NewUPMRptRange) ? UPMRptRange : UPMRptLevel;
		public ModelOptionsVM ModelOpt { get; } = new ModelOptionsVM();
		public StatsVM Stats { get; } = new StatsVM();

		public bool IsConnected
		{
			get => _IsConnected;
			set
			{
				_IsConnected = value;
				// With no connection, UPM reporting is treated as supported so offline design can
				// still edit it; once connected, it is supported only if the controller knows one
				// of the two messages.
				ModelUse.UPM_RptSupported = (!value || NewUPMRptRange || OldUPMRptLevel);
				ModelUse.UpdateUPMRptTexts();
			}
		}

		public string Axis { get; set; }         // the axis Download/Upload address; the Design page sets it on Connect and AxisChanged
		public bool IsDataChanged
		{
			// Reports true if this tab or any sub-model has unsaved edits; setting true marks only
			// this tab, while setting false clears every sub-model flag too.
			get => _IsDataChanged || _ModelM.DataChanged || _ModelL.DataChanged || ModelUse.IsDataChanged;
			set
			{
				_IsDataChanged = value;
				if (!value)                   // no need to check the other stuff for 'false' yet
				{
					ModelUse.IsDataChanged = false;
					_ModelM.DataChanged = false;
					_ModelL.DataChanged = false;
				}

			}
		}

		/// <summary>
		/// Picks the model shown in the dual view; SetDualModelType switches it and raises the
		/// change notice for this property name.
		/// </summary>
		public ModelVM ModelVM => (_ModelMotor) ? _ModelM : _ModelL;
		public ModelUseVM ModelUse { get; }
		public ModelSuggestVM ModelSuggest { get; }
		public ModelManageVM ModelManage { get; private set; }

		public bool IsDesign { get; }
		public bool ViewEnabled
		{
			get => _ViewEnabled;
			set => SetProperty(ref _ViewEnabled, value);
		}
		public bool ModelCalculated
		{
			get => _ModelCalculated;
			set => SetProperty(ref _ModelCalculated, value);
		}
		public bool IsDual
		{
			get => _IsDual;
			set => SetProperty(ref _IsDual, value);
		}
		public bool RefreshInRealTime
		{
			get => _RefreshInRealTime;
			set
			{
				_RefreshInRealTime = value;
				OnPropertyChanged(nameof(RefreshInRealTime));
				// Persisted so the constructor can restore the choice on the next start.
				SettingsHandler.Instance.SetSettingsData("RefreshModelInRealTime", value.ToString());

				_ModelM.RealTimeRefresh = value;
				_ModelL.RealTimeRefresh = value;
				if (value)                                  // model may have outdated list of plants
					ModelChangedHandler(true, false);
			}
		}

		#region Commands
		/// <remarks>
		/// Not placing these as readonly fields, because using a 'this' parameter.
		/// It is actually being set in the ctor.
		/// </remarks>
		public ICommand ViewLoadedCommand { get; }
		public ICommand OptimizeModelCommand { get; }
		public ICommand RefreshCommand { get; }
		public ICommand PhysicalPropCommand { get; }
		public ICommand DlToControllerCommand { get; }
		public ICommand ULFormControllerCommand { get; }
		public ICommand BodeVsUsageCommand { get; }
		public ICommand SaveDesignCommand { get; set; }
		public ICommand SaveAsDesignCommand { get; set; }
		#endregion

		bool _ModelCalculated = true;
		bool _ModelMotor = true;
		PhysicalPropsM _PDD = new PhysicalPropsM();
		readonly ModelUploadDownload _ModelUlDl = new ModelUploadDownload();

		#region Properties
		public List<FactorBase> MotorFactors => _ModelM.Factors.ToList();
		public List<FactorBase> LoadFactors => _ModelL.Factors.ToList();

		/// <summary>
		/// Null in single mode, so cost and optimize calls see no load model.
		/// </summary>
		List<FactorBase> UsedLoadFactors => (IsDual) ? _ModelL.UsedFactors : null;

		/// <summary>
		/// Looked up again on every access, so a replaced GraphData for the same parent is always
		/// the one used.
		/// </summary>
		GraphData GD => GraphsHandler.Instance[_GraphParent];

		int NUsedFactors => _ModelM.UsedFactors.Count + _ModelL.UsedFactors.Count;
		#endregion

		#region Public Methods
		public ModelTabVM(string graphParent, SmartIntTextBox sampleFreqSrc)
		{
			_GraphParent = graphParent;
			_SampleFreqSrc = sampleFreqSrc;
			// Only design mode supplies a sampling-frequency text box, so its presence marks the
			// tab as design.
			IsDesign = (sampleFreqSrc != null);

			ModelUse = new ModelUseVM(Stats);
			ModelSuggest = new ModelSuggestVM(ModelOpt, graphParent, OnStepSuggested);
			ModelSuggest.FreqRangeChanged += () =>
			{
				// Ranges are only recomputed when at least one factor is in use; an empty model
				// has nothing to redraw.
				if (NUsedFactors > 0)
					ModelChangedHandler(true, false);
			};

			// init commands:
			ViewLoadedCommand = new ViewLoadedCommand(this);
			OptimizeModelCommand = new OptimizeModelCommand(this);
			RefreshCommand = new RefreshCommand(this);
			PhysicalPropCommand = new PhysicalPropCommand(this);
			DlToControllerCommand = new DlToControllerCommand(this);
			ULFormControllerCommand = new ULFormControllerCommand(this);
			BodeVsUsageCommand = new BodeVsUsageCommand(this);

			ModelSuggest.SuggestCommand = new SuggestCommand(this);
			ModelSuggest.SetActualMinMaxFreqCommand = new SetActualMinMaxFreqCommand(this);
			ModelUse.DlToControllerCommand = DlToControllerCommand;             // currently not bounded
			ModelUse.ULFormControllerCommand = ULFormControllerCommand;         // currently not bounded
			ModelUse.SaveDesignCommand = SaveDesignCommand;         // currently not bounded
			ModelUse.SaveAsDesignCommand = SaveAsDesignCommand;         // currently not bounded

			// delegates:
			ModelOpt.BaseSysTypeChanged += () =>
			{
				(_ModelM?.Factors?.FirstOrDefault(d => (d.Type == FactorType.Gain) ) as FactorGain)?.UpdateUnits(ModelOpt.BaseSysType);
				(_ModelL?.Factors?.FirstOrDefault(d => d.Type == FactorType.Gain) as FactorGain)?.UpdateUnits(ModelOpt.BaseSysType);
			};

			_ModelUlDl.OnError += (err) =>
			{
				ViewEnabled = true;
			};
			_ModelUlDl.OnDownloadDone += () =>
			{
				ViewEnabled = true;
				ModalDialogHandler.Instance.Show(ModelStr,
					Local.Format(Local.ModelUseVM_ParametersDownloaded, ModelStr), EDialogTheme.OK);
			};
			_ModelUlDl.OnUploadDone += (data) =>
			{
				ViewEnabled = true;
				// The upload result is applied on the UI dispatcher, because UpdateUploadedModel
				// changes bound model state and may show a dialog.
				Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
				{
					UpdateUploadedModel(data);
				}));
			};

			// Each model calls ModelChangedHandler back when its factors change.
			_ModelM = new ModelVM(true, graphParent, ModelOpt, ModelSuggest, ModelChangedHandler);
			_ModelL = new ModelVM(false, graphParent, ModelOpt, ModelSuggest, ModelChangedHandler);

			// load real-time refresh model setting:
			RefreshInRealTime = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("RefreshModelInRealTime", true);
		}

		/// <summary>
		/// can't put delegate in FactorFlexible class even for just one property (UsedFactor)
		/// because it will interfere with XML serialization.
		/// </summary>
		public void SerializeUsedMotorFactors(List<double> targetList) => _ModelM.SerializeUsedFactors(targetList);

		public void RefreshAvailablePlants()
		{
			ModelSuggest.RefreshAvailablePlants();
		}

		public void AddModelFactorAtFreq(string type, double atFreq)
		{
			ModelVM.AddModelFactorAtFreq(type, atFreq);
		}

		public void InitModelManageVM(RemovedLinesMgr removedLines)
		{
			ModelManage = new ModelManageVM(_GraphParent, removedLines);
			ModelManage.ModelCheckedChanged += () => ModelChangedEvent?.Invoke();
		}
		#endregion

		#region File Handling
		public void FileLoaded(string filePath, bool newFile)         // also called after downloading design from controller
		{
			if (newFile)
			{
				// A new file resets the model management state; this throws if InitModelManageVM
				// was never called.
				ModelManage.Init();
			}

			ReadFromXML(filePath);

			GraphData gd = GD;
			// Cost titles come from the freshly loaded graph's response titles, joined with " ->
			// ".
			IdentHelper.GetResponseTitles(gd, out string cL, out string cM, " -> ");
			Stats.CostTextL = cL;
			Stats.CostTextM = cM;

			OnFileLoaded?.Invoke(GD);
		}
		#endregion

		internal void SetDualModelType(bool isMotor)
		{
			_ModelMotor = isMotor;
			OnPropertyChanged("ModelVM");
		}

		public bool WriteIdentFile(string fileName, GraphData gd, Charter.Design.DesignData dd, int ppa)
		{
			// dynamic properties of GraphAbout are exposed by reference, so this will also change the GraphData object:
			gd.About.PostProcessAmount = ppa;

			return WriteDesignIdentFile(fileName, gd, dd);
		}

		public bool WriteDesignFile(string fileName, GraphData gd, Charter.Design.DesignData dd)
		{
			return WriteDesignIdentFile(fileName, gd, dd);
		}

		private bool WriteDesignIdentFile(string fileName, GraphData gd, Charter.Design.DesignData dd)
		{
			// The file writer calls this callback to emit the model section, so model data is
			// written inside the design part of the graph file.
			dd.WriteModelDataCallback = new Action<XmlTextWriterExt>(WriteDataToXML);
			gd.About.Design = dd;

			return new GraphFileHandler().WriteFile(fileName, gd, false);
		}

		private void ReadFromXML(string filePath)
		{
			// Stops ModelChangedHandler from marking data changed or redrawing while factors are
			// cleared and read back in.
			_ReadingModel = true;

			IsDual = GD.About.IsDual;
			_ModelM.EPP_Supported = GD.About.EPP_Supported;
			_ModelL.EPP_Supported = GD.About.EPP_Supported;
			Stats.OnLoaded(IsDual);
			// Dual mode and EPP support come from the loaded graph before any factor is read,
			// since they decide which sections are parsed.
			ModelManage.SetIsDual(IsDual);

			_PDD = new PhysicalPropsM();

			_ModelM.ClearFactors();
			_ModelL.ClearFactors();

			XmlHandler handler = new XmlHandler(filePath);
			string root = "Graph/" + ModelRoot_OLD;

			XmlNodeList nl = handler.GetXmlNodeByName(root);
			// Older files keep a single model under the old root; in that case the load model is
			// read from nothing and left cleared.
			if (nl.Count > 0)
			{
				_ModelM.ReadFactors(nl);
				if (IsDual)
				{
					_ModelL.ReadFactors(null);
				}
			}
			else
			{
				root = "Graph/" + ModelRoot;
				_ModelM.ReadFactors(handler.GetXmlNodeByName(root + "/" + ModelMotor));
				if (IsDual)
				{
					_ModelL.ReadFactors(handler.GetXmlNodeByName(root + "/" + ModelLoad));
				}
			}

			// The root variable may still hold the old root here, so model-use and physical data
			// are looked up under whichever root the file uses.
			XmlNodeList n3 = handler.GetXmlNodeByName(root + "/" + ModelUseTag);
			ModelUse.ReadDataFromXML(n3);

			XmlNodeList n2 = handler.GetXmlNodeByName(root + "/" + PhysicalDataTag);
			_PDD.ReadFromXml(n2[0]);

			// Curve range covers all plants, not only the visible ones that SetActualMinMaxFreq
			// uses.
			DesignIdentHelper.CalcMinMaxFreqsForAllPlants(_GraphParent, out double minFreq, out double maxFreq);
			if (IsDual)
				ModelHelper.InitDualModelDataSources(GD, _ModelM.UsedFactors, _ModelL.UsedFactors, minFreq, maxFreq);
			else
				ModelHelper.InitSingleModelDataSources(GD, _ModelM.UsedFactors, minFreq, maxFreq);
			ModelSuggest.SetModelMinMaxFreq(minFreq, maxFreq);

			if (_ModelM.UsedFactors.Count > 0)      // load model cost and number of factors:
				Stats.UpdateCosts(_ModelM.UsedFactors, UsedLoadFactors, ModelSuggest);

			// Clears the flags that the read itself set on every sub-model, so a just-loaded file
			// does not count as edited.
			IsDataChanged = false;
			ModelCalculated = true;
			_ReadingModel = false;

			ModelSuggest.FileLoaded();
		}

		private void WriteDataToXML(XmlTextWriterExt textWriter)
		{
			// Always writes the newer ModelData layout, so a file loaded from the old root is
			// saved in the new form; levels 1 and 2 set how deep each section is nested.
			textWriter.StartSection(ModelRoot, 1);        // ModelData node

			_ModelM.WriteFactors(textWriter, ModelMotor);
			if (IsDual)
			{
				// Load factors are written only in dual mode, matching what ReadFromXML reads
				// back.
				_ModelL.WriteFactors(textWriter, ModelLoad);
			}

			textWriter.StartSection(PhysicalDataTag, 2);
			_PDD.WriteToXml(textWriter);
			textWriter.EndSection(2);

			textWriter.StartSection(ModelUseTag, 2);
			ModelUse.WriteDataToXML(textWriter);
			textWriter.EndSection(2);

			textWriter.EndSection(1);       // write closing ModelData node

			// Writing the model section counts as saving it, so all change flags are cleared.
			IsDataChanged = false;
		}
		#region ModelSave and Restore
		public int GetActualSamplingRate()
		{
			// A live connection takes priority; offline, the design text box is used, and without
			// one (ident mode) the controller default rate is used.
			if (CommAPIWrapper.Instance.IsConnected)
				return CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate; // or ControllerData.GetTxtLoopSampleRate();
			else
				return _SampleFreqSrc?.Value ?? ControllerIdentityContainer.DefaultSamplingRate();
		}
		#endregion

		#region AutoModelV2 (Won't be used here. Only for Analysis tab)
		public void TryCalcFFW_AtModelUseTab()
		{
			try
			{
				int fS = GetActualSamplingRate();
				// A zero rate is thrown into the catch below so every failure is shown in the same
				// error dialog.
				if (fS == 0)
					throw new Exception(Local.ModelUseVM_SampleFrequencyZero);

				AutoModel_V2InParams inp = ModelSuggest.GetSuggestParams(fS, IsDual, 0);
				AutoModel_V2OutParams outp = new AutoModel_V2OutParams();
				if (!Algorithms.Instance.AutoModelV2(inp, outp))
					throw new Exception(Local.Format(Local.ModelSuggestVM_FailedCalculatingModel, outp.ErrCode));

				// Feed-forward results are scaled by the design's controller ScalingAMAT before
				// they are shown.
				Stats.UpdateFFW(outp, GD.About.Design.ControllerData.ScalingAMAT);
			}
			catch (Exception ex)
			{
				ModalDialogHandler.Instance.Show(ModelStr,
					Local.Format(Local.FailedCalculatingSuggested, "AccFFW", "VelFFW", ex.Message), EDialogTheme.Error);
			}
		}
		#endregion

		#region  Controller Communication
		/// <summary>
		/// Called whenever there's a change in the Model Tab UI
		/// </summary>
		public void ViewLoaded()
		{
			// A null graph, chart or line list makes the lifted comparison false, so the view
			// stays disabled; with no IsTF_Plant delegate set, the plant counts as TF.
			ViewEnabled =
				(GD?.GainChart?.ChartLines?.Count > 0)      // Check that we have uploaded responses to the tune tab
				&& (IsTF_Plant?.Invoke() ?? true);          // no reason to (re)calc suggestions in OL (where there is no model and reductions make no sense)
																// in Tune tab, the report freq is unknown, so we only base on analysis tab

			if (ViewEnabled)
			{
				RefreshDampingWarning();
			}
		}
		#endregion

		#region Private Methods
		internal void RefreshModel()                        // also called by ClearRemovedLines
		{
			ModelChangedHandler(true, true);
		}

		/// <summary>
		/// Not allowed concurrently with calculations OR upload
		/// </summary>
		internal void OptimizeModel()
		{
			// Uses only the used factors; the load list is null unless dual.
			ModelSuggest.OptimizeModel(_ModelM.UsedFactors, UsedLoadFactors);
		}

		internal void SuggestModel()
		{
			int rate = GetActualSamplingRate();
			// Checks run in order: zero sampling rate gives an error, an invalid plant ends
			// silently here, and an existing non-trivial model needs the user to confirm the
			// overwrite.
			if (rate == 0)
			{
				ModalDialogHandler.Instance.Show(ModelStr,
					Local.ModelUseVM_SampleFrequencyZero, EDialogTheme.Error);
				return;
			}

			if (!ModelSuggest.PlantValidForSuggest())
				return;

			// && binds tighter than ||, so the load model is checked only in dual mode.
			if (_ModelM.NonTrivialModel ||
				IsDual && _ModelL.NonTrivialModel)
				if (!ModalDialogHandler.Instance.Show(ModelStr,
					Local.ModelUseVM_OverwriteModel, EDialogTheme.Error, Local.Yes, Local.Cancel))
					return;

			ModelSuggest.SuggestModel(rate, IsDual);
		}

		/// <summary>
		/// Not allowed concurrently with calculations
		/// </summary>
		internal void SetActualMinMaxFreq()
		{
			try
			{
				// Unlike file loading, the range here is taken from the visible plants only.
				DesignIdentHelper.CalcMinMaxFreqsForVisiblePlants(_GraphParent, out double minFreq, out double maxFreq);
				ModelSuggest.SetModelMinMaxFreq(minFreq, maxFreq);
			}
			catch (Exception ex)
			{
				ModalDialogHandler.Instance.Show(ModelStr, ex.Message, EDialogTheme.Error);
			}
		}

		internal void DownloadToController()
		{
			try
			{
				// Only motor factors flagged UPM_Supported are sent; load factors are never
				// downloaded.
				List<FactorBase> models = _ModelM.UsedFactors.Where(d => d.UPM_Supported).ToList();        // this will downlaod PID in case it is used, though
				ModelUploadDownload.IsModelValid(models);

				// The view is disabled only after validation passes; OnDownloadDone or OnError
				// turns it back on.
				ViewEnabled = false;
				_ModelUlDl.DownloadToController(Axis, models, ModelUse.ModelRangeFreq);
			}
			catch (ArgumentException ex)
			{
				ModalDialogHandler.Instance.Show(ModelStr,
					Local.Format(Local.ModelUseVM_ControllerNotSupportModel, ex.Message), EDialogTheme.Error);
				return;
			}
		}

		internal void UploadFromController()
		{
			if (ModalDialogHandler.Instance.Show(ModelStr,
				Local.ModelUseVM_OverwriteWarning, EDialogTheme.Error, Local.Continue, Local.Cancel))
			{
				// Re-enabled by OnUploadDone or OnError; the result then reaches
				// UpdateUploadedModel on the UI thread.
				ViewEnabled = false;
				_ModelUlDl.UploadFromController(Axis);
			}
		}

		internal void ShowPhysicalProperties()
		{
			try
			{
				List<FactorBase> factors = _ModelM.UsedFactors;

				// check containment of mandatory factor (Gain):
				FactorGain gain = factors.FirstOrDefault(d => (d.Type == FactorType.Gain)) as FactorGain;
				// Physical properties need a gain factor and reject any Zero factor; both failures
				// surface through the catch below as the unable-to-calculate dialog.
				if (gain == null)
				{
					throw new ArgumentException(Local.ModelUseVM_MustIncludeGain);
				}

				// Zero factors are not allowed:
				if (factors.Any(d => (d.Type == FactorType.Zero)))
				{
					throw new ArgumentException(Local.ModelUseVM_ZeroComponents);
				}

				List<AntiResResPairM> antiResResList = AntiResResPairM.CreatePairs(factors, _PDD.SelectedPair);

				// A missing low pole is passed as NaN rather than blocking the window.
				FactorLowPole lowPole = factors.FirstOrDefault(d => d.Type == FactorType.LowPole) as FactorLowPole;

				PhysicalPropertiesWnd wnd = new PhysicalPropertiesWnd(_PDD, gain.Gain, lowPole?.Frequency ?? double.NaN, antiResResList);
				wnd.ShowDialog();
				// The window edits _PDD in place, so only the dirty flag has to be raised here.
				if (wnd.DataChanged)
					IsDataChanged = true;
			}
			catch (Exception ex)
			{
				ModalDialogHandler.Instance.Show(ModelStr,
						Local.Format(Local.ModelUseVM_UnableToCalculatePhysicalProperties, ex.Message), EDialogTheme.Error);
			}
		}

		internal void ShowBodeVsUsageChart()
		{
			#region Models Data
			// Builds the curve from every factor flagged for EPP over the suggest range, and stops
			// if the curve cannot be built.
			if (!CreateModelData(_ModelM.Factors.Where(d => d.IsUsedForEPP).ToList(), out List<double> muFreq, out List<double> muGain, out List<double> muPhase))
				return;
			#endregion

			#region Full Model Data
			GraphData gd = GD;
			#endregion

			// Shows the full motor model curves already in the graph next to the EPP-only curves,
			// blue and red.
			new UsageChartHandler().ShowModalChart("Full Bode vs. Usage Chart",
				new string[] { "Model Gain [db]", "Model for UPM Rpt. Gain [db]" },
				new string[] { "Model Phase [deg]", "Model for UPM Rpt. Phase [deg]" },
				new Color[] { Colors.Blue, Colors.Red },
				new List<double>[] { gd.ModelFreq.Data, muFreq },
				new List<double>[] { gd.ModelGainMotor.Data, muGain },
				new List<double>[] { gd.ModelPhaseMotor.Data, muPhase });
		}

		private void RefreshDampingWarning()
		{
			// Checks all factors, used or not, so an unused factor with too much damping still
			// raises the warning.
			_ModelM.ShowDampingErr = _ModelM.Factors.Any(d => d.MaxDampingExceeded);
			_ModelL.ShowDampingErr = _ModelL.Factors.Any(d => d.MaxDampingExceeded);
		}

		private bool CreateModelData(List<FactorBase> factors, out List<double> freq, out List<double> gain, out List<double> phase)
		{
			return ModelHelper.CreateModelData(factors, ModelSuggest.SuggestMinFreq, ModelSuggest.SuggestMaxFreq, out freq, out gain, out phase);
		}

		private void UpdateUploadedModel(List<int> data)
		{
			// A first value of -1 means the controller holds no model.
			if (data[0] == -1)  // no model defined
			{
				ModalDialogHandler.Instance.Show(ModelStr, Local.ModelUseVM_NoModelDefined, EDialogTheme.Error);
				return;
			}

			_ModelM.UpdateUploadedModel(data);
			// The range frequency is taken from index 80, so the uploaded list must hold at least
			// 81 values.
			ModelUse.ModelRangeFreq = data[80];

			// no real need of EPP frequency list, becasue Upload is based on generated actual frequencies
			ModelChangedHandler(true, true);
		}

		private void OnStepSuggested(ModelSuggestResult result)
		{
			// The motor result is always applied and the load result only in dual mode, then the
			// curves are rebuilt and the model is forced visible.
			_ModelM.OnStepSuggested(result.Motor);
			if (IsDual)
			{
				_ModelL.OnStepSuggested(result.Load);
			}
			ModelChangedHandler(true, true);
		}

		private void ModelChangedHandler(bool refreshModel, bool forceShowModel)
		{
			// Ignores callbacks during file reading and until the suggest plants are known, so no
			// curves are built against missing data.
			if (_ReadingModel || ModelSuggest.AvailablePlants == null)
				return;

			IsDataChanged = true;
			RefreshDampingWarning();

			// With refreshModel false only the dirty flag and damping warning change, and
			// ModelCalculated goes false to show the curves are out of date.
			if (refreshModel)
			{
				// generating model data at the model tab:
				CreateModelData(_ModelM.UsedFactors, out List<double> muFreq, out List<double> muGain, out List<double> muPhase);
				GraphData gd = GD;
				gd.ModelFreq.Data = muFreq;
				gd.ModelGainMotor.Data = muGain;
				gd.ModelPhaseMotor.Data = muPhase;

				if (IsDual)
				{
					// The load frequency list is not stored; the graph keeps the motor frequencies
					// in ModelFreq.
					CreateModelData(_ModelL.UsedFactors, out List<double> mlFreq, out List<double> mlGain, out List<double> mlPhase);
					gd.ModelGainLoad.Data = mlGain;
					gd.ModelPhaseLoad.Data = mlPhase;
				}

				// load model cost and number of factors:
				Stats.UpdateCosts(_ModelM.UsedFactors, UsedLoadFactors, ModelSuggest);

				// in offline design toggle Model at Analysis tab:
				if (forceShowModel && !ModelManage.ShowModel && (NUsedFactors > 0))
				{
					ModelManage.ShowModel = true;               // will also refresh graph
				}
				else
				{
					ModelChangedEvent?.Invoke();
				}
			}

			// An empty model is always hidden, even if forceShowModel was asked for.
			if (ModelManage.ShowModel && (NUsedFactors == 0))
			{
				ModelManage.ShowModel = false;
			}

			ModelCalculated = refreshModel;
		}
		#endregion
	}

}
