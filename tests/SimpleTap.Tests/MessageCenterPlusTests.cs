using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Evritra.MCP.Core.Engine;
using Evritra.MCP.Core.Message;
using Evritra.SimpleTapAddOns.MessageCenterPlusNS.Model;
using Microsoft.Win32;
using Xunit;

namespace SimpleTap.Tests
{
    public class MessageCenterPlusTests
    {
        [Fact]
        public void MessagesAreReadNewestFirstWithoutMockingbirdAndTheirPoliciesSaved()
        {
            CMessageEngine.MessageFile = Path.Combine(TestEnvironment.NewFolder(), "MCPMessages.xml");
            File.WriteAllText(CMessageEngine.MessageFile, "<messages selectedTypes=\"Information, Mockingbird\">"
                + "<message id=\"old\" type=\"Information\" displayDate=\"2024-01-01T00:00:00\"><title>Old</title></message>"
                + "<message id=\"bird\" type=\"Mockingbird\" displayDate=\"2024-03-01T00:00:00\" />"
                + "<message id=\"update\" type=\"Update\" displayDate=\"2024-04-01T00:00:00\" />"
                + "<message id=\"unreadable\" type=\"Alert\" displayDate=\"2024-05-01T00:00:00\" />"
                + "<message id=\"new\" type=\"Information\" displayDate=\"2024-02-01T00:00:00\" /></messages>");
            MessagecenterplusMessage.m_engine = new CMessageEngine();
            var store = new MessagecenterplusMessage();

            ArrayList messages = store.GetMessages();
            Assert.Equal(new[] { "new", "old" }, messages.Cast<CMessage>().Select(m => m.Id));

            CMessage shown = (CMessage)messages[1];
            CMessagePolicy policy = shown.GetPolicy(CMessage.McpUser);
            Assert.Null(policy.LastShown);
            policy.LastShown = new DateTime(2024, 5, 1, 12, 0, 0);
            policy.DoNotShowAgain = true;
            shown.AddPolicy(policy);
            Assert.True(store.SaveMessages(messages));

            CMessagePolicy saved = ((CMessage)store.GetMessages()[1]).GetPolicy(CMessage.McpUser);
            Assert.Equal(new DateTime(2024, 5, 1, 12, 0, 0), saved.LastShown);
            Assert.True(saved.DoNotShowAgain);
            Assert.Equal(5, XDocument.Load(CMessageEngine.MessageFile).Root.Elements("message").Count());
        }

        [Fact]
        public void GetLaunchPathReadsTheMessageCenterFolder()
        {
            string path = @"SOFTWARE\Evritra\Tests\" + Guid.NewGuid().ToString("N");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(path))
            {
                key.SetValue("InstallDir", @"C:\Program Files\MCP");
            }

            Assert.Equal(@"C:\Program Files\MCP", new RegistryInfo().GetLaunchPath(path, "InstallDir"));
            Assert.Equal("", new RegistryInfo().GetLaunchPath(null, "InstallDir"));
        }
    }
}
