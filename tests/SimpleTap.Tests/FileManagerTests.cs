using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using DaltaVex.DI;
using DaltaVex.FileManager.Service;
using DaltaVex.FileManager.Service.Responses;
using DaltaVex.FileManager.UI;
using DaltaVex.FileManager.Util;
using DaltaVex.SimpleTapAddons.FileManager;
using DaltaVex.Util;
using Microsoft.Win32;
using Xunit;

namespace SimpleTap.Tests
{
    public class FileManagerTests
    {
        private class RecordingProcessProvider : IProcessProvider
        {
            public readonly List<string> Started = new List<string>();
            public void Start(string fileOrUrl) { Started.Add(fileOrUrl); }
            public List<Process> GetLocalProcesses(string processName, bool currentSessionOnly) { return new List<Process>(); }
        }

        /// <summary>
        /// The client's shell-extension library: its cdecl exports are managed callbacks.
        /// </summary>
        private class ClientLibrary : IWinApi
        {
            public long Usage, Quota;
            private readonly Dictionary<string, Delegate> exports = new Dictionary<string, Delegate>();

            public ClientLibrary()
            {
                exports["createDaltaVexIPCInstance"] = new CreateIpcInstanceHandler(() => new IntPtr(7));
                exports["SSIPC_init"] = new InitHandler((instance, user) => FileManagerStatus.OK);
                exports["SSIPC_getQuotaInfo"] = new GetQuotaInfoHandler((IntPtr instance, out long usage, out long quota) =>
                {
                    usage = Usage;
                    quota = Quota;
                    return FileManagerStatus.OK;
                });
            }

            public IntPtr LoadDll(string path) { return new IntPtr(1); }
            public IntPtr GetProcedureAddress(IntPtr module, string name) { return Marshal.GetFunctionPointerForDelegate(exports[name]); }
            public void FreeDll(IntPtr module) { }
        }

        /// <summary>
        /// Installs the client in HKLM (both architecture keys) at installDir, or removes it when null.
        /// </summary>
        private static void SetInstallDir(string installDir)
        {
            foreach (string key in new[] { @"SOFTWARE\Dorrodex\DaltaVex", @"SOFTWARE\Wow6432Node\Dorrodex\DaltaVex" })
            {
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
                if (installDir != null)
                {
                    using (RegistryKey created = Registry.LocalMachine.CreateSubKey(key))
                    {
                        created.SetValue("InstallDir", installDir);
                    }
                }
            }
        }

        /// <summary>
        /// What FileManagerTile.Configure does, with this machine's processes and library in place.
        /// </summary>
        private static IFileManagerService Configure(IProcessProvider processes, IWinApi winApi)
        {
            DependencyLoader.Load();
            Container.Instance.RegisterType<IConfigurationProvider, FileManagerConfigurationProvider>();
            Container.Instance.RegisterInstance<IProcessProvider, IProcessProvider>(processes);
            if (winApi != null)
            {
                Container.Instance.RegisterInstance<IWinApi, IWinApi>(winApi);
            }
            return Container.Instance.Resolve<IFileManagerService>();
        }

        [Fact]
        public void DependencyLoaderWiresTheServiceAndThePanelFactory()
        {
            DependencyLoader.Load();
            Container.Instance.RegisterType<IConfigurationProvider, FileManagerConfigurationProvider>();
            Assert.IsType<FileManagerService>(Container.Instance.Resolve<IFileManagerService>());
            Assert.IsType<ControlFactory>(Container.Instance.Resolve<IControlFactory>());
        }

        [Fact]
        public void InitializeOpensSignupWhileTheClientIsNotInstalled()
        {
            SetInstallDir(null);
            var processes = new RecordingProcessProvider();
            Assert.Equal(ServiceStatus.NotReadyForOperation, Configure(processes, null).Initialize());
            Assert.Equal(new[] { new FileManagerConfigurationProvider()["SignupUrl"] }, processes.Started);
        }

        [Fact]
        public void InitializeStartsTheInstalledClientWhenItIsNotRunning()
        {
            string installDir = TestEnvironment.NewFolder();
            SetInstallDir(installDir);
            var processes = new RecordingProcessProvider();
            Assert.Equal(ServiceStatus.NotReadyForOperation, Configure(processes, null).Initialize());
            Assert.Equal(new[] { Path.Combine(installDir, "DaltaVexManager.exe") }, processes.Started);
        }

        [Fact]
        public void AccountStatusFormatsKnownUsageAndMarksUnknownUsage()
        {
            SetInstallDir(TestEnvironment.NewFolder());
            var library = new ClientLibrary { Usage = 1L << 30, Quota = 4L << 30 };
            AccountStatus known = Configure(new RecordingProcessProvider(), library).GetAccountStatus();
            Assert.Equal("1 GB", known.Used);
            Assert.Equal("3 GB", known.Free);
            Assert.Equal(25d, known.PercentUsed);

            library.Usage = -1L;
            Assert.Equal("??", Configure(new RecordingProcessProvider(), library).GetAccountStatus().Free);
            library.Usage = 1L << 30;
            library.Quota = -1L;
            Assert.Equal(-1d, Configure(new RecordingProcessProvider(), library).GetAccountStatus().PercentUsed);

            SetInstallDir(null);
            AccountStatus unknown = Configure(new RecordingProcessProvider(), library).GetAccountStatus();
            Assert.Equal("??", unknown.Used);
            Assert.Equal("??", unknown.Free);
        }

        [Fact]
        public void LoggerWritesEachLevelToCLogUnderTheTypeName()
        {
            string marker = Guid.NewGuid().ToString("N");
            var logger = new Logger<FileManagerTests>();
            logger.FatalFormat("{0} fatal", marker);
            logger.Error(() => marker + " error", new InvalidOperationException("boom"));
            logger.Warn(() => marker + " warn");
            logger.Info(() => marker + " info");
            logger.Debug(() => marker + " debug");

            string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra", "Logs", "TELREVEX.log");
            string written = string.Join("\n", Array.FindAll(File.ReadAllLines(log), line => line.Contains(marker)));
            string source = "\t" + typeof(FileManagerTests) + "\t" + marker;
            Assert.Contains("\tCritical" + source + " fatal", written);
            Assert.Contains("\tError" + source + " error\tSystem.InvalidOperationException: boom", written);
            Assert.Contains("\tWarning" + source + " warn", written);
            Assert.Contains("\tInformation" + source + " info", written);
            Assert.Contains("\tDebug" + source + " debug", written);
        }
    }
}
