using System;
using System.Diagnostics;
using System.Reflection;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.TELREVEX.CustomerFeedback.Manager
{
    /// <summary>
    /// The feedback manager's and agent's log: entries go to the shared CLog.
    /// </summary>
    public static class Log
    {
        public static string methodName()
        {
            MethodBase method = new StackFrame(1, false).GetMethod();
            return method == null ? string.Empty : (method.DeclaringType == null ? method.Name : method.DeclaringType.Name + "." + method.Name);
        }

        public static bool writeError(string message, string methodName)
        {
            return CLog.writeError(message, methodName);
        }

        public static bool writeException(string message, string methodName, Exception exception)
        {
            return CLog.writeException(message, methodName, exception);
        }
    }
}
