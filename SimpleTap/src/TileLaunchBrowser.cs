/*
 * Opens the tile's target after a click step succeeds, passing TileInfo.Parameters to
 * Process.Start, but only while a network connection is reported. If there is no connection it
 * tells the user and asks the caller to keep the container open. Any exception is logged rather
 * than thrown.
 */
using System;
using System.IO;
using System.Windows;
using System.Diagnostics;
using System.Windows.Automation;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTapResources.StringTables;
using Evritra.SimpleTapResources;

namespace Evritra.SimpleTap
{
    public class TileLaunchBrowser : TileLauncher
    {
        public TileLaunchBrowser(TileInfo TileInfo, bool FadeInWhenComplete)
           : base(TileInfo, FadeInWhenComplete)
        {
        }

        /// <summary>
        /// bCloseContainer is first handed to doClickStuff, then forced to false here only when the
        /// network is down.
        /// </summary>
        public override void launch(ref bool bCloseContainer)
        {
            bool bLaunch = false;

            // This is a separate try so that a failure in doClickStuff is logged and leaves
            // bLaunch false, so nothing is started.
            try
            {
                bLaunch = doClickStuff(ref bCloseContainer);
            }
            catch (Exception exception)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exception);
            }

            try
            {
                if (bLaunch)
                {
                    if (TileInfo != null)
                    {
                        bool isNetworkConnected = FileFuncs.isNetworkConnected();

                        if (isNetworkConnected)
                        {
                            // Process.Start can return null when no new process is started, hence
                            // the check below.
                            Process p = Process.Start(TileInfo.Parameters);

                            if (p != null)
                            {
                                // Close and Dispose release only this handle; the started process
                                // keeps running.
                                p.Close();
                                p.Dispose();
                            }
                        }
                        else
                        {
                            MessageBox.Show(StringTable.networkDisconnected, StringTable.evritraSimpletap);
                            bCloseContainer = false;
                        }
                    }
                    else
                    {
                        CLog.writeError("TileInfo is null", TilesLogInfo.methodName());
                    }
                }
            }
            catch (FileNotFoundException exception)
            {
                MessageBox.Show(StringTable.launchFileNotFound, StringTable.evritraSimpletap);
                CLog.writeException("FileNotFoundException", TilesLogInfo.methodName(), exception);
            }
            catch (Exception exception)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exception);
            }
        }
    }
}
