/*
 * Reads one value from a key under HKEY_LOCAL_MACHINE, trying the 64-bit registry view first and
 * the 32-bit view only when the key is absent there. The value is returned as its string form. An
 * empty string is returned when the path is empty, when the key or value is missing, or when an
 * error occurs, which is logged.
 */
using System;
using Microsoft.Win32;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapAddOns.LSCNS.Model
{
    public class RegistryInfo
    {
        public string GetLaunchPath(string LaunchPath, string ToSearch)
        {
            string strValue = string.Empty;
            RegistryKey rkHKLMOpen = null;
            RegistryKey rkFindkey = null;
            try
            {
                if (!string.IsNullOrEmpty(LaunchPath))
                {
                    rkHKLMOpen = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    rkFindkey = rkHKLMOpen.OpenSubKey(LaunchPath);
                    if (rkFindkey != null)
                    {
                        // If the key exists in the 64-bit view but lacks the value, the 32-bit
                        // view is not tried and the result stays empty.
                        if (rkFindkey.GetValue(ToSearch) != null)
                        {
                            strValue = rkFindkey.GetValue(ToSearch).ToString();
                        }
                    }
                    else
                    {
                        rkHKLMOpen = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                        rkFindkey = rkHKLMOpen.OpenSubKey(LaunchPath);
                        if (rkFindkey != null && rkFindkey.GetValue(ToSearch) != null)
                        {
                            strValue = rkFindkey.GetValue(ToSearch).ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            finally
            {
                // The handles are closed in finally, so they are released whether the lookup
                // succeeds, misses or throws.
                if (rkHKLMOpen != null)
                {
                    rkHKLMOpen.Close();
                    rkHKLMOpen.Dispose();
                }
                if (rkFindkey != null)
                {
                    rkFindkey.Close();
                    rkFindkey.Dispose();
                }
            }
            return strValue;
        }
    }
}
