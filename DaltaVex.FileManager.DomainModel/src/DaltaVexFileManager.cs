/*
 * Finds an installed target application through the local-machine registry and works with it
 * either by starting its executable or through a short-lived IPC object loaded from a library in
 * its install folder. Every public member starts from the folder returned by
 * GetInstallationFolderPath, either directly or through GetTargetExePath or GetIPCLibraryPath, and
 * returns false, -1 or nothing when that path is empty. Each IPC operation creates a fresh
 * IFileManagerIPC from the factory, calls Configure with the library path, then Init, then one
 * request, and disposes it when its using block ends. The class holds only injected dependencies,
 * so the registry is read again on every call. Errors are logged instead of propagated.
 */
namespace DaltaVex.FileManager.DomainModel
{
    using System;
    using System.IO;

    using Microsoft.Win32;

    using DaltaVex.FileManager.Util;
    using DaltaVex.Util;

    public class DaltaVexFileManager : ITargetApplication
    {
        /// <summary>
        /// Subkeys of LocalMachine that hold the install folder; the X64 one is under the
        /// Wow6432Node branch, where 64-bit Windows keeps the 32-bit registry view.
        /// </summary>
        private const string FileManagerRegistryKeyX86 = "SOFTWARE\\Dorrodex\\DaltaVex";
        private const string FileManagerRegistryKeyX64 = "SOFTWARE\\Wow6432Node\\Dorrodex\\DaltaVex";

        private const string InstallDirKey = "InstallDir";

        /// <summary>
        /// The module name is joined to the install folder both to launch the application and to
        /// match running processes, while the friendly name, without extension, is what the process
        /// lookup searches by.
        /// </summary>
        private const string SSFMModuleName = "DaltaVexManager.exe";
        private const string SSFMProcessFriendlyName = "DaltaVexManager";
        /// <summary>
        /// GetIPCLibraryPath picks one of these by the bitness of the current process, not by the
        /// processor architecture used for the registry key.
        /// </summary>
        private const string SSFMIPCLibraryNameX86 = "DaltaVexShellExt.dll";
        private const string SSFMIPCLibraryNameX64 = "DaltaVexShellExt_x64.dll";

        private readonly IProcessProvider processProvider;
        private readonly IRegistry registry;
        private readonly ILogger<DaltaVexFileManager> logger;
        private readonly IFileManagerIPCFactory fileManagerIPCFactory;
        private readonly IEnvironment environment;

        /// <summary>
        /// Dependencies are only stored here; nothing is read until a method is called.
        /// </summary>
        public DaltaVexFileManager(
            IProcessProvider processProvider, 
            IRegistry registry, 
            ILogger<DaltaVexFileManager> logger, 
             IFileManagerIPCFactory fileManagerIPCFactory,
             IEnvironment environment)
        {
            this.processProvider = processProvider;
            this.registry = registry;
            this.logger = logger;
            this.fileManagerIPCFactory = fileManagerIPCFactory;
            this.environment = environment;
        }

        /// <summary>
        /// Installed means the registry yields a non-empty install folder; an unknown architecture,
        /// a key that cannot be opened or a read failure all give false.
        /// </summary>
        public bool IsInstalled()
        {
            return !string.IsNullOrEmpty(this.GetInstallationFolderPath());
        }

        /// <summary>
        /// Running means a process with the friendly name whose main module is the executable in
        /// the install folder; no install folder gives false without a lookup.
        /// </summary>
        public bool IsRunning()
        {
            try
            {
                string targetExePath = this.GetTargetExePath();

                if (string.IsNullOrEmpty(targetExePath))
                {
                    return false;
                }

                // Processes found by name are narrowed to one whose main module path equals the
                // expected path exactly, so a same-named process from another folder does not
                // count; string == compares ordinally and case-sensitively.
                return this.processProvider.GetLocalProcesses(
                    SSFMProcessFriendlyName, 
                    true)
                    .Find(process => process.MainModule.FileName == targetExePath) != null;
            }
            catch (Exception e)
            {
                // Any failure, including one raised while reading a process's main module, is
                // logged and reported as not running.
                this.logger.Error(() => "Failed checking the target application process", e);
                return false;
            }
        }

