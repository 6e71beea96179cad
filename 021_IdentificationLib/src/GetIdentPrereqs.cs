/*
 * Reads the axis values that identification needs and decides from them whether a run may start.
 * GetIdentPrerequisites builds a list of mnemonic names and hands it to the BulkSender created in
 * the constructor. When the sender finishes, GotPrereqs parses the replies by position into the
 * public properties and raises ServiceEndedEvent, or raises ErrorEvent with the state text.
 * IsCanRunIdent, IsCompatibleMotorAndAmplifier and CheckIfNeedExitMotorOnAndOpenLoopOn read those
 * properties, so they give meaningful answers only after that event. The static methods return
 * label and tooltip texts for the setup panel and use no instance state.
 */
using System;
using System.Collections.Generic;

namespace IdentificationLib
{
    public class GetIdentPrereqs
    {
        /// <summary>
        /// Set both handlers before calling GetIdentPrerequisites, because GotPrereqs invokes them;
        /// a null handler is skipped.
        /// </summary>
        public Action<string> ErrorEvent { get; set; }
        public Action ServiceEndedEvent { get; set; }

        /// <summary>
        /// One sender per instance, reused by every GetIdentPrerequisites call; the constructor
        /// wires its OnDone to GotPrereqs.
        /// </summary>
        readonly GeneralComms.BulkSender _Sender;

        /// <summary>
        /// These values are set only by GotPrereqs or by the fallbacks in GetIdentPrerequisites,
        /// and they stay 0 or false until then.
        /// </summary>
        public int PeakCL { get; private set; }
        public int MaxVelErr { get; private set; }
        public int MotorType { get; private set; }
        public int AmpType { get; private set; }
        public int ControlMode { get; private set; }
        public int OpenLoopOn { get; private set; }
        public int MotorOn { get; private set; }
        public int FastIdDownSam { get; private set; }
        public bool GantryOn { get; private set; }
        public bool DualLoopOn { get; private set; }
        public bool GantryDLoopOn { get; private set; }

        /// <summary>
        /// Shown instead of a frequency response type for a loop setup that identification
        /// doesn't support.
        /// </summary>
        public string InvalidSetup => string.Format("Identification is not supported with {0} = {1}, {2} = {3} and {4} = {5}",
            "GantryOn", GantryOn ? 1 : 0, "DualLoopOn", DualLoopOn ? 1 : 0, "GantryDLoopOn", GantryDLoopOn ? 1 : 0);

        public GetIdentPrereqs(bool suppressErrorMsg)
        {
            _Sender = new GeneralComms.BulkSender(true) { SuppressErrorMessage = suppressErrorMsg };
            _Sender.OnDone += GotPrereqs;
        }

        #region static data

        /// <summary>
        /// Three outcomes: a closed-loop run ignores ols and gets the closed-loop text; otherwise
        /// ols chooses between the open-loop text and the plain one.
        /// </summary>
        public static string GetSafetyText(bool ols, bool runClosedLoop)
        {
            if (!runClosedLoop)
            {
                return !ols ? "Safety limits" : "Safety limits in open loop";
            }
            return "Safety limits in closed loop";
        }

        public static string GetMaxPosErrText(bool runClosedLoop)
        {
            return !runClosedLoop ? "Max. allowed motion:" : "Max position error:";
        }

        /// <summary>
        /// The text is prefixed with the mnemonic from IdentSetup.GetMaxPosErr. With isScaled it
        /// ends with the fixed factor 1.5 at one decimal, e.g. " (Scaled x 1.5)" in a culture that
        /// uses a dot.
        /// </summary>
        public static string GetMaxPosErrTT(bool runClosedLoop, bool isScaled)
        {
            return IdentSetup.GetMaxPosErr(runClosedLoop) + "; Maximal allowed position error during identification" + (isScaled ? string.Format(" (Scaled x {0:F1})", 1.5) : "");
        }

        public static string GetMaxVelErrText(bool runClosedLoop)
        {
            return !runClosedLoop ? "Max. allowed speed:" : "Max velocity error:";
        }
        public static string GetMaxVelErrTT(bool runClosedLoop)
        {
            return IdentSetup.GetMaxVelErr(runClosedLoop) + "; Maximal allowed velocity error during identification";
        }
        #endregion

