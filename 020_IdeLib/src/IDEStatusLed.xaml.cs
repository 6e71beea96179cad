/*
 * Shows one controller thread as a clickable number plus two LEDs, driven by the text of four text
 * boxes created in code that other code writes into. A change in the status or error box reparses
 * the status, which sets ProgStat, colours the status LED and, for a halted thread, checks the
 * error code. A change in either stack box recolours the stack LED from the two free-space values.
 * Clicking the number reports the thread through TargetThreadSelectedEvent, and SetIsTarget marks
 * it visually.
 */
using SyvaZo;
using SyvaZo.Services;
using PCSuiteCommons;
using PCSuiteControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IdeLib
{
    /// <summary>
    /// Interaction logic for IDEStatusLed.xaml
    /// </summary>
    public partial class IDEStatusLed : UserControl
    {
        /// <summary>
        /// Receives ThreadNum when the number is clicked; the control does not call SetIsTarget
        /// itself, so marking the target is left to the receiver.
        /// </summary>
        public Action<int> TargetThreadSelectedEvent { get; set; }
        /// <summary>
        /// Fired with ThreadNum after every status text that parses, whether the edit came from the
        /// status or the error box and even if the state did not change.
        /// </summary>
        public Action<int> ProgStatChangedEvent { get; set; }

        /// <summary>
        /// Write-only: true collapses the stack LED for good, while false leaves its visibility as
        /// it is.
        /// </summary>
        public bool IsStatusView
        {
            set { if (value) LED_Stack.Visibility = Visibility.Collapsed; }
        }

        private ThreadState _ProgStat;
        public ThreadState ProgStat
        {
            get { return _ProgStat; }

            // Any parsed integer can be cast in, so a value other than -1, 0 or 1 is stored but
            // leaves the LED colour and tooltip unchanged.
            private set
            {
                _ProgStat = value;

                switch (value)
                {
                    case ThreadState.NoUProg:
                        LED_Status.LedColor = Commons.CLR_Yellow;
                        LED_Status.ToolTip = String.Format("{0}[{1}], {2}[{3}]; No user program",
                            "ProgStat", ThreadNum, "ProgError", ThreadNum);
                        break;
                    // A halted thread counts as an error only when the error box holds a non-zero
                    // code, so the colour is chosen there.
                    case ThreadState.Halted: //dodatno provjeri da li je u errora
                        SetLedByProgErr(
                            String.Format("{0}[{1}], {2}[{3}]; Thread not running",
                                "ProgStat", ThreadNum, "ProgError", ThreadNum));
                        break;
                    case ThreadState.Running:
                        LED_Status.LedColor = Commons.CLR_GreenDark;
                        LED_Status.ToolTip = String.Format("{0}[{1}], {2}[{3}]; Thread is running",
                            "ProgStat", ThreadNum, "ProgError", ThreadNum);
                        break;
                }
            }
        }

        /// <summary>
        /// Updated only on the halted path; it keeps its last value while the thread runs or has no
        /// program.
        /// </summary>
        public bool IsError { get; private set; }

        private int _ThreadNum;
        public int ThreadNum
        {
            get { return _ThreadNum; }
            // Tooltips already built keep the old number until the next status or stack update.
            set
            {
                _ThreadNum = value;
                TBLOCK_ThreadIdx.Text = value.ToString();
            }
        }

        /// <summary>
        /// These boxes hold the values as display text; their TextChanged events, wired in the
        /// constructor, are what refresh the LEDs.
        /// </summary>
        public TextBox ProgStatTB { get; } = new TextBox();
        public TextBox ProgErrTB { get; } = new TextBox();

        //only in dev view
        public TextBox ExpStackTB { get; } = new TextBox();
        public TextBox CallStackTB { get; } = new TextBox();


        public IDEStatusLed()
        {
            InitializeComponent();
            BORDER_Thread_2.BorderBrush = Commons.CLR_Blue;

            // Both boxes share one handler because a halted status needs the error code, so a new
            // error value must rerun the status evaluation too.
            ProgStatTB.TextChanged += ProgStatOrErrTBOnTextChanged;
            ProgErrTB.TextChanged += ProgStatOrErrTBOnTextChanged;

            ExpStackTB.TextChanged += ProgStackTBOnTextChanged;
            CallStackTB.TextChanged += ProgStackTBOnTextChanged;
        }

        /// <summary>
        /// Target: blue number and outer border, with the inner blue border shown; otherwise
        /// everything reverts to black and the inner border is collapsed.
        /// </summary>
        public void SetIsTarget(Boolean isTarget)
        {
            if (isTarget)
            {
                TBLOCK_ThreadIdx.Foreground = Commons.CLR_Blue;
                BORDER_Thread_1.BorderBrush = Commons.CLR_Blue;
                BORDER_Thread_2.Visibility = Visibility.Visible;
            }
            else
            {
                TBLOCK_ThreadIdx.Foreground = Brushes.Black;
                BORDER_Thread_1.BorderBrush = Brushes.Black;
                BORDER_Thread_2.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Only the status text is parsed here; if it is not a number the LED is cleared and no
        /// event is raised.
        /// </summary>
        private void ProgStatOrErrTBOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (!NumbersHelper.TryParseDisplayInt(ProgStatTB.Text, out int progstat))
            {
                LED_Status.LedColor = Brushes.Transparent;
                return;
            }

            ProgStat = (ThreadState)progstat;
            ProgStatChangedEvent?.Invoke(ThreadNum);
        }

        /// <summary>
        /// Both values must parse; if either fails, the LED is cleared and the previous tooltip
        /// stays.
        /// </summary>
        private void ProgStackTBOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (!NumbersHelper.TryParseDisplayInt(ExpStackTB.Text, out int expStackDepth))
            {
                LED_Stack.LedColor = Brushes.Transparent;
                return;
            }
            if (!NumbersHelper.TryParseDisplayInt(CallStackTB.Text, out int callStackDepth))
            {
                LED_Stack.LedColor = Brushes.Transparent;
                return;
            }

            LED_Stack.ToolTip = String.Format("{0}[{1}], {2}[{3}]; Free space in the numeric stack: {4}, in the function call stack: {5}",
                "ProgExpDepth", ThreadNum, "ProgCallDepth", ThreadNum, expStackDepth, callStackDepth);

            // Values are free slots, so smaller is worse: expression 8 with call 12 gives yellow
            // because 8 is at most 10, while call 4 alone gives red.
            if (expStackDepth <= 6 || callStackDepth <= 4)
                LED_Stack.LedColor = Commons.CLR_RedDark;
            else if (expStackDepth <= 10 || callStackDepth <= 8)
                LED_Stack.LedColor = Commons.CLR_Yellow;
            else
                LED_Stack.LedColor = Brushes.Transparent;
        }

        /// <summary>
        /// zeroTooltip is shown only when the error code is zero; a non-zero code sets IsError and
        /// shows the description looked up for that code.
        /// </summary>
        private void SetLedByProgErr(string zeroTooltip)
        {
            int progStatCode;
            NumbersHelper.TryParseDisplayInt(ProgErrTB.Text, out progStatCode);

            if (progStatCode == 0)
            {
                IsError = false;
                LED_Status.LedColor = Brushes.Transparent;
                LED_Status.ToolTip = zeroTooltip;
            }
            else
            {
                IsError = true;
                LED_Status.LedColor = Commons.CLR_RedDark;
                string desc = ControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(progStatCode);
                LED_Status.ToolTip = String.Format("{0}[{1}], {2}[{3}]; Thread halted due to error ({4}): {5}",
                    "ProgStat", ThreadNum, "ProgError", ThreadNum, progStatCode, desc);
            }
        }

        private void LBL_ThreadIdx_OnMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TargetThreadSelectedEvent?.Invoke(ThreadNum);
        }

        public enum ThreadState
        {
            NoUProg = -1,
            Halted = 0,
            Running = 1
        }
    }
}
