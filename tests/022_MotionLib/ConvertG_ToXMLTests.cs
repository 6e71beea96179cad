/*
 * Runs small G-code programs through the converter that writes them as XML motion segments. It
 * checks segment types, selected segment fields, unhandled lines and failure reporting. Each test
 * writes its program into a temporary folder made per test instance and removed on dispose, sets
 * up a converter with two mapped axes, and reads back the XML if one was written. The Finished and
 * Error callbacks only set flags, so a test can tell a completed run from a failed one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MotionLib.CNC.Converter;
using Xunit;

namespace Tests.MotionLib
{
    public class ConvertG_ToXMLTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own folder and
        /// the fixed file names inside it cannot collide.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "gcode-" + Guid.NewGuid().ToString("N"));

        public ConvertG_ToXMLTests() => Directory.CreateDirectory(_Dir);

        /// <summary>
        /// The recursive delete also removes the program and XML files inside the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(_Dir, true);

        private (ConvertG_ToXML conv, string xml, bool finished, bool failed) Run(params string[] lines)
        {
            string gPath = Path.Combine(_Dir, "prog.gcode");
            string xPath = Path.Combine(_Dir, "prog.xml");
            File.WriteAllLines(gPath, lines);
            var conv = new ConvertG_ToXML
            {
                Mode = ConvertG_ToXML.MotionMode.Absolute,
                FeedToCounts = 1,
                MaxFeedRate = 1000,
                VectorAccel = 5000,
                VectorDecel = 6000,
                M101_8_1stGenDataIdx = 10,
                StopResumeGenDataIdx = 20,
                G92_1stGenDataIdx = 30,
                GAxesMap = new Dictionary<char, ConvertG_ToXML.XmlAxis>
                {
                    { 'X', new ConvertG_ToXML.XmlAxis('A', 1, 1000) },
                    { 'Y', new ConvertG_ToXML.XmlAxis('B', 1, 1000) },
                }
            };
            bool finished = false, failed = false;
            conv.Finished = (n, unhandled) => finished = true;
            conv.Error = () => failed = true;
            conv.Convert(gPath, xPath);
            // When no XML was written an empty string is returned, so the failure test does not
            // break on reading a missing file.
            return (conv, File.Exists(xPath) ? File.ReadAllText(xPath) : "", finished, failed);
        }

        private static List<int> SegmentTypes(string xml) =>
            XDocument.Parse(xml).Descendants("Segment").Select(s => (int)s.Element("SegmentType")).ToList();

        [Fact]
        public void ProgramBecomesSegmentsInOrder()
        {
            var r = Run("G90", "G0 X10 Y0", "G1 X20 Y10 F500", "G4 P250", "M101 S1 T2", "M2");

            Assert.True(r.finished, r.conv.LastErrorMessage);
            Assert.Empty(r.conv.UnhandledLines);
            List<int> types = SegmentTypes(r.xml);
            // Absolute mode starts with the initial positions (7) and the vector parameters (5).
            Assert.Equal(new[] { 7, 5 }, types.Take(2));
            // G0 and G1 are linear motions (1), G4 a delay (4), M101 a multiple write (17), and M2
            // sets the output (8) and then waits on the general data.
            Assert.Equal(new[] { 1, 1, 4, 17, 8 }, types.Skip(2).Take(5));

            XElement vector = XDocument.Parse(r.xml).Descendants("Segment").ElementAt(1);
            // The second segment carries the acceleration and deceleration set on the converter,
            // written as plain integers.
            Assert.Equal("5000", (string)vector.Element("SITB_Accel"));
            Assert.Equal("6000", (string)vector.Element("SITB_Decel"));
            XElement delay = XDocument.Parse(r.xml).Descendants("Segment").First(s => (int)s.Element("SegmentType") == 4);
            Assert.Equal("250", (string)delay.Element("SITB_Delay"));
        }

        [Fact]
        public void UnknownCodeIsListedAndSkipped()
        {
            var r = Run("G0 X10 Y0", "G17", "G1 X20 Y10");

            Assert.True(r.finished);
            Assert.Single(r.conv.UnhandledLines);
            // The entry begins with the 1-based line number in the program, followed by the line's
            // text.
            Assert.StartsWith("2 G17", r.conv.UnhandledLines[0]);
        }

        [Fact]
        public void CodeWithUnsupportedArgumentsFailsTheRun()
        {
            var r = Run("G0 X10 Y0", "G92 X5");

            Assert.True(r.failed);
            // Unsupported arguments are a hard failure: Error fires and Finished does not, unlike
            // the unknown-code case.
            Assert.False(r.finished);
            Assert.Contains("G92", r.conv.LastErrorMessage);
        }

        [Fact]
        public void TwoDigitRapidMoveIsALinearMotion()
        {
            var r = Run("G00 X10 Y0", "G1 X20 Y10");

            Assert.True(r.finished, r.conv.LastErrorMessage);
            Assert.Empty(r.conv.UnhandledLines);
            // With the two setup segments skipped, one linear motion remains per line, so G00 is
            // read as G0.
            Assert.Equal(new[] { 1, 1 }, SegmentTypes(r.xml).Skip(2));
        }
    }
}
