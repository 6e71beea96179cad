using SyvaZo;
using SyvaZo.Services;
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using PCSuiteControls.ParameterSelection;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;


namespace MotionLib.ECAM
{
    /// <summary>
    /// UI control that hold the ECAM master/gap and other parameters.
    /// </summary>
    public partial class ECAM_Master : UserControl
    {
        #region Private members
        private readonly ParameterSelectionM _ParamSelectM = new ParameterSelectionM("Master:", false);
        /// <summary>
        /// Not in the XAML: it holds the encoded master source for the ECAMMaster command and is
        /// filled from the parameter selector.
        /// </summary>
        private readonly PCSuiteCommons.CustomControls.SmartIntTextBox _SITB_Master = new PCSuiteCommons.CustomControls.SmartIntTextBox();
        #endregion

        #region ctor

        /// <summary>
        /// Constructor
        /// </summary>
        public ECAM_Master()
        {
            InitializeComponent();
            CTRL_ParamSelectV.DataContext = new ParameterSelectionVM(_ParamSelectM);
            _ParamSelectM.MessageChangedEvent += MessageChangedEventHandler;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Current axis to which this control belongs to.
        /// </summary>
        public string Axis
        {
            set
            {
                _ParamSelectM.CurrentAxis = value;
            }
        }

        /// <summary>
        /// For display purposes
        /// </summary>
        public string NumOfTableElements
        {
            set
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                TBLOCK_NumOfTableElements.Visibility = System.Windows.Visibility.Visible;
                TBLOCK_NumOfTableElements.Text = value;
                }));
            }
        }

        /// <summary>
        /// The ECAM table start index.
        /// </summary>
        public int StartIndex
        {
            // -1 marks an invalid entry, so callers must check before using it as an index.
            get { return SITB_StartIndex.IsValid ? SITB_StartIndex.Value : -1; }
        }

        /// <summary>
        /// The ECAM table end index.
        /// </summary>
        public int EndIndex
        {
            get { return SITB_EndIndex.IsValid ? SITB_EndIndex.Value : -1; }
        }

        /// <summary>
        /// When setting this property to true, user can't set the Gap value.
        /// </summary>
        public bool IsGapReadOnly
        {
            set
            {
                SITB_Gap.IsReadOnly = value;
                
            }
        }
        #endregion

        #region Public access for masterGap repeatative use on Graph
        /// <summary>
        /// Returns the gap box value whether or not it is valid.
        /// </summary>
        public int MasterGap
        {
            get
            {
                return SITB_Gap.Value;
            }
            set
            {
                SITB_Gap.Value = value;
            }
        }
        #endregion


        #region Methods
        /// <summary>
        /// Called during plugin connection
        /// </summary>
        /// <param name="axis"></param>
        public void Connect(string axis)
        {
            _ParamSelectM.Connect(axis);
        }

        /// <summary>
        /// Called during plugin disconnection
        /// </summary>
        public void Disconnect()
        {
            _ParamSelectM.Disconnect();
        }

        /// <summary>
        /// We don't allow saving/applying if the ECAM parameter isn't valid.
        /// </summary>
        /// <returns></returns>
        public bool IsParamValid()
        {
            return _ParamSelectM.IsValid;
        }

        /// <summary>
        /// A list of the commande being sent between the control and the DSP.
        /// </summary>
        /// <param name="tableNumber">table number is used for sending the appropriate arrays when working with multi ECAM.</param>
        /// <returns></returns>
        public List<MsgToControlArgs> GetCommandList(int tableNumber)
        {
            return new List<MsgToControlArgs>
            {
                new MsgToControlArgs($"ECAMMaster[{tableNumber}]", _SITB_Master),
                new MsgToControlArgs($"ECAMGap[{tableNumber}]", SITB_Gap),
                new MsgToControlArgs($"ECAMMasterIni[{tableNumber}]", SITB_MasterInit),
                new MsgToControlArgs($"ECAMStart[{tableNumber}]", SITB_StartIndex),
                new MsgToControlArgs($"ECAMEnd[{tableNumber}]", SITB_EndIndex),
                new MsgToControlArgs($"ECAMStartCyc[{tableNumber}]", SITB_CycleStartIndex),
                new MsgToControlArgs($"ECAMEndCyc[{tableNumber}]", SITB_CycleEndIndex),
                new MsgToControlArgs($"ECAMCycles[{tableNumber}]", SITB_Cycles),
                new MsgToControlArgs($"ECAMInterp[{tableNumber}]", CBOX_InterpolateMethod)
            };
        }

        /// <summary>
        /// Returns a list of relevant commands that need to be stored and upload when taking a snapshot.
        /// </summary>
        /// <param name="tableNumber"></param>
        /// <returns></returns>
        public static List<string> GetSnapshotCommands(int tableNumber)
        {
            return new List<string>
            {
                $"ECAMMaster[{tableNumber}]",
                $"ECAMGap[{tableNumber}]",
                $"ECAMMasterIni[{tableNumber}]",
                $"ECAMStart[{tableNumber}]",
                $"ECAMEnd[{tableNumber}]",
                $"ECAMStartCyc[{tableNumber}]",
                $"ECAMEndCyc[{tableNumber}]",
                $"ECAMCycles[{tableNumber}]",
                $"ECAMInterp[{tableNumber}]"
            };
        }

        /// <summary>
        /// After downloading the params - we set the values on the UI elements.
        /// </summary>
        public void SetMasterText()
        {
            // Decodes the uploaded master value into an axis, mnemonic and index; an undecodable
            // value marks the selector invalid instead of throwing.
            ParameterData par = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(_SITB_Master.Value);
            if (par == null)
            {
                _ParamSelectM.SetToInvalid();
            }
            else
            {
                _ParamSelectM.SetSelection(par.ParameterAxis, par.ParameterFullData.Mnemonic, par.ParameterIndex);
                _ParamSelectM.SetNotModified();
            }
            // Throws if the master box has no tooltip.
            _ParamSelectM.SourceTooltip = _SITB_Master.ToolTip.ToString();
        }

        /// <summary>
        /// After applying params.
        /// </summary>
        public void SetSrcNotModified()
        {
            _ParamSelectM.SetNotModified();
        }

        /// <summary>
        /// Called when new data is selected to be required for drwaing the data on a graph
        /// </summary>
        /// <returns></returns>
        public ECAM_TableDataEvent_Args GetDownloadedTable()
        {
            // An index of 0 counts as no table, as does an invalid one, so the graph is not drawn.
            if (!SITB_StartIndex.IsValid || SITB_StartIndex.Value == 0 || 
                !SITB_EndIndex.IsValid || SITB_EndIndex.Value == 0 || 
                !SITB_CycleStartIndex.IsValid || SITB_CycleStartIndex.Value == 0 || 
                !SITB_CycleEndIndex.IsValid || SITB_CycleEndIndex.Value == 0)
            {
                return null;
            }

            // Gap is left at 0 here and set by the caller.
            return new ECAM_TableDataEvent_Args
            {
                StartIndex = SITB_StartIndex.Value,
                EndIndex = SITB_EndIndex.Value,
            };
        }
        #endregion

        #region Event handling

        private void MessageChangedEventHandler()
        {
            // Reset first so an invalid selection leaves 0 and never the old source.
            _SITB_Master.Value = 0;
            if (!_ParamSelectM.IsValid)
            {
                return;
            }

            ParameterData par = new ParameterData()
            {
                ParameterFullData = _ParamSelectM.ParameterData,
                ParameterAxis = _ParamSelectM.SelectedAxis,
                ParameterIndex = _ParamSelectM.ArrayIndex
            };
            _SITB_Master.Value = ParameterCanDescriptionHandler.CanDescriptionFromParameterData(par);
        }
        #endregion
    }
}