        public void GetIdentPrerequisites(string axis, bool runInCloseLoop)
        {
            // GotPrereqs reads the replies in the order of this list: seven fixed entries, then
            // GantryDLoopOn if supported, then FastIdDownSam, AmpType and OpenLoopOn if the
            // AmpType mnemonic exists. Adding or moving an entry here needs the same change there.
            // The velocity mnemonic depends on runInCloseLoop, and GantryOn and GantryDLoopOn are
            // requested for LinearAxis(axis), not for axis itself.
            List<string> list = new List<string>()
                {
                    axis + "PeakCL",
                    axis + IdentSetup.GetMaxVelErr(runInCloseLoop),
                    axis + "MotorType",
                    axis + "ControlMode",
                    axis + "MotorOn",
                    StatusesLib.GantryAxes.LinearAxis(axis) + "GantryOn",
                    axis + "DualLoopOn",
                };
            // GantryDLoopOn is requested only where the firmware has it; otherwise it is off.
            if (StatusesLib.GantryAxes.GantryDLoopOnSupported)
                list.Add(StatusesLib.GantryAxes.LinearAxis(axis) + "GantryDLoopOn");
            else
                GantryDLoopOn = false;
            // The lookup uses the lowercased name against a set of lowercased mnemonics. When
            // AmpType is unknown, the three related values are not requested and are set to 0.
            // With AmpType forced to 0, IsCompatibleMotorAndAmplifier then takes the type 0 or 1
            // branch.
            if (SyvaZo.CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("AmpType".ToLower()))
            {
                list.Add(axis + "FastIdDownSam");
                list.Add(axis + "AmpType");
                list.Add(axis + "OpenLoopOn");
            }
            else
            {
                FastIdDownSam = 0;
                AmpType = 0;
                OpenLoopOn = 0;
            }
            // The replies are handled by GotPrereqs through the sender's OnDone and are not
            // returned here.
            _Sender.Send(list);
        }

        /// <summary>
        /// isAdditive runs the identification in closed loop. A force run reads the same values.
        /// </summary>
        public void GetIdentPrerequisites(string axis, bool isAdditive, bool isForce)
        {
            GetIdentPrerequisites(axis, isAdditive);
        }

