using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Evritra.SimpleTap.AddonInfo;
using Microsoft.Win32;
using Xunit;

namespace SimpleTap.Tests
{
    public class TileCatalogueTests
    {
        private const string TwoTiles =
            "<Tiles>" +
            "<Tile><Company>Evritra</Company><TileName>Alerts</TileName><Type>PLUGIN</Type><Assembly>DralaFen.dll</Assembly>" +
            "<PluginType>Evritra.SimpleTapAddOns.LSCNS.DralaFen_Impl</PluginType><Workspace>1</Workspace><Order>3</Order>" +
            "<StringTable><String Name=\"LSCKey\">InstallPath</String><String Name=\"TimeSpan\">30</String></StringTable></Tile>" +
            "<Tile><Company>Evritra</Company><TileName>Web</TileName><Type>Launcher</Type>" +
            "<SpecialLauncherType>EXTERNAL_BROWSER</SpecialLauncherType><Parameters>http://127.0.0.1/</Parameters></Tile>" +
            "</Tiles>";

        private static string WriteXml(string folder, string name, string xml)
        {
            string file = Path.Combine(folder, name);
            File.WriteAllText(file, xml);
            return file;
        }

        private static string UserFolder()
        {
            string folder = "";
            Assert.True(Evritra.SimpleTapResources.FileFuncs.getSimpleTapUserXmlFilesPath(ref folder));
            return folder;
        }

        [Fact]
        public void AFileWithTwoTilesParsesIntoBoth()
        {
            string file = WriteXml(TestEnvironment.NewFolder(), "tiles.xml", TwoTiles);

            Assert.True(TileLoader.parseXml(file, out TileInfo[] tiles));

            Assert.Equal(2, tiles.Length);
            Assert.Equal(TileType.Plugin, tiles[0].Type);
            Assert.Equal("DralaFen.dll", tiles[0].Assembly);
            Assert.Equal("Evritra.SimpleTapAddOns.LSCNS.DralaFen_Impl", tiles[0].PluginType);
            Assert.Equal(1, tiles[0].Workspace);
            Assert.Equal(3, tiles[0].Order);
            Assert.Equal("InstallPath", tiles[0].StringTable["lsckey"]);
            Assert.Equal("30", tiles[0].StringTable["TimeSpan"]);
            Assert.Equal(TileType.Launcher, tiles[1].Type);
            Assert.Equal(SpecialLauncherTile.RedirectedToDefaultBrowser, tiles[1].SpecialLauncherType);
            Assert.Equal(-1, tiles[1].Order);
            Assert.All(tiles, t => Assert.Equal(file, t.XmlFileName));
            // Without TileVersion a tile has the new tiles' version, so the update query lists it.
            Assert.All(tiles, t => Assert.Equal(new Version(1, 0), t.TileVersion));
        }

        [Theory]
        [InlineData("<Tiles><Tile><Company>Evritra</Company><TileName>Alerts</TileName>")]
        [InlineData("<Tiles><Tile><Company>Evritra</Company><TileName>Alerts</TileName><Type>Gadget</Type></Tile></Tiles>")]
        [InlineData("<Tiles><Tile><TileName>Alerts</TileName><Type>Plugin</Type></Tile></Tiles>")]
        [InlineData("<Tiles><Tile><Company>Evritra</Company><TileName>Alerts</TileName><Type>Plugin</Type><Order>first</Order></Tile></Tiles>")]
        [InlineData("<Tiles />")]
        public void AMalformedFileIsRefused(string xml)
        {
            string file = WriteXml(TestEnvironment.NewFolder(), "bad.xml", xml);

            Assert.False(TileLoader.parseXml(file, out TileInfo[] tiles));
            Assert.Empty(tiles);
        }

