using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// A saved tile layout: its name, the numbered key WorkspaceRibbonControl.SaveTilePatterns
    /// wrote it under (HKCU Software\Evritra\SimpleTap\UserPatterns\n) and its snapshot.
    /// </summary>
    public class Pattern
    {
        private const string UserPatternsKey = "Software\\Evritra\\SimpleTap\\UserPatterns";

        public string PatternFriendlyName { get; set; }

        public string PatternKeyName { get; set; }

        public BitmapSource PatternThumbnail { get; set; }

        /// <summary>
        /// Every saved layout: Name, and the snapshot rebuilt from the Pattern bytes (Pbgra32, 4
        /// bytes a pixel) with Width and Height. A layout without a readable snapshot has none.
        /// </summary>
        public static Collection<Pattern> ReadUserPatterns()
        {
            Collection<Pattern> patterns = new Collection<Pattern>();
            try
            {
                using (RegistryKey patternsKey = Registry.CurrentUser.OpenSubKey(UserPatternsKey))
                {
                    if (patternsKey != null)
                    {
                        foreach (string keyName in patternsKey.GetSubKeyNames())
                        {
                            using (RegistryKey patternKey = patternsKey.OpenSubKey(keyName))
                            {
                                if (patternKey != null)
                                {
                                    Pattern pattern = new Pattern();
                                    pattern.PatternKeyName = keyName;
                                    pattern.PatternFriendlyName = (patternKey.GetValue("Name") as string) ?? keyName;

                                    byte[] pixels = patternKey.GetValue("Pattern") as byte[];
                                    object width = patternKey.GetValue("Width");
                                    object height = patternKey.GetValue("Height");
                                    if (pixels != null && width is int && height is int &&
                                        pixels.Length == (int)width * (int)height * 4)
                                    {
                                        pattern.PatternThumbnail = BitmapSource.Create((int)width, (int)height, 96d, 96d,
                                            PixelFormats.Pbgra32, null, pixels, (int)width * 4);
                                    }
                                    patterns.Add(pattern);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return patterns;
        }
    }
}
