/*
 * Declares the native export signatures that FileManagerIPC binds to, the status codes those
 * exports return, and the managed interface over them. Every delegate uses the Cdecl calling
 * convention. Every delegate except the factory takes the opaque instance pointer first and
 * returns a FileManagerStatus.
 */
using System;
using DaltaVex.Util;
using System.Runtime.InteropServices;

namespace DaltaVex.FileManager.Util
{
	/// <summary>
	/// Factory export signature: it takes no arguments and returns the opaque instance pointer used
	/// by all other calls.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate IntPtr CreateIpcInstanceHandler();
	
	/// <summary>
	/// The values are implicit and start at zero: OK is 0, NotInitialized 1, NotRunning 2, TimedOut
	/// 3, InvalidArgs 4. The native return values map to them by number, so reordering or inserting
	/// members changes their meaning.
	/// </summary>
	public enum FileManagerStatus
	{
	    OK,
	    NotInitialized,
	    NotRunning,
	    TimedOut,
	    InvalidArgs
	};
	
	/// <summary>
	/// The username string is marshalled for the native call; FileManagerIPC always passes null.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate FileManagerStatus InitHandler(IntPtr instance, string username);
	
	/// <summary>
	/// The two flags are out parameters that the native export writes.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate FileManagerStatus GetStatusInfoHandler(IntPtr instance, out bool isConnected, out bool isSyncing);
	
	/// <summary>
	/// Usage and quota are 64-bit out values that the native export fills in.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate FileManagerStatus GetQuotaInfoHandler(IntPtr instance, out long usage, out long quota);
	
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate FileManagerStatus LaunchFileManagerHandler(IntPtr instance);
	
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate FileManagerStatus LaunchAddFoldersDialogHandler(IntPtr instance);
	
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate FileManagerStatus LaunchFileTransferStatusHandler(IntPtr instance);
	
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate FileManagerStatus LaunchPreferencesHandler(IntPtr instance);
	
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate FileManagerStatus UpgradeAccountHandler(IntPtr instance);
	
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate FileManagerStatus LaunchWebSiteHandler(IntPtr instance);
	
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate FileManagerStatus LaunchOnlineHelpHandler(IntPtr instance);
	
	/// <summary>
	/// Extends IDisposable, so callers own each instance's native resources. In FileManagerIPC,
	/// Configure must be called before any other member.
	/// </summary>
	public interface IFileManagerIPC: IDisposable
	{
	    void Configure (string ipcLibrary);
	    FileManagerStatus Init();
        FileManagerStatus GetStatusInfo(out bool isConnected, out bool isSyncing);
        FileManagerStatus GetQuotaInfo(out long usage, out long quota);
        FileManagerStatus LaunchFileManager();
        FileManagerStatus LaunchAddFoldersDialog();
        FileManagerStatus LaunchPreferences();
        FileManagerStatus LaunchFileTransferStatus();
        FileManagerStatus UpgradeAccount();
        FileManagerStatus LaunchWebSite();
        FileManagerStatus LaunchOnlineHelp();
	}
}
