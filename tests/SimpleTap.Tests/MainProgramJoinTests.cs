using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Resources;
using System.Xml;
using Evritra.SimpleTap.TileStore;
using Evritra.SimpleTapResources;
using Microsoft.Win32;
using Xunit;

namespace SimpleTap.Tests
{
    /// <summary>
    /// The joins of the main program that load without WPF: the active workspace kept under one
    /// registry key, the store failure path of the add-on update check, and the resources the
    /// program loads by pack URI.
    /// </summary>
    public class MainProgramJoinTests
    {
        [Fact]
        public void ActiveWorkspaceIsReadUnderTheKeyItIsSavedUnder()
        {
            // Workspace.SaveCurrentWorkspace writes it; the ribbon's GetActiveWorkspaceFromRegistry,
            // the shortcut start and the telemetry read it.
            Assert.True(RegistryFuncs.setRegistryInt(@"Software\Evritra\SimpleTap\Settings", "Workspace", 2));
            Assert.Equal(2, RegistryFuncs.UsersLastWorkspace);

            int workspace = 0;
            Assert.True(RegistryFuncs.getRegistryInt(Registry.CurrentUser, @"Software\Evritra\SimpleTap\Settings", "Workspace", ref workspace, 0));
            Assert.Equal(2, workspace);
        }

        [Fact]
        public void AStoreThatFailsReportsNoUpdates()
        {
            var installed = new UnreachableStoreQuery();
            installed.LoadXml("<AddOns><GroupID>00000000-0000-0000-0000-000000000000</GroupID>" +
                              "<AddOn><Name>Weather</Name><Company>Evritra</Company></AddOn>" +
                              "<AddOn><Name>SylaRix</Name><Company>ObviTro</Company></AddOn></AddOns>");

            XmlDocument answer = new AddonsStore().CheckForUpdates(installed);

            Assert.Empty(AddonCollection.Deserialize(answer).Addons);
        }

        [Fact]
        public void ResourcesLoadedByPackUriAreInTheProgram()
        {
            var entries = new Hashtable();
            using (Stream stream = typeof(AddonsStore).Assembly.GetManifestResourceStream("SimpleTap.g.resources"))
            using (var reader = new ResourceReader(stream))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    entries[entry.Key] = entry.Value;
                }
            }

            // ColorChangeEffect: pack://application:,,,/SimpleTap;component/Resources/cc.ps, a
            // ps_2_0 shader (version token first, end token last).
            var shader = new BinaryReader((Stream)entries["resources/cc.ps"]);
            byte[] bytecode = shader.ReadBytes(4096);
            Assert.Equal(0xFFFF0200u, BitConverter.ToUInt32(bytecode, 0));
            Assert.Equal(0x0000FFFFu, BitConverter.ToUInt32(bytecode, bytecode.Length - 4));

            // Startup's shared styles and the watermark window's view.
            Assert.True(entries.ContainsKey("src/resources/sharedstyles.baml"));
            Assert.True(entries.ContainsKey("touchwatermark/touchwatermarkwindow.baml"));
            // The watermark's art (TouchWatermark.xaml's imgWatermarkText).
            Assert.True(entries.ContainsKey("src/resources/watermark.png"));
        }

        /// <summary>
        /// An update query the store client cannot send: copying it for the request fails as an
        /// unreachable web service would.
        /// </summary>
        private class UnreachableStoreQuery : XmlDocument
        {
            public override XmlNode CloneNode(bool deep)
            {
                throw new WebException("The store cannot be reached");
            }
        }
    }
}
