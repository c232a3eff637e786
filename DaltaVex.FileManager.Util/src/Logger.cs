/*
 * Adapts the generic ILogger<T> interface to the static CLog logger. Every entry is tagged with
 * typeof(T).ToString(); for example, Logger<FileManagerIPC> tags entries
 * "DaltaVex.FileManager.Util.FileManagerIPC". The Func overloads call the delegate at once on each
 * call, before CLog sees the message. Exceptions are handled two ways: Fatal and Error pass the
 * exception object to writeException, while Warn, Info and Debug append its message and stack
 * trace to the text.
 */
using System;
using DaltaVex.Util;
using Evritra.TELREVEX.Core.Logging;

namespace DaltaVex.FileManager.Util
{
	public class Logger<T> : ILogger<T>
	{
        #region ILogger<T> Members

        /// <summary>
        /// Fatal maps to CLog.writeCritical.
        /// </summary>
        public void Fatal(Func<string> logStatement)
        {
            CLog.writeCritical(logStatement(), typeof(T).ToString());
        }

        /// <summary>
        /// This and the Error overload with an exception both go to writeException, so only the
        /// text and category tell them apart.
        /// </summary>
        public void Fatal(Func<string> logStatement, Exception exception)
        {
            CLog.writeException(logStatement(), typeof(T).ToString(), exception);
        }

        /// <summary>
        /// string.Format throws FormatException when a placeholder has no argument; for example,
        /// "{1}" with one argument fails.
        /// </summary>
        public void FatalFormat(string formatString, params object[] args)
        {
            CLog.writeCritical(string.Format(formatString, args), typeof(T).ToString());
        }

        public void Error(Func<string> logStatement)
        {
            CLog.writeError(logStatement(), typeof(T).ToString());
        }

        public void Error(Func<string> logStatement, Exception exception)
        {
            CLog.writeException(logStatement(), typeof(T).ToString(), exception);
        }

        public void ErrorFormat(string formatString, params object[] args)
        {
            CLog.writeError(string.Format(formatString, args), typeof(T).ToString());
        }

        public void Warn(Func<string> logStatement)
        {
            CLog.writeWarning(logStatement(), typeof(T).ToString());
        }

        public void Warn(Func<string> logStatement, Exception exception)
        {
            // Builds "statement : " followed by the exception message and stack trace with no
            // separator between them. A null exception throws NullReferenceException.
            CLog.writeWarning(logStatement() + @" : " + exception.Message + exception.StackTrace, typeof(T).ToString());
        }

        public void WarnFormat(string formatString, params object[] args)
        {
            CLog.writeWarning(string.Format(formatString, args), typeof(T).ToString());
        }

        public void Info(Func<string> logStatement)
        {
            CLog.writeInformation(logStatement(), typeof(T).ToString());
        }

        public void Info(Func<string> logStatement, Exception exception)
        {
            // Same text layout as the Warn overload, written at information level.
            CLog.writeInformation(logStatement() + @" : " + exception.Message + exception.StackTrace, typeof(T).ToString());
        }

        public void InfoFormat(string formatString, params object[] args)
        {
            CLog.writeInformation(string.Format(formatString, args), typeof(T).ToString());
        }

        public void Debug(Func<string> logStatement)
        {
            // Debug has no dedicated CLog helper, so it passes LogLevel.Debug to the general write
            // method.
            CLog.write(LogLevel.Debug, logStatement(), typeof(T).ToString());
        }

        public void Debug(Func<string> logStatement, Exception exception)
        {
            // Appends the exception message and stack trace the same way the Warn and Info
            // overloads do.
            CLog.write(LogLevel.Debug, logStatement() + @" : " + exception.Message + exception.StackTrace, typeof(T).ToString());
        }

        public void DebugFormat(string formatString, params object[] args)
        {
            CLog.write(LogLevel.Debug, string.Format(formatString, args), typeof(T).ToString());
        }

        #endregion
    }
}