        /// <summary>
        /// For runs without a user to ask: false, with the reason, when the motor and amplifier
        /// can't be identified or both GantryOn and DualLoopOn are on.
        /// </summary>
        public bool IsCanRunIdent(out string errorMessage)
        {
            // The motor and amplifier check runs first, so its message is the one returned when
            // both checks fail.
            if (!IsCompatibleMotorAndAmplifier(out errorMessage))
                return false;
            if (GantryOn && DualLoopOn)
            {
                errorMessage = InvalidSetup;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks run in a fixed order and the first match sets the message. The order is: motor
        /// type outside 1 to the MotorType MaxValue, then type 5, then stepper types, then
        /// amplifier type outside 0 to its MaxValue, and only then the amplifier types themselves.
        /// Only amplifier types 0, 1, 2 and 4 return true; any other value returns false, with a
        /// message only from the branches that set one.
        /// </summary>
        public bool IsCompatibleMotorAndAmplifier(out string infoText)
        {
            const string AmpTypeMnemonic = "AmpType";
            int motorType = MotorType;
            int ampType = AmpType;
            // Tests bit 0x04 of ControlMode. For example, ControlMode 6 (binary 110) has it set,
            // so with amplifier type 0 or 1 the method still returns true but carries the warning
            // text.
            bool useAmpCurrentControl = ((ControlMode & 0x04) != 0);
            SyvaZo.Services.MessageData ampTypeInfo = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(AmpTypeMnemonic);
            SyvaZo.Services.MessageData motTypeInfo = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("MotorType");
            bool proceedWithIdentification = false;
            // Starts empty, so a true result without a warning, or a false result from an
            // unmatched amplifier type, gives an empty string.
            infoText = "";

            if (motorType < 1 || motorType > motTypeInfo.MaxValue)
                infoText = string.Format("Identification is not supported for this Unknown Motor Type ({0} = {1})", "MotorType", motorType);
            else if (motorType == 5)
                infoText = "Identification is not supported in Simulation mode";
            else if (GeneralServices.CommonStrings.IsStepperMotor(motorType))
                infoText = "Identification is not supported for Stepper motor types (Open loop or Closed Loop)";
            else if (ampType < 0 || ampType > ampTypeInfo.MaxValue)
                infoText = string.Format("Identification is not supported for this Unknown Amplifier Type ({0} = {1})", AmpTypeMnemonic, ampType);
            else if (ampType == 0 || ampType == 1)
            {
                infoText = useAmpCurrentControl ? "System is defined to Avoid Current Control.\nPlease consult Cynevex for implications and guidelines" : "";
                proceedWithIdentification = true;
            }
            else if (ampType == 2 || ampType == 4)
            {
                infoText = "";
                proceedWithIdentification = true;
            }
            else if (GeneralServices.CommonStrings.IsPD_Amplifier(ampType) || ampType == 5)
                infoText = string.Format("Identification is not supported for this Amplifier Type ({0} = {1})", AmpTypeMnemonic, ampType);
            return proceedWithIdentification;
        }

        /// <summary>
        /// Returns false only when a dialog returns false. In that case both out flags stay false,
        /// because they are cleared first.
        /// </summary>
        public bool CheckIfNeedExitMotorOnAndOpenLoopOn(string axis, bool runClosedLoop, out bool needMotorOff, out bool needOpenLoopOf)
        {
            needMotorOff = needOpenLoopOf = false;
            // Open loop takes priority: whatever MotorOn is, accepting the dialog asks for both
            // motor off and open loop off.
            if (OpenLoopOn != 0)
            {
                // The motor-ON wording is added only for an open-loop run that has the motor ON.
                string movingOn = (MotorOn != 0 && !runClosedLoop) ? "Motor ON and " : "";
                if (!PCSuiteControls.ModalDialogHandler.Instance.Show("Identification", string.Format("{0} {1} is in {2}Open Loop mode ({3} = {4}).\n", GeneralServices.AxisHelper.AxisPostfixUpper, axis, movingOn, "OpenLoopOn", OpenLoopOn) + "Turn motor OFF and exit Open Loop mode in order to perform the identification process?", default(PCSuiteControls.EDialogTheme), "Yes", "Cancel"))
                    return false;
                needOpenLoopOf = true;
                needMotorOff = true;
                return true;
            }
            // In a closed-loop run, a motor that is ON needs no dialog and no change.
            if (MotorOn != 0 && !runClosedLoop)
            {
                if (!PCSuiteControls.ModalDialogHandler.Instance.Show("Identification", GeneralServices.AxisHelper.AxisPostfixUpper + " " + axis + " is in motor ON.\nTurn motor off in order to perform the identification process?", default(PCSuiteControls.EDialogTheme), "Yes", "Cancel"))
                    return false;
                needMotorOff = true;
            }
            return true;
        }

        void GotPrereqs(List<SyvaZo.Services.SyvaZoEventArgs> results, string state)
        {
            // A non-empty state raises ErrorEvent and leaves every property as it was;
            // ServiceEndedEvent is not raised.
            if (!string.IsNullOrEmpty(state))
            {
                ErrorEvent?.Invoke(state);
                return;
            }
            // Reads the replies by position, in the order GetIdentPrerequisites built them. The
            // index advances only for entries that were requested, so the two conditions here must
            // match those there. int.Parse throws on a reply that is not an integer.
            int i = 0;
            PeakCL = int.Parse(results[i++].MsgReceived);
            MaxVelErr = int.Parse(results[i++].MsgReceived);
            MotorType = int.Parse(results[i++].MsgReceived);
            ControlMode = int.Parse(results[i++].MsgReceived);
            MotorOn = int.Parse(results[i++].MsgReceived);
            // Any reply other than the exact string "0" counts as on.
            GantryOn = results[i++].MsgReceived != "0";
            DualLoopOn = results[i++].MsgReceived != "0";
            if (StatusesLib.GantryAxes.GantryDLoopOnSupported)
                GantryDLoopOn = results[i++].MsgReceived != "0";
            if (SyvaZo.CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("AmpType".ToLower()))
            {
                FastIdDownSam = int.Parse(results[i++].MsgReceived);
                AmpType = int.Parse(results[i++].MsgReceived);
                OpenLoopOn = int.Parse(results[i++].MsgReceived);
            }
            // Raised only after every property is set, so handlers may read them.
            ServiceEndedEvent?.Invoke();
        }
    }
}
