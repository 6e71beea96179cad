/*
 * Builds one pair of rows per axis that choose where each port's multiplexed data comes from. A
 * signal row picks a local source, and a unit row, used when the signal is 'Not a Source', takes
 * another port's signal. InitUiOnConnect creates the rows, UpdateParameters loads them from device
 * parameters, and FillParamsForApplyAll writes the choices back and clears the change marks. Every
 * row change calls OnRefreshSetup, which re-checks each pair, draws the links and sets IsValid and
 * the note texts. Both lists are indexed by axis number, so InitUiOnConnect must run before the
 * other calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using SyvaZo;
using SyvaZo.Services;
using DataRecLib;
using GeneralComms;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;
using MMsgBox = PCSuiteControls.ModalDialogHandler;

namespace ConfigurationLib.Discrete
{
    /// <summary>
    /// Interaction logic for CIMultiplexer.xaml
    /// </summary>
    public partial class CiMultiplexer
    {
        internal const string CiMuxStr = "Central-i Remote Signals Multiplexer";

        /// <summary> This holds Signals controls separately, for easier handling </summary>
        private readonly List<CiMuxSignal> Signals = new List<CiMuxSignal>();

        /// <summary> This holds Units controls separately, for easier handling </summary>
        private readonly List<CiMuxUnit> Units = new List<CiMuxUnit>();

        internal bool         DataChanged => Signals.Any(d => d.DataChanged) || Units.Any(d => d.DataChanged);
        /// <summary>
        /// False until OnRefreshSetup first runs; after that it holds the result of the last check.
        /// </summary>
        internal bool         IsValid { get; private set; }

        internal CiMultiplexer()
        {
            InitializeComponent();
        }

        internal void InitUiOnConnect()
        {
            // Clearing first makes a reconnect rebuild the rows instead of appending a second set.
            HideUI();

            for (var i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                var port = i.ToAxis();
                var signal = new CiMuxSignal(port, OnRefreshSetup);
                Signals.Add(signal);
                SP_SourceSignal.Children.Add(signal);

                var unit = new CiMuxUnit(port, OnRefreshSetup);
                Units.Add(unit);
                SP_SourceUnit.Children.Add(unit);
            }
        }

        internal void HideUI()
        {
            TBLOCK_NoteB.Visibility = Visibility.Collapsed;
            TBLOCK_NoteR.Visibility = Visibility.Collapsed;
            Signals.Clear();
            Units.Clear();
            SP_SourceSignal.Children.Clear();
            SP_SourceUnit.Children.Clear();
            GRID_Lines.Children.Clear();
        }

        internal void UpdateParameters(IOsParams ip)
        {
            for (var i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                var nInputs = CiCommons.NumOfDiscreteInputs(ip.CiDeviceType[i], ip.CiAmpRev[i]);
                // Combos are rebuilt before the second loop, so the selection indexes set there
                // fit the new item counts.
                Signals[i].SetSignalCombo(nInputs, CiInfoHandler.Instance.IsPortConnected(i.ToAxis()));
            }

            for (var i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                // Bit i of CiMuxDir picks the source. For example, with CiMuxDir 0b0100 axis 2
                // takes its data from the unit row, and axes 0 and 1 from their signals.
                if ((1 << i & ip.CiMuxDir) == 0) // signal is the source of data
                {
                    Signals[i].SetCiMuxSel(ip.CiMuxSel[i][(int)ECiMux.Signal]);
                    Units[i].SetCiMuxDir();
                }
                else
                {
                    Signals[i].SetCiMuxDir();
                    Units[i].SetCiMuxSel(ip.CiMuxSel[i][(int)ECiMux.Unit]);
                }
            }
        }

        internal void FillParamsForApplyAll(IOsParams ip)
        {
            for (var i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                // Index 0 means 'Not a Source', so the unit row is the source and the bit is set,
                // matching the test in UpdateParameters.
                if (Signals[i].CBOX_What.SelectedIndex == 0)
                    ip.CiMuxDir |= 1 << i;

                // Pairs are appended, so axis i lands at position i only when CiMuxSel starts
                // empty.
                ip.CiMuxSel.Add(new List<int> { Units[i].GetCiMuxSelSetDefaultIfUnknown(), Signals[i].GetCiMuxSelSetDefaultIfUnknown() });

                Signals[i].ClearChanged();
                Units[i].ClearChanged();
            }
        }

        private void OnRefreshSetup()
        {
            IsValid = true;
            bool warnRed = false, warnBlue = false;
            GRID_Lines.Children.Clear();
            for (var i = 0; i < Units.Count; i++)
            {
                // Exactly one row per port may be active; both active or both 'Not a Source' makes
                // the pair invalid in the else branch.
                if (Units[i].IsGrey ^ Signals[i].IsGrey)
                {
                    Units[i].SetValid();
                    Signals[i].SetValid();
                    var nDx = Units[i].TakePort;
                    // A non-negative TakePort is used as an index into Signals; it is valid only
                    // while that port's signal row is an active source.
                    if (nDx >= 0 && !Signals[nDx].IsGrey)
                    {
                        // At 42 per row, taking port 0 into unit 2 gives Y1 16 and Y2 100.
                        var line = new Line { X1 = 22, X2 = 130, Y1 = nDx * 42 + 16, Y2 = i * 42 + 16, Stroke = System.Windows.Media.Brushes.Black, StrokeThickness = 1, SnapsToDevicePixels = true };
                        GRID_Lines.Children.Add(line);
                        Units[i].SetNote(EnableOp.Valid);
                        warnBlue = true;
                    }
                    else if (nDx >= 0)
                    {
                        // Taking a port whose signal is 'Not a Source' flags the unit with '!' and
                        // raises the red note.
                        Units[i].TBLOCK_Const.Text = "!";
                        Units[i].SetNote(EnableOp.InValid);
                        Units[i].SetInvalid();
                        IsValid = false;
                        warnRed = true;
                    }
                    else
                    {
                        Units[i].SetNote(EnableOp.Disabled);
                    }
                }
                else
                {
                    IsValid = false;
                    Signals[i].SetInvalid();
                    Units[i].SetInvalid();
                    Units[i].SetNote(EnableOp.Disabled);
                }
            }
            TBLOCK_NoteB.Visibility = warnBlue ? Visibility.Visible : Visibility.Collapsed;
            TBLOCK_NoteR.Visibility = warnRed ? Visibility.Visible : Visibility.Collapsed;
        }
    } // CiMultiplexer
}
