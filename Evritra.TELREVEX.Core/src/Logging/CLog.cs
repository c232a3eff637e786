using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace Evritra.TELREVEX.Core.Logging
{
    public enum LogLevel
    {
        Debug,
        Information,
        Warning,
        Error,
        Critical
    }

    /// <summary>
    /// The log shared by every part: one line an entry (time, level, method, message, then the
    /// exception and data where given) appended to TELREVEX.log under the user's local
    /// application data folder, Evritra\Logs.
    /// </summary>
    public static class CLog
    {
        /// <summary>
        /// A flag callers pass when the entry need not be flushed at once. Every entry is written
        /// whole, so it changes nothing here.
        /// </summary>
        public const long DONT_FLUSH_LOG = 1;

        private static readonly object sync = new object();

        private static string LogFilePath
        {
            get
            {
                return Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra"), "Logs"), "TELREVEX.log");
            }
        }

        public static bool writeError(string message, string methodName, long flags = 0, byte[] data = null, StackTrace methodStackTrace = null)
        {
            return writeEntry(LogLevel.Error, message, methodName, null, data, methodStackTrace);
        }

        public static bool writeWarning(string message, string methodName, long flags = 0, byte[] data = null, StackTrace methodStackTrace = null)
        {
            return writeEntry(LogLevel.Warning, message, methodName, null, data, methodStackTrace);
        }

        public static bool writeInformation(string message, string methodName, long flags = 0, byte[] data = null, StackTrace methodStackTrace = null)
        {
            return writeEntry(LogLevel.Information, message, methodName, null, data, methodStackTrace);
        }

        public static bool writeCritical(string message, string methodName, long flags = 0, byte[] data = null, StackTrace methodStackTrace = null)
        {
            return writeEntry(LogLevel.Critical, message, methodName, null, data, methodStackTrace);
        }

        public static bool writeException(string message, string methodName, Exception exception = null, long flags = 0, byte[] data = null, StackTrace methodStackTrace = null)
        {
            return writeEntry(LogLevel.Error, message, methodName, exception, data, methodStackTrace);
        }

        public static bool write(LogLevel level, string message, string methodName)
        {
            return writeEntry(level, message, methodName, null, null, null);
        }

        private static bool writeEntry(LogLevel level, string message, string methodName, Exception exception, byte[] data, StackTrace methodStackTrace)
        {
            StringBuilder entry = new StringBuilder();
            entry.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append('\t').Append(level).Append('\t');
            entry.Append(methodName ?? string.Empty).Append('\t').Append(message ?? string.Empty);
            if (exception != null)
            {
                entry.Append('\t').Append(exception.GetType().FullName).Append(": ").Append(exception.Message);
            }
            if (data != null)
            {
                entry.Append("\tdata: ").Append(BitConverter.ToString(data));
            }
            if (methodStackTrace != null)
            {
                entry.Append('\t').Append(methodStackTrace.ToString().Trim());
            }
            entry.Append(Environment.NewLine);
            try
            {
                lock (sync)
                {
                    string path = LogFilePath;
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    System.IO.File.AppendAllText(path, entry.ToString());
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class TilesLogInfo
    {
        /// <summary>
        /// The name of the method that calls this one, as Type.Method.
        /// </summary>
        public static string methodName()
        {
            MethodBase method = new StackFrame(1, false).GetMethod();
            return method == null ? string.Empty : (method.DeclaringType == null ? method.Name : method.DeclaringType.Name + "." + method.Name);
        }
    }
}
