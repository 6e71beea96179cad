/*
 * Checks EasyDataRecM, the setup behind easy data recording: which setups IsDefinedDataRecValid
 * accepts, how long recording lasts, which axes record, which charts GetChartsParams builds, and
 * the XML round trip. Each test changes one model step by step, so every assertion depends on the
 * settings made before it. IsDefinedDataRecValid returns an empty string when the setup is
 * accepted and a message when it is refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataRecLib.Models;
using GeneralServices;
using SyvaZo.Services;
using Xunit;

namespace Tests.DataRecLib
{
    /// <summary>
    /// The motion pages' easy data recording setup (EasyDataRecM, behind EasyDataRecView).
    /// </summary>
    public class EasyDataRecTests
    {
        /// <summary>
        /// Builds a model with one extra checked item. Its name pattern's {0} takes the Group, and
        /// the axis letter is put in front, so group B on axis A gives "ACNCBdPosRef".
        /// </summary>
        private static EasyDataRecM Cnc() =>
            new EasyDataRecM(true, new EasyDataRecM.Item("CNCdPosRef", "CNC{0}dPosRef", false) { IsChecked = true });

        [Fact]
        public void Validity_RecordingTime_AndChartsPerCheckedItem()
        {
            var m = Cnc();
            // 50 ms is 5 % of the automatic 1000 ms, and 33 gives 100 ms for a 2 s time.
            Assert.Equal(50, m.FivePercentOfRecTimeMs);   // automatic time: the recorder's 1 s
            Assert.NotEqual("", m.IsDefinedDataRecValid(6)); // PosRef per axis, but no member axis
            // The flags are per axis by position, so true, false, true makes A and C the member
            // axes.
            m.SetMemberAxes(new List<bool> { true, false, true });
            Assert.Equal("", m.IsDefinedDataRecValid(6));    // PosRef, CNC dPosRef, 2D of A and C

            m.IsAutoRecTime = false;
            Assert.NotEqual("", m.IsDefinedDataRecValid(6));
            m.AutoRecTimeSec = 2;
            Assert.Equal(100, m.FivePercentOfRecTimeMs);

            m.Items.ForEach(i => i.IsChecked = true);        // 7 items + 2D = 8 charts
            // Eight charts are refused against the limit of 6 that is passed in, unless the
            // recorder's own setup is used.
            Assert.NotEqual("", m.IsDefinedDataRecValid(6));
            m.IsAutoSetupRec = false;                         // the recorder's own setup is used
            Assert.Equal("", m.IsDefinedDataRecValid(6));

            m.IsAutoSetupRec = true;
            m.Items.ForEach(i => i.IsChecked = i.Name == "Pos");
            m.IsForAllMembers = false;                        // only checked member axes record
            // With IsForAllMembers off and no axis checked, nothing records, so the setup is
            // refused until Axes[2] (C) is checked.
            Assert.NotEqual("", m.IsDefinedDataRecValid(6));
            m.Axes[2].IsChecked = true;
            m.IsDisplay2D = false;
            Assert.Equal(new[] { 'C' }, m.RecordedAxes());
            Assert.Equal("", m.IsDefinedDataRecValid(6));
        }

        [Fact]
        public void ChartsParams_AndXmlRoundTrip()
        {
            var m = Cnc();
            m.SetMemberAxes(new List<bool> { true, true });
            m.Group = "B";
            m.Display2D_Pos = true;
            // Chart 0 holds PosRef for each member axis, chart 1 holds the extra item for axis A,
            // and chart 2 plots BPos against APos.
            var charts = m.GetChartsParams("A");
            Assert.Equal(new[] { "APosRef", "BPosRef" }, charts[0].Params);
            Assert.Equal(new[] { "ACNCBdPosRef" }, charts[1].Params);
            Assert.Equal("APos", charts[2].XParam);
            Assert.Equal(new[] { "BPos" }, charts[2].Params);

            m.IsAutoStartRec = false;
            m.IsAutoRecTime = false;
            m.AutoRecTimeSec = 0.5;
            m.Items[4].IsChecked = true;
            m.Display2D_Left = "B";
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            var writer = new XmlTextWriterExt(file, "CNC");
            m.WriteToXml(writer);
            writer.EndDocument();

            // A fresh model is filled from the file, so each value asserted below must come from
            // the XML, not from defaults.
            var read = Cnc();
            read.ReadFromXml("CNC", new XmlHandler(file));
            File.Delete(file);
            Assert.False(read.IsAutoStartRec);
            Assert.False(read.IsAutoRecTime);
            Assert.Equal(0.5, read.AutoRecTimeSec);
            Assert.Equal(m.Items.Select(i => i.IsChecked), read.Items.Select(i => i.IsChecked));
            Assert.Equal("B", read.Display2D_Left);
            Assert.True(read.Display2D_Pos);
        }
    }
}
