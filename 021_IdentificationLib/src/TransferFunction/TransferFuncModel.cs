/*
 * Keeps which frequency-response transfer function is measured on an axis, and exposes flags
 * derived from that choice for the views to bind to. A fixed list of eight TFuncTypeModel entries
 * is indexed by TransferFuncIdx. The shared IdentState decides which entries are visible, and a
 * selection that becomes hidden falls back to the plant or force-plant default. For the
 * user-defined entry it keeps an input message, an output message and an inject point, edited
 * through a modal dialog. It builds recording parameters and chart labels, and saves and loads the
 * choice as XML. Its info command reads loop flags from the controller before opening a matching
 * schematic file.
 */
using SyvaZo;
using SyvaZo.Services;
using Charter;
using DesignIdentCommon;
using GeneralComms;
using static GeneralComms.TuningCommons;
using GeneralServices;
using QualaTix;
using PCSuiteControls;
using PCSuiteControls.ParameterSelection;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Xml;

namespace IdentificationLib.TransferFunction
{
    public class TransferFuncModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Invoked after the index or the inject point changes, once all property notifications
        /// have been raised; null is allowed.
        /// </summary>
        public Action TransferFuncChanged { get; set; }
        /// <summary>
        /// Set by every setter of a persisted field, including loads from XML; nothing in this
        /// class clears it.
        /// </summary>
        public bool DataChanged { get; set; }

        /// <summary>
        /// Prefix for controller message names, e.g. "A" + "CurrRef" gives "ACurrRef".
        /// </summary>
        public string Axis { get; set; } = "A";

        // General parameters:
        private int _TransferFuncIdx;
        public int TransferFuncIdx
        {
            get { return _TransferFuncIdx; }
            set
            {
                DataChanged = true;
                // An out-of-range value, such as -1 or 8 from a corrupt file, falls back to the
                // default index instead of throwing later in SelectedTFM.
                _TransferFuncIdx = value >= 0 && value < TFuncs.Count ? value : TTF_DefaultIdx;
                // Every flag below is computed from SelectedTFM, so each must be re-announced when
                // the index moves.
                OnPropertyChanged("TransferFuncIdx");
                OnPropertyChanged("IsPlant");
                OnPropertyChanged("ClosedLoopVel");
                OnPropertyChanged("ClosedLoopPos");
                OnPropertyChanged("ClosedLoopForce");
                OnPropertyChanged("ToAnyPoint");
                OnPropertyChanged("IsClosedLoop");
                OnPropertyChanged("HideSliders");
                TransferFuncChanged?.Invoke();
            }
        } // TransferFuncIdx

        // User defined transfer function parameters:
        private string _AnyPointOut = "APos";
        public string AnyPointOut
        {
            get { return _AnyPointOut; }
            set
            {
                DataChanged = true;
                SetProperty(ref _AnyPointOut, value);
                OnPropertyChanged("ClosedLoopVel");
                OnPropertyChanged("ClosedLoopPos");
            }
        } // AnyPointOut
        private string _AnyPointIn = "ACurrRef";
        public string AnyPointIn
        {
            get { return _AnyPointIn; }
            set
            {
                DataChanged = true;
                SetProperty(ref _AnyPointIn, value);
            }
        } // AnyPointIn
        private int _AnyPointInjectPoint;
        public int AnyPointInjectPoint
        {
            get { return _AnyPointInjectPoint; }
            set
            {
                DataChanged = true;
                // For the user-defined entry the closed-loop flags come from the inject point, so
                // these must be re-announced too.
                SetProperty(ref _AnyPointInjectPoint, value);
                OnPropertyChanged("ClosedLoopVel");
                OnPropertyChanged("ClosedLoopPos");
                OnPropertyChanged("ClosedLoopForce");
                OnPropertyChanged("IsClosedLoop");
                OnPropertyChanged("HideSliders");
                TransferFuncChanged?.Invoke();
            }
        } // AnyPointInjectPoint

        private string _TransferFuncAxis;
        /// <summary>
        /// Axis whose signal is measured; null for the identified axis itself.
        /// </summary>
        public string TransferFuncAxis
        {
            get { return _TransferFuncAxis; }
            set
            {
                DataChanged = true;
                SetProperty(ref _TransferFuncAxis, value);
            }
        } // TransferFuncAxis

