/*
 * Holds the editable inputs of the time-response simulation, turns them into a TimeSim_InParams
 * for the chosen reference type, and saves and restores them as a TimeResponse_Data XML element.
 * Every field wrapper and most setters call DataChanged, which sets IsDataChanged and paints the
 * recalculate button dark red. RecalculateGraph runs the RecalculateGraphEvent handler and paints
 * the button back, and ViewUnloaded recalculates if the button is still red. IsDataChanged is
 * cleared only by saving, loading or resetting to defaults, so it tracks unsaved edits while the
 * button colour tracks a graph that no longer matches the settings. Loading always starts from
 * defaults, so elements missing from the file keep their default values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using SyvaZo.Services;
using AlgorithmsWrapper;
using DesignLib.TimeResponseCommands;
using PCSuiteCommons;
using PCSuiteCommons.Converters;
using PCSuiteControls;

namespace DesignLib.ViewModels
{
    public class TimeResponsePrefVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Neutral colour of the recalculate button; RecalcBtnColor returns to it after a
        /// recalculation, a load or a reset to defaults.
        /// </summary>
        private static readonly Brush _DefaultBtnClr = System.Windows.Media.Brushes.Silver;
        private Brush _RecalcBtnColor = _DefaultBtnClr;
        private bool _IsUIEnabled;

        private string _SmoothSelectedItem;

        private bool _IsConsiderCogging;
        private bool _IsConsiderPWM;

        private bool _IsConsiderEncQuant;
        private bool _IsConsiderEPP;
        private int _ConsiderEppSelectedIndex;
        private int _SecondChartSelectedIndex;
        private string _ArbitraryFileName = "TBD";
        /// <summary>
        /// Set by the owner to run the simulation; while it is null RecalculateGraph does nothing
        /// and the button stays red.
        /// </summary>
        public Action RecalculateGraphEvent;

        /// <summary>
        /// These element names are used both when writing and in ReadDataFromXML's switch, so
        /// renaming one stops existing files from loading that value. The IsConsider... and
        /// ConsiderEppSelectedIndex names are also passed to OnPropertyChanged, so they must equal
        /// the property names for bindings to update.
        /// </summary>
        private const string XmlNode = "TimeResponse_Data";
        private const string XmlStepSimulationTime = "StepSimulationTime";
        private const string XmlStepSize = "StepSize";
        private const string XmlPtpExtendTime = "PtpExtendTime";
        private const string XmlAcceleration = "Acceleration";
        private const string XmlDeceleration = "Deceleration";
        private const string XmlSmoothItem = "SmoothItem";
        private const string XmlSpeed = "Speed";
        private const string XmlRelDistance = "RelDistance";
        private const string XmlSinusFreq = "SinusFreq";
        private const string XmlSinusAmp = "SinusAmp";
        private const string XmlSquareFreq = "SquareFreq";
        private const string XmlSquareAmp = "SquareAmp";
        private const string XmlPosInTarget = "PosInTarget";
        private const string XmlPosInTargetTime = "PosInTargetTime";
        private const string XmlVelInTarget = "VelInTarget";
        private const string XmlVelInTargetTime = "VelInTargetTime";
        private const string XmlIsConsiderCogging = "IsConsiderCogging";
        private const string XmlCoggingAmp = "CoggingAmp";
        private const string XmlElectricalCycle = "ElectricalCycle";
        private const string XmlIsConsiderPWM = "IsConsiderPWM";
        private const string XmlPwmResolution = "PwmResolution";
        private const string XmlIsConsiderEncQuant = "IsConsiderEncQuant";
        private const string XmlIsConsiderEPP = "IsConsiderEPP";
        private const string XmlConsiderEppSelectedIndex = "ConsiderEppSelectedIndex";

        #region GUI Parameters

        #region CommonGui

        /// <summary>
        /// True only when every field wrapper holds a valid value; the smoothing choice, the flags
        /// and the indices are not part of the check.
        /// </summary>
        public bool IsUIValid
        {
            get
            {
                var isValid = StepSimulationTime.IsValid &&
                              StepSize.IsValid &&
                              PtpExtendTime.IsValid &&
                              Acceleration.IsValid &&
                              Deceleration.IsValid &&
                              Speed.IsValid &&
                              RelDistance.IsValid &&
                              SinusFreq.IsValid &&
                              SinusAmp.IsValid &&
                              SquareFreq.IsValid &&
                              SquareAmp.IsValid &&
                              PosInTarget.IsValid &&
                              PosInTargetTime.IsValid &&
                              VelInTarget.IsValid &&
                              VelInTargetTime.IsValid &&
                              CoggingAmp.IsValid &&
                              ElectricalCycle.IsValid &&
                              PwmResolution.IsValid;
                return isValid;
            }
        }

        /// <summary>
        /// Only raises the notification; unlike the simulation settings it does not call
        /// DataChanged, so toggling it never turns the button red.
        /// </summary>
        public bool IsUIEnabled
        {
            get { return _IsUIEnabled; }
            set

            {
                _IsUIEnabled = value;
                OnPropertyChanged("IsUIEnabled");
            }
        }

        /// <summary>
        /// Set by DataChanged; cleared by SetDefaultValues, WriteDataToXML and ReadDataFromXML, but
        /// not by RecalculateGraph.
        /// </summary>
        public bool IsDataChanged { get; private set; }

        /// <summary>
        /// Dark red while the graph is out of date with the settings; DataChanged and ViewUnloaded
        /// compare against this colour to decide what to do.
        /// </summary>
        public Brush RecalcBtnColor
        {
            get { return _RecalcBtnColor; }
            set
            {
                _RecalcBtnColor = value;
                OnPropertyChanged("RecalcBtnColor");
            }
        }

        #endregion CommonGui

        #region TimeSim

        /// <summary>
        /// Used only for PFM, where its reciprocal is passed to the simulation as
        /// inPosRef_lVelFreq.
        /// </summary>
        public DoubleFieldWrapper StepSimulationTime { get; private set; }

        /// <summary>
        /// Passed as the distance amplitude only for PFM.
        /// </summary>
        public IntFieldWrapper StepSize { get; private set; }

        /// <summary>
        /// Only the PTP branch of FillParameters copies this into inPosRef_ExtendSec.
        /// </summary>
        public DoubleFieldWrapper PtpExtendTime { get; private set; }

        public IntFieldWrapper Acceleration { get; private set; }
        public IntFieldWrapper Deceleration { get; private set; }

        /// <summary>
        /// Fixed smoothing choices, held as the text shown and stored in XML; FillParameters parses
        /// the selected text as milliseconds.
        /// </summary>
        public List<string> SmoothItems { get; private set; }

        /// <summary>
        /// Any assignment, even of the current value, calls DataChanged.
        /// </summary>
        public string SmoothSelectedItem
        {
            get { return _SmoothSelectedItem; }
            set
            {
                _SmoothSelectedItem = value;
                DataChanged();
                OnPropertyChanged("SmoothSelectedItem");
            }
        }

        /// <summary>
        /// PTP speed, passed as inPosRef_lVelFreq.
        /// </summary>
        public IntFieldWrapper Speed { get; private set; }

        public IntFieldWrapper RelDistance { get; private set; }

        #endregion TimeSim

        #region SineSim

        public DoubleFieldWrapper SinusFreq { get; private set; }

        public IntFieldWrapper SinusAmp { get; private set; }

        /// <summary>
        /// Fixed count passed to the simulation in the inPosRef_nJerkCycleNo field for the sine
        /// reference.
        /// </summary>
        public int SinusNumOfCycles => 5;

        #endregion SineSim

        #region SquareSim

        public DoubleFieldWrapper SquareFreq { get; private set; }

        public IntFieldWrapper SquareAmp { get; private set; }

        /// <summary>
        /// Fixed count passed in inPosRef_nJerkCycleNo for the square reference.
        /// </summary>
        public int SquareNumOfCycles => 5;

        #endregion SquareSim

        #region PositionFineModeSim

        /// <summary>
        /// The fine-mode targets are copied into every simulation request, whatever the type.
        /// </summary>
        public IntFieldWrapper PosInTarget { get; private set; }

        public DoubleFieldWrapper PosInTargetTime { get; private set; }

        public DoubleFieldWrapper VelInTarget { get; private set; }

        public DoubleFieldWrapper VelInTargetTime { get; private set; }

        #endregion PositionFineModeSim

        #region Encoder And Motor Properties

        public bool IsConsiderCogging
        {
            get { return _IsConsiderCogging; }
            set
            {
                _IsConsiderCogging = value;
                DataChanged();
                // Notifies with the XML element name, which equals the property name.
                OnPropertyChanged(XmlIsConsiderCogging);
            }
        }

        public IntFieldWrapper CoggingAmp { get; private set; }

        public IntFieldWrapper ElectricalCycle { get; private set; }

        public bool IsConsiderPWM
        {
            get { return _IsConsiderPWM; }
            set
            {
                _IsConsiderPWM = value;
                DataChanged();
                OnPropertyChanged(XmlIsConsiderPWM);
            }
        }

        public IntFieldWrapper PwmResolution { get; private set; }

        public bool IsConsiderEncQuant
        {
            get { return _IsConsiderEncQuant; }
            set
            {
                _IsConsiderEncQuant = value;
                DataChanged();
                OnPropertyChanged(XmlIsConsiderEncQuant);
            }
        }

        public bool IsConsiderEPP
        {
            get { return _IsConsiderEPP; }
            set
            {
                _IsConsiderEPP = value;
                DataChanged();
                OnPropertyChanged(XmlIsConsiderEPP);
            }
        }

        public int ConsiderEppSelectedIndex
        {
            get { return _ConsiderEppSelectedIndex; }
            set
            {
                _ConsiderEppSelectedIndex = value;
                DataChanged();
                OnPropertyChanged(XmlConsiderEppSelectedIndex);
            }
        }

        #endregion Encoder And Motor Properties

        public int SecondChartSelectedIndex
        {
            get { return _SecondChartSelectedIndex; }
            set
            {
                _SecondChartSelectedIndex = value;
                DataChanged();
                OnPropertyChanged("SecondChartSelectedIndex");
            }
        }

        public string ArbitraryFileName
        {
            get { return this._ArbitraryFileName; }
            set
            {
                _ArbitraryFileName = value;
                DataChanged();
                OnPropertyChanged("ArbitraryFileName");
            }
        }

        #endregion GUI Parameters

        /// <summary>
        /// Commands are created first. Each wrapper is built with its XML name and the full int
        /// range as its limits, and gets DataChanged as its callback so user edits turn the button
        /// red. SetDefaultValues then fills in the starting values.
        /// </summary>
        public TimeResponsePrefVM()
        {
            BrowseCommand = new BrowseCommand(this);
            LoadFactoryDefaultsCommand = new LoadFactoryDefaultsCommand(this);
            RecalculateGraphCommand = new RecalculateGraphCommand(this);
            ViewUnloadedCommand = new ViewUnloadedCommand(this);

            StepSimulationTime = new DoubleFieldWrapper(XmlStepSimulationTime) { DataChanged = DataChanged };
            StepSize = new IntFieldWrapper(XmlStepSize, int.MinValue, int.MaxValue) { DataChanged = DataChanged };
            PtpExtendTime = new DoubleFieldWrapper(XmlPtpExtendTime) { DataChanged = DataChanged };
            Acceleration = new IntFieldWrapper(XmlAcceleration, int.MinValue, int.MaxValue) { DataChanged = DataChanged };
            Deceleration = new IntFieldWrapper(XmlDeceleration, int.MinValue, int.MaxValue) { DataChanged = DataChanged };
            // Index 0 is the default. ReadDataFromXML matches stored text against these exact
            // strings, so reformatting an entry would stop older files from restoring that choice.
            SmoothItems = new List<string>() { "0.000", "0.122", "0.244", "0.488", "0.977", "1.953", "3.906", "7.813", "15.625", "31.250" };

            Speed = new IntFieldWrapper(XmlSpeed, int.MinValue, int.MaxValue) { DataChanged = DataChanged };
            RelDistance = new IntFieldWrapper(XmlRelDistance, int.MinValue, int.MaxValue) { DataChanged = DataChanged };

            SinusFreq = new DoubleFieldWrapper(XmlSinusFreq) { DataChanged = DataChanged };
            SinusAmp = new IntFieldWrapper(XmlSinusAmp, int.MinValue, int.MaxValue) { DataChanged = DataChanged };

            SquareFreq = new DoubleFieldWrapper(XmlSquareFreq) { DataChanged = DataChanged };
            SquareAmp = new IntFieldWrapper(XmlSquareAmp, int.MinValue, int.MaxValue) { DataChanged = DataChanged };

            PosInTarget = new IntFieldWrapper(XmlPosInTarget, int.MinValue, int.MaxValue) { DataChanged = DataChanged };
            PosInTargetTime = new DoubleFieldWrapper(XmlPosInTargetTime) { DataChanged = DataChanged };
            VelInTarget = new DoubleFieldWrapper(XmlVelInTarget) { DataChanged = DataChanged };
            VelInTargetTime = new DoubleFieldWrapper(XmlVelInTargetTime) { DataChanged = DataChanged };

            CoggingAmp = new IntFieldWrapper(XmlCoggingAmp, int.MinValue, int.MaxValue) { DataChanged = DataChanged };
            ElectricalCycle = new IntFieldWrapper(XmlElectricalCycle, int.MinValue, int.MaxValue) { DataChanged = DataChanged };
            PwmResolution = new IntFieldWrapper(XmlPwmResolution, int.MinValue, int.MaxValue) { DataChanged = DataChanged };
            SetDefaultValues();
            // A new instance reports no unsaved edits.
            IsDataChanged = false;
        }

        /// <summary>
        /// Called by the wrappers and the setters. The colour check skips the RecalcBtnColor
        /// setter, and its notification, when the button is already red.
        /// </summary>
        private void DataChanged()
        {
            IsDataChanged = true;
            if (_RecalcBtnColor.Equals(Commons.CLR_RedDark))
                return;
            RecalcBtnColor = Commons.CLR_RedDark;
        }

        #region Commands

        public ICommand BrowseCommand { get; private set; }
        public ICommand LoadFactoryDefaultsCommand { get; private set; }
        public ICommand RecalculateGraphCommand { get; private set; }
        public ICommand ViewUnloadedCommand { get; private set; }

        #endregion Commands

        #region Commands Implementers

        public void BrowseForArbitraryFile()
        {
        }

        /// <summary>
        /// Leaves IsDataChanged false and the button at its default colour, because
        /// SetDefaultValues resets both last.
        /// </summary>
        public void SetFactoryDefaults()
        {
            SetDefaultValues();
        }

        /// <summary>
        /// The colour resets only when a handler is attached and returns without throwing.
        /// IsDataChanged is left as it is, since it tracks unsaved edits rather than the graph.
        /// </summary>
        public void RecalculateGraph()
        {
            if (RecalculateGraphEvent != null)
            {
                RecalculateGraphEvent();
                RecalcBtnColor = _DefaultBtnClr;
            }
        }

        /// <summary>
        /// Recalculates on leaving the view only if edits have left the graph out of date.
        /// </summary>
        public void ViewUnloaded()
        {
            if (_RecalcBtnColor.Equals(Commons.CLR_RedDark))
                RecalculateGraph();
        }

        #endregion Commands Implementers

        #region Public Methods

        /// <summary>
        /// Copies the motor and encoder options and the fine-mode targets for every type, then
        /// fills the reference fields for the chosen simulationType. inPosRef_ExtendSec is zeroed
        /// first so that only PTP carries an extension. STEP sets only the type. ARBITRARY and any
        /// unknown value set nothing further, so the reference fields keep whatever inParams
        /// already held.
        /// </summary>
        public void FillParameters(TimeSim_InParams inParams, int simulationType)
        {
            inParams.inPosRef_ExtendSec = 0;

            // Flags reach the simulation as 1 or 0.
            inParams.ConsiderEncoderQuantizationON = IsConsiderEncQuant ? 1 : 0;
            inParams.ConsiderCoggingON = IsConsiderCogging ? 1 : 0;
            inParams.CogAmpmA = CoggingAmp.Value;
            inParams.CogElcCycCount = ElectricalCycle.Value;
            inParams.ConsiderPWMResolutionON = IsConsiderPWM ? 1 : 0;
            inParams.PWMResolution = PwmResolution.Value;

            inParams.pfm_posInTargent = PosInTarget.Value;
            inParams.pfm_TimeInTargent = PosInTargetTime.Value;
            inParams.pfm_ConstantVelPercentInTargent = VelInTarget.Value;
            inParams.c_pfm_ConstantVelTimemSecInTarg = VelInTargetTime.Value;

            switch (simulationType)
            {
                case (int)SimulationType.PFM:
                    inParams.inPosRef_nType = (int)InPosRef_nType.PFM;
                    inParams.inPosRef_lDistAmp = StepSize.Value;
                    // The step run time is passed as a frequency: the default 0.3 s gives 1 / 0.3
                    // ≈ 3.33.
                    inParams.inPosRef_lVelFreq = 1 / StepSimulationTime.Value;
                    inParams.inPosRef_lAcc = 0;
                    inParams.inPosRef_lDec = 0;
                    inParams.inPosRef_nJerkCycleNo = 0;
                    break;
                case (int)SimulationType.PTP:
                    inParams.inPosRef_nType = (int)InPosRef_nType.PTP;
                    inParams.inPosRef_ExtendSec = PtpExtendTime.Value;
                    // For PTP the distance, speed, acceleration and deceleration map directly into
                    // the reference fields.
                    inParams.inPosRef_lDistAmp = RelDistance.Value;
                    inParams.inPosRef_lVelFreq = Speed.Value;
                    inParams.inPosRef_lAcc = Acceleration.Value;
                    inParams.inPosRef_lDec = Deceleration.Value;

                    // The selected text is in milliseconds and is turned into a whole number of
                    // samples; a failed parse leaves 0. Example: "0.977" with a SamplingTime of
                    // 0.0001 s gives 0.977 / 1000 / 0.0001 = 9.77, which rounds to 10.
                    double smoothVal;
                    double.TryParse(SmoothSelectedItem, out smoothVal);
                    inParams.inPosRef_nJerkCycleNo = Math.Round(smoothVal / 1000 / inParams.Params.SamplingTime);//[miliSec] / 1000 => [sec] / SamplingTime => [sample]
                    break;
                case (int)SimulationType.SINE:
                    inParams.inPosRef_nType = (int)InPosRef_nType.SINE;
                    inParams.inPosRef_lDistAmp = SinusAmp.Value;
                    inParams.inPosRef_lVelFreq = SinusFreq.Value;
                    inParams.inPosRef_lAcc = 0;
                    inParams.inPosRef_lDec = 0;
                    // For the sine reference, the jerk field carries the cycle count.
                    inParams.inPosRef_nJerkCycleNo = SinusNumOfCycles;
                    break;
                case (int)SimulationType.SQUARE:
                    inParams.inPosRef_nType = (int)InPosRef_nType.SQUARE;
                    inParams.inPosRef_lDistAmp = SquareAmp.Value;
                    inParams.inPosRef_lVelFreq = SquareFreq.Value;
                    inParams.inPosRef_lAcc = 0;
                    inParams.inPosRef_lDec = 0;
                    inParams.inPosRef_nJerkCycleNo = SquareNumOfCycles;
                    break;
                case (int)SimulationType.STEP:
                    inParams.inPosRef_nType = (int)InPosRef_nType.STEP;
                    break;
                case (int)SimulationType.ARBITRARY:
                    break;
            }
        }

        /// <summary>
        /// Most fields are filled through the no-data-changed setter. SmoothSelectedItem and the
        /// flag and index properties go through their own setters, which call DataChanged, so
        /// clearing IsDataChanged and restoring the button colour must stay the last two steps.
        /// </summary>
        private void SetDefaultValues()
        {
            StepSimulationTime.SetValueStrNoThrowNoDataChanged("0.3");
            StepSize.SetValueStrNoThrowNoDataChanged("100");
            PtpExtendTime.SetValueStrNoThrowNoDataChanged("0.5");
            Acceleration.SetValueStrNoThrowNoDataChanged("100000");
            Deceleration.SetValueStrNoThrowNoDataChanged("100000");
            // Goes through the property setter, so it calls DataChanged.
            SmoothSelectedItem = SmoothItems[0];
            Speed.SetValueStrNoThrowNoDataChanged("10000");
            RelDistance.SetValueStrNoThrowNoDataChanged("1000");

            SinusFreq.SetValueStrNoThrowNoDataChanged("10");
            SinusAmp.SetValueStrNoThrowNoDataChanged("100");
            SquareFreq.SetValueStrNoThrowNoDataChanged("2");
            SquareAmp.SetValueStrNoThrowNoDataChanged("100");
            PosInTarget.SetValueStrNoThrowNoDataChanged("5");
            PosInTargetTime.SetValueStrNoThrowNoDataChanged("4");
            VelInTarget.SetValueStrNoThrowNoDataChanged("1");
            VelInTargetTime.SetValueStrNoThrowNoDataChanged("4");

            IsConsiderCogging = false;
            CoggingAmp.SetValueStrNoThrowNoDataChanged("100");
            ElectricalCycle.SetValueStrNoThrowNoDataChanged("1000");
            IsConsiderPWM = false;
            PwmResolution.SetValueStrNoThrowNoDataChanged("13");
            IsConsiderEncQuant = false;
            IsConsiderEPP = false;
            ConsiderEppSelectedIndex = 0;
            SecondChartSelectedIndex = 0;
            IsDataChanged = false;
            RecalcBtnColor = _DefaultBtnClr;
            OnPropertyChanged(null); // the value wrappers announce nothing: the number boxes re-read them
        }

        /// <summary>
        /// Writes one TimeResponse_Data element with one child per setting, each as text. Flags are
        /// written with bool.ToString, giving "True" or "False", which Boolean.TryParse reads back.
        /// The whitespace calls lay out tabs and line breaks by hand. IsDataChanged is cleared but
        /// the button colour is left alone, since saving does not refresh the graph.
        /// </summary>
        public void WriteDataToXML(XmlWriter textWriter)
        {
            textWriter.WriteWhitespace("\t");
            textWriter.WriteStartElement(XmlNode);

            WriteElement(textWriter, XmlStepSimulationTime, StepSimulationTime.ValueStr);
            WriteElement(textWriter, XmlStepSize, StepSize.ValueStr);
            WriteElement(textWriter, XmlPtpExtendTime, PtpExtendTime.ValueStr);
            WriteElement(textWriter, XmlAcceleration, Acceleration.ValueStr);
            WriteElement(textWriter, XmlDeceleration, Deceleration.ValueStr);
            WriteElement(textWriter, XmlSmoothItem, SmoothSelectedItem);
            WriteElement(textWriter, XmlSpeed, Speed.ValueStr);
            WriteElement(textWriter, XmlRelDistance, RelDistance.ValueStr);

            WriteElement(textWriter, XmlSinusFreq, SinusFreq.ValueStr);
            WriteElement(textWriter, XmlSinusAmp, SinusAmp.ValueStr);
            WriteElement(textWriter, XmlSquareFreq, SquareFreq.ValueStr);
            WriteElement(textWriter, XmlSquareAmp, SquareAmp.ValueStr);

            WriteElement(textWriter, XmlPosInTarget, PosInTarget.ValueStr);
            WriteElement(textWriter, XmlPosInTargetTime, PosInTargetTime.ValueStr);
            WriteElement(textWriter, XmlVelInTarget, VelInTarget.ValueStr);
            WriteElement(textWriter, XmlVelInTargetTime, VelInTargetTime.ValueStr);

            WriteElement(textWriter, XmlIsConsiderCogging, IsConsiderCogging.ToString());
            WriteElement(textWriter, XmlCoggingAmp, CoggingAmp.ValueStr);
            WriteElement(textWriter, XmlElectricalCycle, ElectricalCycle.ValueStr);
            WriteElement(textWriter, XmlIsConsiderPWM, IsConsiderPWM.ToString());
            WriteElement(textWriter, XmlPwmResolution, PwmResolution.ValueStr);
            WriteElement(textWriter, XmlIsConsiderEncQuant, IsConsiderEncQuant.ToString());

            WriteElement(textWriter, XmlIsConsiderEPP, IsConsiderEPP.ToString());
            WriteElement(textWriter, XmlConsiderEppSelectedIndex, ConsiderEppSelectedIndex.ToString());

            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteEndElement();
            textWriter.WriteWhitespace("\r\n");
            IsDataChanged = false;
        }

        /// <summary>
        /// Starts each child on a new line indented by two tabs, then writes the value as escaped
        /// text.
        /// </summary>
        private static void WriteElement(XmlWriter textWriter, string name, string value)
        {
            textWriter.WriteWhitespace("\r\n\t\t");
            textWriter.WriteStartElement(name);
            textWriter.WriteString(value);
            textWriter.WriteEndElement();
        }

        /// <summary>
        /// Resets to defaults first, so elements missing from the file keep their default values. A
        /// read failure is shown in a warning dialog, and the method then returns with the defaults
        /// in place, as it also does when no node matches. Only the first Graph/TimeResponse_Data
        /// node is read, and unknown child names are ignored.
        /// </summary>
        public void ReadDataFromXML(string filePath)
        {
            SetDefaultValues();
            XmlNodeList all_MenuNodes = null;
            try
            {
                var xmlHandler = new XmlHandler(filePath);
                all_MenuNodes = xmlHandler.GetXmlNodeByName(@"Graph/" + XmlNode);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show("Design", "Failed reading Time Simulation XML data: " + ex.Message, EDialogTheme.Warning);
            }
            if (all_MenuNodes == null || all_MenuNodes.Count == 0)
                return;
            foreach (XmlNode childNode in all_MenuNodes[0].ChildNodes)
            {
                switch (childNode.Name)
                {
                    case XmlStepSimulationTime:
                        StepSimulationTime.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlStepSize:
                        StepSize.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlPtpExtendTime:
                        PtpExtendTime.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlAcceleration:
                        Acceleration.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlDeceleration:
                        Deceleration.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlSpeed:
                        Speed.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlRelDistance:
                        RelDistance.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlSmoothItem:
                        {
                            // Text not in the list gives -1 and keeps the default. Index 0 is also
                            // skipped, which leaves the same first item SetDefaultValues already
                            // chose.
                            var index = SmoothItems.IndexOf(childNode.InnerText);
                            if (index > 0)
                                SmoothSelectedItem = SmoothItems[index];

                            break;
                        }

                    case XmlSinusFreq:
                        SinusFreq.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlSinusAmp:
                        SinusAmp.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlSquareFreq:
                        SquareFreq.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlSquareAmp:
                        SquareAmp.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlPosInTarget:
                        PosInTarget.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlPosInTargetTime:
                        PosInTargetTime.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlVelInTarget:
                        VelInTarget.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlVelInTargetTime:
                        VelInTargetTime.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlIsConsiderCogging:
                        {
                            Boolean isConsiderCogging;
                            // Unparsable text keeps the default false. The setter calls
                            // DataChanged, which the reset at the end of the method undoes.
                            if (Boolean.TryParse(childNode.InnerText, out isConsiderCogging))
                                IsConsiderCogging = isConsiderCogging;

                            break;
                        }
                    case XmlCoggingAmp:
                        CoggingAmp.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlElectricalCycle:
                        ElectricalCycle.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlIsConsiderPWM:
                        {
                            Boolean isConsiderPwm;
                            if (Boolean.TryParse(childNode.InnerText, out isConsiderPwm))
                                IsConsiderPWM = isConsiderPwm;

                            break;
                        }
                    case XmlPwmResolution:
                        PwmResolution.SetValueStrNoThrowNoDataChanged(childNode.InnerText);
                        break;

                    case XmlIsConsiderEncQuant:
                        {
                            Boolean isConsiderEncQuant;
                            if (Boolean.TryParse(childNode.InnerText, out isConsiderEncQuant))
                                IsConsiderEncQuant = isConsiderEncQuant;

                            break;
                        }
                    case XmlIsConsiderEPP:
                        {
                            Boolean isConsiderEpp;
                            if (Boolean.TryParse(childNode.InnerText, out isConsiderEpp))
                                IsConsiderEPP = isConsiderEpp;

                            break;
                        }
                    case XmlConsiderEppSelectedIndex:
                        {
                            Int32 considerEppSelectedIndex;
                            // Unparsable text keeps the default index 0.
                            if (Int32.TryParse(childNode.InnerText, out considerEppSelectedIndex))
                                ConsiderEppSelectedIndex = considerEppSelectedIndex;

                            break;
                        }
                }
            }
            // A null property name tells WPF bindings that every property changed, so all fields
            // refresh at once.
            OnPropertyChanged(null);
            // Cleared last because the flag and smoothing setters above called DataChanged.
            IsDataChanged = false;
            RecalcBtnColor = _DefaultBtnClr;
        }

        #endregion Public Methods

        #region Properties Changed Notifier

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copies the handler to a local so that an unsubscribe between the check and the call
            // cannot make the call on null.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Properties Changed Notifier
    } //class TimeResponsePrefVM
} // namespace
