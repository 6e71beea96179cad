/*
 * Builds and holds the status LEDs of a drive status panel: one Led per status register bit, per
 * hardware protection bit and per few extra status values, handed out in grouped lists for
 * display. The constructor creates every LED with fixed text, width and margin. InitHwProtectLeds
 * then sets hardware protection tooltips, labels and visibility for the connected product, read
 * from CommAPIWrapper.IdentityContainer. SetHWProtectBits colors those LEDs from a raw protection
 * word, using the same per-product bit layout. GetStatRegList pairs status LEDs with their
 * register bit and color scheme, and the other getters return fixed layouts padded with hidden
 * fillers.
 */
using SyvaZo;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Windows;

namespace StatusesLib
{
    /// <summary>
    /// Each Led is created once in the constructor and exposed through a get-only property, so
    /// every list returned by the getters holds the same control instances rather than copies.
    /// </summary>
    public class LedsConatiner
    {
        #region Status Register
        /// <summary>
        /// Status register LEDs; their tooltips name the StatReg bit shown, and the bit numbers
        /// that actually drive their colors are the ones passed to GeneralLed in GetStatRegList and
        /// the constructor.
        /// </summary>
        public Led LED_Abort { get; }
        public Led LED_MinVBus { get; }
        public Led LED_MaxVBus { get; }
        public Led LED_MaxVBusAbs { get; }
        public Led LED_CurrSat { get; }
        public Led LED_VoltSat { get; }
        public Led LED_VelSat { get; }
        public Led LED_SatWarn { get; }
        public Led LED_UProgErr { get; }
        public Led LED_NoCommut { get; }
        public Led LED_VBusWarn { get; }
        public Led LED_CurrWarn { get; }
        public Led LED_PwrTempWarn { get; }
        public Led LED_MotorTempWarn { get; }
        public Led LED_ITLimitation { get; }
        public Led LED_CalcFilters { get; }
        public Led LED_CalcFFailed { get; }
        public Led LED_ErrLogNotEmpty { get; }
        public Led LED_RLS { get; }
        public Led LED_FLS { get; }
        public Led LED_LowPos { get; }
        public Led LED_HighPos { get; }
        public Led LED_StallStat { get; }
        public Led LED_BrakeLock { get; }
        public Led LED_DynamicBrake { get; }
        public Led LED_HomeSwitch { get; }
        public Led LED_RegenerationOn { get; }
        public Led LED_InTarget { get; }
        public Led LED_UserMode { get; }
        public Led LED_UPAutoExec { get; }

        /// <summary>
        /// LED_PlaceFiller is a dummy LED used as a filler. It is not visible
        /// </summary>
        internal static Led LED_PlaceFiller => new Led { Visibility = System.Windows.Visibility.Hidden };
        #endregion
        #region HWProtect
        /// <summary>
        /// Summary LED, turned red by SetHWProtectBits whenever any protection bit is set; the
        /// LED_HWP_* LEDs below each show single bits whose positions differ between master and
        /// other products.
        /// </summary>
        public Led LED_HWProtections { get; }
        public Led LED_HWP_Safe { get; }
        public Led LED_HWP_MainEncDis { get; }
        public Led LED_HWP_CtrlACPwr { get; }
        public Led LED_HWP_5VIO { get; }
        public Led LED_HWP_IPMFault { get; }
        /// <summary>
        /// Label, tooltip and visibility of this LED depend on the product and are chosen in
        /// InitHwProtectLeds; the constructor text is only its starting label.
        /// </summary>
        public Led LED_HWP_bit_1 { get; }
        public Led LED_HWP_AuxEncDis { get; }
        public Led LED_HWP_MotorACPwr { get; }
        public Led LED_HWP_5VISO { get; }
        public Led LED_HWP_AmpTypeErr { get; }

        #endregion
        public List<Led> InfoLeds { get; }
        public List<Led> HwProtect { get; }
        /// <summary>
        /// These three bindings for status bits 30, 29 and 31 are built once and kept as
        /// properties, and the same instances end every list from GetStatRegList, unlike the other
        /// entries there, which are created anew on each call.
        /// </summary>
        public GeneralLed HomeSwitch_Data { get; }
        public GeneralLed BrakeLock_Data { get; }

        public GeneralLed StallStat_Data { get; }