        // Ident state variables:
        private bool _ForceMode;
        public bool ForceMode
        {
            get { return _ForceMode; }
            // Mirrors _IdentState.ForceMode and is copied in StateChanged.
            set { SetProperty(ref _ForceMode, value); }
        } // ForceMode

        // Commands
        public ICommand FuncInfoCommand { get; }
        public ICommand SetAnyPointInOutCommand { get; }
        public ICommand SetDefaultInputCommand { get; }

        // VM's
        public ParameterSelectionVM InputSelectVM { get; }
        public ParameterSelectionVM OutputSelectVM { get; }

        // Lists of options
        public List<TFuncTypeModel> TFuncs { get; }

        #endregion Properties

        #region Derived Properties
        public string TransferName => SelectedTFM.Name;
        public bool IsPlant => SelectedTFM.IsPlant;
        public bool IsForcePlant => SelectedTFM.IsForcePlant;
        public bool IsPlantOrForce => IsPlant || IsForcePlant;
        public bool IsOpenLoop => SelectedTFM.OpenLoop;
        public bool ClosedLoopVel
        {
            // Example: with the user-defined entry selected and the inject point at Velocity, this
            // is true even though the entry's own flag is false.
            get { return SelectedTFM.ClosedLoopVel || (ToAnyPoint && AnyPointInjectPoint == (int)InjectPoints.Velocity); }
        }
        public bool ClosedLoopPos
        {
            get { return SelectedTFM.ClosedLoopPos || (ToAnyPoint && AnyPointInjectPoint == (int)InjectPoints.Position); }
        }
        public bool ClosedLoopForce
        {
            get { return SelectedTFM.ClosedLoopForce || (ToAnyPoint && AnyPointInjectPoint == (int)InjectPoints.Force); }
        }
        public bool ToAnyPoint => SelectedTFM.ToAnyPoint;
        public bool IsClosedLoop => ClosedLoopVel || ClosedLoopPos || ClosedLoopForce;
        /// <summary>
        /// The sliders are hidden for position or force closed loops only; a velocity closed loop
        /// keeps them.
        /// </summary>
        public bool HideSliders => ClosedLoopPos || ClosedLoopForce;
        /// <summary>
        /// The flags are checked in the order velocity, position, force, and the current amplitude
        /// is the fallback. Example: a user-defined function injected at Position gives
        /// "InjectPosAmp".
        /// </summary>
        public string InjectWhatAmp => ClosedLoopVel ? "InjectVelAmp" : (ClosedLoopPos ? "InjectPosAmp" : (ClosedLoopForce ? "InjectForceA" : "InjectCurrAmp"));
        internal TFuncTypeModel SelectedTFM => TFuncs[TransferFuncIdx];
        internal bool ForcePIVOn => _IdentState.ForcePIVOn;
        internal int OperationMode => _IdentState.OperationMode;
        /// <summary>
        /// Given the list order, this is 1 in force mode and 0 otherwise.
        /// </summary>
        private int TTF_DefaultIdx => _IdentState.ForceMode ? TFuncs.IndexOf(_TFT_ForcePlant) : TFuncs.IndexOf(_TFT_Plants);
        #endregion Derived Properties

        /// <summary>
        /// The Name strings show up in chart labels through FreqRespTypeExt. StateChanged toggles
        /// each entry's visibility.
        /// </summary>
        private readonly TFuncTypeModel _TFT_Plants = new TFuncTypeModel("Plant(s)");
        private readonly TFuncTypeModel _TFT_ForcePlant = new TFuncTypeModel("Force Plant");
        private readonly TFuncTypeModel _TFT_OpenLoop = new TFuncTypeModel("Open loop");
        private readonly TFuncTypeModel _TFT_VelCL = new TFuncTypeModel("Velocity closed loop");
        private readonly TFuncTypeModel _TFT_PosCL = new TFuncTypeModel("Position closed loop");
        private readonly TFuncTypeModel _TFT_CurrentCL = new TFuncTypeModel("Current closed loop");
        private readonly TFuncTypeModel _TFT_ForceCL = new TFuncTypeModel("Force closed Loop");
        private readonly TFuncTypeModel _TFT_ToAnyPoint = new TFuncTypeModel("User defined");
        private readonly ParameterSelectionM _InputSelectM = new ParameterSelectionM("Source", false);
        private readonly ParameterSelectionM _OutputSelectM = new ParameterSelectionM("Source", false);
        /// <summary>
        /// Reads the loop flags for ShowFuncInfo; the replies arrive in GotFuncInfoParams in the
        /// order they were sent.
        /// </summary>
        private readonly BulkSender _GetParams = new BulkSender(true);
        /// <summary>
        /// Reads GantryOn when a current inject point needs a default input; the handlers set in
        /// the constructor fill AnyPointIn.
        /// </summary>
        private readonly APISendWrapper _GetGantryOn = new APISendWrapper(true);
        private readonly IdentState _IdentState;
        /// <summary>
        /// Queried only when choosing between the normal and the "_Direct" schematic.
        /// </summary>
        private readonly Func<bool> _IsDirectInjection;

