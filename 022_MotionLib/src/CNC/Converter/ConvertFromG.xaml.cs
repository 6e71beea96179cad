/*
 * Converts a G-code file to an .acnc target file on a background task, using per-axis mapping,
 * resolution and acceleration plus feed, GenData and extruder settings taken from the window.
 * SetSourceFile supplies the source, target and user-program paths, and it enables only the axis
 * rows whose letters appear before a ';' comment in the source. The Convert click validates the
 * inputs, copies them onto the shared ConvertG_ToXML instance and starts a task. The converter's
 * Error, Finished and UpdateProgress callbacks set the outcome flags and the progress bar, and the
 * task's continuation closes the window, with ResultFile set on success. Settings are read from
 * SettingsHandler on load and written back on close, and closing is refused while a conversion
 * runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;

namespace MotionLib.CNC.Converter
{
    /// <summary>
    /// Interaction logic for ConvertFromG.xaml
    /// </summary>
    public partial class ConvertFromG : Window
    {
        #region Constants

        /// <summary>
        /// Extruder GenData index boxes in a fixed order: the slave-value index first and the
        /// extruder PTP start second. That order is reused for ExtruderParams, for the saved
        /// extruder settings string and for the uniqueness check, which treats the second entry as
        /// the start of a four-slot block.
        /// </summary>
        private readonly List<SmartIntTextBox> _E_Params;

        /// <summary>
        /// Set while AxisMap_SelectionChanged moves another combo, so the SelectionChanged event
        /// raised by that move returns at once instead of recursing.
        /// </summary>
        private bool _ChangingSelection;
        /// <summary>
        /// Outcome of the run. OnFinished sets it true, OnError sets it false, and ConvertTaskDone
        /// reads it to decide whether ResultFile gets the target path. It starts false, so a run
        /// that reports neither outcome leaves ResultFile empty.
        /// </summary>
        private bool _FinishedSuccessfully;
        /// <summary>
        /// True from the start of a conversion until a converter callback reports its end; while it
        /// is set, closing the window is refused.
        /// </summary>
        private bool _IsInProcess;
        /// <summary>
        /// Set by SetSourceFile. It makes the user-program path a single text file instead of a
        /// folder, which also changes what the browse button asks for.
        /// </summary>
        private bool _SaveToSingleUserProgFile;

        /// <summary>
        /// Key under which the window position is saved on close and restored on load.
        /// </summary>
        private const string _WindowStr = "CncGCodeConverterWindow";

        /// <summary>
        /// Only spaces and tabs are stripped from the start of each source line before the axis
        /// scan.
        /// </summary>
        private static readonly char[] _LeadingBlanks = { ' ', '\t' };

        #endregion

        #region Fields

        /// <summary>
        /// One converter serves the whole life of the window: settings are copied onto it before
        /// each run, and its callbacks are wired once in the constructor.
        /// </summary>
        private readonly ConvertG_ToXML     _Converter = new ConvertG_ToXML();
        
        /// <summary>
        /// One entry per converter axis, in the same order as G_Axes, so index i here and in G_Axes
        /// name the same axis; the save, load and map-building loops rely on that pairing.
        /// </summary>
        private readonly List<UiAxesMap>    _UiAxesMap;

        #endregion

        #region Constructor

        public ConvertFromG()
        {
            InitializeComponent();
            // Pairs G_Axes entries 0 to 6 with the X, Y, Z, A, B, C and E rows of controls.
            _UiAxesMap = new List<UiAxesMap>
                        {
                            new UiAxesMap(_Converter.G_Axes[0], AxisMap_X.CBOX_AxisMap, AxisMaxAccel_X.SDTB_Resolution, AxisRes_X.SDTB_Resolution),
                            new UiAxesMap(_Converter.G_Axes[1], AxisMap_Y.CBOX_AxisMap, AxisMaxAccel_Y.SDTB_Resolution, AxisRes_Y.SDTB_Resolution),
                            new UiAxesMap(_Converter.G_Axes[2], AxisMap_Z.CBOX_AxisMap, AxisMaxAccel_Z.SDTB_Resolution, AxisRes_Z.SDTB_Resolution),
                            new UiAxesMap(_Converter.G_Axes[3], AxisMap_A.CBOX_AxisMap, AxisMaxAccel_A.SDTB_Resolution, AxisRes_A.SDTB_Resolution),
                            new UiAxesMap(_Converter.G_Axes[4], AxisMap_B.CBOX_AxisMap, AxisMaxAccel_B.SDTB_Resolution, AxisRes_B.SDTB_Resolution),
                            new UiAxesMap(_Converter.G_Axes[5], AxisMap_C.CBOX_AxisMap, AxisMaxAccel_C.SDTB_Resolution, AxisRes_C.SDTB_Resolution),
                            new UiAxesMap(_Converter.G_Axes[6], AxisMap_E.CBOX_AxisMap, AxisMaxAccel_E.SDTB_Resolution, AxisRes_E.SDTB_Resolution),
                        };

            _E_Params = new List<SmartIntTextBox>
                            {
                                SITB_ESlaveValueGenDataIdx,
                                SITB_EPtpFirstGenDataIdx,
                            };

            PBAR_Progress.Visibility = Visibility.Hidden;
            for (int axis = 0; axis < _UiAxesMap.Count; axis++)
            {
                // Each combo starts on its own row index (X on 0, Y on 1 and so on), which gives
                // distinct targets. The handler is attached only after this, so the initial
                // assignment does not run the duplicate-resolving logic.
                _UiAxesMap[axis].AxisMap.SelectedIndex = axis;
                _UiAxesMap[axis].AxisMap.SelectionChanged += AxisMap_SelectionChanged;
            }

            // The converter's callbacks report back into this window; OnProgress moves its own
            // work onto the UI thread.
            _Converter.Error = OnError;
            _Converter.Finished = OnFinished;
            _Converter.UpdateProgress = OnProgress;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Segment count reported by the successful conversion; reset to zero when a run starts or
        /// is cancelled.
        /// </summary>
        public int NumOfSegments { get; private set; }

        /// <summary>
        /// Captured from the checkbox when conversion starts and cleared on cancel, so callers read
        /// the choice that was in force for the run.
        /// </summary>
        public bool AlsoCreateUserProg { get; private set; }

        /// <summary>
        /// Target file path after a successful run, otherwise empty.
        /// </summary>
        public string ResultFile { get; private set; } = "";

        /// <summary>
        /// User-program file or folder path, kept in step with its text block by SetSourceFile and
        /// the browse button.
        /// </summary>
        public string UserProgPath { get; private set; }

        #endregion

        #region Functions

        /// <summary>
        /// Convert relies on the source path and enabled axis rows set here. The target is the
        /// source path plus ".acnc", so C:\jobs\part.gcode gives C:\jobs\part.gcode.acnc. The
        /// user-program path is C:\jobs\part.gcode.UserProg.txt in single-file mode, or the folder
        /// C:\jobs\part otherwise.
        /// </summary>
        public void SetSourceFile(string sourceFile, bool useSingleFile = false)
        {
            _SaveToSingleUserProgFile = useSingleFile;
            TBLOCK_SrcFile.Text = sourceFile;
            TBOX_TrgtFile.Text = sourceFile + ".acnc";
            if (useSingleFile)
            {
                TBLOCK_UserProgDir.Text = sourceFile + ".UserProg.txt";
                CHECKB_CreateUserProg.IsChecked = true;
            }
            else
            {
                TBLOCK_UserProgDir.Text = Path.GetDirectoryName(sourceFile) + @"\" + Path.GetFileNameWithoutExtension(sourceFile);
            }
            UserProgPath = TBLOCK_UserProgDir.Text;

            // Go over all lines and determine which axes are in use
            foreach (UiAxesMap uiAxesMap in _UiAxesMap)
            {
                // Every axis row starts disabled, and only letters found in the file re-enable
                // theirs; disabled rows are left out of the converter's axis map.
                uiAxesMap.SetIsEnabled(false);
            }
            // Axis letters not seen yet. Each one is removed when first found, and the per-line
            // scan stops once the list is empty, so later lines are skipped quickly.
            List<char> remaining = _Converter.G_Axes.ToList();
            // The source file is read here in full; a missing or unreadable file throws from this
            // call.
            string[] lines = File.ReadAllLines(TBLOCK_SrcFile.Text);
            foreach (string l in lines)
            {
                string line = l.TrimStart(_LeadingBlanks);
                // Example, with X and E among G_Axes: "  G1 X10 E0.5 ; Z up" enables the X and E
                // rows and removes them from remaining, while the Z after ';' is ignored. Only
                // upper-case letters are tested.
                for (int i = 0; i < line.Length && remaining.Count > 0; i++)
                {
                    char c = line[i];

                    // Comment started - no more axes
                    if (c == ';')
                    {
                        break;
                    }

                    if (c >= 'A' && c <= 'Z')
                    {
                        // A capital letter that is not an axis, or an axis already found, gives -1
                        // and is ignored.
                        int axisIdx = remaining.IndexOf(c);
                        if (axisIdx >= 0)
                        {
                            // The row is matched by its axis letter, not by this index, because
                            // remaining shrinks and its indexes stop lining up with _UiAxesMap.
                            _UiAxesMap.Find(d => d.Axis == c)?.SetIsEnabled(true);
                            remaining.RemoveAt(axisIdx);
                        }
                    }
                }
            }
        }

        #endregion

        #region FromConverterThread

        /// <summary>
        /// Error callback: marks the run failed and clears the in-process flag so the window can
        /// close, then shows the converter's last error message.
        /// </summary>
        private void OnError()
        {
            _FinishedSuccessfully = false;
            _IsInProcess = false;
            MessageBox.Show($"Failed converting: {_Converter.LastErrorMessage}", "Converter");
        }

        /// <summary>
        /// Finished callback: stores the segment count, marks success and lists at most the first
        /// ten unsupported lines. For example, with 14 unhandled lines, 10 are listed and then a
        /// "more" note. Each entry is printed after "Line #" exactly as the converter supplied it.
        /// </summary>
        private void OnFinished(int numOfSegments, List<string> unhandledLines)
        {
            NumOfSegments = numOfSegments;
            _IsInProcess = false;
            _FinishedSuccessfully = true;
            if (unhandledLines.Count > 0)
            {
                StringBuilder sb = new StringBuilder("Some G code lines are unsupported:\n");
                for (int lineIdx = 0; lineIdx < Math.Min(10, unhandledLines.Count); lineIdx++)
                {
                    string line = unhandledLines[lineIdx];
                    sb.Append($"Line #{line}\n");
                }
                if (unhandledLines.Count > 10)
                {
                    sb.Append("\nmore unsupported lines...");
                }
                MessageBox.Show(sb.ToString(), "Converter");
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs the update on the window's UI thread and waits for it, because
        /// the progress bar cannot be touched from another thread.
        /// </summary>
        private void OnProgress(int progress)
        {
            Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action(() =>
                {
                    PBAR_Progress.Value = progress;
                }));
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Checks each input in turn and stops at the first failure with a message, before anything
        /// has been started. If all checks pass, it copies the settings onto the converter and runs
        /// the conversion on a background task.
        /// </summary>
        private void BTN_Convert_OnClick(object sender, RoutedEventArgs e)
        {
            if (!File.Exists(TBLOCK_SrcFile.Text))
            {
                MessageBox.Show("Missing source file:\n" + TBLOCK_SrcFile.Text, "Converter");
                return;
            }

            // The resolution check covers all seven rows, including axes disabled because the file
            // does not use them.
            if (!_UiAxesMap.All(d => d.Resolution.Value > 0) ||
                this.SITB_MaxFeedRate.Value <= 0 ||
                this.SDTB_FeedToCounts.Value <= 0 ||
                this.SITB_VectorAccel.Value <= 0 ||
                this.SITB_VectorDecel.Value <= 0)
            {
                MessageBox.Show("Resolutions and feed parameters must be non-zero", "Converter");
                return;
            }

            // These GenData index checks test only for zero.
            if (SITB_M101_8_1stGenDataIdx.Value == 0)
            {
                MessageBox.Show("M101-M108 GenData index must be non-zero", "Converter");
                return;
            }
            
            if (SITB_StopResumeGenDataIdx.Value == 0)
            {
                MessageBox.Show("Stop/Resume GenData index must be non-zero", "Converter");
                return;
            }

            if (SITB_E_G92FirstGenDataIdx.Value == 0)
            {
                MessageBox.Show("G92 GenData index must be non-zero", "Converter");
                return;
            }

            // Extruder values and GenData uniqueness are checked only when the extruder is slaved.
            if (CHECKB_ExtruderAsSlave.IsChecked == true)
            {
                if (this.SDTB_ExtruderResolution.Value <= 0 ||
                    this.SDTB_ExtruderPtpFeedRate.Value <= 0 ||
                    _E_Params.Any(d => d.Value == 0))
                {
                    MessageBox.Show("Extruder parameters must be non-zero", "Converter");
                    return;
                }

                // Verify all gendata indexes are unique
                HashSet<int> indexes = new HashSet<int>();
                List<int> genDataIdxs = _E_Params.Select(d => d.Value).ToList();
                genDataIdxs.Add(SITB_StopResumeGenDataIdx.Value);
                // Collects every GenData index the converter may write: the two extruder indexes,
                // the Stop/Resume index,
                // four consecutive slots from the M101-M108 and G92 starts, and the three slots
                // after the extruder PTP start (i starts at 1 because the PTP start itself is
                // already in the list). Example: with M101-M108 at 300 and G92 at 100, slots
                // 300-303 and 100-103 are taken, and an extruder PTP start of 500 takes 500-503.
                for (int i = 0; i < 4; i++)
                {
                    genDataIdxs.Add(SITB_M101_8_1stGenDataIdx.Value + i);
                    genDataIdxs.Add(SITB_E_G92FirstGenDataIdx.Value + i);
                    if (i > 0)
                    {
                        genDataIdxs.Add(SITB_EPtpFirstGenDataIdx.Value + i);
                    }
                }
                // The first index seen twice fails the check. Example: with M101-M108 at 300, a
                // slave-value index of 302 collides with slot 302 of that block.
                foreach (int index in genDataIdxs)
                {
                    if (indexes.Contains(index))
                    {
                        MessageBox.Show("GenData indexes must be unique", "Converter");
                        return;
                    }
                    indexes.Add(index);
                }
            }

            // Corner parameters are checked only when automatic corners are on. IsSegmentValid
            // returns an empty string when they are valid and a description of the problem
            // otherwise.
            if (CHECKB_AddAutoCorners.IsChecked == true)
            {
                string info = CTRL_CornerParams.IsSegmentValid();
                if (info != "")
                {
                    MessageBox.Show("Invalid Automatic Corner parameter(s): " + info, "Converter");
                    return;
                }

                if (CTRL_CornerParams.RB_Use.IsChecked == true)
                {
                    // With the Use option, every row's max acceleration must be positive, disabled
                    // axes included.
                    if (!_UiAxesMap.All(d => d.MaxAccel.Value > 0))
                    {
                        MessageBox.Show("Invalid Max Axes Acceleration(s)", "Converter");
                        return;
                    }
                }
            }

            // A fresh map is built for each run from the enabled rows only, keyed by the G-code
            // letter.
            _Converter.GAxesMap = new Dictionary<char, ConvertG_ToXML.XmlAxis>();
            for (int i = 0; i < _Converter.G_Axes.Length; i++)
            {
                if (_UiAxesMap[i].IsEnabled)
                {
                    char gAxis = _Converter.G_Axes[i];
                    // When the extruder is slaved, E gets no axis mapping; its values reach the
                    // converter through the extruder settings below instead.
                    if (gAxis == 'E' && CHECKB_ExtruderAsSlave.IsChecked == true)
                    {
                        continue;
                    }

                    // NumbersHelper.ToAxis turns the combo's selected index into the target axis
                    // letter.
                    char mapAxis = NumbersHelper.ToAxis(_UiAxesMap[i].AxisMap.SelectedIndex);
                    _Converter.GAxesMap.Add(gAxis, new ConvertG_ToXML.XmlAxis(mapAxis, _UiAxesMap[i].Resolution.Value, _UiAxesMap[i].MaxAccel.Value));
                }
            }

            _Converter.FeedToCounts = SDTB_FeedToCounts.Value;
            _Converter.MaxFeedRate = SITB_MaxFeedRate.Value;
            _Converter.VectorAccel = SITB_VectorAccel.Value;
            _Converter.VectorDecel = SITB_VectorDecel.Value;
            // Relative if its button is checked, else Absolute, else Adaptive; the same priority
            // is used when the mode is saved on close.
            _Converter.Mode = RB_Mode_Rel.IsChecked == true ? ConvertG_ToXML.MotionMode.Relative :
                              RB_Mode_Abs.IsChecked == true ? ConvertG_ToXML.MotionMode.Absolute :
                                                              ConvertG_ToXML.MotionMode.Adaptive;
            _Converter.M101_8_1stGenDataIdx = SITB_M101_8_1stGenDataIdx.Value;
            _Converter.StopResumeGenDataIdx = SITB_StopResumeGenDataIdx.Value;
            _Converter.StopResumeDOutPortAx = CBOX_Axis.SelectedIndex;
            _Converter.StopResumeDOutPortVl = SITB_StopResumeDOutPortVal.Value;
            _Converter.G92_1stGenDataIdx = SITB_E_G92FirstGenDataIdx.Value;
            // ExtruderParams is null when the extruder is not slaved, and CornerParams is null
            // when automatic corners are off.
            if (CHECKB_ExtruderAsSlave.IsChecked == true)
            {
                _Converter.ExtruderResolution = SDTB_ExtruderResolution.Value;
                _Converter.ExtruderFeedRate = SDTB_ExtruderPtpFeedRate.Value;
                _Converter.ExtruderParams = _E_Params.Select(d => d.Value).ToArray();
            }
            else
            {
                _Converter.ExtruderParams = null;
            }
            _Converter.CornerParams = CHECKB_AddAutoCorners.IsChecked == true ? CTRL_CornerParams.GetParamsForConverter() : null;

            // The paths are copied into locals on the UI thread because the task body runs on a
            // worker thread, where reading WPF controls would throw.
            String srcFile = TBLOCK_SrcFile.Text;
            String TrgtFile = TBOX_TrgtFile.Text;
            Task convTask = new Task(() => { _Converter.Convert(srcFile, TrgtFile); });
            // The continuation is attached before Start. It runs once Convert returns or throws,
            // and the window is closed from there.
            convTask.ContinueWith(ConvertTaskDone);

            // Result state is reset and the UI locked before Start, so _IsInProcess is already
            // true before any converter callback can clear it, and the window cannot be closed
            // mid-run.
            ResultFile = "";
            NumOfSegments = 0;
            AlsoCreateUserProg = CHECKB_CreateUserProg.IsChecked == true;
            EnableControls(false);
            PBAR_Progress.Visibility = Visibility.Visible;
            _IsInProcess = true;
            BTN_Cancel.IsEnabled = true;
            convTask.Start();
        }

        /// <summary>
        /// The continuation runs off the UI thread, so Invoke moves the result assignment and Close
        /// onto it. Close goes through ConvertFromG_OnClosing, which saves settings only once
        /// _IsInProcess has been cleared.
        /// </summary>
        private void ConvertTaskDone(Task task)
        {
            Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action(() =>
                {
                    ResultFile = _FinishedSuccessfully ? TBOX_TrgtFile.Text : "";
                    Close();
                }));
        }

        /// <summary>
        /// Clears the result properties and asks the converter to stop. The window is closed later
        /// by ConvertTaskDone when the task ends, not here.
        /// </summary>
        private void BTN_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            ResultFile = "";
            NumOfSegments = 0;
            AlsoCreateUserProg = false;
            _Converter.Cancel();
        }

        /// <summary>
        /// In single-file mode a .txt file is picked, and only a non-empty choice replaces the
        /// path. In folder mode the browser's result is used as it is returned.
        /// </summary>
        private void BTN_BrowseUserProg_OnClick(object sender, RoutedEventArgs e)
        {
            if (_SaveToSingleUserProgFile)
            {
                string file = BrowseDlgHelper.GetFileOpen("Text file|*.txt", "CNC_SaveToSingleUserProgramDirectory");
                if (!string.IsNullOrEmpty(file))
                {
                    TBLOCK_UserProgDir.Text = file;
                    UserProgPath = TBLOCK_UserProgDir.Text;
                }
            }
            else
            {
                TBLOCK_UserProgDir.Text = BrowseDlgHelper.BrowseForFolder("CNC_SaveUserProgramDirectory");
                UserProgPath = TBLOCK_UserProgDir.Text;
            }
        }

        /// <summary>
        /// Keeps each axis combo on a distinct target. When the changed combo now shares an index
        /// with another, that other combo moves to the lowest index held by no combo except the
        /// caller. Example: with X on 0 and Y on 1, choosing 1 for X leaves indexes 1 to 6 held by
        /// the others, so Y moves to 0, which is a swap.
        /// </summary>
        private void AxisMap_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            if (_ChangingSelection)
            {
                return;
            }

            ComboBox caller = (ComboBox)sender;
            List<UiAxesMap> list = _UiAxesMap.Where(d => d.AxisMap != caller).ToList();
            UiAxesMap other = list.FirstOrDefault(d => d.AxisMap.SelectedIndex == caller.SelectedIndex);
            if (other == null)
            {
                return;
            }

            // Setting other.SelectedIndex raises this handler again; the flag makes that nested
            // call return at once.
            _ChangingSelection = true;
            // Stays 0 if every index is taken.
            int newIdx = 0;
            // The item count is read from the first combo, so every combo must list the same
            // targets.
            for (int i = 0; i < _UiAxesMap[0].AxisMap.Items.Count; i++)
            {
                if (!list.Any(d => d.AxisMap.SelectedIndex == i))
                {
                    newIdx = i;
                    break;
                }
            }
            other.AxisMap.SelectedIndex = newIdx;
            _ChangingSelection = false;
        }

        /// <summary>
        /// Locks or unlocks the inputs around a run. The Cancel button is not changed here; the
        /// Convert handler enables it.
        /// </summary>
        private void EnableControls(bool isEnabled)
        {
            SP_Main.IsEnabled = isEnabled;
            BTN_Convert.IsEnabled = isEnabled;
            BTN_BrowseUserProg.IsEnabled = isEnabled;
            CHECKB_CreateUserProg.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Refuses to close during a conversion. Otherwise it stores the window position and every
        /// setting, then saves once at the end. The keys and formats used here must match those
        /// read back in ConvertFromG_OnLoaded.
        /// </summary>
        private void ConvertFromG_OnClosing(object sender, CancelEventArgs e)
        {
            if (_IsInProcess)
            {
                MessageBox.Show("Conversion in progress..", "Converter");
                e.Cancel = true;
                return;
            }

            WindowPositionHelper.SaveWindowPosition(this, _WindowStr);

            // Resolution
            for (int i = 0; i < _Converter.G_Axes.Length; i++)
            {
                // Doubles are stored with five decimals, so a resolution of 0.0125 is saved as
                // 0.01250.
                SettingsHandler.Instance.SetSettingsData($"CncGCodeResolution_{_Converter.G_Axes[i]}", _UiAxesMap[i].Resolution.Value.ToString("F5"));
            }

            // Max axiss accel
            for (int i = 0; i < _Converter.G_Axes.Length; i++)
            {
                SettingsHandler.Instance.SetSettingsData($"CncGCodeAxisMaxAccel_{_Converter.G_Axes[i]}", _UiAxesMap[i].MaxAccel.Value.ToString("F5"));
            }

            // Max feed rate
            SettingsHandler.Instance.SetSettingsData("CncGCodeMaxFeedRate", this.SITB_MaxFeedRate.Value.ToString());

            // Feed to counts
            SettingsHandler.Instance.SetSettingsData("CncGCodeFeedToCounts", this.SDTB_FeedToCounts.Value.ToString($"F{SDTB_FeedToCounts.DecPlaces}"));

            // Segment params
            SettingsHandler.Instance.SetSettingsData("CncGCodeVectorAccel", this.SITB_VectorAccel.Value.ToString());
            SettingsHandler.Instance.SetSettingsData("CncGCodeVectorDecel", this.SITB_VectorDecel.Value.ToString());

            // Mode
            int mode = RB_Mode_Rel.IsChecked == true ? 1 :
                RB_Mode_Abs.IsChecked == true ? 2 : 3;
            // The mode is stored as 1 for Relative, 2 for Absolute and 3 for Adaptive.
            SettingsHandler.Instance.SetSettingsData("CncGCodeMotionMode", mode.ToString());

            // M Code GenData index
            SettingsHandler.Instance.SetSettingsData("CncGCodeM101_8GenDataIdx", this.SITB_M101_8_1stGenDataIdx.Value.ToString());

            // Stop/resume params
            SettingsHandler.Instance.SetSettingsData("CncGCodeStopResumeGenDataIdx", this.SITB_StopResumeGenDataIdx.Value.ToString());
            SettingsHandler.Instance.SetSettingsData("CncGCodeStopResumeDOutPortAxs", this.CBOX_Axis.SelectedIndex.ToString());
            SettingsHandler.Instance.SetSettingsData("CncGCodeStopResumeDOutPortVal", this.SITB_StopResumeDOutPortVal.Value.ToString());
            
            // G92 GenData index
            SettingsHandler.Instance.SetSettingsData("CncGCodeG92GenDataIdx", this.SITB_E_G92FirstGenDataIdx.Value.ToString());

            // Extruder
            string data = $"{CHECKB_ExtruderAsSlave.IsChecked};{SDTB_ExtruderResolution.Value:F5};{SDTB_ExtruderPtpFeedRate.Value:F5};";
            // The extruder string holds the checked state, resolution, PTP feed rate and then the
            // two GenData indexes, each followed by ';', with the last ';' trimmed. Example:
            // "True;1.00000;500.00000;400;500".
            data = _E_Params.Aggregate(data, (current, sitb) => current + sitb.Value.ToString() + ';');
            data = data.TrimEnd(';');
            SettingsHandler.Instance.SetSettingsData("CncGCodeExtruderData", data);

            // Corners
            data = CTRL_CornerParams.GetParamsForConverter().Aggregate($"{CHECKB_AddAutoCorners.IsChecked};", (current, val) => current + val.ToString() + ';');
            data = data.TrimEnd(';');
            SettingsHandler.Instance.SetSettingsData("CncGCodeCornersData", data);

            // One Save call persists all the values set above.
            SettingsHandler.Instance.Save();
        }

        /// <summary>
        /// Restores the window position and each setting; the second argument of each settings call
        /// is its default value.
        /// </summary>
        private void ConvertFromG_OnLoaded(object sender, RoutedEventArgs e)
        {
            WindowPositionHelper.RestoreWindowPosition(this, _WindowStr, null);

            // Axes resolution
            for (int i = 0; i < _Converter.G_Axes.Length; i++)
            {
                _UiAxesMap[i].Resolution.Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail($"CncGCodeResolution_{_Converter.G_Axes[i]}", 1);
            }

            // Max axes accel
            for (int i = 0; i < _Converter.G_Axes.Length; i++)
            {
                _UiAxesMap[i].MaxAccel.Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail($"CncGCodeAxisMaxAccel_{_Converter.G_Axes[i]}", 1);
            }

            // Max feed rate
            SITB_MaxFeedRate.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("CncGCodeMaxFeedRate", 1000000);

            // Feed to counts
            SDTB_FeedToCounts.Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("CncGCodeFeedToCounts", 1000);

            // Segment params
            SITB_VectorAccel.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("CncGCodeVectorAccel", 1000000);
            SITB_VectorDecel.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("CncGCodeVectorDecel", 1000000);

            // Mode
            int mode = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("CncGCodeMotionMode", 3);
            if (mode == 1)
            {
                RB_Mode_Rel.IsChecked = true;
            }
            else if (mode == 2)
            {
                RB_Mode_Abs.IsChecked = true;
            }
            else
            {
                RB_Mode_Adaptive.IsChecked = true;
            }

            // M Code GenData index
            SITB_M101_8_1stGenDataIdx.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("CncGCodeM101_8GenDataIdx", 300);
            
            // Stop/Resume params
            SITB_StopResumeGenDataIdx.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("CncGCodeStopResumeGenDataIdx", 117);
            CBOX_Axis.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("CncGCodeStopResumeDOutPortAxs", 0);
            SITB_StopResumeDOutPortVal.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("CncGCodeStopResumeDOutPortVal", 0);

            // G92 GenData index
            SITB_E_G92FirstGenDataIdx.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("CncGCodeG92GenDataIdx", 100);

            // Extruder
            try
            {
                // Split yields the checked state, two doubles and one int per _E_Params entry. The
                // default reads as slaved, resolution 1, PTP feed rate 500 and indexes 400 and
                // 500.
                string[] data = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("CncGCodeExtruderData", $"{bool.TrueString};1;500;400;500").Split(';');
                CHECKB_ExtruderAsSlave.IsChecked = data[0] == bool.TrueString;
                SDTB_ExtruderResolution.Value = double.Parse(data[1]);
                SDTB_ExtruderPtpFeedRate.Value = double.Parse(data[2]);
                for (int i = 0; i < _E_Params.Count; i++)
                {
                    // A short or unparsable string throws into the empty catch. Fields assigned
                    // before the failure keep their new values, and the rest keep their current
                    // ones.
                    _E_Params[i].Value = int.Parse(data[3 + i]);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            
            // Corners
            try
            {
                // Every entry after the checked state must parse as an int. A failure skips
                // InitSegment entirely, though the checkbox has already been set.
                string[] data = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("CncGCodeCornersData", $"{bool.TrueString};1;0;1000;0;5;0").Split(';');
                CHECKB_AddAutoCorners.IsChecked = data[0] == bool.TrueString;
                List<int> vals = new List<int>();
                for (int i = 1; i < data.Length; i++)
                {
                    vals.Add(int.Parse(data[i]));
                }

                CTRL_CornerParams.InitSegment(null, null, vals);
            }
            catch (Exception)
            {
                // ignored
            }
        }

       
        #endregion

        #region UiAxesMap

        /// <summary>
        /// Groups the combo and the two boxes that form one axis row, together with the G-code
        /// letter they belong to.
        /// </summary>
        private class UiAxesMap
        {
            public char Axis { get; }

            public SmartDoubleTextBox MaxAccel { get; }

            public SmartDoubleTextBox Resolution { get; }

            public ComboBox AxisMap { get; }

            /// <summary>
            /// Resolution's enabled state stands for the whole row, since SetIsEnabled changes all
            /// three controls together.
            /// </summary>
            public bool IsEnabled => Resolution.IsEnabled;

            public UiAxesMap(char axis, ComboBox axisMap, SmartDoubleTextBox maxAccel, SmartDoubleTextBox resolution)
            {
                Axis = axis;
                MaxAccel = maxAccel;
                Resolution = resolution;
                AxisMap = axisMap;
            }

            public void SetIsEnabled(bool isEnabled)
            {
                AxisMap.IsEnabled = isEnabled;
                MaxAccel.IsEnabled = isEnabled;
                Resolution.IsEnabled = isEnabled;
            }
        }

        #endregion
    }
}
