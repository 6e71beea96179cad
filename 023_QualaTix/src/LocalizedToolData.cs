/*
 * Holds a tool's name, its tooltip and its SVG icon pack URI. The icon comes from the IconsFolder
 * language folder when the embedded resources contain it, and from the default language's folder
 * otherwise, so IconsFolder must be set before construction.
 */
using System;
using System.Reflection;
using System.Resources;

namespace QualaTix
{
    public class LocalizedToolData
    {
        private static readonly string _NameSpace = System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Namespace;

        
        public string Name { get; }
        public string Tooltip { get; }
        public Uri IconSvgUri { get; }


        internal static string IconsFolder { get; set; }

        internal LocalizedToolData(string name, string tooltip, string iconName)
        {
            string folder = ValidateIconAvailableFallbackToDefault(iconName);
            string iconUriHeader = "pack://application:,,,/" + _NameSpace + ";component/Icons/" + folder;

            Name = name;
            Tooltip = tooltip;
            // Example: IconsFolder "Chinese/" and iconName "motor" give
            // ".../component/Icons/Chinese/motor.svg", or ".../component/Icons/English/motor.svg"
            // when the Chinese icon is missing.
            IconSvgUri = new Uri(iconUriHeader + iconName + ".svg", UriKind.Absolute);
        }

        private static ResourceSet _Resources;

        private string ValidateIconAvailableFallbackToDefault(string iconName)
        {
            if (_Resources == null)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                string[] names = assembly.GetManifestResourceNames();

                // Loaded once from the first manifest resource stream, then shared by every
                // instance.
                _Resources = new ResourceSet(assembly.GetManifestResourceStream(names[0]));
            }
             
            string res_name = ("icons/" + IconsFolder + iconName + ".svg").ToLower();
            if (_Resources.GetObject(res_name) == null)
            {
                return LocalizedToolDataProvider.DefaultLang + "/";
            }
            return IconsFolder;
        }
    }
}
