/*
 * Holds one axis's setup and homing parameters as read from a motion controller, converts raw
 * encoder counts to and from user units for display, and builds the text commands that read and
 * write those parameters. GetQueryCommands produces a fixed, ordered list of queries, and Populate
 * consumes the replies purely by position, so the two methods must always change together.
 * GetApplyCommands writes the editable values back to the same UserParam slots, rescaling factors
 * and packing floats the way Populate unpacked them. Helper supplies the small conversions between
 * controller integers and the types held here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SyvaZo.Services;
using static SyvaZo.CommAPIWrapper;
using PCSuiteCommons;
using GeneralServices;

namespace BRALAZA
{
    /// <summary>
    /// Instances are filled only by Populate; a freshly constructed one has zero factors and a null
    /// AxisName until then.
    /// </summary>
    internal class AxisSetup
    {
        /// <summary>
        /// Taken from the text of the first command sent rather than from any reply value, so it
        /// reflects the axis letter the query list was built for.
        /// </summary>
        public int AxisIdx { get; private set; }

        /// <summary>
        /// Placeholder shown when the name read from UserParam 60 onward came back empty.
        /// </summary>
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(this.AxisName) ? "!No Name!" : this.AxisName; }
        }
        /// <summary>
        /// Shows one more decimal than DDPoint holds: DDPoint 3 gives "F4", so 12.5 renders as
        /// 12.5000, and DDPoint 0 still gives one decimal.
        /// </summary>
        public string DFormatStr
        {
            get { return string.Format("F{0}", this.DDPoint + 1); }
        }
        /// <summary>
        /// Codes follow the DUUType list; any value outside 0..5 shows as "??", and that text also
        /// flows into SpeedUnitsStr and HUnitsStr.
        /// </summary>
        public string DUUTypeStr
        {
            get
            {
                switch (this.DUUType)
                {
                    case 0: return "deg";
                    case 1: return "rad";
                    case 2: return "mm";
                    case 3: return "in";
                    case 4: return "cm";
                    case 5: return "m";
                    default: return "??";
                }
            }
        }
        /// <summary>
        /// Half of MaxSpeed, in the same user units per second; 0 until MaxSpeed has been read.
        /// </summary>
        public double DefaultSpeed
        {
            get { return this.MaxSpeed / 2; }
        }
        public string SpeedUnitsStr
        {
            get { return this.DUUTypeStr + "/s"; }
        }
        /// <summary>
        /// HUnits 0 means raw counts; any other value uses the axis's user-unit text.
        /// </summary>
        public string HUnitsStr
        {
            get { return this.HUnits == 0 ? "counts" : this.DUUTypeStr; }
        }
        /// <summary>
        /// The three direction flags treat only 0 as forward, so both 1 and the 2 that
        /// UserParamToDir returns for unknown replies read as reverse.
        /// </summary>
        public bool HSearchDirFwd
        {
            get { return this.HSearchDir == 0; }
        }
        public bool HFinalDirFwd
        {
            get { return this.HFinalDir == 0; }
        }
        public bool HIndexDirFwd
        {
            get { return this.HIndexDir == 0; }
        }
        public bool IsAbsEncoder
        {
            get { return GeneralServices.CommonStrings.IsAbsEnc(this.EncType); }
        }
        public bool NeedCommutation
        {
            get { return GeneralServices.CommonStrings.IsBrushlessMotor(this.MotorType); }
        }
        /// <summary>
        /// Modes 5 and 6 are the two gearing entries (vg, pg) in the MotionMode list.
        /// </summary>
        public bool IsGearing
        {
            get { return this.MotionMode == 5 || this.MotionMode == 6; }
        }

        /// <summary>UI: Reverse software travel limit</summary>
        public int RevPLim { get; set; }
        /// <summary>UI: Forward software travel limit</summary>
        public int FwdPLim { get; set; }
        /// <summary>Feedback type [Resolver,Digital,Ref-Mark,Hall,Abs]</summary>
        public int EncType { get; set; }
        /// <summary>Motor type [dc,nm,nm2,dual]</summary>
        public int MotorType { get; set; }
        /// <summary>Motion mode [%,f&d,v,p,p&d,vg,pg]</summary>
        public int MotionMode { get; set; }
        /// <summary>UI: Homing fast-speed in uu/s</summary>
        public int HFastVel { get; set; }
        /// <summary>UI: Homing fine-speed in uu/s</summary>
        public int HFineVel { get; set; }
        /// <summary>UI: Directly enum ParameterRef, however, Fwd=0 Rev=1</summary>
        public int HSearchDir { get; set; }
        /// <summary>UI: Directly enum ParameterRef, however, Fwd=0 Rev=1</summary>
        public int HFinalDir { get; set; }
        /// <summary>UI: Directly enum ParameterRef, however, Fwd=0 Rev=1</summary>
        public int HIndexDir { get; set; }
        /// <summary>UI: Timeout in seconds, [1..31]</summary>
        public int HMaxSrchTSec { get; set; }
        /// <summary>UI: Directly enum ParameterRef, however, RefType_Ignore=0, RefType_Abs=1, RefType_MarkLowHigh=2, RefType_HallLowHigh=3, RefType_EncoderIncrem=4, RefType_PositiveLimit=5, RefType_NegativeLimit=6, RefType_ProbeLowHigh=7, RefType_RisingEdge=8, RefType_PrbEncIncFirstEdge=9</summary>
        public int HType { get; set; }
        /// <summary>UI: Register zero at zero position</summary>
        public int HPosition { get; set; }
        /// <summary>UI: Absolute (0) vs relative (1)</summary>
        public int HMoveAbs { get; set; }
        /// <summary>UI: 0=Counts, otherwise user units</summary>
        public int HUnits { get; set; }
        /// <summary>0=Cube, 1=512, 2=256</summary>
        public int MapType { get; set; }
        /// <summary>Use special encoder for axis reference when absolute mode</summary>
        public bool SpcAbsEncUsed { get; set; }
        /// <summary>User unit: max count per unit</summary>
        public double DUUFactor { get; set; }
        /// <summary>Auxiliary factor to convert absolute encoder feedback to user units</summary>
        public double AuxAbsEncFact { get; set; }
        /// <summary>Continuous rotation (for rotation only)</summary>
        public bool ContTravel { get; set; }
        /// <summary>Set absolute position based on special factor</summary>
        public bool SpcOvrlpAbsPos { get; set; }
        /// <summary>UI: Directly, DFormat_signed=0, UnSigned=1, Abs=2</summary>
        public int DFormat { get; set; }
        /// <summary>UI: Number positions after decimal point [0..7]</summary>
        public int DDPoint { get; set; }
        /// <summary>Axis enable</summary>
        public bool AxisIsActive { get; set; }
        /// <summary>Motoe is turned off (if axis disabled)</summary>
        public bool MotorOff { get; set; }
        /// <summary>UI: 0=Deg, 1=Rad, 2=mm, 3=in, 4=cm, 5=m</summary>
        public int DUUType { get; set; }
        /// <summary>Float - [-8388608..8388607] for the duplicate low-res absolute (high-res)</summary>
        public double SpcAbsFactor { get; set; }
        /// <summary>Float</summary>
        public double MaxSpeed { get; set; }
        /// <summary>From UserParam60+</summary>
        public string AxisName { get; set; }

        /// <summary>
        /// Converts counts to user units, wraps the result according to DFormat, then formats it
        /// with DFormatStr.
        /// </summary>
        internal string PosToDisplayPosStr(int pos)
        {
            double res = this.PosToDisplayPos(pos);

            // C# % keeps the sign of the dividend, so DFormat 0 maps into (-360, 360) (725 gives
            // 5, -370 gives -10), and DFormat 1 maps into [-180, 180) (200 gives -160,
            // -200 gives 160); any other DFormat is left unwrapped.
            if (this.DFormat == 0)
                res %= 360;
            else if (this.DFormat == 1)
                res -= 360 * Math.Floor((res + 180) / 360);

            return res.ToString(DFormatStr);
        }
        /// <summary>
        /// Same conversion and precision as PosToDisplayPosStr but with no DFormat wrapping, so 725
        /// stays 725.
        /// </summary>
        internal string PosToFactoredPosStr(int pos)
        {
            double res = this.PosToDisplayPos(pos);
            return res.ToString(this.DFormatStr);
        }
        /// <summary>
        /// Counts divided by counts-per-unit: 50000 counts with DUUFactor 2.5 gives 20000. This is
        /// double division, so a zero DUUFactor yields infinity or NaN rather than an exception.
        /// </summary>
        internal double PosToDisplayPos(int pos)
        {
            return pos / this.DUUFactor;
        }
        /// <summary>
        /// Inverse of PosToDisplayPos: 12.34 units with DUUFactor 100 gives 1234 counts. Math.Round
        /// rounds halves to even by default, so 2.5 counts becomes 2.
        /// </summary>
        internal int DisplayPosToPos(double dPos)
        {
            return (int)Math.Round(dPos * this.DUUFactor);
        }

        /// <summary> Direct from BulkSender </summary>
        internal void Populate(List<SyvaZoEventArgs> results)
        {
            // results must be the replies to GetQueryCommands in exactly that order. int.Parse
            // throws on any non-integer reply, and fields already assigned before that point keep
            // their new values.
            this.AxisIdx = SyvaZoAxisHelper.ToAxisIdx(results[0].MsgSent);

            // Reply indices: 0-4 are the named parameters, 5-13 are UserParam 1..9, 14-19 are
            // UserParam 12, 16, 21, 22, 23 and 28, and 20-27 are UserParam 52..59.
            int i = 0;
            this.RevPLim = int.Parse(results[i++].MsgReceived);
            this.FwdPLim = int.Parse(results[i++].MsgReceived);
            this.EncType = int.Parse(results[i++].MsgReceived);
            this.MotorType = int.Parse(results[i++].MsgReceived);
            this.MotionMode = int.Parse(results[i++].MsgReceived);
            this.HFastVel = int.Parse(results[i++].MsgReceived);
            this.HFineVel = int.Parse(results[i++].MsgReceived);
            this.HSearchDir = results[i++].MsgReceived.UserParamToDir();
            this.HFinalDir = results[i++].MsgReceived.UserParamToDir();
            this.HIndexDir = results[i++].MsgReceived.UserParamToDir();
            this.HMaxSrchTSec = int.Parse(results[i++].MsgReceived);
            this.HType = int.Parse(results[i++].MsgReceived);
            this.HPosition = int.Parse(results[i++].MsgReceived);
            this.HMoveAbs = int.Parse(results[i++].MsgReceived);
            this.HUnits = int.Parse(results[i++].MsgReceived);
            this.MapType = int.Parse(results[i++].MsgReceived);
            this.SpcAbsEncUsed = results[i++].MsgReceived.TrueString();
            // Both factors are stored on the controller as integers scaled by UUF (10000) and AEF
            // (1000), so a raw 25000 becomes DUUFactor 2.5 and a raw 1500 becomes AuxAbsEncFact
            // 1.5.
            this.DUUFactor = double.Parse(results[i++].MsgReceived) / AxisSetup.UUF;
            this.AuxAbsEncFact = double.Parse(results[i++].MsgReceived) / AxisSetup.AEF;
            this.ContTravel = results[i++].MsgReceived.TrueString();
            this.SpcOvrlpAbsPos = results[i++].MsgReceived.TrueString();
            this.DFormat = int.Parse(results[i++].MsgReceived);    
            this.DDPoint = int.Parse(results[i++].MsgReceived);            
            this.AxisIsActive = results[i++].MsgReceived.TrueString();
            this.MotorOff = results[i++].MsgReceived.TrueString();
            this.DUUType = int.Parse(results[i++].MsgReceived);
            // These two slots are written by FloatToInt as the bit pattern of a single-precision
            // float and are read back through NumbersHelper.IntToFloat.
            this.SpcAbsFactor = results[i++].MsgReceived.IntStrToFloat();
            this.MaxSpeed = results[i++].MsgReceived.IntStrToFloat();

            // From index 28 (UserParam 60), each reply is one character code.
            StringBuilder sb = new StringBuilder();
            // Reading stops at the first "0" reply or at the end of the list, so the 22 queried
            // slots can yield up to 22 characters without a terminator.
            for (; i < results.Count && results[i].MsgReceived.TrueString(); i++)
                sb.Append((char)int.Parse(results[i].MsgReceived));
            this.AxisName = sb.ToString();
        }
        /// <summary>
        /// Emits one assignment per editable value in the UserParam layout that GetQueryCommands
        /// reads, followed by the name. The five named parameters at the top of Populate are not
        /// written back. AxisName must be non-null, which holds after Populate but not on a new
        /// instance.
        /// </summary>
        internal List<string> GetApplyCommands(char axis)
        {
            // Two running indices: the first walks UserParam 1..9 for the homing values, the
            // second walks 52..59 for the block that ends with MaxSpeed.
            int userParamAI = 1;
            int userParamAI2 = AxisSetup.UserParam_52;

            // Factors are rescaled by UUF and AEF and rounded, so DUUFactor 2.5 is written as
            // 25000; floats are sent as their single-precision bit pattern.
            List<string> l = new List<string> {
                F_DLMsg(axis, userParamAI++, this.HFastVel),
                F_DLMsg(axis, userParamAI++, this.HFineVel),
                F_DLMsg(axis, userParamAI++, Helper.DirToUserParams(this.HSearchDir)),
                F_DLMsg(axis, userParamAI++, Helper.DirToUserParams(this.HFinalDir)),
                F_DLMsg(axis, userParamAI++, Helper.DirToUserParams(this.HIndexDir)),
                F_DLMsg(axis, userParamAI++, this.HMaxSrchTSec),
                F_DLMsg(axis, userParamAI++, this.HType),
                F_DLMsg(axis, userParamAI++, this.HPosition),
                F_DLMsg(axis, userParamAI++, this.HMoveAbs),
                F_DLMsg(axis, AxisSetup.UserParam_12, this.HUnits),
                F_DLMsg(axis, AxisSetup.UserParam_16, this.MapType),
                F_DLMsg(axis, AxisSetup.UserParam_21, this.SpcAbsEncUsed.BoolToInt()),
                F_DLMsg(axis, AxisSetup.UserParam_22, (int)Math.Round(this.DUUFactor * AxisSetup.UUF)),
                F_DLMsg(axis, AxisSetup.UserParam_23, (int)Math.Round(this.AuxAbsEncFact * AxisSetup.AEF)),
                F_DLMsg(axis, AxisSetup.UserParam_28, this.ContTravel.BoolToInt()),
                F_DLMsg(axis, userParamAI2++, this.SpcOvrlpAbsPos.BoolToInt()),
                F_DLMsg(axis, userParamAI2++, this.DFormat),
                F_DLMsg(axis, userParamAI2++, this.DDPoint),
                F_DLMsg(axis, userParamAI2++, this.AxisIsActive.BoolToInt()),
                F_DLMsg(axis, userParamAI2++, this.MotorOff.BoolToInt()),
                F_DLMsg(axis, userParamAI2++, this.DUUType),
                F_DLMsg(axis, userParamAI2++, this.SpcAbsFactor.FloatToInt()),
                F_DLMsg(axis, userParamAI2++, this.MaxSpeed.FloatToInt()),
            };
            // Each character is sent as its UTF-16 code through the implicit char-to-int
            // conversion ('A' becomes 65), starting at UserParam 60.
            for (int i = 0; i < this.AxisName.Length; i++)
                l.Add(F_DLMsg(axis, AxisSetup.UserParam_60 + i, this.AxisName[i]));
            // This zero is what stops Populate's name loop on the next read; an empty name writes
            // only this zero, at UserParam 60.
            l.Add(F_DLMsg(axis, AxisSetup.UserParam_60 + this.AxisName.Length, 0)); // Trailing 0
            return l;
        }
        /// <summary>
        /// Builds 50 queries in the order Populate depends on: 5 named parameters, UserParam 1..9,
        /// six scattered slots, then 30 consecutive slots 52..81. UserParam 10 and 11 are not read;
        /// HomingRunner uses 11 to start and stop homing.
        /// </summary>
        internal static List<string> GetQueryCommands(char axis)
        {
            List<string> l = new List<string> {
                string.Format("{0}{1}", axis, "RevPLim"),
                string.Format("{0}{1}", axis, "FwdPLim"),
                string.Format("{0}{1}", axis, "EncType"),
                string.Format("{0}{1}", axis, "MotorType"),
                string.Format("{0}{1}", axis, "MotionMode"),
            };
            // This is because I hate that I have to send 1 command per parameter...
            for (int i = 1; i <= 9; i++)
                l.Add(string.Format("{0}UserParam[{1}]", axis, i));
            l.Add(string.Format("{0}UserParam[{1}]", axis, AxisSetup.UserParam_12));
            l.Add(string.Format("{0}UserParam[{1}]", axis, AxisSetup.UserParam_16));
            l.Add(string.Format("{0}UserParam[{1}]", axis, AxisSetup.UserParam_21));
            l.Add(string.Format("{0}UserParam[{1}]", axis, AxisSetup.UserParam_22));
            l.Add(string.Format("{0}UserParam[{1}]", axis, AxisSetup.UserParam_23));
            l.Add(string.Format("{0}UserParam[{1}]", axis, AxisSetup.UserParam_28));
            // Slots 52..59 hold the fixed block and 60..81 the name, giving 22 character slots.
            for (int i = AxisSetup.UserParam_52; i <= (AxisSetup.UserParam_52 + 29); i++)
                l.Add(string.Format("{0}UserParam[{1}]", axis, i));
            return l;
        }
        /// <summary>
        /// val is an int, so chars passed in from GetApplyCommands arrive as their numeric codes.
        /// </summary>
        private static string F_DLMsg(char axis, int idx, int val)
        {
            return string.Format("{0}UserParam[{1}]={2}", axis, idx, val);
        }
        #region Setup
        public const string HomingStateUP = "UserParam[10]";
        public const string AxisActiveUP = "UserParam[55]";

        /// <summary>Whether the setup parameters of the axis have been modified by the user. Must be set to 666 before writing a new value to any setup parameter.</summary>
        public const string SetupModFlag = "GenData[19]";
        public const string SetupReadFlag = "GenData[20]";
        public const string SetupModVal = "666";
        public const string SetMode = "GenData[21]";
        /// <summary>
        /// Compared with the polled UserMode value in ModeStatus, where 0 shows as Bus and 1 as
        /// LCU.
        /// </summary>
        public const int SetBus = 0;
        public const int SetPanel = 1;
        /// <summary>
        /// Mnemonic polled by ModeStatus to show which source controls the drive.
        /// </summary>
        public static string ControlMode { get { return "UserMode"; } }
        // General UserParams
        public const int UserParam_1 = 1; // Fast Homing Speed (UU/sec)
        public const int UserParam_9 = 9;
        public const int UserParam_12 = 12; // Set Axis Units
        public const int UserParam_16 = 16; // memory map type. If set to 0, Cube-V2 memory map is used. Otherwise 512/256-packets mm is used (the value here is the max packet length).
        public const int UserParam_21 = 21; // use special encoder for axis reference when absolute mode
        public const int UserParam_22 = 22; // max count per unit
        public const int UserParam_23 = 23; // auxiliary factor to convert absolute encoder feedback to user units
        public const int UserParam_28 = 28; // continous rotation (for rotation only)
        public const int UserParam_52 = 52; // save float to UserParams
        public const int UserParam_60 = 60; // save char to UserParams
        // End of General UserParams

        public const int MaxNameLen = 20;
        /// <summary>
        /// Scales applied between the controller's integer storage and the double factors, in both
        /// Populate and GetApplyCommands.
        /// </summary>
        private const int AEF = 1000; // AUX_ABS_ENCODER_MAX_FACTOR
        private const int UUF = 10000; // USER_UNITE_MAX_FACTOR
        #endregion
    }
    /// <summary>
    /// Extension conversions shared by Populate and GetApplyCommands.
    /// </summary>
    static class Helper
    {
        /// <summary>
        /// See BLDC_DEVICE_HEADER_FILE -> DIRECTION_ENUM
        /// </summary>
        public static int DirToUserParams(this int dir)
        {
            // UI code to controller value: 0 (forward) becomes 1 and every other code becomes -1,
            // so an unknown 2 read earlier is written back as reverse.
            switch (dir)
            {
                case 0: return 1;
                default: return -1;
            }
        }
        /// <summary>
        /// See BLDC_DEVICE_HEADER_FILE -> DIRECTION_ENUM
        /// </summary>
        public static int UserParamToDir(this string msgRcvd)
        {
            // Controller value to UI code: 1 gives 0, -1 gives 1 and any other integer gives 2;
            // int.Parse throws on text that is not an integer.
            int i = int.Parse(msgRcvd);
            switch (i)
            {
                case 1: return 0;
                case -1: return 1;
                default: return 2;
            }
        }
        /// <summary>
        /// Narrows the double to float, then reinterprets its four bytes as an int with no numeric
        /// conversion, so 1.0 is sent as 1065353216.
        /// </summary>
        public static int FloatToInt(this double fl)
        {
            return BitConverter.ToInt32(BitConverter.GetBytes((float)fl), 0);
        }
        /// <summary>
        /// Parses the reply as a decimal integer and passes it to NumbersHelper.IntToFloat to
        /// recover the value.
        /// </summary>
        public static double IntStrToFloat(this string str)
        {
            return NumbersHelper.IntToFloat(int.Parse(str));
        }
        /// <summary>
        /// Any text other than exactly "0" counts as true, including "-1", "00" and the empty
        /// string.
        /// </summary>
        public static bool TrueString(this string str)
        {
            return str != "0";
        }
        public static int BoolToInt(this bool booool)
        {
            return booool ? 1 : 0;
        }
    }
}
