/*
 * Holds static lookup data for remote units on the link: names for status and type codes, subtype
 * names per type, fault texts, and a nine-count I/O layout per subtype name. A device-type value
 * packs the type in its low 16 bits and the subtype code above them. The counting methods resolve
 * a unit's type, subtype and amplifier revision to one layout list through DescriptionByType. They
 * then pick or add its entries, and they return 0 when any step of the lookup fails.
 */
using System;
using System.Collections.Generic;
using GeneralComms;
using PCSuiteCommons;

namespace StatusesLib
{
    public static class CiCommons
    {
        /// <summary>
        /// Index equals the value read from CiConnectState; index 3 matches RemoteConnected.
        /// </summary>
        public static readonly List<string> CiStatuses = new List<string>() { "Disabled", "Connecting", "Fault", "Connected" };
        /// <summary>
        /// Index equals the type number from the low half of the device type; index 0 is the
        /// unknown entry.
        /// </summary>
        public static readonly List<string> CiTypes = new List<string>() { DataControlsSync.UnknownStr, "Amplifier", "I/O unit", "Sim. Amp.", "Sim. IO" };
        /// <summary>
        /// Keys are subtype codes taken from the high 16 bits of the device type.
        /// </summary>
        public static readonly Dictionary<int, string> DCAmpSubTypesToString = new Dictionary<int, string> { { CiCommons.AGA101_ST, AGA101 }, { CiCommons.AGA102_ST, AGA102 }, { CiCommons.AGA103_ST, AGA103 }, { CiCommons.AGA110_ST, AGA110 }, { CiCommons.AGA155_ST, AGA155 }, { CiCommons.LORLEZA101_ST, LORLEZA101 }, { CiCommons.LORLEZA102_ST, LORLEZA102 } };
        /// <summary>
        /// The I/O subtypes reuse the codes 0x101 and 0x102, so the type number decides which name
        /// a code means.
        /// </summary>
        public static readonly Dictionary<int, string> IOSubTypesToString = new Dictionary<int, string> { { CiCommons.AGA101_ST, AGIO01 }, { CiCommons.AGA102_ST, AGIO02 }, };
        public static readonly Dictionary<int, string> SimAmpSubTypesToString = new Dictionary<int, string> { { 0, SimAmp } };
        public static readonly Dictionary<int, string> SimIOSubTypesToString = new Dictionary<int, string> { { 0, SimIO } };
        /// <summary>
        /// Keys 1 to 4 match the non-unknown CiTypes indices; type 0 has no entry, so
        /// DescriptionByType returns null for it.
        /// </summary>
        public static readonly Dictionary<int, Dictionary<int, string>> TypeToSubTypes = new Dictionary<int, Dictionary<int, string>>
            {
                { 1, DCAmpSubTypesToString },
                { 2, IOSubTypesToString },
                { 3, SimAmpSubTypesToString },
                { 4, SimIOSubTypesToString }
            };

        /// <summary>
        /// Keys are the fault codes read from CiFault; unknown codes are handled by callers.
        /// </summary>
        public static readonly Dictionary<int, string> CiFaults = new Dictionary<int, string> {
                { 0,   "No fault" },
                { 1,   "Error in the CRC of the first part of the synchronous message"},
                { 2,   "Error in the CRC of the second part of the synchronous message" },
                { 3,   "Synchronous message not sent" },
                { 4,   "Synchronous error timeout" },
                { 5,   "Offline message error" },
                { 6,   "Unexpected Central-i engine version" },
                { 7,   "Device type not supported. Please contact Cynevex for support" },
                { 8,   "Offline message timeout" },
                { 9,   "Device is different than declared in CiDeviceType" },
                { 10,  "Error reading index from device" },
                { 11,  "An adapter can only be connected if AmpType = analog" },
                { 12,  "Device read from E2 Different from FPGA. Please contact Cynevex for support" },
                { 13,  "An adapter can only be connected if AmpType = analog" }
            };