        [Fact]
        public void InitTileInfoTakesWhatTheUserChangedAndLoadsTheIcon()
        {
            string folder = TestEnvironment.NewFolder();
            using (Bitmap icon = new Bitmap(10, 12))
            {
                icon.Save(Path.Combine(folder, "icon.png"), System.Drawing.Imaging.ImageFormat.Png);
            }
            string file = WriteXml(folder, "tile.xml",
                "<Tiles><Tile><Company>InitCo</Company><TileName>Notes</TileName><Type>Launcher</Type>" +
                "<Description>Notes</Description><AltImage>icon.png</AltImage><BackgroundColor>Blue</BackgroundColor></Tile></Tiles>");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Evritra\SimpleTap\Add-ons\InitCo\Notes"))
            {
                key.SetValue("Workspace", 2);
                key.SetValue("PosX", 140);
                key.SetValue("PosY", 280);
                key.SetValue("Joined", 3);
                key.SetValue("Tablet", 1);
                key.SetValue("Caption", "My notes");
                key.SetValue("BkColor", "Teal");
            }

            Assert.True(TileLoader.parseXml(file, out TileInfo[] tiles));
            TileInfo tile = tiles[0];
            Assert.True(TileLoader.initTileInfo(ref tile));

            Assert.Equal(2, tile.Workspace);
            Assert.Equal(new System.Windows.Point(140, 280), tile.m_InitLocation);
            Assert.Equal(3, tile.JoinedGroup);
            Assert.True(tile.Tablet);
            Assert.Equal("My notes", tile.TileLabel);
            Assert.Equal(Color.Teal.ToArgb(), ((Bitmap)tile.BackgroundImage).GetPixel(0, 0).ToArgb());
            Assert.Equal(new Size(10, 12), tile.Image.Size);
        }

        [Fact]
        public void GetValidFilePathFindsAnAssemblyBesideTheXmlOnly()
        {
            string folder = TestEnvironment.NewFolder();
            string xml = WriteXml(folder, "tile.xml", TwoTiles);
            File.WriteAllText(Path.Combine(folder, "DralaFen.dll"), "");

            Assert.True(TileLoader.getValidFilePath(xml, "DralaFen.dll", out string found));
            Assert.Equal(Path.Combine(folder, "DralaFen.dll"), found);

            Assert.False(TileLoader.getValidFilePath(xml, "Missing.dll", out string missing));
            Assert.Equal(Path.Combine(folder, "Missing.dll"), missing);
        }

        [Fact]
        public void StoreXmlInfoThenParseGivesTheSameTile()
        {
            TileInfo stored = new TileInfo
            {
                ID = Guid.NewGuid(), Company = "Evritra", TileName = "Wikipedia", Description = "Encyclopedia",
                Type = TileType.Plugin, Assembly = "Wikipedia.dll", PluginType = "Evritra.SimpleTapAddOns.WikipediaNS.Wikipedia_Impl",
                Workspace = 1, Order = 4, JoinedGroup = 2, DelayFlyin = 300, EvritraDefault = true, Cultures = "en-US;US",
                BackgroundColor = "Indigo", DateAdded = new DateTime(2011, 5, 6, 7, 8, 9, DateTimeKind.Utc), TileVersion = new Version(2, 1),
                ContainedBrowser = new ContainedBrowserSettings("http://127.0.0.1/wiki"),
                XmlFileName = Path.Combine(TestEnvironment.NewFolder(), "wikipedia.xml")
            };
            stored.ContainedBrowser.AlternateMode.Value = ContainedBrowserType.PopIn;
            stored.StringTable["SearchUrlPart1"] = "http://127.0.0.1/w/api.php?search=";

            Assert.True(SimpleTapXmlPackage.StoreXmlInfo(stored));
            Assert.Contains("<Type>Plugin</Type>", File.ReadAllText(stored.XmlFileName));
            Assert.True(TileLoader.parseXml(stored.XmlFileName, out TileInfo[] tiles));

            TileInfo read = Assert.Single(tiles);
            foreach (PropertyInfo member in typeof(TileInfo).GetProperties().Where(p => p.PropertyType.IsValueType || p.PropertyType == typeof(string) || p.PropertyType == typeof(Version)))
            {
                Assert.True(Equals(member.GetValue(stored), member.GetValue(read)), member.Name);
            }
            Assert.Equal("http://127.0.0.1/wiki", read.ContainedBrowser.Url);
            Assert.Equal(ContainedBrowserType.Inline, read.ContainedBrowser.DefaultMode.Value);
            Assert.Equal(ContainedBrowserType.PopIn, read.ContainedBrowser.AlternateMode.Value);
            Assert.Equal("http://127.0.0.1/w/api.php?search=", read.StringTable["searchurlpart1"]);
        }

