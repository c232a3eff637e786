/*
 * Delays a fade of the desktop's arrows on a background thread and cancels it if the application
 * exits or the watermark window becomes visible first. TileActionThread supplies the thread()
 * entry point and a tile ID. FadeUserInterfaceElementThread does all of its work from its
 * constructor: it fills the wait handles, stores the delay, then starts a thread that runs
 * thread(). That thread waits on both handles and, on timeout, marshals FadeArrowsOut onto the
 * desktop's dispatcher.
 */
using System.Collections;
using System.Windows.Forms;
using System.Windows;
using Evritra.TELREVEX.Core.Logging;
using System.Windows.Threading;
using System;
using System.Threading;

namespace Evritra.SimpleTap
{
    #region Abstract class TileActionThread
    public abstract class TileActionThread
    {
        #region Member Variables
        protected ArrayList m_TileArray;

        private int m_TileID;
        #endregion

        #region Thread Interface
        abstract public void thread();
        #endregion

        public int TileID
        {
            get { return m_TileID; }
            set { m_TileID = value; }
        }

        public static void start() 
        {
        }
    }

    #endregion

    #region FadeUserInterfaceElement Thread

    internal class FadeUserInterfaceElementThread : TileActionThread
    {
        public const double FADEANIMATIONTIME = 250; //animation duration in milleseconds

        private Thread m_thread;
        private WaitHandle[] m_waitHandles;
        private int m_DelayBeforeFadeOccurs;

        public int DelayBeforeFadeOccurs
        {
            get { return m_DelayBeforeFadeOccurs; }
            set { m_DelayBeforeFadeOccurs = value; }
        }

        public FadeUserInterfaceElementThread(int delay)
        {
            try
            {
                m_waitHandles = new WaitHandle[2];

                if( null != m_waitHandles )
                {
                    if( 2 == m_waitHandles.Length)
                    {
                        // The slot order matters: WaitAny returns 0 for application exit and 1 for
                        // the watermark window, and either result skips the fade.
                        m_waitHandles[0] = TouchWatermarkWindow.EventApplicationExit;
                        m_waitHandles[1] = TouchWatermarkWindow.EventWatermarkWindowVisible;
                    }
                    else
                        CLog.writeError("m_waitHandles not allocated correctly", TilesLogInfo.methodName(), 0);
                }
                else
                    CLog.writeError("m_waitHandles is null", TilesLogInfo.methodName(), 0);

                // The delay must be stored before Start, because the new thread reads it as the
                // WaitAny timeout in milliseconds.
                DelayBeforeFadeOccurs = delay;

                m_thread = new Thread(new ThreadStart(thread));

                // The thread starts here, so constructing the object is enough to schedule the
                // fade.
                m_thread.Start();
            }
            catch ( Exception exception)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), exception, 0);
                throw;
            }
        }

        public override void thread()
        {
            try
            {
                int waitIndex = 0;

                if (null != m_waitHandles)
                {
                    // With a delay of 3000, no signal within three seconds returns WaitTimeout and
                    // the fade runs, while an exit signal after one second returns 0 and nothing
                    // happens.
                    waitIndex = WaitHandle.WaitAny(m_waitHandles, DelayBeforeFadeOccurs);

                    if( WaitHandle.WaitTimeout == waitIndex && SimpleTapStatus.SimpleTapDesktopIsValid)
                    {
                        // Invoke blocks this worker until the desktop's own UI thread has run
                        // FadeArrowsOut, since WPF elements may only be touched on their
                        // dispatcher thread.
                        SimpleTapStatus.SimpleTapDesktop.Dispatcher.Invoke(new Action(() => { 
                            SimpleTapStatus.SimpleTapDesktop.FadeArrowsOut(); }), null); 
                    }
                }
                else
                    CLog.writeError("m_waitHandles is null", TilesLogInfo.methodName(), 0);
            }
            catch ( Exception exception)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), exception, 0);
                throw;
            }
        }

    }
    #endregion
}
