/*
 * Holds the settings shared by one tuning run; the phasing, current, identification and design
 * steps each read their own group from the same instance.
 */
using System.Collections.Generic;
using SyvaZo.Services;

namespace PCSuite.Wizards.AutoTune
{
    class TuneParams
    {
        public string Axis { get; set; }
        public int CiType { get; set; }
        public int CiSubType { get; set; }
        public List<SyvaZoEventArgs> Prereqs { get; set; }

        

        public List<string> WizardParams { get; set; }

        public bool NeedFactoryParams { get; set; }

        // Whether we need to do phasing
        public bool NeedPhasing { get; set; }

        // Whether we need to measure R and L and to find controller gains
        public bool NeedCurrent { get; set; }

        // Whether we need to do identification
        public bool NeedIdent { get; set; }

        
        

        // Phasing
        public int ComtMode_2 { get; set; }
        /// <summary>
        /// Timer interval between ComtStatus[1] polls during phasing.
        /// </summary>
        public double PhasingIntervalMs { get; set; }
        /// <summary>
        /// Total polling budget; phasing fails once the summed intervals reach it.
        /// </summary>
        public double PhasingTimeoutMs { get; set; }


        // Current
        public double VBus_mV { get; set; }
        /// <summary>
        /// Requested bandwidth handed to the PI calculation.
        /// </summary>
        public double DesiredBwHz { get; set; }
        public bool LineToLine { get; set; }
        public int PWMMax { get; set; }
        public int MotorType { get; set; }


        // Ident
        public bool IsAdditive { get; set; }
        public bool IsForce { get; set; }


        // Fast ident
        public double PeakCL { get; set; }
        /// <summary>
        /// Percentage position of the identification current slider, whose maximum is PeakCL
        /// rounded.
        /// </summary>
        public int PeakCL_per { get; set; }
        public int MaxMotion { get; set; }
        public int MaxVelErrOL { get; set; }

        // OL Move
        public int EncDir { get; set; }

        /// <summary>
        /// Passed to the design step together with the identification file.
        /// </summary>
        public int RequiredBW { get; set; }

        
    }
}
