using System;
using System.IO;
using Evritra.TELREVEX.Core.Logging;
using GarbeDor;
using Microsoft.Win32;
using Xunit;

namespace SimpleTap.Tests
{
    public class LoggingAndPolicyTests
    {

        [Fact]
        public void CLogEntryReachesTheLogFileWithLevelMethodAndException()
        {
            string marker = Guid.NewGuid().ToString();
            Assert.True(CLog.writeException(marker, "Tests.Method", new InvalidOperationException("boom"), CLog.DONT_FLUSH_LOG));
            string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra", "Logs", "TELREVEX.log");
            string line = Array.Find(File.ReadAllLines(log), l => l.Contains(marker));
            Assert.NotNull(line);
            Assert.Contains("Error", line);
            Assert.Contains("Tests.Method", line);
            Assert.Contains("InvalidOperationException: boom", line);
        }

        [Fact]
        public void GarbeDorTakesMachinePolicyThenUserPolicyThenPreferencesThenDefault()
        {
            string app = "App" + Guid.NewGuid().ToString("N");
            var setting = new PolicySetting { ValueName = "Value", SubKey = "UI", DefaultValue = "default", Type = SettingType.StringSetting };
            var policy = new GarbeDor.GarbeDor(app, true);

            PolicyObject found = (PolicyObject)policy.getPolicy(setting);
            Assert.Equal(PolicyLocation.DefaultValue, found.Location);
            Assert.Equal("default", found.PolicyValue);

            policy.setUserPreference(setting, "userPref");
            Assert.Equal("userPref", ((PolicyObject)policy.getPolicy(setting)).PolicyValue);
            policy.setMachinePreference(setting, "machinePref");
            Assert.Equal(PolicyLocation.MachinePreference, ((PolicyObject)policy.getPolicy(setting)).Location);
            policy.setUserPolicy(setting, "userPolicy");
            Assert.Equal("userPolicy", ((PolicyObject)policy.getPolicy(setting)).PolicyValue);
            policy.setMachinePolicy(setting, "machinePolicy");
            found = (PolicyObject)policy.getPolicy(setting);
            Assert.Equal(PolicyLocation.MachinePolicy, found.Location);
            Assert.Equal("machinePolicy", found.PolicyValue);
        }

        [Fact]
        public void GarbeDorWritesBooleansAsDWord()
        {
            string app = "App" + Guid.NewGuid().ToString("N");
            var setting = new PolicySetting { ValueName = "Flag", SubKey = "Tiles", DefaultValue = 0, Type = SettingType.Bool };
            var policy = new GarbeDor.GarbeDor(app, true);
            Assert.Equal(true, policy.setUserPreference(setting, "True"));
            Assert.Equal(1, Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\Evritra\" + app + @"\Settings\Tiles", "Flag", null));
            Assert.Equal(false, policy.setUserPreference(setting, "maybe"));
        }
    }
}
