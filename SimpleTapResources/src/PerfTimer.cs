using System;
using Evritra.TELREVEX.Core.Logging;

public class PerfTimer
{
    public const string PerfIdentifier = "Performance Violation";
    
    
    public string TaskName { get; private set; }
    public int MaxTimeInMs { get; private set; }
    public int StartTickCount { get; private set; }

    /// <summary>
    /// Environment.TickCount is a signed int that wraps to negative after about 24.9 days of
    /// uptime, so now can be smaller than StartTickCount. The else branch runs only after such a
    /// wrap; the unchecked difference is then still the elapsed time.
    /// </summary>
    public int MillisecondsSinceStart 
    {
        get
        {
            int now = Environment.TickCount;
            int returnmSec = 0;
            // Check for overflow
            if (now >= StartTickCount)
            {
                returnmSec = now - StartTickCount;
            }
            else
            {
                try 
                {
                    returnmSec = unchecked(now - StartTickCount);
                }
                catch (Exception ex)
                {
                    Evritra.SimpleTapResources.Logging.LogShortException("Unhandled exception", ex);                    
                }
            }
            return returnmSec;
        }
    }

    /// <summary>
    /// With the 50 ms threshold the other IsApplicable timers pass.
    /// </summary>
    public PerfTimer(string taskName) : this(taskName, 50)
    {
    }

    /// <summary>
    /// Timing starts at construction, so create the timer right before the task being measured.
    /// </summary>
    public PerfTimer(string taskName, int maxTimeInMs)
    {
        TaskName = taskName;
        MaxTimeInMs = maxTimeInMs;
        StartTickCount = Environment.TickCount;
    }

    public void LogIfElapsedTimeGreaterThanThreshold()
    {
        int ms = MillisecondsSinceStart;
        // Only a strictly longer time is logged: with MaxTimeInMs 500, an elapsed 500 is silent
        // and 501 is logged.
        if (ms > MaxTimeInMs)
        {
            Evritra.SimpleTapResources.Logging.LogShortInformation(PerfIdentifier + ": " + this.TaskName + ". Time Elapsed=" + ms + "ms. Calling method=" + Evritra.SimpleTapResources.TilesLogInfo.previousMethodName());
        }
    }
    
}
