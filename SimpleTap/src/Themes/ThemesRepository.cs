using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using Evritra.SimpleTap.AddonInfo;
using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap.Themes
{
    /// <summary>
    /// The themes the chooser offers: the installed theme add-ons, then the user's custom
    /// backgrounds. A theme add-on is described by a theme XML file anywhere under the tile
    /// folders (those TileLoader reads):
    /// <code>
    /// &lt;Themes&gt;
    ///   &lt;Theme&gt;
    ///     &lt;Company&gt;Evritra&lt;/Company&gt; &lt;Name&gt;Default&lt;/Name&gt; &lt;Title&gt;...&lt;/Title&gt;
    ///     &lt;Assembly&gt;Evritra.Themes.dll&lt;/Assembly&gt; &lt;PluginType&gt;...&lt;/PluginType&gt; &lt;AltImage&gt;preview.png&lt;/AltImage&gt;
    ///     (optional: StringTable of String Name="key")
    ///   &lt;/Theme&gt;
    /// &lt;/Themes&gt;
    /// </code>
    /// Assembly and AltImage are found beside the XML (the theme folder) unless given as paths.
    /// The current theme is the one Settings\Themes CurrentTheme names ("Company\Name" or
    /// "CustomTheme" for the newest custom background).
    /// </summary>
    public class ThemesRepository : IThemesRepository
    {
        private const string ThemesKey = "Software\\Evritra\\SimpleTap\\Settings\\Themes";

        private Theme[] _standardThemes;
        private IList<CustomTheme> _customThemes;
        private Theme[] _themes;

        public Theme[] StandardThemes
        {
            get
            {
                if (_standardThemes == null)
                {
                    _standardThemes = ReadInstalledThemes();
                }
                return _standardThemes;
            }
        }

        public IList<CustomTheme> CustomThemes
        {
            get
            {
                if (_customThemes == null)
                {
                    _customThemes = new CustomThemeRepository().GetCustomThemes();
                }
                return _customThemes;
            }
        }

        public Theme[] Themes
        {
            get
            {
                if (_themes == null)
                {
                    List<Theme> themes = new List<Theme>(StandardThemes);
                    ICustomThemeRepository customRepository = new CustomThemeRepository();
                    bool bCustomIsCurrent = customRepository.IsCurrentThemeCustom();
                    foreach (CustomTheme custom in CustomThemes)
                    {
                        Theme theme = (Theme)custom;
                        // The newest custom background is the one shown when custom is current.
                        theme.IsCurrent = bCustomIsCurrent && themes.Count == StandardThemes.Length;
                        themes.Add(theme);
                    }
                    _themes = themes.ToArray();
                }
                return _themes;
            }
        }

        public void EmptyCache()
        {
            _standardThemes = null;
            _customThemes = null;
            _themes = null;
        }

        private static Theme[] ReadInstalledThemes()
        {
            List<Theme> themes = new List<Theme>();
            string current = string.Empty;
            RegistryFuncs.getRegistryString(Registry.CurrentUser, ThemesKey, "CurrentTheme", ref current);

            string addOnsPath = "", userPath = "", allUsersPath = "", ver12Path = "";
            FileFuncs.getSimpleTapEvritraXmlFilesPath(ref addOnsPath);
            FileFuncs.getSimpleTapUserXmlFilesPath(ref userPath);
            FileFuncs.getSimpleTapAllUsersXmlFilesPath(ref allUsersPath);
            FileFuncs.getSimpleTapVer1_2XmlFilesPath(ref ver12Path);

            foreach (string folder in new[] { addOnsPath, userPath, allUsersPath, ver12Path })
            {
                try
                {
                    if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                    {
                        foreach (string xmlFile in Directory.GetFiles(folder, "*.xml", SearchOption.AllDirectories))
                        {
                            themes.AddRange(ReadThemeFile(xmlFile, current));
                        }
                    }
                }
                catch (Exception ex)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
                }
            }
            return themes.ToArray();
        }

        /// <summary>
        /// The themes of one theme XML file; none for any other XML.
        /// </summary>
        private static IEnumerable<Theme> ReadThemeFile(string xmlFile, string current)
        {
            List<Theme> themes = new List<Theme>();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(xmlFile);
                if (doc.DocumentElement != null && "Themes" == doc.DocumentElement.Name)
                {
                    foreach (XmlElement element in doc.DocumentElement.SelectNodes("Theme"))
                    {
                        ThemeInfo info = new ThemeInfo();
                        info.Name = Text(element, "Name");
                        info.Title = Text(element, "Title");
                        info.Assembly = Text(element, "Assembly");
                        info.PluginType = Text(element, "PluginType");
                        info.AltImage = Text(element, "AltImage");
                        info.StringTable = new StringDictionary();
                        XmlElement stringTable = element["StringTable"];
                        if (stringTable != null)
                        {
                            foreach (XmlElement entry in stringTable.SelectNodes("String"))
                            {
                                info.StringTable[entry.GetAttribute("Name")] = entry.InnerText;
                            }
                        }

                        Theme theme = new Theme();
                        theme.Company = Text(element, "Company");
                        theme.PathToTheme = Path.GetDirectoryName(xmlFile);
                        theme.ThemeType = ThemeTypes.Internal;
                        theme.Info = info;
                        theme.IsCurrent = string.Equals(theme.Company + "\\" + info.Name, current, StringComparison.OrdinalIgnoreCase);
                        themes.Add(theme);
                    }
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Invalid theme file: " + xmlFile, TilesLogInfo.methodName(), ex);
            }
            return themes;
        }

        private static string Text(XmlElement parent, string name)
        {
            XmlElement element = parent[name];
            return (element == null) ? null : element.InnerText.Trim();
        }
    }
}