        /// <summary>
        /// ledWidth and ledMargin are applied to every LED so all indicators share one size and
        /// spacing; hardware protection tooltips are left unset here because their bit positions
        /// depend on the product identity that InitHwProtectLeds reads.
        /// </summary>
        public LedsConatiner(int ledWidth, Thickness ledMargin)
        {
            // Produces the text i²t by interpolating the superscript-two character; it is reused
            // in both the label and the tooltip of the i²t limitation LED.
            string i_t = $"i{'²'}t";

            LED_Abort = new Led { LedText = "Abort", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_16]; Indicates if the Abort input is activated (motor is forced to off state)" };

            LED_MinVBus = new Led { LedText = "MinVBus", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_4]; Indicates if the bus voltage is currently smaller than the parameter MinVBus" };
            LED_MaxVBus = new Led { LedText = "MaxVBus", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_3]; Indicates if the bus voltage is currently higher than the parameter MaxVBus" };
            LED_MaxVBusAbs = new Led { LedText = "MaxVBusAbs", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_6]; Indicates if the bus voltage is currently higher than the parameter MaxVBusAbs" };

            LED_CurrSat = new Led { LedText = "Curr. sat.", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_21]; Indicates if the control loop reached current saturation" };
            LED_VoltSat = new Led { LedText = "Volt. sat.", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_22]; Indicates if the control loop reached voltage saturation" };
            LED_VelSat = new Led { LedText = "Vel. sat.", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_23]; Indicates if the control loop reached velocity saturation" };

            LED_SatWarn = new Led { LedText = "Sat. warn.", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_13,14]; Indicates, by colors, if the various control signals are near to reach saturations. Refer to the manual for details."};
            // Created without a tooltip; it appears only in the list from GetCriticalList, and
            // only when withProgErr is true.
            LED_UProgErr = new Led { LedText = "U.P. error", Width = ledWidth, Margin = ledMargin };
            LED_NoCommut = new Led { LedText = "No auto-phase.", Width = ledWidth, Margin = ledMargin, ToolTip = $"StatReg[bit_0]; Indicates if {PerformAutoPhasing.AutoPhasing} has not yet successfully performed and must be done before enabling the drive" };
            LED_VBusWarn = new Led { LedText = "VBus warn.", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_7,8]; Indicates, by colors, if the bus voltage is near its limits. Refer to the manual for details" };
            LED_CurrWarn = new Led { LedText = "Curr. warn.", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_9,10]; Indicates, by colors, if the motor currents are near their limits. Refer to the manual for details" };
            LED_PwrTempWarn = new Led { LedText = "Power Temp.", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_11,12]; Indicates, by colors, if the power unit temperature is near its limit. Refer to the manual for details" };
            LED_MotorTempWarn = new Led { LedText = "Motor Temp.", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_15,16]; Indicates, by colors, if the motor temperature is near its limit. Refer to the manual for details" };
            LED_ITLimitation = new Led { LedText = $"{i_t} limit", Width = ledWidth, Margin = ledMargin, ToolTip = $"StatReg[bit_24,25]; Identifies that the {i_t} limitation is active and current command is limited to the continuous limit" };

            LED_CalcFilters = new Led { LedText = "Calc Filters", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_26]; Indicates that bi-quad filters definitions have been modified. CalcFilters is required" };
            LED_CalcFFailed = new Led { LedText = "Calc F. failed", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_27]; Indicates that CalcFilters failed. Need to correct bi-quad filters definitions and run again CalcFilters" };

            // Reflects ErrLog[1] rather than a status register bit and has no entry in
            // GetStatRegList, so that list never colors it.
            LED_ErrLogNotEmpty = new Led { LedText = "Error log", Width = ledWidth, Margin = ledMargin, ToolTip = "ErrLog[1]; Indicates that the Error Log at the controller is not empty. Right-click to clear the Log, Alt-Shift-L to open floating Log window" };

            LED_RLS = new Led { LedText = "RLS", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_17]; Indicates if the reverse limit switch is currently activated" };
            LED_FLS = new Led { LedText = "FLS", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_18]; Indicates if the forward limit switch is currently activated" };
            LED_LowPos = new Led { LedText = "Low pos.", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_19]; Indicates if the motor position is currently smaller than the reverse position limit (RevPosLim)" };
            LED_HighPos = new Led { LedText = "High pos.", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_20]; Indicates if the motor position is currently higher than the forward position limit (FwdPosLim)" };

            LED_StallStat = new Led { LedText = "Stepper Stall", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_31]; Indicates when 'Stepper Open Loop Stall' is detected (See Tune/STAL)" };
            LED_BrakeLock = new Led { LedText = "Brake Lock", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_29]; Indicates that the static brake is locked (or in process of locking). When off, the brake is released (or in the process of being released)" };
            LED_DynamicBrake = new Led { LedText = "Dyn. brake", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_28]; Indicates that the dynamic brake is activated" };
            LED_HomeSwitch = new Led { LedText = "Home switch", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_30]; Indicates whether the Home input (if defined) is activated" };

            LED_RegenerationOn = new Led { LedText = "Regen.", Width = ledWidth, Margin = ledMargin, ToolTip = "StatReg[bit_1]; Indicates of regeneration command is currently activated" };
            // These three LEDs show values other than StatReg, as their tooltips name, and none of
            // them is in GetStatRegList.
            LED_InTarget = new Led { LedText = "In Target", Width = ledWidth, Margin = ledMargin, ToolTip = "InTargetStat; Reports the In Target status" };
            LED_UserMode = new Led { LedText = "User mode", Width = ledWidth, Margin = ledMargin, ToolTip = "UserMode; Indicates if the user mode is 0 (white) or other (orange)" };
            LED_UPAutoExec = new Led { LedText = "U.P. autoexec", Width = ledWidth, Margin = ledMargin, ToolTip = "AutoExec; Indicates if user program auto-exec is enabled" };

            LED_HWProtections = new Led { LedText = "HW protections", Width = ledWidth, Margin = ledMargin, ToolTip = "HWProtectBits; Indicates that there is an active HW protection." };

            // Only text, width and margin are set for the protection LEDs here; InitHwProtectLeds
            // adds tooltips and visibility, and SetHWProtectBits sets their colors.
            LED_HWP_Safe = new Led { LedText = "Safety 1 or 2", Width = ledWidth, Margin = ledMargin };
            LED_HWP_MainEncDis = new Led { LedText = "Main enc. err.", Width = ledWidth, Margin = ledMargin };
            LED_HWP_CtrlACPwr = new Led { LedText = "Contrl. AC Pwr.", Width = ledWidth, Margin = ledMargin };
            LED_HWP_5VIO = new Led { LedText = "5V I/O", Width = ledWidth, Margin = ledMargin };
            LED_HWP_IPMFault = new Led { LedText = "IPM fault", Width = ledWidth, Margin = ledMargin };
            LED_HWP_bit_1 = new Led { LedText = "Inrush protect.", Width = ledWidth, Margin = ledMargin };
            LED_HWP_AuxEncDis = new Led { LedText = "Aux. enc. err.", Width = ledWidth, Margin = ledMargin };
            LED_HWP_MotorACPwr = new Led { LedText = "Motor AC Pwr.", Width = ledWidth, Margin = ledMargin };
            LED_HWP_5VISO = new Led { LedText = "5V ISO.", Width = ledWidth, Margin = ledMargin };

            LED_HWP_AmpTypeErr = new Led { LedText = "AmpType err.", Width = ledWidth, Margin = ledMargin };

            // Bits 29, 30 and 31 match the tooltips of the brake lock, home switch and stepper
            // stall LEDs; brake lock uses a white/yellow scheme, the other two white/red.
            BrakeLock_Data = new GeneralLed(LED_BrakeLock, 29, GeneralLed.Type.WhiteYelow);
            HomeSwitch_Data = new GeneralLed(LED_HomeSwitch, 30, GeneralLed.Type.WhiteRed);
            StallStat_Data = new GeneralLed(LED_StallStat, 31, GeneralLed.Type.WhiteRed);
        }

