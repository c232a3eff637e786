using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Globalization;
using System.Xml;
using Microsoft.Win32;
using Evritra.TELREVEX.Core.Logging;
using FileFuncs = Evritra.SimpleTapResources.FileFuncs;
using RegistryFuncs = Evritra.SimpleTapResources.RegistryFuncs;

namespace Evritra.SimpleTap.AddonInfo
{
    /// <summary>
    /// Reads tiles from tile XML files. A file holds one or more tiles:
    /// <code>
    /// &lt;Tiles&gt;
    ///   &lt;Tile&gt;
    ///     &lt;Company&gt;Evritra&lt;/Company&gt; &lt;TileName&gt;Volume&lt;/TileName&gt; &lt;Type&gt;Slider&lt;/Type&gt; ...
    ///     &lt;StringTable&gt;&lt;String Name="key"&gt;text&lt;/String&gt;&lt;/StringTable&gt;
    ///   &lt;/Tile&gt;
    /// &lt;/Tiles&gt;
    /// </code>
    /// Each other element is named after the TileInfo member it sets; Company, TileName and Type
    /// are required, the rest optional.
    /// </summary>
    public class TileLoader
    {
        /// <summary>
        /// Adds to tiles every tile found in the tile XML files under FileFuncs' four folders: the
        /// Add-ons folder beside the program, the user's and all users' Evritra\SimpleTap folders,
        /// and Program Files\Evritra\SimpleTap\XML.
        /// </summary>
        public TileLoader(ArrayList tiles)
        {
            string addOnsPath = "", userPath = "", allUsersPath = "", ver12Path = "";

            FileFuncs.getSimpleTapEvritraXmlFilesPath(ref addOnsPath);
            FileFuncs.getSimpleTapUserXmlFilesPath(ref userPath);
            FileFuncs.getSimpleTapAllUsersXmlFilesPath(ref allUsersPath);
            FileFuncs.getSimpleTapVer1_2XmlFilesPath(ref ver12Path);

            foreach (string folder in new[] { addOnsPath, userPath, allUsersPath, ver12Path })
            {
                readFolder(folder, tiles);
            }
        }

