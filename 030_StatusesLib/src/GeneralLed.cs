/*
 * Maps a numeric status value onto the colour and tooltip of one Led control. Each instance pairs
 * the Led with a mapping kind, plus a bit index or a command string depending on which constructor
 * was used. Handle picks a brush by LedType. The InTarget and ProgStatAll paths also rewrite the
 * tooltip with a description of the current state. The tooltip captured at construction or passed
 * to SetTooltip is kept aside so RestoreTooltip can put it back after those handlers or
 * HandleNotConnectedRemote have replaced it.
 */
using PCSuiteCommons;
using PCSuiteControls;
using System.Windows.Media;
using System.Windows.Threading;

namespace StatusesLib
{
    // Single use object that holds a status item and its number (useful for some operational maps)
    public class GeneralLed
    {
        /// <summary>
        /// Selects which mapping Handle applies to a value; each of the eight named kinds has its
        /// own case there.
        /// </summary>
        public enum Type
        {
            WhiteRed,
            RedWhite,
            WhiteYellowOrangeRed,
            WhiteYelow,
            WhiteYelowNormal, // white - yelow
            WhiteOrange,
            ProgStatAll,
            InTarget,
            // The names other hosts give the same kinds
            Dbl = WhiteYellowOrangeRed,
            UserProgAll = ProgStatAll
        }

        /// <summary>
        /// Holds the tooltip that RestoreTooltip brings back. The status handlers write
        /// TheLed.ToolTip without updating this field, so the saved text survives them.
        /// </summary>
        private object _Tooltip;// old tooltip

        public static readonly Brush InitialLedColor = Brushes.Transparent;
        public static readonly Brush DisabledLedColor = Brushes.DarkGray;

        public Type LedType { get; set; }
        public Led TheLed { get; }
        public int Bit { get; }
        public string Command { get; }

        // ctor for single led
        public GeneralLed(Led led, Type type, string command)
        {
            TheLed = led;
            // The single-led form fixes Bit at 0 and keeps the command; Handle itself reads
            // neither Bit nor Command.
            Bit = 0;
            LedType = type;
            _Tooltip = led.ToolTip;
            Command = command;
        }

        // ctor for led group
        public GeneralLed(Led led, int bit, Type type)
        {
            TheLed = led;
            // The group form stores the given bit and leaves Command null.
            Bit = bit;
            LedType = type;
            _Tooltip = led.ToolTip;
            Command = null;
        }

        public void SetTooltip(object tooltip)
        {
            // Unlike RestoreTooltip, this writes the control directly rather than through the
            // Dispatcher, so in WPF it must be called on the Led's own thread.
            TheLed.ToolTip = tooltip;
            _Tooltip = tooltip;
        }

