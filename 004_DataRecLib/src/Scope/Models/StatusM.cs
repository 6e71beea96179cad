/*
 * Tracks the live state of the recorder's scope for display. A status handler polls the scope-on
 * flag, free FIFO space and lost packet count. Each cycle updates those properties, a FIFO warning
 * text and color, and trigger visibility, and calls OnFIFO_Full when packets were lost while the
 * scope is not Off. RefreshState, given the current data collection, derives ScopeState and copies
 * its point counters. Connect reads the signal count and starts polling; Disconnect stops polling
 * and resets the counters to sentinel values.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using WpfColor = System.Windows.Media.Color;
using WpfBrush = System.Windows.Media.SolidColorBrush;

namespace DataRecLib.Scope.Models
{
    internal enum ScopeModes { Oscilloscope, MultiChart }
    internal enum ScopeRunModes { RollAndFreeze, CollectToTrigger }
    internal enum ScopeStates { Off, Buffering, WaitingForTrigger, Triggered, GatherFuture, StoppedOnTrigger, StoppedOnRequest, StoppedForce, FifoFull }

    internal class StatusM: ViewModelBase
    {
        /// <summary>
        /// Invoked from every status cycle that sees lost packets while ScopeState is not Off, so
        /// it can fire repeatedly until the state changes.
        /// </summary>
        public Action OnFIFO_Full { get; set; }

        private bool _ScopeOn;
        public bool ScopeOn
        {
            get => _ScopeOn;
            set
            {
                SetPropertyRequery(ref _ScopeOn, value);
                // Copied into the shared CommonM so other models see the same flag; this runs even
                // when the value is unchanged.
                Common.ScopeOn = value;
            }
        }

        private ScopeStates _ScopeState;
        public ScopeStates ScopeState 
        {
            get => _ScopeState;
            set => SetPropertyRequery(ref _ScopeState, value);
        }

        private long _TotalPoints;
        public long TotalPoints { get => _TotalPoints; set => SetProperty(ref _TotalPoints, value); }
        
        private int _PastPoints;
        public int PastPoints { get => _PastPoints; set => SetProperty(ref _PastPoints, value); }

        private int _ScopePoints;
        public int ScopePoints { get => _ScopePoints; set => SetProperty(ref _ScopePoints, value); }

        private int _PreTPoints;
        public int PreTPoints { get => _PreTPoints; set => SetProperty(ref _PreTPoints, value); }

        private long _TriggerIndex;
        public long TriggerIndex { get => _TriggerIndex; set => SetProperty(ref _TriggerIndex, value); }
        
        private int _FuturePoints;
        public int FuturePoints { get => _FuturePoints; set => SetProperty(ref _FuturePoints, value); }

        private int _FreeSpace;
        public int FreeSpace { get => _FreeSpace; set => SetProperty(ref _FreeSpace, value); }

        private int _NLostPackets;
        public int NLostPackets { get => _NLostPackets; set => SetProperty(ref _NLostPackets, value); }

        private string _CellLength;
        public string CellLength { get => _CellLength; set => SetProperty(ref _CellLength, value); }

        private string _CellLengthUnits;
        public string CellLengthUnits { get => _CellLengthUnits; set => SetProperty(ref _CellLengthUnits, value); }

        private bool _ShowCellLengthDisplay;
        public bool ShowCellLengthDisplay { get => _ShowCellLengthDisplay; set => SetProperty(ref _ShowCellLengthDisplay, value); }

        public bool TriggersVisible { get; private set; }
        public string FifoFullText { get; private set; }
        public WpfBrush FifoFullColor { get; private set; }
        public bool FifoFullVisible => !string.IsNullOrEmpty(FifoFullText);

        public bool ResolvingMinMax { get; set; }
        public CommonM Common { get; }
        /// <summary>
        /// Static, so all instances share it, and it holds a value only after a Connect has read
        /// the maximum array index of ScopeParams.
        /// </summary>
        public static int NumOfSignals { get; private set; }
        private readonly List<string> _Statuses;
        private readonly StatusHandlerSimple _StatusHandler;

        public StatusM(CommonM commonM, bool standalone)
        {
            Common = commonM;
            _StatusHandler = new StatusHandlerSimple(standalone, false);
            // OnStatus reads replies by position: index 0 is the on flag, 1 the free space and 2
            // the lost packet count.
            _Statuses = new List<string> { "AScopeOn", "AScopeStatus[2]", "AScopeStatus[5]" };
            _StatusHandler.OnCycle += OnStatus;
        }

        public void Connect()
        {
            NumOfSignals = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ScopeParams").MaxArrayIndex;
            _StatusHandler.Start(50, _Statuses);
        }
        
        public void RefreshState(DataCollectM dc, bool? runComplete)
        {
            // Conditions are tested top to bottom and the first match wins. For example, with dc
            // present, NLostPackets 0, runComplete false, position not reached and dc.Triggered
            // true, the result is Triggered; a null runComplete always gives StoppedForce unless
            // packets were lost.
            ScopeState = 
                dc == null
                ? ScopeStates.Off
                : NLostPackets > 0
                ? ScopeStates.FifoFull
                : runComplete == null
                ? ScopeStates.StoppedForce
                : (bool)runComplete
                ? dc.TriggerForced
                    ? ScopeStates.StoppedOnRequest
                    : ScopeStates.StoppedOnTrigger
                : dc.PositionReached()
                ? ScopeStates.GatherFuture
                : dc.Triggered
                ? ScopeStates.Triggered
                : dc.Buffering
                ? ScopeStates.Buffering
                : !ScopeOn
                ? ScopeStates.Off
                : ScopeStates.WaitingForTrigger;

            // Duration and gap may change only when no capture is running, that is in Off, any
            // stopped state or FifoFull.
            Common.CanChangeDurGap = ScopeState != ScopeStates.Buffering
                                  && ScopeState != ScopeStates.WaitingForTrigger
                                  && ScopeState != ScopeStates.Triggered
                                  && ScopeState != ScopeStates.GatherFuture;

            if (null != dc)
            {
                TotalPoints  = dc.TotalPoints;
                PreTPoints   = dc.BeforeTriggerCount;
                TriggerIndex = dc.TriggerIndex;
                PastPoints   = dc.PastPoints;
                ScopePoints  = dc.ScopePoints;
                FuturePoints = dc.FuturePoints;
            }
        }

        public void Disconnect()
        {
            _StatusHandler.Stop();
            ScopeOn = false;

            TotalPoints = 0;
            PastPoints = 0;
            ScopePoints = 0;
            FuturePoints = 0;
            // -1 marks an unknown value; with NLostPackets at -1 the lost-packet checks here and
            // in OnStatus stay false until a real reading arrives.
            PreTPoints = -1;
            TriggerIndex = -1;
            FreeSpace = -1;
            NLostPackets = -1;
        }

        /// <summary>
        /// s carries an error text and is empty on success; int.Parse throws if a reply is not an
        /// integer.
        /// </summary>
        private void OnStatus(List<SyvaZoEventArgs> r, string s)
        {
            var label = "FIFO state: ";
            TriggersVisible = true;
            WpfBrush color;

            if (string.IsNullOrEmpty(s))
            {
                ScopeOn = r[0].MsgReceived == "1";
                FreeSpace = int.Parse(r[1].MsgReceived);
                NLostPackets = int.Parse(r[2].MsgReceived);

                // Warnings appear only while ScopeState is not Off.
                var possibleFailure = (int)ScopeState != 0;
                
                // Checked in order: with no lost packets, free space 800 gives Low in orange, 3000
                // gives Medium in yellow, and 6000 clears the banner.
                if (possibleFailure && 0 < NLostPackets)
                {
                    label += "Full!\nConsider decreasing 'Duration'\nand/or increasing 'Gap'\nand restart the Scope";
                    color = Brushes.Red;
                    TriggersVisible = false;
                    OnFIFO_Full?.Invoke();
                }
                else if (possibleFailure && FreeSpace < 1000)
                {
                    label += "Low!";
                    color = Brushes.Orange;
                }
                else if (possibleFailure && FreeSpace < 5000)
                {
                    label += "Medium";
                    color = Brushes.Yellow;
                }
                else
                {
                    label = "";
                    color = Brushes.Transparent;
                }
            }
            else
            {
                // On a polling error the error text is shown in red and TriggersVisible stays
                // true.
                label += s;
                color = Brushes.Red;
            }

            FifoFullText = label;
            FifoFullColor = color;

            // These properties have plain setters, so notifications are raised here by hand,
            // including the derived FifoFullVisible.
            OnPropertyChanged(nameof(FifoFullText));
            OnPropertyChanged(nameof(FifoFullColor));
            OnPropertyChanged(nameof(FifoFullVisible));
            OnPropertyChanged(nameof(TriggersVisible));
        }
    }
}
