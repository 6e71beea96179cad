/*
 * Tracks an axis's operating state from periodic status polling. Connect registers operation mode,
 * force PIV, motor, inject type and each AInMode array entry with a StatusHandler, which fills
 * hidden SmartIntTextBox controls. After each polling round, CommandsCycleEnded copies those
 * values into properties. It derives HasForceSensor by scanning the AInMode entries for one that
 * marks this axis. OnStateChanged is raised only when a value differs from the previous round.
 */
using System;
using System.Collections.Generic;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using GeneralComms;
using PCSuiteCommons.CustomControls;
using StatusesLib;

namespace IdentificationLib.TransferFunction
{
    public class IdentState
    {
        public Action OnStateChanged { get; set; }
        public Action<bool> OnStatusRefreshChanged { get; set; }

        public int OperationMode { get; private set; }

        public bool MotorOn { get; private set; }

        public bool InjectOn { get; private set; }

        public bool ForcePIVOn { get; private set; }

        /// <summary>
        /// Null from Connect or Disconnect until the next polling round, then always true or false.
        /// </summary>
        public bool? HasForceSensor { get; private set; }

        private readonly StatusHandler _StatusHandler;

        private readonly SmartIntTextBox _SITB_OperationMode = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_ForcePIVOn = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_MotorOn = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_InjectType = new SmartIntTextBox();
        private readonly List<SmartIntTextBox> _AInModes = new List<SmartIntTextBox>();
        
        public string Axis { set => _StatusHandler.Axis = value; }

        public bool ForceMode => OperationMode == 4;

        public IdentState(List<GeneralLed> statRegLeds)
        {
            _StatusHandler = new StatusHandler("AlwaysUpdate", statRegLeds, null);

            _StatusHandler.CommandsCycleEnded += CommandsCycleEnded;

            _StatusHandler.StatusRefreshEnableChanged += isEnabled => OnStatusRefreshChanged?.Invoke(isEnabled);
        }

        public void Connect(string axis)
        {
            // SetDefaults leaves HasForceSensor null, and every polling round sets it to true or
            // false, so the first round after connecting always raises OnStateChanged.
            SetDefaults();

            // Cleared so a reconnect does not keep the boxes of the previous connection.
            _AInModes.Clear();

            var ga = new List<MsgToControlArgs>
            {
                new MsgToControlArgs(nameof(OperationMode), _SITB_OperationMode) { SkipStatusHandling = true },
                new MsgToControlArgs(nameof(ForcePIVOn), _SITB_ForcePIVOn) { SkipStatusHandling = true },
                new MsgToControlArgs(nameof(MotorOn), _SITB_MotorOn) { SkipStatusHandling = true },
                new MsgToControlArgs("InjectType", _SITB_InjectType) { SkipStatusHandling = true },
            };

            // Set arrayed messages AInMode (no need to add AInMode[0])

            MessageData dmAInMode = MessagesContainer.GetDataFromMnemonic("AInMode");

            // Index 0 is skipped and MaxArrayIndex is included: with MaxArrayIndex 4, entries 1 to
            // 4 are registered.
            for (int i = 1; i <= dmAInMode.MaxArrayIndex; i++)
            {
                var itb = new SmartIntTextBox();
                ga.Add(new MsgToControlArgs($"AInMode[{i}]", itb));
                _AInModes.Add(itb);
            }

            _StatusHandler.Connect(axis, ga);
        }

        public void Disconnect()
        {
            // MotorOn and InjectOn are not reset here and keep the last polled values.
            _StatusHandler.Disconnect(true);
            SetDefaults();
        }

        private void SetDefaults()
        {
            OperationMode = -1;
            HasForceSensor = null;
            ForcePIVOn = false;
        }

        private void CommandsCycleEnded()
        {
            int asV300Vel;
            int axisInAForceEncoderMask;

            int lastOperationMode = OperationMode;
            bool? lastHasForceSensor = HasForceSensor;
            bool lastForcePIVOn = ForcePIVOn;
            bool lastMotorOn = MotorOn;
            bool lastInjectOn = InjectOn;

            // The boxes are WPF controls, so their values are read synchronously on the thread
            // that owns them.
            _SITB_OperationMode.Dispatcher.Invoke(() =>
            {
                OperationMode = _SITB_OperationMode.Value;
                ForcePIVOn = _SITB_ForcePIVOn.Value != 0;
                MotorOn = _SITB_MotorOn.Value != 0;
                InjectOn = _SITB_InjectType.Value != 0;
            });

            HasForceSensor = false;

            // One bit per axis index: index 2 gives 1 << 2 = 4.
            int curAxisMask = 1 << SyvaZoAxisHelper.ToAxisIdx(_StatusHandler.Axis);

            foreach (SmartIntTextBox aInMode in _AInModes)
            {
                int aInModeVal = 0;
                aInMode.Dispatcher.Invoke(() =>
                {
                    aInModeVal = aInMode.Value;
                });

                AInPortStatus.ParseAInMode(aInModeVal.ToString(), out asV300Vel, out axisInAForceEncoderMask);

                // Matches when ParseAInMode's first output is 3 and the mask includes this axis.
                // For example, mask 5 with axis index 2 gives 5 & 4 = 4, so HasForceSensor becomes
                // true and the scan stops.
                if (asV300Vel == 3 && (axisInAForceEncoderMask & curAxisMask) > 0)
                {
                    HasForceSensor = true;
                    break;
                }
            }

            // Any of the five values changing raises a single notification.
            if (lastOperationMode != OperationMode || lastHasForceSensor != HasForceSensor || lastForcePIVOn != ForcePIVOn || lastMotorOn != MotorOn || lastInjectOn != InjectOn)
            {
                OnStateChanged?.Invoke();
            }
        }
    }
}
