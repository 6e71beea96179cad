using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;

namespace StatusesLib
{
    // Bits and strings for the unit stat faults
    public static class UnitStatHandler
    {
        private static readonly UnitStatBit _FPGA_Faulty = new UnitStatBit(0, "Faulty FPGA!", "The connected unit has a faulty FPGA",
            "This can happen due to a failure in download FPGA process (such as power off in the middle of the process, or loss of communication).\nEnabling motors will be blocked and in general, the unit behavior is unexpected.",
            "Please re - download FPGA file, or contact Cynevex support.");
        private static readonly UnitStatBit _FPGA_FW_Mismatch = new UnitStatBit(1, "FW/FPGA Mismatch!", "The FPGA and the firmware are not for the same variant",
            "This can happen in case a wrong firmware or a wrong FPGA were downloaded mistakenly.\nEnabling motors will be blocked and in general, the unit behavior is unexpected.",
            "Please contact Cynevex support and avoid using this unit until proper firmware/FPGA are downloaded!");
        private static readonly UnitStatBit _FPGA_Old = new UnitStatBit(2, "Old FPGA!", "The FPGA version is too old for the firmware",
            "This can happen if a new firmware was downloaded to the controller without updating the FPGA as needed for this firmware.\nEnabling motors will be blocked and in general, the unit behavior is significantly unexpected.", 
            "Please contact Cynevex support for suitable FPGA file and avoid using this unit until proper FPGA is downloaded!");
        private static readonly UnitStatBit _FW_NoGolden = new UnitStatBit(3, "No Golden!", "Something is wrong with the connected unit", 
            "It appears the connected unit is missing the 'Golden Image'!",
            "Please do NOT download Firmware and contact Cynevex support.");
        private static readonly UnitStatBit _FPGA_DynBrakeMismatch = new UnitStatBit(4, "Dyn Brk Mismatch!", "The FW and the FPGA (of the controller or of the remote unit for Ci systems) versions don’t match for the new dynamic braking implementation",
            "This can happen in case a wrong FW or a wrong FPGA (of the controller or of the remote unit for Ci systems) were downloaded mistakenly.\nEnabling motors will be blocked and in general, the unit behavior is unexpected.", 
            "Please contact Cynevex support and avoid using this unit until proper firmware/FPGA are downloaded!");
        private readonly static UnitStatBit _Unknown = new UnitStatBit(-1, "Unknown FW/FPGA fault!", "Unknown FW/FPGA fault! Please contact Cynevex for support!", "", "Unknown FW/FPGA fault! Please contact Cynevex for support!");

        private readonly static UnitStatBit[] _FPGA_Faults = new[] { _FPGA_Faulty, _FPGA_FW_Mismatch, _FPGA_Old, _FPGA_DynBrakeMismatch };
        private readonly static UnitStatBit[] _All_Faults = new[] { _FW_NoGolden, _FPGA_Faulty, _FPGA_FW_Mismatch, _FPGA_Old, _FPGA_DynBrakeMismatch };

        public static int NoGoldenMask => _FW_NoGolden.Mask;
        public static int DynBrkMask => _FPGA_DynBrakeMismatch.Mask;
        public enum FaultTypes { FW, FPGA }

        public static void SetUnitStatState(int unitStat, bool isMaster, TextBlock TBLOCK_UnitStat)
        {
            var error = ResolveFirstActiveError(unitStat);
            if (error == null)
            {
                TBLOCK_UnitStat.Visibility = Visibility.Hidden;
                return;
            }
         
            var toolTip = error.ShortDesc + "\n" + error.Suggestion;

            if (error.Mask == _FPGA_DynBrakeMismatch.Mask & isMaster)
            {
                toolTip = toolTip.Replace("FPGA", "a remote unit’s FPGA");
            }

            TBLOCK_UnitStat.Text = error.ShortErr;
            TBLOCK_UnitStat.ToolTip = toolTip;
            TBLOCK_UnitStat.Visibility = Visibility.Visible;
        }

        // Will resolve and return the error bit that are above zero and is prioritized in the UnitStat value. 
        // Will return null when value is 0. 
        public static UnitStatBit ResolveFirstActiveError(int unitStat)
        {
            if (unitStat == 0) return null;
            foreach (var m in _All_Faults)
            {
                if (m.IsMatch(unitStat))
                {
                    return m;
                }
            }
            return _Unknown;
        }

       /// <summary>
        /// This method is for the purpose of handling errors specifically for Central-i, which may have more than one FW and FPGA (master and remotes)
        /// We are dealing here only with GUI errors read from a single device at a given time (for both master, remote1 and remote2)
        /// For Master we use the standard handling of errors using UnitStatHandler.ResolveFirstActiveError()
        /// For FW only the NO_GOLDEN error is searched, for FPGA only the FPGA related errors are searched
        /// </summary>
        /// <param name="unitStat"> can be the status for master, for remote1 or for remote2 as read by the GUI</param>
        public static UnitStatBit ResolveErrForInfo(int unitStat, FaultTypes type)
        {
            if (unitStat == 0) return null;
            if (type == FaultTypes.FW && _FW_NoGolden.IsMatch(unitStat))  
                return _FW_NoGolden;

            if (type == FaultTypes.FPGA)
            {
                foreach (var bit in _FPGA_Faults)
                {
                    if (bit.IsMatch(unitStat))
                    {
                        return bit;
                    }
                }
            }
            return null;
        }
    }
}