        #region Constructors
        public TransferFuncModel(IdentState identState, Func<bool> isDirectInjection)
        {
            _IdentState = identState;
            _IsDirectInjection = isDirectInjection;
            // TFuncs must exist before the next line, because the index setter checks
            // TFuncs.Count.
            TFuncs = new List<TFuncTypeModel>() { _TFT_Plants, _TFT_ForcePlant, _TFT_OpenLoop, _TFT_VelCL, _TFT_PosCL, _TFT_CurrentCL, _TFT_ForceCL, _TFT_ToAnyPoint };
            TransferFuncIdx = TTF_DefaultIdx;
            FuncInfoCommand = new CommandFuncInfo(this);
            SetAnyPointInOutCommand = new CommandSetAnyPointSrc(this);
            SetDefaultInputCommand = new RelayCommand(SetInputByInjectPoint);
            InputSelectVM = new ParameterSelectionVM(_InputSelectM);
            OutputSelectVM = new ParameterSelectionVM(_OutputSelectM);
            // Runs after the selection models exist, because RefreshState connects them.
            RefreshState(CommAPIWrapper.Instance.MaxNumOfAxes);
            _GetParams.OnDone += GotFuncInfoParams;
            identState.OnStateChanged += StateChanged;
            // A reply of "0" gives e.g. "ACurrRef"; any other reply gives "AGantryCurrRef".
            _GetGantryOn.ServiceEndedEvent += (s, e) => { AnyPointIn = Axis + (e.MsgReceived == "0" ? "CurrRef" : "GantryCurrRef"); };
            _GetGantryOn.ErrorEvent += (s, e) => { AnyPointIn = "ERROR"; };
        }
        // fn to set default input
        private void SetInputByInjectPoint(object obj)
        {
            string msgName;
            switch ((InjectPoints)AnyPointInjectPoint)
            {
                case InjectPoints.Current:
                    // Without chirp support the current reference is used directly. Otherwise a
                    // GantryOn read is sent and AnyPointIn is set later by its reply handler.
                    if (!IdentSetup.ChirpSupported)
                    {
                        msgName = "CurrRef";
                    }
                    else
                    {
                        _GetGantryOn.SendMessage(Axis, "GantryOn");
                        return;
                    }
                    break; // switch
                case InjectPoints.Velocity:
                    msgName = "VelRef";
                    break; // switch
                case InjectPoints.Position:
                    msgName = "PosRef";
                    break; // switch
                case InjectPoints.Force:
                    msgName = "ForceRef";
                    break; // switch
                default:
                    // Unknown inject points produce Axis followed by the localized NA text.
                    msgName = Local.NA;
                    break; // switch
            }
            AnyPointIn = Axis + msgName;
        }
        // Copy constructor
        public TransferFuncModel(TransferFuncModel other)
        {
            // Copies the persisted settings and reuses the source's command objects rather
            // than creating new ones.
            TransferFuncIdx = other.TransferFuncIdx;
            AnyPointOut = other.AnyPointOut;
            AnyPointIn = other.AnyPointIn;
            AnyPointInjectPoint = other.AnyPointInjectPoint;
            TransferFuncAxis = other.TransferFuncAxis;
            FuncInfoCommand = other.FuncInfoCommand;
            SetAnyPointInOutCommand = other.SetAnyPointInOutCommand;
            SetDefaultInputCommand = other.SetDefaultInputCommand;
        }
        #endregion

