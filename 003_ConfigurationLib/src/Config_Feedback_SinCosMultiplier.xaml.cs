/*
 * Lets the user pick a multiplier code and a maximum input frequency, and turns the frequency
 * choice into a raw parameter value. Selecting a multiplier relabels the frequency entries with
 * fixed base rates divided by the multiplier's Tag, then notifies OnMultiplierChanged.
 * TrySetMaxInFreq checks the choices and writes the matching raw value from MaxInFreqVals into a
 * hidden SmartIntTextBox; GetCommands exposes that box as SinCosSetup[8] and the multiplier as
 * SinCosSetup[6]. After an upload, OnUploadEnded maps the received raw value back to a frequency
 * entry. Item Tags carry the numeric values, and a null Tag marks a code with no usable value.
 */
using GeneralComms;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LocalResources = QualaTix.Local;

namespace ConfigurationLib
{
    public partial class Config_Feedback_SinCosMultiplier
    {
        /// <summary>
        /// Kept as fields so SetAGD101 can later enable, show and assign values to codes 0–2, which
        /// start disabled, collapsed and with null Tags.
        /// </summary>
        private readonly ComboBoxItem AGD101_0;
        private readonly ComboBoxItem AGD101_1;
        private readonly ComboBoxItem AGD101_2;

        public Action OnMultiplierChanged { get; set; }

        /// <summary>
        /// The selected index is the multiplier code itself, because codes 0–31 each have their own
        /// item in order.
        /// </summary>
        public int SinCosSetup_6 => CBOX_Multiplier.SelectedIndex;

        /// <summary>
        /// Reads the selected item's Tag, the multiplier value behind the code; for example, code 3
        /// gives 8192.
        /// </summary>
        public int SinCosSetup_6_Actual => (int)(CBOX_Multiplier.SelectedItem as ComboBoxItem).Tag;

        public int SinCosSetup_8 => _SITB_SinCosSetup_8.Value;

        /// <summary>
        /// Not part of the layout. It holds the raw value that TrySetMaxInFreq writes and an upload
        /// fills, and GetCommands pairs it with SinCosSetup[8].
        /// </summary>
        private readonly SmartIntTextBox _SITB_SinCosSetup_8 = new SmartIntTextBox();

        /// <summary>
        /// Raw codes in the same order as the frequency entries, so an entry's index selects its
        /// raw value. The unknown entry sits one past the end.
        /// </summary>
        private static readonly List<int> MaxInFreqVals = new List<int>
        {
            4, 16642, 16898, 17154, 18178, 19202, 20226, 21250, 22274, 23298, 24322, 25346
        };