        /// <summary>
        /// Every decision here reads CommAPIWrapper.IdentityContainer, so the identity must be
        /// available first; the bit numbers written into the tooltips have to match the masks
        /// SetHWProtectBits tests in the same product branch, or a tooltip would name a different
        /// bit than the one coloring its LED.
        /// </summary>
        public void InitHwProtectLeds()
        {
            bool isMaser = CommAPIWrapper.IdentityContainer.IsCiMaster;
            // Each tooltip picks its bit list by master or not; for example, a master shows
            // 'HWProtectBits[bit_8,9]' for the safety LED and other products show
            // 'HWProtectBits[bit_0,6]', the two masks SetHWProtectBits tests in each branch.
            LED_HWP_Safe.ToolTip = $"HWProtectBits[bit_{(isMaser ? "8,9" : "0,6")}]; Indicates that Safety 1 or Safety 2 is active";
            LED_HWP_MainEncDis.ToolTip = $"HWProtectBits[bit_{(isMaser ? "10" : "2")}]; Indicates that there is a Main Encoder error";
            LED_HWP_5VIO.ToolTip = $"HWProtectBits[bit_{(isMaser ? "3" : "10")}]; Indicates that the 5v encoder or I/Os power is overloaded";
            LED_HWP_AuxEncDis.ToolTip = $"HWProtectBits[bit_{(isMaser ? "11" : "3")}]; Indicates that there is a Auxiliary encoder error";
            LED_HWP_CtrlACPwr.ToolTip = $"HWProtectBits[bit_{(isMaser ? "6" : "11")}]; Indicates that the unit doesn't receive control AC power";
            LED_HWP_IPMFault.ToolTip = $"HWProtectBits[bit_{(isMaser ? "13" : "12")}]; Indicates IGBT bridge fault";
            LED_HWP_5VISO.ToolTip = $"HWProtectBits[bit_{(isMaser ? "14" : "13")}]; Indicates fault in the 5v ISO (powering the power circuits)";
            LED_HWP_MotorACPwr.ToolTip = $"HWProtectBits[bit_{(isMaser ? "4,5" : "14,15")}]; Indicates that the VBus doesn't receive AC power";

            bool isEcNw3 = ProductsContainer.AGD155orEC(CommAPIWrapper.IdentityContainer.ProductType);
            bool isMcLin = CommAPIWrapper.IdentityContainer.ProductType == (int)CiDeviceType.MC70;
            bool isPCMotionDrv = CommAPIWrapper.IdentityContainer.ProductType == (int)CiDeviceType.PCMotionDrive;

            // The amplifier type conflict LED is visible only for products that are neither master
            // nor PCMotionDrive; for a master, SetHWProtectBits also paints it in the disabled
            // color.
            LED_HWP_AmpTypeErr.Visibility = isMaser || isPCMotionDrv ? Visibility.Hidden : Visibility.Visible;
            LED_HWP_AmpTypeErr.ToolTip = $"HWProtectBits[bit_9]; Indicates a conflict between the AmpType defined for A axis and the one defined for B axis";

            // Bit 1 means something different per product, so its label and tooltip are replaced
            // here. The checks run in order, so a product matching AGD155orEC gets the inrush text
            // first. Products matching none of the three tests have the LED hidden.
            if (isEcNw3)
            {
                LED_HWP_bit_1.LedText = "Inrush protect.";
                LED_HWP_bit_1.Visibility = Visibility.Visible;
                LED_HWP_bit_1.ToolTip = $"HWProtectBits[bit_1]; Indicates that inrush current protection is active";
            }
            else if (isMcLin)
            {
                LED_HWP_bit_1.LedText = "Overvoltage";
                LED_HWP_bit_1.Visibility = Visibility.Visible;
                LED_HWP_bit_1.ToolTip = $"HWProtectBits[bit_1]; Linear amplifier over-voltage";
            }
            else if (isPCMotionDrv)
            {
                LED_HWP_bit_1.LedText = "10.5v";
                LED_HWP_bit_1.Visibility = Visibility.Visible;
                LED_HWP_bit_1.ToolTip = $"HWProtectBits[bit_1]; Low voltage on internal 10.5v power supply";
            }
            else
            {
                LED_HWP_bit_1.Visibility = Visibility.Hidden;
            }

            // The five LEDs below stay visible only for a master or a product matching AGD155orEC;
            // MC70, PCMotionDrive and all other products hide them, and SetHWProtectBits paints
            // four of them, all but the auxiliary encoder LED, disabled for those non-master
            // products.
            Visibility excludeInMcLin = isMaser || isEcNw3 ? Visibility.Visible : Visibility.Hidden;
            LED_HWP_AuxEncDis.Visibility = excludeInMcLin;
            LED_HWP_CtrlACPwr.Visibility = excludeInMcLin;
            LED_HWP_IPMFault.Visibility = excludeInMcLin;
            LED_HWP_5VISO.Visibility = excludeInMcLin;
            LED_HWP_MotorACPwr.Visibility = excludeInMcLin;
        }

