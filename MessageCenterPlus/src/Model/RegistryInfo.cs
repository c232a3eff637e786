/*
 * Looks up a named value under a subkey of HKEY_LOCAL_MACHINE, reading the 64-bit registry view
 * first and the 32-bit view second. Any failure is logged, and an empty string is returned.
 */
using System;
using Evritra.TELREVEX.Core.Logging;
using Microsoft.Win32;

namespace Evritra.SimpleTapAddOns.MessageCenterPlusNS.Model
{
    public class RegistryInfo
    {
        public string GetLaunchPath(String path, String searchkey)
        {

            string Launchpath = string.Empty;
            RegistryKey HKLM = null;
            RegistryKey UninstallKey = null;
            try
            {

                // A null or empty path skips the lookup entirely and returns an empty string.
                if (!string.IsNullOrEmpty(path))
                {
                    //search in 64-Bit Environment
                    HKLM = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    // OpenSubKey returns null when the subkey is absent in this view, and that is
                    // the only case that leads to the 32-bit fallback.
                    UninstallKey = HKLM.OpenSubKey(path);
                    if (UninstallKey != null)
                    {

                        // If the subkey exists in the 64-bit view but lacks the value, the 32-bit
                        // view is not tried and the result stays empty.
                        if (UninstallKey.GetValue(searchkey) != null)
                        {
                            Launchpath = UninstallKey.GetValue(searchkey).ToString();
                        }

                    }
                    else
                    {
                        //search in 32-Bit Environment
                        HKLM = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                        UninstallKey = HKLM.OpenSubKey(path);
                        if (UninstallKey != null)
                        {
                            if (UninstallKey.GetValue(searchkey) != null)
                            {
                                Launchpath = UninstallKey.GetValue(searchkey).ToString();
                            }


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
                // Runs after success or failure alike, so every key that was opened gets closed.
                if (HKLM != null)
                {
                    HKLM.Close();
                    HKLM.Dispose();
                }
                if (UninstallKey != null)
                {
                    UninstallKey.Close();
                    UninstallKey.Dispose();
                }
            }

            // Holds the value's string form, or an empty string when the path is empty, the subkey
            // or value is missing, or an exception occurred.
            return Launchpath;


        }
    }
}
