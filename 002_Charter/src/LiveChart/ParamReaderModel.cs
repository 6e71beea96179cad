/*
 * Samples controller parameters on a System.Threading.Timer and keeps a sliding time window of
 * them behind one lock. Start checks the setup and the connection, clears the buffers and
 * statistics, restarts the clock and starts the timer. On each tick, Sample reads Parameter1 and,
 * when it is set, Parameter2 through CommAPIWrapper. AddSample then averages, smooths, appends and
 * trims the samples and updates the statistics, and raises DataChanged after releasing the lock.
 * The chart view and TakeSnapshot take array copies through GetData. Pause and Resume only gate
 * the ticks, while Stop disposes the timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using SyvaZo;
using SyvaZo.Services;

namespace Charter.LiveChart
{
    /// <summary>
    /// Samples one or two controller parameters every SampleRateMS and keeps the last
    /// TimeFrameSec seconds of them for the live chart, with statistics of every reading. The
    /// first parameter is multiplied by Gain and averaged over Param1AvrgSamples readings; both
    /// are smoothed by SmoothValue. A failed read stops sampling and is reported through OnError.
    /// </summary>
    public class ParamReaderModel
    {
        /// <summary>
        /// This is the key under which TakeSnapshot registers the saved graph with GraphsHandler
        /// before ModalChart shows it.
        /// </summary>
        public const string SnapshotGP = "LiveChartSnapshot";

        /// <summary>
        /// Guards Times, Values1, Values2, _Raw1 and the statistics, which the timer thread writes
        /// and other threads read.
        /// </summary>
        private readonly object _Lock = new object();
        /// <summary>
        /// Holds the last Param1AvrgSamples gain-scaled readings of the first parameter, before
        /// averaging and smoothing.
        /// </summary>
        private readonly Queue<double> _Raw1 = new Queue<double>();
        private Timer _Timer;
        private Stopwatch _Clock;
        /// <summary>
        /// It is 1 while a tick is reading and 0 otherwise; Interlocked sets and clears it, so
        /// overlapping timer callbacks return at once instead of running together.
        /// </summary>
        private int _InSample;

        public event Action<string> OnError;

        /// <summary>
        /// Raised, on the sampling thread, after every new sample.
        /// </summary>
        public event Action DataChanged;

        public bool Running { get; private set; }
        public bool IsPaused { get; private set; }
        public int Param1AvrgSamples { get; set; } = 1;
        public GraphicStatusSetupM Setup { get; private set; }
        public TooltipHistoryData Param1Stats { get; } = new TooltipHistoryData();
        public TooltipHistoryData Param2Stats { get; } = new TooltipHistoryData();

        /// <summary>
        /// These are parallel lists: index k of Times, Values1 and Values2 is one sample, and
        /// Values2 holds NaN when there is no second parameter.
        /// </summary>
        internal List<double> Times { get; } = new List<double>();
        internal List<double> Values1 { get; } = new List<double>();
        internal List<double> Values2 { get; } = new List<double>();

        public void Start(GraphicStatusSetupM setup)
        {
            // Stopping first means that a failed check below leaves no timer running from an
            // earlier Start.
            Stop();
            if (setup == null || string.IsNullOrEmpty(setup.Mnemonic))
            {
                OnError?.Invoke("No parameter is selected");
                return;
            }
            if (setup.SampleRateMS <= 0 || setup.TimeFrameSec <= 0)
            {
                OnError?.Invoke("The sample rate and the time frame must be positive");
                return;
            }
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                OnError?.Invoke("Not connected");
                return;
            }
            lock (_Lock)
            {
                Setup = setup;
                Times.Clear();
                Values1.Clear();
                Values2.Clear();
                _Raw1.Clear();
            }
            ClearStatistics();
            // The clock restarts with each Start, so Times are seconds since this run began.
            _Clock = Stopwatch.StartNew();
            Running = true;
            IsPaused = false;
            // A due time of 0 takes the first sample at once, then one every SampleRateMS.
            _Timer = new Timer(Sample, null, 0, setup.SampleRateMS);
        }

        public void Stop()
        {
            _Timer?.Dispose();
            _Timer = null;
            // Clearing Running makes any tick that starts after this return without reading.
            Running = false;
            IsPaused = false;
        }

        public void Pause()
        {
            // Pausing a stopped reader is ignored, so IsPaused is true only during a run.
            if (Running)
                IsPaused = true;
        }

        public void Resume()
        {
            IsPaused = false;
        }

        public void ClearStatistics()
        {
            lock (_Lock)
            {
                Param1Stats.Clear();
                Param2Stats.Clear();
            }
        }

        private void Sample(object state)
        {
            // A tick that comes while the previous read is still waiting for its reply is skipped.
            if (IsPaused || !Running || Interlocked.Exchange(ref _InSample, 1) == 1)
                return;
            try
            {
                var setup = Setup;
                // Gain scales only the first parameter; the second is stored as read, or as NaN
                // when none is set.
                var v1 = Read(setup.Parameter1) * setup.Gain;
                var v2 = string.IsNullOrEmpty(setup.Parameter2) ? double.NaN : Read(setup.Parameter2);
                AddSample(_Clock.Elapsed.TotalSeconds, v1, v2);
            }
            catch (Exception e)
            {
                // Every failure stops sampling before it is reported: a read error, a non-numeric
                // reply or an exception from the comms call. A single bad read therefore raises
                // OnError once, on the timer thread, rather than on every tick.
                Stop();
                OnError?.Invoke(e.Message);
            }
            finally
            {
                // This is cleared in finally so that a later Start can sample even after an
                // exception.
                Interlocked.Exchange(ref _InSample, 0);
            }
        }

        private static double Read(string parameter)
        {
            var reply = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage(parameter));
            // An error reply and a reply that does not parse as an invariant-culture number both
            // throw, and Sample turns either one into OnError.
            if (reply.IsError)
                throw new Exception($"Reading {parameter} failed: {reply.MsgReceived}");
            if (!double.TryParse(reply.MsgReceived, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                throw new Exception($"{parameter} replied \"{reply.MsgReceived}\", which is not a number");
            return value;
        }

        private void AddSample(double time, double v1, double v2)
        {
            lock (_Lock)
            {
                _Raw1.Enqueue(v1);
                // With Param1AvrgSamples 3, readings 2, 4 and 9 average to 5; a next reading of 6
                // pushes out the 2 and gives (4+9+6)/3 = 6.33. Values below 1 act as 1, which
                // means no averaging.
                while (_Raw1.Count > Math.Max(1, Param1AvrgSamples))
                    _Raw1.Dequeue();
                v1 = _Raw1.Average();
                var smooth = Setup.SmoothValue;
                // This is exponential smoothing against the last stored, already smoothed value.
                // It applies only for 0 < SmoothValue < 1 and from the second sample on: with 0.8,
                // a previous 10 and a new 20 give 10*0.8 + 20*0.2 = 12.
                if (smooth > 0 && smooth < 1 && Values1.Count > 0)
                {
                    v1 = Values1[Values1.Count - 1] * smooth + v1 * (1 - smooth);
                    if (!double.IsNaN(v2))
                        v2 = Values2[Values2.Count - 1] * smooth + v2 * (1 - smooth);
                }
                Times.Add(time);
                Values1.Add(v1);
                Values2.Add(v2);
                // Samples older than TimeFrameSec before the newest are dropped from the front of
                // all three lists together; with 10 s and a sample at 12.3 s, those before 2.3 s
                // go.
                while (Times.Count > 0 && Times[0] < time - Setup.TimeFrameSec)
                {
                    Times.RemoveAt(0);
                    Values1.RemoveAt(0);
                    Values2.RemoveAt(0);
                }
                // The statistics get the averaged and smoothed values, and only ClearStatistics
                // empties them, not the window trimming above.
                Param1Stats.AddValue(v1);
                if (!double.IsNaN(v2))
                    Param2Stats.AddValue(v2);
            }
            // DataChanged is raised after the lock is released, so a handler that calls GetData
            // from another thread is not held up by this thread.
            DataChanged?.Invoke();
        }

        /// <summary>
        /// A copy of the samples in the window, taken under the lock.
        /// </summary>
        internal void GetData(out double[] times, out double[] values1, out double[] values2)
        {
            lock (_Lock)
            {
                times = Times.ToArray();
                values1 = Values1.ToArray();
                values2 = Values2.ToArray();
            }
        }

        /// <summary>
        /// Saves the samples in the window as an .agf file under Documents\PCSuite\Snapshots, and
        /// shows it when asked.
        /// </summary>
        public void TakeSnapshot(bool open)
        {
            GetData(out var times, out var values1, out var values2);
            // A null Setup means Start never accepted a setup.
            if (times.Length == 0 || Setup == null)
            {
                OnError?.Invoke("There is no data to save");
                return;
            }
            // The time line is the shared X axis of every value line, and it is also listed first
            // among the graph's lines.
            var timeLine = new ChartLine(ChartData.RecordingTime) { Data = times.ToList(), Color = System.Windows.Media.Colors.Black };
            var lines = new List<ChartLine>
            {
                new ChartLine(Setup.Parameter1) { Data = values1.ToList(), Color = Setup.LineColor, XAxis = timeLine }
            };
            if (!string.IsNullOrEmpty(Setup.Parameter2))
                lines.Add(new ChartLine(Setup.Parameter2) { Data = values2.ToList(), Color = Setup.LineColor2, XAxis = timeLine });
            var about = new GraphAboutData();
            about.SetDefaultIfEmpty("Graphic Status");
            var graph = new GraphData
            {
                About = about,
                Lines = new List<ChartLine> { timeLine }.Concat(lines).ToList(),
                Charts = new List<ChartData> { new ChartData(Setup.GetTitle(), 1, lines, timeLine) }
            };
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "PCSuite", "Snapshots");
            Directory.CreateDirectory(folder);
            // The file is named by the local date and time, down to the second.
            var fileName = Path.Combine(folder, $"GraphicStatus_{DateTime.Now:yyyyMMdd_HHmmss}.agf");
            // If the write fails, the method returns without registering or showing the graph.
            if (!new GraphFileHandler().WriteFile(fileName, graph))
                return;
            if (open)
            {
                // The graph is registered under the single SnapshotGP key, and ModalChart then
                // opens it with the file name.
                GraphsHandler.Instance.AddOrUpdate(SnapshotGP, graph);
                ModalChart.Show(SnapshotGP, fileName);
            }
        }
    }
}
