/*
 * Reads the axis values PI tuning needs and checks that the inputs allow a PI calculation. Start
 * clears the results and asks for motor type, injection type and ContCl, plus CiIdentity[14] when
 * IsCiMaster is set. GotParams parses the replies in that order and reports the state through
 * OnDone.
 */
using System.Collections.Generic;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using GeneralComms;
using StatusesLib;

namespace TuningLib.Current
{
    public class PiPrelim
    {
        /// <summary>
        /// Receives the bulk read's state; a null or empty state means the values were parsed.
        /// </summary>
        public System.Action<string> OnDone { get; set; }
        public int MotorType { get; set; }
        public int ContCl { get; set; }
        public int InjectType { get; set; }
        public int PWMMax { get; set; }

        private readonly BulkSender _GetParams = new BulkSender(true);

        public PiPrelim()
        {
            _GetParams.OnDone += GotParams;
        }

        public void Start(string axis)
        {
            ContCl = PWMMax = MotorType = InjectType = 0;

            List<string> prerequisites = new List<string>
            {
                axis + "MotorType",
                axis + "InjectType", 
                axis + "ContCl"
            };
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                prerequisites.Add(axis + "CiIdentity[14]");
            }

            _GetParams.Send(prerequisites);
        }

        private void GotParams(List<SyvaZoEventArgs> results, string state)
        {
            if (string.IsNullOrEmpty(state))
            {
                int i = 0;
                MotorType = int.Parse(results[i++].MsgReceived);
                InjectType = int.Parse(results[i++].MsgReceived);
                ContCl = int.Parse(results[i++].MsgReceived);
                // PWMMax comes from the fourth reply when IsCiMaster, and otherwise from the local
                // identity.
                PWMMax = CommAPIWrapper.IdentityContainer.IsCiMaster
                    ? int.Parse(results[i++].MsgReceived)
                    : CommAPIWrapper.IdentityContainer.PWMMax;
            }

            OnDone?.Invoke(state);
        }

        #region Validate Initial Parameters

        /// <summary>
        /// Returns the first failed check's message, or an empty string when every check passes;
        /// the remote port is looked up by the first character of Axis.
        /// </summary>
        public static string IsCanCalcPi(ParamsPI paramsPI)
        {
            if (paramsPI.Rm <= 0)
            {
                return "Invalid Motor Resistance (must be positive)";
            }

            if (paramsPI.Lm <= 0)
            {
                return "Invalid Motor Inductance (must be positive)";
            }

            if (paramsPI.VBus <= 0)
            {
                return "Invalid DC Bus voltage reported by controller";
            }

            if ((paramsPI.DesiredBWhz <= 0) || (paramsPI.DesiredBWhz >= 5000))
            {
                return "Invalid Desired BW (must be positive, less than 5000)";
            }

            if (CommAPIWrapper.IdentityContainer.IsCiMaster &&
                !CiInfoHandler.Instance.IsPortConnected(paramsPI.Axis[0]))
            {
                return "Remote Central-i unit is disconnected";
            }

            return "";
        }
        #endregion
    }
}
