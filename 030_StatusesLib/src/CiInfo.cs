/*
 * Builds the status text shown for a connected controller from identity values held on a CiInfo
 * instance. GetInfoLine checks the values in a fixed order: remote connection, then simulation,
 * then unknown type, and only then builds the full line. The full line combines the subtype name,
 * the software version and the FPGA version from GetFPGAVersion.
 */
using SyvaZo.Services;
using System.Collections.Generic;
using System.Linq;

namespace StatusesLib
{
    public class CiInfo
    {
        public string Port { get; set; }
        public int CiStatus_1 { get; set; }
        public int CiIdentity_1 { get; set; }
        public int CiIdentity_2 { get; set; }
        public int CiIdentity_3 { get; set; }
        public int CiIdentity_4 { get; set; }
        public List<int> CiIdentity_15_19 { get; set; }

        /// <summary>
        /// Returns FPGA Version by extracting it from 4 values taken from CiIdentity (params 15-19) of controller-identity messages.
        /// </summary>
        /// <returns>FPGA Version as string</returns>
        public string GetFPGAVersion()
        {
            // The value 4444 in CiIdentity_4 selects the list form, so CiIdentity_15_19 must be
            // set in that case or ToArray throws.
            if (CiIdentity_4 == 4444)
                return ControllerIdentityVersions.BuildVersionString(CiIdentity_15_19.ToArray());
            // Otherwise the number is read as thousandths, for example 1234 gives "1.234".
            return (CiIdentity_4 / 1000.0).ToString("F3");
        }

        /// <summary>
        /// Returns the GUI info line of the CI controller: It will be build from the Plan SW Ver. and the FPGA Ver.
        /// </summary>
        /// <returns>the GUI info line of the controller</returns>
        public string GetInfoLine()
        {
            // This runs first, so a disconnected controller always reports not connected, whatever
            // its identity values hold.
            if (!CiCommons.IsRemoteConnected(CiStatus_1))
                return QualaTix.Local.CiInfo_Status_NotConnected;

            if (CiIdentity_1 == 0)                                       // CiType==0 means simulation
                return QualaTix.Local.CiInfo_Status_Simulation;

            // A type index past the end of CiTypes gets the unknown message with the raw number.
            if (CiIdentity_1 >= CiCommons.CiTypes.Count)
                return QualaTix.Local.Format(QualaTix.Local.CiInfo_Status_Unknown, CiIdentity_1);


            var subTypes = CiCommons.TypeToSubTypes.ContainsKey(CiIdentity_1) ? CiCommons.TypeToSubTypes[CiIdentity_1] : null;
            // When the type has no subtype map, or the map lacks CiIdentity_2, the name falls back
            // to the type name, CiTypes[CiIdentity_1].
            var subType = subTypes?.ContainsKey(CiIdentity_2) == true ? subTypes[CiIdentity_2] : CiCommons.CiTypes[CiIdentity_1];

            return QualaTix.Local.Format(QualaTix.Local.CiInfoLineMessage, subType, (CiIdentity_3 / 1000.0).ToString("F3"), GetFPGAVersion());
        }
    }
}
