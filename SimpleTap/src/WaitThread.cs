using System;
using System.Threading;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Raises ActionToPerform once, on a background thread, after the given time; not at all if
    /// the application exits first. Handlers that touch the UI must go through its dispatcher.
    /// </summary>
    public class WaitThread
    {
        private readonly int m_iWaitInMs;

        public event EventHandler ActionToPerform;

        public WaitThread(int iWaitInMs)
        {
            m_iWaitInMs = iWaitInMs;
            Thread thread = new Thread(Wait);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Wait()
        {
            try
            {
                if (!TouchWatermarkWindow.EventApplicationExit.WaitOne(m_iWaitInMs))
                {
                    EventHandler action = ActionToPerform;
                    if (action != null)
                    {
                        action(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
        }
    }
}
