/*
 * Loads a long trajectory for display and splits its program text into segments without building
 * editable segment objects for them. LoadLongTrajectory first clears the previous state. It then
 * fills the list box from the XML section and sets every segment's member axes to all axes of the
 * connected controller. Next it groups the program lines into Segments, and only after that
 * records the file name. GetTrajectory later joins those line groups back into one flat list of
 * program lines. The Close button only raises OnCloseRequested and leaves closing to the owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using SyvaZo;
using SyvaZo.Services;
using QualaTix;
using PCSuiteCommons;
using GeneralServices;
using MotionLib.CNC.Segments;

namespace MotionLib.CNC.Trajectory
{
    public partial class TrajectoryViewLong : StyledUserControl
    {
        /// <summary>
        /// Used in this code only as a number in the note text, next to the actual segment count.
        /// </summary>
        public const int MaxEditableSegments = 2000;

        public Action OnCloseRequested { get; set; }

        public ProgressBar DownloadedPBar { get { return PBAR_DownloadedSeg; } }
        public TrajectoryButtons Buttons { get { return CTRL_Buttons; } }
        public string LoadedFile { get; private set; }
        /// <summary>
        /// Each inner list holds one segment: a PushType line followed by the PushParam lines that
        /// came after it.
        /// </summary>
        public List<List<string>> Segments { get; } = new List<List<string>>();


        public TrajectoryViewLong()
        {
            InitializeComponent();
        }


        public void LoadLongTrajectory(string root, XmlHandler reader, StringBuilder userProg, string loadedFile)
        {
            // Reset everything first so that a reload never appends to the previous file's
            // segments. If parsing fails, LoadedFile stays empty.
            CTRL_Buttons.SetFileName("");
            LoadedFile = "";
            this.Segments.Clear();
            TBLOCK_NumOfSegments.Text = "";
            PBAR_DownloadedSeg.Value = 0;

            List<ISegment> list = Helper_Seg.CreateSegmentsFromXml(root +"/TrajectoryView", reader, 10);

            // Builds one axis letter for each controller axis. The same list object is passed to
            // every segment, so all segments share it.
            List<char> participatingAxes = new List<char>();
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                participatingAxes.Add(SyvaZoAxisHelper.ToAxis(i));
            }
            for (int i = 0; i < list.Count; i++)
            {
                // Indexes are 1-based: the first item shows as segment 1.
                list[i].SegmentIndex = i + 1;
                list[i].SetMemberAxes(participatingAxes);
            }

            LBOX_Segments.ItemsSource = list;

            // Splitting on both '\r' and '\n' with empty entries removed means CRLF line endings
            // produce no blank lines.
            string[] delimitedLines = userProg.ToString().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> currentSegment = null;
            foreach (string line in delimitedLines)
            {
                // Only lines that begin exactly with "//" are skipped, and lines that are neither
                // PushType nor PushParam are ignored. For example, "PushType A", "PushParam 1",
                // "PushParam 2", "PushType B" gives two segments, [A, 1, 2] and [B].
                if (line.StartsWith("//") == true) continue;

                if (line.Contains("PushType") == true)
                {
                    if (currentSegment != null)
                        Segments.Add(currentSegment);
                    currentSegment = new List<string>() { line };
                }
                else if (line.Contains("PushParam") == true)
                {
                    currentSegment?.Add(line);
                }
            }

            // The last segment has no following PushType line to close it, so it is added here.
            if (currentSegment != null)
                Segments.Add(currentSegment);

            //just count, doesn't create segments
            TBLOCK_NumOfSegments.Text = Segments.Count.ToString();


            TBLOCK_Note.Text = Local.Format(Local.LongTrajectoryView_Note, MaxEditableSegments, Segments.Count);

            LoadedFile = loadedFile;
            CTRL_Buttons.SetFileName(loadedFile);
        }

        


        /// <summary>
        /// Passing -1 returns every segment. Any other value returns the first nSegments segments,
        /// with their lines concatenated in order.
        /// </summary>
        public List<string> GetTrajectory(int nSegments = -1)
        {
            if (nSegments == -1) nSegments = Segments.Count;
            List<string> res = new List<string>();
            for (int i = 0; i < nSegments; i++)
            {
                res.AddRange(Segments[i]);
            }
            return res;
        }

        private void BTN_Close_Click(object sender, RoutedEventArgs e)
        {
            OnCloseRequested?.Invoke();
        }
    }
}
