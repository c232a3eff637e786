/*
 * Wraps a file path as a custom background theme, treats two themes as equal when their paths
 * match ignoring case, and converts itself into the Theme object that the core theme controller
 * applies. Whether the theme is valid is checked against the file system each time it is asked, so
 * Name can change if the file appears or disappears.
 */
namespace Evritra.SimpleTap {
    using System;
    using System.IO;
    using Evritra.SimpleTap.AddonInfo;

    public class CustomTheme : IEquatable<CustomTheme> {

        // theme source
        public string Source { get; private set; }

        // theme friendly name
        public string Name {
            // Gives the file name without its extension only while the file exists. For example,
            // "C:\t\Blue.png" gives "Blue"; if that file is missing, it gives an empty string.
            get {
                if (IsValid())
                    return Path.GetFileNameWithoutExtension(Source);
                else return string.Empty;
            }
        }

        /// <summary>
        /// An empty source always fails IsValid, so a default instance has an empty Name.
        /// </summary>
        public CustomTheme() : this(string.Empty) { }

        public CustomTheme(string source) {
            Source = source;
        }

        public bool IsValid() {
            bool retVal = false;

            if (!string.IsNullOrWhiteSpace(Source) && File.Exists(Source))
                retVal = true;

            return retVal;
        }

        public bool Equals(CustomTheme comparrison) {
            bool retVal = false;

            // A null argument gives false. Otherwise the paths are compared ignoring case under
            // the invariant culture.
            if (comparrison != null)
                retVal = Source.Equals(comparrison.Source, StringComparison.InvariantCultureIgnoreCase);

            return retVal;
        }

        public override bool Equals(object obj) {
            return Equals(obj as CustomTheme);
        }

        public override int GetHashCode() {
            // Uses the same comparer as Equals, so paths that differ only in case hash alike, as
            // hashed collections require.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Source);
        }

        // cast this object into the theme object needed to apply to the core theme ctrlr
        public static explicit operator Theme(CustomTheme custom) {
            // The path fills PathToTheme, AltImage and Description. Name and Title are read from
            // Name at cast time, so both are empty if the file is missing then.
            return new Theme() {
                Company = string.Empty,
                IsCurrent = false,
                PathToTheme = custom.Source,
                ThemeType = ThemeTypes.CustomBackground,
                Info = new ThemeInfo() {
                    AltImage = custom.Source,
                    Assembly = string.Empty,
                    Copyright = string.Empty,
                    Description = custom.Source,
                    Keywords = new string[] { string.Empty },
                    LogoImage = null,
                    Name = custom.Name,
                    PluginType = string.Empty,
                    ReqdVersion = new Version(3, 0, 0),
                    StringTable = null,
                    SubpackageType = SubpackageType.Theme,
                    Title = custom.Name,
                },
            };
        }
    }
}
