/*
 * Gives the calling method's name for log entries by skipping one stack frame.
 */
using System.Diagnostics;

namespace Evritra.SimpleTap.Tutorial
{
	public static class TilesLogInfo
	{
		public static string methodName()
		{
		    return new StackTrace(1).GetFrame(0).GetMethod().Name;
		}
	}
}