        #region APIs 

        #region Freq response type extension and name's conversion from recorder frequency response task params
        /// <summary>
        /// Returns the frequency-response type label. isDual is set true only for the force plant,
        /// a plain dual-loop plant, or the linear axis of a dual-loop gantry.
        /// </summary>
        public string FreqRespTypeExt(GetIdentPrereqs gip, string axis, out bool isDual)
        {
            isDual = false;
            if (ToAnyPoint)
            {
                // The zero-based inject point is shifted by one before it is passed to the
                // operation-mode text converter.
                return $"{SelectedTFM.Name} ({AnyPointIn} -> {AnyPointOut} @ {CommonStrings.OperationModeToString(AnyPointInjectPoint + 1)})";
            }
            if (IsOpenLoop)
            {
                return $"{SelectedTFM.Name} {CommonStrings.OperationModeToString(_IdentState.OperationMode)}";
            }
            if (!IsPlantOrForce)
            {
                return SelectedTFM.Name;
            }
            if (SelectedTFM.IsForcePlant)
            {
                isDual = true;
                // A force plant always reports dual. The label depends on whether force PIV is on.
                return _IdentState.ForcePIVOn ? GraphAboutData.FRT_ForcePivStr : GraphAboutData.FRT_ForceStr;
            }
            // The branches decode the three prerequisite flags. Example: DualLoopOn true and
            // GantryOn false gives "Plant Dual" only if GantryDLoopOn is also false.
            if (!gip.DualLoopOn && !gip.GantryOn)
            {
                return "Plant";
            }
            else if (gip.DualLoopOn && !gip.GantryOn && !gip.GantryDLoopOn)
            {
                isDual = true;
                return "Plant Dual";
            }
            else if (!gip.DualLoopOn && gip.GantryOn && !gip.GantryDLoopOn)
            {
                return "Plant Gantry " + GantryAxes.AxisType(axis);
            }
            else if (!gip.DualLoopOn && gip.GantryOn && gip.GantryDLoopOn)
            {
                isDual = GantryAxes.IsLinear(axis);
                return isDual ? GraphAboutData.FRT_GantryDualLinear : GraphAboutData.FRT_GantryDualYaw;
            }
            // Any other combination, such as DualLoopOn and GantryOn both true, returns the
            // prerequisites' invalid-setup text.
            return gip.InvalidSetup;
        } // FreqRespTypeExt
        /// <summary>
        /// Works by case-sensitive substring tests. Examples: "Plant Dual" gives " (Dual Loop
        /// system)", "Plant Gantry ... Linear ..." gives " (Gantry system – linear axis)", and
        /// plain "Plant" gives an empty suffix. Any dual gantry label is reported as a linear axis.
        /// </summary>
        public static string FreqRespTypeExtToChartName(string frte)
        {
            bool isDual = frte.Contains("Dual");
            bool isGantry = frte.Contains("Gantry");
            if (isDual && !isGantry) return " (Dual Loop system)";
            else if (isDual && isGantry) return " (Dual Loop Gantry system – linear axis)";
            else if (!isDual && isGantry) return " (Gantry system – " + (frte.Contains("Linear") ? "Linear" : "Yaw").ToLower() + " axis)";
            return ""; // empty for none-gantry single loop axes (for simplicity)
        } // FreqRespTypeExtToChartName
        #endregion Freq response type extension and name's conversion from recorder frequency response task params

        /// <summary>
        /// The axis and the signal an identification measures: for the user-defined function its
        /// output message, otherwise the position of TransferFuncAxis (or of the identified axis).
        /// </summary>
        public void GetAxisAndMessage(string currAxis, out string axis, out string msg)
        {
            axis = TransferFuncAxis ?? currAxis;
            msg = "Pos";
            if (ToAnyPoint && !string.IsNullOrEmpty(AnyPointOut))
            {
                MnemonicHelper.SplitMessage(AnyPointOut, out axis, out msg, out _);
            }
        }

        public void SetDefaults()
        {
            TransferFuncIdx = TTF_DefaultIdx;
        } // SetDefaults

