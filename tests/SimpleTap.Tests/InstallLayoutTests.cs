using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Evritra.SimpleTap.AddonInfo;
using Microsoft.Win32;
using Xunit;

namespace SimpleTap.Tests
{
    /// <summary>
    /// The program as the build lays it out in out/ (Directory.Build.targets): the tiles found
    /// there, and the add-on installer run from there.
    /// </summary>
    public class InstallLayoutTests
    {
        private static readonly string InstallFolder = FindInstallFolder();

        private static string FindInstallFolder()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "SimpleTap.sln")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "out");
        }

        [Fact]
        public void TheAddOnsFolderHoldsEveryBuiltInTileAndEachAddOnBesideItsDll()
        {
            ArrayList found = new ArrayList();
            TileLoader.readFolder(Path.Combine(InstallFolder, "Add-ons"), found);
            TileInfo[] tiles = found.Cast<TileInfo>().ToArray();

            // What selects each built-in tile in Workspace.CreateTile: a slider or toggle by its
            // Assembly, a launcher by its SpecialLauncherType.
            var builtIn = new HashSet<(TileType, SpecialLauncherTile, string)>
            {
                (TileType.SLIDER, SpecialLauncherTile.ProvidedByFile, "brightness"),
                (TileType.SLIDER, SpecialLauncherTile.ProvidedByFile, "volume"),
                (TileType.TOGGLE, SpecialLauncherTile.ProvidedByFile, "volumemute"),
                (TileType.TOGGLE, SpecialLauncherTile.ProvidedByFile, "microphonemute"),
                (TileType.TOGGLE, SpecialLauncherTile.ProvidedByFile, "wirelessradio"),
                (TileType.TOGGLE, SpecialLauncherTile.ProvidedByFile, "thinklight"),
                (TileType.TOGGLE, SpecialLauncherTile.ProvidedByFile, "screenlock"),
                (TileType.LAUNCHER, SpecialLauncherTile.LOCK, null),
                (TileType.LAUNCHER, SpecialLauncherTile.SUSPEND, null),
                (TileType.LAUNCHER, SpecialLauncherTile.EXTERNAL_BROWSER, null),
            };
            Assert.Equal(builtIn, new HashSet<(TileType, SpecialLauncherTile, string)>(
                tiles.Where(t => t.Type != TileType.Plugin).Select(t => (t.Type, t.SpecialLauncherType, t.Assembly))));

            // The host loads an add-on's DLL from beside its tile XML (TilePlugin.InitializeTile).
            Assert.All(tiles.Where(t => t.Type == TileType.Plugin),
                       t => Assert.True(TileLoader.getValidFilePath(t.XmlFileName, t.Assembly, out string dll), dll));

            // The tutorial videos LaunchDlgWpf opens from the program's folder.
            Assert.All(new[] { "Open_SingleTap", "Open_DoubleTap2", "Open_DoubleTap_TrackPadF03", "VolumeFlingRealign" },
                       name => Assert.True(File.Exists(Path.Combine(InstallFolder, name + ".wmv")), name));
        }

        private static int RunInstaller(string folder)
        {
            string installer = Path.Combine(InstallFolder, "SimpleTapAddOnInstaller.exe");
            using (Process process = Process.Start(new ProcessStartInfo("mono", "\"" + installer + "\" /u \"" + folder + "\"") { UseShellExecute = false }))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void TheInstallerRemovesTheTileFolderAndTheTilesKey()
        {
            string tileName = "Tile" + Guid.NewGuid().ToString("N");
            string key = @"Software\Evritra\SimpleTap\Add-ons\Evritra\" + tileName;
            string folder = TestEnvironment.NewFolder();
            File.WriteAllText(Path.Combine(folder, tileName + ".xml"),
                "<Tiles><Tile><Company>Evritra</Company><TileName>" + tileName + "</TileName><Type>Plugin</Type></Tile></Tiles>");
            Directory.CreateDirectory(Path.Combine(folder, "TileFiles"));
            File.WriteAllText(Path.Combine(folder, "TileFiles", "data.dat"), "data");
            // The installer is another process: Mono's registry reaches the disk on Flush.
            using (RegistryKey tileKey = Registry.CurrentUser.CreateSubKey(key + @"\Pattern"))
            {
                tileKey.SetValue("Workspace", 2);
                tileKey.Flush();
            }

            Assert.Equal(0, RunInstaller(folder));

            Assert.False(Directory.Exists(folder));
            Assert.Null(Registry.CurrentUser.OpenSubKey(key));
        }

        [Fact]
        public void AFolderWithoutTileXmlIsLeft()
        {
            string folder = TestEnvironment.NewFolder();
            File.WriteAllText(Path.Combine(folder, "notes.xml"), "<doc />");

            Assert.Equal(1, RunInstaller(folder));

            Assert.True(File.Exists(Path.Combine(folder, "notes.xml")));
        }
    }
}
