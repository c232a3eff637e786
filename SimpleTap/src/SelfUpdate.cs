/*
 * Checks whether a web server holds an installer in a folder named for the installed version, asks
 * the user, has a progress window download it, and starts it after a signature check.
 * automaticCheckForUpdate deletes any leftover installer. Then, if updates are enabled, the shell
 * has run five minutes, the reminder interval has passed and the network is up, it either prompts
 * at once or starts checkServerThread. It prompts when an earlier checkServerThread has already
 * set Startup.m_bUpdateIsAvailable. manualCheckForUpdate runs the same check behind a wait dialog
 * and reads the flag at once. A last-reminder time in the current user's registry paces automatic
 * checks.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Net.Cache;
using Microsoft.Win32;
using Evritra.TELREVEX.Core.Logging;
using Evritra.TELREVEX.Core.File;
using Evritra.SimpleTapResources;
using Evritra.SimpleTapResources.StringTables;
using Evritra.SimpleTap.Tutorial;

namespace Evritra.SimpleTap
{
    public delegate void UpdateStatusHandler(int iPct, string str);
    public delegate void ErrorHandler(string strMessage);

    /// <summary>
    /// All state here is static, so these flags are shared by every window that starts a check or a
    /// prompt.
    /// </summary>
    static class SelfUpdate
    {
		/// <summary>
		/// LastCheck stamps are written and parsed with this pattern under the invariant culture.
		/// It has no seconds, so a stored time reads back cut to the minute.
		/// </summary>
		public const string m_strTimeFormat = "yyyy-MM-dd HH:mm tt";
		public const int m_iMinutesFromStartup = 5;			// no update check within 5 minutes of computer startup
		
        /// <summary>
        /// The availability probe uses HEAD, so only headers are fetched and the installer itself
        /// is not downloaded by the check.
        /// </summary>
        public const string m_strHead = "HEAD";
        /// <summary>
        /// UpdateFilename picks one of these names by operating system bitness. That name is both
        /// the last segment of the URL and the local file name.
        /// </summary>
        public const string m_strUpdateFilename = "SimpleTapSetup.exe";
        public const string m_strUpdateFilename64 = "SimpleTapSetup64.exe";

        // member variable to avoid multiple occurances of update check
        private static bool _updateCheckInProgress = false;

        /// <summary>
        /// Guards _updateCheckInProgress so that each read and write through UpdateCheckInProgress
        /// happens under the same lock.
        /// </summary>
        static private readonly object SyncUpdateCheckInProgress = new object();

        /// <summary>
        /// Set while manualCheckForUpdate runs; a second manual call that sees it true returns
        /// remindLater without checking.
        /// </summary>
        public static bool UpdateCheckInProgress
        {
            get
            {
                bool result;
                lock (SyncUpdateCheckInProgress)
                {
                    result = _updateCheckInProgress;
                }
                return result;
            }
            private set
            {
                lock (SyncUpdateCheckInProgress)
                {
                    _updateCheckInProgress = value;
                }
            }
        }
				
		/// <summary>
		/// Holds the download window only while promptToInstallUpdate runs. It is set just before
		/// the window is shown and is disposed and set back to null in that method's finally block.
		/// </summary>
		public static UpdateProgressWindow m_progressWindow { get; private set; }

		// Only 1 can be opened
		private static bool UpdateWindowIsOpen = false;

		/// <summary>
		/// Raised with a null sender just before the download window opens, so subscribers can
		/// close a settings dialog first.
		/// </summary>
		public static event EventHandler CloseSettingsDialog;

		/// <summary>
		/// True only from the user choosing to update now until the end of that
		/// promptToInstallUpdate call.
		/// </summary>
		public static bool UpdateInProgress { get; private set; }

		static void OnCloseSettingsDialog()
		{
			if (null != CloseSettingsDialog)
			{
				CloseSettingsDialog(null, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Joins the local machine Updates key's Url value, the installed version string and
		/// UpdateFilename into the installer URL. It returns an empty string when the Url value or
		/// the version is missing, or on any exception; isUpdateAvailableOnServer then logs an
		/// invalid URL and skips the request.
		/// </summary>
		public static string UpdateUrl
        {
            get 
            {
                string strUpdateUrl = "";
                try
                {
                    string strUpdates = "";
                    if (RegistryFuncs.getRegistryString(Registry.LocalMachine, "Software\\Evritra\\SimpleTap\\Updates", "Url", ref strUpdates))
                    {
                        Version simpleTapVersion = RegistryFuncs.InstalledSimpleTapVersion;
						if (null != simpleTapVersion)
						{
							string strFile = UpdateFilename;
							string strVersion = simpleTapVersion.ToString();
	                        if (!(string.IsNullOrEmpty(strVersion)))
	                        {
	                            strUpdateUrl = FileFuncs.combinePaths(strUpdates, strVersion, strFile);
	                            // Any backslash, whether from the join or from the registry value,
	                            // becomes a forward slash so the result works as a URL path.
	                            strUpdateUrl = strUpdateUrl.Replace('\\', '/');
	                        }
	                        else
	                        {
	                            CLog.writeError("Invalid version", TilesLogInfo.methodName());
	                        }
						}
						else
						{
							CLog.writeError("Version not found", TilesLogInfo.methodName());
						}
                    }
                    else
                    {
                        CLog.writeError("'Url' registry string not found", TilesLogInfo.methodName());
                    }
                }
                catch (Exception exc)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
                }

                return strUpdateUrl;
            }
        }

        /// <summary>
        /// Follows the operating system's bitness, not the process's: a 64-bit Windows gets the
        /// 64-bit installer name even in a 32-bit process.
        /// </summary>
        public static string UpdateFilename
        {
			get
			{
				string updateFilename = "";
				try
				{
                    if (Environment.Is64BitOperatingSystem)
                    {
                        updateFilename = m_strUpdateFilename64;
                    }
					else
					{
						updateFilename = m_strUpdateFilename;
					}
				}
				catch (Exception exc)
				{
					CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
				}
				return updateFilename;
			}
        }

        /// <summary>
        /// Folder holding the downloaded installer: the user's Downloads known folder, else the
        /// Personal folder, else an empty string. installUpdate and the cleanup in
        /// automaticCheckForUpdate both combine it with UpdateFilename.
        /// </summary>
        public static string LocalUpdatePath
        {
            get
            {
                string updateDir = "";
                // try to get the downloads folder
                try
                {
                    IntPtr pathPtr;
                    // An HRESULT of 0 means success. The returned string is COM-allocated, so it
                    // is copied into a managed string and then freed with FreeCoTaskMem.
                    int hr = NativeMethods.SHGetKnownFolderPath(NativeMethods.KnownFolder.Downloads, 0, IntPtr.Zero, out pathPtr);
                    if (hr == 0)
                    {
                        string mydocpath = Marshal.PtrToStringUni(pathPtr);
                        Marshal.FreeCoTaskMem(pathPtr);
                        updateDir = mydocpath;
                    }
                    else
                    {
                        CLog.writeError("Bad return code from SHGetKnownFolderPath:" + hr.ToString(System.Globalization.CultureInfo.InvariantCulture), TilesLogInfo.methodName());
                    }
                }
                catch (Exception exc)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
                }

                // if that fails get the last resort personal folder (My Documents)
                try
                {
                    // Runs when the known-folder call failed or threw and left updateDir empty.
                    if (string.IsNullOrEmpty(updateDir))
                    {
                        updateDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                }
                catch (Exception exc)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
                }
                return updateDir;
            }
        }

        /// <summary>
        /// Sent as the User-Agent of the availability probe: a fixed prefix followed by the
        /// installed version. If the version is missing, only the prefix, with its trailing space,
        /// is returned.
        /// </summary>
        public static string UserAgent
        {
            get
            {
                string userAgent = "";
                try
                {
                    userAgent = "Evritra SimpleTap ";
                    Version simpleTapVersion = RegistryFuncs.InstalledSimpleTapVersion;
                    if (null != simpleTapVersion)
                    {
                        string strVersion = simpleTapVersion.ToString();
                        if (!(string.IsNullOrEmpty(strVersion)))
                        {
                            userAgent += strVersion;
                        }
                        else
                        {
                            CLog.writeError("Invalid version", TilesLogInfo.methodName());
                        }

                    }
                    else
                    {
                        CLog.writeError("version is null", TilesLogInfo.methodName());
                    }
                }
                catch (Exception exc)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
                }

                return userAgent;
            }
        }

		/// <summary>
		/// Time since the process owning the desktop shell window started; isWithin5minsOfStartup
		/// compares it with five minutes. It is null when no shell window process is found, when
		/// its start time is not before now, or on any exception, such as no access to that
		/// process.
		/// </summary>
		public static TimeSpan? ShellTimeUp
		{
			get
			{
				TimeSpan? shellTimeUp = null;
				
				try
				{
					IntPtr shellWindowPtr = NativeMethods.GetShellWindow();
            		int shellWindowProcessId = 0;
            		
            		// A process id of zero means no shell window was found, so no start time is
            		// read.
            		NativeMethods.GetWindowThreadProcessId(shellWindowPtr, out shellWindowProcessId);
            		
            		if (0 != shellWindowProcessId)
            		{
	            		Process shellWindowProcess = Process.GetProcessById(shellWindowProcessId);
						// Only a start time in the past yields a value, so the span is always
						// positive.
						if (DateTime.Now > shellWindowProcess.StartTime)
						{
							shellTimeUp = DateTime.Now - shellWindowProcess.StartTime;
						}
            		}
				}
				catch (Exception exc)
				{
					CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
				}
					
				return shellTimeUp;
			}
		}

		/// <summary>
		/// User-started check. It returns remindLater when policy disables checks, another manual
		/// check is running, the network is down, the wait dialog is cancelled or no update is
		/// found. Otherwise it returns the prompt's result.
		/// </summary>
		public static UpdateResult manualCheckForUpdate(Window owner)
        {
			UpdateResult dlgResult = UpdateResult.remindLater;
			if (SimpleTapPolicy.SimpleTapPolicySettings.CheckForUpdates)
			{
				try
				{
					// this is a non-cancelable process for the user; only one is allowed to happen at a time to avoid confusion
					// defend against more than one invocation
					if (!UpdateCheckInProgress)
					{
						// Cleared in the finally block, so an exception anywhere below still lets
						// later manual checks run.
						UpdateCheckInProgress = true;			
								
						if (FileFuncs.isNetworkConnected())
						{
		                    var waitDialog = new WaitDialog();
							// checkServerThread runs on an STA thread behind the dialog; the flag
							// it sets is read below only when the dialog was not cancelled.
							waitDialog.ShowModeless(new ThreadStart(checkServerThread), ApartmentState.STA);
							if (false == waitDialog.Cancelled)
							{
								// server check has finished
								if (Startup.m_bUpdateIsAvailable)
								{
									// Passing false hides the settings link in the prompt; the
									// automatic path passes true.
									dlgResult = promptToInstallUpdate(owner, false);
								}
								else
								{
									MessageBox.Show(StringTable.updateNoneAvailable, StringTable.evritraSimpletap);
								}
								// Metrics are logged only after a completed check, not after a
								// cancel or a network failure.
								if (RegistryFuncs.CollectDataMetrics)
								{
									DataCollection.LogSimpleTapUpdatesChecked();
								}
							}
						}
						else
						{
							MessageBox.Show(StringTable.networkDisconnected, StringTable.evritraSimpletap);
						}
					}
				}
				catch (Exception exc)
				{
					CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
				}
				finally
				{
					UpdateCheckInProgress = false;
				}
			}
			
			return dlgResult;
        }

        /// <summary>
        /// Shows the update prompt and, if the user picks update now, the download and install
        /// steps. It returns the window's choice, but a chosen update that cannot download or
        /// launch becomes remindLater. A call made while a prompt is already open returns
        /// remindLater at once.
        /// </summary>
        private static UpdateResult promptToInstallUpdate(Window owner, bool bShowSettingsLink)
        {
			UpdateResult dlgResult = UpdateResult.remindLater;
			// Records whether this call set UpdateWindowIsOpen, so the finally block clears only a
			// flag it set itself, not one held by an earlier prompt.
			bool bOpenedWindow = false;
			
            try
            {
				if (false == UpdateWindowIsOpen) // only 1 instance allowed
            	{
					bOpenedWindow = true;
	                UpdateWindowIsOpen = true; // decalre only 1 instance is allowed
	                UpdateAvailableWindow updateAvailableWindow = new UpdateAvailableWindow(bShowSettingsLink);
					if (null != owner)
					{
						updateAvailableWindow.Owner = owner;
					}
					updateAvailableWindow.ShowDialog();            		
	                dlgResult = updateAvailableWindow.m_updateResult;
	
					// Any answer, including a dismissal, restarts the interval that
					// isTimeToCheckForUpdate waits out.
					setLastReminderTime(DateTime.Now);
		                
	                if (UpdateResult.updateNow == dlgResult)
	                {
						if (FileFuncs.isNetworkConnected())
						{
							// going into progress window, so declare we are updating
							UpdateInProgress = true;					
							OnCloseSettingsDialog();
						    Startup.m_tcw.hideContainer();
							m_progressWindow = new UpdateProgressWindow();
							if (null != owner)
							{
								m_progressWindow.Owner = owner;
							}
							m_progressWindow.ShowDialog();
					
							// The download window reports whether the download finished. Only then
							// does installUpdate verify and run the local file.
							if (m_progressWindow.SuccessfullyDownloadUpdate)
							{
								if (installUpdate())
								{
									CLog.writeInformation("Update was successfully launched", TilesLogInfo.methodName());
								}
								else
								{
									dlgResult = UpdateResult.remindLater;
		                            CLog.writeError("Update failed to launch", TilesLogInfo.methodName());
								}
							}
							else
							{
								dlgResult = UpdateResult.remindLater;
								if (false == m_progressWindow.Canceled) // don't send error if user canceled the download
								{
		                            ShowMessageWithOwner(owner, StringTable.errorDownloadingUpdate, StringTable.evritraSimpletap);
								}
							}
						}
						else
						{
							dlgResult = UpdateResult.remindLater;
		                    ShowMessageWithOwner(owner, StringTable.networkDisconnected, StringTable.evritraSimpletap);
						}
	                }
	            }
            }
            catch (Exception exc)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
            }
			finally
			{
				if (bOpenedWindow)
				{
	                UpdateWindowIsOpen = false;
	            }
				// Disposes the download window after ShowDialog returns or after an exception, so
				// no window object outlives this call.
				if (null != m_progressWindow)
				{
					m_progressWindow.Dispose();
					m_progressWindow = null;
				}
				// done updating
				UpdateInProgress = false;
			}
			return dlgResult;
        }

		/// <summary>
		/// Parents the message box to owner when one is given, so it stays above that window;
		/// otherwise the box has no owner.
		/// </summary>
		private static void ShowMessageWithOwner(Window owner, string text, string caption)
		{
			if (null != owner)
			{
				MessageBox.Show(owner, text, caption);
			}
			else
			{
				MessageBox.Show(text, caption);
			}
		}

        /// <summary>
        /// Periodic check that does not wait on the network. When no update is known yet, it starts
        /// a background check and returns remindLater, so a later call finds
        /// Startup.m_bUpdateIsAvailable set and prompts.
        /// </summary>
        public static UpdateResult automaticCheckForUpdate(Window owner)
        {
			UpdateResult dlgResult = UpdateResult.remindLater;
			if (SimpleTapPolicy.SimpleTapPolicySettings.CheckForUpdates)
			{
            	// first clean up from previous update
	            try
	            {
					// Removes an installer left from an earlier run, since installUpdate leaves a
					// launched file in place. A failure here is logged and the check still goes
					// on.
					string strUpdateFilename = System.IO.Path.Combine(LocalUpdatePath, UpdateFilename);
					
					if (!(string.IsNullOrEmpty(strUpdateFilename)))
					{
			            if (System.IO.File.Exists(strUpdateFilename))
			            {
			                System.IO.File.Delete(strUpdateFilename);
			            }
					}
					else
					{
						CLog.writeError("Invalid update filename", TilesLogInfo.methodName());
					}
	            }
	            catch (Exception exc)
	            {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
	            }
	
	            try
	            {
					if (isUpdateEnabled())
					{
						// Automatic checks are skipped in the first five minutes after the shell
						// started. An unknown shell uptime does not block them.
						if (false == isWithin5minsOfStartup())
						{
							if (isTimeToCheckForUpdate())
							{
					            if (FileFuncs.isNetworkConnected())
					            {
									// This flag was set by an earlier background check and not yet
									// cleared by an install, so the user is prompted without
									// asking the server again.
									if (Startup.m_bUpdateIsAvailable)
					                {
					                    dlgResult = promptToInstallUpdate(owner, true);
					                }
					                else
					                {
										// spawn a thread to fetch data from the server and return immediately
					                    Thread checkThread = new Thread(checkServerThread);
										checkThread.Start();
										if (RegistryFuncs.CollectDataMetrics)
										{
											DataCollection.LogSimpleTapUpdatesChecked();
										}
					                }
					            }
							}
						}
	        		}
	            }
	            catch (Exception exc)
	            {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
	            }
			}
			return dlgResult;
        }

        /// <summary>
        /// Thread body shared by both check paths. It only ever sets Startup.m_bUpdateIsAvailable
        /// to true; installUpdate clears it after a launch. Exceptions are logged, so none escapes
        /// the thread.
        /// </summary>
        private static void checkServerThread()
        {
		    try
		    {
	            if (FileFuncs.isNetworkConnected())
	            {
	                if (isUpdateAvailableOnServer())
	                {
						Startup.m_bUpdateIsAvailable = true;
	                }
	            }
			}
            catch (Exception exc)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
            }
        }

		/// <summary>
		/// Machine-wide switch read from the AllowUpdates value. It starts true, so an exception
		/// during the read leaves updates allowed.
		/// </summary>
		public static bool AdminUpdateEnabled
        {
            get
            {
                bool bChecked = true;
                try
                {
					RegistryFuncs.getRegistryBool(Registry.LocalMachine, "AllowUpdates", ref bChecked, true);
                }
                catch (Exception exc)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
                }
                return bChecked;
            }
        }

        /// <summary>
        /// Per-user switch stored as CheckForUpdates. The getter reads the current user hive and
        /// starts true in the same way as AdminUpdateEnabled.
        /// </summary>
        public static bool UserUpdateEnabled
        {
            get
            {
                bool bChecked = true;
                try
                {
					RegistryFuncs.getRegistryBool(Registry.CurrentUser, "CheckForUpdates", ref bChecked, true);
                }
                catch (Exception exc)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
                }
                return bChecked;
            }
            set
            {
                try
                {
					RegistryFuncs.setRegistryBool("CheckForUpdates", value);
                }
                catch (Exception exc)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
                }
            }
        }
        
        /// <summary>
        /// Both the machine and the user switch must be true for automatic checks;
        /// manualCheckForUpdate checks only the policy setting, not these.
        /// </summary>
        public static bool isUpdateEnabled()
        {
            bool bUpdateEnabled = true;
            try
            {
				bUpdateEnabled = AdminUpdateEnabled && UserUpdateEnabled;
            }
            catch (Exception exc)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
            }
            return bUpdateEnabled;
        }

		/// <summary>
		/// True only when the shell is known to have run less than m_iMinutesFromStartup minutes.
		/// For example, a shell up 3 minutes gives true and postpones the automatic check, while 7
		/// minutes or an unknown uptime gives false.
		/// </summary>
		private static bool isWithin5minsOfStartup()
		{
			bool bWithinStartup = false;
			
			try
			{
				TimeSpan minCheckInterval = new TimeSpan(0, m_iMinutesFromStartup, 0);

				TimeSpan? shellTimeUp = ShellTimeUp;
				if (null != shellTimeUp)
				{
					if (shellTimeUp < minCheckInterval)
					{
						// startup is too close
						bWithinStartup = true;
					}
				}
				else
				{
					CLog.writeError("shellTimeUp is null", TilesLogInfo.methodName());
				}
			}
			catch (Exception exc)
			{
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
			}
			
			return bWithinStartup;
		}
		
        /// <summary>
        /// True when no valid LastCheck stamp exists, or when the stamp plus the policy
        /// UpdateFrequency in days is not after now. For example, with a frequency of 7, a stamp 6
        /// days old gives false and one 7 days old gives true.
        /// </summary>
        private static bool isTimeToCheckForUpdate()
        {
			bool bTimeToCheckForUpdate = false;
			
			try
			{
				DateTime lastReminder = new DateTime();
				bool bLastTimeFound = getLastReminderTime(ref lastReminder);
				if (false == bLastTimeFound)
				{
					bTimeToCheckForUpdate = true;
				}
				else
				{
					int iUpdateFrequency = SimpleTapPolicy.SimpleTapPolicySettings.UpdateFrequency;
					DateTime nextCheckTime = lastReminder.AddDays(iUpdateFrequency);
					if (nextCheckTime <= DateTime.Now)
					{
						bTimeToCheckForUpdate = true;
					}
				}
			}
			catch (Exception exc)
			{
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
			}
			
			return bTimeToCheckForUpdate;
		}

        /// <summary>
        /// Sends a HEAD request for the versioned installer URL. A 200 means an update exists. A
        /// 404, in the response or in a WebException, means none, and the LastCheck stamp is
        /// renewed so the next automatic check waits a full interval. Other statuses and failures
        /// are only logged and leave the stamp unchanged, so the next automatic call tries again.
        /// </summary>
        public static bool isUpdateAvailableOnServer()
        {
            bool bUpdateAvailable = false;
            bool bUpdateDoesNotExist = false;
			string UpdateUrlString = null;
			try
			{
            	UpdateUrlString = UpdateUrl;
				if (false == string.IsNullOrEmpty(UpdateUrlString))
				{
					try
	                {
						WebRequest wr = WebRequest.Create(UpdateUrlString);
				        ((HttpWebRequest)wr).UserAgent = UserAgent;
            			wr.Method = m_strHead;
            			// Refresh makes the request revalidate with the server instead of using a
            			// cached answer. The default network credentials let it authenticate as
            			// the current user where the server asks for that.
            			wr.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.Refresh);
	            		wr.Credentials = CredentialCache.DefaultNetworkCredentials;
						// The timeout is in milliseconds: after 20 seconds GetResponse throws a
						// WebException that carries no response.
						wr.Timeout = 20000;
						HttpWebResponse response = (HttpWebResponse)wr.GetResponse();
	                    if (null != response)
	                    {
	                        if (HttpStatusCode.OK == response.StatusCode)
	                        {
	                            bUpdateAvailable = true;
	                            CLog.writeInformation("Update exists at " + UpdateUrlString, TilesLogInfo.methodName());
	                        }
	                        else if (HttpStatusCode.NotFound == response.StatusCode)
	                        {
	                            bUpdateDoesNotExist = true;
	                        }
	                        else
	                        {
	                            CLog.writeError("Error " + response.StatusCode + ": '" + response.StatusDescription + "' for file '" + UpdateUrlString + "'", TilesLogInfo.methodName());
	                        }
	                        response.Close();
	                    }
	                    else
	                    {
	                        CLog.writeError("response is null", TilesLogInfo.methodName());
	                    }
	                }
	                catch (WebException ex)
	                {
	                    if (null != ex)
	                    {
	                        // Non-success HTTP statuses arrive here as exceptions, and the
	                        // response carried by the exception still gives the status code.
	                        HttpWebResponse webResponse = (HttpWebResponse)ex.Response;
	                        if (null != webResponse)
	                        {
	                            if (HttpStatusCode.NotFound == webResponse.StatusCode)
	                            {
	                                bUpdateDoesNotExist = true;
	                            }
	                            else
	                            {
	                                CLog.writeError("Error " + webResponse.StatusCode + ": '" + webResponse.StatusDescription + "' for file '" + UpdateUrlString + "'", TilesLogInfo.methodName());
	                            }
	                            webResponse.Close();
	                        }
	                        else
	                        {
	                            CLog.writeError("webResponse is null", TilesLogInfo.methodName());
	                        }
	                    }
	                    else
	                    {
	                        CLog.writeError("ex is null", TilesLogInfo.methodName());
	                    }
	                }
				}
				else
				{
					CLog.writeError("Invalid UpdateUrl", TilesLogInfo.methodName());
				}
				
                // update the last update check timestamp if there's not an update but it's time to check
                if (false == bUpdateAvailable)
                {
                    if (bUpdateDoesNotExist)
                    {
                        setLastReminderTime(DateTime.Now);
                    }
                }
			}
            catch (Exception exc)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
            }			
            return bUpdateAvailable;
        }

        /// <summary>
        /// Starts the downloaded installer only after the signed-binary check passes; a file that
        /// fails is reported, logged and deleted. It returns true only when a process started, and
        /// in that case it logs metrics and clears Startup.m_bUpdateIsAvailable.
        /// </summary>
        public static bool installUpdate()
        {
            bool bUpdateInstallBeginSuccess = false;
            // we had better have the update available locally
            try
            {
                bool bUpdateExists = false;
                bool bInstallBeginSuccess = false;
				string strUpdateFilename = System.IO.Path.Combine(LocalUpdatePath, UpdateFilename);
				
                if (System.IO.File.Exists(strUpdateFilename))
                {
                    bUpdateExists = true;

					CFileSignedBinaryEvritra file = new CFileSignedBinaryEvritra(strUpdateFilename);
					if (file.verify())
					{
	                    try
	                    {
	                        // Process.Start returns null when no new process was started. Close
	                        // and Dispose release only this handle, and the installer keeps
	                        // running.
	                        Process process = Process.Start(strUpdateFilename);
	                        if (null != process)
	                        {
	                            bInstallBeginSuccess = true;
	                            
	                            process.Close();
	                            process.Dispose();
	                        }
	                    }
	                    catch (Exception exc)
	                    {
	                        CLog.writeException("Process did not start", TilesLogInfo.methodName(), exc);
	                    }
					}
					else
					{
						MessageBox.Show(StringTable.updateFileVerifyFailed, StringTable.evritraSimpletap);
						CLog.writeError("Invalid signature on file '" + strUpdateFilename + "'", TilesLogInfo.methodName());
						try
						{
							System.IO.File.Delete(strUpdateFilename);
						}
						catch (Exception exc)
						{
                       		CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
						}
					}
                }

				// should begin install
                if (bUpdateExists)
                {
                    if (bInstallBeginSuccess)
                    {
						if (RegistryFuncs.CollectDataMetrics)
						{
							DataCollection.LogSimpleTapUpdated();
						}
						
                        bUpdateInstallBeginSuccess = true;
                        
                        // declare that we don't have an update anymore
                        Startup.m_bUpdateIsAvailable = false;
                    }
                }
            }
            catch (Exception exc)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
            }
            
            return bUpdateInstallBeginSuccess;
        }

        /// <summary>
        /// Reads the LastCheck stamp from the current user's Updates key. It returns false when the
        /// value is absent or empty, or when it does not match m_strTimeFormat, because ParseExact
        /// then throws and the exception is caught.
        /// </summary>
        private static bool getLastReminderTime(ref DateTime lastReminder)
        {
            bool bLastReminderFound = false;
            try
            {
                string lastTimestamp = "";
                if (RegistryFuncs.getRegistryString(Registry.CurrentUser, "Software\\Evritra\\SimpleTap\\Updates", "LastCheck", ref lastTimestamp))
                {
                    if (false == string.IsNullOrEmpty(lastTimestamp))
                    {
                        lastReminder = new DateTime();
                        lastReminder = DateTime.ParseExact(lastTimestamp, m_strTimeFormat, CultureInfo.InvariantCulture);
                        bLastReminderFound = true;
                    }
                }
            }
            catch (Exception exc)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
            }
            return bLastReminderFound;
        }

        /// <summary>
        /// Writes the time in m_strTimeFormat under the invariant culture so that
        /// getLastReminderTime can parse it back. It returns false only when the write throws.
        /// </summary>
        public static bool setLastReminderTime(DateTime time)
        {
            bool bTimeSet = false;

            try
            {
                string lastTimestamp = time.ToString(m_strTimeFormat, CultureInfo.InvariantCulture);
                RegistryFuncs.setRegistryString("Software\\Evritra\\SimpleTap\\Updates", "LastCheck", lastTimestamp);
                bTimeSet = true;
            }
            catch (Exception exc)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exc);
            }
            return bTimeSet;
        }
    }
}
