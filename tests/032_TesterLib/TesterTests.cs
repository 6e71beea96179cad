/*
 * Checks the tester's result scoring, its count of performed and passed tests, the XML round trip
 * of a PTP test, and the validation a new PTP test must pass. Result objects are built directly
 * from motion times or jitter values and scored against a failure percentage. The XML case writes
 * through XmlTextWriterExt into a temporary file, loads it with XmlDocument, rebuilds the model
 * through TestDescriptionPTP, and deletes the file in finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GeneralServices;
using TesterLib.Models;
using TesterLib.Tests;
using Xunit;

namespace Tests.TesterLib
{
    public class TestResultThresholdTests
    {
        [Theory]
        [InlineData(25.0, true)]   // 1 of 4 motions too slow = 25 %
        [InlineData(24.9, false)]
        public void Ptp_PassesWhenSlowMotionsStayWithinThreshold(double threshold, bool expected)
        {
            // Of the four motion times only 101 exceeds 100, so 100 itself is not too slow. 1 of 4
            // is 25 %, which passes a threshold of 25 and fails one of 24.9.
            var result = new TestResultPtp(new List<double> { 90, 100, 101, 50 }, 1, 100);
            Assert.Equal(expected, result.IsPassed(threshold));
            Assert.Equal("1 / 4", result.GetResults()[0][1]);
        }

        [Theory]
        [InlineData(50.0, true)]   // 1 of 2 axes over its max jitter = 50 %
        [InlineData(0.0, false)]
        public void Jitter_PassesWhenAxesOverMaxStayWithinThreshold(double threshold, bool expected)
        {
            var result = new TestResultJitter();
            // A, with 5 against 4, counts as over, and B, at 4 against 4, does not. 1 of 2 axes
            // gives 50 %, which fails a zero threshold.
            result.AxesJitter["A"] = new JitterResult(null, 5, 4);
            result.AxesJitter["B"] = new JitterResult(null, 4, 4);
            Assert.Equal(expected, result.IsPassed(threshold));
        }

        [Fact]
        public void NumPerformedPassed_CountsOnlyTestsWithResults()
        {
            // With a zero threshold, a single 10 under 100 passes and a single 200 fails. notRun
            // has no Result and is left out of both counts.
            var passed = new TestPtpModel { FailuresThreshold = 0 };
            passed.Result = new TestResultPtp(new List<double> { 10 }, 0, 100);
            var failed = new TestPtpModel { FailuresThreshold = 0 };
            failed.Result = new TestResultPtp(new List<double> { 200 }, 1, 100);
            var notRun = new TestPtpModel();

            TestBaseModel.GetNumPerformedPassed(new List<TestBaseModel> { passed, failed, notRun }, out int performed, out int numPassed);

            Assert.Equal(2, performed);
            Assert.Equal(1, numPassed);
        }
    }

    public class TestModelXmlTests
    {
        [Fact]
        public void PtpTest_WrittenAndReadBack()
        {
            // A GUID in the name keeps concurrent runs apart, and the file is deleted in finally
            // even when an assertion fails.
            var file = Path.Combine(Path.GetTempPath(), "tester-ptp-" + System.Guid.NewGuid() + ".xml");
            try
            {
                var test = new TestPtpModel { TestName = "Settle", TargetTolerance = 20, TargetTimeMsec = 5, MaxMotionTimeMsec = 300, FailuresThreshold = 10 };
                test.AxisToTest = "B";
                test.RelativeDistance = 4000;
                test.NumberOfRep = 3;
                test.TestAxisM.Accel = 1000;
                test.TestAxisM.Speed = 500;
                // The start location is set as text and read back through StartLocationInt as the
                // number -250.
                test.LocationAxes[1].StartLocation = "-250";

                var writer = new XmlTextWriterExt(file, "TestsSetup");
                test.WriteToXML(writer);
                writer.EndDocument();

                var doc = new XmlDocument();
                doc.Load(file);
                // The model is found as the TestModelStr element directly under the TestsSetup
                // root. The cast holds because TestDescriptionPTP rebuilds a TestPtpModel.
                var read = (TestPtpModel)new TestDescriptionPTP().CreateFromXML(doc.SelectSingleNode("TestsSetup/" + TestBaseModel.TestModelStr), false);

                Assert.Equal("Settle", read.TestName);
                Assert.Equal("B", read.AxisToTest);
                Assert.Equal(4000, read.RelativeDistance);
                Assert.Equal(3, read.NumberOfRep);
                Assert.Equal(20, read.TargetTolerance);
                Assert.Equal(300, read.MaxMotionTimeMsec);
                Assert.Equal(10, read.FailuresThreshold);
                Assert.Equal(1000, read.TestAxisM.Accel);
                Assert.Equal(500, read.TestAxisM.Speed);
                Assert.Equal(-250, read.LocationAxes[1].StartLocationInt);
                // The initial parameters put the tested axis B in front of InTargetTol, carrying
                // the tolerance of 20.
                Assert.Contains("BInTargetTol=20", read.GetInitialParameters());
            }
            finally
            {
                File.Delete(file);
            }
        }
    }

    public class TestModelValidTests
    {
        [Fact]
        public void PtpTest_RefusedUntilTestedAxisSettingsAreTyped()
        {
            // As the page makes it: a new PTP test on axis A, its own settings typed.
            var test = (TestPtpModel)new TestDescriptionPTP().CreateTest();
            test.TestName = "Settle";
            test.RelativeDistance = 4000;
            test.TargetTolerance = 20;
            test.TargetTimeMsec = 5;
            test.MaxMotionTimeMsec = 300;
            // CreateTest leaves axis A's motion settings empty, so IsValid returns a message
            // naming that axis even though every test field is typed.
            Assert.Equal("The motion settings of axis A are not valid", test.IsValid());

            test.TestAxisM.Accel = 1000;
            test.TestAxisM.Decel = 1000;
            test.TestAxisM.Speed = 500;
            // Once accel, decel and speed are set, IsValid returns an empty string, meaning no
            // error.
            Assert.Equal("", test.IsValid());
        }
    }
}
