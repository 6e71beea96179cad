/*
 * Checks the localized resource strings, the error markers of the Format helper, and reading
 * prefixed entries from a branding file under PCSuiteData/ClientBranding below a given folder.
 */
using System;
using System.IO;
using QualaTix;
using Xunit;

namespace Tests.QualaTixTests
{
    public class LocalTests
    {
        [Fact]
        public void ResourcesLoad()
        {
            Assert.Equal("Pause", Local.Pause);
            Assert.Equal("M Config", MenuIcons.M_Config);
        }

        [Fact]
        public void FormatReportsWrongArgumentCountAndBadFormat()
        {
            Assert.Equal("a 1 b 2", Local.Format("a {0} b {1}", 1, 2));
            Assert.EndsWith("(BAD # ARGS)", Local.Format("{0}{1}", 1));
            // When the format specifier does not fit the value, the format text comes back with a
            // marker instead of an exception.
            Assert.StartsWith("{0:Q} (BAD FORMAT:", Local.Format("{0:Q}", 1.5));
        }
    }

    public class ClientBrandingProviderTests
    {
        [Fact]
        public void ReadsPrefixedValuesFromBrandingFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var branding = Path.Combine(dir, "PCSuiteData", "ClientBranding");
            Directory.CreateDirectory(branding);
            File.WriteAllText(Path.Combine(branding, "branding.cfg"),
                "# CLR_Ignored=Red\nclr_MainTop = #FF000000\nCLR_Url=a=b\nOther=1\nno separator\n");

            ClientBrandingProvider.Initialize(dir);
            var values = ClientBrandingProvider.GetBrandingValues("CLR_");
            Directory.Delete(dir, true);

            Assert.True(ClientBrandingProvider.HasClientBranding);
            // Only two of the five lines count: the '#' line is ignored, Other lacks the prefix
            // and the last line has no '='. The prefix matches in either case, spaces around '='
            // are trimmed, and only the first '=' splits the key from the value.
            Assert.Equal(2, values.Count);
            Assert.Equal("#FF000000", values["CLR_MainTop"]);
            Assert.Equal("a=b", values["CLR_Url"]);
        }
    }
}