        /// <summary>
        /// Ready means the IPC library answers GetStatusInfo with OK; both out flags are ignored,
        /// and a missing library path or any exception gives false.
        /// </summary>
        public bool IsReady()
        {
            try
            {
                string ipcLibraryPath = this.GetIPCLibraryPath();

                if (string.IsNullOrEmpty(ipcLibraryPath))
                {
                    return false;
                }

                using (IFileManagerIPC ipc = this.fileManagerIPCFactory.GetNewInstance())
                {
                    bool firstFlag;
                    bool secondFlag;
                    // Configure with the library path comes before Init, the same order every IPC
                    // call in this class keeps.
                    ipc.Configure(ipcLibraryPath);

                    ipc.Init();

                    return ipc.GetStatusInfo(out firstFlag, out secondFlag) == FileManagerStatus.OK;
                }
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed checking the target application IPC status.", e);
                return false;
            }
        }

        /// <summary>
        /// Starts the executable from the install folder; with no install folder, nothing is
        /// started and nothing is logged.
        /// </summary>
        public void Launch()
        {
            try
            {
                var exePath = this.GetTargetExePath();

                if (string.IsNullOrEmpty(exePath))
                {
                    return;
                }

                this.processProvider.Start(exePath);
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed launching the target application", e);
            }
        }

        /// <summary>
        /// Returns the quota half of GetQuotaInfo and discards the usage half; GetUsage makes the
        /// same call and keeps the other half, so reading both opens two separate IPC sessions.
        /// </summary>
        public long GetLimit()
        {
            long quota = -1;

            try
            {
                string ipcLibraryPath = this.GetIPCLibraryPath();

                if (string.IsNullOrEmpty(ipcLibraryPath))
                {
                    // No library path means no install folder or an unreadable bitness, both
                    // already logged where detected.
                    return -1;
                }

                using (IFileManagerIPC ipc = this.fileManagerIPCFactory.GetNewInstance())
                {
                    long usage;
                    ipc.Configure(ipcLibraryPath);

                    ipc.Init();

                    var status = ipc.GetQuotaInfo(out usage, out quota);

                    // A non-OK status is only logged; the quota that GetQuotaInfo wrote is still
                    // returned, so -1 otherwise comes back only when an exception stops the call
                    // before GetQuotaInfo returns.
                    if (status != FileManagerStatus.OK)
                    {
                        this.logger.Error(() => string.Format(
                               "Failed getting the quota information from target application through IPC. Reason: {0}",
                               status));
                    }
                }
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed getting the quota information from target application through IPC.", e);
            }

            return quota;
        }

        /// <summary>
        /// Mirrors GetLimit but returns the usage half of GetQuotaInfo, with the same -1 and
        /// logging rules.
        /// </summary>
        public long GetUsage()
        {
            long usage = -1;

            try
            {
                string ipcLibraryPath = this.GetIPCLibraryPath();

                if (string.IsNullOrEmpty(ipcLibraryPath))
                {
                    return -1;
                }

                using (IFileManagerIPC ipc = this.fileManagerIPCFactory.GetNewInstance())
                {
                    long quota;
                    ipc.Configure(ipcLibraryPath);

                    ipc.Init();

                    var status = ipc.GetQuotaInfo(out usage, out quota);

                    if (status != FileManagerStatus.OK)
                    {
                        this.logger.Error(() => string.Format(
                               "Failed getting the quota information from target application through IPC. Reason: {0}",
                               status));
                    }
                }
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed getting the quota information from target application through IPC.", e);
            }

            return usage;
        }

        /// <summary>
        /// Sends LaunchFileManager over IPC without first checking IsRunning or IsReady, so that
        /// state shows up only in the returned status; a non-OK status or an exception is logged
        /// and not rethrown.
        /// </summary>
        public void Open()
        {
            try
            {
                string ipcLibraryPath = this.GetIPCLibraryPath();

                if (string.IsNullOrEmpty(ipcLibraryPath))
                {
                    // A missing library path returns silently; the reason was logged earlier only
                    // if bitness or the registry read threw.
                    return;
                }

                using (IFileManagerIPC ipc = this.fileManagerIPCFactory.GetNewInstance())
                {
                    ipc.Configure(ipcLibraryPath);

                    ipc.Init();

                    var status = ipc.LaunchFileManager();

                    if (status != FileManagerStatus.OK)
                    {
                        this.logger.Error(() => string.Format(
                               "Failed openning the target application through IPC. Reason: {0}",
                               status));
                    }
                }
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed opening the target application through IPC.", e);
            }
        }

