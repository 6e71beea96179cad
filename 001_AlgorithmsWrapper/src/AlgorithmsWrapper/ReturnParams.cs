/*
 * Plain data holders for algorithm calls, each grouping related values as public fields with no
 * logic of its own. The only behavior is a constructor that presets the class's error field to
 * -666. Every other field keeps its language default (zero for numbers, null for lists) until a
 * caller assigns it.
 */
using System.Collections.Generic;

namespace AlgorithmsWrapper
{
    public class BWCalc_ReturnParams
    {
        public int ErrorCode;
        public int BW;
        public int SysOrder;

        /// <summary>
        /// The other two fields stay at zero until a caller sets them.
        /// </summary>
        public BWCalc_ReturnParams()
        {
            ErrorCode = -666;
        }
    }

    public class SmoothSineSweptInOutParams
    {
        /// <summary>
        /// These lists are null after construction; the class never creates them, so a caller must
        /// assign each before reading it.
        /// </summary>
        public List<double> FreqList;
        public List<double> GainList;
        public List<double> PhaseList;
        public double CutOffFreq;
        public int ErrorCode;

        public SmoothSineSweptInOutParams()
        {
            ErrorCode = -666;
        }
    }

    public class EstimateRLInOutParams
    {
        public List<double> TimeList;
        public List<double> VaList;
        public List<double> IaList;
        public double MotorType;
        public double VBus;
        public double Td;
        public double Fs;
        public double Factor;
        public double FilterHz;
        public double R;
        public double L;
        public double Ke;
        public int ErrorCode;

        public EstimateRLInOutParams()
        {
            ErrorCode = -666;
        }
    }

    public class AutoModelFittingCostOutParams
    {
        public double Cost;
        /// <summary>
        /// Named ErrCode here and in DistComp_InOutParams but ErrorCode in the other three classes,
        /// so code handling several of these types must use each class's own field name.
        /// </summary>
        public int ErrCode;

        public AutoModelFittingCostOutParams()
        {
            ErrCode = -666;
        }
    }

    public class DistComp_InOutParams
    {
        public double EncRes;
        public double PolePrNum;
        public double Vel1;
        public List<double> PosErr1;
        public List<double> PosErr2;
        public double Ts1;
        public double Ts2;
        public List<double> FreqList;
        public List<double> GainList;
        public List<double> PhaseList;
        public double AbsPos;
        public double MotionDir;
        public double ComtAng;
        /// <summary>
        /// Like the other four lists in this class, it stays null until assigned.
        /// </summary>
        public List<double> ElecSineTable;
        public double RMS;
        public int ErrCode;

        public DistComp_InOutParams()
        {
            ErrCode = -666;
        }
    }
}
