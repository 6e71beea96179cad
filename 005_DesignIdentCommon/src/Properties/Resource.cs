/*
 * Embedded resources of this assembly: NicholsGridData is the text of the Nichols grid graph file
 * (src/Properties/NicholsGridData.afr).
 */
using System.IO;

namespace DesignIdentCommon.Properties
{
    internal static class Resource
    {
        internal static string NicholsGridData
        {
            get
            {
                using (Stream s = typeof(Resource).Assembly.GetManifestResourceStream("DesignIdentCommon.Properties.NicholsGridData.afr"))
                using (StreamReader reader = new StreamReader(s))
                    return reader.ReadToEnd();
            }
        }
    }
}