        /// <summary>
        /// Same sequence as Open, sending UpgradeAccount.
        /// </summary>
        public void OpenUpgrade()
        {
            try
            {
                string ipcLibraryPath = this.GetIPCLibraryPath();

                if (string.IsNullOrEmpty(ipcLibraryPath))
                {
                    return;
                }

                using (IFileManagerIPC ipc = this.fileManagerIPCFactory.GetNewInstance())
                {
                    ipc.Configure(ipcLibraryPath);

                    ipc.Init();

                    var status = ipc.UpgradeAccount();

                    if (status != FileManagerStatus.OK)
                    {
                        this.logger.Error(() => string.Format(
                               "Failed opening upgrade in the target application through IPC. Reason: {0}",
                               status));
                    }
                }
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed opening upgrade in the target application through IPC.", e);
            }
        }

        /// <summary>
        /// Same sequence as Open, sending LaunchWebSite.
        /// </summary>
        public void OpenHome()
        {
            try
            {
                string ipcLibraryPath = this.GetIPCLibraryPath();

                if (string.IsNullOrEmpty(ipcLibraryPath))
                {
                    return;
                }

                using (IFileManagerIPC ipc = this.fileManagerIPCFactory.GetNewInstance())
                {
                    ipc.Configure(ipcLibraryPath);

                    ipc.Init();

                    var status = ipc.LaunchWebSite();

                    if (status != FileManagerStatus.OK)
                    {
                        this.logger.Error(() => string.Format(
                               "Failed opening home web site in the target application through IPC. Reason: {0}",
                               status));
                    }
                }
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed opening home web site in the target application through IPC.", e);
            }
        }

        /// <summary>
        /// Same sequence as Open, sending LaunchOnlineHelp.
        /// </summary>
        public void OpenHelp()
        {
            try
            {
                string ipcLibraryPath = this.GetIPCLibraryPath();

                if (string.IsNullOrEmpty(ipcLibraryPath))
                {
                    return;
                }

                using (IFileManagerIPC ipc = this.fileManagerIPCFactory.GetNewInstance())
                {
                    ipc.Configure(ipcLibraryPath);

                    ipc.Init();

                    var status = ipc.LaunchOnlineHelp();

                    if (status != FileManagerStatus.OK)
                    {
                        this.logger.Error(() => string.Format(
                               "Failed opening help in the target application through IPC. Reason: {0}",
                               status));
                    }
                }
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed opening help in the target application through IPC.", e);
            }
        }

        /// <summary>
        /// Same sequence as Open, sending LaunchAddFoldersDialog.
        /// </summary>
        public void OpenFolders()
        {
            try
            {
                string ipcLibraryPath = this.GetIPCLibraryPath();

                if (string.IsNullOrEmpty(ipcLibraryPath))
                {
                    return;
                }

                using (IFileManagerIPC ipc = this.fileManagerIPCFactory.GetNewInstance())
                {
                    ipc.Configure(ipcLibraryPath);

                    ipc.Init();

                    var status = ipc.LaunchAddFoldersDialog();

                    if (status != FileManagerStatus.OK)
                    {
                        this.logger.Error(() => string.Format(
                               "Failed opening folders dialog in the target application through IPC. Reason: {0}",
                               status));
                    }
                }
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed opening folders dialog in the target application through IPC.", e);
            }
        }

