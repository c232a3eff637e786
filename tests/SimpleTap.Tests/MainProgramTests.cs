using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml;
using Evritra.SimpleTap;
using Evritra.SimpleTap.Themes;
using Evritra.SimpleTap.TileStore;
using Evritra.SimpleTap.Wizard;
using Microsoft.Win32;
using Xunit;

namespace SimpleTap.Tests
{
    /// <summary>
    /// The main program's logic that loads without WPF: the flick reader, the add-on update check,
    /// the custom backgrounds and the bookmark readers of the new-tile wizard.
    /// </summary>
    public class MainProgramTests
    {
        private const string ThemesKey = @"HKEY_CURRENT_USER\Software\Evritra\SimpleTap\Settings\Themes";

        [Fact]
        public void UserFlickReadsDirectionAndDistanceOfAShortSwipe()
        {
            var flick = new UserFlick();
            foreach (double x in new[] { 100.0, 95.0, 80.0 })
            {
                flick.AddMousePoint(new Point(x, 10), 0);
            }
            Assert.Equal(SwipeDirection.Left, flick.Direction);
            Assert.Equal(-20, flick.MouseMovedX);

            flick.Clear();
            flick.AddMousePoint(new Point(50, 10), 0);
            flick.AddMousePoint(new Point(55, 10), 0);
            Assert.Equal(SwipeDirection.UndeterminedRight, flick.Direction);
        }

        [Fact]
        public void UserFlickComparesWithTheOldestPointOnceTheRingIsFull()
        {
            // Six points fill the five-point ring and the newest lands in slot 1 again.
            var flick = new UserFlick();
            for (int i = 0; i < 6; i++)
            {
                flick.AddMousePoint(new Point(300 - i * 10, 10), 0);
            }
            Assert.Equal(SwipeDirection.Left, flick.Direction);
            Assert.Equal(-50, flick.MouseMovedX);
        }

        [Fact]
        public void AddonCollectionWritesAndReadsTheStoreXml()
        {
            var addons = new AddonCollection
            {
                SimpleTapInfo = new Evritra.SimpleTap.TileStore.SimpleTap { Version = "3.1", Bitness = 64 },
                GroupID = Guid.NewGuid(),
                Addons = new List<Addon>
                {
                    new Addon { Company = "Evritra", Name = "Weather", ID = Guid.NewGuid(), CurrentVersion = "1.0", UpdateVersion = "" },
                    new Addon { Company = "ObviTro", Name = "SylaRix", ID = Guid.NewGuid(), CurrentVersion = "2.5", UpdateVersion = "2.6" }
                }
            };

            XmlDocument xml = AddonCollection.Serialize(addons);
            Assert.Equal("AddOns", xml.DocumentElement.Name);
            Assert.Equal("3.1", xml.DocumentElement["SimpleTap"]["Version"].InnerText);
            Assert.Equal(2, xml.DocumentElement.SelectNodes("AddOn").Count);

            AddonCollection read = AddonCollection.Deserialize(xml);
            Assert.Equal(64, read.SimpleTapInfo.Bitness);
            Assert.Equal(addons.GroupID, read.GroupID);
            Assert.Equal(new[] { "Weather", "SylaRix" }, read.Addons.Select(a => a.Name));
            Assert.Equal(addons.Addons[1].ID, read.Addons[1].ID);
            Assert.Equal("2.6", read.Addons[1].UpdateVersion);

            var other = new XmlDocument();
            other.LoadXml("<Tiles><Tile/></Tiles>");
            Assert.Empty(AddonCollection.Deserialize(other).Addons);
        }

        [Fact]
        public void UpdateSettingsKeepTheLastCheckToTheMinute()
        {
            var settings = new UpdateSettingsRepository();
            settings.LastCheck = new DateTime(2024, 3, 5, 14, 7, 33);
            Assert.Equal("2024-03-05 14:07 PM", SimpleTapPolicy.SimpleTapPolicySettings.LastAddonCheck);
            Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 0), new UpdateSettingsRepository().LastCheck);

