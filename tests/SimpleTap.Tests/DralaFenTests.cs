using System;
using System.IO;
using System.Linq;
using Evritra.SimpleTapAddOns.LSCNS.Commands;
using Evritra.SimpleTapAddOns.LSCNS.Model;
using Microsoft.Win32;
using Xunit;

namespace SimpleTap.Tests
{
    public class DralaFenTests
    {
        [Fact]
        public void GetAlertsReadsOnlyItemsWithIdLabelAndStatus()
        {
            string file = Path.Combine(TestEnvironment.NewFolder(), "alerts.xml");
            File.WriteAllText(file, "<alerts><group><item id=\"A1\" label=\"Disk almost full\" status=\"Critical\" /></group>"
                + "<item id=\"A2\" label=\"No status\" /><item label=\"No id\" status=\"None\" /><item id=\"A3\" label=\"Updates\" status=\"NonCritical\" /></alerts>");

            var alerts = new Alerts().GetAlerts(file).ToList();

            Assert.Equal(new[] { "A1", "A3" }, alerts.Select(a => a.Id));
            Assert.Equal("Disk almost full", alerts[0].Title);
            Assert.Equal("NonCritical", alerts[1].Category);
            Assert.Null(new Alerts().GetAlerts(Path.Combine(TestEnvironment.NewFolder(), "missing.xml")));
        }

        [Fact]
        public void GetLaunchPathReadsTheValueUnderTheMachineKey()
        {
            string path = @"SOFTWARE\Evritra\Tests\" + Guid.NewGuid().ToString("N");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(path))
            {
                key.SetValue("InstallPath", @"C:\Tools\LSC\");
            }

            var registry = new RegistryInfo();
            Assert.Equal(@"C:\Tools\LSC\", registry.GetLaunchPath(path, "InstallPath"));
            Assert.Equal("", registry.GetLaunchPath(path, "Other"));
            Assert.Equal("", registry.GetLaunchPath(path + @"\Missing", "InstallPath"));
        }

        [Fact]
        public void RelayCommandRunsItsActionAndHonoursItsPredicate()
        {
            object received = null;
            var command = new RelayCommand(p => received = p, p => (string)p == "yes");

            command.Execute("yes");
            Assert.Equal("yes", received);
            Assert.True(command.CanExecute("yes"));
            Assert.False(command.CanExecute("no"));
            Assert.True(new RelayCommand(p => { }).CanExecute(null));
        }
    }
}
