/*
 * Dialog that turns a distance and a number of events into EventRollCntr and EventRollOff by
 * dividing both by their greatest common divisor. The caller should read the results only when
 * Canceled is false. The last entered pair is saved to settings as "distance,events" when the
 * window closes, and is restored when it opens.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;

namespace FeedbackLib
{
    /// <summary>
    /// Interaction logic for GapSuggest.xaml
    /// </summary>
    public partial class GapSuggest : StyledWindow
    {
        public int EventRollCntr { get; private set; }
        public int EventRollOff { get; private set; }
        /// <summary>
        /// Starts true, so closing by Cancel or by the window frame reports a cancel; only a
        /// successful Calculate clears it.
        /// </summary>
        public bool Canceled { get; private set; } = true;

        public GapSuggest()
        {
            InitializeComponent();

            Window mainWindow = Application.Current.MainWindow;
            Owner = mainWindow;
            Left = mainWindow.Left + 50;
            Top = mainWindow.Top + 300;

            Closing += (s, e) =>
            {
                // When closing, remember the setting of the last used Roll Factors. Next time start with these values.
                SettingsHandler.Instance.SetSettingsData("Event_RollCounterAndOffset", SITB_FracDist.Value + "," + SITB_FracNumEvents.Value);
            };
            // Recall the last used Roll Factors - Start with these values.
            string[] savedRoll = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("Event_RollCounterAndOffset", "0,0").Split(',');
            // A malformed setting, such as text without a comma (savedRoll[1] out of range) or a
            // non-number, falls to the catch.
            try
            {
                SITB_FracDist.Value = int.Parse(savedRoll[0]);
                SITB_FracNumEvents.Value = int.Parse(savedRoll[1]);
            }
            catch
            {
                // Set zero in case the setting is corrupted
                SITB_FracDist.Value = 0;
                SITB_FracNumEvents.Value = 0;
            }
        }

        private void BTN_Calculate_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Verify that the values are acceptable
                if (SITB_FracDist.Value < 1)
                {
                    throw (new Exception(Local.EventControl_EventDistanceGreaterThanZero));
                }
                if (SITB_FracNumEvents.Value < 1)
                {
                    throw (new Exception("The number of events must be greater than zero."));
                }
                // The distance must be at least the number of events, so EventRollCntr never
                // exceeds the reduced distance.
                if (SITB_FracDist.Value < SITB_FracNumEvents.Value)
                {
                    throw (new Exception(Local.EventControl_EventDistanceGreaterThanOrEqualNumEvents));
                }

                // Example: distance 10 and 4 events give a GCD of 2, so EventRollCntr = 4 / 2 = 2
                // and EventRollOff = (10 / 2) % 2 = 1.
                int greatestCommonDivisor = CalculateGCD(SITB_FracDist.Value, SITB_FracNumEvents.Value);
                EventRollCntr = SITB_FracNumEvents.Value / greatestCommonDivisor;
                EventRollOff = (SITB_FracDist.Value / greatestCommonDivisor) % (SITB_FracNumEvents.Value / greatestCommonDivisor);
                Canceled = false;
                Close();
            }
            catch (Exception ex)
            {
                // Any failed check or arithmetic error keeps the dialog open and shows the message
                // in red.
                TBLOCK_Err.Text = ex.Message;
            }
        }

        /// <summary>
        /// Euclid's algorithm, e.g. (10, 4) becomes (4, 2), then (2, 0), and returns 2; with b = 0
        /// it returns a unchanged.
        /// </summary>
        private static int CalculateGCD(int a, int b)
        {
            while (b != 0)
            {
                var temp = b;
                b = a % b;
                a = temp;
            }
            return a;
        }

        private void BTN_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
