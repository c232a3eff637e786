using System;
using System.IO;
using System.Linq;
using System.Xml;
using DalriVik.SimpleTapAddOns.Model;
using DalriVik.SimpleTapAddOns.ViewModel;
using MediaSourcesTV;
using Microsoft.Win32;
using Xunit;

namespace SimpleTap.Tests
{
    public class MediaTests
    {
        [Fact]
        public void GetIELaunchPathKeepsTheTextBeforeTheFirstCommaWithoutAt()
        {
            string keyPath = @"SOFTWARE\Tests\DalriVik\" + Guid.NewGuid().ToString("N");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyPath))
            {
                key.SetValue("LocalizedString", @"@C:\Program Files\Internet Explorer\iexplore.exe,-101");
            }
            Assert.Equal(@"C:\Program Files\Internet Explorer\iexplore.exe", new TVRegistryInfo().GetIELaunchPath(keyPath));
        }

        [Fact]
        public void GetIELaunchPathIsEmptyWithoutTheKeyOrItsLocalizedString()
        {
            string keyPath = @"SOFTWARE\Tests\DalriVik\" + Guid.NewGuid().ToString("N");
            Assert.Equal(string.Empty, new TVRegistryInfo().GetIELaunchPath(keyPath));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyPath))
            {
                key.SetValue("DisplayName", "Internet Explorer");
            }
            Assert.Equal(string.Empty, new TVRegistryInfo().GetIELaunchPath(keyPath));
        }

        [Fact]
        public void IsCriticalOnlyForFailuresTheProcessCannotRecoverFrom()
        {
            Assert.True(ExceptionCheck.IsCritical(new OutOfMemoryException()));
            Assert.True(ExceptionCheck.IsCritical(new InvalidProgramException()));
            Assert.False(ExceptionCheck.IsCritical(new InvalidOperationException()));
        }

        /// <summary>
        /// The shipped ListViewModelTV.dat, where the add-on reads it (a folder named after the
        /// assembly beside the add-on's folder), read with the selections InitialisePanelView makes
        /// for North America and for every other region.
        /// </summary>
        [Fact]
        public void ViewModelListGivesClickerAndNetFlixInNorthAmericaAndAceTraxAndLoveFilmElsewhere()
        {
            string addOnFolder = Path.GetDirectoryName(new Uri(typeof(CultureInformation).Assembly.CodeBase).LocalPath);
            string listFolder = Path.Combine(Path.GetDirectoryName(addOnFolder), "DalriVik");
            Directory.CreateDirectory(listFolder);
            File.Copy(Path.Combine(addOnFolder, "ListViewModelTV.dat"), Path.Combine(listFolder, "ListViewModelTV.dat"), true);

            XmlNodeList nodes = new CultureInformation().RetrieveViewModelInfo();
            Func<string, string[]> providers = isWorldwide => nodes.Cast<XmlNode>()
                .Select(node => node.SelectSingleNode("VModelName[@ienable='true'] [@isworldwide='" + isWorldwide + "']"))
                .Where(name => name != null).Select(name => name.InnerText).ToArray();
            Assert.Equal(new[] { "ClickerViewModel", "NetFlixViewModel" }, providers("false"));
            Assert.Equal(new[] { "AceTraxViewModel", "LoveFilmViewModel" }, providers("true"));
        }
    }
}
