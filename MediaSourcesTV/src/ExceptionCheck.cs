using System;
using System.Threading;

namespace MediaSourcesTV
{
    /// <summary>
    /// Callers that catch general exceptions use this to rethrow failures the process cannot
    /// recover from.
    /// </summary>
    public static class ExceptionCheck
    {
        // Return true for critical exceptions that should not be caught
        public static bool IsCritical(Exception ex)
        {
            // ThreadAbortException is rethrown by the runtime at the end of any catch anyway, so
            // swallowing it is not possible.
            return ex is OutOfMemoryException || 
                   ex is ExecutionEngineException ||
                   ex is InvalidProgramException ||
                   ex is ThreadAbortException;
        }
    }
}
