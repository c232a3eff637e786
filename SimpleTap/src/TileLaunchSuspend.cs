/*
 * Suspends the computer when this tile is launched. launch runs doClickStuff and hands off to
 * suspendThread on a new thread only when that call returns true. The thread waits for the
 * watermark window, resets the launch circles and then requests sleep.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Evritra.SimpleTap.AddonInfo;
using Evritra.TELREVEX.Core.Logging;


namespace Evritra.SimpleTap
{
    public class TileLaunchSuspend : TileLauncher
    {
        public TileLaunchSuspend(TileInfo TileInfo): base(TileInfo)
        {
            IsTileRemovable = false;
        }

        public override void launch(ref bool bCloseContainer)
        {
            try
            {
                if (doClickStuff(ref bCloseContainer))
                {
                    // A separate thread keeps launch from blocking its caller for up to five
                    // seconds while the watermark wait runs.
                    Thread suspendThread = new Thread(this.suspendThread);
                    suspendThread.Start();
                }
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }

        }

        public void suspendThread()
        {
            try
            {
                if (TouchWatermarkWindow.EventWatermarkWindowVisible != null)
                {
                    // WaitOne returns false after 5000 ms without a signal; the timeout is only
                    // logged and the suspend still goes ahead.
                    if (!TouchWatermarkWindow.EventWatermarkWindowVisible.WaitOne(5000))
                    {
                        CLog.writeError("Gave up waiting for watermark to become visible", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("m_EventWatermarkWindowVisible is null", TilesLogInfo.methodName());
                }
               
                resetLaunchCircles();
                // Requests Suspend rather than Hibernate, with force set to true and wake events
                // disabled.
                Application.SetSuspendState(System.Windows.Forms.PowerState.Suspend, true, true);
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
            }


        }

    }
}