        [Fact]
        public void UpdateAndSaveXmlInfoReplacesOnlyThatTile()
        {
            string file = WriteXml(TestEnvironment.NewFolder(), "tiles.xml", TwoTiles);
            Assert.True(TileLoader.parseXml(file, out TileInfo[] tiles));

            tiles[1].AltImage = "/pictures/web.png";
            Assert.True(SimpleTapXmlPackage.UpdateAndSaveXmlInfo(tiles[1]));

            Assert.True(TileLoader.parseXml(file, out TileInfo[] reread));
            Assert.Equal(2, reread.Length);
            Assert.Equal("DralaFen.dll", reread[0].Assembly);
            Assert.Equal("/pictures/web.png", reread[1].AltImage);
        }

        [Fact]
        public void BuildTileInfoFromFileNameForAProgramAndForAnAddress()
        {
            TileInfo program = TileLoader.BuildTileInfoFromFileName("/usr/bin/editor", SpecialLauncherTile.ProvidedByFile, 1, null, "Editor", "", "Blue");
            Assert.Equal("$user", program.Company);
            Assert.Equal(TileType.Launcher, program.Type);
            Assert.Equal("/usr/bin/editor", program.Assembly);
            Assert.Equal("Editor", program.TileLabel);
            Assert.Equal(1, program.Workspace);
            Assert.True(program.IsUserCreatedTile);
            Assert.NotNull(program.BackgroundImage);

            TileInfo web = TileLoader.BuildTileInfoFromFileName("http://127.0.0.1/", SpecialLauncherTile.RedirectedToDefaultBrowser, 0, null, "Home", "", "Red");
            Assert.Equal(SpecialLauncherTile.EXTERNAL_BROWSER, web.SpecialLauncherType);
            Assert.Equal("http://127.0.0.1/", web.Parameters);
            Assert.Null(web.Assembly);
            Assert.NotEqual(program.TileName, web.TileName);

            TileInfo contained = TileLoader.BuildTileInfoFromFileName("http://127.0.0.1/", SpecialLauncherTile.IframeBrowser, 0, null, "Home", "", "Red");
            Assert.Equal("containedbrowser", contained.Assembly);
            Assert.Equal("http://127.0.0.1/", contained.ContainedBrowser.Url);
        }

        [Fact]
        public void ANewTileIsStoredWithItsIconInTheUsersFolderAndFoundFromThere()
        {
            TileInfo tile;
            using (Bitmap icon = new Bitmap(16, 16))
            {
                tile = TileLoader.BuildTileInfoFromFileName("/usr/bin/editor", SpecialLauncherTile.ProvidedByFile, 0, icon, "Editor", "editor.bmp", "Green");
                Assert.True(SimpleTapXmlPackage.StoreXmlInfo(tile));
            }
            try
            {
                Assert.Equal(Path.Combine(UserFolder(), tile.TileName + ".xml"), tile.XmlFileName);

                ArrayList found = new ArrayList();
                new TileLoader(found);

                TileInfo read = Assert.Single(found.Cast<TileInfo>(), t => t.TileName == tile.TileName);
                Assert.Equal("Editor", read.TileLabel);
                Assert.Equal(new Size(16, 16), read.Image.Size);
            }
            finally
            {
                File.Delete(tile.XmlFileName);
                File.Delete(Path.Combine(UserFolder(), "editor.bmp"));
            }
        }

        [Fact]
        public void TheAddOnsFolderIsSearchedWithItsSubfoldersSkippingOtherXml()
        {
            // The loader's first folder is Add-ons beside the program; the test host has no entry
            // program, so the folder is handed over as the loader does.
            string addOns = TestEnvironment.NewFolder();
            string folder = Path.Combine(addOns, "Evritra", "Alerts");
            Directory.CreateDirectory(folder);
            WriteXml(folder, "tiles.xml", TwoTiles);
            WriteXml(folder, "DralaFen.xml", "<doc><members /></doc>");

            ArrayList found = new ArrayList();
            TileLoader.readFolder(addOns, found);

            Assert.Equal(new[] { "Alerts", "Web" }, found.Cast<TileInfo>().Select(t => t.TileName));
        }
    }
}
