/*
 * Connects the simulator with the controller stub and checks the configuration parameter list
 * against the messages container. It then writes a parameters file from two axis-A replies and
 * reads that file back for axis B, expecting the same assignments that ToAssignments builds
 * directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GeneralServices;
using ParametersLib;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using Tests.CommServer;
using Xunit;

namespace Tests.MainProgram
{
    /// <summary>
    /// The Parameters tool's upload and download on the simulator: the axis configuration read from
    /// the controller, saved to a parameters file, and loaded back into another axis.
    /// </summary>
    [Collection("loopback server")]
    public class ParametersToolTests
    {
        [Fact]
        public void UploadedFile_DownloadsIntoAnotherAxis()
        {
            LoopbackServer.WithSimulator(File.ReadAllText(MenuFileTests.RepoFile("stubs/controller.par")));
            Assert.Equal(ConnectResult.Success, CommAPIWrapper.Instance.Connect(new ConnectionData { Name = "sim", CommChannelType = ChannelType.Simulator }, false));
            string file = Path.Combine(Path.GetTempPath(), $"params-{System.Guid.NewGuid():N}.par");
            try
            {
                List<string> names = ParametersHandler.GetConfigurationParameters(CommAPIWrapper.MessagesContainer);
                Assert.NotEmpty(names);
                // Names may carry an index such as "[2]", which is cut off before the mnemonic
                // lookup; none of the configuration parameters may be read-only.
                Assert.All(names, n => Assert.False(CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(n.Split('[')[0]).ReadOnly));

                // SyvaZoEventArgs takes the received value first and the sent mnemonic second, so
                // "1234" is the value read for ASpeed.
                var results = new List<SyvaZoEventArgs>
                {
                    new SyvaZoEventArgs("1234", "ASpeed"),
                    new SyvaZoEventArgs("7", "AAcc"),
                };
                // An empty string from WriteFile means the file was written.
                Assert.Equal("", ParametersHandler.WriteFile(file, results));
                List<string> download = new ParametersFileReader().ReadAllParameters(file, "B", true);

                // The axis letter is swapped on reading: "ASpeed" with value 1234 becomes
                // "BSpeed=1234".
                Assert.Equal(new[] { "BSpeed=1234", "BAcc=7" }, download);
                Assert.Equal(download, ParametersHandler.ToAssignments(results, "B"));
            }
            finally
            {
                File.Delete(file);
                CommAPIWrapper.Instance.Disconnect();
            }
        }
    }
}
