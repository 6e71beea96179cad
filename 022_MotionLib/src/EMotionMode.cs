namespace MotionLib
{
    public enum EMotionMode
    {
        /// <summary>
        /// None is -1 so it sits outside the 0-based numbering of the real motion modes.
        /// </summary>
        None = -1,
        Jog = 0,
        PTP = 1,
        PTP_Rep = 2,
        PD_Direct = 3,
        /// <summary>
        /// Values from here on are implicit, continuing from 3, so inserting or reordering members
        /// shifts every later number.
        /// </summary>
        PD_Indirect,
        GearDirect,
        GearIndirect,
        ECAM_Direct,
        ECAM_Indirect,
        FIFO,
        SlavePosRef,
        CNCA,
        JoyPosDirect,
        JoyPosIndirect,
        JoyVelDirect,
        JoyVelIndirect,
        Vector,
        CNCB,
        SplineBuffer,
        FPOS,
        /// <summary>
        /// Cyclic synchronous position: the motion comes from the EtherCAT master, as the anomaly
        /// detection page shows it (value chosen here: the next free one).
        /// </summary>
        CSP
    }
}
