using System;
using System.Collections.Specialized;

namespace Evritra.SimpleTap.AddonInfo
{
    /// <summary>
    /// A theme the user can choose: a plug-in theme from a theme package folder, or a custom
    /// background image.
    /// </summary>
    public class Theme
    {
        public string Company { get; set; }

        public bool IsCurrent { get; set; }

        /// <summary>
        /// The package folder of a plug-in theme; the image file of a custom background.
        /// </summary>
        public string PathToTheme { get; set; }

        public ThemeTypes ThemeType { get; set; }

        public ThemeInfo Info { get; set; }
    }

    public class ThemeInfo
    {
        public string AltImage { get; set; }

        public string Assembly { get; set; }

        public string Copyright { get; set; }

        public string Description { get; set; }

        public string[] Keywords { get; set; }

        public System.Drawing.Image LogoImage { get; set; }

        public string Name { get; set; }

        public string PluginType { get; set; }

        public Version ReqdVersion { get; set; }

        public StringDictionary StringTable { get; set; }

        public SubpackageType SubpackageType { get; set; }

        public string Title { get; set; }
    }
}