            SimpleTapPolicy.SimpleTapPolicySettings.LastAddonCheck = "not a date";
            Assert.True(Math.Abs((DateTime.Now.AddYears(-30) - settings.LastCheck).TotalMinutes) < 1);
        }

        [Fact]
        public void UpdateCheckIsDueOnceWholeDaysOfTheFrequencyHavePassed()
        {
            var settings = new Settings { CheckForUpdates = true, CheckFrequency = 3 };

            settings.LastCheck = DateTime.Now.AddDays(-3).AddHours(-5);
            Assert.True(new UpdateChecker(null, null, settings).IsUpdateCheckNeeded());

            settings.LastCheck = DateTime.Now.AddDays(-2).AddHours(-23);
            Assert.False(new UpdateChecker(null, null, settings).IsUpdateCheckNeeded());
        }

        [Fact]
        public void ForcedUpdateCheckIgnoresTheSettingAndTheInterval()
        {
            var settings = new Settings { CheckForUpdates = false, CheckFrequency = 3, LastCheck = DateTime.Now.AddDays(-10) };
            Assert.False(new UpdateChecker(null, null, settings).IsUpdateCheckNeeded());
            settings.CheckForUpdates = true;
            settings.LastCheck = DateTime.Now;
            Assert.True(new UpdateChecker(null, null, settings, true).IsUpdateCheckNeeded());
        }

        [Fact]
        public void CustomBackgroundsAreKeptNewestFirstInTheRegistry()
        {
            string folder = TestEnvironment.NewFolder();
            string first = Path.Combine(folder, "first.png");
            string second = Path.Combine(folder, "second.png");
            File.WriteAllBytes(first, new byte[] { 1 });
            File.WriteAllBytes(second, new byte[] { 2 });

            NewManager().SetCustomThemeAsCurrent(new CustomTheme(first));
            NewManager().SetCustomThemeAsCurrent(new CustomTheme(second));
            Assert.Equal(second, Registry.GetValue(ThemesKey, "CustomTheme0", null));
            Assert.Equal(first, Registry.GetValue(ThemesKey, "CustomTheme1", null));
            Assert.Equal("CustomTheme", Registry.GetValue(ThemesKey, "CurrentTheme", null));
            Assert.Equal(new CustomTheme(second), NewManager().GetCurrentCustomTheme());

            // Choosing a background again moves it to the front rather than adding it twice.
            NewManager().SetCustomThemeAsCurrent(new CustomTheme(first));
            Assert.Equal(new[] { first, second }, new CustomThemeRepository().GetCustomThemes().Select(t => t.Source).Take(2));

            // A slot whose file is gone is skipped on reading; the save leaves no second copy behind.
            new CustomThemeRepository().SetCustomTheme(1, new CustomTheme(Path.Combine(folder, "gone.png")));
            new CustomThemeRepository().SetCustomTheme(2, new CustomTheme(second));
            NewManager().SetCustomThemeAsCurrent(new CustomTheme(second));
            Assert.Equal(new[] { second, first }, new CustomThemeRepository().GetCustomThemes().Select(t => t.Source));
        }

        [Fact]
        public void InternetExplorerFavouritesAreReadFromUrlFiles()
        {
            string folder = TestEnvironment.NewFolder();
            File.WriteAllText(Path.Combine(folder, "Example.url"), "[InternetShortcut]\r\nURL=http://old.example/\r\nURL=http://www.example.com/\r\nIconFile=http://www.example.com/favicon.ico\r\n");
            File.WriteAllText(Path.Combine(folder, "NoAddress.url"), "[InternetShortcut]\r\nIconFile=x.ico\r\n");
            File.WriteAllText(Path.Combine(folder, "Large.url"), "[InternetShortcut]\r\nURL=http://large.example/\r\n" + new string(';', 2000));
            File.WriteAllText(Path.Combine(folder, "Notes.txt"), "URL=http://text.example/");

            MethodInfo extract = typeof(InternetExplorer).GetMethod("ExtractInformation", BindingFlags.Instance | BindingFlags.NonPublic);
            var explorer = new InternetExplorer();
            List<BookmarkData> bookmarks = Directory.GetFiles(folder)
                .Select(f => (BookmarkData)extract.Invoke(explorer, new object[] { f }))
                .Where(b => b != null).ToList();

            BookmarkData bookmark = Assert.Single(bookmarks);
            Assert.Equal("Example", bookmark.Title);
            Assert.Equal("http://www.example.com/", bookmark.Location);
            Assert.Equal("http://www.example.com/favicon.ico", bookmark.ImagePath);
        }

        [Fact]
        public void FirefoxBookmarksAreTheMostVisitedTitledOnes()
        {
            // The test runner shadow-copies System.Data.SQLite.dll away from its native part.
            string sqliteFolder = Path.GetDirectoryName(typeof(SQLiteConnection).Assembly.Location);
            if (!File.Exists(Path.Combine(sqliteFolder, "SQLite.Interop.dll")))
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SQLite.Interop.dll"), Path.Combine(sqliteFolder, "SQLite.Interop.dll"));
            }
            string profile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mozilla", "Firefox", "Profiles", "test.default");
            Directory.CreateDirectory(profile);
            using (var db = new SQLiteConnection("Data Source=" + Path.Combine(profile, "places.sqlite") + ";Version=3;"))
            {
                db.Open();
                Execute(db, "CREATE TABLE moz_places (id INTEGER PRIMARY KEY, title TEXT, url TEXT, visit_count INTEGER, favicon_id INTEGER)");
                Execute(db, "CREATE TABLE moz_favicons (id INTEGER PRIMARY KEY, url TEXT, mime_type TEXT)");
                Execute(db, "CREATE TABLE moz_bookmarks (id INTEGER PRIMARY KEY, type INTEGER, fk INTEGER)");
                Execute(db, "INSERT INTO moz_favicons VALUES (@id, @url, @mime)", 1, "http://alpha.example/favicon.ico", "image/x-icon");
                Execute(db, "INSERT INTO moz_places VALUES (@id, @title, @url, @visits, @icon)", 1, "Alpha", "http://alpha.example/", 5, 1);
                Execute(db, "INSERT INTO moz_places VALUES (@id, @title, @url, @visits, @icon)", 2, "Beta", "http://beta.example/", 9, null);
                Execute(db, "INSERT INTO moz_places VALUES (@id, @title, @url, @visits, @icon)", 3, null, "http://untitled.example/", 20, null);
                Execute(db, "INSERT INTO moz_places VALUES (@id, @title, @url, @visits, @icon)", 4, "Folder", "place:folder", 30, null);
                Execute(db, "INSERT INTO moz_bookmarks VALUES (@id, @type, @fk)", 1, 1, 1);
                Execute(db, "INSERT INTO moz_bookmarks VALUES (@id, @type, @fk)", 2, 1, 2);
                Execute(db, "INSERT INTO moz_bookmarks VALUES (@id, @type, @fk)", 3, 1, 3);
                Execute(db, "INSERT INTO moz_bookmarks VALUES (@id, @type, @fk)", 4, 2, 4);
            }

            List<BookmarkData> bookmarks = new MozillaFirefox().GetBookmarks();

            Assert.Equal(new[] { "Beta", "Alpha" }, bookmarks.Select(b => b.Title));
            Assert.Equal("", bookmarks[0].ImagePath);
            Assert.Equal("http://alpha.example/favicon.ico", bookmarks[1].ImagePath);
        }

        private static CustomThemeManager NewManager()
        {
            var repository = new CustomThemeRepository();
            return new CustomThemeManager(new CustomThemeCollection(repository), repository);
        }

        private static void Execute(SQLiteConnection db, string sql, params object[] values)
        {
            using (SQLiteCommand command = db.CreateCommand())
            {
                command.CommandText = sql;
                string[] names = sql.Split('@').Skip(1).Select(p => "@" + new string(p.TakeWhile(char.IsLetter).ToArray())).ToArray();
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue(names[i], values[i] ?? DBNull.Value);
                }
                command.ExecuteNonQuery();
            }
        }

        private class Settings : IUpdateSettingsRepository
        {
            public bool CheckForUpdates { get; set; }
            public int CheckFrequency { get; set; }
            public DateTime LastCheck { get; set; }
        }
    }
}
