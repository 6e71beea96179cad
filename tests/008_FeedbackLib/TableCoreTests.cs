using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using FeedbackLib.ErrorMapping;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using Tests.CommServer;
using Xunit;

namespace Tests.Feedback
{
    /// <summary>
    /// The error-map table's range edits over its flat value list (row, then column, then layer),
    /// with the tables taken from the controller's parameter database (MapTable, 8 entries)
    /// through the client library connected to the simulator.
    /// </summary>
    [Collection("loopback server")]
    public class TableCoreTests
    {
        private static string RepoFile(string relative, [CallerFilePath] string here = "") =>
            Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", relative));

        [Fact]
        public void NegateZeroAndInvert_TouchOnlyTheirRange()
        {
            LoopbackServer.WithSimulator(File.ReadAllText(RepoFile("stubs/controller.par")));
            Assert.Equal(ConnectResult.Success, CommAPIWrapper.Instance.Connect(new ConnectionData { Name = "sim", CommChannelType = ChannelType.Simulator }, false));
            try
            {
                var table = new TableCore();
                table.Initialize();
                Assert.Equal(8, table.TotalLen);

                int[] After(System.Action<TableCore> edit)
                {
                    table.SetValuesRange(1, Enumerable.Range(1, 8).ToList());
                    edit(table);
                    return table.GetValuesRange(1, 8).Select(v => v.Value).ToArray();
                }

                // 2 rows x 2 columns x 2 layers from index 0.
                Assert.Equal(new[] { 2, 1, 4, 3, 6, 5, 8, 7 }, After(t => t.Invert(0, 2, 2, 2, true, false, false)));
                Assert.Equal(new[] { 3, 4, 1, 2, 7, 8, 5, 6 }, After(t => t.Invert(0, 2, 2, 2, false, true, false)));
                Assert.Equal(new[] { 5, 6, 7, 8, 1, 2, 3, 4 }, After(t => t.Invert(0, 2, 2, 2, false, false, true)));
                // 2 rows x 1 column x 2 layers from index 2: layers are 2 apart.
                Assert.Equal(new[] { 1, 2, -3, -4, -5, -6, 7, 8 }, After(t => t.Negate(2, 2, 1, 2)));
                Assert.Equal(new[] { 1, 0, 0, 0, 0, 6, 7, 8 }, After(t => t.SetToZero(1, 1, 2, 2)));
                Assert.True(table.DataChanged);
            }
            finally
            {
                CommAPIWrapper.Instance.Disconnect();
            }
        }
    }
}
