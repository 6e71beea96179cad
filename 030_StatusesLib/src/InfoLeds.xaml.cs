/*
 * Drives three indicator LEDs for the connection: green is lit while connected, yellow shows
 * whether any axis reports MotorOn, and red whether any axis reports ConFlt. Connect builds the
 * query list and starts a polling loop. SendQuery sends one bulk request, GotBulk updates the LEDs
 * and restarts a one-shot timer, and the timer's Elapsed calls SendQuery again. Polling pauses
 * during a controller reset and resumes when it ends. Whether to poll, and how often, are reread
 * from settings before every query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Timers;
using System.Threading;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using PCSuiteCommons;
using PCSuiteControls;
using GeneralServices;

namespace StatusesLib
{
    public partial class InfoLeds : UserControl
    {
        private bool _InResetProcess;
        private bool _Connected;

        private readonly BulkSender _SendBulk = new BulkSender(false);
        private readonly List<string> _MessagesList = new List<string>();
        private readonly List<string> _QueriesList = new List<string>() { "MotorOn", "ConFlt" };
        /// <summary>
        /// AutoReset is off, so each start gives a single tick; the loop continues only when
        /// GotBulk or GetIsUpdateInfoLeds starts the timer again.
        /// </summary>
        private readonly System.Timers.Timer _Timer = new System.Timers.Timer() { AutoReset = false };

        private readonly SolidColorBrush _GreenLedOn = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F0599346"));
        /// <summary>
        /// Each off brush keeps its on colour's RGB with a much lower alpha, giving a faint version
        /// of the same colour.
        /// </summary>
        private readonly SolidColorBrush _GreenLedOff = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1E599346"));
        private readonly SolidColorBrush _YellowLedOn = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F0BABA11"));
        private readonly SolidColorBrush _YellowLedOff = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1EBABA11"));
        private readonly SolidColorBrush _RedLedOff = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1EC41C19"));

        public InfoLeds()
        {
            InitializeComponent();
            SetLedsOff();

            CommAPIWrapper.Instance.OnResetProgress += delegate (bool inReset)
            {
                _InResetProcess = inReset;
                if (inReset)
                {
                    _Timer.Stop();
                    return;
                }

                SendQuery();
            };

            _Timer.Elapsed += delegate (object s, ElapsedEventArgs e)
            {
                _Timer?.Stop();
                SendQuery();
            };

            _SendBulk.OnDone += GotBulk;
        }

        public void Connect()
        {
            LED_Green.Background = _GreenLedOn;

            _MessagesList.Clear();
            // The list is grouped by query, not by axis. With 3 axes, entries 0 to 2 are MotorOn
            // and 3 to 5 are ConFlt, which is the layout IsStatusOn relies on through its offset.
            foreach (var query in _QueriesList)
            {
                for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
                {
                    _MessagesList.Add($"{i.ToAxis()}{query}");
                }
            }

            _Connected = true;
            SendQuery();
        }

        public void Disconnect()
        {
            _Connected = false;
            _Timer.Stop();
            SetLedsOff();
        }

        private void GotBulk(List<SyvaZoEventArgs> results, string error)
        {
            // Replies arriving after a disconnect or during a reset are dropped without restarting
            // the timer. Polling then stays stopped until Connect or the end of the reset calls
            // SendQuery.
            if (!CommAPIWrapper.Instance.IsConnected || !_Connected || _InResetProcess)
            {
                return;
            }

            if (!string.IsNullOrEmpty(error))
            {
                // On a bulk error the LEDs keep their last state, and the next poll is still
                // scheduled.
                _Timer.Start();
                return;
            }

            bool motorOn, conFlt;
            try
            {
                motorOn = IsStatusOn(results, 0);
                conFlt = IsStatusOn(results, CommAPIWrapper.IdentityContainer.NumberOfAxes);
                // The LED brushes are set through the dispatcher because WPF elements may only be
                // changed on the thread that owns them.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                {
                    LED_Yellow.Background = motorOn ? _YellowLedOn : _YellowLedOff;
                    LED_Red.Background = conFlt ? Commons.CLR_RedDark : _RedLedOff;
                }));
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.AddToHistory("Info Leds", e.Message, EDialogTheme.Normal);
            }

            // Reached after both a successful update and a logged parse failure, so one bad reply
            // does not end polling.
            _Timer.Start();
        }

        private bool IsStatusOn(List<SyvaZoEventArgs> results, int offset)
        {
            bool res = false;
            // ORs the block of NumberOfAxes replies starting at offset, so the LED is on if any
            // axis returns a nonzero value. Too few results or a non-integer reply throws, which
            // GotBulk catches and logs.
            for (int i = offset; i < offset + CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                if (i >= results.Count)
                {
                    throw new Exception($"Incorrect statuses query Bulk length: {results.Count} (expecting: {CommAPIWrapper.IdentityContainer.NumberOfAxes * _QueriesList.Count})");
                }

                SyvaZoEventArgs res1 = results[i];
                if (!int.TryParse(res1.MsgReceived, out int val1))
                {
                    throw new Exception($"Failed parsing status reply: Tx: {res1.MsgSent}; Rx: {res1.MsgReceived}");
                }

                res |= val1 != 0;
            }

            return res;
        }

        private void SetLedsOff()
        {
            LED_Green.Background = _GreenLedOff;
            LED_Yellow.Background = _YellowLedOff;
            LED_Red.Background = _RedLedOff;
        }

        private bool GetIsUpdateInfoLeds()
        {
            _Timer.Stop();

            // NeverUpdateAnyStatuses forces a rate of 0. Otherwise the rate is in seconds with a
            // default of 1, so a setting of 0.5 becomes a 500 ms interval.
            var updateInfoLedsRate = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("NeverUpdateAnyStatuses", false)
                ? 0
                : SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("Info_UpdateInfoLedsRate", 1);
            if (updateInfoLedsRate == 0)
            {
                // With updates off, yellow and red are hidden and the timer rechecks the settings
                // every 500 ms. Returning false keeps SendQuery from sending, so turning updates
                // back on takes effect at the next check.
                SetLedsVisibility(Visibility.Hidden);
                _Timer.Interval = 500;
                _Timer.Start();
            }
            else
            {
                SetLedsVisibility(Visibility.Visible);
                _Timer.Interval = updateInfoLedsRate * 1000;
            }

            return updateInfoLedsRate != 0;
        }

        private void SetLedsVisibility(Visibility visibility)
        {
            // Called from SendQuery, which also runs from the timer's Elapsed on a thread-pool
            // thread, hence the dispatcher.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
            {
                LED_Yellow.Visibility = visibility;
                LED_Red.Visibility = visibility;
            }));
        }

        private void SendQuery()
        {
            if (CommAPIWrapper.Instance.IsConnected && _Connected && !_InResetProcess && GetIsUpdateInfoLeds())
            {
                _SendBulk.Send(_MessagesList);
            }
        }
    }
}