        /// <summary>
        /// Same sequence as Open, sending LaunchFileTransferStatus.
        /// </summary>
        public void OpenFileTransfer()
        {
            try
            {
                string ipcLibraryPath = this.GetIPCLibraryPath();

                if (string.IsNullOrEmpty(ipcLibraryPath))
                {
                    return;
                }

                using (IFileManagerIPC ipc = this.fileManagerIPCFactory.GetNewInstance())
                {
                    ipc.Configure(ipcLibraryPath);

                    ipc.Init();

                    var status = ipc.LaunchFileTransferStatus();

                    if (status != FileManagerStatus.OK)
                    {
                        this.logger.Error(() => string.Format(
                               "Failed opening file transfer status in the target application through IPC. Reason: {0}",
                               status));
                    }
                }
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed opening file transfer status in the target application through IPC.", e);
            }
        }

        /// <summary>
        /// Same sequence as Open, sending LaunchPreferences.
        /// </summary>
        public void OpenPreferences()
        {
            try
            {
                string ipcLibraryPath = this.GetIPCLibraryPath();

                if (string.IsNullOrEmpty(ipcLibraryPath))
                {
                    return;
                }

                using (IFileManagerIPC ipc = this.fileManagerIPCFactory.GetNewInstance())
                {
                    ipc.Configure(ipcLibraryPath);

                    ipc.Init();

                    var status = ipc.LaunchPreferences();

                    if (status != FileManagerStatus.OK)
                    {
                        this.logger.Error(() => string.Format(
                               "Failed opening preferences dialog in the target application through IPC. Reason: {0}",
                               status));
                    }
                }
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed opening preferences dialog in the target application through IPC.", e);
            }
        }

        /// <summary>
        /// Builds the full IPC library path from the install folder and the library name that
        /// matches this process's bitness. For example, a 64-bit process with folder C:\Target gets
        /// C:\Target joined with SSFMIPCLibraryNameX64. An error reading bitness or an empty folder
        /// gives an empty string, which every caller treats as unavailable.
        /// </summary>
        private string GetIPCLibraryPath()
        {
            string result = string.Empty;

            string libraryName;

            try
            {
                // Bitness is read before the registry, so a failure here returns without touching
                // the registry.
                libraryName = this.environment.Is64BitProcess ? SSFMIPCLibraryNameX64 : SSFMIPCLibraryNameX86;
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed checking the current process bitness.", e);
                return string.Empty;
            }

            var installationFolderPath = this.GetInstallationFolderPath();

            if (!string.IsNullOrEmpty(installationFolderPath))
            {
                return Path.Combine(installationFolderPath, libraryName);
            }

            return result;
        }

        /// <summary>
        /// Joins the install folder with SSFMModuleName, or returns an empty string when no folder
        /// is found; it does not check that the file exists.
        /// </summary>
        private string GetTargetExePath()
        {
            string result = string.Empty;

            var installationFolderPath = this.GetInstallationFolderPath();

            if (!string.IsNullOrEmpty(installationFolderPath))
            {
                return Path.Combine(installationFolderPath, SSFMModuleName);
            }

            return result;
        }

        /// <summary>
        /// Reads the InstallDir value from the LocalMachine key chosen by processor architecture;
        /// an empty string comes back for any other architecture, for a key TrySetup cannot set up,
        /// or when an exception is caught, and only that last case is logged.
        /// </summary>
        private string GetInstallationFolderPath()
        {
            string result = string.Empty;
            try
            {
                string registryKeyPath;
                // X86 maps to the plain key and X64 to the Wow6432Node key; every other
                // architecture returns at once, so IsInstalled is false there.
                switch (this.environment.GetProcessorArchitecture())
                {
                    case ProcessorArchitecture.X86:
                        registryKeyPath = FileManagerRegistryKeyX86;
                        break;
                    case ProcessorArchitecture.X64:
                        registryKeyPath = FileManagerRegistryKeyX64;
                        break;
                    default:
                        return string.Empty;
                }

                // GetValue is called only after TrySetup reports success; a failed setup returns
                // empty without logging.
                if (!this.registry.TrySetup(Registry.LocalMachine, registryKeyPath, false))
                {
                    return string.Empty;
                }

                // An empty value read here counts as not installed and turns every other public
                // member into a false, -1 or no-op result.
                result = this.registry.GetValue(InstallDirKey, string.Empty);
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed checking the installation folder path.", e);
            }

            return result;
        }
    }
}
