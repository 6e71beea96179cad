/*
 * Holds one axis's setup as typed properties, fills them from a list of controller query replies
 * and turns them back into controller write commands. GetQueryCommands builds the query list,
 * Populate reads the replies strictly by position in that same order, and GetApplyCommands writes
 * the values back to the same UserParam slots, so the three must change together. Several values
 * are kept on the controller in scaled or encoded integer form and are converted on the way in and
 * out. The remaining members derive display strings, units and position conversions from the
 * loaded values.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Text;
using static PCSuiteCommons.NumbersHelper;

namespace RenleBex
{
    //=================================
    class AxisSetup
    {
        public const string HomingStateUP = "UserParam[10]";
        /// <summary>
        /// Slot 55 is also where Populate reads and GetApplyCommands writes AxisIsActive.
        /// </summary>
        public const string AxisActiveUP = "UserParam[55]";

        public const string SetupModFlag = "GenData[19]";
        public const string SetupReadFlag = "GenData[20]";
        public const string SetupModVal = "666";
        public const string SetMode = "GenData[21]";
        /// <summary>
        /// SetBus and SetPanel are compared with the polled UserMode value in ModeStatus, where 0
        /// is labelled Bus and 1 is labelled LCU.
        /// </summary>
        public const int SetBus = 0;
        public const int SetPanel = 1;

        /// <summary>
        /// Mnemonic that ModeStatus polls to show the current control mode.
        /// </summary>
        public static string ControlMode => "UserMode";

        public int RevPLim { get; set; }
        public int FwdPLim { get; set; }
        public int EncType { get; set; }
        public int MotorType { get; set; }
        public int MotionMode { get; set; }
        public int HFastVel { get; set; }
        public int HFineVel { get; set; }
        public int HSearchDir { get; set; }
        public int HFinalDir { get; set; }
        public int HIndexDir { get; set; }
        public int HMaxSrchTSec { get; set; }
        public int HType { get; set; }
        public int HPosition { get; set; }
        public int HMoveAbs { get; set; }
        public int HUnits { get; set; }

        public int MapType { get; set; }
        public bool SpcAbsEncUsed { get; set; }
        /// <summary>
        /// Display units per count; the controller keeps it as an integer times UUF (10000), so a
        /// stored 1000000 loads as 100.
        /// </summary>
        public double DUUFactor { get; set; }
        public double AuxAbsEncFact { get; set; }
        public bool SpcOvrlpAbsPos { get; set; }
        public int DFormat { get; set; }
        public int DDPoint { get; set; }
        public bool AxisIsActive { get; set; }
        public bool MotorOff { get; set; }
        public int DUUType { get; set; }
        public double SpcAbsFactor { get; set; }
        public double MaxSpeed { get; set; }

        /// <summary>
        /// GetApplyCommands writes one character per slot from UserParam 60 and then a closing 0,
        /// and the query reads slots up to 81; a 20-character name puts the 0 in slot 80.
        /// </summary>
        public const int MaxNameLen = 20;
        public string AxisName { get; set; }

        public const int UserParam_1 = 1;
        public const int UserParam_9 = 9;
        public const int UserParam_12 = 12;
        public const int UserParam_16 = 16;
        public const int UserParam_21 = 21;
        public const int UserParam_22 = 22;
        public const int UserParam_23 = 23;
        public const int UserParam_52 = 52;
        public const int UserParam_60 = 60;
        /// <summary>
        /// Scale factors between the integer UserParam values and the double properties: AEF for
        /// AuxAbsEncFact and UUF for DUUFactor.
        /// </summary>
        const int AEF = 1000;
        const int UUF = 10000;

        /// <summary>
        /// Set only by Populate, from the text of the first query sent.
        /// </summary>
        public int AxisIdx { get; private set; }

        public string DisplayName => !String.IsNullOrEmpty(AxisName) ? AxisName : "!No Name!";
        //............................................................................
        public string DFormatStr => "F" + (DDPoint + 1).ToString();

        /// <summary>
        /// Maps the unit code to its abbreviation; codes outside 0 to 5 give "??".
        /// </summary>
        public string DUUTypeStr { get { switch (DUUType)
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

        public double DefaultSpeed => MaxSpeed / 2;

        /// <summary>
        /// DUUType 2, for example, gives "mm/s".
        /// </summary>
        public string SpeedUnitsStr => DUUTypeStr + @"/s";

        /// <summary>
        /// HUnits 0 means raw counts; any other value uses the display unit.
        /// </summary>
        public string HUnitsStr => HUnits == 0 ? @"counts" : DUUTypeStr;

        /// <summary>
        /// Direction code 0 is forward; UserParamToDir yields 0 for a stored 1, 1 for a stored -1
        /// and 2 for anything else.
        /// </summary>
        public bool HSearchDirFwd => HSearchDir == 0;

        public bool HFinalDirFwd => HFinalDir == 0;

        public bool HIndexDirFwd => HIndexDir == 0;

        public bool IsAbsEncoder => CommonStrings.IsAbsEnc(EncType);

        public bool NeedCommutation => CommonStrings.IsBrushlessMotor(MotorType);

        public bool IsGearing => MotionMode == 5 || MotionMode == 6;


        /// <summary>
        /// Formats with DFormatStr, so the number of decimals follows DDPoint.
        /// </summary>
        internal string PosToDisplayPosStr(int pos) => PosToDisplayPos(pos).ToString(DFormatStr);

        /// <summary>
        /// Divides raw counts by DUUFactor, then wraps per DFormat: 0 keeps the result in (-360,
        /// 360) with the sign of the input, and 1 keeps it in [-180, 180). Other formats are
        /// returned unwrapped. With DUUFactor 100, pos 40000 gives 400, which shows as 40 under
        /// format 0.
        /// </summary>
        internal double PosToDisplayPos(int pos)
        {
            double dPos = pos / DUUFactor;
            switch (DFormat)
            {
                case 0:
                    dPos %= 360.0;
                    break;
                case 1:
                    // -190 becomes 170.
                    dPos -= 360.0 * Math.Floor((dPos + 180.0) / 360.0);
                    break;
            }
            return dPos;
        }

        /// <summary>
        /// Scales back to counts with rounding but does not undo the wrap, so 40 with DUUFactor 100
        /// gives 4000, not the 40000 that showed as 40.
        /// </summary>
        internal int DisplayPosToPos(double dPos) => (int) Math.Round(dPos * DUUFactor);
        //............................................................................
        internal void Populate(List<SyvaZoEventArgs> results)
        {
           // The first sent query begins with the axis letter, as GetQueryCommands builds it, and
           // that text is turned into the axis index.
           AxisIdx = ToAxisIdx( results[0].MsgSent );

           // Replies are consumed in GetQueryCommands order: 0 to 4 are the five named mnemonics,
           // 5 to 13 are UserParam 1 to 9, 14 to 18 are UserParams 12, 16, 21, 22 and 23, 19 to 26
           // are UserParam 52 to 59, and the rest are UserParam 60 to 81 for the name. A parse
           // failure throws and leaves the earlier properties already overwritten.
           int i = 0;

           RevPLim =              int.Parse( results[i++].MsgReceived );
           FwdPLim =              int.Parse( results[i++].MsgReceived );
           EncType =              int.Parse( results[i++].MsgReceived );
           MotorType =            int.Parse( results[i++].MsgReceived );
           MotionMode =           int.Parse( results[i++].MsgReceived );
               
           HFastVel =             int.Parse( results[i++].MsgReceived );
           HFineVel =             int.Parse( results[i++].MsgReceived );
                
           // The controller keeps directions as 1 or -1; see UserParamToDir.
           HSearchDir =           results[i++].MsgReceived.UserParamToDir();
           HFinalDir =            results[i++].MsgReceived.UserParamToDir();
           HIndexDir =            results[i++].MsgReceived.UserParamToDir();
               
           HMaxSrchTSec =         int.Parse( results[i++].MsgReceived );
           HType =                int.Parse( results[i++].MsgReceived );
           HPosition =            int.Parse( results[i++].MsgReceived );
           HMoveAbs =             int.Parse( results[i++].MsgReceived );
           HUnits =               int.Parse( results[i++].MsgReceived );
           MapType =              int.Parse( results[i++].MsgReceived );
           SpcAbsEncUsed =        results[i++].MsgReceived.TrueString();
           // Kept on the controller as the factor times UUF.
           DUUFactor =            double.Parse( results[i++].MsgReceived ) / UUF;
                
           AuxAbsEncFact =        double.Parse( results[i++].MsgReceived ) / AEF;

           SpcOvrlpAbsPos =       results[i++].MsgReceived.TrueString();
           DFormat =              int.Parse( results[i++].MsgReceived );
           DDPoint =              int.Parse( results[i++].MsgReceived );
           AxisIsActive =         results[i++].MsgReceived.TrueString();
           MotorOff =             results[i++].MsgReceived.TrueString();
           DUUType =              int.Parse( results[i++].MsgReceived );
           // These two are read through IntStrToFloat; GetApplyCommands writes them back with
           // FloatToInt.
           SpcAbsFactor =         results[i++].MsgReceived.IntStrToFloat();
           MaxSpeed =             results[i++].MsgReceived.IntStrToFloat();
        
           // Each remaining reply is one character code and the first "0" ends the name, so an
           // all-zero tail gives an empty name and DisplayName falls back to its placeholder.
           StringBuilder sb = new StringBuilder();
           for( ; i < results.Count; i++)
           {
              var str = results[i].MsgReceived;
              if(!str.TrueString()) break;
              sb.Append( (char)int.Parse(str) );
           }

           AxisName = sb.ToString();
        }
        //............................................................................
        internal List<string> GetApplyCommands(char axis)
        {
            // i walks UserParam 1 to 9 and j walks 52 to 59, matching the slots Populate reads;
            // slots 12, 16 and 21 to 23 are written by number.
            int i = UserParam_1;
            int j = UserParam_52;

            var msgs = new List<string>
            {
               F_DLMsg(axis, i++, HFastVel),
               F_DLMsg(axis, i++, HFineVel),
               F_DLMsg(axis, i++, HSearchDir.DirToUserParams() ),
               F_DLMsg(axis, i++, HFinalDir.DirToUserParams() ),
               F_DLMsg(axis, i++, HIndexDir.DirToUserParams() ),
               F_DLMsg(axis, i++, HMaxSrchTSec ),
               F_DLMsg(axis, i++, HType ),
               F_DLMsg(axis, i++, HPosition ),
               F_DLMsg(axis, i++, HMoveAbs ),
               F_DLMsg(axis, UserParam_12, HUnits ),
               F_DLMsg(axis, UserParam_16, MapType ),
               F_DLMsg(axis, UserParam_21, SpcAbsEncUsed.BoolToInt() ),

               F_DLMsg(axis, UserParam_22, (int) Math.Round(DUUFactor * UUF) ),
               F_DLMsg(axis, UserParam_23, (int) Math.Round(AuxAbsEncFact * AEF) ),

               F_DLMsg(axis, j++, SpcOvrlpAbsPos.BoolToInt() ),
               F_DLMsg(axis, j++, DFormat ),
               F_DLMsg(axis, j++, DDPoint ),
               F_DLMsg(axis, j++, AxisIsActive.BoolToInt() ),
               F_DLMsg(axis, j++, MotorOff.BoolToInt() ),
               F_DLMsg(axis, j++, DUUType ),
               F_DLMsg(axis, j++, SpcAbsFactor.FloatToInt() ),
               F_DLMsg(axis, j++, MaxSpeed.FloatToInt() )
            };

            // AxisName must not be null here; each char is written as its integer code, for
            // example 'A' as 65, and a 0 then closes the name.
            for(int k=0; k != AxisName.Length; k++)
            {
               msgs.Add( F_DLMsg(axis, UserParam_60 + k, AxisName[k]) );
            }
            msgs.Add( F_DLMsg(axis, UserParam_60 + AxisName.Length, 0) );

            return msgs;
        }
        
       /// <summary>
       /// The returned order is the contract Populate depends on: 49 queries in all.
       /// </summary>
       internal static List<string> GetQueryCommands(char axis)
        {
            var result = new List<string>
            {
               axis +  "RevPLim",
               axis +  "FwdPLim",
               axis +  "EncType",
               axis +  "MotorType",
               axis +  "MotionMode"
            };
            
            for(int i = 1; i <= UserParam_9; i++)
            { 
               result.Add($"{axis}UserParam[{i}]");
            }

            result.Add( $"{axis}UserParam[{UserParam_12}]" );
            result.Add( $"{axis}UserParam[{UserParam_16}]" );
            result.Add( $"{axis}UserParam[{UserParam_21}]" );
            result.Add( $"{axis}UserParam[{UserParam_22}]" );
            result.Add( $"{axis}UserParam[{UserParam_23}]" );
            
            // Covers slots 52 to 59 plus the name slots 60 to 81.
            for(int i = UserParam_52; i <= 81; i++)
            {
               result.Add( $"{axis}UserParam[{i}]" );
            }
            return result;
        }
        //............................................................................
        static string F_DLMsg(char axis, int idx, int val) => $@"{axis}UserParam[{idx}]={val}";
    }
}