        /// <summary>
        /// Adds the tiles of every *.xml under folder and its subfolders; files that are no tile
        /// XML are logged and skipped.
        /// </summary>
        internal static void readFolder(string folder, ArrayList tiles)
        {
            try
            {
                if (!String.IsNullOrEmpty(folder) && Directory.Exists(folder) && null != tiles)
                {
                    foreach (string xmlFile in Directory.GetFiles(folder, "*.xml", SearchOption.AllDirectories))
                    {
                        TileInfo[] tileInfoArray;
                        if (parseXml(xmlFile, out tileInfoArray))
                        {
                            for (int i = 0; i < tileInfoArray.Length; i++)
                            {
                                TileInfo tileInfo = tileInfoArray[i];
                                if (initTileInfo(ref tileInfo))
                                {
                                    tiles.Add(tileInfo);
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
        }

        /// <summary>
        /// Reads every tile of a tile XML file. False, with tiles empty, when the file is missing,
        /// is not well-formed XML, has no Tiles root or no tile, or a tile lacks Company, TileName
        /// or a known Type, or has a value of the wrong kind.
        /// </summary>
        public static bool parseXml(string xmlFile, out TileInfo[] tiles)
        {
            tiles = new TileInfo[0];
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(xmlFile);

                if (null == doc.DocumentElement || "Tiles" != doc.DocumentElement.Name)
                {
                    CLog.writeWarning("Not a tile file: " + xmlFile, TilesLogInfo.methodName());
                    return false;
                }

                List<TileInfo> read = new List<TileInfo>();
                foreach (XmlElement tileElement in doc.DocumentElement.SelectNodes("Tile"))
                {
                    TileInfo tileInfo = readTile(tileElement);
                    tileInfo.XmlFileName = xmlFile;
                    read.Add(tileInfo);
                }

                if (0 == read.Count)
                {
                    CLog.writeError("No tile in " + xmlFile, TilesLogInfo.methodName());
                    return false;
                }
                tiles = read.ToArray();
                return true;
            }
            catch (Exception ex)
            {
                CLog.writeException("Invalid tile file: " + xmlFile, TilesLogInfo.methodName(), ex);
            }
            return false;
        }

        private static TileInfo readTile(XmlElement tile)
        {
            TileInfo tileInfo = new TileInfo();

            tileInfo.Company = required(tile, "Company");
            tileInfo.TileName = required(tile, "TileName");
            tileInfo.Type = toEnum<TileType>(required(tile, "Type"));
            tileInfo.SpecialLauncherType = toEnum<SpecialLauncherTile>(text(tile, "SpecialLauncherType") ?? "ProvidedByFile");

            string value;
            if (null != (value = text(tile, "ID"))) tileInfo.ID = new Guid(value);
            tileInfo.Description = text(tile, "Description");
            tileInfo.Assembly = text(tile, "Assembly");
            tileInfo.Parameters = text(tile, "Parameters");
            tileInfo.PluginType = text(tile, "PluginType");
            tileInfo.ThirdPartyClassName = text(tile, "ThirdPartyClassName");
            tileInfo.Cultures = text(tile, "Cultures");
            tileInfo.AltImage = text(tile, "AltImage");
            tileInfo.ToggleAltImage = text(tile, "ToggleAltImage");
            tileInfo.BackgroundColor = text(tile, "BackgroundColor");
            tileInfo.ToggleBackgroundColor = text(tile, "ToggleBackgroundColor");
            if (null != (value = text(tile, "Workspace"))) tileInfo.Workspace = Int32.Parse(value, CultureInfo.InvariantCulture);
            if (null != (value = text(tile, "Order"))) tileInfo.Order = Int32.Parse(value, CultureInfo.InvariantCulture);
            if (null != (value = text(tile, "JoinedGroup"))) tileInfo.JoinedGroup = Int32.Parse(value, CultureInfo.InvariantCulture);
            if (null != (value = text(tile, "DelayFlyin"))) tileInfo.DelayFlyin = Int32.Parse(value, CultureInfo.InvariantCulture);
            if (null != (value = text(tile, "Show"))) tileInfo.Show = Boolean.Parse(value);
            if (null != (value = text(tile, "Tablet"))) tileInfo.Tablet = Boolean.Parse(value);
            if (null != (value = text(tile, "EvritraDefault"))) tileInfo.EvritraDefault = Boolean.Parse(value);
            if (null != (value = text(tile, "CriticalToggle"))) tileInfo.CriticalToggle = Boolean.Parse(value);
            if (null != (value = text(tile, "IsUserCreatedTile"))) tileInfo.IsUserCreatedTile = Boolean.Parse(value);
            if (null != (value = text(tile, "DateAdded"))) tileInfo.DateAdded = XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind);
            tileInfo.TileVersion = new Version(text(tile, "TileVersion") ?? FileFuncs.strNewTileVersion);

            XmlElement browser = tile["ContainedBrowser"];
            if (null != browser)
            {
                tileInfo.ContainedBrowser = new ContainedBrowserSettings(text(browser, "Url"));
                if (null != (value = text(browser, "DefaultMode"))) tileInfo.ContainedBrowser.DefaultMode.Value = toEnum<ContainedBrowserType>(value);
                if (null != (value = text(browser, "AlternateMode"))) tileInfo.ContainedBrowser.AlternateMode.Value = toEnum<ContainedBrowserType>(value);
            }

            XmlElement stringTable = tile["StringTable"];
            if (null != stringTable)
            {
                foreach (XmlElement entry in stringTable.SelectNodes("String"))
                {
                    tileInfo.StringTable[entry.GetAttribute("Name")] = entry.InnerText;
                }
            }
            return tileInfo;
        }

        private static string text(XmlElement parent, string name)
        {
            XmlElement element = parent[name];
            return (null == element) ? null : element.InnerText.Trim();
        }

        private static string required(XmlElement parent, string name)
        {
            string value = text(parent, name);
            if (String.IsNullOrEmpty(value))
            {
                throw new FormatException("Tile without " + name);
            }
            return value;
        }

        /// <summary>
        /// A member's name in any letter case; numbers and unknown names are refused.
        /// </summary>
        private static T toEnum<T>(string value) where T : struct
        {
            foreach (string name in Enum.GetNames(typeof(T)))
            {
                if (String.Equals(name, value, StringComparison.OrdinalIgnoreCase))
                {
                    return (T)Enum.Parse(typeof(T), name);
                }
            }
            throw new FormatException("Unknown " + typeof(T).Name + ": " + value);
        }

        /// <summary>
        /// Brings in what the user changed since the tile was installed (its workspace, place,
        /// joined group, tablet layout, label and colour, from HKCU
        /// Software\Evritra\SimpleTap\TileRegistryKey) and loads its icons (AltImage and
        /// ToggleAltImage, beside the tile XML or full paths). False only for a null tile or an
        /// unexpected failure; a missing icon is logged and the tile keeps its image.
        /// </summary>
        public static bool initTileInfo(ref TileInfo tileInfo)
        {
            bool bRetVal = false;
            try
            {
                if (null != tileInfo)
                {
                    string key = RegistryFuncs.strSimpleTapKey + @"\" + tileInfo.TileRegistryKey;
                    int value = 0, posX = 0, posY = 0;
                    bool tablet = tileInfo.Tablet;
                    string text = null;

                    if (RegistryFuncs.getRegistryInt(Registry.CurrentUser, key, "Workspace", ref value)) tileInfo.Workspace = value;
                    if (RegistryFuncs.getRegistryInt(Registry.CurrentUser, key, "Joined", ref value)) tileInfo.JoinedGroup = value;
                    if (RegistryFuncs.getRegistryInt(Registry.CurrentUser, key, "PosX", ref posX) &&
                        RegistryFuncs.getRegistryInt(Registry.CurrentUser, key, "PosY", ref posY))
                    {
                        tileInfo.m_InitLocation = new System.Windows.Point(posX, posY);
                    }
                    RegistryFuncs.getRegistryBool(Registry.CurrentUser, key, "Tablet", ref tablet, tablet);
                    tileInfo.Tablet = tablet;
                    if (RegistryFuncs.getRegistryString(Registry.CurrentUser, key, "Caption", ref text)) tileInfo.Description = text;
                    if (RegistryFuncs.getRegistryString(Registry.CurrentUser, key, "BkColor", ref text)) tileInfo.BackgroundColor = text;

                    string fullPath;
                    if (!String.IsNullOrEmpty(tileInfo.AltImage))
                    {
                        if (getValidFilePath(tileInfo.XmlFileName, tileInfo.AltImage, out fullPath))
                            tileInfo.Image = GetBitmapForFile(fullPath);
                        else
                            CLog.writeError("Image '" + fullPath + "' not found", TilesLogInfo.methodName());
                    }
                    if (!String.IsNullOrEmpty(tileInfo.ToggleAltImage))
                    {
                        if (getValidFilePath(tileInfo.XmlFileName, tileInfo.ToggleAltImage, out fullPath))
                            tileInfo.ToggleImage = GetBitmapForFile(fullPath);
                        else
                            CLog.writeError("Image '" + fullPath + "' not found", TilesLogInfo.methodName());
                    }
                    bRetVal = true;
                }
                else
                {
                    CLog.writeError("tileInfo is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bRetVal;
        }

        /// <summary>
        /// A file a tile names: fileName as it is when it is a full path, else in the tile XML's
        /// folder. fullPath is that path, found or not; true when the file exists.
        /// </summary>
        public static bool getValidFilePath(string xmlFile, string fileName, out string fullPath)
        {
            fullPath = fileName ?? "";
            try
            {
                if (!String.IsNullOrEmpty(fileName) && !Path.IsPathRooted(fileName) && !String.IsNullOrEmpty(xmlFile))
                {
                    fullPath = Path.Combine(Path.GetDirectoryName(xmlFile), fileName);
                }
                return (fullPath.Length > 0) && File.Exists(fullPath);
            }
            catch (Exception ex)
            {
                CLog.writeException("Invalid path: " + fileName, TilesLogInfo.methodName(), ex);
            }
            return false;
        }

        /// <summary>
        /// A new user tile (Company "$user") for a program, document or web address. A file is
        /// started from Assembly; an address opens in the default browser, or in the built-in
        /// browser for SpecialLauncherTile.ContainedBrowser, from Parameters. The icon is stored as
        /// imageFileName beside the tile XML when the tile is stored.
        /// </summary>
        public static TileInfo BuildTileInfoFromFileName(string path, SpecialLauncherTile kind, int workspaceIndex,
                                                         Bitmap icon, string title, string imageFileName, string color)
        {
            if (String.IsNullOrEmpty(path))
            {
                CLog.writeError("path is invalid", TilesLogInfo.methodName());
                return null;
            }

            TileInfo tileInfo = new TileInfo();
            tileInfo.ID = Guid.NewGuid();
            tileInfo.Company = "$user";
            tileInfo.TileName = tileInfo.ID.ToString();
            tileInfo.Description = String.IsNullOrEmpty(title) ? path : title;
            tileInfo.Type = TileType.Launcher;
            tileInfo.SpecialLauncherType = kind;
            if (SpecialLauncherTile.RedirectedToDefaultBrowser == kind)
            {
                tileInfo.Parameters = path;
            }
            else if (SpecialLauncherTile.ContainedBrowser == kind)
            {
                tileInfo.Assembly = "containedbrowser";
                tileInfo.Parameters = path;
                tileInfo.ContainedBrowser = new ContainedBrowserSettings(path);
            }
            else
            {
                tileInfo.Assembly = path;
            }
            tileInfo.Workspace = workspaceIndex;
            tileInfo.Image = icon;
            tileInfo.AltImage = imageFileName;
            tileInfo.BackgroundColor = color;
            tileInfo.IsUserCreatedTile = true;
            tileInfo.DateAdded = DateTime.Now;
            tileInfo.TileVersion = new Version(FileFuncs.strNewTileVersion);
            return tileInfo;
        }

        /// <summary>
        /// The picture in an image file, or the icon of any other file; null when the file is
        /// missing. The file is not kept open.
        /// </summary>
        public static Bitmap GetBitmapForFile(string path)
        {
            Bitmap bitmap = null;
            if (!String.IsNullOrEmpty(path) && File.Exists(path))
            {
                try
                {
                    using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
                    {
                        bitmap = new Bitmap(image);
                    }
                }
                catch (Exception)
                {
                    // Not an image: the file's own icon.
                    bitmap = FileFuncs.getFileAssociatedIcon(path);
                }
            }
            else
            {
                CLog.writeError("File '" + path + "' not found", TilesLogInfo.methodName());
            }
            return bitmap;
        }
    }
}
