using System;
using System.Threading;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// class which handles different type of exceptions
    /// </summary>
    static class HandleException
    {
        /// <summary>
        /// checks, if exception is critical (like StackOverflow)
        /// </summary>
        /// <param name="ex">check, if that exception is critical</param>
        /// <returns>whether exception is critical</returns>
        public static bool IsCritical ( Exception ex )
        {
            // Returns true only for these three types; any other exception, including null, gives
            // false.
            bool bIsCritical = false;
            try
            {
                if ( ex is StackOverflowException || ex is OutOfMemoryException || ex is ThreadAbortException )
                {
                    bIsCritical = true;
                }
            }
            catch ( Exception exc)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException ( "Unhandled exception", TilesLogInfo.methodName(), exc );
            }
            return bIsCritical;
        }
    }
}
