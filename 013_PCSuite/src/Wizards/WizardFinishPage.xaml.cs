/*
 * Finishes a setup wizard for one axis. It builds a parameter list, either from the development
 * calculation or from one of four fixed demo sets, writes a summary file, and can then push that
 * list to the connected controller. The download runs as a chain of callbacks. The
 * finish-and-download handler checks the connection and product type and asks _TurnOffActiveMotors
 * to stop motors. Its motors-off event uploads current values as a backup, UploadDone writes the
 * backup file and starts the download, and DownloadDone gathers errors and writes the report.
 * Every output file takes its name and header time from _SummaryCreationTime, which
 * WriteWizardSummary sets, so the summary must be written before the backup or a report.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using MotionLib.Jerk;
using QualaTix;
using PCSuite.Wizards.Config;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace PCSuite.Wizards
{
    public partial class WizardFinishPage : StyledUserControl
    {
        /// <summary>
        /// Backing field for IsConnected; it is read by WriteHeader as well as by the property.
        /// </summary>
        private bool _IsConnected = false;
        /// <summary>
        /// The setter also enables or disables the download button, so a disconnected page cannot
        /// start a download from the UI. WriteHeader reads the flag to choose between the firmware
        /// version and the not-connected text.
        /// </summary>
        public bool IsConnected
        {
            get { return _IsConnected; }
            set
            {
                _IsConnected = value;
                BTN_FinishAndDL.IsEnabled = _IsConnected;
            }
        }

        /// <summary>
        /// Axis letter passed to every parameter parse and used as the prefix of the CalcFilters
        /// command; it starts as "A" before the host assigns it.
        /// </summary>
        private string _Axis = "A";
        /// <summary>
        /// Must be set before any button is used, because names, page controls and the product type
        /// check are all read from it.
        /// </summary>
        public WizardMainVMBase CurrentWizard { get; set; }
        /// <summary>
        /// The label first gets the raw value and then, when the value is not null, the value plus
        /// AxisHelper.AxisPostfix; for "A" the label shows "A " followed by that postfix, and for
        /// null it shows nothing.
        /// </summary>
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                LBL_Axis.Content = _Axis;
                if (_Axis != null) LBL_Axis.Content = _Axis + " " + AxisHelper.AxisPostfix;
            }
        }

        /// <summary>
        /// True from the moment the motors are off until the download ends, fails or is canceled;
        /// IsCanExit uses it to decide whether leaving needs confirmation.
        /// </summary>
        public bool IsInProgress { get; private set; }

        /// <summary>
        /// Holds "?Name=value" commands produced by CalculateParameters; they are written to the
        /// summary and downloaded after the predefined ones so their values win.
        /// </summary>
        private readonly List<string> _CalculatedParameters = new List<string>();
        /// <summary>
        /// Each entry is "sent=received" from a successful upload, so the backup file holds
        /// commands that can restore the values read before the download; it is cleared at the
        /// start of every download run.
        /// </summary>
        private readonly List<string> _BackupParameters = new List<string>();
        /// <summary>
        /// Formatted upload and download errors; they are filled in the sender callbacks and only
        /// shown in the report list once the download has finished.
        /// </summary>
        private readonly List<string> _ULErrorsList = new List<string>();
        private readonly List<string> _DLErrorsList = new List<string>();

        /// <summary>
        /// Stops or keeps the motors and answers through one of two events wired in the
        /// constructor, never through a return value.
        /// </summary>
        private readonly TurnOffActiveMotors _TurnOffActiveMotors = new TurnOffActiveMotors();
        /// <summary>
        /// Upload and download use separate senders so each OnDone can go to its own handler,
        /// UploadDone or DownloadDone.
        /// </summary>
        private readonly BulkSender _ULCommandListSender = new BulkSender(IsCIParam: false);
        private readonly BulkSender _DLCommandListSender = new BulkSender(IsCIParam: false);





        // Parameters overwritten before the calculated ones
        private readonly List<string> _PredefinedParameters = new List<string>()
        {
            "?PeakTime" + "=1000",
            "?AuxEncType" + "=0",
            "?AuxEncSubType" + "=0",
            "?AuxEncFilt" + "=1",
            "?AuxEncDir" + "=0",
            "?PDEncFilt" + "=1",
            "?PDEncDir" + "=0",
            "?" + "UsrUnits" + "=" + 65536,
            "?AuxUsrUnits" + "=" + 65536,
            "?PDUsrUnits" + "=" + 65536,
            "?EmulRat" + "=0",

            "?ModRev" + "=0",
            "?AuxModRev" + "=0",
            "?CurrDir" + "=0",
            "?UserMode" + "=0",
            "?" + "OperationMode" + "=" + "3",
            "?RevPLim" + "=-2000000000",
            "?FwdPLim" + "=2000000000",
            "?StuckTime" + "=400",
            "?MaxPwrTemp" + "=65",
            "?MaxVBusTime" + "=100",

            "?AccFFW[*]=0",
            "?VelFFW[*]=0",
            "?ControlMode" + "=1",
            "?PDFact" + "=1000",
            "?" + "InjectType" + "=" + 0,
            "?" + "InjectPoint" + "=" + 0,
            "?InjectFreq" + "=8000",
            "?PDFactDen" + "=1000",
            "?MasterFact" + "=" + 65536,
            "?VelFiltDef[*]=0",
            "?VelFiltOn[*]=0",
            "?VelFiltOn[1]=1",
            "?PosFiltDef[*]=0",
            "?PosFiltOn[*]=0",
            "?InjectTimeOn=0",
            "?InjectCurrDC=0",
            "?Jerk=0",
            "?BeginDInOn=0",
            "?RptWait=100",
            "?ModShort=0",
            "?PDPosFilt=2",
            "?ShapingOn=0",
            "?ShapingFreq[*]=0",
            "?ShapingDamp[*]=32768",

            "?MasterFilt=3",
            "?AccShapeOn=0",
            "?AccShapeDist[*]=0",
            "?AccShapeFact[*]=0",

            "?RefOffsetSamp=0",
            "?RefOffsetStep=0",
            "?StopOnIndex=0",
            "?AccelFact=1",
            "?LockEn=0",
            "?LockSrc=1",
            "?LockCntr=0",
            "?AuxLockEn=0",
            "?AuxLockSrc=1",
            "?AuxLockCntr=0",
            "?EventOn=0",
            "?PulseWidth=100",
            "?EventType=0",
            "?EventBegPos=0",
            "?EventGap=0",
            "?EventEndPos=0",
            "?ETStart=1",
            "?ETEnd=1",
            "?EventCntr=0",
            "?OneOverTOn=0",
            "?OneOverTAuto=0",
            "?OneOverTFreq=4",
            "?OneOverTGap=2",
            "?AutoExec=0",
            "?DOutPort=0",
            "?DInFilt" + "=0",
            "?" + "AInDB" + "[*]" + "=" + 0,
            "?" + "AInOffset" + "[*]" + "=" + 0,
            "?" + "AInGain" + "[*]" + "=" + 65536,
            "?" + "AInFilt" + "[*]" + "=" + 65536,
            "?AOutPort[*]=0",
            "?AOutShifts[*]=0",
            "?AOutOffset[*]=0",
            "?" + "ScheduleMode" + "=" + 0,
            "?ScheduleTime=31",
            "?ScheduleVel[*]=0",
            "?SchedulePos[*]=0",
            "?InTargetTol=10",
            "?InTargetTime=4",
            "?DualLoopOn=0",
            "?" + "DualLoopFact" + "=" + 65536,
            "?ScheduleTemp[*]=0",
            "?ECAMStart[*]=1",
            "?ECAMStartCyc[*]=1",
            "?ECAMEndCyc[*]=100",
            "?ECAMEnd[*]=100",
            "?ECAMGap[*]=100",
            "?ECAMCycles[*]=1",
            "?ECAMMasterIni[*]=0",
            "?ECAMInterp[*]=0",
            "?ECAMMaster[*]=0",
            "?ECAMTableNum=1",
            "?MapType=0",
            "?MapStartIndex=1",
            "?MapEncoder[*]=1",
            "?MapStartPos[*]=0",
            "?MapLength[*]=10",
            "?MapPosGap[*]=1000",
            "?MapTable[*]=0",
            "?HomingDef[*]=0",
            "?AutoGPosFilt=50",
            "?AutoGMinLen=15",
            "?AutoGMaxLen=30",
            "?AutoGDownSm=4",
            "?AutoGOn=0",
            "?AutoGJratUs=140",
            "?AutoGMinRat=-10",
            "?AutoGMaxRat=1000",
            "?AutoGSavPer=5",
            "?AutoGMode=2",
            "?AutoGQualTh=20",
            "?AutoGNumSet=1",
            "?AutoGMask[*]=1",
            "?AutoGMask[4]=0",
            "?TorqCompFix[*]=0",
            "?TorqCompMode=0",
            "?CurrLimMode=0",
            "?EmulIndexType=0",
            "?EmulFilter=3",
            "?DynBrakeOn=0",
            "?FrictionComp=0",
            "?UPMVelOn=0",
            "?SpeedChgOn=0",
            "?SpeedChgPos=1000",
            "?SpeedChgDir=0",
            "?SpeedChgNew=10000",
            "?CurrCmdSrc=0",
            "?CurrCmdVal[*]=0",
            "?CurrCmdHTime[*]=0",
            "?CurrCmdHTime[1]=-1",
            "?CurrCmdIndex=1",
            "?CurrCmdCntr=0",
            "?BrakeMode=2",
            "?BrakeLockTime=100",
            "?BrakeRelTime=100",
            "?Targets[1]=0",
            "?Targets[3]=0"
        };

        /// <summary>
        /// Names with no values: they are only read back for the backup, never written, so the
        /// backup also covers parameters that the calculated or demo sets change.
        /// </summary>
        private readonly List<string> _EmptyWizardParameters = new List<string>()
        {
            "?MotorType",
            "?ContCL",
            "?PeakCL",
            "?PolePrs",
            "?EncType",
            "?EncSubType",
            "?EncRes",
            "?EncFilt",
            "?EncDir",
            "?ComtMode[1]",
            "?ComtMode[2]",
            "?ComtMode[3]",
            "?ComtMode[4]",
            "?ComtMode[5]",
            "?MaxVel",
            "?MaxAcc",
            "?MaxPosErr",
            "?MaxVelErr",
            "?StuckCurr",
            "?StuckVel",
            "?MinVBus",
            "?MaxPWM",
            "?MaxVBus",
            "?MaxVBusAbs",
            "?RegenOn",
            "?RegenOff",
            "?ProtectMask",
            "?MaxPhaseCurr",
            "?MaxMotorCurr",
            "?PosGain[*]",
            "?VelGain[*]",
            "?VelKi[*]",
            "?CurrGain",
            "?CurrKi",
            "?InjectCurrAmp",
            "?InjectVelAmp",
            "?InjectPosAmp",
            "?VelFiltDef[1]",
            "?VelFiltDef[2]",
            "?VelFiltDef[3]",
            "?VelFiltDef[4]",
            "?VelFiltDef[5]",
            "?Accel",
            "?Decel",
            "?Speed",
            "?EmrgDec",
            "?PDPosFilt",
            "?AmpType",
            "?AAmpFullScale",
            "?LAmpFullScale",
            "?DInMode[*]",
            "?DInLog",
            "?DOutMode[*]",
            "?DOutLog",
            "?DoutType",
            "?AOutMode[*]",
            "?StepInPosCurr",
            "?StepInMotCurr",
            "?StepBits",
            "?AutoGJm",
            "?AutoGVelTh",
            "?AutoGAccTh",
            "?AutoGBW",
            "?AutoGKt",
            "?CurrLimFwd",
            "?CurrLimRev",
            "?PowerSupply",
            "?DynBrakeSpeed",
            "?Rm",
            "?Lm",
            "?RLType",
            "?Targets[2]"
        };


        // ===================== Demo settings
        private readonly List<string> _Demo_Ci_Brush_Parameters = new List<string>()
        {
            "?EncDir=0",
            "?MotorType=2",
            "?ContCL=2000",
            "?PeakCL=6000",
            "?PolePrs=1",
            "?EncType=1",
            "?EncSubType=1",
            "?EncRes=1",
            "?EncFilt=10",
            "?ComtMode[1]=0",
            "?ComtMode[2]=5",
            "?ComtMode[3]=40",
            "?ComtMode[4]=-55653",
            "?ComtMode[5]=0",
            "?MaxVel=20000000",
            "?MaxAcc=20000000",
            "?MaxPosErr=5000",
            "?MaxVelErr=20000000",
            "?StuckCurr=1500",
            "?StuckVel=40000",
            "?MinVBus=18000",
            "?MaxPWM=900",
            "?MaxVBus=28000",
            "?MaxVBusAbs=30000",
            "?RegenOn=36000",
            "?RegenOff=34000",
            "?ProtectMask=12",
            "?MaxPhaseCurr=7000",
            "?MaxMotorCurr=7000",
            "?PosGain[1]=100",
            "?PosGain[2]=0",
            "?PosGain[3]=0",
            "?PosGain[4]=0",
            "?PosGain[5]=0",
            "?VelGain[1]=4000",
            "?VelGain[2]=701",
            "?VelGain[3]=702",
            "?VelGain[4]=703",
            "?VelGain[5]=704",
            "?VelKi[1]=100",
            "?VelKi[2]=80",
            "?VelKi[3]=80",
            "?VelKi[4]=80",
            "?VelKi[5]=80",
            "?CurrGain=54",
            "?CurrKi=1118",
            "?InjectCurrAmp=200",
            "?InjectVelAmp=1000",
            "?InjectPosAmp=50",
            "?VelFiltDef[1]=2",
            "?VelFiltDef[2]=80000",
            "?VelFiltDef[3]=80",
            "?VelFiltDef[4]=0",
            "?VelFiltDef[5]=0",
            "?Accel=2000000",
            "?Decel=2000000",
            "?Speed=200000",
            "?EmrgDec=100000",
            "?PDPosFilt=2",
            "?AmpType=0",
            "?AAmpFullScale=8000",
            "?LAmpFullScale=0",

            "?DInMode[1]=65536",
            "?DInMode[2]=65536",
            "?DInMode[3]=65536",
            "?DInMode[4]=65536",
            "?DInMode[5]=65546",
            "?DInMode[6]=65545",
            "?DInMode[7]=65536",
            "?DInMode[8]=65536",
            "?DInMode[9]=65536",
            "?DInMode[10]=65536",
            "?DInMode[11]=65536",
            "?DInMode[12]=65536",
            "?DInMode[13]=65536",
            "?DInMode[14]=65536",
            "?DInMode[15]=65536",
            "?DInMode[16]=65536",
            "?DInMode[17]=65536",
            "?DInMode[18]=65536",
            "?DInMode[19]=65536",
            "?DInMode[20]=65536",
            "?DInMode[21]=65536",
            "?DInMode[22]=65536",
            "?DInLog=48",

            "?DOutMode[1]=0",
            "?DOutMode[2]=0",
            "?DOutMode[3]=0",
            "?DOutMode[4]=0",
            "?DOutMode[5]=0",
            "?DOutMode[6]=0",
            "?DOutMode[7]=0",
            "?DOutMode[8]=0",
            "?DOutLog=0",
            "?DoutType=0",

            "?AOutMode[1]=0",
            "?AOutMode[2]=0",
            "?AOutMode[3]=0",
            "?AOutMode[4]=0",
            "?StepInPosCurr=50",
            "?StepInMotCurr=50",
            "?StepBits=2",
            "?AutoGJm=3355",
            "?AutoGVelTh=5000",
            "?AutoGAccTh=100000",
            "?AutoGBW=20",
            "?AutoGKt=38233",
            "?CurrLimFwd=4000",
            "?CurrLimRev=4000",
            "?PowerSupply=2",
            "?DynBrakeSpeed=5000",
            "?Rm=1400",
            "?Lm=260",
            "?RLType=1",
            "?Targets[2]=2000",
        };

        /// <summary>
        /// Demo set picked when the controller type index is 0, the amplifier index is 0 and the
        /// motor type index is 6; compared with the brush set it changes the motor type, encoder
        /// resolution, current limits, gains and the roles of inputs 5 and 6.
        /// </summary>
        private readonly List<string> _Demo_Ci_Brushless_Parameters = new List<string>()
        {
            "?EncDir=1",
            "?MotorType=3",
            "?ContCL=1600",
            "?PeakCL=8000",
            "?PolePrs=1",
            "?EncType=1",
            "?EncSubType=1",
            "?EncRes=24000",
            "?EncFilt=10",
            "?ComtMode[1]=0",
            "?ComtMode[2]=3",
            "?ComtMode[3]=60",
            "?ComtMode[4]=-1991",
            "?ComtMode[5]=0",
            "?MaxVel=20000000",
            "?MaxAcc=20000000",
            "?MaxPosErr=5000",
            "?MaxVelErr=20000000",
            "?StuckCurr=3000",
            "?StuckVel=40000",
            "?MinVBus=18000",
            "?MaxPWM=900",
            "?MaxVBus=28000",
            "?MaxVBusAbs=30000",
            "?RegenOn=36000",
            "?RegenOff=34000",
            "?ProtectMask=12",
            "?MaxPhaseCurr=9000",
            "?MaxMotorCurr=9000",
            "?PosGain[1]=40",
            "?PosGain[2]=0",
            "?PosGain[3]=0",
            "?PosGain[4]=40",
            "?PosGain[5]=40",
            "?VelGain[1]=2000",
            "?VelGain[2]=0",
            "?VelGain[3]=0",
            "?VelGain[4]=2000",
            "?VelGain[5]=2000",
            "?VelKi[1]=44",
            "?VelKi[2]=0",
            "?VelKi[3]=0",
            "?VelKi[4]=44",
            "?VelKi[5]=44",
            "?CurrGain=240",
            "?CurrKi=751",
            "?InjectCurrAmp=200",
            "?InjectVelAmp=1000",
            "?InjectPosAmp=50",
            "?VelFiltDef[1]=2",
            "?VelFiltDef[2]=60000",
            "?VelFiltDef[3]=80",
            "?VelFiltDef[4]=0",
            "?VelFiltDef[5]=0",
            "?Accel=1000000",
            "?Decel=1000000",
            "?Speed=100000",
            "?EmrgDec=100000",
            "?PDPosFilt=2",
            "?AmpType=0",
            "?AAmpFullScale=8000",
            "?LAmpFullScale=0",

            "?DInMode[1]=65536",
            "?DInMode[2]=65536",
            "?DInMode[3]=65536",
            "?DInMode[4]=65536",
            "?DInMode[5]=131081",
            "?DInMode[6]=131082",
            "?DInMode[7]=65536",
            "?DInMode[8]=65536",
            "?DInMode[9]=65536",
            "?DInMode[10]=65536",
            "?DInMode[11]=65536",
            "?DInMode[12]=65536",
            "?DInMode[13]=65536",
            "?DInMode[14]=65536",
            "?DInMode[15]=65536",
            "?DInMode[16]=65536",
            "?DInMode[17]=65536",
            "?DInMode[18]=65536",
            "?DInMode[19]=65536",
            "?DInMode[20]=65536",
            "?DInMode[21]=65536",
            "?DInMode[22]=65536",
            "?DInLog=48",

            "?DOutMode[1]=0",
            "?DOutMode[2]=0",
            "?DOutMode[3]=0",
            "?DOutMode[4]=0",
            "?DOutMode[5]=0",
            "?DOutMode[6]=0",
            "?DOutMode[7]=0",
            "?DOutMode[8]=0",
            "?DOutLog=0",
            "?DoutType=0",

            "?AOutMode[1]=0",
            "?AOutMode[2]=0",
            "?AOutMode[3]=0",
            "?AOutMode[4]=0",
            "?StepInPosCurr=50",
            "?StepInMotCurr=50",
            "?StepBits=2",
            "?AutoGJm=3355",
            "?AutoGVelTh=5000",
            "?AutoGAccTh=100000",
            "?AutoGBW=20",
            "?AutoGKt=38233",
            "?CurrLimFwd=4000",
            "?CurrLimRev=4000",
            "?PowerSupply=2",
            "?DynBrakeSpeed=5000",
            "?Rm=6500",
            "?Lm=1500",
            "?RLType=1",
            "?Targets[2]=3000",
        };


        /// <summary>
        /// Demo set picked when the controller type index is 1, the amplifier index is 0 and the
        /// motor type index is 5; it matches the Ci brush set except for StuckVel, the VelGain
        /// values, the DInMode assignments on inputs 1 to 6, and DInLog.
        /// </summary>
        private readonly List<string> _Demo_AG300_Brush_Parameters = new List<string>()
        {
            "?EncDir=0",
            "?MotorType=2",
            "?ContCL=2000",
            "?PeakCL=6000",
            "?PolePrs=1",
            "?EncType=1",
            "?EncSubType=1",
            "?EncRes=1",
            "?EncFilt=10",
            "?ComtMode[1]=0",
            "?ComtMode[2]=5",
            "?ComtMode[3]=40",
            "?ComtMode[4]=-55653",
            "?ComtMode[5]=0",
            "?MaxVel=20000000",
            "?MaxAcc=20000000",
            "?MaxPosErr=5000",
            "?MaxVelErr=20000000",
            "?StuckCurr=1500",
            "?StuckVel=4000",
            "?MinVBus=18000",
            "?MaxPWM=900",
            "?MaxVBus=28000",
            "?MaxVBusAbs=30000",
            "?RegenOn=36000",
            "?RegenOff=34000",
            "?ProtectMask=12",
            "?MaxPhaseCurr=7000",
            "?MaxMotorCurr=7000",
            "?PosGain[1]=100",
            "?PosGain[2]=0",
            "?PosGain[3]=0",
            "?PosGain[4]=0",
            "?PosGain[5]=0",
            "?VelGain[1]=4000",
            "?VelGain[2]=700",
            "?VelGain[3]=700",
            "?VelGain[4]=700",
            "?VelGain[5]=700",
            "?VelKi[1]=100",
            "?VelKi[2]=80",
            "?VelKi[3]=80",
            "?VelKi[4]=80",
            "?VelKi[5]=80",
            "?CurrGain=54",
            "?CurrKi=1118",
            "?InjectCurrAmp=200",
            "?InjectVelAmp=1000",
            "?InjectPosAmp=50",
            "?VelFiltDef[1]=2",
            "?VelFiltDef[2]=80000",
            "?VelFiltDef[3]=80",
            "?VelFiltDef[4]=0",
            "?VelFiltDef[5]=0",
            "?Accel=2000000",
            "?Decel=2000000",
            "?Speed=200000",
            "?EmrgDec=100000",
            "?PDPosFilt=2",
            "?AmpType=0",
            "?AAmpFullScale=8000",
            "?LAmpFullScale=0",

            "?DInMode[1]=65546",
            "?DInMode[2]=65545",
            "?DInMode[3]=131081",
            "?DInMode[4]=131082",
            "?DInMode[5]=65536",
            "?DInMode[6]=65536",
            "?DInMode[7]=65536",
            "?DInMode[8]=65536",
            "?DInMode[9]=65536",
            "?DInMode[10]=65536",
            "?DInMode[11]=65536",
            "?DInMode[12]=65536",
            "?DInMode[13]=65536",
            "?DInMode[14]=65536",
            "?DInMode[15]=65536",
            "?DInMode[16]=65536",
            "?DInMode[17]=65536",
            "?DInMode[18]=65536",
            "?DInMode[19]=65536",
            "?DInMode[20]=65536",
            "?DInMode[21]=65536",
            "?DInMode[22]=65536",
            "?DInLog=15",

            "?DOutMode[1]=0",
            "?DOutMode[2]=0",
            "?DOutMode[3]=0",
            "?DOutMode[4]=0",
            "?DOutMode[5]=0",
            "?DOutMode[6]=0",
            "?DOutMode[7]=0",
            "?DOutMode[8]=0",
            "?DOutLog=0",
            "?DoutType=0",

            "?AOutMode[1]=0",
            "?AOutMode[2]=0",
            "?AOutMode[3]=0",
            "?AOutMode[4]=0",
            "?StepInPosCurr=50",
            "?StepInMotCurr=50",
            "?StepBits=2",
            "?AutoGJm=3355",
            "?AutoGVelTh=5000",
            "?AutoGAccTh=100000",
            "?AutoGBW=20",
            "?AutoGKt=38233",
            "?CurrLimFwd=4000",
            "?CurrLimRev=4000",
            "?PowerSupply=2",
            "?DynBrakeSpeed=5000",
            "?Rm=1400",
            "?Lm=260",
            "?RLType=1",
            "?Targets[2]=2000",
        };

        /// <summary>
        /// Demo set picked when the controller type index is 1, the amplifier index is 0 and the
        /// motor type index is 6; it differs from the Ci brushless set in ComtMode[2], the DInMode
        /// assignments and DInLog.
        /// </summary>
        private readonly List<string> _Demo_AG300_Brushless_Parameters = new List<string>()
        {
            "?EncDir=1",
            "?MotorType=3",
            "?ContCL=1600",
            "?PeakCL=8000",
            "?PolePrs=1",
            "?EncType=1",
            "?EncSubType=1",
            "?EncRes=24000",
            "?EncFilt=10",
            "?ComtMode[1]=0",
            "?ComtMode[2]=5",
            "?ComtMode[3]=60",
            "?ComtMode[4]=-1991",
            "?ComtMode[5]=0",
            "?MaxVel=20000000",
            "?MaxAcc=20000000",
            "?MaxPosErr=5000",
            "?MaxVelErr=20000000",
            "?StuckCurr=3000",
            "?StuckVel=40000",
            "?MinVBus=18000",
            "?MaxPWM=900",
            "?MaxVBus=28000",
            "?MaxVBusAbs=30000",
            "?RegenOn=36000",
            "?RegenOff=34000",
            "?ProtectMask=12",
            "?MaxPhaseCurr=9000",
            "?MaxMotorCurr=9000",
            "?PosGain[1]=40",
            "?PosGain[2]=0",
            "?PosGain[3]=0",
            "?PosGain[4]=40",
            "?PosGain[5]=40",
            "?VelGain[1]=2000",
            "?VelGain[2]=0",
            "?VelGain[3]=0",
            "?VelGain[4]=2000",
            "?VelGain[5]=2000",
            "?VelKi[1]=44",
            "?VelKi[2]=0",
            "?VelKi[3]=0",
            "?VelKi[4]=44",
            "?VelKi[5]=44",
            "?CurrGain=240",
            "?CurrKi=751",
            "?InjectCurrAmp=200",
            "?InjectVelAmp=1000",
            "?InjectPosAmp=50",
            "?VelFiltDef[1]=2",
            "?VelFiltDef[2]=60000",
            "?VelFiltDef[3]=80",
            "?VelFiltDef[4]=0",
            "?VelFiltDef[5]=0",
            "?Accel=1000000",
            "?Decel=1000000",
            "?Speed=100000",
            "?EmrgDec=100000",
            "?PDPosFilt=2",
            "?AmpType=0",
            "?AAmpFullScale=8000",
            "?LAmpFullScale=0",

            "?DInMode[1]=65546",
            "?DInMode[2]=65545",
            "?DInMode[3]=131081",
            "?DInMode[4]=131082",
            "?DInMode[5]=65536",
            "?DInMode[6]=65536",
            "?DInMode[7]=65536",
            "?DInMode[8]=65536",
            "?DInMode[9]=65536",
            "?DInMode[10]=65536",
            "?DInMode[11]=65536",
            "?DInMode[12]=65536",
            "?DInMode[13]=65536",
            "?DInMode[14]=65536",
            "?DInMode[15]=65536",
            "?DInMode[16]=65536",
            "?DInMode[17]=65536",
            "?DInMode[18]=65536",
            "?DInMode[19]=65536",
            "?DInMode[20]=65536",
            "?DInMode[21]=65536",
            "?DInMode[22]=65536",
            "?DInLog=15",

            "?DOutMode[1]=0",
            "?DOutMode[2]=0",
            "?DOutMode[3]=0",
            "?DOutMode[4]=0",
            "?DOutMode[5]=0",
            "?DOutMode[6]=0",
            "?DOutMode[7]=0",
            "?DOutMode[8]=0",
            "?DOutLog=0",
            "?DoutType=0",

            "?AOutMode[1]=0",
            "?AOutMode[2]=0",
            "?AOutMode[3]=0",
            "?AOutMode[4]=0",
            "?StepInPosCurr=50",
            "?StepInMotCurr=50",
            "?StepBits=2",
            "?AutoGJm=3355",
            "?AutoGVelTh=5000",
            "?AutoGAccTh=100000",
            "?AutoGBW=20",
            "?AutoGKt=38233",
            "?CurrLimFwd=4000",
            "?CurrLimRev=4000",
            "?PowerSupply=2",
            "?DynBrakeSpeed=5000",
            "?Rm=6500",
            "?Lm=1500",
            "?RLType=1",
            "?Targets[2]=3000",
        };
        // =====================

        // "============================================\r\n//"
        private const string _Separator1 = "// ============================================\r\n//";
        // "--------------------------------------------\r\n//"
        private const string _Separator2 = "// --------------------------------------------\r\n//";
        // "-------------------"
        private const string _Separator3 = "-------------------";
        /// <summary>
        /// Set once per summary by WriteWizardSummary. The summary, backup and report files all get
        /// this value in their names and header, so one run's files sort together and a rewritten
        /// report replaces the earlier one from the same run.
        /// </summary>
        private DateTime _SummaryCreationTime;

        /// <summary>
        /// The events are wired once here. The download then moves on only through these handlers,
        /// in the order motors-off, upload done, download done.
        /// </summary>
        public WizardFinishPage()
        {
            InitializeComponent();

            // Motors confirmed off starts the backup upload.
            _TurnOffActiveMotors.TaskEndedMotorsOff += ContinueMotorsAreOff;
            // The user kept the motors on, so the run stops before anything is uploaded or
            // written. A download report is still saved to record the decline.
            _TurnOffActiveMotors.TaskEndedMotorsOn += () =>
            {
                SetInProgressControls(false);
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        LBOX_Report.Items.Add(Local.TurnMotorsOffDeclined);
                        SetFinishStatus(Local.ProcessCanceled, Commons.CLR_Orange);
                        WriteWizardReport(isDownloadReport: true);
                    }));
            };

            // Progress values are pushed to the bar on the UI thread; the bar's Maximum is set to
            // the command count before each Send, so the bar fills per command.
            _ULCommandListSender.OnProgress += p => Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() => PROG_DownloadProgress.Value = p));
            // Upload completion goes to UploadDone, which writes the backup and then starts the
            // download sender.
            _ULCommandListSender.OnDone += UploadDone;

            _DLCommandListSender.OnProgress += p => Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() => PROG_DownloadProgress.Value = p));
            // Download completion goes to DownloadDone, which reports errors and ends the
            // in-progress state.
            _DLCommandListSender.OnDone += DownloadDone;

            // Hidden rather than Collapsed here, so the panel keeps its layout space; it shares
            // one grid cell with the finish status label, and SetInProgressControls swaps the two.
            SP_DownloadProgress.Visibility = System.Windows.Visibility.Hidden;
        }
        /// <summary>
        /// Clears the visible report and the status text; the lists used for calculation, backup
        /// and errors are not touched.
        /// </summary>
        public void ClearReportWindow()
        {
            LBOX_Report.Items.Clear();
            LBL_FinishStatus.Content = "";
        }
        /// <summary>
        /// Returns true at once when nothing is running. Otherwise it asks the user, and a true
        /// answer from the dialog cancels both senders, logs the cancel and allows the exit. Any
        /// other answer keeps the page open and the transfer running.
        /// </summary>
        public bool IsCanExit()
        {
            if (!IsInProgress) return true;

            if (ModalDialogHandler.Instance.Show(CurrentWizard.WizardName,
                Local.InProcess_CancelConfirmation,
                EDialogTheme.CustomButtons, Local.Yes, Local.No))
            {
                LBOX_Report.Items.Add(Local.ProcessCanceledByUser);
                Cancel();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Calculates and writes the summary and a finish report without touching controller
        /// parameters, though it still demands a live connection first. A failed summary write is
        /// not checked here, so the finish report is written either way.
        /// </summary>
        private void BTN_Finish_OnClick(object sender, RoutedEventArgs e)
        {
            if(!CheckIfConnected()) return;
            LBOX_Report.Items.Clear();
            if (!CalculateParameters()) return;
            WriteWizardSummary();
            WriteWizardReport(isDownloadReport: false);
            SetFinishStatus(Local.ParametersCalculated, Commons.CLR_GreenDark);
        }
        /// <summary>
        /// The order matters: lists are cleared, parameters calculated, and the summary written so
        /// that _SummaryCreationTime exists. Then the product type is checked, and only then does
        /// the motor step begin. Each early exit before the motor step leaves the page idle,
        /// because IsInProgress is only set once the motors are off.
        /// </summary>
        private void BTN_FinishAndDL_OnClick(object sender, RoutedEventArgs e)
        {
            if (!CheckIfConnected()) return;

            LBOX_Report.Items.Clear();
            _BackupParameters.Clear();
            _ULErrorsList.Clear();
            _DLErrorsList.Clear();

            if (!CalculateParameters()) return;

            // WriteWizardSummary returns false only when the file could not be written and the
            // user chose not to go on; in that case a download report records the failure.
            if (!WriteWizardSummary())
            {
                WriteWizardReport(isDownloadReport: true);
                SetFinishStatus(Local.ProcessFailed, Commons.CLR_RedDark);
                return;
            }

            // The product name comes from the ID reported by the connected controller, and the
            // wizard's ProductType must contain that name; otherwise nothing is sent.
            var reaFromCtr = ProductsContainer.Instance.GetNameByID(CommAPIWrapper.IdentityContainer.ProductType);
            if (!CurrentWizard.ProductType.Contains(reaFromCtr))
            {
                LBOX_Report.Items.Add(Local.WizardControllerTypeMismatch);
                WriteWizardReport(isDownloadReport: true);
                SetFinishStatus(Local.ProcessFailed, Commons.CLR_RedDark);
                return;
            }

            // Returns at once; the rest of the download continues in ContinueMotorsAreOff or in
            // the motors-on handler, depending on which event fires.
            _TurnOffActiveMotors.Start(CurrentWizard.WizardName,
                (List<char>)null,
                "Would you like to turn them off?");
        }
        /// <summary>
        /// Stops both senders and writes the download report with the cancel line, then shows the
        /// orange canceled status.
        /// </summary>
        private void BTN_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            LBOX_Report.Items.Add(Local.ProcessCanceledByUser);
            Cancel();
            SetFinishStatus(Local.ProcessCanceled, Commons.CLR_Orange);
        }
        /// <summary>
        /// Opens the wizard data folder in the shell only when it exists, so a fresh install with
        /// no reports opens nothing.
        /// </summary>
        private void BTN_OpenReportsFolder_OnClick(object sender, RoutedEventArgs e)
        {
            if (Directory.Exists(Configuration_Wizards.WizardsUserDataDir))
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Configuration_Wizards.WizardsUserDataDir) { UseShellExecute = true });
        }

        /// <summary>
        /// Needs two things: a live connection, and, when the connected unit is a Ci master, a
        /// connected port for this page's axis. Each failure shows its own dialog and returns
        /// false.
        /// </summary>
        private bool CheckIfConnected()
        {
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                ModalDialogHandler.Instance.Force(CurrentWizard.WizardName,
                    Local.ControllerDisconnected_CannotCalculateParameters,
                    EDialogTheme.CustomButtons);
                return false;
            }
            // Axis is turned into the axis character the Ci port lookup expects; for a non-master
            // unit this check is skipped.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster && !CiInfoHandler.Instance.IsPortConnected(SyvaZoAxisHelper.ToAxisChar(Axis)))
            {
                ModalDialogHandler.Instance.Force(CurrentWizard.WizardName,
                    Local.Format(Local.RemoteUnitDisconnected_CannotCalculateParameters, Axis),
                    EDialogTheme.CustomButtons);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Shared by the cancel button, IsCanExit, CancelWithError and a failed backup. It stops
        /// both senders whichever one is running, leaves the in-progress state, and writes the
        /// download report synchronously on the UI thread.
        /// </summary>
        private void Cancel()
        {
            _ULCommandListSender.Stop();
            _DLCommandListSender.Stop();
            SetInProgressControls(false);
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                () =>
                {
                    WriteWizardReport(isDownloadReport: true);
                }));
        }
        /// <summary>
        /// Runs when the motors are off. It builds the backup request from the names of all
        /// predefined and wizard parameters, without their values, and starts the upload. The
        /// in-progress state is set first, so the exit check and the cancel button apply from here
        /// on.
        /// </summary>
        private void ContinueMotorsAreOff()
        {
            SetInProgressControls(true);

            // ParseComplexParameter returns a list, so one entry such as "?AccFFW[*]" can yield
            // several commands; all of them are collected for one bulk send.
            var parsr = new ParametersFileReader();
            var ulParams = new List<string>();
            // Prepare upload params
            try
            {
                foreach (var dlParam in _PredefinedParameters)
                {
                    var modified = dlParam;
                    // The Jerk entry is renamed by JerkHandler before use, so the backup reads the
                    // same parameter that the download later writes. The summary and
                    // PrepareParamsForDL apply the same substitution to stay consistent.
                    if (modified.Contains("Jerk"))
                    {
                        modified = modified.Replace("Jerk", JerkHandler.GetSmoothMessage());
                    }
                    // Only the text before the equality sign is kept, so the upload reads the
                    // value instead of writing it; for "?PeakTime=1000" the command becomes
                    // "?PeakTime".
                    var eqIx = MnemonicHelper.IndexOfEquality(modified);
                    ulParams.AddRange(parsr.ParseComplexParameter(
                        modified.Substring(0, eqIx),
                        Axis));
                }
                // Empty params are also Uploaded in case used in ECAM     
                foreach (var dlParam in _EmptyWizardParameters)
                {
                    ulParams.AddRange(parsr.ParseComplexParameter(dlParam, Axis));
                }
            }
            catch (Exception ex)
            {
                // A parse failure stops the run before anything is sent, shows the error and marks
                // the process failed.
                CancelWithError(Local.Format(Local.FailedParsingParametersList, ex.Message));
                return;
            }

            // The active axis line goes into the report list first, so it heads the download
            // report.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(
                    () =>
                    {
                        LBOX_Report.Items.Add(Local.ActiveAxis + Axis);
                        LBL_Status.Content = Local.BackingUpCurrentParameters12;
                        PROG_DownloadProgress.Maximum = ulParams.Count;
                        PROG_DownloadProgress.Value = 0;
                    }));

            // Completion arrives in UploadDone; until then the page stays in progress and can be
            // canceled.
            _ULCommandListSender.Send(ulParams);
        }
        /// <summary>
        /// Failed reads go to the upload error list and successful ones become backup lines. Then
        /// the backup file is written, and the download starts only if WriteWizardBackup allows it.
        /// </summary>
        private void UploadDone(List<SyvaZoEventArgs> results, string error)
        {
            foreach (var r in results)
            {
                if (r.IsError) AddErrorToList(r, _ULErrorsList);
                else _BackupParameters.Add(r.MsgSent + "=" + r.MsgReceived);
            }

            // A false result means the backup file failed and the user declined to continue;
            // Cancel has already reset the page, so nothing is downloaded.
            if (!WriteWizardBackup()) return;

            List<string> dlParams;
            // Prepare download params
            try
            {
                // Built here rather than earlier because the avoid-overwrite and save-to-flash
                // checkboxes are read now, at download time.
                dlParams = PrepareParamsForDL();
            }
            catch (Exception ex)
            {
                CancelWithError(Local.Format(Local.FailedParsingParametersList, ex.Message));
                return;
            }

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(
                () =>
                {
                    LBL_Status.Content = Local.DownloadingParameters_Wizard;
                    PROG_DownloadProgress.Maximum = dlParams.Count;
                    PROG_DownloadProgress.Value = 0;
                }));

            // Completion arrives in DownloadDone.
            _DLCommandListSender.Send(dlParams);
        }
        /// <summary>
        /// Upload and download errors are listed in the report under their own headings, and the
        /// download report file is written. The in-progress state then ends and the status turns
        /// green, or orange when any error was listed.
        /// </summary>
        private void DownloadDone(List<SyvaZoEventArgs> results, string error)
        {
            foreach (var r in results)
            {
                if (r.IsError) AddErrorToList(r, _DLErrorsList);
            }

            // Set inside the dispatched action; Dispatcher.Invoke runs synchronously, so the value
            // is final before the status is chosen below.
            bool hadErrors = false;

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(
                () =>
                {
                    if (_ULErrorsList.Count > 0)
                    {
                        hadErrors = true;
                        LBOX_Report.Items.Add(Local.BackupErrors);
                        foreach (var err in _ULErrorsList) LBOX_Report.Items.Add(err);
                    }
                    if (_DLErrorsList.Count > 0)
                    {
                        hadErrors = true;
                        LBOX_Report.Items.Add(Local.DownloadErrors);
                        foreach (var err in _DLErrorsList) LBOX_Report.Items.Add(err);
                    }
                    // Written after the error lines are added, so the report file includes them.
                    WriteWizardReport(isDownloadReport: true);
                }));

            SetInProgressControls(false);
            if (!hadErrors) SetFinishStatus(Local.ProcessSucceeded, Commons.CLR_GreenDark);
            else SetFinishStatus(Local.ProcessSucceededWithErrors, Commons.CLR_Orange);
        }

        /// <summary>
        /// Wraps the communication layer's formatted error text in the localized error-parameter
        /// line and adds it to the given list.
        /// </summary>
        private void AddErrorToList(SyvaZoEventArgs e, List<string> errList)
        {
            errList.Add(Local.Format(Local.ErrorParameter,
                CommAPIWrapper.GetFormattedErrorText(e)));
        }

        /// <summary>
        /// Refills _CalculatedParameters and returns false only when a dialog has already told the
        /// user why. With Debug checked, the development calculation is run. Otherwise a demo set
        /// is chosen from the controller, amplifier and motor type selections on the first wizard
        /// page.
        /// </summary>
        private bool CalculateParameters()
        {
            _CalculatedParameters.Clear();

            if (CHECKB_Debug.IsChecked.GetValueOrDefault())
            {
                // Use development calculation functions

                var currentCalc = new List<string>();
                // The calculation fills two lists: currentCalc with parameter assignments lacking
                // the leading "?", and calcs with intermediate results that are only shown in the
                // report.
                var calcs = new List<string>();

                try
                {
                    Config.CalculateParameters.Calculate(CurrentWizard, currentCalc, calcs, Axis);

                    // The intermediate results are listed under their own heading, ahead of the
                    // parameter lines.
                    LBOX_Report.Items.Add(Local.DevCalculationsResult + _Separator3);
                    foreach (var r in calcs) LBOX_Report.Items.Add(r);

                    foreach (var p in currentCalc)
                    {
                        LBOX_Report.Items.Add(p);
                        // The "?" prefix is added here so these entries have the same form as the
                        // demo sets and predefined parameters.
                        _CalculatedParameters.Add("?" + p);
                    }

                    return true;
                }
                catch (ArgumentException ex)
                {
                    ModalDialogHandler.Instance.Show(CurrentWizard.WizardName,
                        Local.Format(Local.ErrorCalculatingParameters, ex.Message),
                        EDialogTheme.CustomButtons);

                    // Only ArgumentException is turned into a dialog here.
                    return false;

                }
            }
            else
            {
                // Use demo parameters

                try
                {
                    // The first wizard page must be the system structure page; any other control,
                    // or a selection with no matching demo set, ends up in the catch below as a
                    // not-supported setup.
                    var settings = CurrentWizard.PagesList[0].UiControl as ConfigSystemStructure;
                    if (settings == null) throw new Exception();

                    // Index 0 of the controller type selects the Centralizer branch and index 1
                    // the AG300 branch; any other index throws.
                    if (settings.CBOX_ControllerType.SelectedIndex == 0)
                    {   // Centralizer
                        if (settings.CBOX_AmplifierTypeForCentrali.SelectedIndex == 0)
                        {
                            // Motor type indices 5 and 6 pick the brush and brushless sets; for
                            // example index 6 with controller index 0 copies the Ci brushless
                            // list.
                            switch (settings.CBOX_MotorType_Ci_CiA.SelectedIndex)
                            {
                                case 5: _CalculatedParameters.AddRange(_Demo_Ci_Brush_Parameters); break;
                                case 6: _CalculatedParameters.AddRange(_Demo_Ci_Brushless_Parameters); break;
                                default: throw new Exception();
                            }
                        }
                        else throw new Exception();
                    }
                    else if (settings.CBOX_ControllerType.SelectedIndex == 1)
                    {   // AG300
                        if (settings.CBOX_AmplifierTypeForAG300.SelectedIndex == 0)
                        {
                            switch (settings.CBOX_MotorType_Ag_AgPWM.SelectedIndex)
                            {
                                case 5: _CalculatedParameters.AddRange(_Demo_AG300_Brush_Parameters); break;
                                case 6: _CalculatedParameters.AddRange(_Demo_AG300_Brushless_Parameters); break;
                                default: throw new Exception();
                            }
                        }
                        else throw new Exception();
                    }
                    else throw new Exception();


                }
                catch (Exception)
                {
                    // Every exception from the demo branch, including those thrown on purpose
                    // above, ends in the same not-supported dialog.
                    ModalDialogHandler.Instance.Show(CurrentWizard.WizardName, Local.SystemSetupNotSupported,
                                            EDialogTheme.CustomButtons);

                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Called from UploadDone. It builds the final command list: predefined parameters unless
        /// skipped, then the calculated ones, then the filter recalculation, and optionally a flash
        /// save. A parse exception propagates to the caller, which cancels the run.
        /// </summary>
        private List<string> PrepareParamsForDL()
        {
            var parsr = new ParametersFileReader();
            var dlParams = new List<string>();
            bool isAvoid = false;

            // The checkbox is read through the dispatcher because this runs inside a sender
            // callback.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(() =>
            {
                isAvoid = CHECKB_AvoidOW_AllParams.IsChecked.GetValueOrDefault();
            }));

            // With Avoid overwriting checked, only calculated parameters are written, so settings
            // outside the wizard keep their controller values.
            if (!isAvoid)
            {
                foreach (var ulCommand in _PredefinedParameters)
                {
                    var modified = ulCommand;
                    if (modified.Contains("Jerk"))
                    {
                        modified = modified.Replace("Jerk", JerkHandler.GetSmoothMessage());
                    }
                    dlParams.AddRange(parsr.ParseComplexParameter(modified, Axis));
                }
            }
            // Predefined are added first to be overwritten by calculated parameters
            foreach (var ulCommand in _CalculatedParameters)
            {
                dlParams.AddRange(parsr.ParseComplexParameter(ulCommand, Axis));
            }

            // Added after every parameter write, so the filters are recalculated from the final
            // values.
            dlParams.Add(Axis + "CalcFilters");

            bool saveToFlash = false;
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(
                () =>
                {
                    // Read on the UI thread for the same reason as the avoid-overwrite checkbox.
                    saveToFlash = CHECKB_SaveToFlash.IsChecked.GetValueOrDefault();
                }));
            if (saveToFlash)
            {
                // Added last, so the flash save happens only after all writes and the filter
                // recalculation.
                dlParams.Add(Axis + "Save");
            }

            return dlParams;
        }
        /// <summary>
        /// IsInProgress changes at once, on the calling thread; the controls change on the UI
        /// thread. While in progress, the download button is disabled and the progress panel
        /// replaces the status label in the shared grid cell.
        /// </summary>
        private void SetInProgressControls(bool inProgress)
        {
            IsInProgress = inProgress;
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    BTN_FinishAndDL.IsEnabled = !inProgress;
                    SP_DownloadProgress.Visibility = inProgress ? Visibility.Visible : Visibility.Collapsed;
                    LBL_FinishStatus.Visibility = inProgress ? Visibility.Collapsed : Visibility.Visible;
                }));
        }
        /// <summary>
        /// Can be called from sender callbacks, so the label is updated through the dispatcher.
        /// </summary>
        private void SetFinishStatus(string text, Brush fg)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                () =>
                {
                    LBL_FinishStatus.Content = text;
                    LBL_FinishStatus.Foreground = fg;
                }));
        }

        /// <summary>
        /// Adds the error to the report list, stops everything through Cancel, shows the error in
        /// a dialog and sets the failed status.
        /// </summary>
        private void CancelWithError(string err)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                () =>
                {
                    LBOX_Report.Items.Add(err);
                }));
            Cancel();
            ModalDialogHandler.Instance.Show(CurrentWizard.WizardName, err,
                EDialogTheme.CustomButtons);

            SetFinishStatus(Local.ProcessFailed, Commons.CLR_RedDark);
        }

        /// <summary>
        /// Writes the uploaded values to a backup file named with the summary timestamp. If the
        /// write fails, the user is asked whether to go on. A true answer continues without a
        /// backup; otherwise the run is canceled and false is returned.
        /// </summary>
        private bool WriteWizardBackup()
        {
            string backupFileName = Configuration_Wizards.WizardsUserDataDir + "\\" +
                CommonStrings.ToFileNameDT(_SummaryCreationTime) + "_ConfigWizardBackup.par";
            try
            {
                // StreamWriter with a path replaces an existing file of the same name, so a second
                // backup in the same run overwrites the first.
                using (StreamWriter writer = new StreamWriter(backupFileName))
                {
                    WriteHeader(writer, Local.BackupBeforeDownloading);
                    foreach (var next in _BackupParameters)
                    {
                        writer.WriteLine(next);
                    }
                }
                // The report lines are added through the dispatcher because this runs in the
                // upload callback.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    LBOX_Report.Items.Add(Local.BackupFileCreated);
                    LBOX_Report.Items.Add(backupFileName);
                }));
            }
            catch (Exception ex)
            {
                if (!ModalDialogHandler.Instance.Show(CurrentWizard.WizardName,
                Local.Format(Local.FailedCreatingBackupFile, ex.Message),
                EDialogTheme.CustomButtons, Local.Yes, Local.No))
                {
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        LBOX_Report.Items.Add(Local.FailedCreatingBackupFile);
                    }));
                    Cancel();
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Runs on the UI thread from the button handlers and sets the shared timestamp for the
        /// run. The file lists every page's input data, then the calculated parameters, then the
        /// predefined ones or a skipped note. A write failure is logged and the user is asked to
        /// continue; only a refusal returns false.
        /// </summary>
        private bool WriteWizardSummary()
        {
            LBOX_Report.Items.Add(Local.FinishWizard_Wizard + _Separator3);

            _SummaryCreationTime = DateTime.Now;
            string fileName = Configuration_Wizards.WizardsUserDataDir + "\\" +
                CommonStrings.ToFileNameDT(_SummaryCreationTime) +
                "_ConfigWizardSummary.par";
            try
            {
                using (StreamWriter file = new StreamWriter(fileName))
                {
                    WriteHeader(file, Local.ConfigurationWizardSummary);

                    file.WriteLine(Local.WizardInputData);
                    file.WriteLine(_Separator2);
                    // Only pages whose control implements IWizardPage add their input data, in
                    // page order.
                    foreach (var page in CurrentWizard.PagesList)
                    {
                        if (page.UiControl is IWizardPage settings)
                        {
                            settings.WriteReport(file);
                        }
                    }

                    file.WriteLine(Local.WizardParameters);
                    file.WriteLine(_Separator1);

                    // Calculated parameters
                    file.WriteLine(Local.CalculatedParameters);
                    file.WriteLine(_Separator2);
                    foreach (var param in _CalculatedParameters)
                    {
                        file.WriteLine(param);
                    }

                    // Initialization parameters
                    file.WriteLine(Local.InitializedParameters);
                    file.WriteLine(_Separator2);
                    // Mirrors the download choice: when overwriting is avoided, the predefined
                    // list is replaced by a skipped note, since it will not be sent.
                    if (!CHECKB_AvoidOW_AllParams.IsChecked.GetValueOrDefault())
                    {
                        foreach (var param in _PredefinedParameters)
                        {
                            var modified = param;
                            if (modified.Contains("Jerk"))
                            {
                                // Same Jerk substitution as the upload and download lists, so the
                                // summary shows the names actually sent.
                                modified = modified.Replace("Jerk", JerkHandler.GetSmoothMessage());
                            }
                            file.WriteLine(modified);
                        }
                    }
                    else
                    {
                        file.WriteLine(Local.SkippedByUser);
                    }
                }
                LBOX_Report.Items.Add(Local.WizardInputDataAnalyzed);
                LBOX_Report.Items.Add(Local.SummaryFileCreated);
                LBOX_Report.Items.Add(fileName);
                return true;
            }
            catch (Exception ex)
            {
                LBOX_Report.Items.Add(Local.Format(Local.FailedWritingReportFile, ex.Message));
                if (!ModalDialogHandler.Instance.Show(CurrentWizard.WizardName,
                    Local.Format(Local.FailedWritingWizardSummary, ex.Message),
                    EDialogTheme.CustomButtons, Local.Yes, Local.No))
                {
                    return false;
                }
            }

            // Reached when writing failed but the user chose to continue, so the caller goes on
            // without a summary file.
            return true;
        }

        /// <summary>
        /// Saves every line of the report list to a text file named with the run timestamp. The
        /// file name differs for a download report and a finish report.
        /// </summary>
        private void WriteWizardReport(bool isDownloadReport)
        {
            string fileNameEnd = isDownloadReport ? "_ConfigWizardDownloadReport" : "_ConfigWizardFinishReport";
            // Because the name uses _SummaryCreationTime, the download report of one run is
            // overwritten each time it is rewritten, for example on cancel and then again on
            // completion.
            string fileName = Configuration_Wizards.WizardsUserDataDir + "\\" +
                CommonStrings.ToFileNameDT(_SummaryCreationTime) + fileNameEnd + ".txt";
            try
            {
                using (StreamWriter file = new StreamWriter(fileName))
                {
                    // These lines are added before the items are copied, so the file also lists
                    // its own location.
                    LBOX_Report.Items.Add(Local.ReportFileCreatedAt);
                    LBOX_Report.Items.Add(fileName);
                    WriteHeader(file, Local.ConfigurationWizardReport);
                    foreach (string next in LBOX_Report.Items)
                    {
                        file.WriteLine(next);
                    }
                }
            }
            catch (Exception ex)
            {
                // A write failure only adds a line to the visible list; the run goes on and no
                // dialog is shown.
                LBOX_Report.Items.Add(Local.Format(Local.FailedWritingReportFile, ex.Message));
            }
        }

        /// <summary>
        /// Every file gets the same header: a comment line with the title, a separator, the
        /// creation time of the run, the PCSuite version, and the firmware version or the
        /// not-connected text.
        /// </summary>
        private void WriteHeader(StreamWriter writer, string header)
        {
            writer.WriteLine("//\r\n// " + header + ":");
            writer.WriteLine(_Separator1);

            writer.WriteLine(Local.Format(Local.CreationTime, CommonStrings.ToDisplayDT(_SummaryCreationTime)));
            writer.WriteLine(Local.Format(Local.PCSuiteVersion_Wizard, AssemblyVersionContainer.Version));
            writer.Write(Local.FirmwareVersion_Wizard);
            // The firmware version is read only while the page is marked connected; the line ends
            // with an empty comment line that separates the header from the body.
            writer.Write((IsConnected ? CommAPIWrapper.Versions.FirmwareVersionStr : Local.NotConnected) + "\r\n//\r\n");
        }
    }
}
