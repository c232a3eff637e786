/*
 * Wraps a native IPC library loaded at run time. Configure loads the library through IWinApi and
 * calls its createDaltaVexIPCInstance export to get an opaque instance pointer. Each other
 * operation looks up one named export, turns the address into a Cdecl delegate, and calls it with
 * that instance pointer, returning the native status code. Configure must run first, or the
 * operations throw ApplicationException. Dispose and the finalizer share one cleanup path, which
 * frees the library once and is guarded by a flag.
 */
using System;
using System.Runtime.InteropServices;
using DaltaVex.Util;

namespace DaltaVex.FileManager.Util
{
    public class FileManagerIPC : IFileManagerIPC
    {
        #region private fields

        /// <summary>
        /// Injected wrapper used for loading and freeing the library and for looking up export
        /// addresses.
        /// </summary>
        private readonly IWinApi winApi;
        /// <summary>
        /// Module handle from LoadDll. Every export lookup uses it, and CleanupUnmanaged passes it
        /// to FreeDll.
        /// </summary>
        private IntPtr libraryHandler = IntPtr.Zero;
        /// <summary>
        /// Opaque native instance pointer returned by the factory export. It is passed as the first
        /// argument to every other export.
        /// </summary>
        private IntPtr ipcHandler = IntPtr.Zero;
        /// <summary>
        /// Set to true only as the last step of Configure, so if any earlier step throws, the
        /// operations keep rejecting calls.
        /// </summary>
        private bool configured = false;

        #endregion

        #region ctor and finalizer

        /// <summary>
        /// Stores the dependency only; no native work happens until Configure.
        /// </summary>
        public FileManagerIPC(IWinApi winApi)
        {
            this.winApi = winApi;
        }

        // This finalizer will run only if the Dispose method does not get called.
        ~FileManagerIPC()
        {
            // Do cleanup here
            CleanupUnmanaged();
        }

        #endregion

        #region IFileManagerIPC Members

        /// <summary>
        /// Steps run in a fixed order: load the library, resolve the factory export, wrap it as a
        /// delegate, then call it. Each step needs the result of the one before it.
        /// </summary>
        public void Configure(string ipcLibrary)
        {
            libraryHandler = winApi.LoadDll(ipcLibrary);

            var ipcInstanceProCAdd = winApi.GetProcedureAddress(libraryHandler, "createDaltaVexIPCInstance");
            // GetDelegateForFunctionPointer wraps the raw export address in a callable delegate.
            // The Cdecl attribute on CreateIpcInstanceHandler selects the calling convention.
            var createIpcInstanceHandler = (CreateIpcInstanceHandler)Marshal.GetDelegateForFunctionPointer(ipcInstanceProCAdd, typeof(CreateIpcInstanceHandler));
            ipcHandler = createIpcInstanceHandler();

            configured = true;
        }

        /// <summary>
        /// The export is resolved again on every call; nothing is cached between calls.
        /// </summary>
        public FileManagerStatus Init()
        {
            if (!configured)
            {
                throw new ApplicationException("The file manager IPC instance has not yet been configured.");
            }

            var initProcAdd = winApi.GetProcedureAddress(libraryHandler, "SSIPC_init");
            var initHandler = (InitHandler)Marshal.GetDelegateForFunctionPointer(initProcAdd, typeof(InitHandler));

            // The username argument is always null here, which marshals to a null pointer for the
            // native side.
            return initHandler(ipcHandler, null);
        }

		/// <summary>
		/// Both out flags are written by the native export. Their values are meaningful only as far
		/// as the returned status allows.
		/// </summary>
		public FileManagerStatus GetStatusInfo(out bool isConnected, out bool isSyncing)
		{
			if (!configured)
			{
				throw new ApplicationException("The file manager IPC instance has not yet been configured.");
			}

			var getStatusInfoProcAdd = winApi.GetProcedureAddress(libraryHandler, "SSIPC_getStatusInfo");
            var getStatusInfoHandler = (GetStatusInfoHandler)Marshal.GetDelegateForFunctionPointer(getStatusInfoProcAdd, typeof(GetStatusInfoHandler));

			return getStatusInfoHandler(ipcHandler, out isConnected, out isSyncing);
		}
		
		/// <summary>
		/// Usage and quota come back as 64-bit integers filled in by the native export.
		/// </summary>
		public FileManagerStatus GetQuotaInfo(out long usage, out long quota)
		{
			if (!configured)
			{
				throw new ApplicationException("The file manager IPC instance has not yet been configured.");
			}

			var getQuotaInfoProcAdd = winApi.GetProcedureAddress(libraryHandler, "SSIPC_getQuotaInfo");
            var getQuotaInfoHandler = (GetQuotaInfoHandler)Marshal.GetDelegateForFunctionPointer(getQuotaInfoProcAdd, typeof(GetQuotaInfoHandler));

			return getQuotaInfoHandler(ipcHandler, out usage, out quota);
		}

        /// <summary>
        /// Same pattern as the other operations: check configuration, resolve
        /// SSIPC_launchFileManager, call it with the instance pointer.
        /// </summary>
        public FileManagerStatus LaunchFileManager()
        {
            if (!configured)
            {
                throw new ApplicationException("The file manager IPC instance has not yet been configured.");
            }

            var launchFileManagerProcAdd = winApi.GetProcedureAddress(libraryHandler, "SSIPC_launchFileManager");
            var launchFileManagerHandler = (LaunchFileManagerHandler)Marshal.GetDelegateForFunctionPointer(launchFileManagerProcAdd, typeof(LaunchFileManagerHandler));

            return launchFileManagerHandler(ipcHandler);
        }

