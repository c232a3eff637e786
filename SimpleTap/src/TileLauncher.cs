using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Evritra.Api.Lock;
using Evritra.SimpleTap;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTapResources.StringTables;
using System.Globalization;
using System.IO;
using Evritra.TELREVEX.Core.File;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// The TileLauncher class derives from the Tile and is used to control the behavior
    /// of all launcher tiles at runtime.  That is, this class is not only for a specific system tile
    /// such as lock, but rather to all tiles in general that might launch something.
    /// </summary>
    public class TileLauncher : Tile
    {
        /// <summary>
        /// Matched as a substring of the upper-cased path, so any case and any folder match.
        /// </summary>
        private const string DISPLAYSWITCH_EXE = "DISPLAYSWITCH.EXE";
        /// <summary>
        /// Create an instance of the TileLauncher class, configure some behaviors associated with it.
        /// </summary>
        public TileLauncher(TileInfo TileInfo)
            : base(TileInfo,true)
        {
            IsApplicable = true;
        }

        /// <summary>
        /// Create an instance of the TileLauncher class, with control over whether the tile
        /// fades in when it is complete.
        /// </summary>
        /// <param name="TileInfo"></param>
        /// <param name="FadeInWhenComplete"></param>
        public TileLauncher(TileInfo TileInfo, bool FadeInWhenComplete)
            : base(TileInfo, FadeInWhenComplete)
        {
            IsApplicable = true;
        }

        /// <summary>
        /// No special initialization necessary for most launchers.
        /// </summary>
        public override bool InitializeTile()
        {
            return true;
        }

        /// <summary>
        /// Starts the required process in a different thread.  This prevents the SimpleTap
        /// UI from stalling while the process is started and initialized.
        /// </summary>
        public void processStartThread()
        {
            try
            {
                bool bDisplaySwitchHack = false;
                if (null != this.TileInfo)
                {
                    if (false == String.IsNullOrEmpty(TileInfo.Assembly))
                    {
                        // Invariant upper-casing keeps the match independent of the current
                        // culture.
                        string sAssemblyUpper = TileInfo.Assembly.ToUpper(CultureInfo.InvariantCulture);
                        if (sAssemblyUpper.Contains(DISPLAYSWITCH_EXE))
                        {
                            bDisplaySwitchHack = true;
                        }
                        if (true == bDisplaySwitchHack)
                        {
                            // We need to get DISPLAYSWITCH.EXE process to start after the watermark
                            // because it was relying on the watermark's display config
                            if (null != TouchWatermarkWindow.EventWatermarkWindowVisible)
                            {
                                // Blocks this worker thread for up to 5000 ms. On timeout the
                                // program is started anyway.
                                if (false == TouchWatermarkWindow.EventWatermarkWindowVisible.WaitOne(5000))
                                {
                                    CLog.writeError("Gave up waiting for watermark to become visible", TilesLogInfo.methodName());
                                }
                            }
                            else
                            {
                                CLog.writeError("m_EventWatermarkWindowVisible is null", TilesLogInfo.methodName());
                            }
                        }

                        // False for a missing file, a directory or an inaccessible path. The user
                        // then sees an error box.
                        if (File.Exists(TileInfo.Assembly))
                        {
                            ProcessStartInfo processStartInfo = new ProcessStartInfo(TileInfo.Assembly, TileInfo.Parameters);

                            string parentDir = GetParentFolder(TileInfo.Assembly);
                            if (!string.IsNullOrEmpty(parentDir))
                            {
                                // Starts the program in its own folder. With no parent folder, the
                                // default working directory is kept.
                                processStartInfo.WorkingDirectory = parentDir;
                            }

                            Process p = Process.Start(processStartInfo);
                            if (null == p)
                            {
                                // Often this is legitimate, because the process being started is really
                                // a document that will be opened by an application that gets instantiated.
                                CLog.writeError("could not start process, or else this is a tile for a document", TilesLogInfo.methodName());
                            }
                            else
                            {
                                // Only the handle is released. The started process keeps running.
                                p.Close();
                                p.Dispose();
                            }
                        }
                        else
                        {
                            string sError = String.Format(CultureInfo.InvariantCulture, StringTable.errorFileNotFound, TileInfo.Assembly);

                            if (false == String.IsNullOrEmpty(sError))
                            {
                                // Shown from the worker thread, so it blocks only this thread
                                // until dismissed.
                                MessageBox.Show(sError, StringTable.evritraSimpletap);
                                CLog.writeError(sError, TilesLogInfo.methodName());
                            }
                            else
                            {
                                CLog.writeError("error string is null or empty", TilesLogInfo.methodName());
                            }
                        }
                    }
                    else
                    {
                        CLog.writeError("TileInfo.Assembly is null or empty", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("this.TileInfo is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        /// <summary>
        /// Returns the folder holding the path, e.g. C:\Tools\app.exe gives C:\Tools. It returns
        /// null for empty input, a root path or any of the caught exceptions; other exceptions
        /// propagate.
        /// </summary>
        private string GetParentFolder(string assemblyName)
        {
            string parentDir = null;
            try
            {
                if (!string.IsNullOrEmpty(assemblyName))
                {
                    DirectoryInfo parentInfo = Directory.GetParent(assemblyName);
                    if (null != parentInfo)
                    {
                        parentDir = parentInfo.FullName;
                    }
                }
            }
            catch (UnauthorizedAccessException e)
            {
                CLog.writeException("UnauthorizedAccessException", TilesLogInfo.methodName(), e);
            }
            catch (ArgumentException e)
            {
                CLog.writeException("ArgumentException", TilesLogInfo.methodName(), e);
            }
            catch (System.IO.PathTooLongException e)
            {
                CLog.writeException("PathTooLongException", TilesLogInfo.methodName(), e);
            }
            catch (System.IO.DirectoryNotFoundException e)
            {
                CLog.writeException("DirectoryNotFoundException", TilesLogInfo.methodName(), e);
            }
            catch (System.IO.IOException e)
            {
                CLog.writeException("IOException", TilesLogInfo.methodName(), e);
            }

            return parentDir;
        }

        /// <summary>
        /// Override Tile's launch function to start the tile's process in a separate thread.
        /// </summary>
        public override void launch(ref bool bCloseContainer)
        {
            try
            {
                if (null != TileInfo)
                {
                    // Nothing launches unless doClickStuff returns true.
                    if (true == this.doClickStuff(ref bCloseContainer))
                    {
                        // Lock and Home tiles leave the tiles shown and leave bCloseContainer as
                        // doClickStuff set it.
                        if (TileInfo.SpecialLauncherType != SpecialLauncherTile.Lock && TileInfo.SpecialLauncherType != SpecialLauncherTile.Home)
                        {
                            // Hide the tiles unless we are involved with the system's change of security mode.
                            Startup.hideTiles();
                            bCloseContainer = false;
                        }

                        // This is a foreground thread, so the process stays alive until the launch
                        // finishes, including the up to 5 s wait.
                        Thread tStartTile = new Thread(processStartThread);
                        tStartTile.Start();

                    }
                }
                else
                {
                    CLog.writeError("this.TileInfo is null", TilesLogInfo.methodName());
                }
            }

            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
                // After a failure the container is kept open.
                bCloseContainer = false;
            }
        }
    }

    /// <summary>
    /// The TileLaunchLock class derives from the TileLauncher and is used to control
    /// the behavior of the Lock tile launcher at runtime.
    /// </summary>
    public class TileLaunchLock : TileLauncher
    {
        /// <summary>
        /// Create an instance of the TileLaunchLock class, configure some behaviors associated with it.
        /// </summary>
        public TileLaunchLock(TileInfo TileInfo)
            : base(TileInfo)
        {
            this.IsTileRemovable = false; // Don't allow the user to remove this tile through the UI
        }

        /// <summary>
        /// Unlike other launchers, this never hides the tiles or clears bCloseContainer itself.
        /// </summary>
        public override void launch(ref bool bCloseContainer)
        {
            try
            {
                if (true == this.doClickStuff(ref bCloseContainer))
                {
                    Thread tStartTile = new Thread(lockThread);
                    tStartTile.Start();
                }
            }

            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }

        public void lockThread()
        {
            try
            {
                // Wait for the watermark so the lock icon does not remain on the login screen after user switching.
                if (null != TouchWatermarkWindow.EventWatermarkWindowVisible)
                {
                    // Waits up to 5000 ms on this worker thread. After a timeout the workstation
                    // is locked anyway.
                    if (false == TouchWatermarkWindow.EventWatermarkWindowVisible.WaitOne(5000))
                    {
                        CLog.writeError("Gave up waiting for watermark to become visible", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("m_EventWatermarkWindowVisible is null", TilesLogInfo.methodName());
                }

                resetLaunchCircles();

                bool bResult = Lock.LockWorkStation();

                // A failed lock is only logged. The user gets no message.
                if (false == bResult)
                {
                    CLog.writeError("failed to lock machine", TilesLogInfo.methodName());
                }
            }

            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }
    }
}
