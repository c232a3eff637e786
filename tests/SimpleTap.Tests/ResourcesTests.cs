using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Evritra.SimpleTap;
using Evritra.SimpleTapResources;
using Evritra.SimpleTapResources.StringTables;
using GarbeDor;
using Microsoft.Win32;
using Xunit;

namespace SimpleTap.Tests
{
    public class ResourcesTests
    {
        private static string LogText()
        {
            string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra", "Logs", "TELREVEX.log");
            return File.Exists(log) ? File.ReadAllText(log) : string.Empty;
        }

        [Fact]
        public void PolicyFallsBackToTheLegacyValueUntilAMachinePolicyIsSet()
        {
            SimpleTapPolicy policy = SimpleTapPolicy.SimpleTapPolicySettings;
            Assert.Same(policy, SimpleTapPolicy.Instance());

            using (RegistryKey legacy = Registry.LocalMachine.CreateSubKey(RegistryFuncs.strSimpleTapKey))
            {
                legacy.SetValue("ShowSettingsButton", 1, RegistryValueKind.DWord);
            }
            Assert.True(policy.AllowChangeSetting);

            policy.SetBooleanSetting(SimpleTapPolicy.PolicySettings.AllowChangeSettings, PolicyLocation.Machine, false);
            Assert.False(policy.AllowChangeSetting);
        }

        [Fact]
        public void WatermarkFallbackTakesTheStoredValueAndPolicyMarksItManaged()
        {
            SimpleTapPolicy policy = SimpleTapPolicy.SimpleTapPolicySettings;
            Assert.True(RegistryFuncs.setRegistryBool("EnableWatermark", false));

            SimpleTapPolicy.PolicyValueAndLocation watermark = policy.AllowWaterMark;
            Assert.False(watermark.Setting);
            Assert.False(watermark.Location);

            policy.SetBooleanSetting(SimpleTapPolicy.PolicySettings.AllowWatermark, PolicyLocation.Machine, true);
            watermark = policy.AllowWaterMark;
            Assert.True(watermark.Setting);
            Assert.True(watermark.Location);
        }

        [Fact]
        public void LaunchPreferenceIsWrittenAndReadBackAndDefaultsWhenMissing()
        {
            bool bShow = true;
            Assert.True(LaunchSettings.SetShowWhenTilesStart(false));
            Assert.True(LaunchSettings.IsShowWhenTilesStarts(ref bShow));
            Assert.False(bShow);

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryFuncs.strSimpleTapKey))
            {
                key.DeleteValue("ShowWhenTabletMode", false);
            }
            bool bTablet = false;
            Assert.False(LaunchSettings.IsShowWhenTabletMode(ref bTablet));
            Assert.True(bTablet);
        }

        [Fact]
        public void TileXmlFoldersLieUnderTheUserAndAllUsersDataFolders()
        {
            string strUser = null;
            Assert.True(FileFuncs.getSimpleTapUserXmlFilesPath(ref strUser));
            Assert.True(Directory.Exists(strUser));
            Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), strUser);

            string strAllUsers = null;
            Assert.True(FileFuncs.getSimpleTapAllUsersXmlFilesPath(ref strAllUsers));
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), FileFuncs.strFilesBase), strAllUsers);
        }

        [Fact]
        public void PathCleaningDropsIllegalCharactersAndNameCleaningLeavesAnUpperCaseName()
        {
            Assert.Equal(@"C:\Program Files (x86)\My_App\tile.xml", FileFuncs.removeIllegalPathCharacters(@" C:\Program Files (x86)\My_App\ti<l>e|?.xml "));
            Assert.Equal("HTTPWWWEXAMPLECOMA-B-C", FileFuncs.removeIllegalFilenameCharacters(new Uri("http://www.example.com/a b--c/")));
        }

        [Fact]
        public void StringsAndTheLogonTaskLoadFromTheAssembly()
        {
            Assert.Equal("Page 2 of 3", string.Format(StringTable.pageXofY, 2, 3));
            Assert.False(string.IsNullOrEmpty(StringTable.trashHelpText));

            XDocument task = XDocument.Parse(Resources.RunAtStartupTask);
            XNamespace ns = "http://schemas.microsoft.com/windows/2004/02/mit/task";
            Assert.Equal(@"DOMAIN\USERNAME", (string)task.Root.Element(ns + "Triggers").Element(ns + "LogonTrigger").Element(ns + "UserId"));
            Assert.Equal(FileFuncs.strWatermarkCommandLineParam, (string)task.Root.Element(ns + "Actions").Element(ns + "Exec").Element(ns + "Arguments"));
        }

        [Fact]
        public void PerfTimerLogsOnlyPastItsThreshold()
        {
            string quick = "quick-" + Guid.NewGuid().ToString("N");
            new PerfTimer(quick, int.MaxValue).LogIfElapsedTimeGreaterThanThreshold();

            string slow = "slow-" + Guid.NewGuid().ToString("N");
            PerfTimer timer = new PerfTimer(slow, 0);
            Thread.Sleep(20);
            timer.LogIfElapsedTimeGreaterThanThreshold();

            string log = LogText();
            Assert.DoesNotContain(quick, log);
            Assert.Contains(PerfTimer.PerfIdentifier + ": " + slow, log);
        }
    }
}
