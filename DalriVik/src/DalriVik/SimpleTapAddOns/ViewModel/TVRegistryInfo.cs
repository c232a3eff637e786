/*
 * Reads a display string from the registry: GetIELaunchPath opens the given key path under the
 * local machine hive, reads its LocalizedString value through GetIERegistryKey, and trims that
 * value to the part before the first comma with every '@' removed. Registry failures are logged
 * and turn into an empty string. The opened key is kept in a static field shared by all instances.
 */
using System;
using System.Windows;
using Evritra.TELREVEX.Core.Logging;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

using System.IO;

using DalriVik.SimpleTapAddOns.Enums;

namespace DalriVik.SimpleTapAddOns.ViewModel
{
    public class TVRegistryInfo
    {
        /// <summary>
        /// Static, so it holds the key opened by the most recent GetIERegistryKey call on any
        /// instance.
        /// </summary>
        private static RegistryKey m_currentRegistryKey;
        private string m_IELaunchPath = string.Empty;

        /// <summary>
        /// Gets the I e launch path.
        /// </summary>
        /// <param name="IELaunchPath">The ie launch path.</param>
        public string GetIELaunchPath(string IELaunchPath)
        {
            try
            {
                m_IELaunchPath = IELaunchPath;
                // Only the first element, the local machine hive, is passed on.
                RegistryKey[] rkey = { Registry.LocalMachine, Registry.CurrentUser };
                string RetVal = GetIERegistryKey(rkey[0], m_IELaunchPath);
                if (RetVal.Length > 0)
                {
                    string[] resIndex = RetVal.Split(',');
                    // Example: a value of @C:\x\y.dll,-5 splits at the comma and loses its '@',
                    // giving C:\x\y.dll. A value with no comma is returned whole, minus any '@'.
                    return resIndex[0].Replace("@", "").ToString();
                }
                else
                {
                    return string.Empty;
                }

            }
            catch (Exception ex)
            {
                CLog.writeException(" Unable To find IE Path", "TV Tile", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Case-insensitive match done by lowercasing both sides.
        /// </summary>
        private static bool CheckValueNameExists(string[] valueNames, string valueName)
        {
            foreach (string valueitem in valueNames)
            {
                if (valueitem.ToLower() == valueName.ToLower())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the I e register key.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="keyPath">The key path.</param>
        /// <returns>return value name</returns>
        public static string GetIERegistryKey(RegistryKey root, string keyPath)
        {
            string retVal;
            try
            {
                // A missing subkey gives null, and control then falls through to the empty result.
                RegistryKey pKey = root.OpenSubKey(keyPath);
                if (pKey != null)
                {
                    m_currentRegistryKey = pKey;
                   {
                        string[] valueNames = m_currentRegistryKey.GetValueNames();
                        if (valueNames.Length > 0)
                        {
                            // The loop body does not use valueName. The first pass returns if
                            // LocalizedString exists, and otherwise every pass fails and control
                            // reaches the empty result below.
                            foreach (string valueName in valueNames)
                            {
                                if (CheckValueNameExists(m_currentRegistryKey.GetValueNames(), "LocalizedString"))
                                {
                                    // A LocalizedString that cannot be read as a value makes
                                    // ToString throw, and the general catch returns empty.
                                    string retKey = m_currentRegistryKey.GetValue("LocalizedString").ToString();
                                    root.Close();
                                    retVal = retKey;
                                    return retVal;
                                }

                            }
                        }
                        else
                        {
                            retVal = string.Empty;
                            return retVal;
                        }
                    }
                }

                retVal = string.Empty;
            }
            catch (System.UnauthorizedAccessException UnExec)
            {
                CLog.writeException("Unauthorized Access Exception occured while opening the sub key", "OpenSubKey", UnExec);
                    
                    return string.Empty;
            }
            catch (Exception Ex)
            {
                CLog.writeException("Unable to find register keys for Internet Explorer", "OpenSubKey", Ex);
                    
                    return string.Empty;
            }
            return retVal;
        }
    }
}
