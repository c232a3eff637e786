using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Evritra.TELREVEX.CustomerFeedback.Manager;
using Microsoft.Win32;
using Xunit;

namespace SimpleTap.Tests
{
    /// <summary>
    /// The feedback queue and its upload to a listener on 127.0.0.1, and the agent's arguments.
    /// </summary>
    [Collection("CustomerFeedback")]
    public class CustomerFeedbackTests
    {
        private const string FeedbackKey = @"HKEY_LOCAL_MACHINE\Software\Evritra\CustomerFeedback";
        private static readonly List<string> received = new List<string>();
        private static volatile int status = 200;
        private static readonly string serverUrl = TestEnvironment.StartListener(context =>
        {
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                string body = reader.ReadToEnd();
                if (status == 200)
                {
                    lock (received) { received.Add(body); }
                }
            }
            context.Response.StatusCode = status;
        });

        private static readonly string QueueFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra", "CustomerFeedback", "Queue");

        private static string[] Queue()
        {
            return Directory.Exists(QueueFolder) ? Directory.GetFiles(QueueFolder) : new string[0];
        }

        [Fact]
        public void QueuedEventsReachTheServerAndLeaveTheQueueAFailedUploadKeepsThem()
        {
            Registry.SetValue(FeedbackKey, "ServerUrl", serverUrl + "b/ss/suite/6");
            string marker = Guid.NewGuid().ToString();
            CustomerFeedbackManager.LogEvent("Consumer", new Dictionary<string, string> { { "events", "event1" }, { "pageName", marker } });

            status = 500;
            CustomerFeedbackManager.UploadEvents();
            Assert.NotEmpty(Queue());

            status = 200;
            CustomerFeedbackManager.UploadEvents();
            Assert.Empty(Queue());
            string sent;
            lock (received) { sent = received.Find(b => b.Contains(marker)); }
            var request = new XmlDocument();
            request.LoadXml(sent);
            Assert.Equal("event1", request.SelectSingleNode("/request/events").InnerText);
        }

        [Fact]
        public void ARefusedEventLeavesNothingQueuedAndAnUnreadableOneIsSetAside()
        {
            Registry.SetValue(FeedbackKey, "ServerUrl", serverUrl + "b/ss/suite/6");
            CustomerFeedbackManager.LogEvent("Consumer", new Dictionary<string, string> { { "pageName", "bad\u0001value" } });
            Assert.Empty(Queue());

            string cutOff = Path.Combine(QueueFolder, "0000000000000000000-cut.xml");
            File.WriteAllText(cutOff, "<request><pageName>");
            string marker = Guid.NewGuid().ToString();
            CustomerFeedbackManager.LogEvent("Consumer", new Dictionary<string, string> { { "pageName", marker } });
            status = 200;
            CustomerFeedbackManager.UploadEvents();

            lock (received) { Assert.Contains(received, b => b.Contains(marker)); }
            Assert.Equal(new[] { Path.ChangeExtension(cutOff, ".bad") }, Queue());
            File.Delete(Path.ChangeExtension(cutOff, ".bad"));
        }

        [Fact]
        public void AgentInstallsUploadsAndUninstallsByItsArgument()
        {
            // The agent is another process: Mono's registry reaches the disk on Flush.
            using (RegistryKey netfx = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\NET Framework Setup\NDP\v3.5"))
            using (RegistryKey feedback = Registry.LocalMachine.CreateSubKey(@"Software\Evritra\CustomerFeedback"))
            {
                netfx.SetValue("Install", 1);
                feedback.SetValue("ServerUrl", serverUrl + "agent");
                netfx.Flush();
                feedback.Flush();
            }

            RunAgent("/install");
            Assert.True(Guid.TryParse(CustomerFeedbackManager.MachineId, out Guid id) && id != Guid.Empty);
            RunAgent("-unknown");
            Assert.Equal(id.ToString(), CustomerFeedbackManager.MachineId);

            CustomerFeedbackManager.LogEvent("Consumer", new Dictionary<string, string> { { "pageName", "agent" } });
            RunAgent("");
            Assert.Empty(Queue());

            RunAgent("-UNINSTALL");
            Assert.Equal(Guid.Empty.ToString(), CustomerFeedbackManager.MachineId);
        }

        private static void RunAgent(string argument)
        {
            string agent = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Evritra.TELREVEX.CustomerFeedback.Agent.exe");
            using (Process process = Process.Start(new ProcessStartInfo("mono", "\"" + agent + "\" " + argument) { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
        }
    }
}
