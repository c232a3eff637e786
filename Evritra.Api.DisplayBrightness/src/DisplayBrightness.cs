/*
 * Reads and sets the display backlight through the WMI classes WmiMonitorBrightness and
 * WmiMonitorBrightnessMethods in the root\WMI namespace, mapping between a 0..100 slider value and
 * the monitor's own list of supported levels. The constructor queries that list once and caches it
 * in m_SupportedBrightnessLevels, and every later call reads this cache. GetBrightness,
 * SetBrightness and DoesInterfaceExist do no useful work until the cache holds at least one level.
 * GetBrightness reads the current raw level and converts it to a slider value by finding its
 * position in the list, while SetBrightness converts a slider value to a list entry and passes it
 * to WmiSetBrightness. Each WMI call acts only on the first instance returned, and every method
 * except methodName catches its own exceptions, logs them through CLog and reports failure with a
 * false or zero result instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Management;
using Evritra.TELREVEX.Core.Logging;
using System.Linq;

namespace Evritra.Api.DisplayBrightness
{
    public class DisplayBrightness
    {
        /// <summary>
        /// Returns the name of the method that called it. StackTrace(1) skips the frame of
        /// methodName itself, so frame 0 is the caller, and the logging calls below pass this name
        /// as the place the message came from.
        /// </summary>
        public static string methodName()
        {
            StackTrace stackTrace = new StackTrace(1);
            return stackTrace.GetFrame(0).GetMethod().Name;
        }

        /// <summary>
        /// Fills the level cache once per instance. GetBrightnessLevels catches its own errors, so
        /// this handler only guards against anything thrown outside it. If it fires, the field
        /// keeps its default null, and DoesInterfaceExist then reports false.
        /// </summary>
        public DisplayBrightness()
        {
            try
            {
                m_SupportedBrightnessLevels = GetBrightnessLevels();
            }
            catch (Exception e)
            {
                CLog.writeException("unhandled exception in constructor", methodName(), e, 0, null, null);
            }
        }

        /// <summary>
        /// Maps a raw WMI brightness value to a 0..100 slider value by finding it in the cached
        /// level list and scaling its position. The result therefore depends on where the value
        /// sits in the list, not on the raw number itself. Returns 0 when the cache is null or an
        /// exception is caught.
        /// </summary>
        private int ConvertWmiBrightnessToSliderBrightness(int iWmiBrightness)
        {
            int iConvertedBrightness = 0;

            try
            {
                if (m_SupportedBrightnessLevels != null)
                {
                    int i = 1;  // the search position is 1-based; the matching array index is i - 1
                    int iNumBrightnessLevels = m_SupportedBrightnessLevels.Count();

                    // Linear search: after the break, i holds the 1-based position of the first
                    // entry equal to iWmiBrightness.
                    for (i = 1; i <= iNumBrightnessLevels; i++)
                    {
                        if (iWmiBrightness == m_SupportedBrightnessLevels[i - 1])
                        {
                            break;
                        }
                    }

                    if (1 == i)  // WMI's minimum backlight level was found, which corresponds with a slider value of 0
                    {
                        iConvertedBrightness = 0;
                    }
                    else if (iNumBrightnessLevels == i)  // WMI's maximum backlight level was found, which corresponds with a slider value of 100
                    {
                        iConvertedBrightness = 100;
                    }
                    else  // A backlight level between WMI's minumum and maximum backlight levels was found, which corresponds with a calculated slider value
                    {
                        // Scales the 0-based index onto 0..100, the inverse of
                        // ConvertSliderBrightnessToWmiBrightness. For example, a level found at
                        // position 3 of 5 (index 2) gives 2 / 4 * 100 = 50.
                        float fBrightness = i - 1;

                        if (0 != iNumBrightnessLevels)
                        {
                            fBrightness /= iNumBrightnessLevels - 1;
                            fBrightness *= 100;
                        }
                        else
                        {
                            CLog.writeError("iNumBrightnessLevels is 0", methodName(), 0, null, null);
                        }

                        // Math.Round uses banker's rounding by default, so an exact .5 goes to the
                        // even integer. For example, position 2 of 9 gives 1 / 8 * 100 = 12.5,
                        // which rounds to 12.
                        iConvertedBrightness = (int)Math.Round(fBrightness);
                    }
                }
                else
                {
                    CLog.writeError("m_BrightnessLevels is null", methodName(), 0, null, null);
                }
            }
            catch (Exception e)
            {
                CLog.writeException("unhandled exception", methodName(), e, 0, null, null);
            }

            return iConvertedBrightness;
        }

        /// <summary>
        /// Inverse of ConvertWmiBrightnessToSliderBrightness: picks one entry of the cached level
        /// list for a slider value. Anything at or below 0 is clamped to the first entry, and
        /// anything at or above 100 to the last. Returns 0 when the list is null or empty or an
        /// exception is caught.
        /// </summary>
        private int ConvertSliderBrightnessToWmiBrightness(int iSliderBrightness)
        {
            int convertedBrightness = 0;

            try
            {
                if (m_SupportedBrightnessLevels != null)
                {
                    int iNumBrightnessLevels = m_SupportedBrightnessLevels.Count();

                    if (0 == iNumBrightnessLevels)
                    {
                        CLog.writeError("iNumBrightnessLevels is zero", methodName(), 0, null, null);
                    }
                    else if (iSliderBrightness <= 0)
                    {
                        // The first and last list entries stand for slider values 0 and 100,
                        // matching how the reverse conversion maps positions 1 and count back to 0
                        // and 100.
                        convertedBrightness = (int)m_SupportedBrightnessLevels[0];
                    }
                    else if (iSliderBrightness >= 100)
                    {
                        convertedBrightness = (int)m_SupportedBrightnessLevels[iNumBrightnessLevels - 1];
                    }
                    else
                    {
                        // Scales the slider value onto an index into the level array and rounds
                        // it. For example, with 5 levels a slider value of 50 gives 0.5 * 4 = 2,
                        // index 2. The 0 and 100 cases are handled above, so only values 1..99
                        // reach this code and the index stays within 0..count-1.
                        float fBrightness = iSliderBrightness;

                        fBrightness /= 100;
                        fBrightness *= iNumBrightnessLevels - 1;

                        // Banker's rounding applies here too. With 3 levels, a slider value of 25
                        // gives 0.25 * 2 = 0.5, which rounds to index 0, while 75 gives 1.5, which
                        // rounds to index 2.
                        int i = (int)Math.Round(fBrightness);

                        // With inputs limited to 1..99, the largest product is 0.99 * (count - 1),
                        // which rounds to at most count - 1, so this branch only guards the array
                        // access.
                        if (i < 0 || i >= iNumBrightnessLevels)
                        {
                            CLog.writeError("index i is out of bounds: " + i.ToString(System.Globalization.CultureInfo.InvariantCulture), methodName(), 0, null, null);
                        }
                        else
                        {
                            convertedBrightness = (int)m_SupportedBrightnessLevels[i];
                        }
                    }
                }
                else
                {
                    CLog.writeError("m_BrightnessLevels is null", methodName(), 0, null, null);
                }
            }
            catch (Exception e)
            {
                CLog.writeException("unhandled exception", methodName(), e, 0, null, null);
            }

            return convertedBrightness;
        }

        /// <summary>
        /// Queries the WmiMonitorBrightness instances and returns the Level property of the first
        /// one, the monitor's list of supported raw brightness values. The result starts as an
        /// empty array, so it stays empty when no instance exists or the query throws before the
        /// assignment. It becomes null when Level is not a byte array.
        /// </summary>
        private static byte[] GetBrightnessLevels()
        {
            byte[] iSupportedBrightnessLevels = new byte[0];

            try
            {
                if (iSupportedBrightnessLevels != null)
                {
                    ManagementScope mScope = new ManagementScope(@"root\WMI");
                    SelectQuery mSelectQuery = new SelectQuery("WmiMonitorBrightness");

                    if (null != mScope && null != mSelectQuery)
                    {
                        // The using blocks release the searcher and the result collection even
                        // when a later step throws.
                        using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(mScope, mSelectQuery))
                        {
                            if (null != searcher)
                            {
                                using (ManagementObjectCollection objectCollection = searcher.Get())
                                {
                                    if (null != objectCollection)
                                    {
                                        foreach (ManagementObject mObject in objectCollection)
                                        {
                                            if (null != mObject)
                                            {
                                                // The as cast yields null instead of throwing when
                                                // the property is not a byte array. Only the first
                                                // non-null instance is read, so when several
                                                // instances come back, the others are ignored.
                                                iSupportedBrightnessLevels = mObject.GetPropertyValue("Level") as byte[];

                                                if (iSupportedBrightnessLevels == null)
                                                {
                                                    CLog.writeError("BrightnessLevels is null", methodName(), 0, null, null);
                                                }

                                                break;
                                            }
                                            else
                                            {
                                                CLog.writeError("o is null", methodName(), 0, null, null);
                                                break;
                                            }
                                        }

                                        objectCollection.Dispose();
                                    }
                                    else
                                    {
                                        CLog.writeError("moc is null", methodName(), 0, null, null);
                                    }
                                }

                                searcher.Dispose();
                            }
                            else
                            {
                                CLog.writeError("mos is null", methodName(), 0, null, null);
                            }
                        }
                    }
                    else
                    {
                        CLog.writeError("unexpected null objects", methodName(), 0, null, null);
                    }
                }
                else
                {
                    CLog.writeError("BrightnessLevels is null", methodName(), 0, null, null);
                }
            }
            catch (Exception e)
            {
                CLog.writeException("unhandled exception", methodName(), e, 0, null, null);
            }

            return iSupportedBrightnessLevels;
        }

        /// <summary>
        /// Reads CurrentBrightness from the first WmiMonitorBrightness instance and writes its
        /// slider equivalent into iBrightnessLevel. The ref value changes only when a non-null
        /// instance is found. Returns false without querying WMI when the cached level list is null
        /// or empty, and returns false when an exception is caught.
        /// </summary>
        public bool GetBrightness(ref int iBrightnessLevel)
        {
            bool bResult = false;
            try
            {
                if (m_SupportedBrightnessLevels != null)
                {
                    if (m_SupportedBrightnessLevels.Length > 0)
                    {
                        ManagementScope mScope = new ManagementScope(@"root\WMI");
                        SelectQuery mSelectQuery = new SelectQuery("WmiMonitorBrightness");
                        if (null != mScope && null != mSelectQuery)
                        {
                            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(mScope, mSelectQuery))
                            {
                                if (null != searcher)
                                {
                                    using (ManagementObjectCollection objectCollection = searcher.Get())
                                    {
                                        if (null != objectCollection)
                                        {
                                            foreach (ManagementObject mObject in objectCollection)
                                            {
                                                if (null != mObject)
                                                {
                                                    // Unboxing to byte throws InvalidCastException if
                                                    // the property is boxed as any other type, and
                                                    // NullReferenceException if it is null. The outer
                                                    // catch turns either into a false result.
                                                    byte adjustedBrightnessLevel = (byte)mObject.GetPropertyValue("CurrentBrightness");
                                                    iBrightnessLevel = ConvertWmiBrightnessToSliderBrightness(adjustedBrightnessLevel);
                                                    break;
                                                }
                                                else
                                                {
                                                    CLog.writeError("o is null", methodName(), 0, null, null);
                                                    break;
                                                }
                                            }

                                            bResult = true;

                                            objectCollection.Dispose();
                                        }
                                        else
                                        {
                                            CLog.writeError("moc is null", methodName(), 0, null, null);
                                        }
                                    }

                                    searcher.Dispose();
                                }
                                else
                                {
                                    CLog.writeError("mos is null", methodName(), 0, null, null);
                                }
                            }
                        }
                        else
                        {
                            CLog.writeError("unexpected null objects", methodName(), 0, null, null);
                        }
                    }
                }
                else
                {
                    CLog.writeError("m_SupportedBrightnessLevels is null", methodName(), 0, null, null);
                }
            }
            catch (Exception e)
            {
                CLog.writeException("unhandled exception", methodName(), e, 0, null, null);
            }

            return bResult;
        }

        /// <summary>
        /// Converts a 0..100 slider value to one of the cached levels and applies it through the
        /// WmiSetBrightness method of the first WmiMonitorBrightnessMethods instance. Like
        /// GetBrightness, it needs a non-empty level cache. Returns false when the cache is missing
        /// or empty, or when an exception is caught, including one thrown by InvokeMethod.
        /// </summary>
        public bool SetBrightness(int iBrightnessLevel)
        {
            bool bResult = false;

            try
            {
                if (m_SupportedBrightnessLevels != null)
                {
                    if (m_SupportedBrightnessLevels.Length > 0)
                    {
                        ManagementScope mScope = new ManagementScope(@"root\WMI");
                        // The setter lives on a separate WMI class from the one read for the
                        // current level, so this query differs from the ones in GetBrightness and
                        // GetBrightnessLevels.
                        SelectQuery mSelectQuery = new SelectQuery("WmiMonitorBrightnessMethods");

                        if (null != mScope && null != mSelectQuery)
                        {
                            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(mScope, mSelectQuery))
                            {
                                if (null != searcher)
                                {
                                    using (ManagementObjectCollection objectCollection = searcher.Get())
                                    {
                                        if (null != objectCollection)
                                        {
                                            foreach (ManagementObject managementObject in objectCollection)
                                            {

                                                if (null != managementObject)
                                                {
                                                    // The two arguments fill WmiSetBrightness's Timeout
                                                    // and Brightness parameters in that order, and
                                                    // uint.MaxValue is the largest value the unsigned
                                                    // timeout can carry. The conversion runs before the
                                                    // call, so slider values outside 0..100 are clamped
                                                    // to the first or last level.
                                                    managementObject.InvokeMethod("WmiSetBrightness", new object[] { uint.MaxValue, ConvertSliderBrightnessToWmiBrightness(iBrightnessLevel) });
                                                    break;
                                                }
                                                else
                                                {
                                                    CLog.writeError("o is null", methodName(), 0, null, null);
                                                    break;
                                                }
                                            }

                                            bResult = true;

                                            objectCollection.Dispose();
                                        }
                                        else
                                        {
                                            CLog.writeError("moc is null", methodName(), 0, null, null);
                                        }
                                    }

                                    searcher.Dispose();
                                }
                                else
                                {
                                    CLog.writeError("mos is null", methodName(), 0, null, null);
                                }
                            }
                        }
                        else
                        {
                            CLog.writeError("unexpected null objects", methodName(), 0, null, null);
                        }
                    }
                }
                else
                {
                    CLog.writeError("m_SupportedBrightnessLevels is null", methodName(), 0, null, null);
                }
            }
            catch (Exception e)
            {
                CLog.writeException("unhandled exception", methodName(), e, 0, null, null);
            }

            return bResult;
        }

        /// <summary>
        /// Reports whether brightness control is usable, meaning the constructor found at least one
        /// supported level. No WMI query is made here, so the answer reflects the state when the
        /// object was created.
        /// </summary>
        public bool DoesInterfaceExist()
        {
            bool bResult = false;

            try
            {
                if (m_SupportedBrightnessLevels != null)
                {
                    if (m_SupportedBrightnessLevels.Length > 0)
                    {
                        bResult = true;
                    }
                }
                else
                {
                    CLog.writeError("m_SupportedBrightnessLevels is null", methodName(), 0, null, null);
                }
            }
            catch (Exception e)
            {
                CLog.writeException("unhandled exception", methodName(), e, 0, null, null);
            }

            return bResult;
        }

        /// <summary>
        /// Supported raw brightness levels, in the order WMI returned them, written only by the
        /// constructor. The field is null when the Level property could not be read as a byte array
        /// or the constructor failed, and empty when no instance was found. The conversions and the
        /// public methods each check for these cases before indexing.
        /// </summary>
        byte[] m_SupportedBrightnessLevels;
    }
}
