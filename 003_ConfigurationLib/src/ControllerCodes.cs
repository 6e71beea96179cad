using PCSuiteCommons.CustomControls;

namespace ConfigurationLib
{
    /// <summary>
    /// The controller parameter names this part writes and reads by name.
    /// </summary>
    internal static class CiCmds
    {
        public const string MotorType = "MotorType";
        public const string PeakCL = "PeakCL";
        public const string ContCL = "ContCL";
        public const string PolePrs = "PolePrs";
        public const string Lm = "Lm";
        public const string Rm = "Rm";
        public const string EncType = "EncType";
        public const string EncSubType = "EncSubType";
        public const string EncRes = "EncRes";
    }

    internal static class CiMsgs
    {
        public const string PeakCL = CiCmds.PeakCL;
        public const string ContCL = CiCmds.ContCL;
    }

    internal static class MessagesMenagement
    {
        public const string DOutPort = Discrete.IOsParams.SDOutPort;
        public const string DOutLog = Discrete.IOsParams.SDOutLog;
        public const string DOutMode = Discrete.IOsParams.SDOutMode;
        public const string DOutType = Discrete.IOsParams.SDOutType;
        public const string DOutSelect = Discrete.IOsParams.SDOutSelect;
        public const string BiDirConfig = Discrete.IOsParams.SBiDirConfig;
    }

    internal static class ErrMgr
    {
        public const string PleaseSupportCynevex = "Please contact Cynevex for support";
    }

    /// <summary>
    /// EncType values, the encoder type combo's indices: "Unknown" is item 0, so the types
    /// start at 1 (1 incremental, 4 analog sine/cosine as the tuning setup's and the panel's
    /// lists have them; 2 is the absolute encoder, as GeneralServices.IsAbsEnc has it; 5, which
    /// the feedback page does not offer, is the dummy).
    /// </summary>
    internal enum EEncType { Quad = 1, SinCos = 4, Abs = 2, Dummy = 5 }

    /// <summary>
    /// EncType values the motor database writes, and the EncSubType it writes with them
    /// (SINCOS is the analog sine/cosine type of the EncType list, as EEncType.SinCos).
    /// </summary>
    internal enum EncType { HallRslvr = 0, SINCOS = EEncType.SinCos }

    internal enum EncSubType { NONE = 0 }

    /// <summary>
    /// AInMode: the analog-input function (low 16 bits); the Tacho feedback mode is 9, as the
    /// analog-input status lists it.
    /// </summary>
    internal enum AInMode { AInTacho = StatusesLib.AInPortStatus.TachoMode }

    /// <summary>
    /// The two entries of each axis's CiMuxSel: its signal source and the unit it feeds.
    /// </summary>
    internal enum ECiMux { Signal = 0, Unit = 1 }

    /// <summary>
    /// Product types (IdentityContainer.ProductType) whose discrete outputs differ.
    /// </summary>
    internal enum ECATProduct { Gt = SyvaZo.Shared.ProductTypes.AGD155_EC_ID }
    internal enum OtherProduct { Solo = SyvaZo.Shared.ProductTypes.AGD200_AGC300_ID }
    internal enum CiProduct { Scompact = SyvaZo.Shared.ProductTypes.AGM400_ID }

    /// <summary>
    /// Remote-unit type, EtherCAT port protocol, amplifier variant and device type codes that the
    /// HW-pin info lookup tells apart.
    /// </summary>
    internal enum ERemoteUnitType { Amp = StatusesLib.CiCommons.AmpType, Ecat = 5 }
    internal enum ECatPortProtocol { EtherCAT_SingleChannel = 1 }
    internal enum EAmpVariant { Vibra = 1 }
    internal enum ECiDeviceType { DiscreteSafety = 0x0602 }

    internal static class BitsExtensions
    {
        public static bool IsBitSet(this int value, int bit) => (value & (1 << bit)) != 0;

        public static int SetBit(this int value, int bit, bool set) => set ? value | (1 << bit) : value & ~(1 << bit);
    }

    /// <summary>
    /// A smart box holds a value once its text has been set.
    /// </summary>
    internal static class SmartIntTextBoxUtils
    {
        public static bool IsValueInitialized(SmartIntTextBox box) => !string.IsNullOrEmpty(box.Text);
    }

    internal static class SmartDoubleTextBoxUtils
    {
        public static bool IsValueInitialized(SmartDoubleTextBox box) => !string.IsNullOrEmpty(box.Text);
    }
}