        /// <summary>
        /// Each list holds nine counts, and the counting methods read them as: 0 full-isolated
        /// outputs, 1 simple isolated outputs, 2 isolated inputs, 3 digital outputs, 4 differential
        /// outputs, 5 differential inputs, 6 bidirectional I/Os, 7 analog inputs, 8 analog outputs.
        /// The table is keyed by subtype name, so it is only reached through the name dictionaries
        /// or the revision special case.
        /// </summary>
        private static Dictionary<string, List<int>> _RemoteNameToIOs = new Dictionary<string, List<int>>
            {
                { AGA101,   new List<int>() { 3, 0, 11, 0, 0, 0, 1, 2, 0 } },
                { AGA102,   new List<int>() { 2, 0, 7,  0, 0, 0, 1, 1, 0 } },
                { AGA103,   new List<int>() { 0, 2, 5,  0, 0, 0, 2, 1, 0 } },
                { AGA110,   new List<int>() { 3, 0, 11, 0, 0, 0, 1, 2, 0 } },
                { AGA155,   new List<int>() { 6, 0, 15, 0, 4, 0, 1, 2, 2 } },
                { LORLEZA101,   new List<int>() { 3, 0, 5,  3, 2, 0, 1, 2, 1 } },
                { TempLORLEZA101_v2,   new List<int>() { 3, 0, 5,  3, 1, 0, 2, 2, 1 } },
                { LORLEZA102,   new List<int>() { 0, 0, 6,  4, 0, 0, 0, 1, 1 } },
                { SimAmp,   new List<int>() { 3, 0, 11, 0, 0, 0, 1, 2, 1 } },

                { AGIO01,   new List<int>() { 8, 0, 16, 0, 0, 0, 3, 4, 0 } },
                { AGIO02,   new List<int>() { 16,0, 32, 0, 0, 0, 0, 4, 2 } },
                { SimIO,    new List<int>() { 8, 0, 16, 0, 0, 0, 3, 4, 0 } }
            };

        public const string CiDeviceType = "CiDeviceType";
        public const string CiAutoConnect = "CiAutoConnect";

        /// <summary>
        /// The bracketed index selects one element of a status array message.
        /// </summary>
        public const string CiConnectState = "CiStatus[1]";
        public const string CiFault = "CiStatus[6]";

        public const string CiPWMMax = "CiIdentity[14]";
        public const string CiAmpRev = "CiIdentity[21]";

        /// <summary>
        /// Equals the "Connected" index in CiStatuses.
        /// </summary>
        public const int RemoteConnected = 3;
        public const string SimAmp = "Sim. Amp.";
        public const string SimIO = "Sim. IO";
        public const string AGA101 = "AGA101-CI";
        public const string AGA102 = "AGA102-CI";
        public const string AGA103 = "AGA103-CI";
        public const string AGA110 = "AGA110-CI";
        public const string AGA155 = "AGA155-CI";

        public const string LORLEZA101 = "LORLEZA101-CI";
        public const string LORLEZA102 = "LORLEZA102-CI";

        /// <summary>
        /// Subtype codes as found in the high half of a device type; for example 0x01010001 splits
        /// into type 1 and subtype 0x101.
        /// </summary>
        public const int AGA101_ST = 0x101;
        public const int AGA102_ST = 0x102;
        public const int AGA103_ST = 0x103;
        public const int AGA110_ST = 0x110;
        public const int AGA155_ST = 0x150;
        public const int LORLEZA101_ST = 0x501;
        public const int LORLEZA102_ST = 0x502;

        public const string AGIO01 = "AGIO01-CI";
        public const string AGIO02 = "AGIO02-CI";

        /// <summary>
        /// Type number for amplifiers, used by the revision special case in DescriptionByType.
        /// </summary>
        public const int AmpType = 1;

        /// <summary>
        /// Product types (IdentityContainer.ProductType) that the temperature statuses tell apart;
        /// numbered after the IDs that SyvaZo.Shared.ProductTypes already holds.
        /// </summary>
        public enum eProductTypes
        {
            C30_CP = 16,
            C60_CP_v8 = 17,
            C25_CP = 18,
            C43_Servo = 19
        }

        /// <summary>
        /// This key appears in no subtype dictionary and is reached only through the amplifier
        /// revision 2 branch.
        /// </summary>
        private const string TempLORLEZA101_v2 = "LORLEZA101_v2";
        public static bool IsRemoteConnected(int CiStatus_1)
        {
            return CiStatus_1 == RemoteConnected;
        }

        public static void GetTypeSubType(int ciDeviceType, out int type, out int subType)
        {
            // The arithmetic shift keeps the sign, so a negative device type yields a negative
            // subtype that matches no key.
            type = (ciDeviceType & 0xffff);
            subType = (ciDeviceType >> 16);
        }

        public static bool ValidateTables(bool remoteConnected)
        {
            return false;
        }