		/// <summary>
		/// Resolves and calls SSIPC_launchAddFoldersDialog, with no arguments besides the instance
		/// pointer.
		/// </summary>
		public FileManagerStatus LaunchAddFoldersDialog()
		{
			if (!configured)
			{
				throw new ApplicationException("The file manager IPC instance has not yet been configured.");
			}

			var launchAddFoldersDialogProcAdd = winApi.GetProcedureAddress(libraryHandler, "SSIPC_launchAddFoldersDialog");
            var launchAddFoldersDialogHandler = (LaunchAddFoldersDialogHandler)Marshal.GetDelegateForFunctionPointer(launchAddFoldersDialogProcAdd, typeof(LaunchAddFoldersDialogHandler));

			return launchAddFoldersDialogHandler(ipcHandler);
		}
		
		/// <summary>
		/// Resolves and calls SSIPC_launchFileTransferStatus with the instance pointer.
		/// </summary>
		public FileManagerStatus LaunchFileTransferStatus()
		{
			if (!configured)
			{
				throw new ApplicationException("The file manager IPC instance has not yet been configured.");
			}

			var launchFileTransferStatusProcAdd = winApi.GetProcedureAddress(libraryHandler, "SSIPC_launchFileTransferStatus");
            var launchFileTransferStatusHandler = (LaunchFileTransferStatusHandler)Marshal.GetDelegateForFunctionPointer(launchFileTransferStatusProcAdd, typeof(LaunchFileTransferStatusHandler));

            return launchFileTransferStatusHandler(ipcHandler);
        }

        /// <summary>
        /// Resolves and calls SSIPC_launchPreferences with the instance pointer.
        /// </summary>
        public FileManagerStatus LaunchPreferences()
        {
            if (!configured)
            {
                throw new ApplicationException("The file manager IPC instance has not yet been configured.");
            }

            var launchPreferencesProcAdd = winApi.GetProcedureAddress(libraryHandler, "SSIPC_launchPreferences");
            var launchPreferencesHandler = (LaunchPreferencesHandler)Marshal.GetDelegateForFunctionPointer(launchPreferencesProcAdd, typeof(LaunchPreferencesHandler));

            return launchPreferencesHandler(ipcHandler);
        }

        /// <summary>
        /// Resolves and calls SSIPC_upgradeAccount with the instance pointer and returns its
        /// status.
        /// </summary>
        public FileManagerStatus UpgradeAccount()
        {
            if (!configured)
            {
                throw new ApplicationException("The file manager IPC instance has not yet been configured.");
            }

            var upgradeAccountProcAdd = winApi.GetProcedureAddress(libraryHandler, "SSIPC_upgradeAccount");
            var upgradeAccountHandler = (UpgradeAccountHandler)Marshal.GetDelegateForFunctionPointer(upgradeAccountProcAdd, typeof(UpgradeAccountHandler));

            return upgradeAccountHandler(ipcHandler);
        }

        /// <summary>
        /// Resolves and calls SSIPC_launchWebSite with the instance pointer.
        /// </summary>
        public FileManagerStatus LaunchWebSite()
        {
            if (!configured)
            {
                throw new ApplicationException("The file manager IPC instance has not yet been configured.");
            }

            var launchWebsiteHandler = winApi.GetProcedureAddress(libraryHandler, "SSIPC_launchWebSite");
            var launchWebSiteHandler = (LaunchWebSiteHandler)Marshal.GetDelegateForFunctionPointer(launchWebsiteHandler, typeof(LaunchWebSiteHandler));

            return launchWebSiteHandler(ipcHandler);
        }

        /// <summary>
        /// Resolves and calls SSIPC_launchOnlineHelp with the instance pointer.
        /// </summary>
        public FileManagerStatus LaunchOnlineHelp()
        {
            if (!configured)
            {
                throw new ApplicationException("The file manager IPC instance has not yet been configured.");
            }

            var launchOnlineHelpProcAdd = winApi.GetProcedureAddress(libraryHandler, "SSIPC_launchOnlineHelp");
            var launchOnlineHelpHandler = (LaunchOnlineHelpHandler)Marshal.GetDelegateForFunctionPointer(launchOnlineHelpProcAdd, typeof(LaunchOnlineHelpHandler));

            return launchOnlineHelpHandler(ipcHandler);
        }

        #endregion

        #region IDisposable members

        // Do not make this method virtual
        public void Dispose()
        {
            // Cleanup runs first, then SuppressFinalize stops the finalizer from running it again.
            // The disposed flag would also block a second run.
            CleanupUnmanaged();
            GC.SuppressFinalize(this);
        }

        // IMPORTANT: THIS SHOULD BE CALLABLE MULTIPLE TIMES WITHOUT PROBLEM!!
        private bool disposed = false;

        /// <summary>
        /// Shared by Dispose and the finalizer. The instance pointer is only zeroed here; the one
        /// native call is FreeDll on the library handle.
        /// </summary>
        private void CleanupUnmanaged()
        {
            // Be sure that we are not already disposed
            // IMPORTANT: Need to use a flag because dispose can be called multiple times
            if (!disposed)
            {
                // Release unmanaged resources
                ipcHandler = IntPtr.Zero;
                // Receives whatever handle is stored, which is IntPtr.Zero if Configure never ran.
                winApi.FreeDll(libraryHandler);
				libraryHandler = IntPtr.Zero;
                // Set last, so every later call, from Dispose or the finalizer, does nothing.
                disposed = true;
            }
        }

        #endregion
    }
}
