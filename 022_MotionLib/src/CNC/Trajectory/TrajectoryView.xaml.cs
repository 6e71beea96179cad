/*
 * Edits a trajectory held as an ordered, observable list of segments. The list box binds to the
 * list, and the selected row's type can be swapped through a type combo. Inserts, moves and
 * removals go through InsertOrAddAtAndSelect or RemoveSelected, which renumber rows from 1 and
 * rerun validation; that also refreshes the status label. Segments report edits through
 * DataChanged, and motion segments pull a snapshot of the whole list through RequestTrajectory.
 * The list is written to and read from an XML section, and it is turned into user program text
 * either from the view or straight from a saved file. Connect reads the feature flag that decides
 * whether the continuity mode is shown, saved and emitted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo.Services;
using GeneralServices;
using MotionLib.CNC.Segments;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;

namespace MotionLib.CNC.Trajectory
{
    public partial class TrajectoryView : StyledUserControl, INotifyPropertyChanged
    {
        public const string CNC_FileExt = ".acnc";
        /// <summary>
        /// Names the XML section. Readers append it to the caller's root path, and the writer opens
        /// it at level 1.
        /// </summary>
        public const string TrajectoryViewSectionXml = "TrajectoryView";
        public const string ContinuityModeXml = "ContinuityMode";
        public const string TrajectoryStr = "CNC Trajectory";

        private bool _CNC_Feature_3_Supported;
        /// <summary>
        /// Backs Loading, which is true only while ReadFromXml runs.
        /// </summary>
        private bool _Loading;
        private int _SelectedSegmentIdx;
        private int _SegmentTypeIdx;
        /// <summary>
        /// Set while the selection setter syncs the type combo, so that the SegmentTypeIdx setter
        /// does not take the sync for a user change and replace the segment.
        /// </summary>
        private bool _IgnoreSegmentCombo;
        /// <summary>
        /// Holds the letters of the enabled member axes. SetMemberAxes clears and refills it in
        /// place, and it is handed to every segment that is created or added.
        /// </summary>
        private readonly List<char> _MemberAxesList = new();
        public ObservableCollection<ISegment> Segments { get; } = new ObservableCollection<ISegment>();

        public Action DataChanged { get; set; }
        public TrajectoryButtons Buttons => CTRL_Buttons;
        public TextBox EndErrCntStatusTextBox => TBOX_EndErrCnt;
        public ComboBox EndSegModComboBox => CBOX_EndSegMod;
        /// <summary>
        /// CommonsM is reached through the type SegmentBase, so the command handlers installed by a
        /// constructor are those of the most recently constructed view.
        /// </summary>
        public SegmentCommons CommonsM => SegmentBase.CommonsM;
        public int SelectedSegmentIdx
        {
            get => _SelectedSegmentIdx;
            set {
                _SelectedSegmentIdx = value;
                OnPropertyChanged(nameof(SelectedSegmentIdx));
                OnPropertyChanged(nameof(SegmentIndexText));
                // The list box reports -1 when nothing is selected; stopping here keeps Segments
                // from being indexed with it.
                if (SelectedSegmentIdx < 0)
                    return;
                _IgnoreSegmentCombo = true;
                // Combo positions start at 0 while segment types start at 1, so type 15 shows as
                // combo index 14.
                SegmentTypeIdx = Segments[SelectedSegmentIdx].SegmentType - 1;
                _IgnoreSegmentCombo = false;
                // The type-7 entry is enabled only while the first row is selected.
                CommonsM.SegmentsList.Find(d => d.SegmentType == Seg_SetPositionsM.Type).IsEnabled = value == 0;
            }
        }
        public string SegmentIndexText => Local.Format(Local.SegmentDefinitions, $"# {SelectedSegmentIdx + 1}");
        public int SegmentTypeIdx
        {
            get => _SegmentTypeIdx;
            set
            {
                _SegmentTypeIdx = value;
                OnPropertyChanged(nameof(SegmentTypeIdx));
                if (_IgnoreSegmentCombo)
                    return;
                // This reverses the mapping in the selection setter: combo index 14 creates a type
                // 15 segment.
                int selectedSegmentType = value + 1;
                // The new segment starts with empty target positions, and only the 1-based index
                // is carried over from the old one.
                ISegment segment = CreateAndInitSegment(selectedSegmentType, _MemberAxesList, new List<double>());
                segment.SegmentIndex = Segments[SelectedSegmentIdx].SegmentIndex;
                // Replacing an item in the bound collection can change the list box selection. The
                // index is therefore saved and written back, which also resyncs the combo under
                // _IgnoreSegmentCombo.
                int selectedSegmentIdx = SelectedSegmentIdx;
                Segments[SelectedSegmentIdx] = segment;
                SelectedSegmentIdx = selectedSegmentIdx;
                UpdateTrajectoryValidity();
            }
        }
        public bool CNC_Feature_3_Supported
        {
            get => _CNC_Feature_3_Supported;
            set {
                _CNC_Feature_3_Supported = value;
                OnPropertyChanged(nameof(CNC_Feature_3_Supported));
            }
        }
        public bool Loading
        {
            get => _Loading;
            set
            {
                _Loading = value;
                OnPropertyChanged(nameof(Loading));
            }
        }        
        public TrajectoryView()
        {
            InitializeComponent();
            // The control is its own binding source for Segments, SelectedSegmentIdx and the other
            // properties the XAML uses.
            DataContext = this;
            // Add-before inserts at the selected row and pushes it down, while add-after inserts
            // one row past it. The command parameter is the segment type as an int.
            CommonsM.AddBeforeThis = new RelayCommand(s => CreateAndAdd(s, SelectedSegmentIdx));
            CommonsM.AddAfterThis = new RelayCommand(s => CreateAndAdd(s, SelectedSegmentIdx + 1));
            CommonsM.RemoveSelected = new RelayCommand(_ => RemoveSelected());
            CommonsM.RemoveAll = new RelayCommand(_ => RemoveAll());
            CommonsM.MoveSelectedUp = new RelayCommand(_ => MoveSelectedUp());
            CommonsM.MoveSelectedDown = new RelayCommand(_ => MoveSelectedDown());
            CommonsM.Initialize();
        }
        public void Connect()
        {
            // Until this runs, the continuity mode is hidden, left out of the XML and left out of
            // user programs.
            CNC_Feature_3_Supported = SyvaZo.CommAPIWrapper.Features_01.CNC_Feature_3_Supported;
            CommonsM.Connect();
        }
        /// <summary>
        /// Resets to the four default segments. "NA" is shown because no file backs the new list.
        /// </summary>
        public void SetDefaults()
        {
            ClearAndSetDefaults();
            Buttons.SetFileName("NA");
        }
        /// <summary>
        /// Leaves the list empty with no status text, and no default segment is added.
        /// </summary>
        public void ClearList()
        {
            Segments.Clear();
            LBL_TrajectoryStatus.Content = "";
        }
        /// <summary>
        /// Returns the 1-based indexes of the invalid segments as text, or empty when all are
        /// valid. With trimEnd, at most four are listed, and a fifth invalid one appends "..." and
        /// stops. For example, invalid rows 1, 2, 3, 5 and 8 build "# 1, 2, 3, 5, ..." before the
        /// trailing trim.
        /// </summary>
        public string IsTrajectoryValid(bool trimEnd = false)
        {
            string ids = "";
            int numShowed = 0;
            foreach (var segment in Segments)
            {
                if (segment.IsValid)
                    continue;
                if (trimEnd && numShowed == 4)
                {
                    ids += "...";
                    break;
                }
                if (numShowed == 0)
                    ids = "# ";
                ids += segment.SegmentIndex + ", ";
                numShowed++;
            }
            return ids.TrimEnd(CncView.CommaTrimmer);
        }       
        /// <summary>
        /// Joins each segment's parameter strings in list order. It returns null as soon as any
        /// segment is invalid, so the caller gets the whole trajectory or nothing.
        /// </summary>
        public List<string> GetTrajectory(string axis, char group)
        {
            List<string> ret = new();
            foreach (var segment in Segments)
            {
                if (!segment.IsValid)
                    return null;
                ret.AddRange(segment.GetParams(SyvaZoAxisHelper.ToAxisChar(axis), group));
            }
            return ret;
        }
        /// <summary>
        /// Position i of axesList maps to SyvaZoAxisHelper.ToAxis(i), so [true, false, true]
        /// selects the axes at 0 and 2. All existing segments are then updated and revalidated.
        /// </summary>
        public void SetMemberAxes(List<bool> axesList)
        {
            _MemberAxesList.Clear();
            for(int i = 0; i < axesList.Count; ++i)
            {
                if (axesList[i])
                    _MemberAxesList.Add(SyvaZoAxisHelper.ToAxis(i));
            }
            foreach (var segment in Segments)
                segment.SetMemberAxes(_MemberAxesList);
            UpdateTrajectoryValidity();
        }
        public void ClearDataChanged()
        {
            foreach (var segment in Segments)
                segment.ClearDataChanged();
        }

        /// <summary>
        /// The output is an optional continuity mode line, then a header line and the program text
        /// for each segment in order.
        /// </summary>
        public StringBuilder GetUserProgramStr(char axis, char group)
        {
            StringBuilder sb = new();
            if (CNC_Feature_3_Supported)
                Helper_Seg.AppendContinuityMode(sb, CBOX_EndSegMod.SelectedIndex);
            foreach (var segment in Segments)
            {
                // When a segment throws, an error line marked "// !!!!" follows whatever that
                // segment already wrote, and the loop goes on, so the result is never null.
                try
                {
                    sb.AppendLine(Local.Format(Local.TrajectoryData_SegmentIndex, segment.SegmentIndex));
                    int startIdx = sb.Length; // Used to set an uninterrupted command
                    sb.Append(segment.GetUserProgramStr(axis, group));
                    Helper_Seg.ToLongPushParam(sb, startIdx);
                }
                catch(Exception ex)
                {
                    string errorStr = "Error generating a CNC User Program, segment '" + segment?.SegmentName + "': " + ex.Message;
                    sb.Append("// !!!!" + errorStr);
                }
            }
            return sb;
        }
        public bool ApproveChangeAll()
        {
            // Asks the user before all segments are discarded, and RemoveAll goes ahead only when
            // this returns true.
            return ModalDialogHandler.Instance.Show(TrajectoryStr, Local.TrajectoryView_OverwriteWarning, EDialogTheme.YellowDialog, Local.Yes, Local.No);
        }
        /// <summary>
        /// Builds program text from a saved file without a view, reading the section at root plus
        /// "/TrajectoryView". Any exception gives null, with status set to the failure message.
        /// </summary>
        public static StringBuilder GetUserProgramStrFromXml(string xmlFile, string root, char axis, char group, out string status, bool offlineMode = false)
        {
            try
            {
                XmlHandler reader = new XmlHandler(xmlFile);
                root = root + "/" + TrajectoryViewSectionXml;
                return Helper_Seg.CncXmlToUserProgram(root, reader, axis, group, out status, offlineMode);
            }
            catch (Exception ex)
            {
                status = Local.Format(Local.TrajectoryView_FailedConversion, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// The default list is types 5, 6, 15 and 16 at positions 0 to 3, where types 5 and 6 get
        /// no axes or targets. Each insert moves the selection, so row 3 ends up selected.
        /// </summary>
        private void ClearAndSetDefaults()
        {
            Segments.Clear();
            ISegment setVectorParams = CreateAndInitDefaultVectorParamsSegment();
            InsertOrAddAtAndSelect(0, setVectorParams);
            ISegment setPredefinedProfile = CreateAndInitSegment(Seg_CornerParamsM.Type, null, null);
            InsertOrAddAtAndSelect(1, setPredefinedProfile);
            ISegment setMaxVelJump = CreateAndInitSegment(Seg_SetMaxVelJumpM.Type, _MemberAxesList, new List<double>());
            InsertOrAddAtAndSelect(2, setMaxVelJump);
            ISegment setMaxAxesAccel = CreateAndInitSegment(Seg_MaxAxesAccelM.Type, _MemberAxesList, new List<double>());
            InsertOrAddAtAndSelect(3, setMaxAxesAccel);
        }
        /// <summary>
        /// Creates the segment from its type's factory and initialises it with that type's default
        /// extra parameters. It then hooks the axes and change events, so the segment reports
        /// DataChanged right away.
        /// </summary>
        private ISegment CreateAndInitSegment(int segmentType, List<char> selectedAxes, List<double> targetPositions)
        {
            ISegment segment = Helper_Seg.TypeToData[segmentType].CreateInstance();
            List<long> otherParamsValues = Helper_Seg.DefaultOtherParams(segmentType);
            segment.InitSegment(selectedAxes, targetPositions, otherParamsValues);
            SetAxesAndSubscribeEvents(segment);
            return segment;
        }
        /// <summary>
        /// Validity is updated first, so the status is current before the owner's DataChanged runs.
        /// </summary>
        private void SegmentDatChangedHandler()
        {
            UpdateTrajectoryValidity();
            DataChanged?.Invoke();
        }
        private void CreateAndAdd(object s, int addAtIdx)
        {
            int segmentType = (int)s;
            // Type 7 may only go to position 0, and only once. With the first row selected, it is
            // refused for add-after and when row 0 is already type 7.
            if (SelectedSegmentIdx == 0 && segmentType == Seg_SetPositionsM.Type)
            {
                if (addAtIdx != 0 || Segments[0].SegmentType == Seg_SetPositionsM.Type)
                {
                    ModalDialogHandler.Instance.Show(TrajectoryStr, 
                            Local.Format(Local.TrajectoryView_SetPositionsError, Helper_Seg.SegmentName(Seg_SetPositionsM.Type)), 
                            EDialogTheme.YellowDialog);
                    return;
                }
            }
            ISegment segment = CreateAndInitSegment(segmentType, _MemberAxesList, new List<double>());
            InsertOrAddAtAndSelect(addAtIdx, segment);
        }
        private void MoveSelectedUp()
        {
            // Nothing may move above a type-7 first row, so row 1 cannot move up in that case. Row
            // 0 itself has nowhere to go.
            if (SelectedSegmentIdx == 1 && Segments[0].SegmentType == Seg_SetPositionsM.Type)
            {
                ModalDialogHandler.Instance.Show(TrajectoryStr,
                    Local.Format(Local.TrajectoryView_SetPositionsFirstError, Helper_Seg.SegmentName(Seg_SetPositionsM.Type)),
                    EDialogTheme.YellowDialog);
                return;
            }
            if(SelectedSegmentIdx > 0) 
                MoveSelected(-1);
        }
        private void MoveSelectedDown()
        {
            // A type-7 first row may not move down. For the last row, the target one past the end
            // is clamped after removal, so the row is reinserted where it was.
            if (SelectedSegmentIdx == 0 && Segments[0].SegmentType == Seg_SetPositionsM.Type)
            {
                ModalDialogHandler.Instance.Show(TrajectoryStr,
                    Local.Format(Local.TrajectoryView_SetPositionsFirstError, Helper_Seg.SegmentName(Seg_SetPositionsM.Type)),
                    EDialogTheme.YellowDialog);
                return;
            }
            if(SelectedSegmentIdx < Segments.Count) 
                MoveSelected(1);
        }
        /// <summary>
        /// The target is computed before removal. In A, B, C, moving A down removes it and inserts
        /// at 1, giving B, A, C; moving C up gives A, C, B.
        /// </summary>
        private void MoveSelected(int offset)
        {
            int indexToInsertAt = SelectedSegmentIdx + offset;
            var selectedSegment = Segments[SelectedSegmentIdx];
            Segments.Remove(selectedSegment);
            InsertOrAddAtAndSelect(indexToInsertAt, selectedSegment);
        }
        private void InsertOrAddAtAndSelect(int atIndex, ISegment segment)
        {
            // Indexes out of range are clamped to 0..Count, so adding after the last row appends.
            if (atIndex < 0)
                atIndex = 0;
            else if (atIndex > Segments.Count)
                atIndex = Segments.Count;
            if (atIndex == Segments.Count)
                Segments.Add(segment);
            else
                Segments.Insert(atIndex, segment);
            // Selecting resyncs the type combo and the type-7 entry before the segment is
            // validated and all rows are renumbered.
            SelectedSegmentIdx = atIndex;
            segment.IsSegmentValid();
            UpdateTrajectoryIndexesAndValidity();
        }
        private void RemoveSelected()
        {
            // At least one segment always remains, so removing the only one shows an error
            // instead.
            if (Segments.Count == 1)
            {
                ModalDialogHandler.Instance.Show(TrajectoryStr, Local.TrajectoryView_AtLeastOneSegmentError, EDialogTheme.YellowDialog);
                return;
            }
            int idx = SelectedSegmentIdx;
            Segments.RemoveAt(SelectedSegmentIdx);
            // The selection stays at the same position or moves to the new last row: removing
            // index 2 of three rows selects index 1.
            SelectedSegmentIdx = idx < Segments.Count ? idx : Segments.Count - 1;
            UpdateTrajectoryIndexesAndValidity();
        }
        private void RemoveAll()
        {
            // Once the user confirms, the list resets to the four default segments, not to an
            // empty list.
            if (ApproveChangeAll())
                ClearAndSetDefaults();
        }
        private void UpdateTrajectoryIndexesAndValidity()
        {
            // SegmentIndex is the 1-based position, the number shown in the list and in the status
            // and error texts.
            for (int i = 0; i < Segments.Count; ++i)
                Segments[i].SegmentIndex = i + 1;
            UpdateTrajectoryValidity();
        }
        private void UpdateTrajectoryValidity()
        {
            // Motion segments are invalidated before IsValid is read, because they can read the
            // whole list and the end mode through RequestTrajectory.
            foreach (var s in Segments)
                (s as IMotionSegment)?.Invalidate();

            // Only the count is used here, while the listed ids come from IsTrajectoryValid and
            // are capped at four.
            var notValidList = Segments.Where(d => !d.IsValid).Select(d => d.SegmentIndex).ToList();
            if (notValidList.Count == 0)
            {
                LBL_TrajectoryStatus.Content = Local.TrajectoryView_ValidStatus;
                LBL_TrajectoryStatus.Foreground = Commons.CLR_TextBlack;
            }
            else
            {
                string segmentsNotValidStr = IsTrajectoryValid(trimEnd: true);
                LBL_TrajectoryStatus.Content = Local.Format(Local.TrajectoryView_InvalidSegments, segmentsNotValidStr);
                LBL_TrajectoryStatus.Foreground = Commons.CLR_RedDark;
            }
        }
        private void CBOX_EndSegMod_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Blue marks the end mode as changed. Revalidation follows because motion segments see
            // the mode through RequestTrajectory.
            CBOX_EndSegMod.Foreground = Commons.CLR_Blue;
            UpdateTrajectoryValidity();
        }
        private void SetAxesAndSubscribeEvents(ISegment segment)
        {
            // Every segment receives the shared axis list and reports edits. Motion segments also
            // get this view as the source of the whole trajectory.
            segment.SetMemberAxes(_MemberAxesList);
            segment.DataChanged += SegmentDatChangedHandler;
            if (segment is IMotionSegment motionSegment)
                motionSegment.RequestTrajectory += RequestTrajectory;
        }
        /// <summary>
        /// Index 0 is the first combo item, "Standard".
        /// </summary>
        private bool IsStandardErrMode => CBOX_EndSegMod.SelectedIndex == 0;
        private TrajectoryData RequestTrajectory()
        {
            // ToList makes a new list of the same segment objects, so later changes to Segments do
            // not alter it.
            return new(IsStandardErrMode, Segments.ToList());
        }
        private ISegment CreateAndInitDefaultVectorParamsSegment()
        {
            return CreateAndInitSegment(Seg_VectorParamsM.Type, null, null);
        }

        /// <summary>
        /// Loading stays true for the whole read and is reset in finally, even when reading throws.
        /// </summary>
        public void ReadFromXml(string fileName, string root, XmlHandler reader)
        {
            try
            { 
                Loading = true;
                Segments.Clear();
                // Lets the dispatcher handle queued rendering and input, so the emptied list and
                // the Loading state show before the XML is parsed.
                ProcessUITasks();
                List<ISegment> newSegments = Helper_Seg.CreateSegmentsFromXml(root + "/" + TrajectoryViewSectionXml, reader, -1);
                // After a warning, a file with no segments gives one type-5 segment, not the four
                // defaults.
                if (newSegments.Count == 0)
                {
                    ModalDialogHandler.Instance.Show(TrajectoryStr, Local.TrajectoryView_NoDataInFile, EDialogTheme.YellowDialog);
                    Segments.Add(CreateAndInitDefaultVectorParamsSegment());
                }
                else
                {
                    foreach (var s in newSegments)
                    {
                        SetAxesAndSubscribeEvents(s);
                        Segments.Add(s);
                    }
                }
                // Every segment is validated before the first row is selected and the rows are
                // renumbered.
                foreach (var s in Segments)
                    s.IsSegmentValid();
                SelectedSegmentIdx = 0;
                UpdateTrajectoryIndexesAndValidity();
                CTRL_Buttons.SetFileName(fileName);
            }
            catch
            {
                // On failure the file name shows "Error!" and the exception goes on to the caller,
                // while the list keeps whatever was already added.
                CTRL_Buttons.SetFileName("Error!");
                throw;
            }
            finally
            {
                Loading = false;
            }
        }

        public void WriteToXml(XmlTextWriterExt writer)
        {
            // Writes a level-1 section with the optional ContinuityMode node first, then each
            // segment in list order.
            writer.StartSection(TrajectoryViewSectionXml, 1);
            if (CNC_Feature_3_Supported)
                writer.WriteNode(ContinuityModeXml, CBOX_EndSegMod.SelectedIndex.ToString(), 2, false);
            foreach (var s in Segments)
                s.WriteToXml(writer);
            writer.EndSection(1);
        }
        /// <summary>
        /// Pushes a nested dispatcher frame that ends when a Background-priority callback runs.
        /// Because rendering and input have higher priority, they are handled first. It must run on
        /// the UI thread, since it uses the current thread's dispatcher.
        /// </summary>
        private static void ProcessUITasks()
        {
            DispatcherFrame frame = new();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(a =>
            {
                frame.Continue = false;
                return null;
            }), null);
            Dispatcher.PushFrame(frame);
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Callers pass the names explicitly, which lets SelectedSegmentIdx also raise
        /// SegmentIndexText, the text derived from it.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
