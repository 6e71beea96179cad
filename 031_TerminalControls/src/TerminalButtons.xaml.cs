/*
 * Ten command buttons, each raising its own parameterless event when clicked. The control sends
 * nothing itself, so the host must subscribe to these events to act on them. Every handler passes
 * this control as sender with a new empty SimpleEvent_EventArgs, and uses a null-conditional call,
 * so a click with no subscriber does nothing. Each button is wired to its Click handler in the
 * XAML, one handler per event.
 */
using GeneralServices;
using System.Windows;
using System.Windows.Controls;

namespace TerminalControls
{
    public partial class TerminalButtons : UserControl
    {
        /// <summary>
        /// These events are raised from WPF Click handlers, so subscribers run on the UI thread,
        /// one per click.
        /// </summary>
        public event SimpleEvent SaveToFlashPressedEvent;
        public event SimpleEvent LoadFromFlashPressedEvent;
        public event SimpleEvent ResetPressedEvent;
        public event SimpleEvent ErrorLogEvent;
        public event SimpleEvent BeginMotionEvent;
        public event SimpleEvent StopMotionEvent;
        public event SimpleEvent StopRepetitiveEvent;
        public event SimpleEvent DisableDriveEvent;
        public event SimpleEvent EnableDriveEvent;
        /// <summary>
        /// Raised by the Auto Phasing button. Like the others, it carries no data, so subscribers
        /// must get any axis or state they need from elsewhere.
        /// </summary>
        public event SimpleEvent PerformAutoPhasing;

        public TerminalButtons()
        {
            InitializeComponent();
        }

        private void BTN_SaveToFlash_Click(object sender, RoutedEventArgs e)
        {
            SaveToFlashPressedEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        private void BTN_LoadFromFlash_Click(object sender, RoutedEventArgs e)
        {
            LoadFromFlashPressedEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        private void BTN_Reset_Click(object sender, RoutedEventArgs e)
        {
            ResetPressedEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        private void BTN_ErrorLog_Click(object sender, RoutedEventArgs e)
        {
            ErrorLogEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        private void BTN_BeginMotion_Click(object sender, RoutedEventArgs e)
        {
            BeginMotionEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        private void BTN_StopMotion_Click(object sender, RoutedEventArgs e)
        {
            StopMotionEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        private void BTN_StopRepetitive_Click(object sender, RoutedEventArgs e)
        {
            StopRepetitiveEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        private void BTN_DisableDrive_Click(object sender, RoutedEventArgs e)
        {
            DisableDriveEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        private void BTN_EnableDrive_Click(object sender, RoutedEventArgs e)
        {
            EnableDriveEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        private void BTN_PerformAutoPhasing_Click(object sender, RoutedEventArgs e)
        {
            PerformAutoPhasing?.Invoke(this, new SimpleEvent_EventArgs());
        }
    }
}
