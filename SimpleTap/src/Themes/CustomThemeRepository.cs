/*
 * Keeps custom themes as registry string values named CustomTheme0, CustomTheme1 and so on under a
 * themes key, each holding a theme's Source; reads go to the current user hive. The number of
 * slots comes from a MaxCustomThemes value, which is read once and cached, with 6 as the fallback.
 * A separate CurrentTheme value, holding the text CustomTheme, marks that a custom theme is
 * active.
 */
using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Core.Logging;
using Microsoft.Win32;
using System.Collections.Generic;
using System;

namespace Evritra.SimpleTap.Themes
{
    public class CustomThemeRepository : ICustomThemeRepository
    {
        private const int iDefaultMaximumLimit = 6;
        private const string themesRegistryPath = "Software\\Evritra\\SimpleTap\\Settings\\Themes";
        /// <summary>
        /// 0 means the limit has not been read yet; GetMaximumLimit fills it on first use.
        /// </summary>
        private int _maximumLimit = 0;
        private string customThemeIndicator = "CustomTheme";

        public IList<CustomTheme> GetCustomThemes()
        {
            return GetCustomThemes(GetMaximumLimit());
        }

        /// <summary>
        /// Reads slots 0 to limit-1 and keeps only valid themes, so empty slots are dropped and
        /// later themes move up. For example, valid slots 0 and 2 give a two-item list.
        /// </summary>
        public IList<CustomTheme> GetCustomThemes(int limit)
        {
            List<CustomTheme> customThemes = new List<CustomTheme>();
            for (int index = 0; index < limit; index++)
            {
                CustomTheme theme = GetSpecificTheme(index);
                if (theme != null && theme.IsValid())
                {
                    customThemes.Add(theme);
                }
            }
            return customThemes;
        }

        /// <summary>
        /// When getRegistryString reports failure, an empty CustomTheme is returned rather than
        /// null.
        /// </summary>
        public CustomTheme GetSpecificTheme(int themeNumber)
        {
            const string formatString = "CustomTheme{0}";
            string registryName = String.Format(formatString, themeNumber);
            CustomTheme newTheme = new CustomTheme();
            string source = string.Empty;
                        
            if (RegistryFuncs.getRegistryString(Registry.CurrentUser, themesRegistryPath, registryName, ref source))
            {
                newTheme = new CustomTheme(source);
            }
            return newTheme;
        }

        /// <summary>
        /// Stores theme.Source in the numbered slot. A null theme writes nothing and returns false;
        /// otherwise the result is that of the registry write.
        /// </summary>
        public bool SetCustomTheme(int themeNumber, CustomTheme theme)
        {
            bool result = false;
            if (theme != null)
            {
                const string formatString = "CustomTheme{0}";
                string registryName = String.Format(formatString, themeNumber);
                result = RegistryFuncs.setRegistryString(themesRegistryPath,registryName, theme.Source);
            }
            return result;
        }

        /// <summary>
        /// Cached after the first read. If the stored value is below 1, the cache stays unset and
        /// the registry is read again on each call. A failed read falls back to 6 and logs a
        /// warning.
        /// </summary>
        public int GetMaximumLimit()
        {
            if (_maximumLimit < 1)
            {
                int count = 0;
                if (RegistryFuncs.getRegistryInt(Registry.CurrentUser, themesRegistryPath, "MaxCustomThemes", ref count, iDefaultMaximumLimit))
                {
                    _maximumLimit = count;
                }
                else
                {
                    _maximumLimit = iDefaultMaximumLimit;
                    CLog.writeWarning("MaxCustomThemes not found in registry, using default value " + iDefaultMaximumLimit, TilesLogInfo.methodName());
                }
            }
            return _maximumLimit;
        }

        public bool IsCurrentThemeCustom()
        {
            bool result = false;
            string themeRegistration = string.Empty;
            // Compared ignoring case, so any casing of the indicator counts as custom; a missing
            // value means not custom.
            if (RegistryFuncs.getRegistryString(Registry.CurrentUser, themesRegistryPath, "CurrentTheme", ref themeRegistration)
                && (themeRegistration.Equals(customThemeIndicator, StringComparison.InvariantCultureIgnoreCase)))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns whether the write succeeded and logs a warning when it did not.
        /// </summary>
        public bool SetCurrentThemeAsBeingCustom()
        {
            bool result = false;
            bool success = RegistryFuncs.setRegistryString(themesRegistryPath, "CurrentTheme", customThemeIndicator);
            if (success)
            {
                result = success;
            }
            else
            {
                CLog.writeWarning("Could not set custom theme indicator", TilesLogInfo.methodName());
            }
            return result;
        }
    }
}
