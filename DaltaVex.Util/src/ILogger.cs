using System;

namespace DaltaVex.Util
{
    /// <summary>
    /// Log for one type T; the message delegates are evaluated by the implementation.
    /// </summary>
    public interface ILogger<T>
    {
        void Fatal(Func<string> logStatement);
        void Fatal(Func<string> logStatement, Exception exception);
        void FatalFormat(string formatString, params object[] args);
        void Error(Func<string> logStatement);
        void Error(Func<string> logStatement, Exception exception);
        void ErrorFormat(string formatString, params object[] args);
        void Warn(Func<string> logStatement);
        void Warn(Func<string> logStatement, Exception exception);
        void WarnFormat(string formatString, params object[] args);
        void Info(Func<string> logStatement);
        void Info(Func<string> logStatement, Exception exception);
        void InfoFormat(string formatString, params object[] args);
        void Debug(Func<string> logStatement);
        void Debug(Func<string> logStatement, Exception exception);
        void DebugFormat(string formatString, params object[] args);
    }
}