        public void RestoreTooltip()
        {
            // Invoke blocks until the Led's thread runs the lambda, which reads _Tooltip at that
            // moment.
            TheLed.Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)
            (
                () => { TheLed.ToolTip = _Tooltip; }
            ));
        }

        // Sets the led state to their initial value.
        public void Clear()
        {
            TheLed.LedColor = InitialLedColor;
        }

        // Handle has the generic status handling as required by the MonitorVarFlags
        // When Led handling must be done differently use custom Handle per Led
        public void Handle(int value)
        {
            switch (LedType)
            {
                case Type.WhiteRed:
                    // Only 0 clears the led; any other value, such as 5 or -1, shows red.
                    TheLed.LedColor = value == 0 ? Brushes.Transparent : Commons.CLR_RedDark;
                    break;
                case Type.RedWhite:
                    // The inverse mapping: only 1 clears the led, so 0 shows red.
                    TheLed.LedColor = value == 1 ? Brushes.Transparent : Commons.CLR_RedDark;
                    break;
                case Type.WhiteYellowOrangeRed:
                    HandleWhiteYellowOrengeRed(value);
                    break;
                case Type.ProgStatAll:
                    HandleProgStatAllLed(value);
                    break;
                case Type.WhiteYelow:
                    // Only exactly 1 lights yellow here, so 2 gives transparent, while
                    // WhiteYelowNormal below lights yellow for any non-zero value, 2 included.
                    TheLed.LedColor = value == 1 ? Commons.CLR_Yellow : Brushes.Transparent;
                    break;
                case Type.WhiteYelowNormal:
                    TheLed.LedColor = value == 0 ? Brushes.Transparent : Commons.CLR_Yellow;
                    break;
                case Type.WhiteOrange:
                    TheLed.LedColor = value == 0 ? Brushes.Transparent : Commons.CLR_Orange;
                    break;
                case Type.InTarget:
                    HandleInTargetLed(value);
                    break;
            }
        }
        public void HandleNotConnectedRemote()
        {
            // The colour is set on the calling thread, while the tooltip is marshalled through the
            // Dispatcher; the saved tooltip stays in _Tooltip for RestoreTooltip.
            TheLed.LedColor = DisabledLedColor;
            TheLed.Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)(() => { TheLed.ToolTip = "Remote Central-i unit disconnected. Data is invalid."; }));
        }
        private void HandleWhiteYellowOrengeRed(int value)
        {
            // Values 1 to 3 escalate from yellow through orange to red; 0 and anything out of
            // range, such as 4, leave the led transparent.
            switch (value)
            {
                case 1:
                    TheLed.LedColor = Commons.CLR_Yellow;
                    break;
                case 2:
                    TheLed.LedColor = Commons.CLR_Orange;
                    break;
                case 3:
                    TheLed.LedColor = Commons.CLR_RedDark;
                    break;
                default:
                    TheLed.LedColor = Brushes.Transparent;
                    break;
            }
        }


        private void HandleInTargetLed(int value)
        {
            // The tooltip is this prefix plus the state text. For example, 7 hits the default,
            // giving red and "Now: Unknown (7)".
            string Status1 = "InTargetStat; Reports the In Target status. ";
            switch (value)
            {
                case 0:
                    // Values 0 and 1 both clear the led and differ only in their tooltip text.
                    TheLed.LedColor = Brushes.Transparent;
                    Status1 += "Now: Motor Off";
                    break;
                case 1:
                    TheLed.LedColor = Brushes.Transparent;
                    Status1 += "Now: Motor On, no motion";
                    break;
                case 2:
                    TheLed.LedColor = Commons.CLR_Orange;
                    Status1 += "Now: In motion";
                    break;
                case 3:
                    TheLed.LedColor = Commons.CLR_Yellow;
                    Status1 += "Now: Waiting for settling";
                    break;
                case 4:
                    TheLed.LedColor = Commons.CLR_GreenDark;
                    Status1 += "Now: In Target";
                    break;
                default:
                    TheLed.LedColor = Commons.CLR_RedDark;
                    Status1 += $"Now: Unknown ({value})";
                    break;
            }
            TheLed.Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)(() => { TheLed.ToolTip = Status1; }));
        }

        private void HandleProgStatAllLed(int value)
        {
            string Status1 = "ProgStatAll; Indicates the status of all user program threads. ";
            switch (value)
            {
                // Here -1 is a valid state shown in yellow, while an unrecognised value falls to
                // transparent rather than red as in HandleInTargetLed.
                case -1:
                    TheLed.LedColor = Commons.CLR_Yellow;
                    Status1 += "Now: No user program in the controller";
                    break;
                case 0:
                    TheLed.LedColor = Brushes.Transparent;
                    Status1 += "Now: No user program thread is running";
                    break;
                case 1:
                    TheLed.LedColor = Commons.CLR_GreenDark;
                    Status1 += "Now: At least one user program thread is running";
                    break;
                case 2:
                    TheLed.LedColor = Commons.CLR_RedDark;
                    Status1 += "Now: At least one user program thread halted due to error";
                    break;
                default:
                    TheLed.LedColor = Brushes.Transparent;
                    Status1 += $"Now: Unknown ({value})";
                    break;
            }
            TheLed.Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)(() => { TheLed.ToolTip = Status1; }));
        }
    }
}
