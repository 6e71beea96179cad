/*
 * Drives the last page of a configuration wizard: it turns the wizard's choices into controller
 * parameter commands, writes summary, backup and report files, and can download the result to the
 * connected controller. The plain Finish button only calculates, then writes the summary and a
 * finish report. Finish-and-download runs a chain of callbacks: turning motors off leads to
 * ContinueMotorsAreOff, which uploads current values through one BulkSender; UploadDone writes the
 * backup and starts the download through the second sender; DownloadDone lists errors and sets the
 * final status. The report list box, the error and backup lists, and _SummaryCreationTime are
 * shared across these steps, so WriteWizardSummary must run first to give every file of a run one
 * timestamp.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using MotionLib;
using PCSuiteCommons;
using PCSuiteControls;
using PCSuite.Wizards.Config;
using StatusesLib;

namespace PCSuite.Wizards
{
    public partial class WizardFinishPage : UserControl
    {
        /// <summary>
        /// Backing field for IsConnected; WriteHeader also reads it to decide whether the firmware
        /// version is written, separately from CommAPIWrapper's own connection check.
        /// </summary>
        private bool _IsConnected;
        /// <summary>
        /// Axis letter prefixed to every command; its first character doubles as the remote port
        /// number checked in CheckIfConnected.
        /// </summary>
        private string _Axis = "A";
        /// <summary>
        /// Commands chosen by CalculateParameters, in the same ?Name=value form as the predefined
        /// list; cleared at the start of every calculation and expanded per axis in
        /// PrepareParamsForDL.
        /// </summary>
        private readonly List<string> _CalculatedParameters = new List<string>();
        /// <summary>
        /// Name=value lines built in UploadDone from each successful upload reply; they make up the
        /// body of the backup file.
        /// </summary>
        private readonly List<string> _BackupParameters = new List<string>();
        /// <summary>
        /// Formatted upload and download failures; the Done handlers collect them, and they reach
        /// the report list only at the end of DownloadDone.
        /// </summary>
        private readonly List<string> _ULErrorsList = new List<string>();
        private readonly List<string> _DLErrorsList = new List<string>();
        /// <summary>
        /// Handles running motors before a download; its two end events either continue the chain
        /// or abort it.
        /// </summary>
        private readonly TurnOffActiveMotors _TurnOffActiveMotors = new TurnOffActiveMotors();
        /// <summary>
        /// Separate senders for the upload (backup) pass and the download pass, so each one's
        /// OnDone goes to its own handler.
        /// </summary>
        private readonly BulkSender _ULCommandListSender = new BulkSender(false);
        private readonly BulkSender _DLCommandListSender = new BulkSender(false);
        /// <summary>
        /// Header separators: the first two embed a line break, so each WriteLine also emits an
        /// empty // line; the third underlines headings in the report list.
        /// </summary>
        private const string _Separator1 = "// ============================================\r\n//";
        private const string _Separator2 = "// --------------------------------------------\r\n//";
        private const string _Separator3 = "-------------------";
        /// <summary>
        /// Timestamp shared by all files of a run: set only in WriteWizardSummary and used as every
        /// file name prefix and as the header's creation time; before any summary it holds
        /// default(DateTime).
        /// </summary>
        private DateTime _SummaryCreationTime;

        /// <summary>
        /// Wizard whose pages, name and product type this page reads; every button path
        /// dereferences it, so it must be set before use.
        /// </summary>
        public WizardMainVMBase CurrentWizard { get; set; }

        public bool IsConnected
        {
            get { return _IsConnected; }
            set
            {
                _IsConnected = value;
                // The download button follows the connection flag; SetInProgressControls also
                // toggles it during a run.
                BTN_FinishAndDL.IsEnabled = _IsConnected;
            }
        }

        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                LBL_Axis.Content = _Axis;
                // The label first gets the bare value, then, when it is non-null, the value
                // followed by a space and AxisHelper.AxisPostfix.
                if (_Axis != null)
                {
                    LBL_Axis.Content = _Axis + " " + AxisHelper.AxisPostfix;
                }
            }
        }

        /// <summary>
        /// True from SetInProgressControls(true) in ContinueMotorsAreOff until the transfer ends or
        /// is cancelled; IsCanExit uses it to decide whether leaving needs confirmation.
        /// </summary>
        public bool IsInProgress { get; private set; }

        /// <summary>
        /// Fixed initial values sent on every download unless the avoid-overwrite box is ticked.
        /// Each entry is ?Name=value, and ParseComplexParameter expands it for the current axis,
        /// possibly into several commands. Order is kept into the download list, so VelFiltOn[1]
        /// comes after VelFiltOn[*]. Wherever this list is used, the Jerk entry has its name
        /// swapped for JerkHandler.GetSmoothMessage(). The upload cuts each entry at '=', so every
        /// entry needs one.
        /// </summary>
        private readonly List<string> _PredefinedParameters = new List<string>()
        {
            "?PeakTime=1000", "?AuxEncType=0", "?AuxEncSubType=0", "?AuxEncFilt=1", "?AuxEncDir=0",
            "?PDEncFilt=1", "?PDEncDir=0", string.Format("?UsrUnits={0}", 1 << 16),
            string.Format("?AuxUsrUnits={0}", 1 << 16), string.Format("?PDUsrUnits={0}", 1 << 16), "?EmulRat=0",
            "?ModRev=0", "?AuxModRev=0", "?CurrDir=0"
            , "?UserMode=0", "?OperationMode=3", "?RevPLim=-2000000000", "?FwdPLim=2000000000", "?StuckTime=400",
            "?MaxPwrTemp=65", "?MaxVBusTime=100", "?AccFFW[*]=0", "?VelFFW[*]=0", "?ControlMode=1"
            , "?PDFact=1000", "?InjectType=0", "?InjectPoint=0", "?InjectFreq=8000", "?PDFactDen=1000",
            string.Format("?MasterFact={0}", 1 << 16), "?VelFiltDef[*]=0", "?VelFiltOn[*]=0", "?VelFiltOn[1]=1",
            "?PosFiltDef[*]=0"
            , "?PosFiltOn[*]=0", "?InjectTimeOn=0", "?InjectCurrDC=0", "?Jerk=0", "?BeginDInOn=0", "?RptWait=100",
            "?ModShort=0", "?PDPosFilt=2", "?ShapingOn=0", "?ShapingFreq[*]=0"
            , "?ShapingDamp[*]=32768", "?MasterFilt=3", "?AccShapeOn=0", "?AccShapeDist[*]=0", "?AccShapeFact[*]=0",
            "?RefOffsetSamp=0", "?RefOffsetStep=0", "?StopOnIndex=0", "?AccelFact=1", "?LockEn=0"
            , "?LockSrc=1", "?LockCntr=0", "?AuxLockEn=0", "?AuxLockSrc=1", "?AuxLockCntr=0", "?EventOn=0",
            "?PulseWidth=100", "?EventType=0", "?EventBegPos=0", "?EventGap=0"
            , "?EventEndPos=0", "?ETStart=1", "?ETEnd=1", "?EventCntr=0", "?OneOverTOn=0", "?OneOverTAuto=0",
            "?OneOverTFreq=4", "?OneOverTGap=2", "?AutoExec=0", "?DOutPort=0"
            , "?DInFilt=0", "?AInDB[*]=0", "?AInOffset[*]=0", string.Format("?AInGain[*]={0}", 1 << 16),
            string.Format("?AInFilt[*]={0}", 1 << 16), "?AOutPort[*]=0"
            , "?AOutShifts[*]=0", "?AOutOffset[*]=0", "?ScheduleMode=0", "?ScheduleTime=31", "?ScheduleVel[*]=0",
            "?SchedulePos[*]=0", "?InTargetTol=10", "?InTargetTime=4"
            , "?DualLoopOn=0", string.Format("?DualLoopFact={0}", 1 << 16), "?ScheduleTemp[*]=0", "?ECAMStart[*]=1",
            "?ECAMStartCyc[*]=1", "?ECAMEndCyc[*]=100", "?ECAMEnd[*]=100", "?ECAMGap[*]=100"
            , "?ECAMCycles[*]=1", "?ECAMMasterIni[*]=0", "?ECAMInterp[*]=0", "?ECAMMaster[*]=0", "?ECAMTableNum=1",
            "?MapType=0", "?MapStartIndex=1", "?MapEncoder[*]=1", "?MapStartPos[*]=0"
            , "?MapLength[*]=10", "?MapPosGap[*]=1000", "?MapTable[*]=0", "?HomingDef[*]=0", "?AutoGPosFilt=50",
            "?AutoGMinLen=15", "?AutoGMaxLen=30", "?AutoGDownSm=4", "?AutoGOn=0"
            , "?AutoGJratUs=140", "?AutoGMinRat=-10", "?AutoGMaxRat=1000", "?AutoGSavPer=5", "?AutoGMode=2",
            "?AutoGQualTh=20", "?AutoGNumSet=1", "?AutoGMask[*]=1", "?AutoGMask[4]=0"
            , "?TorqCompFix[*]=0", "?TorqCompMode=0", "?CurrLimMode=0", "?EmulIndexType=0", "?EmulFilter=3",
            "?DynBrakeOn=0", "?FrictionComp=0", "?UPMVelOn=0"
            , "?SpeedChgOn=0", "?SpeedChgPos=1000", "?SpeedChgDir=0", "?SpeedChgNew=10000", "?CurrCmdSrc=0",
            "?CurrCmdVal[*]=0", "?CurrCmdHTime[*]=0", "?CurrCmdHTime[1]=-1"
            , "?CurrCmdIndex=1", "?CurrCmdCntr=0", "?BrakeMode=2", "?BrakeLockTime=100", "?BrakeRelTime=100",
            "?Targets[1]=0", "?Targets[3]=0"
        };

        // Parameters listed without value, so that their current values are uploaded for the backup
        private readonly List<string> _EmptyWizardParameters = new List<string>()
        {
            "?MotorType", "?ContCL", "?PeakCL", "?PolePrs", "?EncType", "?EncSubType", "?EncRes", "?EncFilt",
            "?ComtMode[1]", "?ComtMode[2]", "?ComtMode[3]", "?ComtMode[4]", "?ComtMode[5]", "?MaxVel", "?MaxAcc",
            "?MaxPosErr", "?MaxVelErr", "?StuckCurr", "?StuckVel", "?MinVBus", "?MaxPWM", "?MaxVBus"
            , "?MaxVBusAbs", "?RegenOn", "?RegenOff", "?ProtectMask", "?MaxPhaseCurr", "?MaxMotorCurr",
            "?PosGain[*]", "?VelGain[*]", "?VelKi[*]", "?CurrGain", "?CurrKi", "?InjectCurrAmp",
            "?InjectVelAmp", "?InjectPosAmp", "?VelFiltDef[1]", "?VelFiltDef[2]", "?VelFiltDef[3]",
            "?VelFiltDef[4]", "?VelFiltDef[5]", "?Accel", "?Decel", "?Speed", "?EmrgDec", "?PDPosFilt",
            "?AmpType", "?AAmpFullScale", "?LAmpFullScale", "?DInMode[*]", "?DInLog",
            "?DOutMode[*]", "?DOutLog", "?AoutMode[*]", "?StepInPosCurr", "?StepInMotCurr",
            "?StepBits", "?AutoGJm", "?AutoGVelTh", "?AutoGAccTh", "?AutoGBW", "?AutoGKt", "?CurrLimFwd",
            "?CurrLimRev", "?PowerSupply", "?DynBrakeSpeed", "?Rm", "?Lm", "?RLType", "?Targets[2]"
        };

        // ReSharper disable StringLiteralTypo
        private readonly List<string> _Demo_Ci_Brush_Parameters = new List<string>
        {
            "?EncDir=0", "?MotorType=2", "?ContCL=2000", "?PeakCL=6000", "?PolePrs=1", "?EncType=1",
            "?EncSubType=1", "?EncRes=1", "?EncFilt=10", "?ComtMode[1]=0", "?ComtMode[2]=5", "?ComtMode[3]=40",
            "?ComtMode[4]=-55653", "?ComtMode[5]=0", "?MaxVel=20000000", "?MaxAcc=20000000",
            "?MaxPosErr=5000", "?MaxVelErr=20000000", "?StuckCurr=1500", "?StuckVel=40000", "?MinVBus=18000",
            "?MaxPWM=900", "?MaxVBus=28000", "?MaxVBusAbs=30000", "?RegenOn=36000", "?RegenOff=34000",
            "?ProtectMask=12", "?MaxPhaseCurr=7000", "?MaxMotorCurr=7000", "?PosGain[1]=100", "?PosGain[2]=0",
            "?PosGain[3]=0", "?PosGain[4]=0", "?PosGain[5]=0", "?VelGain[1]=4000", "?VelGain[2]=701",
            "?VelGain[3]=702", "?VelGain[4]=703", "?VelGain[5]=704", "?VelKi[1]=100", "?VelKi[2]=80",
            "?VelKi[3]=80", "?VelKi[4]=80", "?VelKi[5]=80", "?CurrGain=54", "?CurrKi=1118",
            "?InjectCurrAmp=200", "?InjectVelAmp=1000", "?InjectPosAmp=50", "?VelFiltDef[1]=2",
            "?VelFiltDef[2]=80000", "?VelFiltDef[3]=80", "?VelFiltDef[4]=0", "?VelFiltDef[5]=0",
            "?Accel=2000000", "?Decel=2000000", "?Speed=200000", "?EmrgDec=100000",
            "?PDPosFilt=2", "?AmpType=0", "?AAmpFullScale=8000", "?LAmpFullScale=0", "?DInMode[1]=65536",
            "?DInMode[2]=65536", "?DInMode[3]=65536", "?DInMode[4]=65536", "?DInMode[5]=65546",
            "?DInMode[6]=65545", "?DInMode[7]=65536", "?DInMode[8]=65536", "?DInMode[9]=65536", "?DInMode[10]=65536",
            "?DInMode[11]=65536", "?DInMode[12]=65536", "?DInMode[13]=65536", "?DInMode[14]=65536",
            "?DInMode[15]=65536", "?DInMode[16]=65536", "?DInMode[17]=65536", "?DInMode[18]=65536",
            "?DInMode[19]=65536", "?DInMode[20]=65536", "?DInMode[21]=65536", "?DInMode[22]=65536",
            "?DInLog=48", "?DOutMode[1]=0", "?DOutMode[2]=0", "?DOutMode[3]=0", "?DOutMode[4]=0", "?DOutMode[5]=0",
            "?DOutMode[6]=0", "?DOutMode[7]=0", "?DOutMode[8]=0", "?DOutLog=0", "?DoutType=0",
            "?AOutMode[1]=0", "?AOutMode[2]=0", "?AOutMode[3]=0", "?AOutMode[4]=0", "?StepInPosCurr=50",
            "?StepInMotCurr=50", "?StepBits=2", "?AutoGJm=3355", "?AutoGVelTh=5000", "?AutoGAccTh=100000",
            "?AutoGBW=20", "?AutoGKt=38233", "?CurrLimFwd=4000", "?CurrLimRev=4000", "?PowerSupply=2",
            "?DynBrakeSpeed=5000", "?Rm=1400", "?Lm=260", "?RLType=1", "?Targets[2]=2000"
        };

        /// <summary>
        /// Fixed set chosen by CalculateParameters for controller index 0, amplifier index 0 and
        /// motor index 6; the brush list above serves motor index 5.
        /// </summary>
        private readonly List<string> _Demo_Ci_Brushless_Parameters = new List<string>
        {
            "?EncDir=1", "?MotorType=3", "?ContCL=1600", "?PeakCL=8000", "?PolePrs=1", "?EncType=1",
            "?EncSubType=1", "?EncRes=24000", "?EncFilt=10", "?ComtMode[1]=0", "?ComtMode[2]=3", "?ComtMode[3]=60",
            "?ComtMode[4]=-1991", "?ComtMode[5]=0", "?MaxVel=20000000", "?MaxAcc=20000000",
            "?MaxPosErr=5000", "?MaxVelErr=20000000", "?StuckCurr=3000", "?StuckVel=40000", "?MinVBus=18000",
            "?MaxPWM=900", "?MaxVBus=28000", "?MaxVBusAbs=30000", "?RegenOn=36000", "?RegenOff=34000",
            "?ProtectMask=12", "?MaxPhaseCurr=9000", "?MaxMotorCurr=9000", "?PosGain[1]=40", "?PosGain[2]=0",
            "?PosGain[3]=0", "?PosGain[4]=40", "?PosGain[5]=40", "?VelGain[1]=2000", "?VelGain[2]=0",
            "?VelGain[3]=0", "?VelGain[4]=2000", "?VelGain[5]=2000", "?VelKi[1]=44", "?VelKi[2]=0",
            "?VelKi[3]=0", "?VelKi[4]=44", "?VelKi[5]=44", "?CurrGain=240", "?CurrKi=751",
            "?InjectCurrAmp=200", "?InjectVelAmp=1000", "?InjectPosAmp=50", "?VelFiltDef[1]=2",
            "?VelFiltDef[2]=60000", "?VelFiltDef[3]=80", "?VelFiltDef[4]=0", "?VelFiltDef[5]=0",
            "?Accel=1000000", "?Decel=1000000", "?Speed=100000", "?EmrgDec=100000",
            "?PDPosFilt=2", "?AmpType=0", "?AAmpFullScale=8000", "?LAmpFullScale=0", "?DInMode[1]=65536",
            "?DInMode[2]=65536", "?DInMode[3]=65536", "?DInMode[4]=65536", "?DInMode[5]=131081",
            "?DInMode[6]=131082", "?DInMode[7]=65536", "?DInMode[8]=65536", "?DInMode[9]=65536", "?DInMode[10]=65536",
            "?DInMode[11]=65536", "?DInMode[12]=65536", "?DInMode[13]=65536", "?DInMode[14]=65536",
            "?DInMode[15]=65536", "?DInMode[16]=65536", "?DInMode[17]=65536", "?DInMode[18]=65536",
            "?DInMode[19]=65536", "?DInMode[20]=65536", "?DInMode[21]=65536", "?DInMode[22]=65536",
            "?DInLog=48", "?DOutMode[1]=0", "?DOutMode[2]=0", "?DOutMode[3]=0", "?DOutMode[4]=0", "?DOutMode[5]=0",
            "?DOutMode[6]=0", "?DOutMode[7]=0", "?DOutMode[8]=0", "?DOutLog=0", "?DoutType=0",
            "?AOutMode[1]=0", "?AOutMode[2]=0", "?AOutMode[3]=0", "?AOutMode[4]=0", "?StepInPosCurr=50",
            "?StepInMotCurr=50", "?StepBits=2", "?AutoGJm=3355", "?AutoGVelTh=5000", "?AutoGAccTh=100000",
            "?AutoGBW=20", "?AutoGKt=38233", "?CurrLimFwd=4000", "?CurrLimRev=4000", "?PowerSupply=2",
            "?DynBrakeSpeed=5000", "?Rm=6500", "?Lm=1500", "?RLType=1", "?Targets[2]=3000"
        };

        /// <summary>
        /// Set for controller index 1 with motor index 5; compared with the Ci brush set, it
        /// differs in StuckVel, VelGain[2] to VelGain[5], the first six DInMode entries and DInLog.
        /// </summary>
        private readonly List<string> _Demo_AG300_Brush_Parameters = new List<string>
        {
            "?EncDir=0", "?MotorType=2", "?ContCL=2000", "?PeakCL=6000", "?PolePrs=1", "?EncType=1",
            "?EncSubType=1", "?EncRes=1", "?EncFilt=10", "?ComtMode[1]=0", "?ComtMode[2]=5", "?ComtMode[3]=40",
            "?ComtMode[4]=-55653", "?ComtMode[5]=0", "?MaxVel=20000000", "?MaxAcc=20000000",
            "?MaxPosErr=5000", "?MaxVelErr=20000000", "?StuckCurr=1500", "?StuckVel=4000", "?MinVBus=18000",
            "?MaxPWM=900", "?MaxVBus=28000", "?MaxVBusAbs=30000", "?RegenOn=36000", "?RegenOff=34000",
            "?ProtectMask=12", "?MaxPhaseCurr=7000", "?MaxMotorCurr=7000", "?PosGain[1]=100", "?PosGain[2]=0",
            "?PosGain[3]=0", "?PosGain[4]=0", "?PosGain[5]=0", "?VelGain[1]=4000", "?VelGain[2]=700",
            "?VelGain[3]=700", "?VelGain[4]=700", "?VelGain[5]=700", "?VelKi[1]=100", "?VelKi[2]=80",
            "?VelKi[3]=80", "?VelKi[4]=80", "?VelKi[5]=80", "?CurrGain=54", "?CurrKi=1118",
            "?InjectCurrAmp=200", "?InjectVelAmp=1000", "?InjectPosAmp=50", "?VelFiltDef[1]=2",
            "?VelFiltDef[2]=80000", "?VelFiltDef[3]=80", "?VelFiltDef[4]=0", "?VelFiltDef[5]=0",
            "?Accel=2000000", "?Decel=2000000", "?Speed=200000", "?EmrgDec=100000",
            "?PDPosFilt=2", "?AmpType=0", "?AAmpFullScale=8000", "?LAmpFullScale=0", "?DInMode[1]=65546",
            "?DInMode[2]=65545", "?DInMode[3]=131081", "?DInMode[4]=131082", "?DInMode[5]=65536", "?DInMode[6]=65536",
            "?DInMode[7]=65536", "?DInMode[8]=65536", "?DInMode[9]=65536", "?DInMode[10]=65536",
            "?DInMode[11]=65536", "?DInMode[12]=65536", "?DInMode[13]=65536", "?DInMode[14]=65536",
            "?DInMode[15]=65536", "?DInMode[16]=65536", "?DInMode[17]=65536", "?DInMode[18]=65536",
            "?DInMode[19]=65536", "?DInMode[20]=65536", "?DInMode[21]=65536", "?DInMode[22]=65536",
            "?DInLog=15", "?DOutMode[1]=0", "?DOutMode[2]=0", "?DOutMode[3]=0", "?DOutMode[4]=0", "?DOutMode[5]=0",
            "?DOutMode[6]=0", "?DOutMode[7]=0", "?DOutMode[8]=0", "?DOutLog=0", "?DoutType=0",
            "?AOutMode[1]=0", "?AOutMode[2]=0", "?AOutMode[3]=0", "?AOutMode[4]=0", "?StepInPosCurr=50",
            "?StepInMotCurr=50", "?StepBits=2", "?AutoGJm=3355", "?AutoGVelTh=5000", "?AutoGAccTh=100000",
            "?AutoGBW=20", "?AutoGKt=38233", "?CurrLimFwd=4000", "?CurrLimRev=4000", "?PowerSupply=2",
            "?DynBrakeSpeed=5000", "?Rm=1400", "?Lm=260", "?RLType=1", "?Targets[2]=2000"
        };

        /// <summary>
        /// Set for controller index 1 with motor index 6; compared with the Ci brushless set, it
        /// changes ComtMode[2], the first six DInMode entries and DInLog.
        /// </summary>
        private readonly List<string> _Demo_AG300_Brushless_Parameters = new List<string>
        {
            "?EncDir=1", "?MotorType=3", "?ContCL=1600", "?PeakCL=8000", "?PolePrs=1", "?EncType=1",
            "?EncSubType=1", "?EncRes=24000", "?EncFilt=10", "?ComtMode[1]=0", "?ComtMode[2]=5", "?ComtMode[3]=60",
            "?ComtMode[4]=-1991", "?ComtMode[5]=0", "?MaxVel=20000000", "?MaxAcc=20000000",
            "?MaxPosErr=5000", "?MaxVelErr=20000000", "?StuckCurr=3000", "?StuckVel=40000", "?MinVBus=18000",
            "?MaxPWM=900", "?MaxVBus=28000", "?MaxVBusAbs=30000", "?RegenOn=36000", "?RegenOff=34000",
            "?ProtectMask=12", "?MaxPhaseCurr=9000", "?MaxMotorCurr=9000", "?PosGain[1]=40", "?PosGain[2]=0",
            "?PosGain[3]=0", "?PosGain[4]=40", "?PosGain[5]=40", "?VelGain[1]=2000", "?VelGain[2]=0",
            "?VelGain[3]=0", "?VelGain[4]=2000", "?VelGain[5]=2000", "?VelKi[1]=44", "?VelKi[2]=0",
            "?VelKi[3]=0", "?VelKi[4]=44", "?VelKi[5]=44", "?CurrGain=240", "?CurrKi=751",
            "?InjectCurrAmp=200", "?InjectVelAmp=1000", "?InjectPosAmp=50", "?VelFiltDef[1]=2",
            "?VelFiltDef[2]=60000", "?VelFiltDef[3]=80", "?VelFiltDef[4]=0", "?VelFiltDef[5]=0",
            "?Accel=1000000", "?Decel=1000000", "?Speed=100000", "?EmrgDec=100000",
            "?PDPosFilt=2", "?AmpType=0", "?AAmpFullScale=8000", "?LAmpFullScale=0", "?DInMode[1]=65546",
            "?DInMode[2]=65545", "?DInMode[3]=131081", "?DInMode[4]=131082", "?DInMode[5]=65536", "?DInMode[6]=65536",
            "?DInMode[7]=65536", "?DInMode[8]=65536", "?DInMode[9]=65536", "?DInMode[10]=65536",
            "?DInMode[11]=65536", "?DInMode[12]=65536", "?DInMode[13]=65536", "?DInMode[14]=65536",
            "?DInMode[15]=65536", "?DInMode[16]=65536", "?DInMode[17]=65536", "?DInMode[18]=65536",
            "?DInMode[19]=65536", "?DInMode[20]=65536", "?DInMode[21]=65536", "?DInMode[22]=65536",
            "?DInLog=15", "?DOutMode[1]=0", "?DOutMode[2]=0", "?DOutMode[3]=0", "?DOutMode[4]=0", "?DOutMode[5]=0",
            "?DOutMode[6]=0", "?DOutMode[7]=0", "?DOutMode[8]=0", "?DOutLog=0", "?DoutType=0",
            "?AOutMode[1]=0", "?AOutMode[2]=0", "?AOutMode[3]=0", "?AOutMode[4]=0", "?StepInPosCurr=50",
            "?StepInMotCurr=50", "?StepBits=2", "?AutoGJm=3355", "?AutoGVelTh=5000", "?AutoGAccTh=100000",
            "?AutoGBW=20", "?AutoGKt=38233", "?CurrLimFwd=4000", "?CurrLimRev=4000", "?PowerSupply=2",
            "?DynBrakeSpeed=5000", "?Rm=6500", "?Lm=1500", "?RLType=1", "?Targets[2]=3000"
        };
        // ReSharper restore StringLiteralTypo

        public WizardFinishPage()
        {
            InitializeComponent();

            // Motors reported off continue the download chain in ContinueMotorsAreOff; motors
            // still on means the user declined, so the run is aborted and a download report is
            // written.
            _TurnOffActiveMotors.TaskEndedMotorsOff += ContinueMotorsAreOff;
            _TurnOffActiveMotors.TaskEndedMotorsOn += () =>
            {
                SetInProgressControls(false);
                // Dispatcher.Invoke runs the list and file work on the control's dispatcher thread
                // and waits for it to finish, so this event can be raised from any thread.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                {
                    LBOX_Report.Items.Add("Turn motors off request was declined by user.\r\nAborting.");
                    SetFinishStatus("Process Canceled", Commons.CLR_Orange);
                    WriteWizardReport(true);
                }));
            };

            // Both senders drive the same progress bar; its Maximum is reset to the command count
            // before each Send, so the upload and the download each run from 0 to their own count.
            _ULCommandListSender.OnProgress += p =>
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action) (() =>
                {
                    PROG_DownloadProgress.Value = p;
                }));
            };
            _ULCommandListSender.OnDone += UploadDone;
            _DLCommandListSender.OnProgress += p =>
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                {
                    PROG_DownloadProgress.Value = p;
                }));
            };
            _DLCommandListSender.OnDone += DownloadDone;

            // The progress panel stays hidden until SetInProgressControls(true) shows it.
            SP_DownloadProgress.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Empties only the on-screen report; files already written stay on disk.
        /// </summary>
        public void ClearReportWindow()
        {
            LBOX_Report.Items.Clear();
            LBL_FinishStatus.Content = "";
        }

        /// <summary>
        /// Returns true at once when idle. During a run it asks the user: Yes stops both senders
        /// through Cancel, which also writes a download report, and allows exit; No keeps the page
        /// open.
        /// </summary>
        public bool IsCanExit()
        {
            if (!IsInProgress)
                return true;

            if (ModalDialogHandler.Instance.Show(CurrentWizard.WizardName,
                "In process.\n Are you sure you want to cancel?", EDialogTheme.Ok, "Yes", "No"))
            {
                Cancel();
                LBOX_Report.Items.Add("Process canceled by user.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calculate-only path: nothing is sent to the controller, yet a connection is still
        /// required. The summary's result is not checked here, so the finish report is written even
        /// if the summary file failed. The report runs after the summary, so it reuses the new
        /// timestamp and includes the summary's list lines.
        /// </summary>
        private void BTN_Finish_OnClick(object sender, RoutedEventArgs e)
        {
            if (!CheckIfConnected())
                return;

            LBOX_Report.Items.Clear();
            if (!CalculateParameters())
                return;

            WriteWizardSummary();
            WriteWizardReport(false);
            SetFinishStatus("Parameters calculated", Commons.CLR_GreenDark);
        }

        /// <summary>
        /// Starts the backup-and-download chain. Lists from an earlier run are cleared first, so
        /// the backup file and error sections hold only this run's data.
        /// </summary>
        private void BTN_FinishAndDL_OnClick(object sender, RoutedEventArgs e)
        {
            if (!CheckIfConnected())
                return;

            LBOX_Report.Items.Clear();
            _BackupParameters.Clear();
            _ULErrorsList.Clear();
            _DLErrorsList.Clear();

            if (!CalculateParameters())
                return;

            // The user declined to continue after a summary write error, so the run ends here with
            // a download report.
            if (!WriteWizardSummary())
            {
                WriteWizardReport(true);
                SetFinishStatus("Process Failed!", Commons.CLR_RedDark);
                return;
            }

            // Looks up the connected controller's product name and stops before anything is sent
            // when the wizard's ProductType does not contain it.
            var connectedProduct = ProductsContainer.Instance.GetNameByID(CommAPIWrapper.IdentityContainer.ProductType);
            if (!CurrentWizard.ProductType.Contains(connectedProduct))
            {
                LBOX_Report.Items.Add("\r\nWizard-defined Controller type doesn't match connected Controller type!\r\nAborting parameters download.\r\n\r\n*** Wizard process failed !!! ***");
                WriteWizardReport(true);
                SetFinishStatus("Process Failed!", Commons.CLR_RedDark);
                return;
            }

            // Nothing has been uploaded yet; the chain continues only through TaskEndedMotorsOff,
            // which the constructor wires up.
            _TurnOffActiveMotors.Start(CurrentWizard.WizardName, null, "Would you like to turn them off?");
        }

        private void BTN_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
            LBOX_Report.Items.Add("Process canceled by user.");
            SetFinishStatus("Process Canceled", Commons.CLR_Orange);
        }

        /// <summary>
        /// Hands the data folder to the shell only when it exists; otherwise the click does
        /// nothing.
        /// </summary>
        private void BTN_OpenReportsFolder_OnClick(object sender, RoutedEventArgs e)
        {
            if (Directory.Exists(Configuration_Wizards.WizardsUserDataDir))
                Process.Start(Configuration_Wizards.WizardsUserDataDir);
        }

        /// <summary>
        /// Shows a forced dialog and returns false when the controller is disconnected. For a Ci
        /// master, it also returns false when the remote unit on the port named by the first
        /// character of Axis is disconnected, so Axis must be non-empty for that check.
        /// </summary>
        private bool CheckIfConnected()
        {
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                ModalDialogHandler.Instance.Force(CurrentWizard.WizardName, "Controller disconnected.\nCan't calculate paramters", EDialogTheme.Ok);
                return false;
            }

            if (CommAPIWrapper.IdentityContainer.IsCiMaster && !CiInfoHandler.Instance.IsPortConnected(Axis[0]))
            {
                ModalDialogHandler.Instance.Force(CurrentWizard.WizardName, "Remote unit on port " + Axis + " is disconnected.\nCan't calculate paramters", EDialogTheme.Ok);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stops both transfers, clears the in-progress state, then writes the download report on
        /// the dispatcher thread. It can also run when nothing is sending, for example from
        /// CancelWithError during parsing.
        /// </summary>
        private void Cancel()
        {
            _ULCommandListSender.Stop();
            _DLCommandListSender.Stop();
            SetInProgressControls(false);
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => WriteWizardReport(true)));
        }

        /// <summary>
        /// First step after the motors are off: builds an upload list of names only, so the
        /// controller returns current values for the backup. For example, "?PeakTime=1000" is cut
        /// at '=' to "?PeakTime" before ParseComplexParameter expands it for Axis. The empty wizard
        /// list is added unchanged. Any parsing exception aborts before anything is sent.
        /// </summary>
        private void ContinueMotorsAreOff()
        {
            // In-progress state is set before parsing, so a failure that goes through Cancel
            // resets it again.
            SetInProgressControls(true);

            var parser = new ParametersFileReader();
            var ulParams = new List<string>();
            try
            {
                foreach (var tmpStr in _PredefinedParameters)
                {
                    var cmd = tmpStr;
                    // Same Jerk name swap as in the download and the summary, so the backup covers
                    // the name that is later written.
                    if (cmd.Contains("Jerk"))
                    {
                        cmd = cmd.Replace("Jerk", JerkHandler.GetSmoothMessage());
                    }
                    var index = cmd.IndexOf('=');
                    ulParams.AddRange(parser.ParseComplexParameter(cmd.Substring(0, index), Axis));
                }
                foreach (var tmpStr in _EmptyWizardParameters)
                    ulParams.AddRange(parser.ParseComplexParameter(tmpStr, Axis));
            }
            catch (Exception e)
            {
                CancelWithError("Failed parsing parameters list: " + e.Message + ".\nNo parameters were downloaded.\nAborting.");
                return;
            }

            // Progress is sized to the expanded command count, not to the number of list entries.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                LBOX_Report.Items.Add("\r\n-Active Axis: " + Axis);
                LBL_Status.Content = "Backing up current parameters...";
                PROG_DownloadProgress.Maximum = ulParams.Count;
                PROG_DownloadProgress.Value = 0;
            }));

            // UploadDone continues the chain when this sender reports OnDone.
            _ULCommandListSender.Send(ulParams);
        }

        /// <summary>
        /// Splits upload results: failures go to the upload error list, and each success becomes a
        /// MsgSent=MsgReceived backup line; a query Q answered with 1000 is stored as "Q=1000". It
        /// then writes the backup and starts the download.
        /// </summary>
        private void UploadDone(List<SyvaZoEventArgs> results, string error)
        {
            foreach (var res in results)
            {
                if (res.IsError)
                {
                    AddErrorToList(res, _ULErrorsList);
                }
                else
                {
                    _BackupParameters.Add(res.MsgSent + "=" + res.MsgReceived);
                }
            }

            // When the backup file fails and the user declines to continue, WriteWizardBackup has
            // already called Cancel, so nothing is downloaded.
            if (!WriteWizardBackup())
                return;

            List<string> dlParams;
            try
            {
                // Built only after the backup, so the download list reads the checkboxes as they
                // stand at this moment.
                dlParams = PrepareParamsForDL();
            }
            catch (Exception e)
            {
                CancelWithError("Failed parsing parameters list: " + e.Message + ".\nBackup failed. Aborting.");
                return;
            }

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                LBL_Status.Content = "Downloading parameters...";
                PROG_DownloadProgress.Maximum = dlParams.Count;
                PROG_DownloadProgress.Value = 0;
            }));

            // DownloadDone runs when this sender reports OnDone.
            _DLCommandListSender.Send(dlParams);
        }

        /// <summary>
        /// Collects download failures, then, on the dispatcher thread, lists the upload errors and
        /// the download errors under their own headings and writes the download report. The final
        /// status is orange when either list is non-empty and green otherwise.
        /// </summary>
        private void DownloadDone(List<SyvaZoEventArgs> results, string error)
        {
            foreach (var res in results)
            {
                if (res.IsError)
                {
                    AddErrorToList(res, _DLErrorsList);
                }
            }

            // hadErrors is set inside Dispatcher.Invoke; Invoke waits for the delegate, so the
            // value is ready when it is read below.
            var hadErrors = false;
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                if (_ULErrorsList.Count > 0)
                {
                    hadErrors = true;
                    LBOX_Report.Items.Add("\r\nBackup errors:\r\n" + _Separator3);
                    foreach (var item in _ULErrorsList)
                    {
                        LBOX_Report.Items.Add(item);
                    }
                }
                if (_DLErrorsList.Count > 0)
                {
                    hadErrors = true;
                    LBOX_Report.Items.Add("\r\nDownload errors:\r\n" + _Separator3);
                    foreach (var item in _DLErrorsList)
                    {
                        LBOX_Report.Items.Add(item);
                    }
                }
                WriteWizardReport(true);
            }));
            // In-progress state ends before the status is set; SetInProgressControls makes the
            // status label visible again.
            SetInProgressControls(false);
            if (!hadErrors)
            {
                SetFinishStatus("Process Succeeded", Commons.CLR_GreenDark);
            }
            else
            {
                SetFinishStatus("Process Succeeded (with Errors)", Commons.CLR_Orange);
            }
        }

        private void AddErrorToList(SyvaZoEventArgs e, List<string> errList)
        {
            // Prefixes CommAPIWrapper's formatted text for the failed message.
            errList.Add("Error: Parameter: " + CommAPIWrapper.GetFormattedErrorText(e));
        }

        /// <summary>
        /// Fills _CalculatedParameters and returns true on success; on failure it shows a dialog
        /// and returns false with the list left empty, because the additions happen only after
        /// every check has passed.
        /// </summary>
        private bool CalculateParameters()
        {
            _CalculatedParameters.Clear();

            // Debug path: the configuration calculator fills a parameter list and a report list,
            // and both are shown. Each parameter gets a "?" prefix to match the predefined format.
            // Only ArgumentException is caught here; other exceptions leave this method.
            if (CHECKB_Debug.IsChecked == true)
            {
                var calcParams = new List<string>();
                var calcReports = new List<string>();
                try
                {
                    PCSuite.Wizards.Config.CalculateParameters.Calculate(CurrentWizard, calcParams, calcReports, Axis);

                    LBOX_Report.Items.Add("\r\nDev calculations result:\r\n" + _Separator3);
                    foreach (var item in calcReports)
                    {
                        LBOX_Report.Items.Add(item);
                    }

                    foreach (var item in calcParams)
                    {
                        LBOX_Report.Items.Add(item);
                        _CalculatedParameters.Add("?" + item);
                    }
                }
                catch (ArgumentException e)
                {
                    ModalDialogHandler.Instance.Show(CurrentWizard.WizardName, "Error calculating parameters: " + e.Message, EDialogTheme.Ok);
                    return false;
                }
            }
            else
            {
                try
                {
                    // Non-debug path: a fixed set is picked from the first page's selections. An
                    // unsupported combination throws a plain Exception, which ends in the "not
                    // supported" dialog, as does a first page that is not a ConfigSystemStructure.
                    var firstPage = CurrentWizard.PagesList[0].UiControl as PCSuite.Wizards.Config.ConfigSystemStructure;
                    if (firstPage == null) throw new Exception();

                    if (firstPage.CBOX_ControllerType.SelectedIndex == 0) // Ci 
                    {
                        // When the amplifier index is not 0, the setup is reported as unsupported.
                        if (firstPage.CBOX_AmplifierTypeForCentrali.SelectedIndex == 0)
                        {
                            // Only motor indices 5 and 6 have sets; for example, index 5 gives the
                            // Ci brush list.
                            switch (firstPage.CBOX_MotorType_Ci_CiA.SelectedIndex)
                            {
                                case 5: // Ci Brush
                                    _CalculatedParameters.AddRange(_Demo_Ci_Brush_Parameters);
                                    break;
                                case 6: // Ci Brushless
                                    _CalculatedParameters.AddRange(_Demo_Ci_Brushless_Parameters);
                                    break;
                                default:
                                    throw new Exception();
                            }
                        }
                        else throw new Exception();
                    }
                    else if (firstPage.CBOX_ControllerType.SelectedIndex == 1) // Ag
                    {
                        // Here too, a nonzero amplifier index is reported as unsupported.
                        if (firstPage.CBOX_AmplifierTypeForAG300.SelectedIndex == 0)
                        {
                            switch (firstPage.CBOX_MotorType_Ag_AgPWM.SelectedIndex)
                            {
                                case 5:
                                    _CalculatedParameters.AddRange(_Demo_AG300_Brush_Parameters);
                                    break;
                                case 6: 
                                    _CalculatedParameters.AddRange(_Demo_AG300_Brushless_Parameters);
                                    break;
                                default:
                                    throw new Exception();
                            }
                        }
                        else throw new Exception();
                    }
                    else throw new Exception();
                    return true;
                }
                catch (Exception)
                {
                    ModalDialogHandler.Instance.Show(CurrentWizard.WizardName, "This system setup is yet to be supported.", EDialogTheme.Ok);
                    return false;
                }
            }

            // Reached only by the debug path; the other path returns inside its try.
            return true;
        }

        /// <summary>
        /// Builds the download list: predefined values unless avoid-overwrite is ticked, then the
        /// calculated values, then CalcFilters, then Save when save-to-flash is ticked. Each entry
        /// is expanded for Axis; the two extra commands are Axis plus the name, for example
        /// "ACalcFilters" for axis A.
        /// </summary>
        private List<string> PrepareParamsForDL()
        {
            var parser = new ParametersFileReader();
            var result = new List<string>();

            var isAvoid = false;
            // The checkbox is read through the dispatcher because this method runs from the upload
            // OnDone handler.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                isAvoid = CHECKB_AvoidOW_AllParams.IsChecked == true;
            }));
            if (!isAvoid)
            {
                foreach (var tmpStr in _PredefinedParameters)
                {
                    var cmd = tmpStr;
                    if (cmd.Contains("Jerk"))
                    {
                        cmd = cmd.Replace("Jerk", JerkHandler.GetSmoothMessage());
                    }

                    result.AddRange(parser.ParseComplexParameter(cmd, Axis));
                }
            }

            // Calculated entries come after the predefined ones, so where both set the same name,
            // the calculated value is sent later.
            foreach (var tmpStr in _CalculatedParameters)
                result.AddRange(parser.ParseComplexParameter(tmpStr, Axis));

            // CalcFilters follows all parameter writes.
            result.Add(Axis + "CalcFilters");

            var saveToFlash = false;
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                saveToFlash = CHECKB_SaveToFlash.IsChecked == true;
            }));
            // When requested, Save is the final command, after every value and CalcFilters.
            if (saveToFlash)
            {
                result.Add(Axis + "Save");
            }
            return result;
        }

        /// <summary>
        /// IsInProgress changes at once; the controls swap on the dispatcher thread. While a run is
        /// in progress, the download button is disabled and the progress panel takes the place of
        /// the status label.
        /// </summary>
        private void SetInProgressControls(bool inProgress)
        {
            IsInProgress = inProgress;
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                BTN_FinishAndDL.IsEnabled = !inProgress;
                SP_DownloadProgress.Visibility = inProgress ? Visibility.Visible : Visibility.Collapsed;
                LBL_FinishStatus.Visibility = inProgress ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        private void SetFinishStatus(string text, Brush fg)
        {
            // Marshalled so the status can be set from sender callbacks as well as from button
            // handlers.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                LBL_FinishStatus.Content = text;
                LBL_FinishStatus.Foreground = fg;
            }));
        }

        /// <summary>
        /// Used for parsing failures: Cancel writes the download report first, then a dialog shows
        /// err, which is also appended to the on-screen list and followed by a red failed status.
        /// </summary>
        private void CancelWithError(string err)
        {
            Cancel();
            ModalDialogHandler.Instance.Show(CurrentWizard.WizardName, err, EDialogTheme.Ok);
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action) (() =>
            {
                LBOX_Report.Items.Add(err);
            }));
            SetFinishStatus("Process Failed!", Commons.CLR_RedDark);
        }

        /// <summary>
        /// Writes _BackupParameters under a header to a .par file named with the summary timestamp.
        /// If writing fails, the user may continue without a backup (returns true); declining logs
        /// the failure, cancels and returns false.
        /// </summary>
        private bool WriteWizardBackup()
        {
            var fname = Configuration_Wizards.WizardsUserDataDir + @"\" +
                        CommonStrings.ToFileNameDT(_SummaryCreationTime) + "_ConfigWizardBackup.par";
            try
            {
                using (var sw = new StreamWriter(fname))
                {
                    WriteHeader(sw, "Backup before downloading wizard results to the controller");
                    foreach (var item in _BackupParameters)
                    {
                        sw.WriteLine(item);
                    }
                }

                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                {
                    LBOX_Report.Items.Add("- Backup file, with original parameters uploaded prior to downloading, was created at:");
                    LBOX_Report.Items.Add(fname);
                }));
            }
            catch (Exception e)
            {
                if (!ModalDialogHandler.Instance.Show(CurrentWizard.WizardName,
                    "Failed creating Backup file: " + e.Message + "\nContinue?", EDialogTheme.Ok, "Yes", "No"))
                {
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                    {
                        LBOX_Report.Items.Add("Failed creating Backup file");
                    }));
                    Cancel();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs on the UI thread from the button handlers, so it reads the checkbox and the list
        /// box directly. It writes each page's own report (pages that are not IWizardPage are
        /// skipped), then the calculated list, then the predefined list with the Jerk swap or a
        /// "skipped" note. On a write error the user decides: No returns false, Yes continues
        /// without the file.
        /// </summary>
        private bool WriteWizardSummary()
        {
            LBOX_Report.Items.Add("Finish Wizard:\r\n" + _Separator3);

            // Set before the file is opened, so the later backup and report names share this
            // prefix even if this write fails.
            _SummaryCreationTime = DateTime.Now;
            var fname = Configuration_Wizards.WizardsUserDataDir + @"\" +
                        CommonStrings.ToFileNameDT(_SummaryCreationTime) + "_ConfigWizardSummary.par";
            try
            {
                using (var sw = new StreamWriter(fname))
                {
                    WriteHeader(sw, "Configuration Wizard summary");

                    sw.WriteLine("// Wizard input data:");
                    sw.WriteLine(_Separator2);
                    foreach (var page in CurrentWizard.PagesList)
                    {
                        (page.UiControl as IWizardPage)?.WriteReport(sw);
                    }

                    sw.WriteLine("//\r\n//\r\n// Wizard parameters:");
                    sw.WriteLine(_Separator1);
                    sw.WriteLine("//\r\n//\r\n// Calculated parameters:");
                    sw.WriteLine(_Separator2);
                    foreach (var item in _CalculatedParameters)
                    {
                        sw.WriteLine(item);
                    }

                    sw.WriteLine("//\r\n//\r\n// Initialized parameters:");
                    sw.WriteLine(_Separator2);
                    // Reflects the same avoid-overwrite box that PrepareParamsForDL reads at
                    // download time.
                    if (CHECKB_AvoidOW_AllParams.IsChecked == true)
                    {
                        sw.WriteLine("// Skipped by user");
                    }
                    else
                    {
                        foreach (var tmpStr in _PredefinedParameters)
                        {
                            var cmd = tmpStr;
                            if (cmd.Contains("Jerk"))
                            {
                                cmd = cmd.Replace("Jerk", JerkHandler.GetSmoothMessage());
                            }
                            sw.WriteLine(cmd);
                        } 
                    }
                }

                LBOX_Report.Items.Add("- Wizard input data was analyzed and suggested set of controller's parameters was calculated successfully.");
                LBOX_Report.Items.Add("- Summary file, with parameters to download to the controller was created at:");
                LBOX_Report.Items.Add(fname);
            }
            catch (Exception e)
            {
                LBOX_Report.Items.Add("- Failed writing report file. Ex: " + e.Message);
                if (!ModalDialogHandler.Instance.Show(CurrentWizard.WizardName,
                    "Failed writing Wizard Summary: " + e.Message + "\nContinue?", EDialogTheme.Ok, "Yes", "No"))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes every current report-list line to a .txt file whose tag marks it as a finish
        /// report or a download report. The path lines are added to the list before writing, so the
        /// file also contains its own location. A write error is only added to the list, not
        /// raised.
        /// </summary>
        private void WriteWizardReport(bool isDownloadReport = false)
        {
            var fileNameTag = isDownloadReport ? "_ConfigWizardDownloadReport" : "_ConfigWizardFinishReport";
            var fname = Configuration_Wizards.WizardsUserDataDir + @"\" +
                        CommonStrings.ToFileNameDT(_SummaryCreationTime) + fileNameTag + ".txt";
            try
            {
                using (var sw = new StreamWriter(fname))
                {
                    LBOX_Report.Items.Add("\r\n- Report file, containing Wizard process details, was created at:");
                    LBOX_Report.Items.Add(fname);

                    WriteHeader(sw, "Configuration Wizard report");

                    foreach (var item in LBOX_Report.Items)
                    {
                        sw.WriteLine(item);
                    }
                }
            }
            catch (Exception e)
            {
                LBOX_Report.Items.Add("- Failed writing report file. Ex: " + e.Message);
            }
        }

        /// <summary>
        /// Common header: title, separator, creation time from _SummaryCreationTime, application
        /// version, and the firmware version only when IsConnected is true. Every line starts with
        /// //, like the comment lines in the .par files.
        /// </summary>
        private void WriteHeader(StreamWriter writer, string header)
        {
            writer.WriteLine("//\r\n// " + header + ":");
            writer.WriteLine(_Separator1);
            writer.WriteLine("// Creation time: " + CommonStrings.ToDisplayDT(_SummaryCreationTime));
            writer.WriteLine("// PCSuite version: " + AssemblyVersionContainer.Version);
            writer.Write("// Firmware version: ");
            writer.Write((IsConnected ? CommAPIWrapper.IdentityContainer.FirmwareVersionStr : "not connected...") + "\r\n//\r\n");
        }
    }
}
