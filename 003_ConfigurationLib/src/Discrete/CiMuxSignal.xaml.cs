/*
 * Holds one port's signal row: a combo whose index encodes the device selection shifted by one,
 * because index 0 means the port is not a source. The parent fills it with SetSignalCombo, loads
 * it with SetCiMuxSel or SetCiMuxDir, and reads it back with GetCiMuxSelSetDefaultIfUnknown. Each
 * selection change marks the row and calls the parent back; loads made by code clear that mark
 * afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using PCSuiteCommons;
using StatusesLib;
using System;

namespace ConfigurationLib.Discrete
{
    /// <summary>
    /// Interaction logic for CiMuxSignal.xaml
    /// </summary>
    public partial class CiMuxSignal 
    {
        internal char    Port { get; }
        internal bool    DataChanged { get; private set; }
        private readonly Action OnRefreshSetup;
        
        /// <summary>
        /// Index -1, meaning nothing is selected, counts as grey too.
        /// </summary>
        internal bool    IsGrey => CBOX_What.SelectedIndex < 1;

        internal CiMuxSignal(char port, Action onRefreshSetup)
        {
            InitializeComponent();
            Port = port;
            OnRefreshSetup = onRefreshSetup;
            TBLOCK_Port.Text = $"Port {port}:";
            CC_Arrow.Visibility = Visibility.Hidden;
        }

        internal void SetSignalCombo(int nInputs, bool isConnected)
        {
            // Detached while rebuilding, so that clearing and refilling the items fires no
            // refreshes.
            CBOX_What.SelectionChanged -= OnSignalChanged;
            CBOX_What.Items.Clear();
            CBOX_What.Items.Add("Not a Source");
            for (var i = 1; i <= 3; i++)
                CBOX_What.Items.Add($"Event #{i}");
            for (var i = 1; i <= 5; i++)
                CBOX_What.Items.Add($"Reserved #{i}");
            // Layout: 0 'Not a Source', 1-3 events, 4-8 reserved, discrete inputs from 9, and a
            // disabled unknown entry last. With 4 inputs that gives inputs at 9-12 and unknown at
            // 13.
            for (var i = 1; i <= nInputs; i++)
                CBOX_What.Items.Add($"Discrete Input #{i}");
            CBOX_What.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr, IsEnabled = false });
            CBOX_What.SelectionChanged += OnSignalChanged;
            CBOX_What.IsEnabled = isConnected;
        }

        internal void SetCiMuxDir()
        {
            CBOX_What.SelectedIndex = 0;
            // Setting the index fires OnSignalChanged, which marks the row as changed; clearing it
            // afterwards keeps loaded values from looking like edits.
            ClearChanged();
        }

        internal void SetCiMuxSel(int ciMuxSel)
        {
            ciMuxSel++; // Because list index 0 is CiMuxDir - Not a Source.
            // Values past the list fall onto the unknown entry: with 14 items, a device value of
            // 20 becomes 21 and is clamped to 13.
            CBOX_What.SelectedIndex = ciMuxSel >= CBOX_What.Items.Count ? CBOX_What.Items.Count - 1 : ciMuxSel;
            ClearChanged();
        }

        internal void SetInvalid()
        {
            BRDR_Round.Background = System.Windows.Media.Brushes.IndianRed;
            CC_Arrow.Visibility = Visibility.Hidden;
        }

        internal void SetValid()
        {
            BRDR_Round.Background = IsGrey ? System.Windows.Media.Brushes.LightGray : Commons.CLR_MainBG;
            CC_Arrow.Visibility = IsGrey ? Visibility.Hidden : Visibility.Visible;
        }

        internal int GetCiMuxSelSetDefaultIfUnknown()
        {
            // Unknown is replaced by index 9, the first discrete input, which fires
            // OnSignalChanged; the return value is then 8, and 'Not a Source' returns -1.
            if (CBOX_What.SelectedIndex == CBOX_What.Items.Count - 1)
                CBOX_What.SelectedIndex = 9; // DI #1
            return CBOX_What.SelectedIndex - 1; // compensate for list index 0 being 'not a source'
        }

        internal void ClearChanged()
        {
            CBOX_What.Foreground = System.Windows.Media.Brushes.Black;
            DataChanged = false;
        }

        private void OnSignalChanged(object sender, SelectionChangedEventArgs e)
        {
            SetValid();
            CBOX_What.Foreground = Commons.CLR_Blue;
            DataChanged = true;
            // The parent revalidates all rows after every change, including changes made by code.
            OnRefreshSetup?.Invoke();
        }
    } // CiMuxSignal
}