        /// <summary>
        /// Colors each protection LED from the raw word: CLR_RedDark when its bit or bits are set,
        /// InitialLedColor when clear, DisabledLedColor where a bit has no meaning for the product;
        /// ampType is read only for MC70 in the non-master branch.
        /// </summary>
        public void SetHWProtectBits(int hwProtectVal, int ampType)
        {
            // Any nonzero value lights the summary LED, including bits no single LED maps; on a
            // master, hwProtectVal = 0x80 (bit 7) turns only this LED red while every individual
            // LED stays at its initial color.
            LED_HWProtections.LedColor = hwProtectVal != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;

            // Master and other products use different bit layouts: hwProtectVal = 0x30 sets bits 4
            // and 5, which turns the motor AC power LED red on a master, while on other products
            // no individual LED tests those bits.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                LED_HWP_5VIO.LedColor = (hwProtectVal & (1 << 3)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                LED_HWP_MotorACPwr.LedColor = (hwProtectVal & (1 << 4)) != 0 || (hwProtectVal & (1 << 5)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                LED_HWP_CtrlACPwr.LedColor = (hwProtectVal & (1 << 6)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                LED_HWP_Safe.LedColor = (hwProtectVal & (1 << 8)) != 0 || (hwProtectVal & (1 << 9)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                LED_HWP_MainEncDis.LedColor = (hwProtectVal & (1 << 10)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                LED_HWP_AuxEncDis.LedColor = (hwProtectVal & (1 << 11)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                LED_HWP_IPMFault.LedColor = (hwProtectVal & (1 << 13)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                LED_HWP_5VISO.LedColor = (hwProtectVal & (1 << 14)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                // Bit 1 and the amplifier type conflict have no meaning in the master layout, so
                // both are painted disabled whatever hwProtectVal holds.
                LED_HWP_bit_1.LedColor = GeneralLed.DisabledLedColor;
                LED_HWP_AmpTypeErr.LedColor = GeneralLed.DisabledLedColor;
            }
            else
            {


                // On MC70, bit 1 (labelled overvoltage there) is evaluated only when ampType is
                // BLIN; with any other amplifier type the LED is shown disabled.
                if (CommAPIWrapper.IdentityContainer.ProductType == (int)CiDeviceType.MC70 && ampType != (int)AmpTypes.BLIN)
                    LED_HWP_bit_1.LedColor = GeneralLed.DisabledLedColor;
                else
                    LED_HWP_bit_1.LedColor = (hwProtectVal & (1 << 1)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                // Safety turns red if either bit 0 or bit 6 is set, so 0x01, 0x40 and 0x41 all
                // light it.
                LED_HWP_Safe.LedColor = (hwProtectVal & (1 << 0)) != 0 || (hwProtectVal & (1 << 6)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                LED_HWP_MainEncDis.LedColor = (hwProtectVal & (1 << 2)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                LED_HWP_AuxEncDis.LedColor = (hwProtectVal & (1 << 3)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                LED_HWP_AmpTypeErr.LedColor = (hwProtectVal & (1 << 9)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                LED_HWP_5VIO.LedColor = (hwProtectVal & (1 << 10)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;

                // Same AGD155orEC test as in InitHwProtectLeds; it decides whether bits 11 to 15
                // are evaluated or the four LEDs are shown disabled.
                bool isEcNw3 = ProductsContainer.AGD155orEC(CommAPIWrapper.IdentityContainer.ProductType);
                if (isEcNw3)
                {
                    LED_HWP_CtrlACPwr.LedColor = (hwProtectVal & (1 << 11)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                    LED_HWP_IPMFault.LedColor = (hwProtectVal & (1 << 12)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                    LED_HWP_5VISO.LedColor = (hwProtectVal & (1 << 13)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                    // Motor AC power combines two bits: 0x4000 (bit 14) or 0x8000 (bit 15) alone
                    // is enough to turn it red.
                    LED_HWP_MotorACPwr.LedColor = (hwProtectVal & (1 << 14)) != 0 || (hwProtectVal & (1 << 15)) != 0 ? Commons.CLR_RedDark : GeneralLed.InitialLedColor;
                }
                else
                {
                    LED_HWP_CtrlACPwr.LedColor = GeneralLed.DisabledLedColor;
                    LED_HWP_IPMFault.LedColor = GeneralLed.DisabledLedColor;
                    LED_HWP_5VISO.LedColor = GeneralLed.DisabledLedColor;
                    LED_HWP_MotorACPwr.LedColor = GeneralLed.DisabledLedColor;
                }
            }
        }

        /// <summary>
        /// Each call builds new GeneralLed bindings, except the last three shared instances.
        /// Entries are not in bit order (bit 15 precedes 13); two-bit warnings are registered by
        /// their lower bit with the WhiteYellowOrangeRed scheme, so bits 2, 5, 8, 10, 12, 14 and 25
        /// have no entry of their own.
        /// </summary>
        public List<GeneralLed> GetStatRegList() => new List<GeneralLed>
            {
                    new GeneralLed(LED_NoCommut, 0, GeneralLed.Type.RedWhite),
                    new GeneralLed(LED_RegenerationOn, 1, GeneralLed.Type.WhiteRed),
                    new GeneralLed(LED_MaxVBus, 3, GeneralLed.Type.WhiteRed),
                    new GeneralLed(LED_MinVBus, 4, GeneralLed.Type.WhiteRed),
                    new GeneralLed(LED_MaxVBusAbs, 6, GeneralLed.Type.WhiteRed),
                    new GeneralLed(LED_VBusWarn, 7, GeneralLed.Type.WhiteYellowOrangeRed),
                    new GeneralLed(LED_CurrWarn, 9, GeneralLed.Type.WhiteYellowOrangeRed),
                    new GeneralLed(LED_PwrTempWarn, 11, GeneralLed.Type.WhiteYellowOrangeRed),
                    new GeneralLed(LED_MotorTempWarn, 15, GeneralLed.Type.WhiteYellowOrangeRed),
                    new GeneralLed(LED_SatWarn, 13, GeneralLed.Type.WhiteYellowOrangeRed),
                    new GeneralLed(LED_Abort, 16, GeneralLed.Type.WhiteRed),
                    new GeneralLed(LED_RLS, 17, GeneralLed.Type.WhiteRed),
                    new GeneralLed(LED_FLS, 18, GeneralLed.Type.WhiteRed),
                    new GeneralLed(LED_LowPos, 19, GeneralLed.Type.WhiteRed),
                    new GeneralLed(LED_HighPos, 20, GeneralLed.Type.WhiteRed),
                    new GeneralLed(LED_CurrSat, 21, GeneralLed.Type.WhiteRed),
                    new GeneralLed(LED_VoltSat, 22, GeneralLed.Type.WhiteRed),
                    new GeneralLed(LED_VelSat, 23, GeneralLed.Type.WhiteRed),
                    new GeneralLed(LED_ITLimitation, 24, GeneralLed.Type.WhiteYellowOrangeRed),
                    new GeneralLed(LED_CalcFilters, 26, GeneralLed.Type.WhiteYelow),
                    new GeneralLed(LED_CalcFFailed, 27, GeneralLed.Type.WhiteRed),
                    new GeneralLed(LED_DynamicBrake, 28, GeneralLed.Type.WhiteYelow),
                    BrakeLock_Data,
                    HomeSwitch_Data,
                    StallStat_Data,
            };

        /// <summary>
        /// Returns a fixed ten-entry layout; when withProgErr is false, a new hidden filler takes
        /// the user program error slot, so the other nine positions stay the same.
        /// LED_HWProtections is included although it is not a status register LED.
        /// </summary>
        public List<Led> GetCriticalList(bool withProgErr) => new List<Led>
            {
                    LED_Abort,
                    LED_VelSat,
                    LED_VoltSat,
                    LED_MaxVBusAbs,
                    LED_MinVBus,
                    LED_HWProtections,
                    LED_CurrSat,
                    LED_SatWarn,
                    LED_MaxVBus,
                    withProgErr ? LED_UProgErr : LED_PlaceFiller,
            };

        /// <summary>
        /// LED_PlaceFiller is an expression-bodied property, so the two filler entries are two
        /// separate hidden Led objects; they pad the list so RLS, LowPos and ITLimitation take the
        /// first three of eight slots and FLS, HighPos and StallStat the last three.
        /// </summary>
        public List<Led> GetLimitsList()
        {
            List<Led> list = new List<Led>()
            {
                LED_RLS,
                LED_LowPos,
                LED_ITLimitation,
                LED_PlaceFiller,
                LED_PlaceFiller,
                LED_FLS,
                LED_HighPos,
                LED_StallStat,
            };
            return list;
        }

        /// <summary>
        /// Returns a new list over the same protection LED instances, in a fixed order that does
        /// not depend on the product; hidden members keep their slot because Visibility.Hidden,
        /// unlike Collapsed, still reserves layout space.
        /// </summary>
        public List<Led> GetHwProtectList() => new List<Led>
        {
            LED_HWP_Safe,
            LED_HWP_MainEncDis,
            LED_HWP_CtrlACPwr,
            LED_HWP_5VIO,
            LED_HWP_IPMFault,
            LED_HWP_bit_1,
            LED_HWP_AuxEncDis,
            LED_HWP_MotorACPwr,
            LED_HWP_5VISO,
            LED_HWP_AmpTypeErr
        };
    }
}
