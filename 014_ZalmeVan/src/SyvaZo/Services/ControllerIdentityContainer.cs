/*
 * The connected controller's identity, read as the integer array AIdentity when it connects. The
 * index of each item (1-based, as the controller counts) is listed in Idx. Feature flags are bits
 * of three items: general features, Features_01 and Features_02. A controller in boot mode answers
 * only the mode and the firmware version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo.Shared;

namespace SyvaZo.Services
{
    /// <summary>
    /// Keeps the AIdentity items in _Items, indexed as Idx lists them. ReadIdentity fills a fresh
    /// array and returns on the first failure. Only after every item succeeds does it replace
    /// _Items and refresh Versions, the two feature-bit holders and Connectivity, so a failed read
    /// leaves the previous identity in place. Clear resets all of them to zero.
    /// </summary>
    public class ControllerIdentityContainer
    {
        internal const string IdentityMnemonic = "Identity";

        /// <summary>Indexes of AIdentity.</summary>
        internal static class Idx
        {
            /// <summary>
            /// Some items span several indexes. FwVersionExt and FwVersionCM each start a five-item
            /// run (26-30 and 55-59), and MACAddress starts a six-item run (36-41), which is why
            /// the next named index comes later.
            /// </summary>
            public const int Mode = 1, ProductType = 2, ProductVariant = 3, FirmwareVersion = 4, HardwareVersion = 5, CustomerCode = 6,
                FPGAVersion = 7, PanelState = 8, CurrentLoopSampleRate = 9, PWMMax = 10, MaxContCurrent = 11, MaxPeakCurrent = 12,
                MinimalBusVoltage = 13, MaximalBusVoltage = 14, UnitStat = 15, NumberOfAxes = 16, BootFirmwareVersion = 17,
                NumOfMotorAxes = 18, NumOfServoAxes = 19, MaxNumOfRecVectors = 20, MaxDataRecordingPoints = 21, Features_01 = 22,
                Features_02 = 23, Features = 24, IsCiMaster = 25, FwVersionExt = 26, DrawNumOfSchemes = 31, DrawMaxBlocksPerScheme = 32,
                DrawMaxParamsPerBlocks = 33, UP_NumOfThreads = 34, UP_DepthOfNumStack = 35, MACAddress = 36, FIFOPositionTrackingSize = 53,
                PrintfBufferSize = 54, FwVersionCM = 55, BootVersionCM = 60, PrintfDescriptorSize = 61, LoggerFlags = 62, DrawMaxFlashSize = 63;
            /// <summary>Items a controller that is not in boot mode must answer.</summary>
            public const int Count = 63;
        }
        /// <summary>Mode item value of an EtherCAT controller.</summary>
        private const int ModeEtherCAT = 2;
        /// <summary>Firmware versions from this one on give their full version in five items.</summary>
        internal const int FwWithExtVersion = 4444;
        /// <summary>
        /// The fallback for CurrentLoopSampleRate when item 9 is zero or negative, as it is before
        /// any read or after a boot-mode read. DefaultSamplingRate returns it for every controller
        /// type.
        /// </summary>
        private const int DefaultLoopSampleRate = 16000;

        /// <summary>
        /// Sized Count + 1 so the 1-based indexes are used directly; element 0 is never filled by
        /// ReadIdentity.
        /// </summary>
        private int[] _Items = new int[Idx.Count + 1];

        public ControllerIdentityVersions Versions { get; } = new ControllerIdentityVersions();
        public ControllerFeatures_01 Features_01 { get; } = new ControllerFeatures_01();
        public ControllerFeatures_02 Features_02 { get; } = new ControllerFeatures_02();
        public ControllerConnectivity Connectivity { get; } = new ControllerConnectivity();

        public bool InBootMode { get; private set; }
        public bool IsEtherCAT => IsEtherCATExt(this[Idx.Mode]);
        public int ProductType => this[Idx.ProductType];
        public int ProductVariant => this[Idx.ProductVariant];
        public int FirmwareVersion => this[Idx.FirmwareVersion];
        public string FirmwareVersionStr => Versions.FirmwareVersionStr;
        public int BootFirmwareVersion => this[Idx.BootFirmwareVersion];
        public int HardwareVersion => this[Idx.HardwareVersion];
        public int CustomerCode => this[Idx.CustomerCode];
        public int FPGAVersion => this[Idx.FPGAVersion];
        public string FPGAVersionStr => Versions.FPGAVersionStr;
        public int CurrentLoopSampleRate => this[Idx.CurrentLoopSampleRate] > 0 ? this[Idx.CurrentLoopSampleRate] : DefaultLoopSampleRate;
        public int PWMMax => this[Idx.PWMMax];
        public int MaxContCurrent => this[Idx.MaxContCurrent];
        public int MaxPeakCurrent => this[Idx.MaxPeakCurrent];
        public int MinimalBusVoltage => this[Idx.MinimalBusVoltage];
        public int MaximalBusVoltage => this[Idx.MaximalBusVoltage];
        public int UnitStat => this[Idx.UnitStat];
        public int NumberOfAxes => this[Idx.NumberOfAxes];
        public int NumOfMotorAxes => this[Idx.NumOfMotorAxes];
        public int NumOfServoAxes => this[Idx.NumOfServoAxes];
        public int MaxNumOfRecVectors => this[Idx.MaxNumOfRecVectors];
        public int MaxDataRecordingPoints => this[Idx.MaxDataRecordingPoints];
        public bool IsCiMaster => this[Idx.IsCiMaster] != 0;
        public int DrawNumOfSchemes => this[Idx.DrawNumOfSchemes];
        public int DrawMaxBlocksPerScheme => this[Idx.DrawMaxBlocksPerScheme];
        public int DrawMaxParamsPerBlocks => this[Idx.DrawMaxParamsPerBlocks];
        public int UP_NumOfThreads => this[Idx.UP_NumOfThreads];
        public int UP_DepthOfNumStack => this[Idx.UP_DepthOfNumStack];
        public int FIFOPositionTrackingSize => this[Idx.FIFOPositionTrackingSize];
        public int PrintfBufferSize => this[Idx.PrintfBufferSize];
        public int PrintfDescriptorSize => this[Idx.PrintfDescriptorSize];
        public int DrawMaxFlashSize => this[Idx.DrawMaxFlashSize];
        public string MACAddressStr => Connectivity.MACAddressStr;
        public bool DataLoggerByTime => (this[Idx.LoggerFlags] & 1) != 0;
        public bool SlowLoggerByTime => (this[Idx.LoggerFlags] & 2) != 0;

        /// <summary>
        /// Bits of the general Features item (index 24); bit 6 is not mapped here. The two
        /// properties of Features_01 and Features_02 read separate items.
        /// </summary>
        public bool LearnProcess_Supported => Bit(Idx.Features, 0);
        public bool HomingByLock_Supported => Bit(Idx.Features, 1);
        public bool DInFault_Supported => Bit(Idx.Features, 2);
        public bool GearMasterProfiler => Bit(Idx.Features, 3);
        public bool HallsOnlyCommutation => Bit(Idx.Features, 4);
        public bool AllStat_MotorTemp_Supported => Bit(Idx.Features, 5);
        public bool DoubleFlash_Supported => Bit(Idx.Features, 7);
        public bool MasterPWM_Supported => Bit(Idx.Features, 8);
        public bool PwrTempMergedWithBoardTemp => Bit(Idx.Features, 9);
        public bool HomingSteps_17_18_Supported => Bit(Idx.Features, 10);
        public bool SmoothAutophase => Bit(Idx.Features, 11);
        public bool CNC_Feature_2_Supported => Bit(Idx.Features, 12);
        public bool CNC_Feature_5_Supported => Bit(Idx.Features, 13);
        public bool CNC_Feature_6_Supported => Bit(Idx.Features, 14);
        public bool CNC_Feature_7_Supported => Bit(Idx.Features, 15);
        public bool CNC_Feature_8_Supported => Bit(Idx.Features, 16);
        public bool CNC_Feature_3_Supported => Features_01.CNC_Feature_3_Supported;
        public bool CNC_Feature_1_Supported => Features_01.CNC_Feature_1_Supported;
        public bool VectorMotion_Supported => Features_01.VectorMotion_Supported;
        public bool MultipleGantry_Supported => Features_01.MultipleGantry_Supported;
        public bool DynamicArrayIndexing => Features_01.DynamicArrayIndexing;
        public bool UserProgVarNames_Supported => Features_01.UserProgVarNames_Supported;

        /// <summary>
        /// Indexes at or beyond the array length read as 0 rather than throwing. For example, index
        /// 64 gives 0.
        /// </summary>
        internal int this[int idx] => idx < _Items.Length ? _Items[idx] : 0;
        /// <summary>
        /// Tests one bit of an item. For example, Features = 0x101 makes bits 0 and 8 true, so
        /// LearnProcess_Supported and MasterPWM_Supported are both set.
        /// </summary>
        private bool Bit(int idx, int bit) => (this[idx] & (1 << bit)) != 0;

        /// <summary>
        /// True when the FPGA version (major, minor, build) is at least the given one.
        /// </summary>
        public bool IsFPGAVersionEqualOrGreater(int[] version)
        {
            int[] own = Versions.FPGAVersionParts;
            // Compares part by part, and the first differing part decides. Parts the caller gives
            // beyond the three own parts compare against 0. For example, FPGAVersion 0x010203
            // gives {1,2,3}: against {1,3} the second part 2 < 3 returns false, and against {1,2}
            // all parts are equal, so it returns true.
            for (int i = 0; i < version.Length; i++)
            {
                int o = i < own.Length ? own[i] : 0;
                if (o != version[i])
                    return o > version[i];
            }
            return true;
        }

        /// <summary>
        /// Joins the parts with dots, so {4,4,4,1,0} gives "4.4.4.1.0"; null gives "".
        /// </summary>
        public static string BuildVersionString(int[] parts) => parts == null ? "" : string.Join(".", parts);

        public static bool IsEtherCATExt(int mode) => mode == ModeEtherCAT;

        /// <summary>
        /// Decided from the product type alone, not from the IsCiMaster identity item.
        /// </summary>
        public static bool IsCiMasterExt(int controllerType) => ProductTypes.IsAGM800(controllerType);

        /// <summary>The current loop sample rate of a product when no controller answers it.</summary>
        public static int DefaultSamplingRate(int controllerType = -1) => DefaultLoopSampleRate;

        /// <summary>
        /// Reads the identity through the API. In boot mode only the mode and firmware version are
        /// read.
        /// </summary>
        public ConnectResult ReadIdentity(CommAPI api)
        {
            var items = new int[Idx.Count + 1];
            // Reset on each call and set once any reply carries the boot prefix, which changes
            // which of the later items are asked.
            InBootMode = false;
            for (int i = 1; i <= Idx.Count; i++)
            {
                // After a boot reply, only FirmwareVersion (item 4) is still requested, and every
                // other later item stays 0. When item 1 already answers in boot mode, only items 1
                // and 4 are read.
                if (InBootMode && i != Idx.FirmwareVersion)
                    continue;
                // Requests one item per round trip, for example "AIdentity[4]" for the firmware
                // version.
                var reply = api.SendReceiveRaw($"A{IdentityMnemonic}[{i}]");
                if (reply.IsError)
                {
                    // An exclusive-channel refusal is reported as such for any item. Other errors
                    // tell a failure on the first item apart from a failure on a later one.
                    if (ControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(reply.MsgReceived) == InternalServices.CommCommons.CHANNEL_IS_EXCLUSIVE)
                        return ConnectResult.ChannelInExclusiveCommsMode;
                    return i == 1 ? ConnectResult.FailIdentity : ConnectResult.FailIdentityIndex;
                }
                // A boot reply carries BootPrefix before the number, and the prefix is stripped so
                // the parse sees only the digits.
                string text = reply.IsBoot ? reply.MsgReceived.Substring(InternalServices.CommCommons.BootPrefix.Length).Trim() : reply.MsgReceived;
                if (!int.TryParse(text, out items[i]))
                    return ConnectResult.FailIdentityParsing;
                if (reply.IsBoot)
                    InBootMode = true;
            }
            // _Items must be assigned before Versions.Set, because Set reads IsEtherCAT through
            // this container, which reads _Items.
            _Items = items;
            Versions.Set(this, _Items);
            Features_01.Bits = this[Idx.Features_01];
            Features_02.Bits = this[Idx.Features_02];
            // The MAC bytes are items 36-41, taken in order.
            Connectivity.Set(Enumerable.Range(Idx.MACAddress, 6).Select(i => this[i]).ToArray());
            return ConnectResult.Success;
        }

        /// <summary>
        /// Returns to an all-zero identity. Versions then shows firmware "0.000", and because mode
        /// 0 is not EtherCAT, the CM firmware string is "".
        /// </summary>
        internal void Clear()
        {
            _Items = new int[Idx.Count + 1];
            InBootMode = false;
            Versions.Set(this, _Items);
            Features_01.Bits = Features_02.Bits = 0;
            Connectivity.Set(new int[6]);
        }

    }

    /// <summary>
    /// Version values derived from the raw items. They change only when Set runs, and keep their
    /// last values until then.
    /// </summary>
    public class ControllerIdentityVersions
    {
        public int FirmwareVersion { get; private set; }
        public string FirmwareVersionStr { get; private set; } = "";
        public int BootFirmwareVersion { get; private set; }
        public int FPGAVersion { get; private set; }
        public string FPGAVersionStr => string.Join(".", FPGAVersionParts);
        public int ProductVariant { get; private set; }
        public string CMFirmwareVersionStr { get; private set; } = "";
        public int CMBootFirmwareVersion { get; private set; }
        /// <summary>
        /// Bytes 2, 1 and 0 of FPGAVersion, so 0x010203 gives {1,2,3}; the top byte is dropped.
        /// </summary>
        internal int[] FPGAVersionParts => new[] { (FPGAVersion >> 16) & 0xFF, (FPGAVersion >> 8) & 0xFF, FPGAVersion & 0xFF };

        public static string BuildVersionString(int[] parts) => ControllerIdentityContainer.BuildVersionString(parts);

        internal void Set(ControllerIdentityContainer id, int[] items)
        {
            // Indexes past the given array read as 0, the same rule the container's indexer keeps.
            int Get(int i) => i < items.Length ? items[i] : 0;
            int[] Five(int start) => Enumerable.Range(start, 5).Select(Get).ToArray();
            FirmwareVersion = Get(ControllerIdentityContainer.Idx.FirmwareVersion);
            // From FwWithExtVersion on, the string is items 26-30 joined with dots. Below it, the
            // number is read as thousandths, so 1234 gives "1.234".
            FirmwareVersionStr = FirmwareVersion >= ControllerIdentityContainer.FwWithExtVersion
                ? BuildVersionString(Five(ControllerIdentityContainer.Idx.FwVersionExt))
                : (FirmwareVersion / 1000d).ToString("F3", System.Globalization.CultureInfo.InvariantCulture);
            BootFirmwareVersion = Get(ControllerIdentityContainer.Idx.BootFirmwareVersion);
            FPGAVersion = Get(ControllerIdentityContainer.Idx.FPGAVersion);
            ProductVariant = Get(ControllerIdentityContainer.Idx.ProductVariant);
            // Only an EtherCAT controller (mode 2) gets a CM firmware string, built from items
            // 55-59; CMBootFirmwareVersion is taken in every mode.
            CMFirmwareVersionStr = id.IsEtherCAT ? BuildVersionString(Five(ControllerIdentityContainer.Idx.FwVersionCM)) : "";
            CMBootFirmwareVersion = Get(ControllerIdentityContainer.Idx.BootVersionCM);
        }
    }

    /// <summary>
    /// Bits is set from item 22 by ReadIdentity and zeroed by Clear; each property tests one bit of
    /// it.
    /// </summary>
    public class ControllerFeatures_01
    {
        internal int Bits { get; set; }
        private bool Bit(int b) => (Bits & (1 << b)) != 0;
        public bool CNC_Feature_1_Supported => Bit(0);
        public bool DoublePhase_1_Supported => Bit(1);
        public bool HighPrecGainScale_Supported => Bit(2);
        public bool CNC_TrueJerk_Supported => Bit(3);
        public bool InjectTypeBeforeMotorOn => Bit(4);
        public bool VectorMotion_Supported => Bit(5);
        public bool MultipleGantry_Supported => Bit(6);
        public bool DynamicArrayIndexing => Bit(7);
        public bool UserProgVarNames_Supported => Bit(8);
        public bool CNC_Feature_3_Supported => Bit(9);
    }

    public class ControllerFeatures_02
    {
        internal int Bits { get; set; }
        public bool HighPrecGainScaleOFR_Supported => (Bits & 1) != 0;
    }

    public class ControllerConnectivity
    {
        public string MACAddressStr { get; private set; } = "";

        /// <summary>
        /// Keeps only the low byte of each int as two hex digits, so {0,17,34} gives "00-11-22" and
        /// 256 shows as "00".
        /// </summary>
        internal void Set(int[] macBytes) => MACAddressStr = string.Join("-", macBytes.Select(b => (b & 0xFF).ToString("X2")));
    }
}