        public void RefreshState(int nAxes)
        {
            // While disconnected nothing is refreshed, so open-loop visibility keeps its last
            // value.
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                return;
            }
            _InputSelectM.Connect("A"); // axis is not relevant here, messages are global
            _OutputSelectM.Connect("A");
            // Open loop is offered only when the controller's message list contains "CurrRefCtrl".
            _TFT_OpenLoop.IsVisible = CommAPIWrapper.MessagesContainer.Contains("CurrRefCtrl");
            if (!SelectedTFM.IsVisible)
            {
                TransferFuncIdx = TTF_DefaultIdx; // In case the current transfer function selection is not visible, reset to default.
            }
        } // RefreshState

        public List<string> GetRecParams(string axis, GetIdentPrereqs getIdentPrereqs, out bool needLoad)
        {
            // Passes this model along so the entry can read the user-defined signals and the state
            // flags.
            return SelectedTFM.GetRecParams(axis, this, getIdentPrereqs, out needLoad);
        }
        #endregion APIs

        #region Commands implementation 
        internal void ShowFuncInfo()
        {
            // The order here must match the positional reads in GotFuncInfoParams: GantryOn,
            // DualLoopOn, then ForcePIVOn and GantryDLoopOn only when supported.
            var msgList = new List<string>()
            {
                GantryAxes.LinearAxis(Axis) + "GantryOn",
                Axis + "DualLoopOn",
            };
            if (ForcePIVOnSupported)
            {
                msgList.Add(Axis + "ForcePIVOn");
            }
            if (GantryAxes.GantryDLoopOnSupported)
            {
                msgList.Add(GantryAxes.LinearAxis(Axis) + "GantryDLoopOn");
            }
            _GetParams.Send(msgList);
        }
        internal void SelectAnyPointInputOutput()
        {
            // Empty strings are skipped, so that selector keeps its previous selection.
            if (!string.IsNullOrEmpty(AnyPointIn))
            {
                MnemonicHelper.SplitMessage(AnyPointIn, out var rangeOrView, out var mnemonicInput, out var u32StatusIndex);
                _InputSelectM.SetSelection(rangeOrView, mnemonicInput, u32StatusIndex);
            }
            if (!string.IsNullOrEmpty(AnyPointOut))
            {
                MnemonicHelper.SplitMessage(AnyPointOut, out var rangeOrView, out var mnemonicInput, out var u32StatusIndex);
                _OutputSelectM.SetSelection(rangeOrView, mnemonicInput, u32StatusIndex);
            }
            // The dialog is modal, owned by the main window and offset from its top-left corner.
            var win = new AnyPointSrcWnd() { DataContext = this, Owner = Application.Current.MainWindow, Top = Application.Current.MainWindow.Top + 230, Left = Application.Current.MainWindow.Left + 80, };
            win.ShowDialog();
            // Cancelling leaves both messages unchanged.
            if (win.IsApply)
            {
                AnyPointIn = _InputSelectM.GetMessage();
                AnyPointOut = _OutputSelectM.GetMessage();
            }
        }
        #endregion Commands implementation

        internal void GetWhatAndUnits(out string what, out string units)
        {
            SelectedTFM.GetWhatAndUnits(AnyPointInjectPoint, out what, out units);
        }
        #region XML Read Write
        /// <summary>
        /// Nodes are applied in document order through the setters. Unknown nodes are ignored,
        /// missing nodes keep their current values, and a non-numeric index or inject point makes
        /// int.Parse throw.
        /// </summary>
        internal void ReadFromXml(XmlNode testNode)
        {
            foreach (XmlNode node in testNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "TransferFuncIdx":
                        TransferFuncIdx = int.Parse(node.InnerText);
                        break;
                    case "AnyPointOut":
                        // Empty text falls back to the same defaults as the field initializers.
                        AnyPointOut = string.IsNullOrEmpty(node.InnerText) ? "APos" : node.InnerText;
                        break;
                    case "AnyPointIn":
                        AnyPointIn = string.IsNullOrEmpty(node.InnerText) ? "ACurrRef" : node.InnerText;
                        break;
                    case "AnyPointInjectPoint":
                        AnyPointInjectPoint = int.Parse(node.InnerText);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the same four node names that ReadFromXml recognizes, each at the given
        /// indentation.
        /// </summary>
        internal void WriteToXml(XmlTextWriterExt writer, int nTabs)
        {
            writer.WriteNode("TransferFuncIdx", TransferFuncIdx.ToString(), nTabs);
            writer.WriteNode("AnyPointOut", AnyPointOut, nTabs);
            writer.WriteNode("AnyPointIn", AnyPointIn, nTabs);
            writer.WriteNode("AnyPointInjectPoint", AnyPointInjectPoint.ToString(), nTabs);
        }
        #endregion XML Read Write

        #region Private Section 
        private bool ForcePIVOnSupported
        {
            get { return CommAPIWrapper.MessagesContainer.Contains("ForcePIVOn"); }
        }
        private void StateChanged()
        {
            ForceMode = _IdentState.ForceMode;
            _TFT_Plants.IsVisible = !_IdentState.ForceMode;
            // The force plant stays selectable outside force mode when the operation mode is 3.
            _TFT_ForcePlant.IsVisible = _IdentState.ForceMode || _IdentState.OperationMode == 3;
            _TFT_ForcePlant.DisplayName = _IdentState.ForcePIVOn ? "Force + Position Plants" : _TFT_ForcePlant.Name;
            _TFT_VelCL.IsVisible = !_IdentState.ForceMode;
            _TFT_PosCL.IsVisible = !_IdentState.ForceMode;
            _TFT_ForceCL.IsVisible = _IdentState.ForceMode;
            // Runs after the visibility updates, so a selection that just became hidden is
            // replaced by the default for the new mode.
            if (!SelectedTFM.IsVisible)
            {
                TransferFuncIdx = TTF_DefaultIdx; // In case the current transfer function selection is not visible, reset to default.
            }
        }
        private void GotFuncInfoParams(List<SyvaZoEventArgs> results, string state)
        {
            // A non-empty state ends the handling with no schematic and no message.
            if (!string.IsNullOrEmpty(state))
            {
                return;
            }
            int iRes = 0;
            // A reply of "0" means off; any other reply means on.
            bool isGantryOn = results[iRes++].MsgReceived != "0";
            bool isDLoopOn = results[iRes++].MsgReceived != "0";
            // The && short-circuit advances iRes only for messages that were actually sent,
            // keeping positions aligned with ShowFuncInfo.
            bool isForcePIVOn = ForcePIVOnSupported && results[iRes++].MsgReceived != "0";
            bool isGantryDLoopOn = GantryAxes.GantryDLoopOnSupported && results[iRes++].MsgReceived != "0";

            string imgName = SelectedTFM.GetDrawingName(Axis, isGantryOn, isDLoopOn, isGantryDLoopOn, isForcePIVOn);
            // A null drawing name means no schematic fits this configuration. The user is told the
            // DualLoopOn state, and the ForcePIVOn state when supported.
            if (imgName == null)
            {
                var gantryStr = $"\n(DualLoopOn is {(isDLoopOn ? "ON" : "OFF")})";
                if (ForcePIVOnSupported)
                {
                    gantryStr += $"\n(ForcePIVOn is {(isForcePIVOn ? "ON" : "OFF")})";
                }
                ModalDialogHandler.Instance.Show(DI_Str.IdentStrL, Local.Format(Local.TransferFunctionNoSchematic, gantryStr));
            }
            else
            {
                var fsFolder = @"PCSuiteData\DesignResources\IdentImages";
                // A "_Direct" drawing is preferred under direct injection, but only if that file
                // exists. The folder is relative to the current working directory.
                if (_IsDirectInjection() && File.Exists(fsFolder + @"\" + imgName + "_Direct.drawio.svg"))
                {
                    imgName += "_Direct";
                }
                var fsNameExt = fsFolder + @"\" + imgName + ".drawio.svg";
                try
                {
                    // Opens the file with its associated application; any failure is reported in a
                    // dialog instead of propagating.
                    Process.Start(new ProcessStartInfo(fsNameExt) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    ModalDialogHandler.Instance.Show(DI_Str.IdentStrL, Local.Format(Local.FailedOpeningDefaultBrowser, ex.Message));
                }
            }
        } // GotFuncInfoParams
        #endregion
    } // class TransferFuncModel
} // namespace IdentificationLib.TransferFunction
