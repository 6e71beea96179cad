/*
 * Records and charts a drive's sine/cosine encoder signals for one source and remembers how the
 * chart was set up. Initialize stores the source key, loads the display mode, record time and gap
 * from settings, and points both start buttons at a callback supplied by the caller. StartRec
 * turns the selected mode into chart vectors and a trigger, then hands the recording to the viewer
 * given through SetDataRecorder. That viewer must be set before StartRec runs. SaveSettings writes
 * the three values back under the same keys.
 */
using DataRecLib;
using DataRecLib.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Charter.DataRec;
using System.Windows.Controls;

namespace ConfigurationLib
{
    public partial class Config_Feedback_SinCosRec
    {
        /// <summary>
        /// When true, the sine-only and cosine-only modes are hidden from the combo box, and the
        /// chart unit label becomes µV instead of mV.
        /// </summary>
        private bool _IsAGFB = false;
        public bool IsAGFB
        {
            set 
            {
                _IsAGFB = value; 
                ITEM_0.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
                ITEM_1.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Config_Feedback_SinCosRec()
        {
            InitializeComponent();
        }

        private string _Source; // AS or AE
        private GraphicViewerControl _GVC = null;

        public void SetDataRecorder(GraphicViewerControl gvc)
        {
            _GVC = gvc;
        }

        /// <summary>
        /// Call this once per instance, because each call attaches another pair of click handlers.
        /// Both buttons run the same callback, so only their captions differ.
        /// </summary>
        internal void Initialize(string source, Action applySinCosDisplayAndStart)
        {
            _Source = source;
            SetAS_ApplyButton(false);

            // OnButtonClicked
            BTN_AS_Start.Click += (s, e) => applySinCosDisplayAndStart();
            BTN_AS_StartChanged.Click += (s, e) => applySinCosDisplayAndStart();

            // READ SETTINGS
            CBOX_AS_DisplayMode.SelectedIndex = GeneralServices.SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail($"Feedback_{source}_DisplayMode", 3);
            SLIDER_AS_RecTime.Value = GeneralServices.SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail($"Feedback_{source}_DisplayTime", 5);
            SLIDER_AS_RecGap.Value = GeneralServices.SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail($"Feedback_{source}_DisplayGap", 5);

            // The change handlers are attached only after the saved values are loaded, so loading
            // them does not switch to the "Apply and Start" button.
            CBOX_AS_DisplayMode.SelectionChanged += (s, e) => SetAS_ApplyButton(true);
            SLIDER_AS_RecTime.ValueChanged += (s, e) => SetAS_ApplyButton(true);
            SLIDER_AS_RecGap.ValueChanged += (s, e) => SetAS_ApplyButton(true);
        }

        internal void StartRec(string axis, string signals /* AS or AE */)
        {
            RecDataSetup.Chart chart;
            var vectors = new List<RecDataSetup.Vector>();
            double setPointOnTrigger = 0;

            // This only picks the unit text for the chart titles. No value is scaled here.
            var SignalSource = _IsAGFB ? "µV" : "mV"; // 2,5 µV or 2,5 mV

            // Modes 0 and 1 plot the positive and negative channels (indexes 1/2 or 4/5) and
            // trigger at 2500. Modes 2 and 3 leave the trigger set point at 0.
            switch (CBOX_AS_DisplayMode.SelectedIndex)
            {
                case 0: //"Sine = f(time)":
                    setPointOnTrigger = 2500; // 2500 mV or 2500 µV!

                    vectors.Add(new RecDataSetup.Vector(GetCanCode(axis, signals, 1), Colors.Red,  1, 6));
                    vectors.Add(new RecDataSetup.Vector(GetCanCode(axis, signals, 2), Colors.Blue, 1, 6));

                    chart = new RecDataSetup.Chart($"Positive Sine Signal ({signals}[1]) and Negative Sine Signal ({signals}[2]), [{SignalSource}]", vectors)
                    { IsShowMeasurements = true };
                    break;

                case 1: //"Cosine = f(time)":
                    setPointOnTrigger = 2500; // 2500 mV or 2500 µV!

                    vectors.Add(new RecDataSetup.Vector(GetCanCode(axis, signals, 4), Colors.Red,  1, 6));
                    vectors.Add(new RecDataSetup.Vector(GetCanCode(axis, signals, 5), Colors.Blue, 1, 6));

                    chart = new RecDataSetup.Chart($"Positive Cosine Signal ({signals}[4]) and Negative Cosine Signal ({signals}[5]), [{SignalSource}]", vectors)
                    { IsShowMeasurements = true };
                    break;

                case 2: //"Sine and Cosine = f(time)":
                    vectors.Add(new RecDataSetup.Vector(GetCanCode(axis, signals, 3), Colors.Red, 1, 6));
                    vectors.Add(new RecDataSetup.Vector(GetCanCode(axis, signals, 6), Colors.Blue, 1, 6));

                    chart = new RecDataSetup.Chart($"Sine Signal ({signals}[3]) and Cosine Signal ({signals}[6]), [{SignalSource}]", vectors)
                    { IsShowMeasurements = true };
                    break;

                // XY mode has a single vector, cosine (index 6). Sine (index 3) is passed to the
                // chart separately, and equal scaling keeps the plot from being stretched.
                case 3: //"Cosine = f(Sine, in XY coords.)":
                    vectors.Add(new RecDataSetup.Vector(GetCanCode(axis, signals, 6), Colors.Red, 0, 0, true)); //XY coords.

                    var triggerCanCode = GetCanCode(axis, signals, 3); // Sine

                    chart = new RecDataSetup.Chart($"Cosine = f(Sine), both [{SignalSource}]", vectors, triggerCanCode)
                    { IsEqualScale = true };
                    break;

                // An index with no case, including -1 when nothing is selected, records nothing
                // and leaves the buttons as they are.
                default:
                    return;
            }

            var rd = new RecDataSetup(SLIDER_AS_RecTime.Value, -1, true) { Resolution = SLIDER_AS_RecGap.Value };

            // The trigger always watches the first vector. In mode 0 that is signals[1] at 2500,
            // and in mode 3 it is the cosine vector at 0.
            var trigData = new CharterLib.TriggerParamsValues(5, vectors[0].CanCode, (int)setPointOnTrigger, -1, 0); // if Sine[1] or Sine[4], abs(2.5V)
            rd.TriggersParamsMgr.TriggersParams[0] = new CharterLib.TriggerParams(trigData, GC_Mode: 1, EdgeMode: 1);
            rd.TriggersParamsMgr.TriggersPosition = 10;

            rd.ChartsData.Add(chart);

            // _GVC is null until SetDataRecorder is called, so calling this earlier throws here.
            _GVC.SetRecordingData(rd);
            _GVC.StartExtAutoRecording();
            // Starting a recording switches back to the plain Start button. The control values are
            // stored only when SaveSettings is called.
            SetAS_ApplyButton(false);
        }

        /// <summary>
        /// Looks up the message by its mnemonic and returns 0 when the mnemonic is unknown.
        /// </summary>
        private static int GetCanCode(string axis, string signals, int index)
        {
            var data = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(signals);
            return data?.GetCanMessage(axis, index) ?? 0;
        }

        /// <summary>
        /// _Source comes from Initialize, so these keys match the ones read there. "F3" writes
        /// three decimals, and those strings are read back as doubles.
        /// </summary>
        internal void SaveSettings()
        {
            GeneralServices.SettingsHandler.Instance.SetSettingsData($"Feedback_{_Source}_DisplayMode", CBOX_AS_DisplayMode.SelectedIndex.ToString());
            GeneralServices.SettingsHandler.Instance.SetSettingsData($"Feedback_{_Source}_DisplayTime", SLIDER_AS_RecTime.Value.ToString("F3"));
            GeneralServices.SettingsHandler.Instance.SetSettingsData($"Feedback_{_Source}_DisplayGap", SLIDER_AS_RecGap.Value.ToString("F3"));
        }

        /// <summary>
        /// Exactly one of the two start buttons is visible at any time.
        /// </summary>
        internal void SetAS_ApplyButton(bool isChanged)
        {
            BTN_AS_Start.Visibility        = isChanged ? Visibility.Collapsed : Visibility.Visible;
            BTN_AS_StartChanged.Visibility = isChanged ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
