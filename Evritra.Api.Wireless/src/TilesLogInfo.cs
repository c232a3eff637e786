using System.Diagnostics;

namespace Evritra.Api.Wireless
{
    /// <summary>
    ///  This class defines methods that provide information used in logging statements included along with the log message.
    /// </summary>
    public static class TilesLogInfo
    {
        /// <summary>
        ///  This method returns the name of the method that called it.
        /// </summary>
        /// <returns>The name of the calling method.</returns>
        public static string methodName()
        {
            // Skipping one frame drops methodName itself, so frame zero is whoever called it,
            // which is the name that ends up in the log line.
            StackTrace stackTrace = new StackTrace(1);
            return stackTrace.GetFrame(0).GetMethod().Name;
        }
    }
}
