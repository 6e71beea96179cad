/*
 * Watches three device status parameters through hidden text boxes and, through OnGuard, reports a
 * speed-limit warning for the named feedback when Sin/Cos hardware mode is on with encoder type 4.
 * StatusCommands binds each box to its parameter. Every change rechecks all three, and OnGuard
 * gets an empty string whenever the warning does not apply.
 */
using System;
using System.Collections.Generic;
using GeneralComms;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;

namespace FeedbackLib {
    internal class SinCosGuard {
        // I can't allocate the list in the members' initializer
        // (the software objects may not have been created yet)
        public List<MsgToControlArgs> StatusCommands { get; }

        /// <summary>
        /// Receives the warning text, or an empty string when no warning applies.
        /// </summary>
        public Action<string> OnGuard { get; set; }

        /// <summary>
        /// Inserted twice into the warning text to name the guarded feedback.
        /// </summary>
        private readonly string _Who;

        public SinCosGuard(string who) {
            _Who = who;
            // Field initializers run before the constructor body, so the boxes already exist when
            // this list is built.
            StatusCommands = new List<MsgToControlArgs> {
                new MsgToControlArgs("SinCosSetup[8]"   , _SinCosSetup_9),
                new MsgToControlArgs("EncSinCosHWEn"    , _EncSinCosHWEn),
                new MsgToControlArgs("EncType"          , _EncType),
            };
            // All three boxes share one handler, so a change to any of them rechecks the full
            // condition.
            _SinCosSetup_9.DataChangedEvent += OnStatusChanged;
            _EncSinCosHWEn.DataChangedEvent += OnStatusChanged;
            _EncType      .DataChangedEvent += OnStatusChanged;
        }

        private void OnStatusChanged(SmartIntTextBox obj) {
            // Any invalid box, or any mode other than EncSinCosHWEn 1 with EncType 4, clears the
            // warning.
            if (!_SinCosSetup_9.IsValid || !_EncSinCosHWEn.IsValid || !_EncType.IsValid || 
                _EncSinCosHWEn.Value != 1 || _EncType.Value != 4) {

                OnGuard?.Invoke("");
                return;
            }

            int maxFreq;
            // The three listed setup values give lower limits; any other value gives 15,000,000
            // counts per second.
            switch (_SinCosSetup_9.Value) {
                case 4:                         maxFreq = 2250000; break;
                case 16642:                     maxFreq = 3750000; break;
                case 16898:                     maxFreq = 7500000; break;
                default:                        maxFreq = 15000000; break;
            }

            // The limit is formatted by NumbersHelper.ToDisplayIntStr, and the message breaks onto
            // a new line after the mode description.
            OnGuard?.Invoke(
                $"In the special mode of high resolution {_Who} with Sin/Cos encoder " +
                "(EncSinCosHWEn = 1, EncType = 4),\nthe " + 
                $"{_Who} will work properly only when Speed is less than " +
                $"{NumbersHelper.ToDisplayIntStr(maxFreq)} [Counts/sec]");
        }

        private readonly SmartIntTextBox _SinCosSetup_9    = new SmartIntTextBox();
        private readonly SmartIntTextBox _EncSinCosHWEn    = new SmartIntTextBox();
        private readonly SmartIntTextBox _EncType          = new SmartIntTextBox();
    }
}
