using System;
using System.IO;
using System.Linq;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTap.Themes;
using Xunit;

namespace SimpleTap.Tests
{
    /// <summary>
    /// The theme chooser's repository: the theme add-ons it finds under the tile folders (here the
    /// user's, which the tests own through HOME).
    /// </summary>
    public class ThemeTests
    {
        private static string NewThemeFolder()
        {
            string userFolder = "";
            Assert.True(Evritra.SimpleTapResources.FileFuncs.getSimpleTapUserXmlFilesPath(ref userFolder));
            string folder = Path.Combine(userFolder, "Themes" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static Theme[] ThemesIn(string folder)
        {
            // The folder's own name: the path comes back with the user folder's backslash as a slash.
            return new ThemesRepository().StandardThemes.Where(t => Path.GetFileName(t.PathToTheme) == Path.GetFileName(folder)).ToArray();
        }

        [Fact]
        public void TheDefaultThemeAsLaidOutInOutIsListedWithItsDllAndPreview()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "SimpleTap.sln")))
            {
                dir = dir.Parent;
            }
            string folder = NewThemeFolder();
            foreach (string file in Directory.GetFiles(Path.Combine(dir.FullName, "out", "Add-ons", "Evritra", "DefaultTheme")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }

            Theme theme = Assert.Single(ThemesIn(folder));

            Assert.Equal("Evritra", theme.Company);
            Assert.Equal(ThemeTypes.Internal, theme.ThemeType);
            Assert.Equal("Default", theme.Info.Name);
            Assert.Equal("Default", theme.Info.Title);
            Assert.Equal("Evritra.Themes.Default", theme.Info.PluginType);
            // ThemeChooser loads the DLL and shows the preview from beside the theme XML.
            Assert.True(File.Exists(Path.Combine(folder, theme.Info.Assembly)));
            Assert.True(File.Exists(Path.Combine(folder, theme.Info.AltImage)));
        }
    }
}
