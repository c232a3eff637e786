/*
 * Static helpers for the tile code's logging: they name the calling method from the stack, forward
 * entries to CLog, and check collections and indices before use, logging a failure and returning
 * false instead of throwing. The validators report the name of the method that asked for the
 * check, so a logged error points at the code holding the bad collection or index rather than at
 * the validator.
 */
using System;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Globalization;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    public static class TilesLogInfo
    {
        public static string methodName()
        {
            // StackTrace(1) skips this method's own frame, so frame 0 is the caller whose name
            // goes into the log entry.
            return new StackTrace(1).GetFrame(0).GetMethod().Name;
        }
        public static string previousMethodName()
        {
            // Skips two frames, which gives the caller's caller; the validators below use it so
            // their errors name the method that requested validation.
            return new StackTrace(2).GetFrame(0).GetMethod().Name;
        }

        /// <summary>
        /// Hands the entry on to the shared log.
        /// </summary>
        public static bool writeError(string message, string methodName)
        {
            return CLog.writeError(message, methodName);
        }

        public static bool writeException(string message, string methodName, Exception exception)
        {
            // Same forwarding as writeError, also passing the exception along.
            return CLog.writeException(message, methodName, exception);
        }

        public static bool IsCollectionValid(Collection<Workspace> list)
        {
            // Only a null check: an empty collection counts as valid.
            bool bIsCollectionValid = false;

            try
            {
                if (null == list)
                {
                    CLog.writeError("Collection is null", previousMethodName());
                }
                else
                {
                    bIsCollectionValid = true;
                }
            }
            catch (Exception exceptionThrown)
            {
                // A failure inside the check is logged under this helper's own name, and the
                // method then returns false.
                CLog.writeException("Unhandled exception", methodName(), exceptionThrown);
            }


            return bIsCollectionValid;
        }

        public static bool IsCollectionIndexValid(Collection<Workspace> list, int index)
        {
            bool bIsCollectionIndexValid = false;

            try
            {
                if (null == list)
                {
                    CLog.writeError("list is null", previousMethodName());
                }
                else
                {
                    // Valid indices run from 0 to Count - 1; a negative index, or one equal to
                    // Count, is logged with its value in invariant culture and yields false.
                    if (index < 0 || index >= list.Count)
                    {
                        CLog.writeError("invalid collection index:" + index.ToString(CultureInfo.InvariantCulture), previousMethodName());
                    }
                    else
                    {
                        bIsCollectionIndexValid = true;
                    }
                }
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", methodName(), exceptionThrown);
            }


            return bIsCollectionIndexValid;
        }

        /// <summary>
        /// Same checks as the Workspace overload, applied to Pattern collections.
        /// </summary>
        public static bool IsCollectionIndexValid(Collection<Pattern> list, int index)
        {
            bool bIsCollectionIndexValid = false;

            try
            {
                if (null == list)
                {
                    CLog.writeError("list is null", previousMethodName());
                }
                else
                {
                    if (index < 0 || index >= list.Count)
                    {
                        CLog.writeError("invalid collection index:" + index.ToString(CultureInfo.InvariantCulture), previousMethodName());
                    }
                    else
                    {
                        bIsCollectionIndexValid = true;
                    }
                }
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", methodName(), exceptionThrown);
            }


            return bIsCollectionIndexValid;
        }

        /// <summary>
        /// Same range rule for a List of tiles; the ref parameter is only read.
        /// </summary>
        public static bool isListIndexValid(ref System.Collections.Generic.List<Tile> list, int index)
        {
            bool bIsListIndexValid = false;

            try
            {
                if (null == list)
                {
                    CLog.writeError("list is null", previousMethodName());
                }
                else
                {
                    if (index < 0 || index >= list.Count)
                    {
                        CLog.writeError("invalid list index:" + index.ToString(CultureInfo.InvariantCulture), previousMethodName());
                    }
                    else
                    {
                        bIsListIndexValid = true;
                    }
                }
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", methodName(), exceptionThrown);
            }


            return bIsListIndexValid;
        }
        /// <summary>
        /// Used by the bounce thread before each read of the shared tile ArrayList; it checks the
        /// range only, not whether the slot holds a Tile.
        /// </summary>
        public static bool isArrayIndexValid(ref System.Collections.ArrayList array, int index)
        {
            bool bIsArrayIndexValid = false;

            try
            {
                if (null == array)
                {
                    CLog.writeError("array is null", previousMethodName());
                }
                else
                {
                    if (index < 0 || index >= array.Count)
                    {
                        CLog.writeError("invalid array index:" + index.ToString(CultureInfo.InvariantCulture), previousMethodName());
                    }
                    else
                    {
                        bIsArrayIndexValid = true;
                    }
                }
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", methodName(), exceptionThrown);
            }


            return bIsArrayIndexValid;
        }


        public static bool isArrayValid(ref System.Collections.ArrayList array)
        {
            // Only a null check: an empty ArrayList counts as valid.
            bool bIsArrayValid = false;

            try
            {
                if (null == array)
                {
                    CLog.writeError("array is null", previousMethodName());
                }
                else
                {
                    bIsArrayValid = true;
                }
            }
            catch (Exception exceptionThrown)
            {
                CLog.writeException("Unhandled exception", methodName(), exceptionThrown);
            }


            return bIsArrayValid;
        }
    }

}
