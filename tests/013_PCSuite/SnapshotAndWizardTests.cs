/*
 * Tests a tool's snapshot handling and the motor database file handler; neither uses the loopback
 * server. The snapshot test builds a ToolSnapshots from a page's parameter list and stores one
 * snapshot for axis B. It then checks the assignments that a restore would write and how live
 * values block them or shrink them. The motor database tests read the shipped Generic.amdb, save
 * an edit to a temporary copy and read it back, and expect Save to throw on a file held open
 * exclusively.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GeneralServices;
using GeneralComms;
using PCSuite.SnapshotsManager;
using PCSuite.Wizards.Config;
using SyvaZo.Services;
using Xunit;

namespace Tests.MainProgram
{
    public class SnapshotAndWizardTests
    {
        private class PageWithParams : ISnapshotPage
        {
            public void AppendSnapshotParams(SnapshotParams p)
            {
                p.AppendParams(new List<string> { "Speed", "PosFiltDef[2]" });
            }
        }

        /// <summary>
        /// Swaps the constructor's (received, sent) order so call sites read request first.
        /// </summary>
        private static SyvaZoEventArgs Reply(string sent, string received) =>
            new SyvaZoEventArgs(received, sent);

        [Fact]
        public void Snapshot_OfAPage_IsWrittenBackAsItsReadValues()
        {
            var tool = new ToolSnapshots("PIV");
            tool.SetDefaultParams(new PageWithParams());
            tool.SetAxis("B");
            // The page's names are joined with '\n' and stored without an axis letter.
            Assert.Equal("Speed\nPosFiltDef[2]", tool.DefaultParams);
            Assert.True(tool.RequireCalcFilt);

            // The replies carry the B prefix, so the snapshot's axis comes out as B.
            var snap = new SnapshotInfo("first", "PIV", new List<SyvaZoEventArgs> { Reply("BSpeed", "1000"), Reply("BPosFiltDef[2]", "7") });
            tool.AxisSnaps.Add(snap);

            Assert.Same(snap, tool.AxisSnaps.SelectedSnap);
            Assert.Equal("B", snap.Axis);
            Assert.Equal(new[] { "BSpeed=1000", "BPosFiltDef[2]=7" }, snap.GetWriteParams());
            // A restricted parameter whose live value differs blocks the restore; an equal one is
            // left out of the write.
            Assert.Null(snap.GetWriteParamsIfNotDiff(new List<SyvaZoEventArgs> { Reply("BSpeed", "5") }, out string bad));
            Assert.Equal("Speed", bad);
            // Once BSpeed matches the stored value it is left out, and only BPosFiltDef[2] is
            // written.
            Assert.Equal(new[] { "BPosFiltDef[2]=7" }, snap.GetWriteParamsIfNotDiff(new List<SyvaZoEventArgs> { Reply("BSpeed", "1000") }, out _));

            tool.AxisSnaps.Delete(snap);
            Assert.Null(tool.AxisSnaps.SelectedSnap);
            // Snapshots are kept per axis, so axis A starts with none.
            tool.SetAxis("A");
            Assert.Empty(tool.AxisSnaps.Snapshots);
        }

        [Fact]
        public void MotorDB_ThatShips_IsReadAndSavedBack()
        {
            var db = new MotorDBFileHandler(MenuFileTests.RepoFile("013_PCSuite/PCSuiteData/MotorsDB/Generic.amdb"), true);
            Assert.True(db.IsValid);
            Assert.Equal("Generic", db.DisplayName);
            Assert.Equal(new[] { "RBL-200W", "LBL-100N" }, db.Motors.Select(m => m.PN));
            Assert.Equal(0.12, db.Motors[0].TorqueConstant);
            Assert.Equal(4, db.Motors[0].RotaryBrushlessNumOfPolePair);

            string copy = Path.Combine(Path.GetTempPath(), $"motors-{System.Guid.NewGuid():N}.amdb");
            File.Copy(db.DBFilePath, copy);
            var user = new MotorDBFileHandler(copy, false);
            user.Motors[1].MovingMass = 2.5;
            user.Save();
            // A new handler on the copy checks what was saved to disk, not the in-memory object.
            var reread = new MotorDBFileHandler(copy, false);
            File.Delete(copy);
            Assert.Equal(2.5, reread.Motors[1].MovingMass);
            Assert.Equal(25.5, reread.Motors[1].ForceConstant);

            // An XML file that is not a motor database yields an empty motor list, and the
            // constructor does not throw.
            Assert.False(new MotorDBFileHandler(MenuFileTests.RepoFile("013_PCSuite/PCSuiteData/MenuItemsData.xml"), true).Motors.Any());
        }

        [Fact]
        public void MotorDB_SaveOnALockedFile_ReportsTheFailure()
        {
            string copy = Path.Combine(Path.GetTempPath(), $"motors-{System.Guid.NewGuid():N}.amdb");
            File.Copy(MenuFileTests.RepoFile("013_PCSuite/PCSuiteData/MotorsDB/Generic.amdb"), copy);
            var user = new MotorDBFileHandler(copy, false);
            try
            {
                // FileShare.None holds the file exclusively, so Save cannot open it. ThrowsAny
                // also accepts subclasses of IOException.
                using (new FileStream(copy, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    Assert.ThrowsAny<IOException>(() => user.Save());
                }
            }
            finally
            {
                File.Delete(copy);
            }
        }
    }
}