        public static int NumOfDiscreteInputs(RemoteUnitID ruID)
        {
            var list = DescriptionByType(ruID);
            if (list == null)
                return 0;

            // Digital inputs add isolated, differential and bidirectional counts; for the row
            // keyed by subtype 0x150 that is 15 + 0 + 1 = 16.
            return list[2] + list[5] + list[6];
        }

        /// <summary>
        /// The same count for a unit given by its device type (type and subtype packed, as
        /// GetTypeSubType splits them) and amplifier revision.
        /// </summary>
        public static int NumOfDiscreteInputs(int ciDeviceType, int ampRev)
        {
            GetTypeSubType(ciDeviceType, out int type, out int subType);
            var list = DescriptionByType(type, subType, ampRev);
            if (list == null)
                return 0;

            return list[2] + list[5] + list[6];
        }

        public static int NumOfIsoDiscreteInputs(RemoteUnitID ruID)
        {
            var list = DescriptionByType(ruID);
            if (list == null)
                return 0;

            return list[2];
        }

        public static int NumOfDiffDiscreteInputs(RemoteUnitID ruID)
        {
            var list = DescriptionByType(ruID);
            if (list == null)
                return 0;

            return list[5];
        }

        public static int NumOfDiscreteOutputs(RemoteUnitID ruID)
        {
            var list = DescriptionByType(ruID);
            if (list == null)
                return 0;

            // Outputs add both isolated kinds, digital, differential and bidirectional counts; for
            // subtype 0x150 that is 6 + 0 + 0 + 4 + 1 = 11. Bidirectional lines are therefore
            // counted in both totals.
            return list[0] + list[1] + list[3] + list[4] + list[6];
        }

        public static int NumOfFullIsoDiscreteOutputs(RemoteUnitID ruID)
        {
            var list = DescriptionByType(ruID);
            if (list == null)
                return 0;

            return list[0];
        }

        public static int NumOfSimpleIsoDiscreteOutputs(RemoteUnitID ruID)
        {
            var list = DescriptionByType(ruID);
            if (list == null)
                return 0;

            return list[1];
        }

        public static int NumOfDigitalDiscreteOutputs(RemoteUnitID ruID)
        {
            var list = DescriptionByType(ruID);
            if (list == null)
                return 0;

            return list[3];
        }

        public static int NumOfDiffDiscreteOutputs(RemoteUnitID ruID)
        {
            var list = DescriptionByType(ruID);
            if (list == null)
                return 0;

            return list[4];
        }

        public static int NumOfBiDirDiscreteIOs(RemoteUnitID ruID)
        {
            var list = DescriptionByType(ruID);
            if (list == null)
                return 0;

            return list[6];
        }

        public static int NumOfAnalogInputs(RemoteUnitID ruID)
        {
            var list = DescriptionByType(ruID);
            if (list == null)
                return 0;

            return list[7];
        }

        public static int NumOfAnalogOutputs(RemoteUnitID ruID)
        {
            var list = DescriptionByType(ruID);
            if (list == null)
                return 0;

            return list[8];
        }
        /// <summary>
        /// Unpacks the unit ID so both overloads share one lookup.
        /// </summary>
        private static List<int> DescriptionByType(RemoteUnitID ruID) => DescriptionByType(ruID.Type, ruID.SubType, ruID.AmpRev);

        private static List<int> DescriptionByType(int type, int subTypeNum, int ampRev)
        {
            // Tested before the dictionaries so an amplifier of that subtype at revision 2 gets
            // its own row, while other revisions fall through to the normal row.
            if (type == AmpType && subTypeNum == LORLEZA101_ST && ampRev == 2)
                return _RemoteNameToIOs[TempLORLEZA101_v2];

            // Each missing level returns null, which every caller turns into a count of 0.
            if (!CiCommons.TypeToSubTypes.ContainsKey(type))
                return null;

            var subTypes = CiCommons.TypeToSubTypes[type];
            if (!subTypes.ContainsKey(subTypeNum))
                return null;

            var subType = subTypes[subTypeNum];
            if (!_RemoteNameToIOs.ContainsKey(subType))
                return null;

            return _RemoteNameToIOs[subType];
        }
    }

    /// <summary>
    /// Product types whose hardware-protection bits the LED container reads differently.
    /// </summary>
    public enum CiDeviceType
    {
        MC70 = 20,
        PCMotionDrive = 21
    }

    /// <summary>
    /// AmpType values that the hardware-protection LEDs tell apart.
    /// </summary>
    public enum AmpTypes
    {
        BLIN = 5
    }
}