        public Config_Feedback_SinCosMultiplier()
        {
            InitializeComponent();
            TBLOCK_SinCosNote.Visibility = Visibility.Collapsed;
            AGD101_0 = new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $@"0 - {LocalResources.NA}", Tag = null };
            AGD101_1 = new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $@"1 - {LocalResources.NA}", Tag = null };
            AGD101_2 = new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $@"2 - {LocalResources.NA}", Tag = null };
            CBOX_Multiplier.Items.Add(AGD101_0);
            CBOX_Multiplier.Items.Add(AGD101_1);
            CBOX_Multiplier.Items.Add(AGD101_2);
            // Powers of two from 2^13 down to 2^3 get code 16 - i, so code 3 carries 8192 and code
            // 13 carries 8, keeping each item's index equal to its code.
            for (int i = 13; i >= 3; i--)
            {
                var val = (int)Math.Pow(2, i);
                CBOX_Multiplier.Items.Add(new ComboBoxItem { Content = $@"{16 - i} - {val}", Tag = val });
            }
            // Codes 14 and 15 have no value. Codes 16–31 carry fixed values but stay disabled and
            // collapsed, so the user cannot pick them, yet they still hold a value when selected
            // by index.
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $@"14 - {LocalResources.NA}", Tag = null });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $@"15 - {LocalResources.NA}", Tag = null });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{16} - {2000}", Tag = 2000});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{17} - {1600}", Tag = 1600});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{18} - {1000}", Tag = 1000});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{19} - {800}", Tag = 800});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{20} - {500}", Tag = 500});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{21} - {400}", Tag = 400});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{22} - {250}", Tag = 250});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{23} - {125}", Tag = 125});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{24} - {320}", Tag = 320});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{25} - {160}", Tag = 160});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{26} - {80}", Tag = 80});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{27} - {40}", Tag = 40});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{28} - {200}", Tag = 200});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{29} - {100}", Tag = 100});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{30} - {50}", Tag = 50});
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = $"{31} - {25}", Tag = 25});
            // The unknown entry is index 32 with a null Tag; InitForAutoTune selects it.
            CBOX_Multiplier.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr, Tag = null });
            // Frequency entries start blank until CBOX_Multiplier_OnSelectionChanged fills their
            // text and Tags.
            for (int i = 0; i < MaxInFreqVals.Count; i++)
            {
                CBOX_MaxInFreq.Items.Add(new ComboBoxItem());
            }
            CBOX_MaxInFreq.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });
        }

        /// <summary>
        /// Switches codes 0–2 between usable entries carrying 65536, 32768 and 16384 and disabled,
        /// collapsed entries with null Tags.
        /// </summary>
        public void SetAGD101(bool isAgd101)
        {
            AGD101_0.IsEnabled = isAgd101;
            AGD101_1.IsEnabled = isAgd101;
            AGD101_2.IsEnabled = isAgd101;
            AGD101_0.Visibility = isAgd101 ? Visibility.Visible : Visibility.Collapsed;
            AGD101_1.Visibility = isAgd101 ? Visibility.Visible : Visibility.Collapsed;
            AGD101_2.Visibility = isAgd101 ? Visibility.Visible : Visibility.Collapsed;
            AGD101_0.Content = $@"0 - {(isAgd101 ? @"65536" : LocalResources.NA)}";
            AGD101_1.Content = $@"1 - {(isAgd101 ? @"32768" : LocalResources.NA)}";
            AGD101_2.Content = $@"2 - {(isAgd101 ? @"16384" : LocalResources.NA)}";
            if (isAgd101)
            {
                AGD101_0.Tag = 65536;
                AGD101_1.Tag = 32768;
                AGD101_2.Tag = 16384;
            }
            else
            {
                AGD101_0.Tag = null;
                AGD101_1.Tag = null;
                AGD101_2.Tag = null;
            }
        }

        /// <summary>
        /// Selects the unknown entry in both lists.
        /// </summary>
        public void InitForAutoTune()
        {
            CBOX_Multiplier.SelectedIndex = CBOX_Multiplier.Items.Count - 1;
            CBOX_MaxInFreq.SelectedIndex = CBOX_MaxInFreq.Items.Count - 1;
        }

        /// <summary>
        /// With no multiplier selected, the selection handler finds no Tag and disables the
        /// frequency list.
        /// </summary>
        public void Clear()
        {
            CBOX_Multiplier.SelectedIndex = -1;
            CBOX_MaxInFreq.SelectedIndex = -1;
        }

        internal List<MsgToControlArgs> GetCommands()
        {
            return new List<MsgToControlArgs>
            {
                new MsgToControlArgs("SinCosSetup[6]", CBOX_Multiplier),
                new MsgToControlArgs("SinCosSetup[8]", _SITB_SinCosSetup_8)
            };
        }

        /// <summary>
        /// The panel and its note are shown only while sine/cosine feedback is selected.
        /// </summary>
        internal void OnEncTypeChanged(bool sinCosSelected)
        {
            Visibility = sinCosSelected ? Visibility.Visible : Visibility.Collapsed;
            TBLOCK_SinCosNote.Visibility = sinCosSelected ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Checks run in order: first the unknown entry is rejected, then any frequency above 250,
        /// then a multiplier whose Tag is null. Only after all three pass is the raw value stored.
        /// For example, multiplier 8192 with entry 11 gives 2048000 / 8192 = 250.00 and passes,
        /// while multiplier 4096 gives 500 and is rejected.
        /// </summary>
        public void TrySetMaxInFreq()
        {
            if (CBOX_MaxInFreq.SelectedIndex < 0 || CBOX_MaxInFreq.SelectedIndex == CBOX_MaxInFreq.Items.Count - 1)
            {
                throw new Exception(LocalResources.MaxInFreqUnknown);
            }
            if (((ComboBoxItem)CBOX_MaxInFreq.SelectedItem)?.Tag is double freq && freq > 250)
            {
                throw new Exception(LocalResources.MaxInFreqExceed);
            }
            if (((ComboBoxItem)CBOX_Multiplier.SelectedItem)?.Tag == null)
            {
                throw new Exception(LocalResources.MultiplierNotSet);
            }
            _SITB_SinCosSetup_8.Value = MaxInFreqVals[CBOX_MaxInFreq.SelectedIndex];
        }

        /// <summary>
        /// A raw value found in the list selects its entry, so 16898 selects entry 2. Any other
        /// value selects the unknown entry.
        /// </summary>
        internal void OnUploadEnded()
        {
            var ind = MaxInFreqVals.IndexOf(_SITB_SinCosSetup_8.Value);
            CBOX_MaxInFreq.SelectedIndex = ind >= 0 && ind < CBOX_MaxInFreq.Items.Count - 1 ? ind : CBOX_MaxInFreq.Items.Count - 1;
            ClearStuffChanged();
        }

        internal void ClearStuffChanged()
        {
            CBOX_MaxInFreq.Foreground = Brushes.Black;
        }

        /// <summary>
        /// Shows the selected entry's raw code in hex. Selecting the unknown entry or index -1
        /// leaves the previous text.
        /// </summary>
        private void CBOX_MaxInFreq_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CBOX_MaxInFreq.SelectedIndex >= 0 && CBOX_MaxInFreq.SelectedIndex < MaxInFreqVals.Count)
            {
                TBOX_FCTR_Stat.Text = $"(raw: 0x{MaxInFreqVals[CBOX_MaxInFreq.SelectedIndex]:X})";
            }
        }

        /// <summary>
        /// A null Tag disables the frequency list, which keeps its old labels and Tags. This covers
        /// codes 14 and 15, the unknown entry, and codes 0–2 when SetAGD101 is off.
        /// </summary>
        private void CBOX_Multiplier_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var values = new double[MaxInFreqVals.Count];
            var multiplierObj = (CBOX_Multiplier.SelectedItem as ComboBoxItem)?.Tag;
            if (multiplierObj == null)
            {
                CBOX_MaxInFreq.IsEnabled = false;
                return;
            }
            CBOX_MaxInFreq.IsEnabled = true;
            var multiplier = (int)multiplierObj;
            // Each entry is a fixed base rate divided by the multiplier. For multiplier 8, entry 0
            // is 150.00 and entry 11 is 256000.00; for 65536, entry 11 is 31.25.
            values[0] = 1200.0 / multiplier;
            values[1] = 2000.0 / multiplier;
            values[2] = 4000.0 / multiplier;
            values[3] = 8000.0 / multiplier;
            values[4] = 16000.0 / multiplier;
            values[5] = 32000.0 / multiplier;
            values[6] = 64000.0 / multiplier;
            values[7] = 128000.0 / multiplier;
            values[8] = 256000.0 / multiplier;
            values[9] = 512000.0 / multiplier;
            values[10] = 1024000.0 / multiplier;
            values[11] = 2048000.0 / multiplier;
            // Only the first twelve items are relabeled, so the unknown entry keeps its text.
            for (int i = 0; i < values.Length; i++)
            {
                var item = ((ComboBoxItem)CBOX_MaxInFreq.Items[i]);
                item.Content = $"{i} - {values[i]:F2}";
                item.Tag = values[i];
            }
            // Listeners run after the labels and Tags are updated, so they see the new
            // frequencies.
            OnMultiplierChanged?.Invoke();
        }
    }
}
