/*
 * Checks AxisSetup's display formatting and its round trip through controller commands.
 * GetApplyCommands turns a setup into assignments for one axis letter, and GetQueryCommands lists
 * the names to read back. Populate rebuilds a setup from replies given in query order.
 */
using System.Collections.Generic;
using System.Linq;
using BRALAZA;
using SyvaZo.Services;
using Xunit;

namespace Tests.Bralaza
{
    public class AxisSetupTests
    {
        [Fact]
        public void PlusMinus180FormatWrapsIntoHalfTurns()
        {
            var setup = new AxisSetup { DUUFactor = 1, DFormat = 1, DDPoint = 0 };
            // With DFormat 1, 200 is expected to show as 200 - 360 = -160.0, and -200 as -200 +
            // 360 = 160.0.
            Assert.Equal((-160.0).ToString("F1"), setup.PosToDisplayPosStr(200));
            Assert.Equal(160.0.ToString("F1"), setup.PosToDisplayPosStr(-200));
        }

        [Fact]
        public void ApplyCommands_EncodeFactorsFloatsAndName_AndPopulateReadsThemBack()
        {
            var queries = AxisSetup.GetQueryCommands('B');
            // The query list holds 50 names, beginning with BRevPLim and ending with
            // BUserParam[81].
            Assert.Equal(50, queries.Count);
            Assert.Equal("BRevPLim", queries[0]);
            Assert.Equal("BUserParam[81]", queries[49]);

            var setup = new AxisSetup
            {
                HFastVel = 1000, HFineVel = 10, HSearchDir = 0, HFinalDir = 1, HIndexDir = 2, HMaxSrchTSec = 30, HType = 2,
                HPosition = -5, HMoveAbs = 1, HUnits = 1, MapType = 0, SpcAbsEncUsed = true, DUUFactor = 2.5, AuxAbsEncFact = 1.5,
                ContTravel = false, SpcOvrlpAbsPos = true, DFormat = 1, DDPoint = 3, AxisIsActive = true, MotorOff = false,
                DUUType = 2, SpcAbsFactor = 0.5, MaxSpeed = 300, AxisName = "X1",
            };
            var apply = setup.GetApplyCommands('B');
            Assert.Contains("BUserParam[3]=1", apply);   // direction 0 is 1 on the controller
            Assert.Contains("BUserParam[4]=-1", apply);  // direction 1 is -1
            Assert.Contains("BUserParam[22]=25000", apply);
            Assert.Contains("BUserParam[23]=1500", apply);
            Assert.Contains("BUserParam[59]=1133903872", apply);
            Assert.Equal(new[] { "BUserParam[60]=88", "BUserParam[61]=49", "BUserParam[62]=0" }, apply.Skip(apply.Count - 3));

            // Replies in query order: the written values where the setup wrote them, 0 elsewhere.
            var written = apply.ToDictionary(c => c.Substring(0, c.IndexOf('=')), c => c.Substring(c.IndexOf('=') + 1));
            var named = new Dictionary<string, string> { ["BRevPLim"] = "-100", ["BFwdPLim"] = "100", ["BEncType"] = "1", ["BMotorType"] = "4", ["BMotionMode"] = "0" };
            // Each query is answered with the value given for the five listed names, else the
            // value the apply commands wrote to that name, else 0.
            var replies = queries.Select(q => new SyvaZoEventArgs(named.TryGetValue(q, out var n) ? n : written.TryGetValue(q, out var w) ? w : "0", q)).ToList();

            var back = new AxisSetup();
            back.Populate(replies);
            // AxisIdx 1 is expected from replies whose names carry axis letter B.
            Assert.Equal(1, back.AxisIdx);
            // FwdPLim comes from the listed reply "100", not from anything the setup wrote.
            Assert.Equal(100, back.FwdPLim);
            Assert.Equal(0, back.HSearchDir);
            Assert.Equal(1, back.HFinalDir);
            // An unknown direction (2) is written as reverse.
            Assert.Equal(1, back.HIndexDir);
            // The factor and float values set before applying must come back unchanged through
            // Populate.
            Assert.Equal(2.5, back.DUUFactor);
            Assert.Equal(1.5, back.AuxAbsEncFact);
            Assert.Equal(0.5, back.SpcAbsFactor);
            Assert.Equal(300, back.MaxSpeed);
            Assert.True(back.SpcAbsEncUsed);
            Assert.True(back.AxisIsActive);
            Assert.Equal("X1", back.AxisName);
        }
    }
}
