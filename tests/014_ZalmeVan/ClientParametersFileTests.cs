/*
 * Writes a small parameters file with ParametersFileWriter and reads it back through the
 * ParametersFileReader overloads, each with a different axis letter and filter, checking the exact
 * lines returned. The temporary file is deleted afterwards.
 */
using System;
using System.IO;
using GeneralServices;
using Xunit;

namespace Tests.Client
{
    public class ClientParametersFileTests
    {
        [Fact]
        public void WrittenParameters_AreReadBack_ForTheAxisAskedFor()
        {
            string file = Path.Combine(Path.GetTempPath(), $"client-params-{Guid.NewGuid():N}.prm");
            try
            {
                var writer = new ParametersFileWriter("Homing Parameters", file);
                writer.AddParameter("AHomingStep[1]", 5);
                writer.AddParameter("ASpeed", "1000");
                writer.AddParameter("BSpeed", 7);
                // WriteFile reports success with an empty string and failure with a message, as
                // the last assertion shows.
                Assert.Equal("", writer.WriteFile());
                Assert.StartsWith("; Homing Parameters", File.ReadAllText(file));

                var reader = new ParametersFileReader();
                Assert.Equal(new[] { "AHomingStep[1]=5", "ASpeed=1000", "BSpeed=7" }, reader.ReadAllParameters(file, "A"));
                // Asked for axis C with a Speed filter, the reader is expected to turn AHomingStep
                // into CHomingStep and to leave out both Speed entries.
                Assert.Equal(new[] { "CHomingStep[1]=5" }, reader.ReadAllParameters(file, "C", true, new[] { "Speed" }));
                Assert.Equal(new[] { "BSpeed=7" }, reader.ReadAllParameters(file, "B", new[] { false, true }, false));
                // This path treats the file just written as a directory, so it can't be created
                // and the writer must return an error text.
                Assert.NotEqual("", new ParametersFileWriter("x", Path.Combine(file, "no", "dir")).WriteFile());
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
