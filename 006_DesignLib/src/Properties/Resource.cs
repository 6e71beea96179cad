/*
 * Embedded resources of this assembly: DesignMethodsParameters is the text of the design-method
 * and cost-weight file (src/Properties/DesignMethodsParameters.xml).
 */
using System.IO;

namespace DesignLib.Properties
{
    internal static class Resource
    {
        internal static string DesignMethodsParameters
        {
            get
            {
                using (Stream s = typeof(Resource).Assembly.GetManifestResourceStream("DesignLib.Properties.DesignMethodsParameters.xml"))
                using (StreamReader reader = new StreamReader(s))
                    return reader.ReadToEnd();
            }
        }
    }
}
