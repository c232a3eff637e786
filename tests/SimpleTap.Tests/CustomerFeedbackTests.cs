using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Evritra.TELREVEX.CustomerFeedback.Manager;
using Microsoft.Win32;
using Xunit;

namespace SimpleTap.Tests
{
    /// <summary>
    /// The agent's arguments, and its upload of the feedback queue to a listener on 127.0.0.1.
    /// </summary>
    [Collection("CustomerFeedback")]
    public class CustomerFeedbackTests
    {
        private static readonly string serverUrl = TestEnvironment.StartListener(context => context.Request.InputStream.CopyTo(Stream.Null));

        private static string[] Queue()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra", "CustomerFeedback", "Queue");
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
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
