/*
 * Thin wrappers that send messages and exceptions to CLog, tagging each entry with the name of the
 * method that called the wrapper. TilesLogInfo finds that name by skipping stack frames:
 * methodName returns its own caller, and previousMethodName returns the caller's caller. The Short
 * variants also pass a one-frame StackTrace of the wrapper itself. Only LogException and LogError
 * catch CLog failures and return false instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapResources
{
    public static class Logging
    {
        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so previousMethodName, two frames
        /// up, names the real caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LogException(String message, Exception exception)
        {
            var bLogged = false;

            try
            {
                bLogged = CLog.writeException(message, TilesLogInfo.previousMethodName(), exception);
            }
            catch (Exception)
            {
                // already logging, wait till next one to report any bad news, so just assume we didn't log this one
            }
            return bLogged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LogError( string message )
        {
          var bLogged = false;

          try
          {
            bLogged = CLog.writeError( message, TilesLogInfo.previousMethodName() );
          }
          catch ( Exception )
          {
            // already logging, wait till next one to report any bad news, so just assume we didn't log this one
          }
          return bLogged;
        }

        /// <summary>
        /// Unlike LogError, this does not catch CLog exceptions; they reach the caller.
        /// </summary>
        public static bool LogShortError(String message)
        {
            return CLog.writeError(message, TilesLogInfo.previousMethodName(), methodStackTrace: new StackTrace(new StackFrame()));
        }

        public static bool LogInformation(String message)
        {
            return CLog.writeInformation(message, TilesLogInfo.previousMethodName());
        }

        public static bool LogWarning(String message)
        {
            return CLog.writeWarning(message, TilesLogInfo.previousMethodName());
        }

        public static bool LogShortInformation(String message)
        {
            return CLog.writeInformation(message, TilesLogInfo.previousMethodName(), methodStackTrace: new StackTrace(new StackFrame()));
        }

        public static bool LogShortWarning(String message)
        {
            return CLog.writeWarning(message, TilesLogInfo.previousMethodName(), methodStackTrace: new StackTrace(new StackFrame()));
        }

        /// <summary>
        /// Logs with the fixed message "Unhandled exception"; the overload below takes the message
        /// from the caller.
        /// </summary>
        public static bool LogShortException(Exception exception)
        {
            return CLog.writeException("Unhandled exception", TilesLogInfo.previousMethodName(), exception, methodStackTrace: new StackTrace(new StackFrame()));
        }

        public static bool LogShortException(String message, Exception exception)
        {
            return CLog.writeException(message, TilesLogInfo.previousMethodName(), exception, methodStackTrace: new StackTrace(new StackFrame()));
        }
    }

    public static class TilesLogInfo
    {
      /// <summary>
      /// StackTrace(1) skips this method's own frame, so frame 0 is its caller; called from
      /// SetShowWhenTilesStart, it returns "SetShowWhenTilesStart".
      /// </summary>
      public static string methodName()
      {
        return new StackTrace(1).GetFrame(0).GetMethod().Name;
      }

      /// <summary>
      /// Skips two frames: when called inside LogShortException, which was called from
      /// IsShowWhenTabletMode, frame 0 is IsShowWhenTabletMode.
      /// </summary>
      public static string previousMethodName()
      {
        return new StackTrace(2).GetFrame(0).GetMethod().Name;
      }

      /// <summary>
      /// Skips three frames, one caller further up than previousMethodName.
      /// </summary>
      public static string doublePreviousMethodName()
      {
          return new StackTrace(3).GetFrame(0).GetMethod().Name;
      }
    }
}
